/*
 * Runs stage 7 on top of GameManager. Touches on named objects route to item pickups and lock
 * checks, and swipe strokes on the memo paper are counted until the memo fade starts. Step-counted
 * conversations (start, Volg, hat handover, Solcie) are driven through the shared ConverSation
 * delegate: each call shows one line, and the last step nulls the delegate. Finishing PassHatEvent
 * sets isPassHat, which switches Volg and Folmeed to their after-event line and unlocks
 * SolcieEvent.
 */
using System;
using System.Collections;
using UnityEngine;
using System.Linq;
using GameTextData;
using Xml_Serif;

public class Stage7 : GameManager
{
	[SerializeField]private tk2dSprite hat = null;
	[SerializeField]private tk2dSprite pencil = null;
	[SerializeField]private tk2dSprite memohint = null;
	[SerializeField]private tk2dSprite tenkey = null;
	[SerializeField]private tk2dSprite bgTenkeyBox = null;
	[SerializeField]private tk2dSprite tenkeyBox = null;
	[SerializeField]private tk2dSprite[] bgVolg = new tk2dSprite[2];
	[SerializeField]private tk2dSprite bgFolmeed = null;

	private bool isOpenBox = false;
	/// <summary>
	/// Counts swipe strokes on the memo paper; Rightmemo starts when the count reaches 5.
	/// </summary>
	private int judgeCount = 0;
	/// <summary>
	/// Flips with each counted stroke, so that JudgeSwipe counts at most one stroke per call.
	/// </summary>
	private bool isSwipe = false;
	private bool isClean = false;
	private bool isEndSolcieEvent = false;
	/// <summary>
	/// Step counter for SolcieEvent: each call shows the line at this count and then increments it.
	/// </summary>
	private int solcieEventCount = 0;
	
	/// <summary>
	/// Step counter for PassHatEvent, used the same way as solcieEventCount.
	/// </summary>
	private int passEventCount = 0;
	/// <summary>
	/// Set when the hat conversation ends. It gates SolcieEvent and picks AfterEventSerif for both
	/// Volg and Folmeed.
	/// </summary>
	private bool isPassHat = false;
	
	private string[] startSerif;
	
	private bool startEnd = false;
	private bool isShowAnnouns = false;
	
	//開始セリフをセットする処理
	protected override void StagePerStart()
	{
		ConverSation = SetStartSerif;
		// The coroutine is started by name, so renaming LateSetSerif breaks this call. The first
		// start line appears 0.2 s later, if ConverSation is still set by then.
		StartCoroutine("LateSetSerif");
		playerAction.SwipeOn();
	}
	
	//遅延して喋る処理
	IEnumerator LateSetSerif()
	{
		yield return new WaitForSeconds(0.2f);
		if(ConverSation!=null)
		ConverSation();

	}
	//当たり判定を取る処理
	protected override void TouchAction (Transform _hit)
	{
		// Dispatches on the exact GameObject name, so scene objects must keep these names.
		// GoToChildRoom always swaps in SolcieEvent, which does nothing before the hat event or
		// after its own end.
		if(_hit.name=="GetKinfe")
		{
			GetKinfe(_hit);
		}else if(_hit.name=="wata")
		{
			BrakeDoll(_hit);
		}else if(_hit.name=="GetPenCil")
		{
			GetPencil(_hit);
		}else if(_hit.name=="LockedChildRoom")
		{
			OpenChildRoom(_hit);
		}else if(_hit.name=="TenkeyBox")
		{
			TapTenkeyBoxAction();
		}
		else if(_hit.name=="GoToChildRoom")
		{
			ConverSation = SolcieEvent;
			ConverSation();
		}
	}
	
	//当たり判定2Dを取る処理
	protected override void TouchAction2D(Transform _hit)
	{

	}
	
	//数字を変える
	protected override void UpTenkeyNumber (int _no)
	{
		AudioController.Play("st3時計の針の音");
		tapTenkeyCount[_no]++;
		// Each digit cycles from 0 to 9: a tap on 9 wraps to 0, and the sprite n_0 to n_9 follows
		// the new value.
		if(tapTenkeyCount[_no] == 10)
		{
			tapTenkeyCount[_no] = 0;
		}
		tenkeyNumber[_no].SetSprite  (string.Format("n_{0}",tapTenkeyCount[_no]));
	}
	
