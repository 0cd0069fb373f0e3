/*
 * Runs the sixth stage's cooking puzzle. The knife item turns the raw meat item into cut meat, and
 * touching GetSetMeet while holding the cut meat plays a frying sequence that turns it into cooked
 * meat. Calling Volg clears the stage once the meat is fried and the cooked item is usable; until
 * then VolgSerif and FolmeedSerif each show a single line. isCutMeet and isFry gate each step and
 * choose the line shown when the meat is inspected.
 */
using UnityEngine;
using System.Collections;

//ステージ６
public class Stage6 : GameManager
{
	/// <summary>
	/// 煙
	/// </summary>
	[SerializeField]
	tk2dSprite smoke;

	/// <summary>
	/// 肉
	/// </summary>
	[SerializeField]
	tk2dSprite itemMeet;

	/// <summary>
	/// セットされている肉
	/// </summary>
	[SerializeField]
	tk2dSprite bgSetMeet;

	/// <summary>
	/// ペン
	/// </summary>
	[SerializeField]
	SpriteRenderer collectionPen;

	/// <summary>
	/// 肉切った？
	/// </summary>
	bool isCutMeet;

	/// <summary>
	/// 肉ソテーした？
	/// </summary>
	bool isFry;

	//会話セリフ
	string[] startSerif;

	//会話終わった？
	bool startEnd;

	bool isShowAnnouns;

	/// <summary>
	/// ステージ毎の初期設定
	/// </summary>
	protected override void StagePerStart ()
	{
		ConverSation = SetStartSerif;
		//モチヅキを出した時に、会話表示を行う（演出 処理順があるため、コルーチンで）
		StartCoroutine ("LateSetSerif");

		// The pen is hidden when it is already collected or when isPlayBadEnd() is false, so it
		// shows only in the remaining case.
		if (CheckCollection (GameTextData.Collection.Pen) || !isPlayBadEnd ())
		collectionPen.SetActive (false);
	}
	
	IEnumerator LateSetSerif ()
	{
		yield return new WaitForSeconds (0.2f);
		
		if (ConverSation != null)
			ConverSation ();
	}

	/// <summary>
	/// ギミック操作
	/// </summary>
	protected override void TouchAction (Transform _hit)
	{
		//肉をセットする
		if (_hit.name == "GetSetMeet")
		{
			MeetAction (_hit);
		}
		else if (_hit.name == "ItemMeat")
		{
			CutMeet ();
		}
	}

	/// <summary>
	/// 肉をセットする
	/// </summary>
	void MeetAction (Transform _hit)
	{
		// Once isFry is set, the frying sequence cannot be started again.
		if (!isFry)
		StartCoroutine (SetMeet (_hit));
	}

	/// <summary>
	/// 肉を切る
	/// </summary>
	void CutMeet ()
	{
		// The st3_knife item is used here. Cutting also moves the inventory item from st6_meat_1
		// to st6_meat_2 and sets isCutMeet.
		if (itemManager.UseItemCheck ("st3_knife", false))
		{
			itemManager.UseItemViewDisable ("st3_knife");
			itemMeet.SetSprite ("st6_meat_2");
			itemManager.ChangeItemState ("st6_meat_1", "st6_meat_2");
			serifManager.SetText (LoadStageSerif (1));
			isCutMeet = true;
		}
	}
	
	/// <summary>
	/// 肉をセットして焼く
	/// </summary>
	IEnumerator SetMeet (Transform _hit)
	{	
		// Touching before the meat is cut ends the coroutine with no effect; after cutting, the
		// st6_meat_2 item must also be usable.
		if (!isCutMeet)
			yield break;

		if (itemManager.UseItemCheck ("st6_meat_2"))
		{
			btnManager.EnableDefence ();
			_hit.Show ();
			// The smoke loop starts without being awaited, so it keeps flashing while the meat
			// fades out, swaps to the st6_meat_3 sprite and fades back in.
			StartCoroutine (Effect.Instance.LoopSolftFlushEffect (smoke, 255, 0, 0.8f, 1.6f));
			yield return new WaitForSeconds (0.6f);
			yield return StartCoroutine (MyEffect.AlphaFade (bgSetMeet, 0.4f, 0));
			AudioController.Play ("st6肉焼く音");
			bgSetMeet.SetSprite ("st6_meat_3");
			itemMeet.SetSprite ("st6_meat_3");
			// Keeps the inventory item in step with the displayed meat; VolgSerif later checks it
			// as st6_meat_3.
			itemManager.ChangeItemState ("st6_meat_2", "st6_meat_3");
			yield return new WaitForSeconds (0.8f);
			yield return StartCoroutine (MyEffect.AlphaFade (bgSetMeet, 0.4f, 255));
			btnManager.GimmicItemAction ("st6_meat");
            serifManager.SetText(LoadStageSerif(2));
            isFry = true;
		}
	}
	
