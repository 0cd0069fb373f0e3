/*
 * Runs stage 13 by routing each touched object, by name, to a pickup, an item use or a scripted
 * conversation, and placing the jewel ends the stage. The dust must be removed first, because that
 * step enables the jewel slot's collider. A conversation is stored as a step method in
 * ConverSation. Each call of the step shows the line at its counter and clears the delegate once
 * the counter reaches GetSerifLength for that conversation.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class Stage13 : GameManager 
{
	[SerializeField] tk2dSprite dust;
	[SerializeField] tk2dSprite setJewel;

	bool isSetJewel;
	bool isRemoveDust;
	bool isGetRing;

	#region 自動スクロールボックスギミック

	bool isEndBoxEvent;
	int boxEventCount;

	#endregion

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

	/// <summary>
	/// Waits 0.2 s before showing the first start line. The null check skips the call if
	/// ConverSation was cleared in the meantime.
	/// </summary>
	IEnumerator LateSetSerif()
	{
		yield return new WaitForSeconds(0.2f);
		if(ConverSation != null) ConverSation();
	}



	protected override void TouchAction (Transform _hit)
	{
		if(_hit.name == "GetRing")
		{
			GetRing(_hit);
		}
		else if(_hit.name == "Itemst13_ring_up")
		{
			BrakeUpRing();
		}

		else if(_hit.name == "Dust")
		{
			RemoveDust(_hit);
		}

		else if(_hit.name == "SetJewel")
		{
			SetJewel();
		}

		else if(_hit.name == "Gimmic_UpItemBox")
		{
			BoxEvent();
		}

	}

	protected override void TouchAction2D (Transform _hit)
	{

	}

	void SetJewel()
	{
		if(isSetJewel) return;

		if(itemManager.UseItemCheck("st13_jewel" , false))
		{
			itemManager.UseItemViewDisable("st13_jewel");
			isSetJewel = true;
			StageClear();
		}
	}


	/// <summary>
	/// Needs the "st13_harigane" item. On success the dust is hidden and the jewel slot becomes
	/// touchable, and isRemoveDust switches the box hint in St13DustInBoxSerif.
	/// </summary>
	void RemoveDust(Transform _hit)
	{
		if(itemManager.UseItemCheck("st13_harigane" , false))
		{
			itemManager.UseItemViewDisable("st13_harigane");
			_hit.SetActive(false);
			setJewel.VailCollider();
			isRemoveDust = true;
			serifManager.SetText("埃を取り除いた");
		}
	}

	/// <summary>
	/// Gives item 1 and hides the "st13_ring_up" item view. There is no guard, so each touch
	/// repeats both calls.
	/// </summary>
	void BrakeUpRing()
	{
		itemManager.ItemGet(1 , GameTextData.SoundSwitch.ON , ItemManager.ScreenUp.On);
		itemManager.UseItemViewDisable("st13_ring_up");
	}

	void GetRing(Transform _hit)
	{
		if(isGetRing) return;
		_hit.SetActive(false);
		itemManager.ItemGet(0 , GameTextData.SoundSwitch.ON , ItemManager.ScreenUp.On);
		isGetRing = true;
	}
	


	void BoxEvent()
	{
		if(isEndBoxEvent) return;
		ConverSation = BoxEventSerif;
		ConverSation();	
	}

	void BoxEventSerif()
	{
		string str = LoadStageConversation(1 , boxEventCount);
		GameTextData.CharaName chara = LoadStageConversationChara(1 , boxEventCount);
		GameTextData.CharaFaceType charaFace = LoadStageFace(1 , boxEventCount);

		serifManager.SetText(str);
		serifManager.SetCharacter(chara);
		serifManager.SetCharaFace(chara , charaFace);

		if(boxEventCount == 0)
		{
			setModeForGimmic = OnUpSerif.OFF;
			itemManager.EnableItemBoxProtect();
			serifManager.EnableUpSerif(string.Empty , GameTextData.CharaName.O_gami);
			serifManager.EnabledAdbanceBtn();
		}

		else if(boxEventCount == GetSerifLength(1))
		{
			setModeForGimmic = OnUpSerif.On;
			serifManager.DisabledAdbanceBtn();
			itemManager.DisableItemBoxProtect();
			// Once this is set, BoxEvent returns early, so the counter is not stepped again.
			isEndBoxEvent = true;
			ConverSation = null;
		}
		boxEventCount++;
	}

	/// <summary>
	/// Steps conversation 0 with startSerifCount in the same way as BoxEventSerif, but leaves the
	/// item box unprotected.
	/// </summary>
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

	protected override void St13DustInBoxSerif()
	{
		serifManager.SetO_Gami();
		if(isRemoveDust)
		{
			serifManager.SetText(LoadStageSerif(1));
		}
		else
		{
			base.St13DustInBoxSerif();
		}
	}

	protected override void St11BornSerif()
	{
		serifManager.SetO_Gami();
		serifManager.SetText(LoadStageSerif(6));
	}

	protected override void St12BookSerif()
	{
		serifManager.SetO_Gami();
		serifManager.SetText(LoadStageSerif(7));
	}
}