	//テンキーがあっているか確認
	protected override void AnswerCheckForTenkey ()
	{
		// SequenceEqual needs the same length and the same digit at each position as tenkeyAnswer.
		if(tenkeyAnswer.SequenceEqual(tapTenkeyCount))
		{
			MatchTenkey();
		}else
		{
			StartCoroutine(UnMatcTenkey());
		}
	}
	
	//正解時の処理
	protected override void MatchTenkey ()
	{
		base.MatchTenkey ();
		TenkeyInVail();
		tenkey.SetActive(false);

		serifManager.SetText(LoadCommomSerif(9));
		
		
	}
	
	//テンキーボックスをタップした時の処理
	void TapTenkeyBoxAction()
	{
		// No item or code is checked here. The first tap only swaps both box sprites, and any
		// later tap calls StageClear.
		if(isOpenBox)
		{
			StageClear();
		}else
		{
			OpenTenkeyBox();
		}
	}
	
	//テンキーボックスを開ける
	void OpenTenkeyBox()
	{
		tenkeyBox.SetSprite("st7_box_2");
		bgTenkeyBox.SetSprite("st7_box_2");
		isOpenBox = true;
	}
	
	//子供部屋の鍵を開ける処理
	void OpenChildRoom(Transform _hit)
	{
		// Nothing happens unless UseItemCheck passes for st7_key; on success the lock object is
		// deactivated.
		if(itemManager.UseItemCheck("st7_key", false))
		{
			itemManager.UseItemViewDisable("st7_key");
			_hit.SetActive(false);
			serifManager.SetText(LoadCommomSerif(9));
		}
	}
	
	//ぬいぐるみを解体する処理
	void BrakeDoll(Transform _hit)
	{
		// Needs st3_knife. On success the pencil pickup is activated, so GetPencil is only
		// reachable after this.
		if(itemManager.UseItemCheck("st3_knife", false))
		{
			AudioController.Play("ぬいぐるみ裂く音");
			itemManager.UseItemViewDisable("st3_knife");
			_hit.Show();
			_hit.InVailCollider();
			pencil.SetActive(true);
		}
	}
	
	//ペンシルを入手する処理
	void GetPencil (Transform _hit)
	{
		itemManager.ItemGet(2, GameTextData.SoundSwitch.OFF, ItemManager.ScreenUp.On);
		_hit.SetActive(false);
	}
	
	//手書きメールを書く処理
	public override void GetTouchInfo (Transform _hit)
	{
		// Swipe input is taken only for MemoPaper, and only while UseItemCheck passes for
		// st7_pencil.
		if(_hit.name == "MemoPaper" && itemManager.UseItemCheck("st7_pencil", false))
		{
			base.GetSwipeInfo();
		}
	}
	
	//スワイプの方向を判定する処理
	protected override void JudgeSwipe ()
	{

		// Whichever block fires flips isSwipe and zeroes direction, so a stroke past judgeRange on
		// either axis counts once per call in either state, provided judgeRange is not negative.
		if(MyMath.Abs(direction.x)>judgeRange || MyMath.Abs(direction.y) > judgeRange)
		{
			if(isSwipe == true)
			{
				judgeCount++;
				direction = Vector2.zero;
				isSwipe = false;
			}
		}
		
		if(MyMath.Abs(direction.x)>judgeRange || MyMath.Abs(direction.y) > judgeRange)
		{
			if(isSwipe == false)
			{
				judgeCount++;
				direction = Vector2.zero;
				isSwipe = true;
			}
		}
		if(judgeCount == 5)
		{	
			StartCoroutine("Rightmemo");
		}	
		
	}
	
	//メモ黒塗り処理
	IEnumerator Rightmemo()
	{

		// Swipe and button input are held off during the memo fade. The yield return waits for the
		// 0.5 s fade, so isClean and DisableDefece come only after it ends.
		playerAction.SwipeOFF();
		btnManager.EnableDefence();
		itemManager.UseItemViewDisable("st7_pencil");
		AudioController.Play("st7書く音");
		yield return StartCoroutine(MyEffect.AlphaFade( memohint, 0.5f, 255, null));
		isClean = true;
		btnManager.DisableDefece();
	}
	
