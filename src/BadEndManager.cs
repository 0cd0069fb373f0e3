/*
 * Plays the bad ending: each AdbanceText call shows the next serif line in either the centred or
 * the normal label, and runs eye, overlay and splash effects keyed to the step counter. The
 * advance button is hidden while an effect runs and re-shown from its completion callback, so taps
 * cannot overlap effects. After the last line, SplushEffect flashes the splashes and starts
 * ShowResult alongside the screen fade. OnPressBtnHome then locks the buttons and loads Title.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class BadEndManager : MonoBehaviour {
	[TextArea]
	[SerializeField]
	List<string> serif = new List<string>();
	[SerializeField]
	UISprite fadeSprite;
	[SerializeField]
	UISprite[] eye;
	[SerializeField]
	UI2DSprite[] splush;
	[SerializeField]
	UI2DSprite illness;
	[SerializeField]
	UILabel text;
	[SerializeField]
	UILabel centerText;
	[SerializeField]
	UI2DSprite logo;
	[SerializeField]
	UI2DSprite btnFrame;
	[SerializeField]
	UISprite adbance;
	[SerializeField]
	UI2DSprite[] btns;

	System.Action<string> Conversation;

	/// <summary>
	/// Index of the next serif entry; values 0 to 7 also select the staged effects in AdbanceText.
	/// </summary>
	int count = 0;

	void Start(){
		StartCoroutine (MyEffect.AlphaFade (fadeSprite, 0.8f, 0f, () => {
			adbance.SetActive(true);
		}));
		AdbanceText ();
		AudioController.PlayMusic ("バッドエンド");
	}


	/// <summary>
	/// The handler is chosen before the text is written: steps 0 and 3 use the centred label, all
	/// others the normal one. The count == serif.Count test comes before serif[count], so indexing
	/// stays in range; with an empty list the first call goes straight to SplushEffect.
	/// </summary>
	public void AdbanceText(){
		if (count == 0 || count == 3) {
			Conversation = this.InputCenterText;
		} else {
			Conversation = this.InputText;
		}

		if (count == 3) {
			centerText.fontSize = 40;
		}

		if (count == 1) {
			MoveEye(260f);

		} else if (count == 2) {
			MoveEye(240f);

		} else if (count == 3) {
			MoveEye(0f);
		}
		if (count == 4) {
			for (int j = 0; j < eye.Length; j++) {
				eye [j].SetActive (false);
			}
		} else if (count == 6) {
			StartCoroutine(MyEffect.AlphaFade(illness, 0.5f, 255f, null));
			
		} else if (count == 7) {
			StartCoroutine(MyEffect.AlphaFade(illness, 0.5f, 0, null));
		}
		if (count == serif.Count) {

			StartCoroutine("SplushEffect");
			return;
		}

		if (Conversation != null) Conversation(serif[count]);

		count ++;
	}
	
	void InputText(string _text) {
		if(!text.ActiveSelf()) {
			text.SetActive(true);
		}

		if(centerText.ActiveSelf()) {
			centerText.SetActive(false);
		}
		text.text = _text;

		// At step 5 the text is set without a fade, so the label's alpha and the advance button
		// are left as they are.
		if (count == 5)
			return;
		FdeTextEffect (text);
	}
	void InputCenterText(string _text) {
		if(text.ActiveSelf()) {
			text.SetActive(false);
		}
		
		if(!centerText.ActiveSelf()) {
			centerText.SetActive(true);
		}
		centerText.text = _text;
		// At step 3, MoveEye already hides the advance button and restores it when the eyes
		// finish, so no text fade is started here.
		if (count == 3)
			return;
		FdeTextEffect (centerText);
	}
	
	void FdeTextEffect(UILabel _obj){
		adbance.SetActive(false);
		_obj.InVisible();
		
		StartCoroutine (MyEffect.AlphaFade (_obj, 0.8f, 255f, () => {
			adbance.SetActive (true);
		}));
	}

	void MoveEye(float _moveValue){
		adbance.SetActive (false);
		
		StartCoroutine (MyAction.Move_Y (eye [0], 0.5f, _moveValue, null));
		// Both eyes move for 0.5 s in opposite directions, and only this second move's callback
		// re-enables advancing.
		StartCoroutine (MyAction.Move_Y (eye [1], 0.5f, -_moveValue, () => {
			adbance.SetActive (true);
		}));
	}

	IEnumerator SplushEffect(){
		adbance.SetActive (false);
		for (int i = 0; i < splush.Length; i++) {
			if(i == 0){
				yield return new WaitForSeconds(0.3f);
			}
			if(i <= 2){
				yield return new WaitForSeconds(0.1f);
			}
			if(i == 2){
				yield return new WaitForSeconds(0.4f);
			}
			yield return StartCoroutine(MyEffect.AlphaFade(splush[i], 0.1f, 255f, null));
		}

		yield return new WaitForSeconds (1f);

		// Not awaited, so the logo and buttons fade in while the splashes fade out and the cover
		// fades back in.
		StartCoroutine ("ShowResult");

		for (int i = 0; i < splush.Length; i++) {
			StartCoroutine(MyEffect.AlphaFade(splush[i], 0.1f, 0, null));
		}

		yield return StartCoroutine(MyEffect.AlphaFade(fadeSprite, 0.8f, 255f, null));
	}

	IEnumerator ShowResult(){
		yield return StartCoroutine(MyEffect.AlphaFade(logo, 0.8f, 255, null));
		yield return StartCoroutine(MyEffect.AlphaFade(btnFrame, 0.8f, 255, null));
		for (int i = 0; i < btns.Length; i++) {
			btns[i].VailCollider();
		}
	}
	
	public void OnPressBtnHome() {
		for (int i = 0; i < btns.Length; i++) {
			btns[i].InVailCollider();
		}

		AudioController.Play("OP");
		StartCoroutine(MyEffect.AlphaFade(logo, 1.5f, 0, null));
		StartCoroutine (MyEffect.AlphaFade (btnFrame, 1.5f, 0f, () => {
			Application.LoadLevel("Title");
		}));
	}
}
