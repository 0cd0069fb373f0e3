/*
 * Runs the dialogue window as a single scene instance: it shows and hides the text window, the
 * left and right character portraits, their name plates and face sprites, and lights the speaking
 * side while graying the other. Text and characters arrive through EnableUpSerif or SetCharacter,
 * which route a CharaName to the left or right setup, and those chain SwitchSay, the show methods
 * and the plate changes. preLeftChara and the cached face decide whether and how the left face is
 * drawn. Closing runs through DisableSerif or DisableUpSerif, chosen by isConverSation and
 * isActiveTextWindow, which restore BtnManager buttons according to that manager's flags.
 */
using UnityEngine;
using MyExtensions;
using GameTextData;

public class SerifManager : Singleton<SerifManager>
{

	// ボタンマネージャ
	private BtnManager btnManager;

	// アイテム管理
	private ItemManager itemManager;

	// シリアライズ
	[SerializeField] private GameData		gameData		= null;
	/// <summary>
	/// Root object of the dialogue window; its activeSelf is the open/closed test used by
	/// HideTextWindow, DisableUpSerif and EnableUpSerif.
	/// </summary>
	public	GameObject		words;
	/// <summary>
	/// In namePlate, character and face, index 0 is the left side and index 1 the right; every
	/// method indexes them directly, so each array needs at least two elements.
	/// </summary>
	[SerializeField] private UISprite[]		namePlate		= null;
	[SerializeField] private UISprite[]		character		= null;
	[SerializeField] private UISprite[]		face			= null;
	[SerializeField] private UILabel		wordsText		= null;
	
	// 台詞ウィンドウが表示中か
	public	bool	isActiveTextWindow;


	/// <summary>
	/// GameData参照.
	/// </summary>
	public GameData GameData
	{
		get	{return gameData;	}
	}
	
	// ネームプレート取得
	public UISprite[] NamePlate
	{
		get {return namePlate;}
	}
	
	// キャラクター画像
	public UISprite[] Character
	{
		get {return character;}
	}
	
	// 顔
	public UISprite[] Face
	{
		get {return face;}
		// Callers can swap the whole face array, and later face calls then act on the new sprites.
		set {face = value;}
	}
	
	// テキスト
	public UILabel WordsText
	{
		get {return wordsText;}
	}

	private SerifData serif;				// 喋りデータ
	private bool isConverSation;			// 会話中か？

	/// <summary>
	/// SetLeftCharacter records the left name here, and SetLeftCharaFace draws a face only while it
	/// is Ilness.
	/// </summary>
	private CharaName preLeftChara;			// 左の人物の名前。顔グラ表示で使用する
	private CharaName preRightChara;		// 右の人物の名前

	/// <summary>
	/// SetLeftCharaFace compares against this to skip reassigning the same face sprite.
	/// </summary>
	private CharaFaceType preIlnesFace;		// 最後に設定した左の表情
	private CharaFaceType preMariaFace;		// 最後に設定した右の表情

	
	/// <summary>
	/// Conver sation flg.
	/// </summary>
	public bool IsConverSation
	{
		get {return isConverSation;	}
	}
	
	
	[SerializeField] private SerifMode serifType;		// 喋りの種類
	

	// Use this for initialization
	void Awake()
	{

		// Destroy(this) removes only this component, so a duplicate leaves its GameObject and the
		// other components in place.
		if (this != Instance) {			//　シングルトン。　自分がインスタンスでなければ破壊。
			Destroy (this);
				
			return;
		}
	}

	/// <summary>
	/// The manager references are fetched here rather than in Awake, so the window and button
	/// methods below need Start to have run first; the window and the left portrait start hidden.
	/// </summary>
	void Start () {
		
		btnManager = Singleton<BtnManager>.Instance;
		itemManager = Singleton<ItemManager>.Instance;

		words.SetActive (false);
		character[0].SetActive(false);

	}


	/// <summary>
	/// Sets the text.　台詞テキストセット
	/// </summary>
	public void SetText(string _text)
	{
			wordsText.text = _text;
	}


	#region NamePlate

	/// <summary>
	/// Shows the left name plate. 左のネームプレートを表示し、右を非表示
	/// </summary>
	public void ShowLeftNamePlate()
	{
		// Showing one plate hides the other, so at most one name plate is visible after either
		// Show call.
		if (namePlate [0].ActiveSelf () == false) {
				namePlate [0].SetActive (true);
			}
			
		if (namePlate [1].ActiveSelf () == true) {
				namePlate [1].SetActive (false);
			}
		
	}
	
