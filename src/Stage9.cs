/*
 * Runs stage 9 on GameManager. The picture frame is picked up and flipped between its two faces,
 * and the four pins on its back must each be turned. Turning all four calls VailCollider on the
 * back cover, and removing the cover does the same for the key. The key opens the item box, the
 * next box tap gives the jewel, and BtnClose2 after that clears the stage. Start lines and the
 * Solcie hint run through the shared ConverSation delegate.
 */
using System;
using System.Collections;
using UnityEngine;
using System.Linq;
using GameTextData;

public class Stage9 : GameManager
{
	/*オブジェクト等*/
	[SerializeField]private tk2dSprite[] pictureFrame = new tk2dSprite[2];
	[SerializeField]private tk2dSprite backSideCover = null;
	[SerializeField]private tk2dSprite[] pin = new tk2dSprite[4];
	[SerializeField]private tk2dSprite itemBox = null;
	[SerializeField]private tk2dSprite itemKey = null;
	
	/// <summary>
	/// Set once the jewel is taken; TouchAction2D clears the stage only after that.
	/// </summary>
	private bool isGetJewel = false;
	
	private bool isOpenBox = false;
	
	/// <summary>
	/// Counts turned pins; at 4, VailCollider is called on the back cover.
	/// </summary>
	private int takeOffCount = 0;
	private bool allTakeOff = false;
	
	private string[] startSerif;
	
	private bool startEnd = false;
	private bool isShowAnnouns = false;
	
	//開始セリフをセットする処理
	protected override void StagePerStart()
	{
		ConverSation = SetStartSerif;
		// The coroutine is started by name, and the first start line appears 0.2 s later if
		// ConverSation is still set.
		StartCoroutine("LateSetSerif");
	}
	
	//遅延して喋る処理
	IEnumerator LateSetSerif()
	{
		yield return new WaitForSeconds(0.2f);
		if(ConverSation!=null)
		ConverSation();

	}
	//当たり判定を取る処理
	protected override void TouchAction (Transform _hit)
	{
		if(_hit.name=="GetPictureFrame")
		{
			GetPictureFrame(_hit);
		}else if(_hit.name=="FaceSide")
		{
			TurnBackSide(_hit);
		}else if(_hit.name=="BackSide")
		{
			TurnFaceSide(_hit);
		}else if (_hit.name.Contains("Pin"))
		{
			TakeOffPin(_hit);
		}else if (_hit.name=="BackSideCover")
		{
			RemoveCover(_hit);
		}else if (_hit.name=="ItemBox")
		{
			TapItemBoxAction();
		}

	}
	
	//当たり判定2Dを取る処理
	protected override void TouchAction2D(Transform _hit)
	{
		if(_hit.name=="BtnClose2" && isGetJewel == true)
		{
			StageClear();
		}

	}
	
	
	//宝石を取る処理
	void Getjewel()
	{
		// Gives item 2 with sound on and calls EnableItemBoxProtect before the stage waits for
		// BtnClose2.
		itemManager.ItemGet(2, GameTextData.SoundSwitch.ON, ItemManager.ScreenUp.On);
		itemManager.EnableItemBoxProtect();
		serifManager.SetText("ソルシエの宝石を見つけた！");
		isGetJewel = true;
	}

	//アイテム箱をタップした時の処理
	void TapItemBoxAction()
	{
		// The first tap tries the key; once the box is open, taps take the jewel.
		if(isOpenBox)
		{
			Getjewel();
		}else
		{
			OpenBox();
		}
	}
	
	//箱を開ける処理
	void OpenBox()
	{
		if(itemManager.UseItemCheck("st9_key", false))
		{
			itemManager.UseItemViewDisable("st9_key");
			itemBox.SetSprite("st9_box_2");
			isOpenBox = true;
			serifManager.SetText(LoadCommomSerif(9));
		}
	}
	
	//カバーを消す処理
	void RemoveCover(Transform _hit)
	{
		_hit.SetActive(false);
		itemKey.VailCollider();

	}
	
	//ピンを取る処理
	void TakeOffPin(Transform _hit)
	{
		if(allTakeOff == true)
		return;
		
		// The result of GetObjectNo indexes the four-element pin array, so it must be 0 to 3.
		int _id = MyEffect.GetObjectNo(_hit, 3);

		Vector3 _rot = pin[_id].transform.eulerAngles;
		// Adds 90 degrees of z rotation (for example, 0 becomes 90). InVailCollider then runs on
		// the pin, and the count below rises by one.
		pin[_id].transform.localRotation = Quaternion.Euler(0f,0f,(_rot.z + 90));
		_hit.InVailCollider();
		
		takeOffCount++;
		
		// At four turned pins, VailCollider is called on the back cover and later pin taps return
		// early.
		if(takeOffCount == 4)
		{
			backSideCover.VailCollider();
			allTakeOff = true;
		}
		
		
	}
	
	
	//額縁をひっくり返す処理
	void TurnBackSide(Transform _hit)
	{
		// FaceSide and BackSide swap which of the two pictureFrame objects is active, so a tap on
		// either face flips the frame.
		_hit.SetActive(false);
		pictureFrame[1].SetActive(true);
	}
	
	//額縁をひっくり返す処理2
	void TurnFaceSide(Transform _hit)
	{
		_hit.SetActive(false);
		pictureFrame[0].SetActive(true);
	}
	
	//額縁を取る処理
	void GetPictureFrame(Transform _hit)
	{
		_hit.SetActive(false);
		itemManager.ItemGet(1, GameTextData.SoundSwitch.ON, ItemManager.ScreenUp.On);
	}

	
	
	//ソルシエ話しかけた時の処理
	protected override void SolcieSerif ()
	{
		// Always shows the same hint, entry 0 of conversation 1, and then ConverSation is cleared.
		ConverSation = SolcieHint;
		ConverSation();
	}
	
	//ソルシエのヒントセリフを処理
	void SolcieHint()
	{
		string _setText = LoadStageConversation(1, 0);
		GameTextData.CharaName _chara = 
			LoadStageConversationChara(1, 0);
		GameTextData.CharaFaceType _face = 
			LoadStageFace(1, 0);
		
		serifManager.EnableUpSerif(_setText, _chara);
		serifManager.SetCharaFace(_chara, _face);
		ConverSation = null;
		
	}
	
	
	
	//開始時のセリフセットする処理
	protected override void SetStartSerif ()
	{
		string _setText = LoadStageConversation(0, startSerifCount);
		GameTextData.CharaName _chara = 
			LoadStageConversationChara(0, startSerifCount);
		GameTextData.CharaFaceType _face = 
			LoadStageFace(0, startSerifCount);
			
		serifManager.SetText(_setText);
		serifManager.SetCharacter(_chara);
		serifManager.SetCharaFace(_chara, _face);
		
		// Step 0 enters upper dialogue mode. The step equal to GetSerifLength(0) still shows its
		// line, then ends the sequence and sets startEnd.
		if(startSerifCount==0)
		{
			setModeForGimmic = OnUpSerif.OFF;
			serifManager.EnableUpSerif(string.Empty, CharaName.O_gami);
			serifManager.EnabledAdbanceBtn();
		}else if (startSerifCount == GetSerifLength(0))
		{
			setModeForGimmic = OnUpSerif.On;
			serifManager.DisabledAdbanceBtn();
			startEnd = true;
			ConverSation = null;
		}
		startSerifCount++;
	}
}
