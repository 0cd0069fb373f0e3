/*
 * Runs stage 2. A horizontal swipe on the step turns the mat over and shows the handle, the handle
 * item is fitted to the shelf door, and touching the arm clears the stage. Swipe input is switched
 * on by the step gimmic touch and off by the close button.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Linq;
using System.Collections.Generic;
using UnityEngine.UI;

public class Stage2 : GameManager 
{
	[SerializeField] tk2dSprite shelfDoor;
	[SerializeField] tk2dSprite upMat;
	[SerializeField] tk2dSprite[] handle;

	[SerializeField] SpriteRenderer collectionPicture;

	bool isGetHandle;
	bool isSetHandle;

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

		// The collection picture stays visible only when the bad end has been played and the
		// Pictur collection is not yet owned.
		if(CheckCollection(GameTextData.Collection.Pictur) || !isPlayBadEnd())
		{
			collectionPicture.SetActive(false);
		}
	}

	IEnumerator LateSetSerif()
	{
		yield return new WaitForSeconds(0.2f);
		if(ConverSation != null) ConverSation();
	}



	protected override void TouchAction (Transform _hit)
	{
		if(_hit.name == "SetHandle")
		{
			StartCoroutine(SetHandle(_hit));
		}
		else if(_hit.name == "Item0")
		{
			GetHandle();
		}
		else if(_hit.name == "Gimmic_UpStep")
		{
			playerAction.SwipeOn();
		}
		else if(_hit.name == "GetArm")
		{
			GetArm();
		}
		else if(_hit.name == "Gimmic_UpLeftShelf1F")
		{
			FloorShelfSerif(_hit.name);
		}
	}


	protected override void TouchAction2D (Transform _hit)
	{
		if(_hit.name == "BtnClose")
		{
			playerAction.SwipeOFF();
		}
	}


	public override void GetTouchInfo (Transform _hit)
	{
		if(_hit.name == "Step")
		{
			GetSwipeInfo();
		}
	}

	/// <summary>
	/// Only the horizontal distance counts. Example: with judgeRange 50, a direction.x of -80 gives
	/// 80 &gt; 50 and turns the mat, while a direction.x of 30 does nothing.
	/// </summary>
	protected override void JudgeSwipe ()
	{
		if(MyMath.Abs(direction.x) > judgeRange)
		{
			TurnStepMat();
		}
	}

	/// <summary>
	/// Sets swipe use off so the mat turns only once, then activates every inactive handle sprite.
	/// </summary>
	void TurnStepMat()
	{
		playerAction.p_スワイプを使うか = PlayerAction.isUseSwipe.使用しない;
		AudioController.Play("st2絨毯めくる音");
		upMat.SetSprite("st2_kaidan_up2");
		for(int i = 0; i < handle.Length; i++)
		{
			if(!handle[i].ActiveSelf())
			{
				handle[i].SetActive(true);
			}
		}
	}

	/// <summary>
	/// Hides all handle sprites once; the flag makes repeat touches return early.
	/// </summary>
	void GetHandle()
	{
		if(isGetHandle) return;

		for(int i = 0; i < handle.Length; i++)
		{
			if(handle[i].ActiveSelf())
			{
				handle[i].SetActive(false);
			}
		}
		isGetHandle = true;
	}

	/// <summary>
	/// Needs the "st2_handle" item. The slot is hidden at once, and after 0.1 s the shelf door gets
	/// its collider and sprite. Setting isSetHandle switches the shelf hint in FloorShelfSerif.
	/// </summary>
	IEnumerator SetHandle(Transform _hit)
	{
		if(itemManager.UseItemCheck("st2_handle" , false))
		{
			itemManager.UseItemViewDisable("st2_handle");
			_hit.SetActive(false);
			yield return new WaitForSeconds(0.1f);
			shelfDoor.VailCollider();
			shelfDoor.SetSprite("room_rouka_tana_door_1");
			serifManager.SetText("取手を取り付けた");
			isSetHandle = true;
		}

	}

	void GetArm()
	{
		StageClear();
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
			serifManager.ShowMaria();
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

	protected override void FloorShelfSerif (string _name)
	{
		if(_name.Contains("UpLeftShelf1F") && !isSetHandle)
		{
			serifManager.EnableUpSerif(LoadStageSerif(3) , GameTextData.CharaName.O_gami);
		}
		else
		{
			base.FloorShelfSerif (_name);
		}
	}
	
}
