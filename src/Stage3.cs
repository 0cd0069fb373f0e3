/*
 * Runs the third stage's puzzles: touches are routed by object name to unlock a kitchen with the
 * key item, pick up a knife, cut a cake and set a two-hand clock. Each hand button turns its hand
 * one twelfth of a turn and then checks both hands against the inspector answers. A match locks
 * the clock and plays an opening sequence, and the leg found afterwards clears the stage. The
 * opening conversation runs through the shared ConverSation delegate, one line per call, and flags
 * set here change the lines shown for the cake and the clock.
 */
using UnityEngine;
using System.Collections;

//ステージ３
public class Stage3 : GameManager
{
	/// <summary>
	/// ケーキ背景
	/// </summary>
	[SerializeField]
	tk2dSprite bgCake;

	/// <summary>
	/// ケーキ
	/// </summary>
	[SerializeField]
	tk2dSprite upCake;

	/// <summary>
	/// 時計のピン
	/// </summary>
	[SerializeField]
	tk2dSprite[] clockPin;

	/// <summary>
	/// 時計のボタン
	/// </summary>
	[SerializeField]
	tk2dSprite[] clockPinBtn;
	
	/// <summary>
	/// 時計棚の扉
	/// </summary>
	[SerializeField]
	tk2dSprite clockShelfDoor;

	/// <summary>
	/// 短針の答え
	/// </summary>
	[SerializeField]
	float shortPinAnswer;

	/// <summary>
	/// 長針の答え
	/// </summary>
	[SerializeField]
	float longPinAnswer;

	/// <summary>
	/// ピンの回転角度
	/// </summary>
	float[] angle = { 0, 30, 60, 90, 120, 150, 180, 210, 240, 270, 300, 330 };

	/// <summary>
	/// ピンのタップ回数
	/// </summary>
	int[] tapCount = new int[2];

	/// <summary>
	/// 時計下開けた？
	/// </summary>
	bool isOpenClock;

