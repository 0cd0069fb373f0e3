/*
 * Routes taps on named scene objects to actions: item use and pickup, the menu, background gimmick
 * close-ups, item close-ups and moves between rooms. The current room number is held in stateNo,
 * mirrored in stageState and in Session key "部屋番号". StageMove keeps the shown room at a fixed
 * centre slot by swapping positions among the eighteen BG objects. Close-ups move a child of
 * "Gimmic" or "GimmicItem" next to BG0's recorded position and later restore the child's recorded
 * position; a small name stack lets nested gimmick close-ups step back one level at a time.
 * BtnSetter then shows the arrow and return buttons that the room tables allow, and the coroutine
 * Start must finish before any of this works.
 */
using System.Collections;
using UnityEngine;

public class BtnManager : Singleton<BtnManager>
{
	// 会話管理
	private SerifManager serifManager;
	// UI管理
	private UIManager uiManager;
	// アイテムマネージャー
	private ItemManager itemManager;
	// ゲームマネージャー
	private GameManager gameManager;
	/// <summary>
	/// 現所在ステージ番号
	/// </summary>
	public int nowStage;
	/// <summary>
	/// 画面上に現れる矢印と戻るボタン
	/// </summary>
	public UISprite[] btn;
	/// <summary>
	/// メニューの「閉じる」ボタン
	/// </summary>
	public GameObject menu;
	/// <summary>
	/// Its Collider is enabled exactly while the menu is shown; MenuDisp sets both together.
	/// </summary>
	public GameObject menuCollider;
	/// <summary>
	/// Its Collider is switched off whenever an item close-up closes.
	/// </summary>
	public GameObject wordsCollider;
	/// <summary>
	/// Disabled and re-enabled together with the other UI buttons by InVailUIBtns and VailUIBtns.
	/// </summary>
	public tk2dSprite btnMenu;
	/// <summary>
	/// ギミック背景群
	/// </summary>
	public bool gimmicUpFlg;
	/// <summary>
	/// Name of the gimmick child currently moved into view, or empty when none; a non-empty value
	/// makes the next open close the old one first.
	/// </summary>
	public string gimmicUpName;
	private int gimmicChildNum;
	/// <summary>
	/// Direct children of "Gimmic", filled by FindGimmic; the matching gimmicChildPos entry holds
	/// each child's world position so a close can put it back.
	/// </summary>
	private GameObject[] gimmicChild;
	private GameObject gimmic;
	private GameObject gimmicNowChoice;
	private Vector3[] gimmicChildPos;
	/// <summary>
	/// ギミック背景アイテム群
	/// </summary>
	public bool gimmicItemUpFlg;
	/// <summary>
	/// Name of the open item close-up after ReName, without the "Item_" prefix, or empty when none.
	/// </summary>
	public string gimmicItemUpName;
	private int gimmicItemChildNum;
	/// <summary>
	/// Direct children of "GimmicItem", indexed in step with gimmicItemChildPos.
	/// </summary>
	private GameObject[] gimmicItemChild;
	private GameObject gimmicItem;
	private GameObject gimmicItemNowChoice;
	private Vector3[] gimmicItemChildPos;

	/////////////////部屋遷移/////////////

	/// <summary>
	/// stageset
	/// </summary>
	public GameObject[] stageSet;
	/// <summary>
	/// stageset座標
	/// </summary>
	public Vector3[] stagePos;

	/// <summary>
	/// 状態番号
	/// 裏面へ行っていたら右か左か
	/// proomに戻ったか
	/// </summary>
	private int stageState;
	/// <summary>
	/// Room now shown; it indexes stageSet and is matched against the three arrow tables below.
	/// </summary>
	private int stateNo;
	/// <summary>
	/// Room left by the last OptionalRroomToMove; ArrowMove uses a local variable of the same name
	/// instead.
	/// </summary>
	private int prevStageState;
	/// <summary>
	/// World position of BG0 at start-up; StageMove writes it as the local position of the room
	/// being entered.
	/// </summary>
	private Vector3 tempCenterPos;
	/// <summary>
	/// Rooms that show the left arrow; each table is scanned linearly against stateNo, so room 5,
	/// for example, shows only the return button.
	/// </summary>
	private int[] enabelLeftArrowRoom = { 1, 4, 6, 7, 10, 15, 16, 17 };
	private int[] enabelRightArrowRoom = { 1, 3, 6, 7, 9, 14, 15, 16 };
	private int[] enabelReturnArrowRoom = new int[] { 0, 1, 2, 5, 6, 8, 9, 10, 11, 12 };

	public UISprite wordsClose;
	public UISprite wordsAdbance;
	private string beforeScene;
    public tk2dSprite defenceCollier;
    public UISprite uIDefenceCollider;
	bool failGetStageNo;

