/*
 * Runs the opening stage: a timed start conversation steps through scripted cues such as a screen
 * fade, name plates and character fades. After that, taps on scene objects and 2D UI drive a small
 * warning-notice and key puzzle that ends the stage. StagePerStart arms ConverSation with
 * SetStartSerif, and LateSetSerif shows the first line after 0.2 s; startSerifCount moves forward
 * one line per call. startEnd, set on the last line, gates the warning notice, and isGetKey, set
 * when Item0 is tapped, gates the first notice arrow. Using the key on LockedLibrary clears the
 * stage.
 */
using UnityEngine;
using System.Collections;
using GameTextData;

public class Stage1 : GameManager {
		
		[SerializeField] tk2dSprite announsArrow0;//警告プレートの矢印　UI内
	
		[SerializeField] tk2dSprite announsArrow2;//警告書の矢印2枚目（プレート,書出現時に表示

	[SerializeField] UISprite announsArrow1;//警告書1回目の矢印

		bool isGetKey = false;
	
		string[] startSerif;//開始時の文章
	
		bool startEnd;

		bool isShowAnnouns;//警告書の表示

	protected override void StagePerStart() {

		MyExtention.SetActive(tk2dFade,true);

		ConverSation = SetStartSerif;
	StartCoroutine("LateSetSerif");

		// Replaces whatever was assigned in the inspector with the UI manager's arrow, so every
		// later toggle of announsArrow1 acts on that object.
		announsArrow1 = uiManager.AnnounsArrow1;
	}
	
	IEnumerator LateSetSerif()
	{
		yield return new WaitForSeconds(0.2f);
			
			if(ConverSation != null)
					ConverSation();
	}

	protected override void TouchAction (Transform _hit)
	{
				if(_hit.name == "LockedLibrary"){
						OpenLibraryRoom(_hit);
			}
				if(_hit.name == "Item0")
					SwitchAnnounsArrow();
				if(_hit.name == "LeftStepUp" || _hit.name == "RightStepUp")
						ShowControlArrow1();
	}

	protected override void TouchAction2D(Transform _hit)
	{
				// The notice opens only after the start conversation has ended, and isShowAnnouns
				// stops later WordsClose taps from opening it again.
				if(_hit.name == "WordsClose" && startEnd && !isShowAnnouns){
						ShowAnnouns();
			}
				else if(_hit.name == "BtnClose2")
						ShowControlArrow1();
				else if(_hit.name == "AnnounsClose")
						StartCoroutine(uiManager.CloseAnnouns());
				else if(_hit.name == "BtnLeft" || _hit.name == "BtnRight" || _hit.name == "BtnReturn")
						ShowControlArrow1();
	}

	void SwitchAnnounsArrow()
	{
				MyExtention.SetActive(announsArrow0,false);
				NGUIExtention.SetActive(announsArrow1,true);
				ShowArrow2 ();
				isGetKey = true;
		}
	void ShowControlArrow1()
	{
				// The arrow shows only on state 1 and only after Item0 was tapped; in any other
				// state it is hidden, so each view change or button close re-evaluates it.
				if(btnManager.StateNo == 1 && isGetKey)
						NGUIExtention.SetActive(announsArrow1,true);
				else
						NGUIExtention.SetActive(announsArrow1,false);
		}
	void ShowArrow2()
	{
			MyExtention.Show(announsArrow2);
		}
		void OpenLibraryRoom(Transform _hit)
		{
			// Nothing happens unless st1_key passes UseItemCheck; then the key is consumed and the
			// stage clears.
			if(itemManager.UseItemCheck("st1_key")){
				itemManager.UseItemViewDisable("st1_key");
				StageClear();
			}
		}

	void ShowAnnouns()
	{

				StartCoroutine(uiManager.FadeInAnnounsUI());
				Singleton<AdManager>.Instance.NendIconsHide();
				isShowAnnouns = true;
	}

