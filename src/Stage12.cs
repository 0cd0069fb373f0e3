/*
 * Runs a liquid puzzle stage. The liquid must first be added with the yellow bottle, then drawn
 * into st12_bottle to turn it pink, and the pink bottle reveals the book hint. A correct keypad
 * code clears the stage. The flags isAddLiquid, isGetPinkLiquid and isShowHint enforce that order
 * and pick the examine text in the Gimmick region. A separate Maria conversation runs when
 * BtnRight is tapped on state 16, using the same counter pattern as the start conversation.
 */
using UnityEngine;
using System.Collections;
using GameTextData;
using System.Linq;
using System.Collections.Generic;

public class Stage12 : GameManager {

		[SerializeField] tk2dSprite bookHint;

		[SerializeField] tk2dSprite liquid;

		[SerializeField] tk2dSprite bottle;

		[SerializeField] tk2dSprite bgTenkey;
		bool isShowHint;

		bool isGetPinkLiquid;

	bool isAddLiquid;
	bool isEndMariaEvent;

		int mariaEventCount;

		//ステージ開始時台詞表示制御

		string[] startSerif;//開始時の文章
		bool startEnd;

		bool isShowAnnouns;//警告書の表示

	protected override void StagePerStart()
	{
		ConverSation = SetStartSerif;
	StartCoroutine("LateSetSerif");
	}
	
	IEnumerator LateSetSerif()
	{
		yield return new WaitForSeconds(0.2f);
			
			if(ConverSation != null)
					ConverSation();
	}
	
	protected override void TouchAction (Transform _hit)
	{
		if(_hit.name == "Liquid")
			TapLiquidAction();
		else if(_hit.name == "BookHint")
			ShowHint();

	}

	protected override void TouchAction2D(Transform _hit)
	{
		// The right button starts or continues the Maria conversation only on state 16.
		if(_hit.name == "BtnRight" && btnManager.StateNo == 16)
			MariaSerif();
	}

	protected override void UpTenkeyNumber(int _no)
	{
			AudioController.Play("st3時計の針の音");
		// Digits cycle 0 to 9: a tap on 9 gives 10, which wraps to 0 and shows sprite "n_0".
		tapTenkeyCount[_no]++;
		if(tapTenkeyCount[_no] == 10)
			tapTenkeyCount[_no] = 0;
			tenkeyNumber[_no].SetSprite("n_" + tapTenkeyCount[_no]);
	}
	
	protected override void AnswerCheckForTenkey()
	{
		if(tenkeyAnswer.SequenceEqual(tapTenkeyCount)){
			MatchTenkey();
		}
		else
			StartCoroutine(UnMatcTenkey());
	}

	protected override void MatchTenkey()
	{
		base.MatchTenkey();
		TenkeyInVail();
		MyExtention.SetActive(bgTenkey,false);

		// A correct code hides the keypad background and clears the stage at once.
		StageClear();
	}



	void TapLiquidAction()
	{
		// One tap target has two steps: before liquid is added the tap goes to ChangeLquidColor,
		// and afterwards to GetPinkLiquid.
		if(isAddLiquid)
			GetPinkLiquid();
		else
			ChangeLquidColor();
	}

	void ShowHint()
	{
		if(itemManager.UseItemCheck("st12_bottle_pink")){
			btnManager.EnableDefence();
			itemManager.UseItemViewDisable("st12_bottle_pink");
			isShowHint = true;
			StartCoroutine(MyEffect.AlphaFade(bookHint , 0.8f ,255,()=>{
				serifManager.SetText(LoadStageSerif(1));
				btnManager.DisableDefece();
			}));
		}
	}

	void GetPinkLiquid()
	{
		if(isGetPinkLiquid)
			return;
		if(itemManager.UseItemCheck("st12_bottle")){
			AudioController.Play("st12液体を入れる音");
			// The inventory item becomes st12_bottle_pink and the scene sprite matches;
			// isGetPinkLiquid makes repeat taps return early.
			itemManager.ChangeItemState("st12_bottle" , "st12_bottle_pink");
			bottle.SetSprite("st12_bottle_pink");
			btnManager.GimmicItemAction("st12_bottle",SoundSwitch.ON);
			serifManager.SetText("ピンク色の薬品を瓶に入れた");

				isGetPinkLiquid = true;
		}

	}

	void ChangeLquidColor()
	{
		if(isAddLiquid)
			return;
		if(itemManager.UseItemCheck("st12_bottle_yellow")){
			AudioController.Play("st12液体を入れる音");

			btnManager.EnableDefence();
			// The yellow bottle turns into st12_bottle, the item GetPinkLiquid checks for next;
			// defence lasts until the liquid sprite has faded in.
			itemManager.ChangeItemState("st12_bottle_yellow","st12_bottle");
			bottle.SetSprite("st12_bottle");
			StartCoroutine(MyEffect.AlphaFade(liquid ,0.8f,255, ()=>{btnManager.DisableDefece();}));
			isAddLiquid = true;
		}
	}

	protected override void MariaSerif()
	{
		// Until the event ends, each call re-arms MariaEvent; its last line sets ConverSation to
		// null.
		if(!isEndMariaEvent)
			ConverSation = MariaEvent;

		if(ConverSation != null)
			ConverSation();
	}

	void MariaEvent()
	{
		string serif = LoadStageConversation(1,mariaEventCount);
		CharaName name = LoadStageConversationChara(1,mariaEventCount);
		CharaFaceType face = LoadStageFace(1,mariaEventCount);
				
				serifManager.SetText(serif);
				serifManager.SetCharacter(name);
				serifManager.SetCharaFace(name,face);
		
				if (mariaEventCount == 0){
						setModeForGimmic = OnUpSerif.OFF;
			serifManager.EnableUpSerif(string.Empty, CharaName.O_gami);
						serifManager.EnabledAdbanceBtn();
				} else if(mariaEventCount == GetSerifLength(1)){
						setModeForGimmic = OnUpSerif.On;
						serifManager.DisabledAdbanceBtn();
			isEndMariaEvent = true;
						ConverSation = null;
		}
				mariaEventCount ++;
	}


	protected override void SetStartSerif()
	{
		string serif = LoadStageConversation(0,startSerifCount);
		CharaName name = LoadStageConversationChara(0,startSerifCount);
		CharaFaceType face = LoadStageFace(0,startSerifCount);
				
				serifManager.SetText(serif);
				serifManager.SetCharacter(name);
				serifManager.SetCharaFace(name,face);

				if (startSerifCount == 0){
						setModeForGimmic = OnUpSerif.OFF;

						// The start conversation hides the characters before its first line.
						serifManager.HideChara();
			serifManager.EnableUpSerif(string.Empty, CharaName.O_gami);
						serifManager.EnabledAdbanceBtn();
				} else if(startSerifCount == GetSerifLength(0)){
						setModeForGimmic = OnUpSerif.On;
						serifManager.DisabledAdbanceBtn();
						startEnd = true;
						ConverSation = null;
		}
				startSerifCount ++;
	}

	#region Gimmick

	protected override void St12BottleSerif()
	{
		serifManager.SetO_Gami();
		if(isGetPinkLiquid)
			serifManager.SetText(LoadStageSerif(4));
		else if(isAddLiquid && !isGetPinkLiquid)
			serifManager.SetText(LoadStageSerif(3));
		else
			base.St12BottleSerif();
	}

	protected override void St12BookSerif()
	{
		serifManager.SetO_Gami();
		if(isShowHint)
			serifManager.SetText(LoadStageSerif(1));
		else
			base.St12BookSerif();
	}
	#endregion
}