    /// <summary>
	///  Upした中でまたUpしたときに前のUpに戻るため、Up中のギミック名を保管
	/// </summary>
	string[] registerGimmicUpName = new string[4];
	/// <summary>
	/// Depth of nested gimmick close-ups, raised by each GimmicAction and lowered by each
	/// GimmicClose.
	/// </summary>
	public int gimmicUpCount = 0;
    /// <summary>
    /// Percent chance, 0 to 100, of an interstitial when the menu closes.
    /// </summary>
    private int adShowRate;
	public int StageState
	{
		get {
			return stageState;
		}
	}
    public int StateNo
	{
		get {
			return stateNo;
		}
	}
    void Awake()
    {
        // With no stored value the rate is 0, and ShowInterstitialAd then never shows anything.
        adShowRate = PlayerPrefs.GetInt("show_interstitial_rate_menu", 0);
    }
	// Use this for initialization
	IEnumerator Start() {
		// Parses everything after the first two characters of the scene name, so a scene named
		// "ab12" gives 12; a non-numeric rest makes int.Parse throw.
		nowStage = int.Parse (Application.loadedLevelName.Substring (2));
		// Manager references are set only here, so BtnAction and the other handlers depend on
		// Start having run.
		serifManager = Singleton<SerifManager>.Instance;
		itemManager = Singleton<ItemManager>.Instance;
		uiManager = Singleton<UIManager>.Instance;
		gameManager = Singleton<GameManager>.Instance;
		// ギミックUpオブジェクトセット
		yield return StartCoroutine ("FindGimmic");
		// 各ボタン非表示化
		for (int i = 0; i < btn.Length; i++) {
			// Left and right arrows are left as they are; EnableMoveArrowBtn decides them per
			// room.
			if (i == (int)btnIndex.Left || i == (int)btnIndex.Right) {
				continue;
			}
			btn [i].SetActive ( false );
		}
		wordsClose.SetActive (false); //WordsClose非表示

		wordsAdbance.SetActive (false); //WordsAbdance非表示
	}

	private IEnumerator FindGimmic(){
		// Defers every lookup by one frame.
		yield return null;
		gimmic = GameObject.Find ("Gimmic");
		gimmicItem = GameObject.Find ("GimmicItem");


		// ☆☆ 部屋遷移 ☆☆
		stageSet = new GameObject[18];
		stagePos = new Vector3[18];
		stageState = 0;
		for( int i = 0 ; i < stageSet.Length ; i++ ){
			// Each of BG0 to BG17 must be found, since the next line reads its transform.
			stageSet [i] = GameObject.Find ("BG"+ i);
			stagePos [i] = stageSet [i].transform.localPosition;
		}
		// Room 0 is where play starts, so BG0's position defines the centre slot.
		tempCenterPos = stageSet [0].transform.position;
		// The stored room number is reset to 0 on every scene load.
		Session.SetInt ("部屋番号", 0);


		// ☆☆ Gimmic ☆☆
		gimmicUpName = string.Empty;
		// ギミックアイテム用GameObject取得
		gimmicChildNum = gimmic.transform.childCount;
		gimmicChild = new GameObject[gimmicChildNum];
		gimmicChildPos = new Vector3[gimmicChildNum];

		// Only direct children are taken, each with its world position at this moment.
		for (int i = 0; i < gimmicChildNum; i++) {
			Transform child = gimmic.transform.GetChild (i);
			gimmicChild [i] = child.gameObject;
			gimmicChildPos [i] = gimmicChild [i].transform.position;
		}


		// ☆☆ Item ☆☆
		gimmicItemUpName = string.Empty;
		// ギミックアイテム用GameObject取得
		gimmicItemChildNum = gimmicItem.transform.childCount;
		gimmicItemChild = new GameObject[gimmicItemChildNum];
		gimmicItemChildPos = new Vector3[gimmicItemChildNum];
		for (int i = 0; i < gimmicItemChildNum; i++) {
			Transform child = gimmicItem.transform.GetChild (i);
			gimmicItemChild [i] = child.gameObject;
			gimmicItemChildPos [i] = gimmicItemChild [i].transform.position;
		}
		yield return new WaitForSeconds (.1f);
		// The menu is hidden only after the short wait.
		menu.SetActive (false);
	}

	/// <param name="_hit">ブツかっタ</param>
	public void BtnAction( Transform _hit ){

		// ☆☆アイテムボックス
		string _name = _hit.name;
		// Exactly "UseItem" plus one character, so slot digits 0 to 9; "UseItem3" calls
		// UseItem(3).
		if (_name.Length == 8 && _name.Substring (0, 7) == "UseItem") {
			itemManager.UseItem (int.Parse (_name.Substring (7)));
		}

		// ☆☆ メニュー ☆☆
		else if (_name.Length == 7 && _name == "BtnMenu") {
			MenuDisp (true);
		}

		// ☆☆ ギミック ☆☆
		else if (_name.Length >= 7 && _name.Substring (0, 6) == "Gimmic") { // ギミック名取り出し
			// Skips "Gimmic" and one separator character; "Gimmic_door" yields "door", and a
			// seven-character name yields an empty string.
			GimmicAction (_name.Substring (7), GameTextData.SoundSwitch.ON);
		} 

		// ☆☆ 裏庭への移動イベント ☆☆
		else if(_hit.name.Contains("StepUp")){
			StepUp(_hit);
		}

		else if (_hit.name == "GoToBackyardLeftSide") {
			GoToBackYardLeftSide ();
		}

		else if (_hit.name == "GoToBackyardRightSide") {
			GoToBackYardRightSide ();
		}

		else if (_hit.name == "GoToKitchen") {
			GoToKitchen ();
		}

		else if (_hit.name == "GoToLibrary") {
			GoToLibrary ();
		}

		else if (_hit.name == "GoToChildRoom") {
			GoToChildRoom ();
		}

		else if (_hit.name == "GoToMasterRoom") {
			GoToMasterRoom ();
		}

		else if (_hit.name == "GoToBedRoom") {
			GoToBedRoom ();
		}

		else if (_hit.name == "GoToLabo") {
			GoToAnderLabo();
		}
		else if (_hit.name == "GoToPrison") {
			GoToPrison ();
		}
		else if (_hit.name == "GoToPrisonFloor") {
			GoToPrisonFloor();
		}



		// ☆☆ アイテム取得 ☆☆
		if (_name.Length == 5 ||_name.Length == 6 )
			if ( _name.Substring (0, 4) == "Item") {
				itemManager.ItemGet (int.Parse(_name.Substring (4)), GameTextData.SoundSwitch.ON, ItemManager.ScreenUp.On);
			}
	}


