/*
 * Runs the final stage, where the route to each ending is gated by flags set as conversations
 * finish. Opening the prison door plays FindEvent, which unlocks the step top key. Using that key
 * moves to room 7 and plays OutSideEvent. Touching Item3 plays GetKeyEvent. After that, the return
 * button at state 0 plays TrueEndEvent if FindEvent is done, and BadEndEvent otherwise. The event
 * conversations share eventSerifCount and reset it to 0 when they finish, so only one may run at a
 * time.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Linq;
using System.Collections.Generic;
using UnityEngine.UI;

public class Stage15 : GameManager 
{

	[SerializeField] tk2dSprite lightFlush;
	[SerializeField] tk2dSprite prisonDoor;
	[SerializeField] tk2dSprite stepTopDoorCollider;
	[SerializeField] tk2dSprite bgTenkey;
	[SerializeField] tk2dSprite masterRoomShelf;
	[SerializeField] GameObject fire;

	[SerializeField] UISprite rock;
	[SerializeField] UI2DSprite[] eventPicture;

	[SerializeField] UISprite folEye;

	[SerializeField] SpriteRenderer[] burnBg; // 炎上する背景
	[SerializeField] tk2dSprite bgDoor; // 脱出扉のふち

	#region 牢屋のカギの変数
	bool isOpenKey;
	bool isOpenPrisonDoor;
	
	#endregion

	#region エンディングの変数

	bool isEndGetKeyEvent;
	bool isEndOutSideEvent;
	bool isEndFindEvent;

	#endregion

	#region スタートシリフ

	string[] startSerif;

	bool startEnd;

	#endregion

	#region コレクションの変数

	bool isShowAnnouns;

	#endregion


	protected override void StagePerStart()
	{
		ConverSation = SetStartSerif;
		StartCoroutine("LateSetSerif");
	}

	/// <summary>
	/// After the first start line, items 0 and 1 are given with sound and screen popup off. The
	/// rock, eye and event picture references are then replaced by the UI manager's. The length of
	/// eventPicture sets how many pictures are copied, so the UI list must hold at least that many.
	/// </summary>
	IEnumerator LateSetSerif()
	{
		yield return new WaitForSeconds(0.2f);
		if(ConverSation != null) ConverSation();

		for(int i = 0; i < 2; i++)
		{
			itemManager.ItemGet(i , GameTextData.SoundSwitch.OFF , ItemManager.ScreenUp.OFF);
		}

		rock = uiManager.Rock;
		folEye = uiManager.FolEye;
		for(int i = 0; i < eventPicture.Length; i++)
		{
			eventPicture[i] = uiManager.EventPicture[i];
		}
	}



	protected override void TouchAction (Transform _hit)
	{
		if(_hit.name == "DoorKey")
		{
			RemovePrisonDoorKey(_hit);
		}
		else if(_hit.name == "PrisonRightDoor")
		{
			OpenPrisonDoor();
		}
		else if(_hit.name == "StepTopKey")
		{
			RemoveStepTopKey(_hit);
		}
		else if(_hit.name == "Cut")
		{
			CutPicture(_hit);
		}
		else if(_hit.name == "Item3")
		{
			ConverSation = GetKeyEvent;
			ConverSation();
		}
		else if(_hit.name == "EntranceKey")
		{
			OpenEntraceKey(_hit);
		}
		else if(_hit.name == "BurnEntranceCloseDoor")
		{
			OpenEntranceDoor(_hit);
		}
		else if(_hit.name == "BurnEntranceOpenDoor")
		{
			GotoHappyEnd();
		}

	}


	/// <summary>
	/// Blocks input and shows the fade object as white at zero alpha. It then fades to 255 over 2 s
	/// and loads the HappyEnd scene when the fade ends.
	/// </summary>
	void GotoHappyEnd()
	{
		btnManager.EnableDefence();
		if(!uiManager.fadeAnime.ActiveSelf())
		{
			uiManager.fadeAnime.SetActive(true);
		}
		uiManager.fadeAnime.White();
		MyExtention.InVisible(uiManager.fadeAnime);
		StartCoroutine(MyEffect.AlphaFade(uiManager.fadeAnime , 2.0f , 255f , 
		                                  delegate {Application.LoadLevel("HappyEnd");}));
	}


	/// <summary>
	/// Uses the "st10_key_2" item. Setting isOpenKey is what lets OpenEntranceDoor open the burning
	/// entrance door.
	/// </summary>
	void OpenEntraceKey(Transform _hit)
	{
		if(itemManager.UseItemCheck("st10_key_2" , false))
		{
			itemManager.UseItemViewDisable("st10_key_2");
			_hit.SetActive(false);
			isOpenKey = true;

			serifManager.SetText(LoadCommomSerif(9));
		}
	}

	/// <summary>
	/// Replaces the closed door with burnBg[1]. Before the entrance key is used, the touch does
	/// nothing.
	/// </summary>
	void OpenEntranceDoor(Transform _hit)
	{
		if(!isOpenKey) return;
		_hit.SetActive(false);
		burnBg[1].SetActive(true);
	}

	/// <summary>
	/// The touched object stays active, so each further touch with the scissors item selected
	/// repeats the sound and the sprite change.
	/// </summary>
	void CutPicture(Transform _hit)
	{
		if(itemManager.UseItemCheck("st15_scissors" , false))
		{
			AudioController.Play("st15鋏で切る音");
			itemManager.UseItemViewDisable("st15_scissors");
			_hit.GetComponent<tk2dSprite>().SetSprite("st15_pain_2");
		}
	}

	/// <summary>
	/// Using the prison key enables the prison door collider, which is what makes OpenPrisonDoor
	/// reachable.
	/// </summary>
	void RemovePrisonDoorKey(Transform _hit)
	{
		if(itemManager.UseItemCheck("st15_rouya_key" , false))
		{
			_hit.SetActive(false);
			itemManager.UseItemViewDisable("st15_rouya_key");
			prisonDoor.VailCollider();
			serifManager.EnableUpSerif(LoadCommomSerif(9) , GameTextData.CharaName.O_gami);
		}
	}

	/// <summary>
	/// Until FindEvent has finished, a touch only flashes a hint. Afterwards, the underground key
	/// removes the lock, turns off the step top collider and starts the move outside.
	/// </summary>
	void RemoveStepTopKey(Transform _hit)
	{
		if(!isEndFindEvent)
		{
			StartCoroutine("LetsFindKeyPlace");
			return;
		}
		// カギを置く場所が分かるまで居ない

		if(itemManager.UseItemCheck("st15_underground_key" , false))
		{
			_hit.SetActive(false);
			itemManager.UseItemViewDisable("st15_underground_key");
			stepTopDoorCollider.InVailCollider();

			serifManager.EnableUpSerif(LoadCommomSerif(9) , GameTextData.CharaName.O_gami);

			StartCoroutine("GoToOutSide");
		}
	}

	IEnumerator LetsFindKeyPlace()
	{
		string preText = serifManager.WordsText.text;
		btnManager.EnableDefence();
		serifManager.SetText(LoadStageSerif(4));
		yield return new WaitForSeconds(1.2f);
		serifManager.SetText(preText);
		btnManager.DisableDefece();
	}


	/// <summary>
	/// The room change to 7 happens while the screen is black after the 0.6 s fade. OutSideEvent
	/// starts only after the 0.8 s fade back.
	/// </summary>
	IEnumerator GoToOutSide()
	{
		btnManager.EnableDefence();
		yield return StartCoroutine(MyEffect.AlphaFade(tk2dFade, 0.6f , 255f));
		btnManager.GimmicClose(false);
		btnManager.OptionalRroomToMove(btnManager.StateNo , 7 , GameTextData.SoundSwitch.OFF);
		yield return StartCoroutine(MyEffect.AlphaFade(tk2dFade , 0.8f , 0f));
		ConverSation = OutSideEvent;
		ConverSation();
		btnManager.DisableDefece();
	}

	void OpenPrisonDoor()
	{
		if(isOpenPrisonDoor) return;

		prisonDoor.SetSprite("room_tika_rouya_right_door_2");
		isOpenPrisonDoor = true;
		ConverSation = FindEvent;
		ConverSation();
	}

	

	/// <summary>
	/// The return button triggers the ending check only while btnManager.StateNo is 0.
	/// </summary>
	protected override void TouchAction2D (Transform _hit)
	{
		if(_hit.name == "BtnReturn" && btnManager.StateNo == 0)
		{
			EntraceEvent();
		}
	}

	void GoTrueEnd()
	{
		for(int i = 0; i < btnManager.btn.Length; i++)
		{
			btnManager.btn[i].SetActive(false);
		}
		btnManager.InVailUIBtns();
		itemManager.DisableItemBoxProtect();
	}


	/// <summary>
	/// Dials wrap at 8, and the sprite name is taken from the Alphabet enum member for the value.
	/// Example: a dial at 7 becomes 8, is reset to 0 and shows "tenkey_" plus the name of member 0.
	/// </summary>
	protected override void UpTenkeyNumber(int _no)
	{
		AudioController.Play("st3時計の針の音");
		tapTenkeyCount[_no]++;
		if(tapTenkeyCount[_no] == 8) tapTenkeyCount[_no] = 0;
		string str = ((Alphabet)tapTenkeyCount[_no]).ToString();
		tenkeyNumber[_no].SetSprite("tenkey_" + str);
	}

	protected override void AnswerCheckForTenkey()
	{
		if(tenkeyAnswer.SequenceEqual(tapTenkeyCount))
		{
			MatchTenkey();
		}
		else
		{
			StartCoroutine(UnMatcTenkey());
		}

	}


	protected override void MatchTenkey()
	{
		base.MatchTenkey();
		TenkeyInVail();
		masterRoomShelf.VailCollider();
		serifManager.SetText(LoadCommomSerif(9));
	}


	/// <summary>
	/// Nothing happens until GetKeyEvent has finished. The FindEvent flag then picks the true or
	/// the bad ending.
	/// </summary>
	void EntraceEvent()
	{
		if(!isEndGetKeyEvent) return; // 入口の扉を開ける前に出たら終了

		if(isEndFindEvent)
		{
			ConverSation = TrueEndEvent;
		}
		else
		{
			ConverSation = BadEndEvent;
		}
		if(ConverSation != null) ConverSation();
	}

	/// <summary>
	/// Steps stage conversation 4 with eventSerifCount and fires scene effects at fixed counts. At
	/// 0 it opens the dialogue and fades the BGM out over 1.8 s; at 7 it starts the fire; at 11 and
	/// 15 it fades in pictures 2 and 3; at 20 it drops the rock; at 21 it clears the pictures. The
	/// end check comes last in the else-if chain, so it fires only when GetSerifLength(4) is none
	/// of those counts.
	/// </summary>
	void TrueEndEvent()
	{
		string str = LoadStageConversation(4 , eventSerifCount);
		GameTextData.CharaName chara = LoadStageConversationChara(4 , eventSerifCount);
		GameTextData.CharaFaceType charaFace = LoadStageFace(4 , eventSerifCount);

		serifManager.SetText(str);
		serifManager.SetCharacter(chara);
		serifManager.SetCharaFace(chara , charaFace);
		if(eventSerifCount == 0)
		{
			setModeForGimmic = OnUpSerif.OFF;
			StartCoroutine(MyEffect.SoundFade("BGM", 1.8f , 0f));
			serifManager.EnableUpSerif(string.Empty , GameTextData.CharaName.O_gami);
			serifManager.EnabledAdbanceBtn();
		}
		else if(eventSerifCount == 7)
		{
			StartCoroutine("BurnEffet");
			AudioController.Play("ｓｔ15炎");
		}

		else if(eventSerifCount == 11)
		{
			ChangeEventPicture(2);
		}
		else if(eventSerifCount == 15)
		{
			ChangeEventPicture(3);
		}
		else if(eventSerifCount == 20)
		{
			StartCoroutine("PlayFallRock");
		}
		else if(eventSerifCount == 21)
		{
			FadeOutPictures();
		}
		else if(eventSerifCount == GetSerifLength(4))
		{
			setModeForGimmic = OnUpSerif.On;
			serifManager.DisabledAdbanceBtn();
			isEndTrueEvent = true;
			eventSerifCount = 0;
			ConverSation = null;
			return;
		}

		// The character portrait is hidden for counts 8 to 20 inclusive, the span of the fire and
		// picture effects.
		if(eventSerifCount >= 8 && eventSerifCount <= 20)
		{
			serifManager.HideChara();
		}

		eventSerifCount++;
	}

	/// <summary>
	/// Runs with input blocked. A white flash plays first, then burn backgrounds 0 and 2 replace
	/// the door rim and the black fade layer is shown. Picture 1 fades in over 0.6 s, and only then
	/// does the fire object appear.
	/// </summary>
	IEnumerator BurnEffet()
	{
		btnManager.EnableDefence();
		yield return StartCoroutine(MyEffect.WhiteFlush(tk2dFade , 10));
		burnBg[0].SetActive(true);
		burnBg[2].SetActive(true);
		bgDoor.SetActive(false);
		tk2dFade.SetActive(true);
		tk2dFade.Black();
		yield return StartCoroutine(MyEffect.AlphaFade(eventPicture[1] , 0.6f , 255));
		fire.SetActive(true);
		btnManager.DisableDefece();
	}

	void ChangeEventPicture(int _no)
	{
		StartCoroutine(MyEffect.AlphaFade(eventPicture[_no] , 0.6f , 255f));
	}

	IEnumerator PlayFallRock()
	{
		btnManager.EnableDefence();
		rock.PlayAnime();
		yield return new WaitForSeconds(1.0f);
		btnManager.DisableDefece();
	}

	/// <summary>
	/// All event pictures are switched off at once while the black layer fades to clear. The rock
	/// fades out over 0.3 s and is deactivated when that fade ends.
	/// </summary>
	void FadeOutPictures()
	{
		for(int i = 0; i < eventPicture.Length; i++)
		{
			eventPicture[i].SetActive(false);
		}
		StartCoroutine(MyEffect.AlphaFade(tk2dFade , 0.6f , 0f));
		StartCoroutine(MyEffect.AlphaFade(rock , 0.3f , 0f , delegate {rock.SetActive(false);}));
	}

	void BadEndEvent()
	{
		Debug.Log("バッドエンド");
	}
	
	/// <summary>
	/// Steps conversation 3 like the other events. Finishing sets isEndGetKeyEvent, which
	/// EntraceEvent requires.
	/// </summary>
	void GetKeyEvent()
	{
		string str = LoadStageConversation(3 , eventSerifCount);
		GameTextData.CharaName chara = LoadStageConversationChara(3 , eventSerifCount);
		GameTextData.CharaFaceType charaFace = LoadStageFace(3 , eventSerifCount);

		serifManager.SetText(str);
		serifManager.SetCharacter(chara);
		serifManager.SetCharaFace(chara , charaFace);
		if(eventSerifCount == 0)
		{
			setModeForGimmic = OnUpSerif.OFF;
			serifManager.EnableUpSerif(string.Empty , GameTextData.CharaName.O_gami);
			serifManager.EnabledAdbanceBtn();
		}
		else if(eventSerifCount == GetSerifLength(3))
		{
			setModeForGimmic = OnUpSerif.On;
			serifManager.DisabledAdbanceBtn();
			isEndGetKeyEvent = true;
			eventSerifCount = 0;
			ConverSation = null;
			return;
		}
		
		eventSerifCount++;
	}

	void OutSideEvent()
	{
		string str = LoadStageConversation(2 , eventSerifCount);
		GameTextData.CharaName chara = LoadStageConversationChara(2 , eventSerifCount);
		GameTextData.CharaFaceType charaFace = LoadStageFace(2 , eventSerifCount);

		serifManager.SetText(str);
		serifManager.SetCharacter(chara);
		serifManager.SetCharaFace(chara , charaFace);
		if(eventSerifCount == 0)
		{
			setModeForGimmic = OnUpSerif.OFF;
			serifManager.EnableUpSerif(string.Empty , GameTextData.CharaName.O_gami);
			serifManager.EnabledAdbanceBtn();
		}
		else if(eventSerifCount == GetSerifLength(2))
		{
			setModeForGimmic = OnUpSerif.On;
			serifManager.DisabledAdbanceBtn();
			isEndOutSideEvent = true;
			eventSerifCount = 0;
			ConverSation = null;
			return;
		}
		
		eventSerifCount++;
	}

	/// <summary>
	/// Steps conversation 1. The first line locks the item box, runs FindFadeEffect and fades the
	/// BGM out. The last line fades the pictures out, restores the BGM to 100 over 1.8 s and sets
	/// isEndFindEvent. The character is hidden on every call, including the first and the last.
	/// </summary>
	void FindEvent()
	{
		string str = LoadStageConversation(1 , eventSerifCount);
		GameTextData.CharaName chara = LoadStageConversationChara(1 , eventSerifCount);
		GameTextData.CharaFaceType charaFace = LoadStageFace(1 , eventSerifCount);
		
		serifManager.SetText(str);
		serifManager.SetCharacter(chara);
		serifManager.SetCharaFace(chara , charaFace);

		if(eventSerifCount == 0)
		{
			setModeForGimmic = OnUpSerif.OFF;
			itemManager.EnableItemBoxProtect();
			StartCoroutine("FindFadeEffect");
			serifManager.EnableUpSerif(string.Empty , GameTextData.CharaName.O_gami);
			serifManager.EnabledAdbanceBtn();
			StartCoroutine(MyEffect.SoundFade("BGM", 1.8f , 0f));
		}
		else if(eventSerifCount == GetSerifLength(1))
		{
			setModeForGimmic = OnUpSerif.On;
			serifManager.DisabledAdbanceBtn();
			itemManager.DisableItemBoxProtect();
			StartCoroutine("FindFadeOutEffect");
			serifManager.HideChara();
			isEndFindEvent = true;
			StartCoroutine(MyEffect.SoundFade("BGM", 1.8f , 100f));
			eventSerifCount = 0;
			ConverSation = null;
			return;
		}
		serifManager.HideChara();
		eventSerifCount++;
	}
	
	/// <summary>
	/// Each fade waits for the one before: the black layer, then picture 0, then the eye, 0.3 s
	/// each. FindFadeOutEffect undoes them in reverse order.
	/// </summary>
	IEnumerator FindFadeEffect()
	{
		btnManager.EnableDefence();
		tk2dFade.Black();
		tk2dFade.InVisible();
		yield return StartCoroutine(MyEffect.AlphaFade(tk2dFade , 0.3f , 255));
		if(!eventPicture[0].ActiveSelf())
		{
			eventPicture[0].SetActive(true);
		}
		yield return StartCoroutine(MyEffect.AlphaFade(eventPicture[0] , 0.3f , 255));
		yield return StartCoroutine(MyEffect.AlphaFade(folEye , 0.3f , 255));
		btnManager.DisableDefece();
	}

	/// <summary>
	/// Sets the BGM category volume at once, unlike the 1.8 s SoundFade calls in the events.
	/// </summary>
	void SoundFadeOut()
	{
		AudioController.SetCategoryVolume("BGM" , 0);
	}

	void SoundFadeIn()
	{
		AudioController.SetCategoryVolume("BGM" , 100f);
	}

	IEnumerator FindFadeOutEffect()
	{
		btnManager.EnableDefence();
		yield return StartCoroutine(MyEffect.AlphaFade(folEye , 0.3f , 0f));
		yield return StartCoroutine(MyEffect.AlphaFade(eventPicture[0] , 0.3f , 0f));
		yield return StartCoroutine(MyEffect.AlphaFade(tk2dFade , 0.3f , 0));

		if(eventPicture[0].ActiveSelf())
		{
			eventPicture[0].SetActive(false);
		}
		btnManager.DisableDefece();
	}


	protected override void SetStartSerif()
	{
		string str = LoadStageConversation(0 , startSerifCount);
		GameTextData.CharaName chara = LoadStageConversationChara(0 , startSerifCount);
		GameTextData.CharaFaceType charaFace = LoadStageFace(0 , startSerifCount);

		serifManager.SetText(str);
		serifManager.SetCharacter(chara);
		serifManager.SetCharaFace(chara , charaFace);
		if(startSerifCount == 0)
		{
			setModeForGimmic = OnUpSerif.OFF;
			serifManager.EnableUpSerif(string.Empty , GameTextData.CharaName.O_gami);
			serifManager.EnabledAdbanceBtn();
		}

		else if(startSerifCount == GetSerifLength(0))
		{
			setModeForGimmic = OnUpSerif.On;
			serifManager.DisabledAdbanceBtn();
			startEnd = true;
			ConverSation = null;
		}
		startSerifCount++;
	}

	protected override void St10KeySerif()
	{
		serifManager.SetO_Gami();
		serifManager.SetText(LoadStageSerif(3));
	}

}
