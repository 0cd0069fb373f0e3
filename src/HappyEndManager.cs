/*
 * Plays the happy ending: StartEnding fades out the cover, cross-fades two pictures, removes the
 * picture base and shows the first line. Each later AdbanceText call writes the next serif entry,
 * fading the book in at step 2 and out at step 5 and switching music at step 9. After the last
 * entry, ShowLastText covers the screen, shows and hides the closing text, then reveals the logos
 * and buttons. GotoTitle fades these out and runs a colour fade on the cover before loading Title.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class HappyEndManager : MonoBehaviour {
	[TextArea]
	[SerializeField]
	List<string> serif = new List<string>();
	[SerializeField]
	UISprite fadeSprite;
	[SerializeField]
	UISprite adbance;
	[SerializeField]
	UISprite pictureBase;
	[SerializeField]
	UI2DSprite[] picture;
	[SerializeField]
	UILabel text;
	[SerializeField]
	UI2DSprite book;
	[SerializeField]
	UILabel lastText;
	[SerializeField]
	UI2DSprite[] logo;
	[SerializeField]
	UI2DSprite btnFrame;
	[SerializeField]
	UI2DSprite[] btns;

	int count = 0;

	void Start() {
		StartCoroutine("StartEnding");
	}

	IEnumerator StartEnding() {
		yield return StartCoroutine (MyEffect.AlphaFade (fadeSprite, 1f, 0, null));
		yield return new WaitForSeconds(0.8f);

		// Not awaited, so picture 0 fades out during the same second that picture 1 fades in.
		StartCoroutine(MyEffect.AlphaFade(picture[0], 1f, 0f, null));
		yield return StartCoroutine(MyEffect.AlphaFade(picture[1], 1f, 255f, null));
		yield return new WaitForSeconds(0.8f);
		yield return StartCoroutine(MyEffect.AlphaFade(picture[1], 1f, 0f, null));
		yield return StartCoroutine(MyEffect.AlphaFade(pictureBase, 1f, 0f, null));
		adbance.SetActive(true);
		AdbanceText();
	}
	public void AdbanceText() {
		print (";ksjdfl;skdjflskdjflsdkfjls");
		// Checked before serif[count] so indexing stays in range; the first call after the last
		// line starts the finale and does not advance count.
		if (count == serif.Count) {

			StartCoroutine("ShowLastText");
			return;
		}
		if (count == 2) {
			StartCoroutine(MyEffect.AlphaFade(book, 0.5f, 255, null));
			
		} else if(count == 5) {
			StartCoroutine(MyEffect.AlphaFade(book, 0.5f, 0f, null));
			
		} else if (count == 9) {
			AudioController.PlayMusic ("ハッピーエンド");
		}
		text.text = serif [count];
		count ++;
	}

	IEnumerator ShowLastText() {
		adbance.SetActive (false);
		yield return StartCoroutine (MyEffect.AlphaFade (fadeSprite, 1f, 255f, null));
		yield return StartCoroutine (MyEffect.AlphaFade (lastText, 1.5f, 255, null));
		yield return new WaitForSeconds (2f);
		yield return StartCoroutine (MyEffect.AlphaFade (lastText, 2.5f, 0f, null));
		yield return StartCoroutine (MyEffect.AlphaFade (logo [0], 1f, 255, null));
		yield return StartCoroutine (MyEffect.AlphaFade (logo [1], 1f, 255, null));
		yield return StartCoroutine (MyEffect.AlphaFade (btnFrame, 1f, 255, null));
		// Colliders are enabled only after every fade has finished, so the buttons cannot be hit
		// during the reveal.
		for (int i = 0; i < btns.Length; i++) {
			btns [i].VailCollider();
		}
	}
	
	public void OnPressBtnHome() {

			StartCoroutine("GotoTitle");
	}

	IEnumerator GotoTitle() {
		// Colliders are disabled first so a second press cannot start another exit while the fades
		// run.
		for (int i = 0; i < btns.Length; i++) {
			btns [i].InVailCollider ();
		}
		StartCoroutine (MyEffect.AlphaFade (logo [0], 1f, 0f, null));
		StartCoroutine (MyEffect.AlphaFade (logo [1], 1f, 0f, null));
		yield return StartCoroutine (MyEffect.AlphaFade (btnFrame, 1f, 0f, null));
		yield return StartCoroutine(MyEffect.ColorFade(fadeSprite, 1f, 0f, 0f, 0f, null));
		Application.LoadLevel ("Title");
	}

	public void OnPressBtnReview() {

		AudioController.Play("UIボタン系");
		// The "Fin" flag is saved before the URL stored under "reviewurl" is opened.
		PlayerPrefs.SetString("ReviewFin", "Fin");
		string rUrl = PlayerPrefs.GetString ("reviewurl");
		Application.OpenURL(rUrl);
	}
}