	/// <param name="_hit">ブツかっタったら渡す</param>
	public void BtnAction2D( Transform _hit ){
		string _name = _hit.name;

		// ☆☆ ←矢印 ☆☆
		if (_name.Length == 7 && _name == "BtnLeft") {
			ArrowMove ("Left");
		}
		// ☆☆ →矢印 ☆☆
		else if (_name.Length == 8 && _name == "BtnRight") {
			ArrowMove ("Right");
		}
		// ☆☆ 戻るボタン ☆☆
		else if (_name.Length == 9 && _name == "BtnReturn") {
			ReternToPlace ();
		}


		// ☆☆ 閉じる ギミック ☆☆
		else if (_name.Length == 8 && _name == "BtnClose") {
			GimmicClose ();
		}

		// ☆☆ 閉じるアイテム ☆☆
		else if (_name.Length == 9 && _name == "BtnClose2") {
			GimmicItemClose ();
		}

		// ☆☆ WordsCloseボタン ☆☆
		else if (_name.Length == 10 && _name == "WordsClose") {
			// Closes the dialogue first so BtnSetter can then restore the room's buttons.
			serifManager.DisableSerif ();
			BtnSetter ();
		}

		// ☆☆メニュー閉じるボタン ☆☆
		else if (_name == "MenuClose") {
			MenuDisp (false);
		}
	}


	void StepUp( Transform _hit ){
		// Both checks run; a name containing "Left" and "Right" would move to room 9 and then to
		// room 10.
		if ( _hit.name.Contains ("Left")) {
			OptionalRroomToMove (stateNo, 9, GameTextData.SoundSwitch.ON);
		}

		if (_hit.name.Contains ("Right")) {
			OptionalRroomToMove (stateNo, 10, GameTextData.SoundSwitch.ON);
		}
	}


	/// <summary>
	/// Each GoTo handler jumps straight from the current room to one fixed room number.
	/// </summary>
	void GoToBackYardLeftSide(){
		OptionalRroomToMove ( stateNo, 6, GameTextData.SoundSwitch.ON );
	}


	void GoToBackYardRightSide(){
		OptionalRroomToMove ( stateNo, 7, GameTextData.SoundSwitch.ON);
	}


	void GoToChildRoom(){
		OptionalRroomToMove ( stateNo, 8, GameTextData.SoundSwitch.ON );
	}

	void GoToMasterRoom(){
		OptionalRroomToMove ( stateNo, 11, GameTextData.SoundSwitch.ON);
	}

	void GoToBedRoom(){
		OptionalRroomToMove ( stateNo, 12, GameTextData.SoundSwitch.ON );
	}

	void GoToLibrary(){
		OptionalRroomToMove ( stateNo, 5, GameTextData.SoundSwitch.ON);
	}

	void GoToKitchen(){
		OptionalRroomToMove ( stateNo, 2, GameTextData.SoundSwitch.ON );
	}

	void GoToAnderLabo(){
		OptionalRroomToMove ( stateNo, 16, GameTextData.SoundSwitch.ON);
	}

	void GoToPrison(){
		OptionalRroomToMove ( stateNo, 13, GameTextData.SoundSwitch.ON);
	}
	void GoToPrisonFloor(){
		OptionalRroomToMove ( stateNo, 14, GameTextData.SoundSwitch.ON);
	}


	/// <summary>
	/// 部屋の移動
	/// </summary>
	/// <param name="_vectol">Left:左へ移動 Right: 右へ移動.</param>
	public void ArrowMove( string _vectol ){
		// The room the move starts from is read from Session rather than from stateNo.
		int prevStageState = Session.GetInt ("部屋番号", 0); // 遷移を始めた部屋番号

		// ☆ @Right
		if (_vectol == "Right") {
			// The raw neighbour is the number plus one and may then be remapped; from room 1,
			// Right gives 2, which becomes 4.
			stateNo = prevStageState + 1;
			ControlStateNo (_vectol);
			BtnSetter ();
		}

		// ☆ @Left
		else if (_vectol == "Left") {
			stateNo = prevStageState - 1;
			ControlStateNo (_vectol);
			BtnSetter ();
		}

		// Session holds the new room; stageState mirrors it and is the target index used by
		// StageMove.
		Session.SetInt ("部屋番号", stateNo);
		stageState = Session.GetInt ("部屋番号", 0);

		// 部屋の移動
		StageMove (prevStageState);
		uiManager.SetLocationName ();
		BtnSetter ();
	}


