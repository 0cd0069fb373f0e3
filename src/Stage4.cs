/*
 * Runs the fourth stage as a chain of events that unlock each other through flags. Touching the
 * key spot without a usable ring plays a monster scare. That scare sets isTapMirror and, once the
 * Volg conversation is done, starts the mirror conversation; touching the spot with the ring plays
 * the key grab and clears the stage. After the Volg and mirror conversations finish, FolmeedSerif
 * starts a hint conversation, and the ghost and window gimmicks respond only after that one ends.
 * Each multi-line conversation keeps its own counter and advances through the shared ConverSation
 * delegate until its final line clears it.
 */
using UnityEngine;
using System.Collections;

//ステージ４
public class Stage4 : GameManager
{
	/// <summary>
	/// 鏡から出てくる手
	/// </summary>
	[SerializeField]
	tk2dSprite hand;

	/// <summary>
	/// 鏡から出てくるバケモノ
	/// </summary>
	[SerializeField]
	tk2dSprite mirrorDevil;

	/// <summary>
	/// 指輪
	/// </summary>
	[SerializeField]
	tk2dSprite ring;

	/// <summary>
	/// ゴースト
	/// </summary>
	[SerializeField]
	tk2dSprite ghost;

	/// <summary>
	/// アナウンスライト
	/// </summary>
	[SerializeField]
	tk2dSprite announsLight;

	/// <summary>
	/// 図鑑
	/// </summary>
	[SerializeField]
	SpriteRenderer collectionBook;

	/// <summary>
	/// アナウンスした外の窓？
	/// </summary>
	bool isAnnounsedWindow;

	/// <summary>
	/// 鏡をタップした？
	/// </summary>
	bool isTapMirror;

	/// <summary>
	/// 幽霊呼び出しイベントを終了した
	/// </summary>
	bool isEndHintEvent;

	/// <summary>
	/// ヒントイベントカウント
	/// </summary>
	int hintEventCount;

	/// <summary>
	/// 鏡イベント終了した
	/// </summary>
	bool isEndMirrorEvent;

	/// <summary>
	/// 鏡イベントカウント
	/// </summary>
	int mirrorEventCount;

	/// <summary>
	/// Volgイベント終了した
	/// </summary>
	bool isEndVolgEvent;

	/// <summary>
	/// Volgカウント
	/// </summary>
	int volgEventCount;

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
		// Assigned before LateSetSerif starts, since that coroutine calls whatever the delegate
		// holds after 0.2 seconds.
		ConverSation = SetStartSerif;
		//モチヅキを出した時に、会話表示を行う（演出 処理順があるため、コルーチンで）
		StartCoroutine("LateSetSerif");

