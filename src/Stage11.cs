/*
 * Runs a prison-escape stage. The start conversation fades the scene in from black; then removing
 * two nails with the coin frees a pipe, and five counted pipe hits on the left door fade it away
 * and move to room 14. StagePerStart arms SetStartSerif, and LateSetSerif disables the map button
 * and shows the first line after 0.2 s. isEscape, set once the door is gone, makes closing the
 * text window clear the stage, while isRemoveNail and isGetPipe switch the examine text.
 */
using UnityEngine;
using System.Collections.Generic;
using GameTextData;
using System;
using System.Collections;
using System.Linq;

public class Stage11 : GameManager {
		[SerializeField] tk2dSprite bgPipeBase;

		[SerializeField] tk2dSprite pipeBase;

		[SerializeField] tk2dSprite[] upSidePipe;

		[SerializeField] SpriteRenderer bgIllness;

		int beetCount;

		bool isEscape;

		int removeCount;

		bool[] isRemoveNail = new bool[2];

		bool isGetPipe;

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

		// The map button is invalidated before the first line is shown.
		MyExtention.Invaild(uiManager.MapBtn);
			if(ConverSation != null)
					ConverSation();
	}

	protected override void TouchAction (Transform _hit)
	{
		
		if(_hit.name.Contains("Nail"))
			RemoveNail(_hit);
		
		else if(_hit.name == "PrisonLeftDoor")
			TapDoorAction(_hit);
		
		else if(_hit.name == "GetCoin")
			GetCoin(_hit);

	}

	protected override void TouchAction2D(Transform _hit)
	{
		if(_hit.name == "WordsClose" && isEscape)
			StageClear();
	}

	void GetCoin(Transform _hit)
	{
		MyExtention.SetActive(_hit,false);
		itemManager.ItemGet(0 , GameTextData.SoundSwitch.ON , ItemManager.ScreenUp.On);
	}

	void TapDoorAction(Transform _hit)
	{
		MyExtention.PlayAnime(_hit);
		AudioController.Play("st11鉄格子叩く音");
		// Every tap animates and plays a sound, but only taps that pass the st11_pipe check count.
		// The fifth counted hit consumes the pipe and starts the door fade.
		if(itemManager.UseItemCheck("st11_pipe"))
			beetCount++;

		if(beetCount == 5){
			itemManager.UseItemViewDisable("st11_pipe");
			StartCoroutine(FadeOutDoor(_hit));
		}
	}

	IEnumerator FadeOutDoor(Transform _hit)
	{
		btnManager.EnableDefence();
		tk2dSprite sprite = _hit.GetComponent<tk2dSprite>();
		
		yield return StartCoroutine(MyEffect.AlphaFade(sprite , 0.8f , 0 , ()=>{
			MyExtention.SetActive(sprite , false);
		}));

		// Moves from the current state to state 14 once the door sprite has faded out and been
		// deactivated.
		btnManager.OptionalRroomToMove(btnManager.StateNo,14,SoundSwitch.ON);
		yield return new WaitForSeconds(0.8f);
		serifManager.EnableUpSerif("よし！\n脱出できたぞ！！", CharaName.O_gami);
		isEscape = true;
		btnManager.DisableDefece();
	}
		void RemoveNail(Transform _hit)
		{
		if(itemManager.UseItemCheck("st11_coin_up")){

			AudioController.Play("ｓｔ10ネジ回す音");
						MyExtention.SetActive(_hit,false);
						removeCount ++;
			// The index is read from the fifth character on, so "Nail1" gives 1. Only 0 and 1 set
			// a flag; any other parsed number is still counted in removeCount.
			int nailNo = int.Parse(_hit.name.Substring(4));
						if(nailNo == 0)
								isRemoveNail[nailNo] = true;
						else if(nailNo == 1)
								isRemoveNail[nailNo] = true;

						//消えた時の台詞表示
						serifManager.SetText(LoadStageSerif(2));
		}
				// Checked on every nail tap; when two nails are out, the coin is consumed and
				// GetPipe runs.
				if(removeCount == 2){
						itemManager.UseItemViewDisable("st11_coin_up");
						StartCoroutine("GetPipe");
				}
		}

		IEnumerator GetPipe()
		{
				btnManager.EnableDefence();
				// Closes the gimmick view and hides the upper pipe pieces, then after 0.8 s grants
				// item 1 and swaps both pipe sprites to "st11_pipe_ss_2".
				btnManager.GimmicClose(false);
				for(int i = 0 ; i < upSidePipe.Length ; i ++)
						MyExtention.SetActive(upSidePipe[i],false);
				yield return new WaitForSeconds(0.8f);
				itemManager.ItemGet(1,GameTextData.SoundSwitch.ON,ItemManager.ScreenUp.On);
				pipeBase.SetSprite("st11_pipe_ss_2");
				bgPipeBase.SetSprite("st11_pipe_ss_2");
				isGetPipe = true;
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
			// The first line turns the fade overlay on in black, so the scene stays dark until
			// OpenEye starts at count 13.
			MyExtention.SetActive(tk2dFade,true);
			MyExtention.Black(tk2dFade);
			
			serifManager.EnableUpSerif(string.Empty, CharaName.O_gami);
						serifManager.EnabledAdbanceBtn();
				}	
                else if (startSerifCount == 13){
                    StartCoroutine ("OpenEye");
		}
				else if(startSerifCount == 15){
						// bgIllness stays faded in from count 15 until count 27, which fades it
						// out and hides the characters.
						FadeInIllness();
			serifManager.HideLeftNamePlate();
		}
				else if(startSerifCount == 27){
						FadeOutIllness();
						serifManager.HideChara();
		}
				else if(startSerifCount == GetSerifLength(0)){
						setModeForGimmic = OnUpSerif.On;
						serifManager.DisabledAdbanceBtn();
						startEnd = true;
						ConverSation = null;
				}
				startSerifCount ++;
	}
	void FadeInIllness()
	{
		StartCoroutine(MyEffect.AlphaFade(bgIllness,0.5f,255));
	}

	void FadeOutIllness()
	{
		StartCoroutine(MyEffect.AlphaFade(bgIllness,0.5f,0));
	}


	IEnumerator OpenEye()
		{
		btnManager.EnableDefence();
		// The overlay is tinted white over 1 s and then faded out over 1 s, one after the other,
		// with input defence on for the whole time.
		yield return StartCoroutine(MyEffect.ColorFade(tk2dFade , 1f,255,255,255));
		yield return StartCoroutine(MyEffect.AlphaFade(tk2dFade , 1f ,0));
		btnManager.DisableDefece();
		}


	#region Gimmick

	protected override void St11LeftNailSerif()
	{
		serifManager.SetO_Gami();
		// Index 0 is the left nail and 1 the right, matching the suffix parsed in RemoveNail.
		if(isRemoveNail[0])
			serifManager.SetText(LoadStageSerif(2));
		else
			base.St11LeftNailSerif();
	}

	protected override void St11RightNailSerif()
	{
		serifManager.SetO_Gami();
		if(isRemoveNail[1])
			serifManager.SetText(LoadStageSerif(2));
		else
			base.St11RightNailSerif();
	}

	protected override void St11RoofPipeSerif()
	{
	serifManager.SetO_Gami();
	if(isGetPipe)
		serifManager.SetText("他に使えそうなものはないな");
	else
		base.St11RoofPipeSerif();
	}
	#endregion
}