	/// <summary>
	/// Remaps the raw plus or minus one result so the arrows form loops. Left: 1 to 0 becomes 3, 4
	/// to 3 becomes 1, and 6 to 5 becomes 7. Right: 1 to 2 becomes 4, 3 to 4 becomes 1, and 7 to 8
	/// becomes 6. Rooms 1, 3 and 4 therefore link to each other, and rooms 6 and 7 lead to each
	/// other in both directions.
	/// </summary>
	void ControlStateNo( string _vectol ){

		if (_vectol == "Left") {
			if (stateNo == 0) {
				stateNo = 3; // 0から3へ移動
			} else if ( stateNo == 3 ){
				stateNo = 1; // 3から1へ移動 変更注意！
			} else if ( stateNo == 5) { // 5から7へ移動
				stateNo = 7; // 変更注意！
			}
		}

		if (_vectol == "Right") {
			if (stateNo == 2) {
				stateNo = 4; // 2から4へ移動
			} else if ( stateNo == 4 ){
				stateNo = 1; // 4から1へ移動 変更注意！
			} else if ( stateNo == 8) { // 8から6へ移動
				stateNo = 6; // 変更注意！
			}
		}
	}


	/// <summary>
	/// 移動先から戻れるベきプールムへ戻る 戻るボタンを非表示化
	/// </summary>
	void ReternToPlace(){
		// Each room has one fixed return target, for example 8 to 9 and 9 to 1. Rooms not listed
		// here do not move, but the arrow refresh below still runs.
		if (stateNo == 0) {
			OptionalRroomToMove ( stateNo, 1 ,GameTextData.SoundSwitch.ON);
		}

		else if (stateNo == 1) {
			OptionalRroomToMove ( stateNo, 0 ,GameTextData.SoundSwitch.ON);
		}

		else if (stateNo == 2) {
			OptionalRroomToMove ( stateNo, 3 ,GameTextData.SoundSwitch.ON);
		}


		else if (stateNo == 5) {
			OptionalRroomToMove ( stateNo, 4 ,GameTextData.SoundSwitch.ON);
		}

		else if (stateNo == 6) {
			OptionalRroomToMove ( stateNo, 3 ,GameTextData.SoundSwitch.ON);
		}

		else if (stateNo == 7) {
			OptionalRroomToMove ( stateNo, 3 ,GameTextData.SoundSwitch.ON);
		}

		else if (stateNo == 8) {
			OptionalRroomToMove ( stateNo, 9 ,GameTextData.SoundSwitch.ON);
		}

		else if (stateNo == 9) {
			OptionalRroomToMove ( stateNo, 1 ,GameTextData.SoundSwitch.ON);
		}

		else if (stateNo == 10) {
			OptionalRroomToMove ( stateNo, 1 ,GameTextData.SoundSwitch.ON);
		}

		else if(stateNo == 11){
			OptionalRroomToMove ( stateNo, 10 ,GameTextData.SoundSwitch.ON); 
		}

		else if(stateNo == 12){
			OptionalRroomToMove ( stateNo, 10 ,GameTextData.SoundSwitch.ON); 
		}

		// 拷問部屋から移動する場合
		else if ( stateNo == 13) {
			OptionalRroomToMove (stateNo, 14, GameTextData.SoundSwitch.ON);
		}

		else if ( stateNo == 17) { // Room17からLaboへ直接移動する場合の処理
			OptionalRroomToMove (stateNo, 16, GameTextData.SoundSwitch.ON);
		}

		// Only refreshes the left and right arrows, and only when no close-up is open.
		DisableReturnBtn ();
	}


	/// <summary>
	/// 戻る矢印を非表示化
	/// </summary>
	void DisableReturnBtn(){
		if (gimmicUpFlg) {
			return;
		}
		if (gimmicItemUpFlg) {
			return;
		}
		EnableMoveArrowBtn ();
	}


	/// <summary>
	/// 指定した部屋へ移動
	/// </summary>
	/// <param name="_preRoomNo">遷移前部屋番号</param>
	/// <param name="_stateNo">移動したい先の部屋番号</param>
	public void OptionalRroomToMove( int _preRoomNo, int _stateNo, GameTextData.SoundSwitch _switch = GameTextData.SoundSwitch.OFF ){

		// Records the origin so StageMove can send that room out of the centre slot.
		prevStageState = _preRoomNo;
		stateNo = _stateNo;

		Session.SetInt ("部屋番号", stateNo);
		stageState = Session.GetInt ("部屋番号", 0);

		// 部屋の移動
		StageMove (prevStageState);

		uiManager.SetLocationName ();
		BtnSetter ();
	}


	/// <summary>
	/// 全ボタンを非表示化
	/// </summary>
	public void DisableBtns(){
		// Hides every entry of btn, arrows and close buttons included, plus wordsClose.
		for (int i = 0; i < btn.Length; i++) {
			if (btn [i].gameObject.activeSelf) {
				btn [i].SetActive (false);
			}
		}
		if (wordsClose.ActiveSelf ()) {
			wordsClose.SetActive (false);
		}
	}


