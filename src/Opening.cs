/*
 * Drives the opening scene. On start it plays the title loop and runs AlphaFade on fadeSprite
 * toward 0; each tap on the advance button then swaps in the next opening text sprite and fades it
 * in toward 255. The fifth tap runs AlphaFade on fadeSprite toward 255 and loads scene st1, and
 * screenChanged keeps that load to a single run.
 */
using UnityEngine;
using Xml_Serif;
using GameTextData;

public class Opening : MonoBehaviour {

	//オブジェクトを参照する
	[SerializeField]private UISprite fadeSprite = null;
	[SerializeField]private UISprite adbanceBtn = null;
	[SerializeField]private UISprite opText = null;
	[SerializeField]private tk2dSprite bgImage = null;
	
	
	/// <summary>
	/// Counts advance taps: tap 1 changes the background and tap 5 ends the opening.
	/// </summary>
	private int tapCount = 0;
	private bool screenChanged = false;
	
	
	private void Awake()
	{
		if(!MyExtention.ActiveSelf(fadeSprite))
		{
			fadeSprite.SetActive(true);
		}
	}
	
	//初期化
	private void Start () {
		
		AudioController.PlayMusic("タイトル_OP_ループ");
		
		if(!MyExtention.ActiveSelf(fadeSprite))
		{
			fadeSprite.SetActive(true);
		}
		StartCoroutine(MyEffect.AlphaFade(fadeSprite,1f ,0 ,()=> 
		{
			// InVailCollider runs on fadeSprite only after the 1 s AlphaFade reports completion.
			MyExtention.InVailCollider(fadeSprite);
		}));
	}
	
	//テキストフェード処理
	private void FadeIntext()
	{
		MyExtention.Invaild(adbanceBtn);
		MyExtention.InVisible(opText);
		StartCoroutine(MyEffect.AlphaFade(opText ,1f , 255 , ()=>
		{
			MyExtention.Vaild(adbanceBtn);
		}));
		
	}
	
	/*-----ボタン処理------*/
	//オープニング表示処理
	public void AdbanceOpeningText()
	{
		AudioController.Play("UIボタン系");
		tapCount++;
		if(tapCount == 5)
		{
			GoToSt1 ();
			MyExtention.Invaild(adbanceBtn);
			return;
		}else if(tapCount == 1)
		{
			ChangePicture ();
		}
		// The sprite index is tapCount + 1, so taps 1 to 4 show op_serif_02 to op_serif_05. Tap 5
		// returns before this line.
		opText.spriteName = "op_serif_0" + (tapCount +1);
		FadeIntext();
		
		
		
	}
	
	//絵を変える
	void ChangePicture()
	{
		bgImage.SetSprite("bg_1");
		
	}

	/*---------ステージ移行処理---------*/
	//ステージ1に行く処理
	void GoToSt1()
	{
		if(screenChanged)
		return;
		
		screenChanged = true;
		fadeSprite.VailCollider();
		StartCoroutine(MyEffect.AlphaFade(fadeSprite , 1.5f , 255 , ()=>
		{
			Application.LoadLevel("st1");
		}));
		
	}
}