	//ナイフを取る処理
	void GetKinfe(Transform _hit)
	{
		_hit.SetActive(false);
		itemManager.ItemGet(1, GameTextData.SoundSwitch.OFF, ItemManager.ScreenUp.On);
	}
	
	//帽子を取得する処理
	void GetHat()
	{
		itemManager.ItemGet(0, GameTextData.SoundSwitch.OFF, ItemManager.ScreenUp.On);
	}
	
	//ソルシエイベントのセリフ処理
	void SolcieEvent()
	{
		// Runs only after the hat event and until its own end flag is set.
		if(isPassHat == false)
		return;
			
		if(isEndSolcieEvent == true)
		return;
		
		string _setText = LoadStageConversation(4, solcieEventCount);
		GameTextData.CharaName _chara = 
			LoadStageConversationChara(4, solcieEventCount);
		GameTextData.CharaFaceType _face = 
			LoadStageFace(4, solcieEventCount);
			
		serifManager.SetText(_setText);
		serifManager.SetCharacter(_chara);
		serifManager.SetCharaFace(_chara, _face);
		
		if(_chara == CharaName.Solcie)
		{
			serifManager.HideLeftChara();
		}
		
		// Step 0 enters upper dialogue mode with the advance button. The step whose count equals
		// GetSerifLength(4) still shows its line, then restores the mode, removes the button, sets
		// the end flag and drops the delegate.
		if(solcieEventCount==0)
		{
			setModeForGimmic = OnUpSerif.OFF;
			serifManager.EnableUpSerif(string.Empty, CharaName.O_gami);
			serifManager.EnabledAdbanceBtn();
		}else if (solcieEventCount == GetSerifLength(4))
		{
			setModeForGimmic = OnUpSerif.On;
			serifManager.DisabledAdbanceBtn();
			isEndSolcieEvent = true;
			ConverSation = null;
		}
		// For steps 0 to 4, Solcie's lines also hide the left name plate.
		if(solcieEventCount <= 4 && _chara == CharaName.Solcie)
		{
			serifManager.HideLeftNamePlate();
		}
		solcieEventCount++;
	}
	
	//ボルグのセリフを処理
	protected override void VolgSerif ()
	{
		// Either branch sets a one-line handler that nulls ConverSation after showing its line.
		if(isPassHat == true)
		{
			ConverSation = AfterEventSerif;
		}else
		{
			ConverSation = VolgOneSerif;
		}
		
		if(ConverSation!=null)
		ConverSation();
	}
	
	//ボルグの後ろのセリフを処理
	void VolgOneSerif()
	{
		string _setText = LoadStageConversation(1, 0);
		GameTextData.CharaName _chara = 
			LoadStageConversationChara(1, 0);
		GameTextData.CharaFaceType _face = 
			LoadStageFace(1, 0);
		
		serifManager.EnableUpSerif(_setText, _chara);
		serifManager.SetCharaFace(_chara, _face);
		ConverSation = null;
		
	}
	
	//フォルミの後ろのセリフを処理
	protected override void FolmeedSerif ()
	{
		// When the hat is not yet handed over and UseItemCheck fails, ConverSation keeps its value
		// and is still invoked if non-null.
		if(isPassHat == true)
		{
			ConverSation = AfterEventSerif;
		}else if(itemManager.UseItemCheck("chara_hat", false))
		{
			ConverSation = PassHatEvent;
		}
		if(ConverSation!=null)
		ConverSation();
	}
	
	//帽子イベント後のセリフを処理
	void AfterEventSerif()
	{
		string _setText = LoadStageConversation(3, 0);
		GameTextData.CharaName _chara = 
			LoadStageConversationChara(3, 0);
		GameTextData.CharaFaceType _face = 
			LoadStageFace(3, 0);
			
		serifManager.EnableUpSerif(_setText, _chara);
		serifManager.SetCharaFace(_chara, _face);
		ConverSation = null;
	}
	