	/// <summary>
	/// 部屋移動矢印ボタンを非表示化
	/// </summary>
	public void HideArrowBtns(){
		// Hides btn entries 0 through btnIndex.Right inclusive.
		for (int i = 0; i <= (int)btnIndex.Right; i++) {
			btn [i].gameObject.SetActive (false);
		}
	}


	/// <summary>
	/// ボタンSet ギミックUp アイテムギミックUp どれでもCallする
	/// </summary>
	public void BtnSetter(){

		// Once the true-ending event is done, buttons are no longer restored.
		if (gameManager.IsEndTrueEvent) {
			return;
		}

		// UP状態を読んだらReturnBtnを有効化
		if (gimmicUpFlg == false && gimmicItemUpFlg == false)
			EnableReturnBtn ();


		if (gimmicUpFlg == false && gimmicItemUpFlg == false)
			EnableMoveArrowBtn ();
	}


	/// <summary>
	/// 戻るボタン表示操作
	/// </summary>
	void EnableReturnBtn(){
		// Changes visibility only when it differs from what the room table wants, so repeated
		// calls are harmless.
		if (IsRoomEnableReturnArrow () && !btn [(int)btnIndex.Return].ActiveSelf ()) {
			btn [(int)btnIndex.Return].SetActive (true); // 戻るボタン表示
			return;
		}

		if ( !IsRoomEnableReturnArrow () && btn [(int)btnIndex.Return].ActiveSelf ()) {
			btn [(int)btnIndex.Return].SetActive (false); // 戻るボタン非表示
		}
	}


	/// <summary>
	/// ←→の矢印表示操作
	/// </summary>
	void EnableMoveArrowBtn(){

		// Same pattern as the return button; room 4, for example, turns the left arrow on and the
		// right arrow off.
		if (btn [(int)btnIndex.Left].ActiveSelf () == false && IsRoomEnableLeftArrow ()) {
			btn [(int)btnIndex.Left].SetActive (true); // The left arrow is activated
		} else if (btn [(int)btnIndex.Left].ActiveSelf () && !IsRoomEnableLeftArrow ()) {
			btn [(int)btnIndex.Left].SetActive (false); // The left arrow is deactive.
		}

		if (btn [(int)btnIndex.Right].ActiveSelf () == false && IsRoomEnableRightArrow ()) {
			btn [(int)btnIndex.Right].SetActive (true); // The right arrow is activated
		} else if (btn [(int)btnIndex.Right].ActiveSelf () && !IsRoomEnableRightArrow ()) {
			btn [(int)btnIndex.Right].SetActive (false); // The right arrow is deactive.
		}
	}


	/// <summary>
	/// 該当部屋番号が←の矢印を有効できる部屋か
	/// </summary>
	/// <returns><c>true</c>, if room enable left arrow was ised, <c>false</c> otherwise.</returns>
	bool IsRoomEnableLeftArrow(){

		// Linear scan; stateNo 10 matches and returns true.
		for (int i = 0; i < enabelLeftArrowRoom.Length; i++) {
			if (stateNo == enabelLeftArrowRoom [i]) {
				return true;
			}
		}
		return false;
	}


	/// <summary>
	/// 該当部屋番号が→の矢印を有効できる部屋か
	/// </summary>
	/// <returns><c>true</c>, if room enable right arrow was ised, <c>false</c> otherwise.</returns>
	bool IsRoomEnableRightArrow(){

		for (int i = 0; i < enabelRightArrowRoom.Length; i++) {
			if (stateNo == enabelRightArrowRoom [i]) {
				return true;
			}
		}
		return false;
	}


	/// <summary>
	/// 該当部屋で戻るボタンを有効できるか
	/// </summary>
	/// <returns><c>true</c>, if room enable return arrow was ised, <c>false</c> otherwise.</returns>
	bool IsRoomEnableReturnArrow(){

		for (int i = 0; i < enabelReturnArrowRoom.Length; i++) {
			if (stateNo == enabelReturnArrowRoom [i]) {
				return true;
			}
		}
		return false;
	}


	/// <summary>
	/// Rooms 3, 7 and 9 force both arrows on, while the return button is shown only when no
	/// close-up is open.
	/// </summary>
	void EnableArrowAndReturnBtn(){
		if (stateNo == 3 || stateNo == 7 || stateNo == 9) {
			if (btn [(int)btnIndex.Return].ActiveSelf () == false && gimmicUpFlg == false && gimmicItemUpFlg == false) {
				btn [(int)btnIndex.Return].SetActive (true); // 戻るボタン表示
			}

			if (btn [(int)btnIndex.Left].gameObject.activeSelf == false) {
				btn [(int)btnIndex.Left].SetActive (true); // 左の矢印表示
			}

			if (btn [(int)btnIndex.Right].gameObject.activeSelf == false) {
				btn [(int)btnIndex.Right].SetActive (true); // 右の矢印表示
			}
		}
	}