	protected override void SetStartSerif()
	{
		string serif = LoadStageConversation(0,startSerifCount);
		CharaName name = LoadStageConversationChara(0,startSerifCount);
		CharaFaceType face = LoadStageFace(0,startSerifCount);
				
				serifManager.SetText(serif);
				serifManager.SetCharacter(name);
				serifManager.SetCharaFace(name,face);

				// The else-if chain picks at most one cue per line. For example, the fourth call
				// (count 3) starts FadeOut and the nineteenth (count 18) starts IlnesFadeIn. The
				// last branch restores gimmick mode, turns the advance button off and clears
				// ConverSation so further invocations do nothing.
				if (startSerifCount == 0){
			setModeForGimmic = OnUpSerif.OFF;
			serifManager.EnableUpSerif(string.Empty, CharaName.O_gami);
			serifManager.EnabledAdbanceBtn();
		}
				else if(startSerifCount == 3)
						StartCoroutine ("FadeOut");
				else if(startSerifCount == 4)
						serifManager.HideNamePlate();
				else if(startSerifCount == 15)
						serifManager.ShowRightNamePlate();
				else if(startSerifCount == 17)
						serifManager.HideRightChara();
				else if(startSerifCount == 18){
						StartCoroutine("IlnesFadeIn");
						serifManager.HideLeftNamePlate();
		}
				else if(startSerifCount == 19){
						StartCoroutine ("IlnesFadeOut");
						serifManager.HideLeftNamePlate();
		}
				else if(startSerifCount == 20)
							serifManager.HideLeftChara();
				
				else if(startSerifCount == GetSerifLength(0)){
						setModeForGimmic = OnUpSerif.On;
						serifManager.DisabledAdbanceBtn();
						startEnd = true;
						ConverSation = null;
				}
				startSerifCount ++;
	}

	IEnumerator FadeOut()
	{
		btnManager.InVaildBtns();
		yield return new WaitForSeconds(0.5f);
		// Tints the overlay to full white over 0.6 s. The alpha fade that follows is started
		// without a yield, so the coroutine ends at once, and its callback deactivates the overlay
		// and re-enables buttons after 0.8 s.
		yield return StartCoroutine(MyEffect.ColorFade(tk2dFade, 0.6f, 255f , 255f ,255f));
		StartCoroutine (MyEffect.AlphaFade (tk2dFade , 0.8f , 0f , () => {
			MyExtention.SetActive(tk2dFade,false);
			btnManager.VaildBtns();
		}));
	}



	IEnumerator IlnesFadeIn()
	{
		btnManager.EnableDefence();
		btnManager.InVaildBtns();
		MyExtention.InVisible(serifManager.Character[0]);
		MyExtention.InVisible(serifManager.Face[0]);
		StartCoroutine(MyEffect.AlphaFade(serifManager.Character[0] , 0.8f , 255f));
		// Character and face fade in together over the same 0.8 s, and only the face fade is
		// awaited before the buttons come back.
		yield return StartCoroutine(MyEffect.AlphaFade(serifManager.Face[0] , 0.8f , 255f));	
		btnManager.VaildBtns();
		btnManager.DisableDefece();
	}
	
	IEnumerator IlnesFadeOut()
	{
		btnManager.EnableDefence();
		btnManager.InVaildBtns();
		StartCoroutine(MyEffect.AlphaFade(serifManager.Character[0] , 0.8f , 0f));
		yield return StartCoroutine(MyEffect.AlphaFade(serifManager.Face[0] , 0.8f , 0f));

		// The colors are reset to opaque white after fading to zero, so the sprites are fully
		// visible the next time they are activated.
		serifManager.Character[0].color = Color.white;
		serifManager.Face[0].color = Color.white;

		NGUIExtention.SetActive(serifManager.Character[0],false);
		NGUIExtention.SetActive(serifManager.Face[0],false);

		btnManager.VaildBtns();
		btnManager.DisableDefece();
	}
}