	/// <summary>
	/// 2Dギミック操作
	/// </summary>
	protected override void TouchAction2D (Transform _hit)
	{
	}

	/// <summary>
	/// Volgが呼ばれた時のセリフ
	/// </summary>
	protected override void VolgSerif ()
	{
        // The clear needs both the isFry flag and a usable st6_meat_3 item; otherwise the Volg
        // line is shown, or a conversation already in progress is advanced.
        if (isFry && itemManager.UseItemCheck("st6_meat_3"))
			StageClear ();
		else
		{
			if (ConverSation == null)
				ConverSation = VolgOneSerif;
			ConverSation ();
		}
	}

	/// <summary>
	/// VOlgの飛ばす会話
	/// </summary>
	void VolgOneSerif ()
	{
		string sentence = LoadStageConversation (1, 0);
		GameTextData.CharaName chara = LoadStageConversationChara (1, 0);
		GameTextData.CharaFaceType face = LoadStageFace (1, 0);
		serifManager.EnableUpSerif (sentence, chara);
		serifManager.SetCharaFace (chara, face);
		ConverSation = null;
	}
	
	/// <summary>
	/// モチヅキを呼びだしたと、Volgのセリフ
	/// </summary>
	protected override void FolmeedSerif ()
	{
		if (ConverSation == null)
			ConverSation = FolmeedOneSerif;
		ConverSation ();
	}

	/// <summary>
	/// モチヅキの飛ばす会話
	/// </summary>
	void FolmeedOneSerif ()
	{
		string sentence = LoadStageConversation (2, 0);
		GameTextData.CharaName chara = LoadStageConversationChara (2, 0);
		GameTextData.CharaFaceType face = LoadStageFace (2, 0);
		serifManager.EnableUpSerif (sentence, chara);
		serifManager.SetCharaFace (chara, face);
		ConverSation = null;
	}
	
	/// <summary>
	/// 開始時のセリフセット
	/// </summary>
	protected override void SetStartSerif ()
	{
		string sentence = LoadStageConversation (0, startSerifCount);
		GameTextData.CharaName chara = LoadStageConversationChara (0, startSerifCount);
		GameTextData.CharaFaceType face = LoadStageFace (0, startSerifCount);

		serifManager.SetText (sentence);
		serifManager.SetCharacter (chara);
		serifManager.SetCharaFace (chara, face);

		if (startSerifCount == 0)
		{
			setModeForGimmic = OnUpSerif.OFF;
			serifManager.EnableUpSerif (string.Empty, GameTextData.CharaName.O_gami);
			serifManager.EnabledAdbanceBtn ();
		}
		//最終セリフ
		else if (startSerifCount == GetSerifLength (0))
		{
			setModeForGimmic = OnUpSerif.On;     
			serifManager.DisabledAdbanceBtn ();
			startEnd = true;
			// Clearing the delegate lets VolgOneSerif or FolmeedOneSerif install themselves on the
			// next call.
			ConverSation = null;
		}

		startSerifCount++;
	}

	protected override void St6MeetSerif ()
	{
		serifManager.SetO_Gami();
		if (isCutMeet && isFry)
			serifManager.SetText (LoadStageSerif (2));
		else if (isCutMeet && !isFry)
			serifManager.SetText (LoadStageSerif (1));
		else
			base.St6MeetSerif ();
	}

	protected override void St3KinfeSerif ()
	{
		serifManager.SetO_Gami();
		serifManager.SetText (LoadStageSerif (3));
	}
}