	/// <summary>
	/// 位置を座標に記録
	/// </summary>
	void StageMove( int _prevstage ){

		// Swap: the room being left takes the target's current slot, then the target takes the
		// centre. Going from 0 to 1, BG0 moves to BG1's old spot and BG1 moves to the centre.
		stageSet [_prevstage].transform.localPosition = stageSet [stageState].transform.localPosition;
		stageSet [stageState].transform.localPosition = tempCenterPos;
	}


	/// <summary>
	/// _gimmicNameによって背景ギミック紹介
	/// </summary>
	/// <param name="_gimmicName">背景ギミック詳細に呼び出す名前</param>
	public void GimmicAction( string _gimmicName,GameTextData.SoundSwitch _switch = GameTextData.SoundSwitch.OFF){
		// Defence colliders block taps until DisableDefece runs 0.15 seconds later through Invoke,
		// which calls it by name.
		EnableDefence();
		AdManager.Instance.BannerHide ("下段バナー");
		AdManager.Instance.BannerShow ("下段Up中バナー");
		if (!gimmic.activeSelf) {
			gimmic.SetActive (true);
		}
		// A gimmick already open is put back through GimmicClose2, which leaves the count and the
		// stack untouched.
		if (gimmicUpName != string.Empty) {
			GimmicClose2 ();
		}
		if (gimmicItemUpName != string.Empty) {
			GimmicItemClose ();
		}
		gimmicUpFlg = true;
		gameManager.GimmicUpSerifs (_gimmicName);
		// Pushes the name so a later GimmicClose can reopen this one after a nested close-up.
		RegisterGimmicUp (_gimmicName);
		DisableBtns ();
		serifManager.HideChara();

		// The close button appears only when no conversation is running.
		if (!serifManager.IsConverSation) {
			btn [(int)btnIndex.Close].SetActive (true);
		}

		for (int i = 0; i < gimmicChild.Length; i++) {
			if (_gimmicName == gimmicChild [i].name) {
				gimmicUpName = _gimmicName;
				gimmicNowChoice = gimmicChild [i];
				// Places the child 3.2 right and 4.8 up from BG0's recorded local position,
				// keeping its own z; if no child matches, nothing moves.
				gimmicChild [i].transform.position = new Vector3 (stagePos [0].x + 3.2f, stagePos [0].y + 4.8f, gimmicChild [i].transform.position.z);
				break;
			}
		}
		serifManager.ShowTextWindow ();
		Invoke ("DisableDefece", 0.15f);
	}


	/// <summary>
	/// _gimmicNameによる背景ギミック状態逆戻り
	/// </summary>
	void RegisterGimmicUp( string _name ){
		// First open gives count 1 and slot 1, second gives slot 2, third gives slot 3; a fourth
		// raises the count without storing.
		gimmicUpCount++;
		if (gimmicUpCount >= 4) {
			return;
		}
		registerGimmicUpName [gimmicUpCount] = _name;
	}




	/// <summary>
	/// Banners are swapped back even when no gimmick is open. With A then B open (count 2), a close
	/// lowers the count to 1 and reopens A. A second close lowers it to 0 and closes fully.
	/// </summary>
	public void GimmicClose( bool _sound = false ){
		AdManager.Instance.BannerShow ("下段バナー");
		AdManager.Instance.BannerHide ("下段Up中バナー");
		if (gimmicUpFlg == false) {
			return;
		}
		btn [(int)btnIndex.Close].SetActive (false);

		gimmicUpCount--;
		if (gimmicUpCount >= 1 && registerGimmicUpName [gimmicUpCount] != string.Empty) {
			GimmicAction2 (registerGimmicUpName [gimmicUpCount]);
			ReturnGimmicActionName (registerGimmicUpName [gimmicUpCount]);
		}
		

		else {
			gimmicUpFlg = false;
			BtnSetter ();
			gameManager.CloseFloorShelfDoors ();
			serifManager.DisableUpSerif ();
			for (int i = 0; i < gimmicChild.Length; i++) {
				// gimmicNowChoice must have been set by an open that matched a child.
				if (gimmicNowChoice.name == gimmicChild [i].name) {
					gimmicUpName = string.Empty;
					gimmicNowChoice = null;
					gimmicChild [i].transform.position = gimmicChildPos [i];
					break;
				}
			}
		}
	}

	void ReturnGimmicActionName( string _name ){
		gameManager.GimmicUpSerifs (_name);
	}

	/// <summary>
	/// Reopens a gimmick without changing banners, the stack or the dialogue; GimmicClose calls it
	/// to step back a level.
	/// </summary>
	public void GimmicAction2( string _gimmicName ){
		print ("GimmicAction ======== " + _gimmicName );
		EnableDefence ();
		// すでに出ていたら戻しておく
		if (gimmicUpName != string.Empty) {
			GimmicClose2 ();
		}
		if (gimmicItemUpName != string.Empty) {
			GimmicItemClose ();
		}
		gimmicUpFlg = true;
		DisableBtns ();

		if (!serifManager.IsConverSation) {
			btn [(int)btnIndex.Close].SetActive (true);
		}

		for (int i = 0; i < gimmicChild.Length; i++) {
			if (_gimmicName == gimmicChild [i].name) {
				gimmicUpName = _gimmicName;
				gimmicNowChoice = gimmicChild [i];
				gimmicChild [i].transform.position = new Vector3 (stagePos [0].x + 3.2f, stagePos [0].y + 4.8f, gimmicChild [i].transform.position.z);
				break;
			}
		}
		Invoke ("DisableDefece", 0.15f);
	}


