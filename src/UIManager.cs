/*
 * Coordinates the game UI: Awake activates every listed object and reads the AdDifficulty
 * preference. In gameplay scenes, Start schedules LoadDefaultStage, which takes the managers from
 * their singletons, shows the stage hint and stage number, and fades the cover away. Tap handlers
 * route by object name to the hint and map modals, announcements, location sprites and scene
 * changes. Each scene change passes through the screenchenge flag, so a held or repeated press
 * loads at most once. Defence colliders are switched on and off so that taps do not reach gameplay
 * while a modal is open.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// 現在の操作状態
/// </summary>
public class UIManager : Singleton <UIManager> {
	#region 編集
	//非アクティブにしておくActiveブール
	[SerializeField]
	GameObject[] inActivs;
	//ボタンマネージャー
	[SerializeField]
	BtnManager btnManager;
	//セリフマネージャー
	[SerializeField]
	SerifManager serifManager;
	//ステージマネージャー
	[SerializeField]
	StageManager stageManager;
	//hintbase
	[SerializeField]
	AdWebViewMenu hintObj;
	//hintview
	[SerializeField]
	GameObject hint;
	//ゲームマネージャー
	[SerializeField]
	GameManager gameManager;
	//Number表示用
	[SerializeField]
	UISprite jointStageNo;
	[SerializeField]
	UISprite menuStageNo;
	//Numberを赤に変換用
	[SerializeField]
	UISprite menuCloseBtn;
	
	//MAP表示用
	[SerializeField]
	UIPanel map;
	//該当エリアへのModalウィンドウ表示ボタン
	[SerializeField]
	tk2dSprite mapBtn;
	//Modalウィンドウ閉じるボタン
	[SerializeField]
	UISprite[] mapCloseBtn;
	//地図マーク
	[SerializeField]
	UISprite[] mapMark;

	//現在のステージ数
	int nowStage;
	//シーンチェンジボタン押しっぱなし防止
	bool screenchenge;
	//フェード制御用
	public UISprite fadeAnime;

	//ずんだもんクリア時のRetryHomeボタン制御用
	[SerializeField]
	UIPanel clearBtns;
	//広告消去ボタン
	GameObject closeBigBannerBtn;

	//場所の名前表示用
	[SerializeField]
	tk2dSprite locationName;

	//UI入力受付用オブジェクト
	[SerializeField]
	GameObject uiInput;

	//プレイヤー名入力用
	[SerializeField]
	UIInput playerInput;
	//ボトムのボタン
	[SerializeField]
	UISprite[] menuBottomBtns;
	//難易度別で変更
	string addifficulty;
	//鉱石のアナウンス矢印
	[SerializeField]
	UISprite announsArrow1;

	//Dキー押してイベント発生用岩
	[SerializeField]
	UISprite rock;
	[SerializeField]
	UI2DSprite[] eventPicture;
	//絵を見て動き出すFollow
	[SerializeField]
	UISprite folEye;

	//図鑑の案内アナウンスタッチで一気にフェードアウト用
	[SerializeField]
	SpriteRenderer collectionAnnouns;


	//地図表示切り替えマーク（アニメーションより）
	[SerializeField]
	tk2dSprite mapShowBtn;
	//アナウンス全体
	[SerializeField]
	UISprite[] announsUI;
	//アナウンスパネル
	[SerializeField]
	UIPanel announs;
	[SerializeField]
	UILabel announsText;

	public GameObject[] InActivs {
		get { return inActivs; }
	}
	public tk2dSprite MapBtn {
		get { return mapBtn; }
	}
	public UIPanel ClearBtns {
		get { return clearBtns; }
	}
	public UISprite AnnounsArrow1 {
		get { return announsArrow1; }
	}
	public UISprite Rock {
		get { return rock; }
	}
	public UI2DSprite[] EventPicture {
		get { return eventPicture; }
    }
	public UISprite FolEye {
		get { return folEye; }
	}
	public SpriteRenderer CollectionAnnouns {
		get { return collectionAnnouns; }
    }
	#endregion

	void Awake() {
		Avtivation();
		// Defaults to "God" when nothing is saved; ShowMap and HideMap pick the close button from
		// this value, and any other value toggles neither.
		addifficulty = PlayerPrefs.GetString("AdDifficulty","God");
	}

	void Avtivation(){
		// Null entries are skipped. inActivs[1] is later taken as the joint object by ShowJoint,
		// Next_Secene and Retry_Secene.
		for (int i = 0; i < inActivs.Length; i++) {
			if (inActivs[i] != null) {
				if(!inActivs[i].activeSelf) inActivs[i].SetActive(true);
			}
		}
	}

	void Start () {
		string seceneName = MyAction.GetSceneName();

		switch (seceneName) {
		case	"Title":
		
				break;
			case	"StageSelect":
	
				break;
				case "ED":

				break;
				// Only gameplay scenes reach here. LoadDefaultStage runs after 0.1 s and shows the
				// stage hint, and HintOff deactivates the hint object after 0.3 s.
				default:
				Invoke("LoadDefaultStage", 0.1f);
				Invoke("HintOff", 0.3f);
				break;
		}
	}

	void HintOff(){
		hint.SetActive(false);
	}

	/// <summary>
	/// ゲームシーンのステージナンバーとか色々の取得 
	/// </summary>
	void LoadDefaultStage() {
		//シーン上必要な情報を読み込み
		serifManager = Singleton<SerifManager>.Instance;
		btnManager = Singleton<BtnManager>.Instance;
		stageManager = Singleton<StageManager>.Instance;
		gameManager = Singleton<GameManager>.Instance;

		//現在のステージ数を格納
		nowStage = gameManager.NowStage;

		//ステージのヒント設定
		hintObj.HintShow (nowStage);

		//前のステージからの継続時、読み込んだステージナンバーを画面に表示する
		SetStageNo();

		//ジョイントの開始の処理
		StartCoroutine ("DisableJoint");
	}

	/// <summary>
	/// For example, _no 3 and _order 2 give "StNo3_2".
	/// </summary>
	string CreateName(int _no, int _order ){
		return "StNo"+ _no + "_" + _order;
	}


	#region フェード

	IEnumerator DisableJoint(){
		yield return new WaitForSeconds (0.2f);

		// After a 0.2 s wait the cover fades to alpha 0 over 1.5 s. Only then are the button
		// blocks reset and the cover's collider disabled, so taps reach the game once the screen
		// is clear.
		StartCoroutine (MyEffect.AlphaFade (fadeAnime, 1.5f, 0, () => {
			//ボタンのインデックスをリセットする：ボタンの無効化をリセットする
			btnManager.DisableDefece();
			//ゲーム中に触れないようにするための防御壁コライダーを無効化
			MyExtention.InVailCollider(fadeAnime);
		
		}));
	}

	/// <summary>
	/// フェードアウトスタート
	/// </summary>
	public void StartFadeEffect(UISprite _sprite, float _time = 1f){
		// The object is activated first so the fade can run on it. Its colliders are disabled only
		// in the completion callback, so the sprite keeps blocking input until it is fully
		// transparent.
		if (!_sprite.gameObject.activeSelf) {
			_sprite.gameObject.SetActive(true);
		}

		//アルファを0にするフェードアニメ
		StartCoroutine (MyEffect.AlphaFade (_sprite, _time, 0, () => {
			if(_sprite.GetComponent<Collider>() != null) _sprite.GetComponent<Collider>().enabled = false;
			if(_sprite.GetComponent<Collider2D>() != null) _sprite.GetComponent<Collider2D>().enabled = false;
		}));
	}

	/// <summary>
	/// フェードインスタート
	/// </summary>
	public void EndFadeEffect(UISprite _sprite, float _time = 1f){
		if (!_sprite.gameObject.activeSelf) {
			_sprite.gameObject.SetActive(true);
		}

		// Colliders are enabled before the fade starts, so input is blocked at once, while the
		// sprite is still transparent.
		if(_sprite.GetComponent<Collider>() != null) _sprite.GetComponent<Collider>().enabled = true;
		if(_sprite.GetComponent<Collider2D>() != null) _sprite.GetComponent<Collider2D>().enabled = true;

		//アルファを255にするフェードアニメ
		StartCoroutine (MyEffect.AlphaFade (_sprite, _time, 255f, null));
	}

	#endregion

	/// <summary>
	/// クリア時に表示されるボタンを消して、セーブする
	/// </summary>
	public void DisableClearBtn(){
		MyExtention.SetActive(clearBtns,false);
		stageManager.Save();
	}

	/// <summary>
	/// ゲーム画面に現在のステージ数表示する
	/// </summary>
	private void SetStageNo() {
		// Both sprites use "m_" plus the stage number, so stage 12 becomes "m_12".
		menuStageNo.spriteName = "m_" + nowStage;
		jointStageNo.spriteName = "m_" + nowStage;
	}

	/// <summary>
	/// 地図画面を表すモーダルウィンドウの表示
	/// </summary>
	public void ShowMap() {
		AdManager.Instance.NendIconsHide ();
		MyExtention.SetActive (map, true);
		// The defence collider blocks gameplay taps while the map is open; HideMap turns it off
		// again.
		MyExtention.VailCollider (btnManager.defenceCollier);
		if (addifficulty == "God") {
			mapCloseBtn[0].SetActive(true);
		} else if (addifficulty == "Devil") {
			mapCloseBtn[1].SetActive(true);
		}
	}


	public void HideMap() {
		// Reverses ShowMap step for step: icon ads back, map hidden, defence collider off, close
		// button hidden.
		AdManager.Instance.NendIconsShow ();
		MyExtention.SetActive (map, false);
		MyExtention.InVailCollider (btnManager.defenceCollier);
		if (addifficulty == "God") {
			mapCloseBtn[0].SetActive(false);
		} else if (addifficulty == "Devil") {
			mapCloseBtn[1].SetActive(false);
		}
	}

	public void MapMarkSetter(int _no) {

		// From stage 13 upward the map button is made invalid and the marks are left alone. Below
		// 13, every active mark is hidden and only mapMark[_no] is shown, so mapMark must hold
		// more than _no entries.
		if (_no >= 13) {
			MyExtention.Invaild (mapShowBtn);

		} else {
			MyExtention.Vaild (mapShowBtn);

			for(int i = 0; i < mapMark.Length; i++){
				if(MyExtention.ActiveSelf(mapMark[i])){
					mapMark[i].SetActive(false);
				}
			}

			mapMark[_no].SetActive(true);
		}
	}

	#region ゲーム開始時の紹介用UIの表示

	// ゲーム開始時の紹介用UIのフェードアニメ
	public IEnumerator FadeInAnnounsUI(){
		// Defence is raised before the panel appears. Only the UI defence collider is dropped, 0.8
		// s later, once the 0.6 s fades are done.
		btnManager.EnableDefence ();

		if (!MyExtention.ActiveSelf(announs)) {
			MyExtention.SetActive(announs,true);
		}
		MyExtention.InVisible (announsText);

		for (int i = 0; i < announsUI.Length; i++) {
			MyExtention.InVisible(announsUI[i]);
		}

		// The first element fades only to 150, so it stays partly see-through behind the others.
		StartCoroutine (MyEffect.AlphaFade (announsUI[0], 0.6f, 150f, null));
		StartCoroutine (MyEffect.AlphaFade (announsUI[1], 0.6f, 255f, null));
		StartCoroutine (MyEffect.AlphaFade (announsText, 0.6f, 255, null));
		yield return new WaitForSeconds (0.8f);
		MyExtention.InVailCollider (btnManager.uIDefenceCollider);

	}

	/// <summary>
	/// ゲーム開始時の紹介用UIを閉じる
	/// </summary>
	public IEnumerator CloseAnnouns(){
		btnManager.DisableDefece ();
		for (int i = 0; i < announsUI.Length; i++) {
			// This callback runs once per element, so the panel is hidden and the icon ads shown
			// several times.
			StartCoroutine(MyEffect.AlphaFade(announsUI[i], 0.3f, 0, () => {
				MyExtention.SetActive(announs, false);
				AdManager.Instance.NendIconsShow ();
			}));
		}
		// Only the 0.6 s text fade is awaited; the 0.3 s element fades have already finished when
		// the panel is hidden.
		yield return StartCoroutine (MyEffect.AlphaFade (announsText, 0.6f, 0, null));
		MyExtention.SetActive (announs, false);

	}
	#endregion

	#region 図鑑
	//for図鑑
	public void EnableUIInput() {
		
		if(!uiInput.activeSelf){
			uiInput.SetActive(true);
		}
	}
	
	public void DisableInput() {
		if(uiInput.activeSelf) {
			uiInput.SetActive(false);
		}
	}
	#endregion

	#region 全タップ入力UIの操作

	public void UIAction(Transform _hit){
		string hitName = _hit.name;

		if (hitName == "BtnHintClose") {
			HintView(false);

		} else if(_hit.name == "MapShowBtn"){
			ShowMap();
		}
	}

	public void UIAction2D(Transform _hit2D){
		string hitName = _hit2D.name;
		// Tests run in order, so the home names win first. In StageSelect, any name containing
		// "St" loads the scene named with each "St" lowered, e.g. "St5" gives "st5". Elsewhere,
		// names starting with "st" load as they are.
		if (hitName == "BtnHome" || hitName == "btn_home") {//ModalWindos内のHomeボタンもしくはクリア時のHomeボタン
			SelectSecene("Title");
			
		} else if (_hit2D.name.Contains ("St") && MyAction.GetSceneName() == "StageSelect") {
			//セレクト時のステージボタン = St
			//ステージボタンがStだけで作られてるので
			
			SelectSecene(_hit2D.name.Replace("St", "st"));
		
		} else if(hitName == "BtnHint"	) {
			HintView(true);
			
		} else if(hitName == "BtnHintClose") {
			HintView(false);
			//残りは指定した場所へのファストトラベル
		} else if (hitName.Substring (0, 2) == "st") {
			//ステージシーン読み込み
			SelectSecene(hitName);
		}
	}

	void EnableMenuBtns(){
		for (int i = 0; i < menuBottomBtns.Length; i++) {
			menuBottomBtns [i].SetActive (true);
		}
	}

	void DisableMenuBtns(){
		for (int i = 0; i < menuBottomBtns.Length; i++) {
			menuBottomBtns [i].SetActive (false);
		}
	}

	public void SetLocationName(){
		int stageNo = btnManager.StateNo;

		//地図のマーク制御
		MapMarkSetter (stageNo);

		// Stages 7, 14 and 16 reuse the location sprites of 6, 13 and 15; MapMarkSetter above
		// still received the unmapped number.
		if (stageNo == 7) { //重複ハルカナル×2
			stageNo = 6;
		} else if (stageNo == 14) { //重複ハルカナル×2
			stageNo = 13;
		} else if(stageNo == 16){ //重複サルジナ城
			stageNo = 15;
		}

		locationName.SetSprite ("room_" + stageNo);
		
	}
	#endregion

	public void ShowJoint() {

		// The element at index 1 of inActivs serves as the joint object.
		GameObject jointObj = 	inActivs [1];

		jointObj.SetActive (true);
	}



	public void Next_Secene() {

		GameObject jointObj = 	inActivs [1];

		// The cover is made opaque black before the repeat check, so a repeated press still shows
		// it but loads nothing.
		MyExtention.SetActive (fadeAnime, true);
		fadeAnime.color = new Color (0, 0, 0, 1f);
			//ボタン連打防止
		if (screenchenge)
			return;
		
		screenchenge = true;

		// The next scene by build index loads only while the joint object is active; screenchenge
		// is set in either case.
		if (jointObj.activeSelf) {
				jointObj.SetActive (false);
			//nowstage等必要な情報を次の動画シーンに受け渡しつつ
			//選定された任意ボタンのステート情報を取得しつつ
			//移動
			Application.LoadLevel(Application.loadedLevel + 1);
		}
	}

	public void Retry_Secene() {
		GameObject jointObj = 	inActivs [1];

		//ジョイントシーン残ってたら消します
		
		MyExtention.SetActive (fadeAnime, true);
		fadeAnime.color = new Color (0, 0, 0, 1f);
		//ボタン連打防止
		if (screenchenge)
			return;
		
		if (jointObj != null && jointObj.activeSelf) {
			jointObj.SetActive (false);
		}
		
		screenchenge = true;
		// Reloads the current scene by its build index.
		Application.LoadLevel(Application.loadedLevel);
		
	}
	
	public void GoToHome() {
		
		SelectSecene ("Title");
	}
	
	public void GoToSelect() {
		
		SelectSecene ("StageSelect");
	}
	
	/* ゲームシーンに関する処理 */
	//フェードを経由してシーン移動
	public void SelectSecene(string SeceneName){
		
		if (screenchenge)
			return;
		
		screenchenge = true;
		
		// With a cover sprite, the load waits for its 0.8 s fade to opaque; without one, the scene
		// loads at once.
		if (fadeAnime != null) {
			StartCoroutine(MyEffect.AlphaFade(fadeAnime, 0.8f, 255, () =>
			                                  {
				Application.LoadLevel(SeceneName);
			}));
			
		} else if(fadeAnime == null){
			//つけた
			Application.LoadLevel(SeceneName);
		}
	}

	public bool isViewHint { get; private set; }

	public void ShowHint(){
		HintView (true);
	}

	public void HideHint(){
		HintView (false);
	}

	/// <summary>
	/// ヘルプ画面のModalウィンドウを生成／削除
	/// </summary>
	/// <param name="IconView">If set to <c>true</c> icon view.</param>
	void HintView(bool IconView) {

		// Showing raises the UI defence collider, disables the menu close collider and hides the
		// bottom buttons. Hiding undoes each of these, and the close collider returns 0.2 s later
		// through VailMenuBtn.
		if (IconView) {
			if(!hint.activeSelf)hint.SetActive(true);
			AdManager.Instance.BannerShow("レクタングル");
			hintObj.SetVisibilityOn();
			MyExtention.VailCollider( btnManager.uIDefenceCollider);
			MyExtention.InVailCollider(menuCloseBtn);
			DisableMenuBtns();
			isViewHint = IconView;
		} else {
			AdManager.Instance.BannerHide("レクタングル");
			hintObj.SetVisibilityOff();
			MyExtention.InVailCollider (btnManager.uIDefenceCollider);
			Invoke ("VailMenuBtn", 0.2f);
			EnableMenuBtns();
			isViewHint = IconView;
			if(hint.activeSelf)hint.SetActive(false);
		}
	}

	void VailMenuBtn() {
		MyExtention.VailCollider(menuCloseBtn);
	}

	#region 不具合制報告メール
	public void SetReport() {
		OnReport ();
	}

	public void OnReport() {
		string mailAddress = "support@mail.example";
		//タイトルの名前を取得
		string gameName = PublicMethod.StringBuild("脱出バケモノ","：不具合報告");
		// The subject is URL-escaped before the version suffix is added, and the result becomes a
		// mailto link opened by the platform.
		gameName = PublicMethod.StringBuild (PublicMethod.MyEscapeURL (gameName), "ver", "103");
		string bodyString = PublicMethod.StringBuild ("mailto:", mailAddress, "?subject=", gameName);
		Application.OpenURL(bodyString);
	}

	#endregion
	#region レビュー
	
	public void OnReview() {
		// The "Fin" flag is saved before the URL stored under "reviewurl" is opened.
		PlayerPrefs.SetString("ReviewFin", "Fin");
		string rUrl = PlayerPrefs.GetString ("reviewurl");
		Application.OpenURL(rUrl);
	}
	#endregion
}