	/// <summary>
	/// ケーキ切った？
	/// </summary>
	bool isCutCake;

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
		// The delegate must be set before the coroutine starts, because LateSetSerif reads it
		// after its delay and calls it to show the first line.
		ConverSation = SetStartSerif;
		//モチヅキを出した時に、会話表示を行う（演出 処理順があるため、コルーチンで）
		StartCoroutine("LateSetSerif");
	}
	
	IEnumerator LateSetSerif()
	{
		// Waits 0.2 seconds before the first line; if ConverSation was cleared in the meantime,
		// nothing is shown.
		yield return new WaitForSeconds(0.2f);
		
		if (ConverSation != null)
			ConverSation ();
	}

	/// <summary>
	/// ギミック操作
	/// </summary>
	protected override void TouchAction (Transform _hit)
	{
		//ギミックがセリフ対象の場合は、プレイヤーのアクション後に表示させたいので
		//ギミック条件判定前で、対象にするセリフをセットする

		//鍵のかかった部屋
		if (_hit.name == "LockedKitchen")
		{
			OpenKitchenRoom (_hit);
		}
		//ギミックと関係なくシステム処理する処理は先に取る　判定内にいれると正しくギミックが行われなくなる
		//包丁を手に入れた
		else if (_hit.name == "GetKinfe")
		{
			GetKinfe (_hit);
		}
		//ケーキを切る
		else if (_hit.name == "Cake")
		{
			CutCake ();
		}
		//時計のピンボタン
		else if (_hit.name.Contains ("PinBtn"))
		{
			// Any object whose name contains PinBtn lands here; OperateClockPin then picks the
			// hand by whether the name also contains Short or Long, and a name with neither only
			// plays the sound.
			OperateClockPin (_hit);
		}
		//時計下開けた後の足
		else if (_hit.name == "GetLeg")
		{
			GetLeg ();
		}
	}
	
	/// <summary>
	/// 2Dギミック操作
	/// </summary>
	protected override void TouchAction2D (Transform _hit)
	{
	}

	/// <summary>
	/// 時計のピン操作
	/// </summary>
	void OperateClockPin (Transform _hit)
	{
		AudioController.Play ("st3時計の針の音");
		string name = _hit.name;

		//短針操作
		if (name.Contains ("Short"))
			MoveShortPin ();

		//長針操作
		else if (name.Contains ("Long"))
			MoveLongPin ();
	}
	
	/// <summary>
	/// 短針移動
	/// </summary>
	void MoveShortPin ()
	{	
		// tapCount[0] runs from 0 to 11 and indexes angle, and the twelfth tap wraps it back to 0.
		// Example: three taps give index 3, angle 90, and a local Z rotation of -90 degrees, a
		// quarter turn clockwise from the start.
		tapCount [0]++;
		
		if (tapCount [0] == 12)
			tapCount [0] = 0;
		
		clockPin [0].transform.localRotation = Quaternion.Euler (0, 0, -angle [tapCount [0]]);
		
		AnswerChecker ();
	}
	
	/// <summary>
	/// 長針移動
	/// </summary>
	void MoveLongPin ()
	{	
		// Same twelve-step cycle as the short hand, kept in tapCount[1] and applied to
		// clockPin[1].
		tapCount [1]++;
		
		if (tapCount [1] == 12)
			tapCount [1] = 0;
		
		clockPin [1].transform.localRotation = Quaternion.Euler (0, 0, -angle [tapCount [1]]);
		
		AnswerChecker ();
	}

	void AnswerChecker ()
	{
		// Compares the float answers with the integer tap counts, so an answer of 3 in the
		// inspector matches after 3 taps, or 15. Both hands are checked on every tap, whichever
		// one moved.
		if (shortPinAnswer == tapCount [0] && longPinAnswer == tapCount [1])
			Match ();
	}

	void Match ()
	{
		// Turns off the colliders of every hand and hand button, so the solved clock can no longer
		// be changed while OpenClock plays.
		btnManager.EnableDefence ();

		for (int i = 0; i < clockPin.Length; i++)
			clockPin [i].InVailCollider ();

		for (int i = 0; i < clockPinBtn.Length; i++)
			clockPinBtn [i].InVailCollider ();

		StartCoroutine ("OpenClock");
	}

	IEnumerator OpenClock ()
	{
		// Set before the first wait, so St3UnderClockSerif already reports the open state while
		// the sequence runs.
		isOpenClock = true;
		yield return new WaitForSeconds (0.5f);
		btnManager.GimmicClose ();
		yield return new WaitForSeconds (0.5f);
		btnManager.GimmicAction ("UpUnderClock", GameTextData.SoundSwitch.OFF);
		yield return new WaitForSeconds (0.5f);
		// Fades the shelf door to alpha 0 over 0.8 seconds, then deactivates it once it is fully
		// transparent.
		yield return StartCoroutine (MyEffect.AlphaFade (clockShelfDoor, 0.8f, 0));
		clockShelfDoor.SetActive (false);
	}

	void GetLeg ()
	{
		StageClear ();
	}

	/// <summary>
	/// キッチンルーム開錠
	/// </summary>
	void OpenKitchenRoom (Transform _hit)
	{
		// The key is consumed only when UseItemCheck passes; otherwise the touch does nothing.
		if (itemManager.UseItemCheck ("st3_key"))
		{
			itemManager.UseItemViewDisable ("st3_key");
			_hit.SetActive (false);
			serifManager.SetText (LoadCommomSerif (9));
		}
	}
	
	/// <summary>
	/// 包丁を取る
	/// </summary>
	void GetKinfe (Transform _hit)
	{
		_hit.SetActive (false);
		itemManager.ItemGet (1, GameTextData.SoundSwitch.ON, ItemManager.ScreenUp.On);
	}

	/// <summary>
	/// ケーキ切る
	/// </summary>
	void CutCake ()
	{
		if (itemManager.UseItemCheck ("st3_knife", false))
		{
			itemManager.UseItemViewDisable ("st3_knife");
			// Both cake sprites take the same image, and isCutCake makes St3CakeSerif show the
			// cut-cake line from now on.
			bgCake.SetSprite ("st3_cake_2");
			upCake.SetSprite ("st3_cake_2");
			serifManager.SetText (LoadStageSerif (5));
			isCutCake = true;
		}
	}
	
	/// <summary>
	/// 開始時のセリフセット
	/// </summary>
	protected override void SetStartSerif ()
	{
		// Reads line number startSerifCount of stage conversation 0, with its speaker and face;
		// the same values are applied again after the branch below.
		string sentence = LoadStageConversation (0, startSerifCount);
		GameTextData.CharaName chara = LoadStageConversationChara (0, startSerifCount);
		GameTextData.CharaFaceType face = LoadStageFace (0, startSerifCount);
		
		serifManager.SetText (sentence);
		serifManager.SetCharacter (chara);
		serifManager.SetCharaFace (chara, face);

		// The first call switches the mode to OFF and enables the advance button, so the later
		// lines come from pressing it.
		if (startSerifCount == 0)
		{
			setModeForGimmic = OnUpSerif.OFF;
			serifManager.EnableUpSerif (string.Empty, GameTextData.CharaName.O_gami);
			serifManager.EnabledAdbanceBtn ();
		}
		//最終セリフ
		else if (startSerifCount == GetSerifLength (0))
		{
			// Reached when the counter equals GetSerifLength(0). The mode returns to On, item 0 is
			// granted and ConverSation is cleared, so no further line is pulled. Example: with
			// GetSerifLength(0) equal to 3, calls with counts 0, 1, 2 and 3 show four lines, and
			// the fourth ends the conversation.
			setModeForGimmic = OnUpSerif.On;     
			serifManager.DisabledAdbanceBtn ();
			itemManager.ItemGet (0, GameTextData.SoundSwitch.OFF, ItemManager.ScreenUp.On);
			serifManager.ShowMaria ();
			startEnd = true;
			ConverSation = null;
		}
		serifManager.SetText (sentence);
		serifManager.SetCharacter (chara);
		serifManager.SetCharaFace (chara, face);
		startSerifCount++;
	}

	protected override void St3CakeSerif ()
	{
		if (isCutCake)
			serifManager.SetText (LoadStageSerif (5));
		else
			base.St3CakeSerif ();
	}

	protected override void St3UnderClockSerif ()
	{
		// Once isOpenClock is set, a fixed string is shown in place of the base line.
		if (isOpenClock)
			serifManager.SetText ("開いた！");
		else
			base.St3UnderClockSerif ();
	}
}
