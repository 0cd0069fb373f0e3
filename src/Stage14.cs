/*
 * Runs stage 14, where a keypad of 0-9 dials opens the hexagon box. The box reveals the jewel, and
 * placing the jewel in its slot clears the stage. Touches are routed by object name, and the start
 * conversation is a single line.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Linq;
using System.Collections.Generic;
using UnityEngine.UI;

public class Stage14 : GameManager 
{
	[SerializeField] tk2dSprite bgTenkey;

	[SerializeField] tk2dSprite jewel;
	[SerializeField] tk2dSprite bgHexaBox;
	[SerializeField] tk2dSprite hexaBox;

	bool isSetJewel;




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
	}

	IEnumerator LateSetSerif()
	{
		yield return new WaitForSeconds(0.2f);
		if(ConverSation != null) ConverSation();
	}

	protected override void TouchAction (Transform _hit)
	{
		if(_hit.name == "SetJewel")
		{
			SetJewel();
		}

		else if(_hit.name == "HexaBox")
		{
			OpenHexaBox(_hit);
		}

		else if(_hit.name == "GetCross")
		{
			GetCross(_hit);
		}

		else if(_hit.name == "GetJewel")
		{
			GetJewel(_hit);
		}


	}

	protected override void TouchAction2D (Transform _hit)
	{
		
	}

	/// <summary>
	/// Steps dial _no through 0 to 9 and wraps. Example: a dial at 9 becomes 10, is reset to 0 and
	/// shows sprite "n_0".
	/// </summary>
	protected override void UpTenkeyNumber(int _no)
	{
		AudioController.Play("st3時計の針の音");
		tapTenkeyCount[_no]++;
		if(tapTenkeyCount[_no] == 10) tapTenkeyCount[_no] = 0;
		
		tenkeyNumber[_no].SetSprite("n_" + tapTenkeyCount[_no]);
	}

	protected override void AnswerCheckForTenkey()
	{
		// SequenceEqual compares element by element in order, so every dial must match its
		// position in tenkeyAnswer.
		if(tenkeyAnswer.SequenceEqual(tapTenkeyCount))
		{
			MatchTenkey();
		}
		else
		{
			StartCoroutine(UnMatcTenkey());
		}

	}


	/// <summary>
	/// After the base match handling, the keypad is disabled and hidden and the hexagon box becomes
	/// touchable.
	/// </summary>
	protected override void MatchTenkey()
	{
		base.MatchTenkey();
		TenkeyInVail();
		bgTenkey.SetActive(false);
		hexaBox.VailCollider();
		serifManager.SetText(LoadCommomSerif(9));
	}

	void GetCross(Transform _hit)
	{
		_hit.SetActive(false);
		itemManager.ItemGet(0 , GameTextData.SoundSwitch.ON , ItemManager.ScreenUp.On);
	}


	void GetJewel(Transform _hit)
	{
		_hit.SetActive(false);
		itemManager.ItemGet(1 , GameTextData.SoundSwitch.ON , ItemManager.ScreenUp.On);
	}


	/// <summary>
	/// Turns off the touched box's collider so it opens only once, shows the jewel and swaps both
	/// box sprites.
	/// </summary>
	void OpenHexaBox(Transform _hit)
	{
		_hit.InVailCollider();
		jewel.Enable();
		hexaBox.SetSprite("st14_box_2");
		bgHexaBox.SetSprite("st14_box_2");
	}


	void SetJewel()
	{
		if(isSetJewel) return;

		if(itemManager.UseItemCheck("st14_jewel" , false))
		{
			itemManager.UseItemViewDisable("st14_jewel");
			isSetJewel = true;
			StageClear();
		}
	}


	/// <summary>
	/// Shows one line in the upper dialogue and ends the start conversation at once, so no stepping
	/// follows.
	/// </summary>
	protected override void SetStartSerif()
	{
		string str = LoadStageConversation(0 , startSerifCount);
		GameTextData.CharaName chara = LoadStageConversationChara(0 , startSerifCount);
		GameTextData.CharaFaceType charaFace = LoadStageFace(0 , startSerifCount);

		serifManager.EnableUpSerif(str, chara);
		startEnd = true;
		ConverSation = null;
	}

	protected override void St14HexaBoxSerif()
	{
		serifManager.SetO_Gami();
		if(isTenkeyMatch)
		{
			serifManager.SetText(LoadCommomSerif(9));
		}
		else
		{
			base.St14HexaBoxSerif();
		}
	}

	
}
