/*
 * Runs a stage built around two lamps that can be cracked, a yellow ball cut open with a knife, a
 * coded keypad and an entrance key. Touch handlers route by object name to one-shot actions
 * guarded by flags (isBeetLeft, isBeetRight, isBrakeBall), and those flags also switch the examine
 * text in the Gimmick region. All four conversations share one pattern: a counter selects the
 * line, count 0 turns gimmick mode off and enables the advance button, and reaching the
 * conversation length restores both and clears ConverSation. The Volg conversation must finish
 * before the Folmeed one can start, and the entrance conversation ends in StageClear or the bad
 * end depending on the collection.
 */
using UnityEngine;
using System.Collections;
using GameTextData;
using System.Linq;
using System.Collections.Generic;

public class Stage10 : GameManager {
		[SerializeField] tk2dSprite[] zoomLamp;

		[SerializeField] tk2dSprite[] lampLight;

		[SerializeField] tk2dSprite itemKinfe;

		[SerializeField] tk2dSprite shelfDoor;

		[SerializeField] tk2dSprite bgTenkey;

		[SerializeField] tk2dSprite yellowBall;

	[SerializeField] tk2dSprite bgKey;

	[SerializeField] tk2dSprite bgFolmeed;

		bool isBrakeBall;

	bool isBeetLeft;

	bool isBeetRight;



		//EventSerif

	int entraceEventCount;

	bool isEndFolEvent;

	int folEventCount;

	bool isEndVolgEvent;

	int volgEventCount;


		//ステージ開始時台詞表示制御

		string[] startSerif;//開始時の文章
		bool startEnd;

		bool isShowAnnouns;//警告書の表示




	protected override void StagePerStart()
	{

		ConverSation = SetStartSerif;
	StartCoroutine("LateSetSerif");

		// Each lamp light gets its own endless effect coroutine with different numeric values.
		StartCoroutine(Singleton<Effect>.Instance.LoopSolftFlushEffect(lampLight[0],230,100,0.9f,1.8f));
		StartCoroutine(Singleton<Effect>.Instance.LoopSolftFlushEffect(lampLight[1],240,120,0.8f,1.6f));
	}
	
	IEnumerator LateSetSerif()
	{
		yield return new WaitForSeconds(0.2f);
			
			if(ConverSation != null)
					ConverSation();
	}

	protected override void TouchAction (Transform _hit)
	{
				

		// This uses Contains rather than equality, so any name holding ZoomLamp reaches
		// BeetZoomLamp, which then splits on Left or Right in the name.
		if(_hit.name.Contains("ZoomLamp"))
			BeetZoomLamp(_hit);
		else if(_hit.name == "Yellowball")
			BrakeBall();
		else if(_hit.name == "GetKey")
			GetKey(_hit);
		else if(_hit.name == "EntranceKey")
			TryOpenEntraceKey();

	}

	protected override void TouchAction2D(Transform _hit)
	{

	}



	protected override void UpTenkeyNumber (int _no)
	{
		AudioController.Play("st3時計の針の音");
		// Each tap steps the digit through 0 to 7 and wraps: 7 becomes 8 and is reset to 0. The
		// value is then cast to GameManager.Alphabet, and its enum name is appended to "tenkey_"
		// to pick the sprite.
		tapTenkeyCount[_no]++;
		if(tapTenkeyCount[_no] == 8)
			tapTenkeyCount[_no] = 0;
		string str = ((GameManager.Alphabet)tapTenkeyCount[_no]).ToString();
		tenkeyNumber[_no].SetSprite("tenkey_"+str);

	}

	protected override void AnswerCheckForTenkey()
	{
		// SequenceEqual compares in order, so the answer and the taps must have equal length and
		// every position must match.
		if(tenkeyAnswer.SequenceEqual(tapTenkeyCount)){
			MatchTenkey();
		}
		else
			StartCoroutine(UnMatcTenkey());
	}

