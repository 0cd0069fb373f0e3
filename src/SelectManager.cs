/*
 * Builds the stage select screen. It finds the stage sprites st1 to st15 and number sprites StNo1
 * to StNo15, then enables or disables each stage after the first by whether PlayerPrefs holds
 * Clear for the stage before it. The second page and both scroll buttons are turned off unless all
 * five Collection keys read true.
 */
using UnityEngine;

public class SelectManager : Singleton<SelectManager>
{
	[SerializeField]
	private UIScrollView scrollView;
	[SerializeField]
	private float moveValue;
    [SerializeField]
    private UI2DSprite leftBtn;
    [SerializeField]
    private UI2DSprite rightBtn;
    [SerializeField]
    private GameObject[] page;

	private UI2DSprite[] stSprite = new UI2DSprite[15];
	private UISprite[] stNo = new UISprite[15];


	private void Start ()
	{
		SetStageSelect();

		if(!CheckCompleteCollection())
		{
			page[1].SetActive(false);
			leftBtn.Invaild();
			rightBtn.Invaild();
		}
	}

    private bool CheckCompleteCollection()
    {
        string checkJudge = string.Empty;
        int counter = 0;

        for (int i = 0; i <  5; i++ )
        {
            checkJudge = PlayerPrefs.GetString("Collection" + i, string.Empty);
            if (checkJudge == "true")
            {
                counter++;
            }
        }
        if (counter == 5)
        {
            return true;
        }        
        return false;
    }

	public void MoveScene ()
	{
		
		// The scene to load is the name of the object whose NGUI event fired, so each stage button
		// must carry its scene's name.
		string sceneName = UIEventTrigger.current.name;
		StartCoroutine(MyEffect.AlphaFade(UIManager.Instance.fadeAnime, 0.8f, 255, () =>
		{

			Application.LoadLevel(sceneName);

		}));
	}

	public void RightScroll()
	{
		// RightScroll passes moveValue and LeftScroll passes its negative.
		scrollView.Scroll(moveValue);
	}

	public void LeftScroll()
	{
		scrollView.Scroll(-(moveValue));
	}

	private void SetStageSelect()
	{
		string stgeName = "st";
		string stgeNo = "StNo";
		string checkJudge = string.Empty;
		for (int i = 0; i < stSprite.Length;i++)
		{
			stSprite[i] = GameObject.Find(stgeName + (i + 1)).GetComponent<UI2DSprite>();
			stNo[i] = GameObject.Find(stgeNo + (i + 1)).GetComponent<UISprite>();
			stNo[i].spriteName = "s_" + (i + 1);
           
		}

		for (int i = 0; i < stSprite.Length;i++)
		{
			checkJudge  = PlayerPrefs.GetString("ClearStage" + (i + 1) , string.Empty);

			// Stage i+1 depends on stage i: a Clear under ClearStage3 enables st4. Stage 1 is
			// never changed, and ClearStage15 has no stage after it.
			if (checkJudge == "Clear")
			{
				if (i == 14)
				{
					break;
				}
				else
				{					
                    stSprite[i+1].Vaild();
				}
			}
			else
			{
				if (i == 14)
				{
					break;
				}
				else
				{
                    stSprite[i+1].Invaild();
				}
			}

		}

	}

}
