/*
 * Runs the fifth stage. Swiping the dirty glass five times fades the dirt away and shows a hint
 * mark. A keypad of three-state digits is checked against tenkeyAnswer, and a match makes the
 * shelf door and bgKey touchable. Touching the key item starts a conversation. Calling Volg clears
 * the stage once the key has been touched and st5_key is usable; otherwise VolgSerif and
 * FolmeedSerif each show a one-line reply.
 */
using UnityEngine;
using System.Collections;
using System.Linq;

//ステージ５
public class Stage5 : GameManager
{
	/// <summary>
	/// 5ばん目のコルチャ用の窓
	/// </summary>
	[SerializeField]
	tk2dSprite dirt;

	/// <summary>
	/// ヒントマーク
	/// </summary>
	[SerializeField]
	tk2dSprite hintMark;

	/// <summary>
	/// 棚の扉
	/// </summary>
	[SerializeField]
	tk2dSprite shelfDoor;

	/// <summary>
	/// テンキーの背景
	/// </summary>
	[SerializeField]
	tk2dSprite tenkeySS;

	/// <summary>
	/// 鏡にする準備の背景反転画像
	/// </summary>
	[SerializeField]
	tk2dSprite bgKey;

	/// <summary>
	/// 答え合致判定
	/// </summary>
	int judgeCount;

	/// <summary>
	/// スワイプ検知用
	/// </summary>
	bool isSwipe;

	/// <summary>
	/// ふき取った？
	/// </summary>
	bool isClean;
	
	/// <summary>
	/// 鍵とってない状態で、自動会話入るのでBool値でフラグ
	/// </summary>
	bool isGetKey;
	
	/// <summary>
	/// 鍵を取る時のイベント終了した？
	/// </summary>
	bool isEndEvent;

	/// <summary>
	/// 鍵を取る時セリフカウント
	/// </summary>
	int getKeyEventCount;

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