	protected override void MatchTenkey()
	{
		base.MatchTenkey ();
		TenkeyInVail();
		// After a correct code the keypad's collider goes off and the colliders of the shelf door
		// and knife come on, so the knife can be reached only after the code.
		MyExtention.InVailCollider(bgTenkey);
		MyExtention.VailCollider(shelfDoor);
		MyExtention.VailCollider(itemKinfe);
		serifManager.SetText(LoadCommomSerif(9));
	}

	void TryOpenEntraceKey()
	{
		// The key is consumed before the conversation is armed, and ConverSation is called at once
		// to show its first line.
		if(itemManager.UseItemCheck("st10_key_2")){
			itemManager.UseItemViewDisable("st10_key_2");
			ConverSation = EntranceEvent;
			ConverSation();
		}
	}

	
	void BeetZoomLamp(Transform _hit)
	{
		if(_hit.name.Contains("Left"))
			BeetLeftLamp();
		else if(_hit.name.Contains("Right"))
			BeetRightLamp();

	}

	void GetKey(Transform _hit)
	{
		MyExtention.SetActive(_hit,false);
		// Grants item index 1 and also passes Collection.Key to GetCollection.
		itemManager.ItemGet(1 , GameTextData.SoundSwitch.ON , ItemManager.ScreenUp.On);
		GetCollection(Collection.Key);
	}

		void BrakeBall()
		{
				if(itemManager.UseItemCheck("st10_knife")){
				AudioController.Play("ボール裂く音");
						yellowBall.SetSprite("st10_yellowball_2");
						itemManager.UseItemViewDisable("st10_knife");
						MyExtention.SetActive(bgKey , true);
						serifManager.SetText(LoadStageSerif(5));
						isBrakeBall = true;
				}
		}

			void BeetLeftLamp()
			{
			// The flag makes the crack one-shot: a second tap plays no sound and changes nothing.
			if(isBeetLeft)
				return;
			AudioController.Play("ランプヒビ音");
				zoomLamp[0].SetSprite("st10_l_lamp_2");
				serifManager.SetText(LoadStageSerif(1));

				isBeetLeft = true;
			}

			void BeetRightLamp()
			{
			if(isBeetRight)
				return;
			AudioController.Play("ランプヒビ音");
				zoomLamp[1].SetSprite("st10_r_lamp_2");
				serifManager.SetText(LoadStageSerif(1));

				isBeetRight = true;
			}

		void EntranceEvent()
	{
		string serif = LoadStageConversation(3,entraceEventCount);
		CharaName name = LoadStageConversationChara(3,entraceEventCount);
		CharaFaceType face = LoadStageFace(3,entraceEventCount);
				
				
				serifManager.SetText(serif);
				serifManager.SetCharacter(name);
				serifManager.SetCharaFace(name,face);

		// Count 2 (the third line) blacks the screen out, and count 5 hides the right character.
		if (entraceEventCount == 0){
			setModeForGimmic = OnUpSerif.OFF;
			
			serifManager.EnableUpSerif(string.Empty, CharaName.O_gami);
			serifManager.EnabledAdbanceBtn();
		}
		else if (entraceEventCount == 2){
			BlackOut();
		}
		else if (entraceEventCount == 5){
			serifManager.HideRightChara();
		}
				else if(entraceEventCount == GetSerifLength(3)){
			setModeForGimmic = OnUpSerif.On;
			serifManager.DisabledAdbanceBtn();
			if(CheckCompleteCollection())
				StageClear();
			else
				GotoBadEnd();
						ConverSation = null;
				}
				entraceEventCount ++;
	}

	void GotoBadEnd()
	{		
		// The bad-end flag is stored as the string "true" that its readers compare with.
		PlayerPrefs.SetString("BadEnd","true");
		// The 2 s fade of uiManager.fadeAnime to 255 must finish before its callback loads the
		// BadEnd scene.
		StartCoroutine(MyEffect.AlphaFade(uiManager.fadeAnime , 2 , 255 ,()=>{
		Application.LoadLevel("BadEnd");
		}));
	}