	/// <summary>
	/// Closes the current gimmick without touching gimmicUpCount, the stack, banners or dialogue.
	/// </summary>
	public void GimmicClose2(){
		if (gimmicUpFlg == false) {
			return;
		}
		btn [(int)btnIndex.Close].SetActive (false);
		gimmicUpFlg = false;
		BtnSetter ();
		for (int i = 0; i < gimmicChild.Length; i++) {
			if (gimmicNowChoice.name == gimmicChild [i].name) {
				gimmicUpName = string.Empty;
				gimmicNowChoice = null;
				gimmicChild [i].transform.position = gimmicChildPos [i];
				break;
			}
		}
	}

	public string ReName( string _name ){
		// Names containing these substrings collapse to one base name, so "st6_meat_2" gives
		// "st6_meat"; other names pass through unchanged.
		if (_name.Contains ("st6_meat")) {
			return "st6_meat";
		} else if (_name.Contains ("st12_bottle")) {
			return "st12_bottle";
		} else
			return _name;
	}

	public void GimmicItemAction( string _gimmicItemName,GameTextData.SoundSwitch _switch = GameTextData.SoundSwitch.OFF ){
		EnableDefence ();
		string _name = ReName ( _gimmicItemName );

		AdManager.Instance.BannerHide ("下段バナー");
		AdManager.Instance.BannerShow ("下段Up中バナー");
		serifManager.HideChara();
		if (gimmicItemUpName != string.Empty) {
			GimmicItemClose ();
		}
		DisableBtns ();
		btn [4].SetActive (true); // ギミックUP用戻るボタン表示
		gimmicItemUpFlg = true;
		// ギミックアイテム用GameObject取得
		for (int i = 0; i < gimmicItemChild.Length; i++) {
			// Item close-up children must be named "Item_" followed by the renamed item name.
			if (("Item_" + _name) == gimmicItemChild [i].name) {
				gimmicItemUpName = _name;
				gimmicItemNowChoice = gimmicItemChild [i];
				gimmicItemChild [i].transform.position = new Vector3 (stagePos [0].x + 3.2f, stagePos [0].y + 4.8f, gimmicItemChild [i].transform.position.z);
				break;
			}
		}
		gameManager.ItemUpSerifs ( _name );
		serifManager.ShowTextWindow ();
		uiManager.DisableInput ();

		// A gimmick close-up underneath is hidden rather than closed, so GimmicItemClose can show
		// it again.
		if (gimmicUpFlg) {
			HideGimmicUp ();
		}
		Invoke ("DisableDefece", 0.2f);
	}

	void HideGimmicUp(){
		gimmic.SetActive (false);
	}

	void HideGimmicUpItem(){
		gimmicItem.SetActive (false);
	}


	public void GimmicItemClose(){

		AdManager.Instance.BannerShow ("下段バナー");
		AdManager.Instance.BannerHide ("下段Up中バナー");

		if (gimmicItemUpName == string.Empty) {
			return;
		}

		// Reports the item before the name is cleared below.
		itemManager.BtnClose2Push (gimmicItemUpName);
		serifManager.DisableUpSerif ();
		gimmicItemUpFlg = false;
		// wordsCollider must carry a Collider component, or GetComponent returns null here.
		if (wordsCollider.GetComponent<Collider>().enabled) {
			wordsCollider.GetComponent<Collider>().enabled = false;
		}
		btn [4].SetActive (false); // ギミックUP用戻るボタン非表示
		BtnSetter ();

		for (int i = 0; i < gimmicItemChild.Length; i++) {
			if (gimmicItemNowChoice.name == gimmicItemChild [i].name) {
				gimmicItemUpName = string.Empty;
				gimmicItemNowChoice = null;
				gimmicItemChild [i].transform.position = gimmicItemChildPos [i];
				break;
			}
		}

		// Back in the gimmick close-up it restores the container, hides the arrows that BtnSetter
		// did not touch, and reloads the text for the top of the stack.
		if (gimmicUpFlg) {
			ShowGimmicUp ();
			HideArrowBtns ();

			if (gimmicUpFlg) {
				gameManager.GimmicUpSerifs (registerGimmicUpName[gimmicUpCount]);
			}
		}
	}

	void ShowGimmicUp(){
		gimmic.SetActive (true);
		if (!btn [(int)btnIndex.Close].gameObject.activeSelf) {
			btn [(int)btnIndex.Close].SetActive (true); // ギミックUP用戻るボタン表示
		}
		if (!serifManager.words.activeSelf) {
			serifManager.words.SetActive (true);
		}
	}

	void ShowGimmicUpItem(){
		gimmicItem.SetActive (true);
	}

	public void CloseMenu(){

		MenuDisp (false);
	}

