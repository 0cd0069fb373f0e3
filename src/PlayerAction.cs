/*
 * Turns each mouse click into calls on the scene managers. It raycasts in 3D from the main camera,
 * then tests for a 2D collider at the point seen through the UI camera. For each hit it passes the
 * transform to UIManager, BtnManager and GameManager in that order, skipping any manager that is
 * unset. Every frame it also either reports touches to GameManager when swipe is on, or else asks
 * GameManager for acceleration data.
 */
using UnityEngine;
using System.Collections;


/*共通アクション
	（アイテム独自のアクションはそれぞれで変更）*/
public class PlayerAction : Singleton<PlayerAction>
{
	public enum isUseSwipe
	{
		使用する,
		使用しない,
	}

	public enum isUseAccelerate
	{
		取得する,
		取得しない,
	}

	public BtnManager btnManager;
	public UIManager uiManager;
	public GameManager gameManager;
	

	//3Dのためのカメラ
	[SerializeField]
    private tk2dCamera tk2dCamera;
	public tk2dCamera Tk2dCamera { get { return tk2dCamera; } }

    //背景のためのカメラ
    [SerializeField]
    private tk2dCamera bgCamera;
    public tk2dCamera BgCamera { get { return bgCamera; } }

	//2DUIのためのカメラ
	[SerializeField]
	private UICamera uiCamera;
	public UICamera UICamera { get { return uiCamera; } }

	//スワイプを使うか
	[SerializeField]
	private isUseSwipe スワイプを使うか;
	public isUseSwipe p_スワイプを使うか { get { return スワイプを使うか; } set { スワイプを使うか = value; } }

	//加速度を使うか
	[SerializeField]
	private isUseAccelerate 加速度を取得するか;
	public isUseAccelerate p_加速度は必要か { get { return 加速度を取得するか; } set { 加速度を取得するか = value; } }

	//カメラ用Yのため変数
	private float testPos_Y;

	//UIカメラのため変数
	private float uiPos_Y;

	//マネージャー用変数
	private float managerPos_Y;

    //シェイクを始めるときのカメラのスタート位置
    private Vector3 cameraPos;
	private Vector3 uiCameraPos;
    private Vector3 managerPos;

    //カメラシェイクをしているか
    private bool isCameraSheke = true;

    public void SmallShakeEffect()
    {
        // Plays the clip named ShakeEffect on the Animation component of the 3D camera's object,
        // so that clip must exist there.
        tk2dCamera.GetComponent<Animation>().Play("ShakeEffect");
    }
	
    // ゲームstartでやらせようとしたけどWEBで黒くなるので
    private void OnEnable()
    {
		// Replaces any inspector value of gameManager with the singleton instance each time the
		// object is enabled.
		gameManager =  Singleton<GameManager>.Instance;
    }

	//画面をシェイクさせる処理　isCameraSheke == falseになるまで動き続ける
	public IEnumerator ShakeCamera()
	{
		print("move ======== ShakeCamera");
		// Must run through StartCoroutine. Only the GameManager transform moves: its y follows
		// sin(8t) times 0.5, swinging between -0.5 and 0.5 about every 0.79 s, while x and z keep
		// their start values.
		cameraPos = tk2dCamera.transform.localPosition;
		uiCameraPos = uiCamera.transform.localPosition;
		managerPos = gameManager.transform.localPosition;

		while (isCameraSheke)
		{
			managerPos_Y = Mathf.Sin(Time.time * 8) * 0.5f;
			gameManager.transform.localPosition = new Vector3(managerPos.x, managerPos_Y, managerPos.z);

            
			print("testPos_Y ======== " + testPos_Y );
			print("Time.deltaTime ======== " + Time.deltaTime );
			yield return null;
		}
	}

    void Update()
    {
		if (Input.GetMouseButtonDown(0))
        {

            Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
            RaycastHit hit;
            if (Physics.Raycast(ray, out hit, Mathf.Infinity))
            {

                Transform target = hit.transform;
                print("3D Hit Name ======="+target);
				
				//uiマネージャーが持っていたらそっちに横流し
				if (uiManager != null)
				{
					uiManager.UIAction(target);
				}
				//ボタンマネージャーが持っていたらこっちで実行
				if (btnManager != null)
				{
					btnManager.BtnAction(target);
				}
				//最後にギミックマネージャーがこのメソッド持ってたらこっちのメソッド呼ぶ
				if (gameManager != null)
				{
					gameManager.CommonTouchAction(target);
				}
            }



			
			//2Dスプライトを取るためのメソッド
			//uiカメラがNULLか
			if (uiCamera == null)
			{
				// Returning here ends Update for this frame, so on such a click the swipe and
				// acceleration steps below are skipped as well.
				return;
			}

			//マウスが直線上2Dの当たり判定も検査できるようにカメラで変換する
            Vector3 touchPos = uiCamera.GetComponent<Camera>().ScreenToWorldPoint(Input.mousePosition);
    
            //2Dの当たり判定はVector2で検査する
            Collider2D touch2D = Physics2D.OverlapPoint(touchPos);
    
            //当たり判定のあるオブジェクトにタッチしたか
            if (touch2D) 
            {
                Transform target = touch2D.transform;
                print("2D Hit Name ======="+target);
				//uiマネージャーが持っていたらそっちに横流し
				if (uiManager != null)
				{
					uiManager.UIAction2D(target);
				}
				//ボタンマネージャーが持っていたらこっちで実行
				if (btnManager != null)
				{
					btnManager.BtnAction2D(target);
				}
				//最後にギミックマネージャーがこのメソッド持ってたらこっちのメソッド呼ぶ
				if (gameManager != null)
				{
					gameManager.CommonTouchAction2D(target);
				}
            }
           

        }


		// Swipe takes precedence, and acceleration is read only when swipe is turned off.
		if (スワイプを使うか == isUseSwipe.使用する)
		{
			if (Input.touchCount > 0)
			{
				// Raycasts on every frame while any touch is down, so a held touch reports again
				// each frame.
				GetObjectName();
			}
		}
		else if(加速度を取得するか == isUseAccelerate.取得する)
		{
			gameManager.GetAccelerateInfo();
		
		}
    }

   

      

    // オブジェクトの名前を取得するメソッド
    void GetObjectName()
    {
        Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
        RaycastHit hit;

        if (Physics.Raycast(ray, out hit, Mathf.Infinity))
        {
            Transform target = hit.transform;       //タッチした位置の情報
            gameManager.GetTouchInfo(target);       //タッチした位置の情報を渡す

        }

    }

	public void SwipeOn()
	{
		スワイプを使うか = isUseSwipe.使用する;

	}
	public void SwipeOFF()
	{
		スワイプを使うか = isUseSwipe.使用しない;
	}

}