	/// <summary>
	/// Hides the left name plate.
	/// </summary>
	public void HideLeftNamePlate()
	{
		if (namePlate [0].ActiveSelf () == true) {
			namePlate [0].SetActive (false);
			}
		
	}
	
	/// <summary>
	/// Shows the right name plate.
	/// </summary>
	public void ShowRightNamePlate()
	{
		if (namePlate [1].ActiveSelf () == false) {
				namePlate [1].SetActive (true);
			}
			
		if (namePlate [0].ActiveSelf () == true) {
				namePlate [0].SetActive (false);
			}
		
	}
	
	
	/// <summary>
	/// Hides the name plate.
	/// </summary>
	public void HideNamePlate()
	{
		if (namePlate [0].ActiveSelf () == true) {
			namePlate [0].SetActive (false);
			}
			
		if (namePlate [1].ActiveSelf () == true) {
			namePlate [1].SetActive (false);
		}
	}


	
	#endregion

	#region Character

	/// <summary>
	/// Shows the left chara.　左キャラの表示
	/// </summary>
	public void ShowLeftChara()
	{
		if (character [0].ActiveSelf () == false) {
			character [0].SetActive (true);								// 主人公始め左のキャラクターを表示
			}
	}


	/// <summary>
	/// Shows the right chara.　右キャラの表示
	/// </summary>
	public void ShowRightChara(int _charaNo)
	{
		// SetRightCharacter passes the CharaName cast to int, so a name whose value is 0 leaves
		// the right portrait in its current state.
		if (_charaNo == 0) {
			return;
		}

			if (character [1].ActiveSelf () == false) {
				character [1].SetActive (true);							// 2号キャラを表示
				}
		}

	
	/// <summary>
	/// キャラ表示.　全て表示
	/// </summary>
	public void ShowChara()
	{
		if (character [0].ActiveSelf () == false) {
			character [0].SetActive (true);						// 主人公始め全員表示
		}
			
		if (character [1].ActiveSelf () == false) {
			character [1].SetActive (true);					//　2号キャラを表示
		}
	}
	
	/// <summary>
	/// Hides the left chara. 
	/// </summary>
	public void HideLeftChara()									// 左キャラを消す
	{
			if (character [0].ActiveSelf () == true) {
				character [0].SetActive (false);
			}
	}
	
	/// <summary>
	/// Hides the right chara.
	/// </summary>
	public void HideRightChara()								// 2号キャラを消す
	{
			if (character [1].ActiveSelf () == true) {
				character [1].SetActive (false);
			}
	}
	
	/// <summary>
	/// Hides the chara. キャラを全て非表示
	/// </summary>
	public void HideChara()
	{
			if (character [0].ActiveSelf () == true) {
				character [0].SetActive (false);
			}
		
			if (character [1].ActiveSelf () == true) {
				character [1].SetActive (false);
			}
	}

	/// <summary>
	/// Shows the maria.　マリアを右に表示
	/// </summary>
	public void ShowMaria()
	{
		// Passing 1 always clears the zero check, so the right slot is shown before its sprite is
		// switched.
		ShowRightChara (1);
		character [1].spriteName = "chara_Maria";
	}

	#endregion

	
		
	#region Switch
	
	/// <summary>
	/// Switch the say.　喋る側のキャラとネームプレートに切り替える
	/// </summary>
	/// <param name="_which">_which.</param>
	public void SwitchSay(GameTextData.WhichNamePlate _which)
	{
		
		// Tinting runs before the plate switch; both key on the same side value, so the lit
		// portrait and the visible plate agree.
		SwitchSayChara (_which);
		SwitchNamePlate (_which);
		
	}


	/// <summary>
	/// 喋っている側を明るく、もう一方を暗くする
	/// </summary>
	/// <param name="_which">_which.</param>
	public void SwitchSayChara(GameTextData.WhichNamePlate _which)
	{
		// Only active sprites are tinted, so a hidden portrait or face keeps its old tint until
		// the next switch after it is shown; any other side value changes nothing.
		if (_which == WhichNamePlate.左) {
			
			if (character [0].ActiveSelf () == true) {
				character [0].White ();
			}
			if (character [1].ActiveSelf () == true) {
				character [1].Gray ();
			}

			if (face[0].ActiveSelf() == true){
				face[0].White();
			}
			if (face[1].ActiveSelf() == true){
				face[1].Gray();
			}
			
		} else if (_which == WhichNamePlate.右) {		
			if (character [0].ActiveSelf () == true) {
				character [0].Gray ();
			}
			if (character [1].ActiveSelf () == true) {
				character [1].White ();
			}
			if (face[0].ActiveSelf() == true){
				face[0].Gray();
			}
			if (face[1].ActiveSelf() == true){
				face[1].White();
			}
		}
		
	}

