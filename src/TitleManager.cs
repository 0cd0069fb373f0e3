/*
 * Drives the title screen. On start it waits for the ActTransmission server log, shows the
 * ActPackage panel when allowed, marks the review prompt answered, disables the collection button
 * unless "BadEnd" is saved as "true", and starts the music. Each button handler activates the
 * full-screen fadesprite, fades it to opaque and loads its scene from the fade's callback.
 */
using UnityEngine;
using System.Collections;

public class TitleManager : MonoBehaviour {

    [SerializeField] private ActPackage actPackage;


    [SerializeField] UISprite fadesprite;

    [SerializeField] UI2DSprite moreAppBtn;

    [SerializeField] UI2DSprite collectionBtn;

    /// <summary>
    /// Member names are passed to LoadLevel through ToString, so renaming one changes which scene
    /// loads, e.g. st1 loads "st1".
    /// </summary>
    private enum LoadSceneName
    {        
        OP  = 0,
        st1 = 1,
    }

    [SerializeField] private LoadSceneName loadSceneName;


    private IEnumerator Start(){


        ActTransmission.DataTransmission.SetHash ();
        // Yielding on the nested coroutine holds the rest of Start until the log finishes.
        yield return StartCoroutine (ActTransmission.DataTransmission.LogToServer ());


        if (actPackage.EnableDisplay ()) {
            actPackage.Display();
        }


        // Same key and value as MyEffect.SetReviewMemory, so isReviewed returns true from here on.
        PlayerPrefs.SetString ("AnswerReview", "ReviewOK");


        var isBadEnd = PlayerPrefs.GetString("BadEnd", string.Empty);

        // Only the exact string "true" keeps the collection button enabled.
        if(isBadEnd != "true"){
            MyExtention.Invaild(collectionBtn);
        }


        // bgm
        AudioController.PlayMusic ("ゲーム中BGM");

    }




    public void OnActPackageClose(){

        actPackage.Close ();
    }
	
	/// <summary>
	/// 第1話(第1話)スタートボタンを押したときの処理
	/// </summary>
    public void OnPressStartBtn(){


        // Activated first so the fade from its current alpha to 255/255 is visible before the
        // scene changes.
        fadesprite.SetActive (true);

		AudioController.Play ("OP");

        StartCoroutine (MyEffect.AlphaFade (fadesprite, 2.5f, 255, ()=>{
            
            Application.LoadLevel (loadSceneName.ToString());
            
        }));

    }


	/// <summary>
	/// ゲームステージ選択に移動
	/// </summary>
    public void OnpressSelectBtn(){

        

        fadesprite.SetActive (true);

        
        StartCoroutine (MyEffect.AlphaFade (fadesprite, 0.5f, 255, ()=>{
            
            Application.LoadLevel ("StageSelect");
            
        }));
        
    }
	
	
	
	/// <summary>
	/// Collection の移動
	/// </summary>
	public void OnpressCollectionBtn(){
		
		
		
		fadesprite.SetActive (true);
		
		
		StartCoroutine (MyEffect.AlphaFade (fadesprite, 0.5f, 255, ()=>{
			
			Application.LoadLevel ("Collection");
			
		}));
		
	}
}