		// The collection book stays visible only when it has not been collected and isPlayBadEnd()
		// returns true; in every other case it is deactivated. This if governs only the next
		// statement.
		if (CheckCollection(GameTextData.Collection.Book) || !isPlayBadEnd())
		collectionBook.SetActive (false);
	}
	
	IEnumerator LateSetSerif()
	{
		yield return new WaitForSeconds(0.2f);
		
		if (ConverSation != null)
			ConverSation ();
	}

	/// <summary>
	/// ギミック操作
	/// </summary>
	protected override void TouchAction (Transform _hit)
	{
		if (_hit.name == "GetKey")
		{
			GetKeyAction ();
		}
		else if (_hit.name == "GoToBedRoom")
		{
			AnnounsWindow ();
		}
		else if (_hit.name == "CallGhost")
		{
			PlayGhostAnime (_hit);
		}
	}
	
	/// <summary>
	/// 2Dギミック操作
	/// </summary>
	protected override void TouchAction2D (Transform _hit)
	{
	}

	/// <summary>
	/// ゴーストアニメ再生
	/// </summary>
	void PlayGhostAnime (Transform _hit)
	{
		// Both gates must pass: the monster scare has played (isTapMirror) and the hint
		// conversation has ended (isEndHintEvent). Deactivating the touched object keeps the ghost
		// from being called a second time.
		if (!isTapMirror)
			return;
		if (!isEndHintEvent)
			return;
		
		_hit.SetActive (false);
		ghost.PlayAnime ();
		AudioController.Play ("st4バケモノの声");
	}
	
	/// <summary>
	/// 音声で窓を知らしめる
	/// </summary>
	void AnnounsWindow ()
	{
		if (!isTapMirror)
			return;
		if (!isEndHintEvent)
			return;
		// isAnnounsedWindow lets the light flash play once; later touches return here.
		if (isAnnounsedWindow)
			return;
		
		
		StartCoroutine (Effect.Instance.OnceFlushEffect (announsLight, 0.4f, 0.6f));
		isAnnounsedWindow = true;
	}

	/// <summary>
	/// 部屋の鍵を取りにいく
	/// </summary>
	void GetKeyAction ()
	{
		// With a usable ring the key is taken and the stage ends; without one the monster scare
		// plays instead, and the scare can be repeated.
		if (itemManager.UseItemCheck ("st4_ring"))
		{
			StartCoroutine ("GetKey");
		}
		else
		{
			StartCoroutine ("ShowDevil");
		}
	}
	
	/// <summary>
	/// バケモノ出現演出と、セリフ
	/// </summary>
	IEnumerator ShowDevil ()
	{	
		// Paired with DisableDefece at the end of the coroutine, bracketing the whole sequence of
		// fades, red flashes and camera animations.
		btnManager.EnableDefence ();
		hand.SetSprite ("st4_hand_1");
		// The third AlphaFade argument is the target alpha, 255 to show and 0 to hide, and the
		// second is the duration in seconds.
		yield return StartCoroutine (MyEffect.AlphaFade (hand, 0.3f, 255));
		yield return StartCoroutine (MyEffect.RedFlush (tk2dFade));
		hand.SetSprite ("st4_hand_2");
		AudioController.Play ("st4バケモノの声");
		yield return StartCoroutine (MyEffect.AlphaFade (mirrorDevil, 0.5f, 255));
		playerAction.Tk2dCamera.PlayAnime ();
		playerAction.BgCamera.PlayAnime ();
		serifManager.SetText (LoadStageSerif (0));
		yield return new WaitForSeconds (1f);
		yield return StartCoroutine (MyEffect.RedFlush (tk2dFade));
		hand.InVisible ();
		AudioController.Play ("st4バケモノの声");
		yield return StartCoroutine (MyEffect.AlphaFade (mirrorDevil, 0.6f, 0));
		
		if (!isEndVolgEvent || isEndMirrorEvent)
			serifManager.SetText (LoadStageSerif (1));
		else
		{
			if (ConverSation == null)
				ConverSation = MirrorEvent;
			ConverSation ();
		}
		
		
		btnManager.DisableDefece ();
		// Set last, so the ghost and window gimmicks stay locked until the first scare has fully
		// played.
		isTapMirror = true;
	}
	
	/// <summary>
	/// 鍵を取る（演出）
	/// </summary>
	IEnumerator GetKey ()
	{
		btnManager.EnableDefence ();
		hand.SetSprite ("st4_hand_3");
		yield return StartCoroutine (MyEffect.AlphaFade (hand, 0.3f, 255));
		yield return StartCoroutine (MyEffect.AlphaFade (mirrorDevil, 0.5f, 255));
		yield return new WaitForSeconds (0.5f);
		//悲鳴
		AudioController.Play ("st4バケモノ恐れる");
		mirrorDevil.SetSprite ("st4_trouble");
		yield return new WaitForSeconds (0.5f);
		yield return StartCoroutine (MyEffect.AlphaFade (mirrorDevil, 0.6f, 0));
		btnManager.DisableDefece ();
		// The stage clears only after the monster has faded out and DisableDefece has been called.
		StageClear ();
	}

	/// <summary>
	/// モチヅキを呼びだしたと、Volgのセリフ
	/// </summary>
	protected override void FolmeedSerif ()
	{
		if (isEndVolgEvent && isEndMirrorEvent && !isEndHintEvent)
		{
			if (ConverSation == null)
				ConverSation = FolMeedHintEvent;
			ConverSation ();
		}
		//通常
		else if (isEndHintEvent)
		{
			string sentence = LoadStageConversation (2, 0);
			GameTextData.CharaName chara = LoadStageConversationChara (2, 0);
			serifManager.EnableUpSerif (sentence, chara);
		}
		else if (isEndVolgEvent)
		{
			string sentence = LoadStageConversation (2, 0);
			GameTextData.CharaName chara = LoadStageConversationChara (2, 0);
			serifManager.EnableUpSerif (sentence, chara);
		}
	}

	/// <summary>
	/// Volgが呼ばれた時のセリフ
	/// </summary>
	protected override void VolgSerif ()
	{
		if (!isEndVolgEvent)
		{
			if (ConverSation == null)
				ConverSation = VolgEventSerif;
			ConverSation ();
		}
		else
		{
			string sentence = LoadStageConversation (1, 1);
			GameTextData.CharaName chara = LoadStageConversationChara (1, 1);
			serifManager.EnableUpSerif (sentence, chara);
		}
	}

	void FolMeedHintEvent ()
	{
		string sentence = LoadStageConversation (4, hintEventCount);
		GameTextData.CharaName chara = LoadStageConversationChara (4, hintEventCount);
		GameTextData.CharaFaceType face = LoadStageFace (4, hintEventCount);
		
		// Count 0 hands control to the advance button. The count equal to GetSerifLength(4) sets
		// isEndHintEvent and clears the delegate, which unlocks the ghost and window.
		if (hintEventCount == 0)
		{
			setModeForGimmic = OnUpSerif.OFF;
			serifManager.EnableUpSerif (string.Empty, GameTextData.CharaName.O_gami);
			serifManager.EnabledAdbanceBtn ();
		}
		//最終セリフ
		else if (hintEventCount == GetSerifLength (4))
		{
			setModeForGimmic = OnUpSerif.On;
			serifManager.DisabledAdbanceBtn ();
			isEndHintEvent = true;
			ConverSation = null;
		}
		
		serifManager.SetText (sentence);
		serifManager.SetCharacter (chara);
		serifManager.SetCharaFace (chara, face);
		hintEventCount++;
	}

	/// <summary>
	/// 鏡イベントイベント後セリフ
	/// </summary>
	void MirrorEvent ()
	{
		string sentence = LoadStageConversation (3, mirrorEventCount);
		GameTextData.CharaName chara = LoadStageConversationChara (3, mirrorEventCount);
		GameTextData.CharaFaceType face = LoadStageFace (3, mirrorEventCount);
		
		if (mirrorEventCount == 0)
		{
			setModeForGimmic = OnUpSerif.OFF;
			// Unlike the hint conversation, the first line here also hides the character before
			// the upper bubble is reset.
			serifManager.HideChara ();
			serifManager.EnableUpSerif (string.Empty, GameTextData.CharaName.O_gami);
			serifManager.EnabledAdbanceBtn ();
		}
		//最終セリフ
		else if (mirrorEventCount == GetSerifLength (3))
		{
			setModeForGimmic = OnUpSerif.On;
			serifManager.DisabledAdbanceBtn ();
			// Ending the mirror conversation is what lets FolmeedSerif start the hint
			// conversation.
			isEndMirrorEvent = true;
			ConverSation = null;
		}
		
		serifManager.SetText (sentence);
		serifManager.SetCharacter (chara);
		serifManager.SetCharaFace (chara, face);
		mirrorEventCount++;
	}

	/// <summary>
	/// volgのイベント後セリフ
	/// </summary>
	void VolgEventSerif ()
	{
		string sentence = LoadStageConversation (1, volgEventCount);
		GameTextData.CharaName chara = LoadStageConversationChara (1, volgEventCount);
		GameTextData.CharaFaceType face = LoadStageFace (1, volgEventCount);
		
		// Here the line is shown before the branch, so the counter cases below run after the text
		// is already on screen.
		serifManager.SetText (sentence);
		serifManager.SetCharacter (chara);
		serifManager.SetCharaFace (chara, face);

		// Counts 0, 1 and 5 get extra steps. At count 5, FadingMoveRoom changes the room using
		// btnManager.StateNo and 5, and its callback calls VolgEventSerif again, so the next line
		// follows the fade without a button press.
		if (volgEventCount == 0)
		{
			setModeForGimmic = OnUpSerif.OFF;
			serifManager.HideChara ();
			serifManager.SetCharacter (chara);
			serifManager.EnableUpSerif (string.Empty, GameTextData.CharaName.O_gami);
			serifManager.EnabledAdbanceBtn ();
		}
		
		//モチヅキのふきだし消去
		else if (volgEventCount == 1)
		{
			// From the second line on, the name plate is hidden.
			serifManager.HideNamePlate ();
		}
		
		else if (volgEventCount == 5)
		{
			//ステージ画面切り替え
			StartCoroutine (Effect.Instance.
                FadingMoveRoom(btnManager.StateNo, 5, () => VolgEventSerif ()));
		}
		//最終セリフ
		else if (volgEventCount == GetSerifLength (1))
		{
			setModeForGimmic = OnUpSerif.On;
			serifManager.DisabledAdbanceBtn ();
			// Ending this conversation is what lets the mirror conversation start on the next
			// scare.
			isEndVolgEvent = true;
			ConverSation = null;
		}

		volgEventCount++;
	}

	/// <summary>
	/// 開始時のセリフセット
	/// </summary>
	protected override void SetStartSerif ()
	{
		string sentence = LoadStageConversation (0, startSerifCount);
		GameTextData.CharaName chara = LoadStageConversationChara (0, startSerifCount);
		GameTextData.CharaFaceType face = LoadStageFace (0, startSerifCount);

		if (startSerifCount == 0)
		{
			setModeForGimmic = OnUpSerif.OFF;
			serifManager.EnableUpSerif (string.Empty, GameTextData.CharaName.O_gami);
			serifManager.EnabledAdbanceBtn ();
		}
		//最終セリフ
		else if (startSerifCount == GetSerifLength (0))
		{
			// At the last line the advance button is disabled and ConverSation is cleared. This
			// frees the delegate for the Volg, mirror and hint conversations, which install
			// themselves only when it is null.
			setModeForGimmic = OnUpSerif.On;
			serifManager.DisabledAdbanceBtn ();
			startEnd = true;
			ConverSation = null;
		}
		
		serifManager.SetText (sentence);
		serifManager.SetCharacter (chara);
		serifManager.SetCharaFace (chara, face);
		startSerifCount++;
	}
}