	/// <summary>
	/// 右キャラの明暗を喋るキャラに合わせて切り替える
	/// </summary>
	/// <param name="_charaName">_chara name.</param>
	public void SwitchSayRightChara(CharaName _charaName = CharaName.none)
	{
		// SetRightCharacter calls this after SwitchSay has lit the right side, so Maria stays lit
		// while O_gami ends up grayed even though its plate is the one shown; any other name
		// leaves the tint unchanged.
		if (_charaName == CharaName.none){
			return;
		}

		if (_charaName == CharaName.Maria) {
			if (character [1].ActiveSelf () == true) {
				character [1].White ();
			}
			if (face[1].ActiveSelf() == true){
				face[1].White();
			}
			
		} else if (_charaName == CharaName.O_gami) {
			if (character [1].ActiveSelf () == true) {
				character [1].Gray ();
			}
			if (face[1].ActiveSelf() == true){
				face[1].Gray();
			}
		}
	}
	
	
	/// <summary>
	/// 左なら左のネームプレートを表示、右なら右のネームプレートを表示
	/// </summary>
	public void SwitchNamePlate(GameTextData.WhichNamePlate _which)
	{
		if (_which == WhichNamePlate.左) {
			ShowLeftNamePlate();
			
		} else if (_which == WhichNamePlate.右) {
			ShowRightNamePlate();
		}
	}

	
	#endregion
	
	#region SetCharacterMethod

	/// <summary>
	/// Sets the character. キャラクター設定を一括で行う
	/// </summary>
	public void SetCharacter(CharaName _charaName = CharaName.O_gami)
	{
		// O_gami and Maria go to the right slot, none clears both sides, and every other name goes
		// to the left slot.
		if (_charaName == CharaName.O_gami ||
		    _charaName == CharaName.Maria) {
			SetRightCharacter(_charaName);
		}
		else if (_charaName == CharaName.none){
			SetNoneCharacter();
		}
		else{
			SetLeftCharacter(_charaName);
		}
	}

	public void SetNoneCharacter()
	{
		print ("SetNoneCharacter 0000000000");
		// Both plates and both portraits are hidden, so no speaker is shown.
		HideNamePlate ();
		HideChara ();
	}

	
	/// <summary>
	/// Sets the left character.　左キャラ設定（引数に指定したキャラを表示し、喋る側を左にし、枠をそのキャラに合わせる）
	/// </summary>
	public void SetLeftCharacter(CharaName _charaName = CharaName.Ilness)
	{
		print ("SetLeftCharacter 11111111111111");
		// Noneなら何もしない
		if (_charaName == CharaName.none){
			return;
		}

		// The portrait is shown before SwitchSay runs, so the active check inside SwitchSayChara
		// passes and the left side is lit.
		ShowLeftChara ();										// 主人公を表示
		preLeftChara = _charaName;
		character [0].spriteName = "chara_" + _charaName;
		character [0].ResetPixcelPerfect ();					// 画像のピクセルを原寸に
		character [0].SetUISpriteSize(1.43F);					// サイズを設定
		
		SwitchSay (GameTextData.WhichNamePlate.左);
		ShowLeftNamePlate ();
		ChangeLeftNamePlate (_charaName);
	}
	
	/// <summary>
	/// Sets the right character. 右キャラ設定
	/// </summary>
	public void SetRightCharacter(CharaName _charaName = CharaName.O_gami)
	{
		print ("SetRightCharacter 22222222222222");
		
		
		// Noneなら何もしない
		if (_charaName == CharaName.none){
			return;
		}

		preRightChara = _charaName;
		int charaNo = (int)_charaName;
		
		// Only Maria gets a new right sprite; for O_gami the right portrait keeps whatever sprite
		// it already had.
		if (_charaName == CharaName.Maria) {
						character [1].spriteName = "chara_" + _charaName;
				}

		// SwitchSay runs before ShowRightChara, so a right portrait that was hidden is not tinted
		// here, and SwitchSayRightChara below sets its tint afterward.
		SwitchSay (GameTextData.WhichNamePlate.右);
		
		ShowRightChara (charaNo);
		ShowRightNamePlate ();
		
		ChangeRightNamePlate (_charaName);
		
		SwitchSayRightChara (_charaName);

	}