		void BlackOut()
		{
			// The overlay is activated only when it is inactive. It is then made black and
			// invisible with its collider turned off, so the fade below starts from transparent
			// black.
			if(!MyExtention.ActiveSelf(tk2dFade))
				MyExtention.SetActive(tk2dFade,true);
		AudioController.Play("st15殴る音");

				MyExtention.Black(tk2dFade);
		MyExtention.InVisible(tk2dFade);
				
		MyExtention.InVailCollider(tk2dFade);

				// A 0.15 s alpha fade to 255 gives a quick blackout right after the sound starts.
				StartCoroutine(MyEffect.AlphaFade(tk2dFade , 0.15f, 255f));
		}

	protected override void FolmeedSerif()
	{
		// Folmeed's conversation is armed only after Volg's has ended, and only until it ends
		// itself; otherwise ConverSation keeps its current value and may be null, which shows
		// nothing.
		if(isEndVolgEvent && !isEndFolEvent)
			ConverSation = FolmeedEvnet;

		if(ConverSation != null)
			ConverSation();
	}

	protected override void VolgSerif()
	{
		// Volg's conversation is available only while neither event has finished, which puts it
		// first in the order.
		if(!isEndVolgEvent && !isEndFolEvent)
			ConverSation = VolgEvent;
			
		if(ConverSation != null)
			ConverSation();
	}

	protected override void SolcieSerif()
	{
			
	}

	void FolmeedEvnet()
	{
		string serif = LoadStageConversation(2,folEventCount);
		CharaName name = LoadStageConversationChara(2,folEventCount);
		CharaFaceType face = LoadStageFace(2,folEventCount);
				
				serifManager.SetText(serif);
				serifManager.SetCharacter(name);
				serifManager.SetCharaFace(name,face);
				if (folEventCount == 0){
						setModeForGimmic = OnUpSerif.OFF;
				serifManager.HideLeftChara();
			serifManager.EnableUpSerif(string.Empty, CharaName.O_gami);
						serifManager.EnabledAdbanceBtn();
				} else if(folEventCount == GetSerifLength(2)){
						setModeForGimmic = OnUpSerif.On;
						serifManager.DisabledAdbanceBtn();
						isEndFolEvent = true;
						ConverSation = null;
		}
				folEventCount ++;
	}

	void VolgEvent()
	{
		string serif = LoadStageConversation(1,volgEventCount);
		CharaName name = LoadStageConversationChara(1,volgEventCount);
		CharaFaceType face = LoadStageFace(1,volgEventCount);
				
				serifManager.SetText(serif);
				serifManager.SetCharacter(name);
				serifManager.SetCharaFace(name,face);

				if (volgEventCount == 0){
						setModeForGimmic = OnUpSerif.OFF;
				serifManager.HideLeftChara();
			serifManager.EnableUpSerif(string.Empty, CharaName.O_gami);
						serifManager.EnabledAdbanceBtn();
			// The first Volg line also activates bgFolmeed.
			MyExtention.SetActive(bgFolmeed,true);
				} else if(volgEventCount == GetSerifLength(1)){
						setModeForGimmic = OnUpSerif.On;
						serifManager.DisabledAdbanceBtn();
			isEndVolgEvent = true;
						ConverSation = null;
		}
				volgEventCount++;
	}

		void SolCieOneSerif()
		{
				// Shows only the first line of conversation 1 in the upper text and clears
				// ConverSation, so nothing continues from it.
				string serif = LoadStageConversation(1,0);
				CharaName name = LoadStageConversationChara(1,0);
				CharaFaceType face = LoadStageFace(1,0);
				serifManager.EnableUpSerif(serif, name);
				serifManager.SetCharaFace(name,face);


				ConverSation = null;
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

	protected override void St10LeftLampSerif()
	{
		serifManager.SetO_Gami();
		if(isBeetLeft)
			serifManager.SetText(LoadStageSerif(1));
		else
			base.St10LeftLampSerif();
	}

	protected override void St10RightLampSerif()
	{
	serifManager.SetO_Gami();
	if(isBeetRight)
		serifManager.SetText(LoadStageSerif(1));
	else
		base.St10RightLampSerif();
	}

	protected override void St10BallSerif()
	{
	serifManager.SetO_Gami();
	if(isBrakeBall)
		serifManager.SetText(LoadStageSerif(5));
	else
		base.St10BallSerif();
	}
	#endregion
}
