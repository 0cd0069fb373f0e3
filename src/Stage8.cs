/*
 * Runs stage 8 on GameManager. The backyard lock opens with its key, and the yard hole acts as a
 * three-state switch tied to the tenkey. Digging with st8_schop fades the hole in and calls
 * VailCollider on the tenkey background; a correct code reverses that pair, after which the next
 * hole tap opens it and the following one clears the stage. The start conversation and a Solcie
 * hint run through the shared ConverSation delegate.
 */
using System;
using System.Collections;
using UnityEngine;
using System.Linq;
using GameTextData;

public class Stage8 : GameManager
{
	
	
	
	[SerializeField]private tk2dSprite bgTenkey= null;
	[SerializeField]private tk2dSprite yardHole = null;
	
	[SerializeField]private SpriteRenderer collectionMonsterBook = null;
	
	
	private bool isOpenBox = false;
	
	private string[] startSerif;
	
	private bool startEnd = false;
	private bool isShowAnnouns = false;
	
	//開始セリフをセットする処理
	protected override void StagePerStart()
	{
		ConverSation = SetStartSerif;
		StartCoroutine("LateSetSerif");
		// The monster book collectible stays only when it is not yet collected and the bad end has
		// been played; in every other case it is hidden.
		if(CheckCollection(GameTextData.Collection.MonsterBook) == true || isPlayBadEnd() == false)
		{
			collectionMonsterBook.SetActive(false);
		}
		
		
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
		// These are two separate ifs, but a hit name can match only one of them.
		if(_hit.name == "LockedBackyardLeftSide")
		{
			OpenBackYard (_hit);
		}
		
		if(_hit.name=="YardHole")
		{
			TapYardHoleAction (_hit);
		}

	}
	
	//当たり判定2Dを取る処理
	protected override void TouchAction2D(Transform _hit)
	{

	}
	
	//数字を変える
	protected override void UpTenkeyNumber (int _no)
	{
		AudioController.Play("st3時計の針の音");
		tapTenkeyCount[_no]++;
		// Digits wrap from 9 to 0, and the sprite n_0 to n_9 follows the new value.
		if(tapTenkeyCount[_no] == 10)
		{
			tapTenkeyCount[_no] = 0;
		}
		tenkeyNumber[_no].SetSprite  (string.Format("n_{0}",tapTenkeyCount[_no]));
	}
	
	//テンキーがあっているか確認
	protected override void AnswerCheckForTenkey ()
	{
		if(tenkeyAnswer.SequenceEqual(tapTenkeyCount))
		{
			MatchTenkey();
		}else
		{
			StartCoroutine(UnMatcTenkey());
		}
	}
	
	//正解時の処理
	protected override void MatchTenkey ()
	{
		base.MatchTenkey ();
		TenkeyInVail();
		// InVailCollider on the tenkey background and VailCollider on the yard hole reverse the
		// pair set in MakeHoleYard.
		bgTenkey.InVailCollider();
		yardHole.VailCollider();
		
		serifManager.SetText(LoadCommomSerif(9));
		
		
	}
	
	
	void TapYardHoleAction(Transform _hit)
	{
		
		// isTenkeyMatch comes from GameManager. Before a match each tap tries to dig; after it,
		// the first tap opens the hole and the next calls StageClear.
		if(isTenkeyMatch == true && isOpenBox == true)
		{
			StageClear();
		}else if(isTenkeyMatch == true && isOpenBox == false)
		{
			OpenBox(_hit);
		}else
		{
			StartCoroutine(MakeHoleYard(_hit));
		}
	}
	
	IEnumerator MakeHoleYard(Transform _hit)
	{
		// Needs st8_schop. The yield return waits for the 0.5 s hole fade, so the collider calls
		// happen only once the fade has finished.
		if(itemManager.UseItemCheck("st8_schop", false))
		{
			AudioController.Play("ｓｔ8掘る音");
			itemManager.UseItemViewDisable("st8_schop");
			yield return StartCoroutine(MyEffect.AlphaFade(yardHole , 0.5f, 255, null));
			_hit.InVailCollider();
			bgTenkey.VailCollider();
			
		}
		
	}
	
	
	
	void OpenBox(Transform _hit)
	{
		// Returns early once the hole is open. The hit object must carry a tk2dSprite for the
		// sprite swap.
		if(isOpenBox == true)
		return;
		
		_hit.GetComponent<tk2dSprite>().SetSprite("st8_hole_2");
		
		isOpenBox = true;
	}
	
	void OpenBackYard(Transform _hit)
	{
		if(itemManager.UseItemCheck("st8_backyard_key", false))
		{
			itemManager.UseItemViewDisable("st8_backyard_key");
			_hit.SetActive(false);
			serifManager.SetText(LoadCommomSerif(9));
		}
	}
	
	
	//ソルシエ話しかけた時の処理
	protected override void SolcieSerif ()
	{
		ConverSation = SolcieHint;
		ConverSation();
	}
	
	//ソルシエのヒントセリフを処理
	void SolcieHint()
	{
		// Shows entry 0 of conversation 1 as a single upper line and clears ConverSation, so each
		// talk with Solcie repeats the same hint.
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
		
		// Step 0 enters upper dialogue mode with the advance button. The step whose count equals
		// GetSerifLength(0) still shows its line, then ends the sequence.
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