	/// <summary>
	/// Changes the left name plate.左名前プレートを記入した名前CharaNameで変更
	/// </summary>
	/// <param name="_charaName">_chara name.</param>
	public void ChangeLeftNamePlate(CharaName _charaName)
	{
		string charaName = _charaName.ToString ();
		print ("name ======== " + charaName);
		// キャラクター名が名前プレートの名前と違う場合があるため判定しなおし
		if (charaName.Contains ("Ilness")) {
			charaName = "Ilness";
			
		} else if (charaName.Contains ("Volg")) {
			charaName = "Volg";
		} else if (charaName.Contains ("Solcie")) {
			charaName = "Solcie";
		} else if (charaName.Contains ("Folmeed")) {
			charaName = "Folmeed";
		}
		
		namePlate [0].spriteName = "chara_frame_" + charaName;
		print ("name ============= 2" + charaName);
	}
	
	/// <summary>
	/// Changes the right name plate.
	/// </summary>
	/// <param name="_charaName">_chara name.</param>
	public void ChangeRightNamePlate(CharaName _charaName)
	{
		string charaName = _charaName.ToString ();
		// The right plate uses the enum name unchanged, so Maria gives "chara_frame_Maria".
		namePlate [1].spriteName = "chara_frame_" + charaName;

	}
	

	
	#endregion
	
	// 左右のキャラの表情を制御するメソッド
	//-------------------------------------------------------------------------------
	public void SetCharaFace (CharaName _chara = CharaName.none, CharaFaceType _type = CharaFaceType.normal)
	{
		// Maria's face goes to the right slot; every other name, none included, goes to the left
		// slot.
		if (_chara == CharaName.Maria) {		// マリアは右側のキャラなので　その表情を　右で指定
				SetRightCharaFace (_type);
		} else if (_chara != CharaName.Maria) {	// マリア以外のキャラは、左キャラに
				SetLeftCharaFace (_type);
		}
	}
		
	public void SetLeftCharaFace (CharaFaceType _type = CharaFaceType.normal)
	{
		// For any left speaker but Ilness the left face is hidden and the requested type is
		// ignored.
		if (preLeftChara != CharaName.Ilness) {		// 左のキャラがイルネス以外であれば表示できない
				if (face[0].ActiveSelf() == true) {
					face [0].SetActive (false);
				}
				return;
			}
		
		
		// An unsupported type returns before the face is activated, so the face stays as it was.
		if (_type != CharaFaceType.normal && _type != CharaFaceType.smile) {	// イルネスの顔表情はスマイルかノーマルだけなので、エラーをチェックする
				Debug.Log ("イルネスの表情で、normal, smile以外以外の表情がセットされようとしたよ");
				return;
			}
		if (face[0].ActiveSelf() == false) {		// 左キャラの方の表情テクスチャを有効化
				face[0].SetActive (true);
			}
		// The face is activated before this check, so a repeated type still makes a hidden face
		// visible but keeps the current sprite.
		if (preIlnesFace == _type){		// 最後に設定した表情と、渡された表情が一緒なら通らない
			return;
		}
		preIlnesFace = _type;			// 渡した値を最後に渡した値に入れておく
		face [0].spriteName = "face_irunesu_" + _type;			// 画像をセットする
	}
	
	/// <summary>
	/// Unlike the left side, this neither activates the face nor skips repeated types; it always
	/// assigns the sprite.
	/// </summary>
	public void SetRightCharaFace (CharaFaceType _type = CharaFaceType.normal)	// 右キャラが必ず1キャラしかないという前提にしておく
		{
		preMariaFace = _type;
		face [1].spriteName = "face_maria_" + _type;
		}


	public void SetO_Gami()
	{
		SetCharacter (CharaName.O_gami);
	}


	/// <summary>
	/// Sets the type of the serif.
	/// </summary>
	public SerifMode SerifType {
		get {
			return serifType;
		}
		set {
			serifType = value;
		}
	}

// 下段基本台詞		----------------------------------------------------

