/*
 * Reads the stage number from the scene name at start, hides the clear screen, and on Save stores
 * the clear flag, sends a clear log and shows the clear screen with ads.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using MyExtensions;

public class StageManager : Singleton<StageManager>
{
	
	// UIマネージャ
	private UIManager uiManager;
	
	// ステージクリア時に表示するゲームオブジェクト
	private GameObject jointObj;
	
	// 現在のステージナンバー
	private int nowStage;
	
	// 全クリア
	private string allClear;
	
	private static Dictionary<string, int> hq;
	

	// Use this for initialization
	void Start () {
		
		if (Singleton<UIManager>.Instance != null) {
			uiManager = Singleton<UIManager>.Instance;
		}
		
		allClear = string.Empty;

		// Named non-stage scenes skip setup; any other name is read as a stage number after its
		// first two characters, so a name of the form "xx12" gives 12, and this relies on
		// UIManager being present.
		switch (MyAction.GetSceneName()) {

			case "TrueEnd":
				break;
			case "StageSelect":
				break;
			case "Ending1":
				break;
			case "Ending2":
				break;
			case "Op":
				break;
			case "Result1":
				break;
			case "Result2":
				break;
			default:
				nowStage = int.Parse(MyAction.GetSceneName().Substring(2));
				jointObj = uiManager.InActivs[1];
			
				if (jointObj.activeSelf) {
					jointObj.SetActive(false);
				}
			break;
		}


	}

		


	/// <summary>
	/// Save this instance.
	/// </summary>
	public void Save()
	{

		// 現状のステージナンバーのクリア情報が
		string preStageKey = PublicMethod.StringBuild( "ClearStage", nowStage);
		// The flag is written only once, so repeating a clear leaves the stored value alone.
		if (PlayerPrefs.GetString(preStageKey, string.Empty) == string.Empty) {		// 空だったら　クリアしていないのでクリアに切り替える
			PlayerPrefs.SetString(preStageKey, "Clear");
		}
		
		ActTransmission.PostData pd = new ActTransmission.PostData("clearstage", nowStage);

		StartCoroutine(ActTransmission.DataTransmission.LogToServer (false, pd));
		
		// For every stage but 15 the clear screen coroutine is started by name.
		if (nowStage != 15) {
			StartCoroutine("EnableJoint");
		}
	}
	
	
	/// <summary>
	/// クリア後の画面を表示
	/// </summary>
	private IEnumerator EnableJoint()
	{
		// Waiting one frame defers the button and ad changes until the next frame, and jointObj is
		// shown last.
		yield return null;
		if (BtnManager.Instance != null) {
			BtnManager.Instance.DisableDefece ();
		}
		
		if (AdManager.Instance != null) {
			AdManager.Instance.RectangleShow ("レクタングル");

			AdManager.Instance.NendIconsHide ();
			AdManager.Instance.NendBannerHide ("下段バナー");
		}
		
		jointObj.SetActive (true);
	}
	
}