	/// <summary>
	/// True while the menu is open; MenuDisp sets it on both open and close.
	/// </summary>
	public bool isEnableMenu { get; private set; }
	/// <summary>
	/// インタースティシャルの表示
	/// </summary>
	private void ShowInterstitialAd()
	{
		if (Singleton<AdManager>.Instance == null) {
			return;
		}

		// 表示確率が0なら無効化
		if (adShowRate == 0) {
			return;
		}

		// Random.Range with ints excludes 100, so values run 0 to 99; a rate of 30 shows the ad
		// for 0 to 29, about 30 percent of the time.
		int randomValue = Random.Range (0, 100);
		if (randomValue < adShowRate) {
			Singleton<AdManager>.Instance.NendInterstitialShow ();
		}
	}

	/// <summary>
	/// Opening shows the menu, swaps banners for a rectangle ad, hides buttons and text, and blocks
	/// the map button. Closing reverses this and may show an interstitial. It then restores only
	/// the buttons that fit the open close-up or room, returning early while dialogue is active.
	/// </summary>
	void MenuDisp( bool _disp ){

		menuCollider.GetComponent<Collider>().enabled = _disp;
		menu.SetActive (_disp);

		if (_disp == true) { // OPEN

			isEnableMenu = _disp;

			// ForAdMode
			if (AdManager.IsAd ) {
				Singleton<AdManager>.Instance.RectangleShow (string.Empty);
				Singleton<AdManager>.Instance.NendIconsHide ();
				Singleton<AdManager>.Instance.BannerHide ("下段バナー");
				Singleton<AdManager>.Instance.BannerHide ("下段Up中バナー");
				Singleton<AdManager>.Instance.BannerHide ("上段バナー");
			}

			DisableBtns ();
			serifManager.HideTextWindow ();

            uiManager.MapBtn.InVailCollider();

		} else { // CLOSE

			isEnableMenu = _disp;
			// ForAdMode
			if (AdManager.IsAd ) {
				Singleton<AdManager>.Instance.RectangleHide (string.Empty);
				Singleton<AdManager>.Instance.NendIconsShow ();
				Singleton<AdManager>.Instance.BannerShow ("下段バナー");
				Singleton<AdManager>.Instance.BannerShow ("上段バナー");
                //インタースティシャル表示
                ShowInterstitialAd();



			}

            defenceCollier.InVailCollider();
			serifManager.ShowTextWindow ();

            uiManager.MapBtn.VailCollider();

			// wordsClose appears only when the text window is active and the advance button is
			// not.
			if (serifManager.isActiveTextWindow && !wordsAdbance.ActiveSelf ()) {
				wordsClose.SetActive (true);
			}

			if (gimmicUpFlg) {
				if (serifManager.IsConverSation || serifManager.isActiveTextWindow) {
					return;
				}
				btn [(int)btnIndex.Close].SetActive (true);
			}


			if (gimmicItemUpFlg) {
				if (serifManager.IsConverSation || serifManager.isActiveTextWindow) {
					return;
				}
				if (!btn [4].ActiveSelf ()) {
					btn [4].SetActive (true);
				}
			} else if(serifManager.IsConverSation == false && serifManager.isActiveTextWindow == false && gimmicUpFlg == false && gimmicItemUpFlg == false){
				BtnSetter ();
			}
		}
	}

	/// <summary>
	/// Turns on both the 3D and the 2D blocking colliders; DisableDefece turns both off.
	/// </summary>
	public void EnableDefence(){
		defenceCollier.GetComponent<Collider> ().enabled = true;
        uIDefenceCollider.GetComponent<Collider2D>().enabled = true;
    }

	public void DisableDefece(){
		defenceCollier.GetComponent<Collider> ().enabled = false;
        uIDefenceCollider.GetComponent<Collider2D>().enabled = false;
    }

	/// <summary>
	/// Meant for StartCoroutine; blocks taps for _time seconds.
	/// </summary>
	public IEnumerator ProtectControlTime( float _time ){
		EnableDefence ();
		yield return new WaitForSeconds( _time );
		DisableDefece ();
	}



	/// <summary>
	/// 現在活性しているボタンをすべてInvaild
	/// </summary>
	public void InVaildBtns(){
		// Only buttons active at this moment are affected, so one activated before VaildBtns runs
		// was never invalidated.
		foreach (var b in btn) {
			if (b.ActiveSelf ()) {
				b.Invaild ( );
			}
		}
		if (wordsClose.ActiveSelf ()) {
			wordsClose.Invaild();
		}
		if (wordsAdbance.ActiveSelf ()) {
			wordsAdbance.Invaild();
		}
	}


	public void VaildBtns(){
		foreach (var b in btn) {
			if (b.ActiveSelf ()) {
				b.Vaild ();
			}
		}
		if (wordsClose.ActiveSelf ()) {
			wordsClose.Vaild ();
		}
		if (wordsAdbance.ActiveSelf ()) {
			wordsAdbance.Vaild ();
		}
	}


	/// <summary>
	/// Pairs with VailUIBtns, which undoes each step including the item-box protection.
	/// </summary>
	public void InVailUIBtns(){
		InVaildBtns ();
		itemManager.EnableItemBoxProtect ();
		btnMenu.Invaild ();
	}

	public void VailUIBtns(){
		VaildBtns ();
		itemManager.DisableItemBoxProtect ();
		btnMenu.Vaild ();
	}

} // Class