	//帽子が通過する処理
	void PassHatEvent()
	{
		string _setText = LoadStageConversation(2, passEventCount);
		GameTextData.CharaName _chara = 
			LoadStageConversationChara(2, passEventCount);
		GameTextData.CharaFaceType _face = 
			LoadStageFace(2, passEventCount);
			
		serifManager.SetText(_setText);
		serifManager.SetCharacter(_chara);
		serifManager.SetCharaFace(_chara, _face);
		
		// Steps are tested in else-if order, so the end branch fires only if GetSerifLength(2) is
		// not 0, 2, 4 or 5. Step 0 removes the hat and calls EnableItemBoxProtect; step 2 fades in
		// Volg; step 4 gives item 3 and hides btn[4]; the end step calls DisableItemBoxProtect and
		// sets isPassHat.
		if(passEventCount==0)
		{
			setModeForGimmic = OnUpSerif.OFF;
			itemManager.UseItemViewDisable("chara_hat");
			itemManager.EnableItemBoxProtect();
			bgFolmeed.SetSprite("chara_foru_ss4");
			serifManager.EnableUpSerif(string.Empty ,CharaName.O_gami);
			serifManager.EnabledAdbanceBtn();
			serifManager.HideLeftChara();
		}else if (passEventCount == 2)
		{	
			FadeInVolg();
		}else if ( passEventCount == 4)
		{
			itemManager.ItemGet(3, GameTextData.SoundSwitch.OFF, ItemManager.ScreenUp.On);
			serifManager.ShowLeftChara();
			btnManager.btn[4].SetActive(false);
			serifManager.SetText(_setText);
			serifManager.SetCharacter(_chara);
		}else if (passEventCount == 5)
		{
			 btnManager.GimmicItemClose();
			 serifManager.EnableUpSerif(string.Empty, CharaName.O_gami);
		}else if (passEventCount == GetSerifLength(2))
		{
			setModeForGimmic = OnUpSerif.On;
			serifManager.DisabledAdbanceBtn();
			itemManager.DisableItemBoxProtect();
			isPassHat = true;
			ConverSation = null;
		}
		passEventCount++;
	}
	
	//ボルグ表示処理
	void FadeInVolg()
	{
		// Needs both bgVolg entries: the first is deactivated, and the second is activated, passed
		// to InVisible, then faded toward 255 over 0.8 s.
		bgVolg[0].SetActive(false);
		bgVolg[1].SetActive(true);
		bgVolg[1].InVisible();
		StartCoroutine(MyEffect.AlphaFade(bgVolg[1], 0.8f , 255, null));
	}
	
	
	
	//開始時のセリフセットする処理
	protected override void SetStartSerif ()
	{
		string _setText = LoadStageConversation(0, startSerifCount);
		GameTextData.CharaName _chara = 
			LoadStageConversationChara(0, startSerifCount);
		GameTextData.CharaFaceType _face = 
			LoadStageFace(0, startSerifCount);
			
		serifManager.SetText(_setText);
		serifManager.SetCharacter(_chara);
		serifManager.SetCharaFace(_chara, _face);
		
		// Step 0 enters upper dialogue mode and step 1 hands over item 0 and shows the character.
		// The step equal to GetSerifLength(0) shows its line, ends the sequence and sets startEnd.
		if(startSerifCount==0)
		{
			setModeForGimmic = OnUpSerif.OFF;
			serifManager.EnableUpSerif(string.Empty, CharaName.O_gami);
			serifManager.EnabledAdbanceBtn();
		}else if (startSerifCount==1)
		{
			itemManager.ItemGet(0, GameTextData.SoundSwitch.OFF, ItemManager.ScreenUp.On);
			serifManager.SetText(_setText);
			serifManager.SetCharacter(_chara);
			serifManager.ShowChara();
		}else if (startSerifCount == GetSerifLength(0))
		{
			setModeForGimmic = OnUpSerif.On;
			serifManager.DisabledAdbanceBtn();
			startEnd = true;
			ConverSation = null;
		}
		startSerifCount++;
	}
	
	
	
}
