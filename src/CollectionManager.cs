/*
 * Runs the collection screen. On start, each of five entries whose PlayerPrefs key "Collection0"
 * to "Collection4" equals "true" is whitened and made tappable. A tap fades in that entry's text,
 * Close fades it out, and Home fades to black and loads Title.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CollectionManager : MonoBehaviour 
{
	[SerializeField] UISprite fadesprite;
	[SerializeField] UI2DSprite[] collection;
	[SerializeField] UIPanel textBase;
	[SerializeField] UISprite textArea;
	[SerializeField] UILabel text;
	[SerializeField] UI2DSprite btnClose;

	[Multiline]
	[SerializeField] List<string> serif = new List<string> ();

	void Start () {
		string result = string.Empty;
		// Fixed count of five, so collection needs at least five elements.
		for (int i = 0; i < 5; i++) 
		{
			result = PlayerPrefs.GetString ("Collection" + i.ToString (), string.Empty);
			if (result == "true") {
				collection [i].White ();
				collection [i].VailCollider ();
			}
		}

	}
		
	public void OnPressPicture(){
		StartCoroutine (FadeInText (serif [(int)Consts.CollectionIndex.Picture]));
	}

	public void OnpressBook(){
		StartCoroutine (FadeInText (serif [(int)Consts.CollectionIndex.Book]));
	}

	public void OnpressPen(){
		StartCoroutine (FadeInText (serif [(int)Consts.CollectionIndex.Pen]));
	}

	public void OnpressMonsterBook(){
		StartCoroutine (FadeInText (serif [(int)Consts.CollectionIndex.MonsterBook]));
	}

	public void OnpressKey(){
		StartCoroutine (FadeInText (serif [(int)Consts.CollectionIndex.Key]));
	}

	public void OnPressBtnClose(){
		StartCoroutine ("FadeOutText");
	}

	IEnumerator FadeInText( string _text ){
		
		if (!textBase.ActiveSelf ()) {
			textBase.SetActive (true);
		}
		text.text = _text;
		// The close collider is enabled only after the fade-in finishes and disabled before the
		// fade-out begins, so Close cannot fire mid-fade.
		yield return StartCoroutine (MyEffect.AlphaFade (textArea, 0.5f, 255f ));
		btnClose.VailCollider();
	}

	IEnumerator FadeOutText(){
		btnClose.InVailCollider ();
		yield return StartCoroutine (MyEffect.AlphaFade (textArea, 0.5f, 0f ));
		if (textBase.ActiveSelf ()) {
			textBase.SetActive (false);
		}
	}

	public void OnPressHomeBtn(){
		fadesprite.SetActive ( true );
		// Title loads only in the callback, after the fade completes.
		StartCoroutine( MyEffect.AlphaFade ( fadesprite, 0.5f, 255, ()=>{
			Application.LoadLevel ("Title");
		} ) );
	}
}
