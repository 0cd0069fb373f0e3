/*
 * Moves between title, stage select and stage scenes, using the PlayerPrefs integer ClearStage as
 * the highest stage number cleared. On stage select it shows the markers Clear1 to Clear10 up to
 * that number. Each transition coroutine sets Screenchenge so later requests are ignored. Button
 * transitions play a sound and wait 0.3 s, while retry and next fade the FadeAnime sprite first.
 */
using UnityEngine;
using System.Collections;

public class SeceneChange : MonoBehaviour
{
	private int ClearStage;

	private bool Screenchenge;

    private tk2dSprite FadeAnime;

	private void Start ()
	{
		if (Application.loadedLevelName != "Title" && Application.loadedLevelName != "StageSelect")
		{
			// FadeAnime is looked up only outside Title and StageSelect, so the fading transitions
			// need a stage scene.
			FadeAnime = GameObject.Find("FadeAnime").GetComponent<tk2dSprite>();
		}

		ClearStage = PlayerPrefs.GetInt("ClearStage", 0);
		Debug.Log("お前のクリアしたステージ数は" + ClearStage);

		if (Application.loadedLevelName != "StageSelect")
		{
			return;
		}

		GameObject[] clear = new GameObject[10];

		for (int i = 0; i < clear.Length;i++)
		{
			clear[i] = GameObject.Find("Clear" + (i + 1).ToString());
			if(ClearStage >= i + 1)
			{
				clear[i].GetComponent<Renderer>().enabled = true;
			}
		}

	}

	// ステージNo.をセーブ
	private void Save ()
	{


		// Takes the number after the first two letters of the scene name: st7 gives 7, which is
		// saved only when it is above the stored count.
		if (ClearStage < int.Parse(Application.loadedLevelName.Substring(2)))
		{
		int sceneNo = int.Parse(Application.loadedLevelName.Substring(2));
			Debug.Log("セーブしちゃうぞ" + sceneNo);
			PlayerPrefs.SetInt("ClearStage", sceneNo);
		}
	}

	private IEnumerator Title ()
	{

		if (Screenchenge)
		{
			yield break;

		}
		SoundManager.Instance.PlaySE("Btn");
		Screenchenge = true;
        
        
		yield return new WaitForSeconds(0.3f);
        
		Application.LoadLevel("Title");

	}

	private IEnumerator Select ()
	{
		if (Screenchenge)
		{
			yield break;
		}
		SoundManager.Instance.PlaySE("Btn");
		Screenchenge = true;
        
		yield return new WaitForSeconds(0.3f);
        
		Application.LoadLevel("StageSelect");

	}

	private IEnumerator Select_Secene (string stno)
	{
		if (Screenchenge)
		{
			yield break;
		}
		SoundManager.Instance.PlaySE("Btn");
		Screenchenge = true;
        
		yield return new WaitForSeconds(0.3f);

        //7 TOO FAR　が9 TOO FARになってしまうので手動で修正
        if (Application.loadedLevelName == "st9")
        {
            Application.LoadLevel("st10");
            yield break;
        }
        // A stage opens only up to one past the cleared count: with ClearStage 3, st4 loads but
        // st5 does not, and the flag is cleared so the player can make another choice.
        if (ClearStage + 1 < int.Parse(stno.Substring(2)))
		{
			Screenchenge = false;
			yield break;

		}
		Application.LoadLevel(stno);
        
	}

	private IEnumerator Retry_Secene ()
	{

		if (Screenchenge)
		{
			yield break;
		}  
		Screenchenge = true;

        StartCoroutine(GoAlpha255(FadeAnime, 1.5f, () =>
        {
            Application.LoadLevel(Application.loadedLevel);
        }));
	}

	private IEnumerator Next_Secene ()
	{
        

		if (Screenchenge)
		{
			yield break;
		}
		ClearStage = PlayerPrefs.GetInt("ClearStage", 0);

		Screenchenge = true;

        
		
        StartCoroutine(GoAlpha255(FadeAnime, 1.5f, () =>
        {

            // When ClearStage is 10 nothing loads after the fade, and Screenchenge stays set.
            if (ClearStage != 10)
            {
				Application.LoadLevel(Application.loadedLevel + 1);

            }
        }));


	}

	// フェードアウト

	public IEnumerator GoAlpha255(tk2dSprite sprite, float sec, System.Action cb)
	{
		float aTime = 0;
		while (aTime < sec)
		{
			// Alpha rises by half of each frame's time, so with sec 1.5 the sprite reaches full
			// opacity after about 3 seconds, and then cb runs.
			aTime+= Time.deltaTime/2;
			sprite.color = new Color(sprite.color.r, sprite.color.g, sprite.color.b, aTime/sec);
			yield return 0;
		}
		if(cb != null)
			cb();
		yield return 0;
	}

}