		// Swipe input is on from the start; CleanGlass turns it off.
		playerAction.SwipeOn ();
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
		if (_hit.name == "Item0")
		{
			GetKey ();
		}
	}
	
	/// <summary>
	/// 2Dギミック操作
	/// </summary>
	protected override void TouchAction2D (Transform _hit)
	{
	}
	
	/// <summary>
	/// スワイプ操作
	/// </summary>
	public override void GetTouchInfo (Transform _hit)
	{
		// Only touches on the object named Dirt1 are passed on to GetSwipeInfo.
		if (_hit.name == "Dirt1")
			GetSwipeInfo ();
	}

	/// <summary>
	/// 判定
	/// </summary>
	protected override void JudgeSwipe ()
	{	
		// A stroke counts when the direction exceeds judgeRange on either axis, and direction is
		// then reset so the next stroke is measured from zero. Both branches count the stroke and
		// differ only in flipping isSwipe.
		if (Mathf.Abs (direction.x) > judgeRange || Mathf.Abs (direction.y) > judgeRange)
		{
			if (isSwipe)
			{
				judgeCount++;
				direction = Vector2.zero;
				isSwipe = false;
			}
			else
			{
				judgeCount++;
				direction = Vector2.zero;
				isSwipe = true;
			}
		}
		
		// Example: with judgeRange at 50, a drag of (60, 10) counts one stroke, and the fifth such
		// drag starts CleanGlass.
		if (judgeCount == 5)
			StartCoroutine ("CleanGlass");
	}
	
	/// <summary>
	/// 窓をキレイに
	/// </summary>
	IEnumerator CleanGlass ()
	{
		// Swipes are turned off before the dirt fades out and the hint mark fades in, after which
		// isClean is set.
		playerAction.SwipeOFF ();
		yield return StartCoroutine (MyEffect.AlphaFade (dirt, 0.6f, 0));
		yield return StartCoroutine (MyEffect.AlphaFade (hintMark, 0.3f, 255));
		isClean = true;
	}

	/// <summary>
	/// テンキー番号をアップ
	/// </summary>
	protected override void UpTenkeyNumber (int _no)
	{
		AudioController.Play ("st3時計の針の音");

		// Each digit cycles through 0, 1 and 2 and shows the sprite st5_tenkey_ plus that value; a
		// tap at 2 wraps the digit to 0 and shows st5_tenkey_0.
		tapTenkeyCount [_no]++;

		if (tapTenkeyCount [_no] == 3)
			tapTenkeyCount [_no] = 0;
		
		tenkeyNumber [_no].SetSprite ("st5_tenkey_" + tapTenkeyCount [_no]);
	}

	/// <summary>
	/// テンキーの答え合わせ
	/// </summary>
	protected override void AnswerCheckForTenkey ()
	{
		//正解
		if (tenkeyAnswer.SequenceEqual (tapTenkeyCount))
			MatchTenkey ();
		else
			StartCoroutine (UnMatcTenkey ());
	}

	/// <summary>
	/// テンキー合致
	/// </summary>
	protected override void MatchTenkey ()
	{
		// After the base match handling, the keypad is disabled and its backdrop collider turned
		// off, while the shelf door and bgKey colliders are turned on, so those become touchable
		// only after the right code.
		base.MatchTenkey ();
				
		TenkeyInVail ();
		
		tenkeySS.InVailCollider ();
		shelfDoor.VailCollider ();
		bgKey.VailCollider ();

		serifManager.SetText (LoadCommomSerif (9));
	}

	/// <summary>
	/// 鍵ボタン押した時反応
	/// </summary>
	void GetKey ()
	{
		// The key conversation runs until isEndEvent is set, while isGetKey is set on every touch;
		// VolgSerif needs that flag for the clear.
		if (!isEndEvent)
		{
			if (ConverSation == null)
				ConverSation = GetKeyEvent;
			ConverSation ();
		}
		
		isGetKey = true;
	}

	/// <summary>
	/// モチヅキを召喚したと、Volgのセリフ
	/// </summary>
	protected override void VolgSerif ()
	{
		// Both the touched-key flag and a usable st5_key item are required; otherwise a single
		// line from conversation 3 is shown.
		if (isGetKey && itemManager.UseItemCheck ("st5_key"))
			StageClear ();
		else
			VolgOneSerif ();
	}

	void GetKeyEvent ()
	{
		string sentence = LoadStageConversation (2, getKeyEventCount);
		GameTextData.CharaName chara = LoadStageConversationChara (2, getKeyEventCount);
		GameTextData.CharaFaceType face = LoadStageFace (2, getKeyEventCount);
		serifManager.SetText (sentence);
		serifManager.SetCharacter (chara);
		serifManager.SetCharaFace (chara, face);
		
		if (getKeyEventCount == 0)
		{
			setModeForGimmic = OnUpSerif.OFF;
			// The item box is protected while this conversation runs and released again at its
			// last line.
			itemManager.EnableItemBoxProtect ();
			serifManager.EnableUpSerif (string.Empty, GameTextData.CharaName.O_gami);
			serifManager.EnabledAdbanceBtn ();
		}
		
		else if (getKeyEventCount == GetSerifLength (2))
		{
			setModeForGimmic = OnUpSerif.On;
			serifManager.DisabledAdbanceBtn ();
			itemManager.DisableItemBoxProtect ();
			ConverSation = null;
			isEndEvent = true;
		}

		getKeyEventCount++;
	}
	
	/// <summary>
	/// ギミックが合致してない状態で、呼ばれた時の
	/// </summary>
	void VolgOneSerif ()
	{
		string sentence = LoadStageConversation (3, 0);
		GameTextData.CharaName chara = LoadStageConversationChara (3, 0);
		GameTextData.CharaFaceType face = LoadStageFace (3, 0);
		
		serifManager.EnableUpSerif (sentence, chara);
		serifManager.SetCharaFace (chara, face);
		// Clearing ConverSation here also drops any conversation that was still holding the
		// delegate.
		ConverSation = null;
	}
	
	/// <summary>
	/// モチヅキを呼びだしたと、Volgのセリフ
	/// </summary>
	protected override void FolmeedSerif ()
	{
		// If a conversation holds the delegate, it is advanced; otherwise FolmeedHintSerif shows
		// its one line and clears the delegate again.
		if (ConverSation == null)
			ConverSation = FolmeedHintSerif;
		ConverSation ();
	}

	/// <summary>
	/// Volgのセリフ？
	/// </summary>
	void FolmeedHintSerif ()
	{
		string sentence = LoadStageConversation (1, 0);
		GameTextData.CharaName chara = LoadStageConversationChara (1, 0);
		GameTextData.CharaFaceType face = LoadStageFace (1, 0);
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
			// The final line frees the delegate, so GetKeyEvent can install itself later.
			setModeForGimmic = OnUpSerif.On;     
			serifManager.DisabledAdbanceBtn ();
			startEnd = true;
			ConverSation = null;
		}

		startSerifCount++;
	}
}