	/// <summary>
	/// 台詞ウィンドウを表示する。台詞を渡さなければ台詞とキャラは設定しない
	/// </summary>
	/// <param name="_text">_text.</param>
	/// <param name="_name">_name.</param>
	public void EnableUpSerif (string _text = "", CharaName _name = CharaName.O_gami)
	{
		// This flag sends a later DisableSerif call to DisableUpSerif and lets ShowTextWindow
		// reopen the window.
		isActiveTextWindow = true;
		if (words.activeSelf == false) {
			words.SetActive (true);				// 台詞枠自体を有効にする
		}
		
		// Normal buttons stay off until DisableUpSerif or DisableSerif restores the item, gimmick
		// or arrow buttons.
		btnManager.DisableBtns();												// ボタン達を切る
		btnManager.wordsClose.SetActive(true);										// 台詞を閉じるボタンを有効にする
		btnManager.wordsCollider.VailCollider();
		
		// The default "" equals string.Empty, so a call without text opens the window and keeps
		// the previous text and characters.
		if (_text == string.Empty) {
				return;							// テキストがない場合はキャラを設定しない
			}
		
		else {						
			SetText (_text);
		
		
			// Both portraits are cleared first, so after a right or left setup only that side's
			// portrait is shown.
			HideChara ();
			if (_name == CharaName.O_gami ||
			    _name == CharaName.Maria) {
				SetRightCharacter (_name);
			} else {
				SetLeftCharacter (_name);
			}
		}
	}

	
	public void ShowTextWindow()
	{
		
		// The window reopens only if a gimmick, an item gimmick, a conversation or the text window
		// still holds it open.
		if (btnManager.gimmicUpFlg == true || btnManager.gimmicItemUpFlg == true ||
		    isConverSation == true || isActiveTextWindow == true) {
				words.SetActive (true);
		}
	}
	
	public void HideTextWindow()
	{
		if (words.activeSelf == true) {
			words.SetActive (false);
		}
	}

// 下段基本台詞　の終了処理

	// ▼マークの表示切替
	//------------------------------------------------------------------------
	public void EnabledAdbanceBtn()
	{
		// EnabledAdbanceBtn and DisabledAdbanceBtn switch between the close and advance buttons
		// and lock or unlock the item box.
		btnManager.wordsClose.SetActive (false);							// 台詞クローズと表示切替
		btnManager.wordsAdbance.SetActive (true);
		itemManager.EnableItemBoxProtect ();								// アイテムボックスの保護
	}

	public void DisabledAdbanceBtn()
	{
		btnManager.wordsClose.SetActive (true);
		btnManager.wordsAdbance.SetActive (false);
		itemManager.DisableItemBoxProtect ();
	}


	public void DisableSerif()
	{
		// The conversation path closes the window and restores buttons; when it is taken,
		// isActiveTextWindow is left as it was.
		if (isConverSation) {
			isConverSation = false;
			words.SetActive (false);
			btnManager.wordsClose.SetActive (false);
				itemManager.DisableItemBoxProtect ();
			
			// Only one button set is restored: the item button, else the gimmick button, else the
			// left and right arrows unless the stage is 1.
			if (btnManager.btn [4].ActiveSelf () == false && btnManager.gimmicItemUpFlg == true) {
				btnManager.btn [4].SetActive (true);
				return;
				
			} else if (btnManager.btn [(int)btnIndex.Close].ActiveSelf () == false && btnManager.gimmicUpFlg == true) {	// ギミック処理を通っていたらギミックボタンを有効化
				btnManager.btn [(int)btnIndex.Close].SetActive (true);
				return;
				
			} else if (btnManager.nowStage == 1) {
				
				return;
			}
			if (btnManager.btn [(int)btnIndex.Left].ActiveSelf () == false) {
				btnManager.btn [(int)btnIndex.Left].SetActive (true);
				}
			
			if (btnManager.btn [(int)btnIndex.Right].ActiveSelf () == false) {
					btnManager.btn [(int)btnIndex.Right].SetActive(true);
				}
		
		} else if (isActiveTextWindow == true) {
				// Outside a conversation, only an open text window is closed; with neither flag
				// set, nothing happens.
				DisableUpSerif();
		}
	}
	
	public void DisableUpSerif ()
	{
		// Nothing happens unless the window is open; the item or gimmick button is restored here,
		// but the arrow buttons are not.
		if (words.activeSelf == true) {
			words.SetActive (false);
			isActiveTextWindow = false;
			btnManager.wordsCollider.InVailCollider();
			
			
			if (btnManager.btn [4].ActiveSelf () == false && btnManager.gimmicItemUpFlg == true) {
				btnManager.btn [4].SetActive (true);
				
			} else if (btnManager.btn [(int)btnIndex.Close].ActiveSelf () == false && btnManager.gimmicUpFlg == true) {	// ギミック処理を通っていたらギミックボタンを有効化
				btnManager.btn [(int)btnIndex.Close].SetActive (true);
			}
		}
	}

}
