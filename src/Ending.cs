/*
 * Runs the ending credits: after a white cover fades out, each advance tap fades in the next
 * numbered text sprite, and the first tap also fades in the castle-town background. The fifth tap
 * hides the advance button, and FadeInAllClear shows the result panel and sets isAllClear, which
 * ignores any later tap. The home button fades the cover back in and loads Title.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Ending : MonoBehaviour {
	[SerializeField]
	UISprite fadeSprite;
	[SerializeField]
	UI2DSprite[] resultBtns;
	[SerializeField]
	UI2DSprite resultBg;
	[SerializeField]
	UISprite edText;
	[SerializeField]
	UISprite adbanceBtn;
	[SerializeField]
	tk2dSprite bgCastleTown;

	int tapCount;
	bool isAllClear; 

	void Awake() {
		if (!MyExtention.ActiveSelf(fadeSprite)) {
			fadeSprite.SetActive(true);
		}
	}

	void Start() {
		AudioController.PlayMusic("ED_ループ");
		fadeSprite.color = Color.white;
		AdManager.Instance.BannerHide (string.Empty);
		StartCoroutine (MyEffect.AlphaFade (fadeSprite, 1.5f, 0f, () => {
			MyExtention.VailCollider(adbanceBtn);
			fadeSprite.InVailCollider();
		}));
	}


	void FadeText() {
		// The button is invalid for the 1.2 s fade and is made valid again in its callback, so a
		// tap cannot restart the fade partway.
		adbanceBtn.Invaild ();
		edText.InVisible();
		StartCoroutine(MyEffect.AlphaFade(edText, 1.2f, 255f, () => {
			adbanceBtn.Vaild ();
		}));
	}
	
	public void AdbanceText() {
		if(isAllClear) {
			return;
		}
		AudioController.Play("UIボタン系");
		tapCount++;
		if(tapCount == 5) {
			adbanceBtn.SetActive(false);
			StartCoroutine("FadeInAllClear");
			return;
		} else if(tapCount == 1) {
			FadeInCastleTown();
		}
		FadeText();
		// The sprite number is tapCount + 1, so tap 1 shows "ed_st_25_02" and tap 4 shows
		// "ed_st_25_05".
		edText.spriteName = "ed_st_25_0" + (tapCount + 1);
	}

	void FadeInCastleTown() {
		StartCoroutine (MyEffect.AlphaFade (bgCastleTown, 0.6f, 255f, null));
	}

	void FadeOutSerif() {
		StartCoroutine (MyEffect.AlphaFade (edText, 0.3f, 0, null));
	}

	IEnumerator FadeInAllClear() {
		isAllClear = true;

		yield return StartCoroutine(MyEffect.AlphaFade(edText, 0.3f, 0, null));
		yield return StartCoroutine (MyEffect.AlphaFade (resultBg, 0.8f, 255, null));
		for (int i = 0; i < resultBtns.Length; i++) {
			StartCoroutine (MyEffect.AlphaFade (resultBtns [i], 0.8f, 255, null));
		}

		yield return new WaitForSeconds(1f);
		// The result buttons get colliders only one second after their 0.8 s fades start, so they
		// cannot be pressed while still fading in.
		for (int i = 0; i < resultBtns.Length; i++) {
			resultBtns [i].VailCollider ();
		}
	}


	IEnumerator EnableReview() {
		//アプリの起動からスタート
		yield return new WaitForSeconds (1.5f);
		yield return new WaitForSeconds (4f);
	}
	public void OnPressHomeBtn() {
		fadeSprite.SetActive (true);
		StartCoroutine (MyEffect.AlphaFade (fadeSprite, 0.5f, 255f, () => {
			Application.LoadLevel ("Title");
		}));
	}
}
