/*
 * Runs one stage of a touch-driven game and acts as a base class: subclasses fill in the empty
 * virtual hooks. Awake reads the stage number from the scene name. Start caches the manager
 * singletons, picks the shared and per-stage dialogue tables, and schedules the starting room.
 * Touches on 3D and 2D objects are routed by object name to door, keypad, shelf, collection and
 * close-up line handlers, and every touch then reaches the subclass hooks. Dialogue is fetched by
 * index, so the same index means different lines in different stages. Collection progress and the
 * bad-end flag live in PlayerPrefs as the string "true".
 */
using UnityEngine;
using System.Collections;
using System.Linq;

/// <summary>
/// Most members are protected virtual so a stage subclass can replace one reaction and keep the
/// routing. A name check that matches nothing falls through silently rather than raising an error.
/// </summary>
public class GameManager : Singleton<GameManager>
{
  #region 共通変数
  /// <summary>
  /// These manager references stay null until Start assigns them, so no handler that uses them may
  /// run before Start.
  /// </summary>
  protected BtnManager btnManager;
  protected SerifManager serifManager;
  protected ItemManager itemManager;
  protected UIManager uiManager;
  protected StageManager stageManager;
  protected PlayerAction playerAction;
  protected Social social;

  protected GameData gameData;
  /// <summary>
  /// commonSerif holds lines shared by all stages, while stageSerif holds the current stage's
  /// table; the Load* helpers below read from one or the other by index.
  /// </summary>
  protected SerifText commonSerif;
  protected SerifText stageSerif;

  protected string sceneName;
  /// <summary>
  /// Filled in Awake from the scene name; Start uses it as a 1-based index, so stage 1 reads
  /// StageSerif[0].
  /// </summary>
  protected int nowStage;
  public string SceneName { get { return sceneName; } }
  public int NowStage { get { return nowStage; } }
  #endregion

  #region オートフィール
  /// <summary>
  /// Static, so one flag is shared by every GameManager and can be read without an instance. The
  /// setter is private, so only OnApplicationPause changes it.
  /// </summary>
  public static bool isPouse { get; private set; }
  /// <summary>
  /// Unity calls this with true when the app pauses and false when it resumes. The flag guard means
  /// a resume shows an ad only after a pause was recorded, so two resumes in a row give one ad.
  /// </summary>
  protected virtual void OnApplicationPause(bool _is)
  {
    if (_is)
    {
      if (!isPouse)
      {
        isPouse = true;
      }
    }
    else
    {
      if (isPouse)
      {
        isPouse = false;
        if (AdManager.Instance != null)
        {
          AdManager.Instance.GoodAdShow();
        }
      }
    }
  }
  #endregion

  /// <summary>
  /// The members take consecutive values from 0, so a is 0 and v is 7.
  /// </summary>
  protected enum Alphabet
  {
    a = 0,
    b,
    d,
    e,
    i,
    l,
    r,
    v
  }

  /// <summary>
  /// Awake runs before Start, so nowStage is ready when Start indexes the stage table. Substring(2)
  /// needs a scene name of at least two characters. If the rest is not a number, TryParse sets
  /// nowStage to 0. For example, a name whose part after the first two characters is "12" gives
  /// stage 12.
  /// </summary>
  protected void Awake()
  {
    sceneName = MyAction.GetSceneName();
    int.TryParse(sceneName.Substring(2), out nowStage);
  }
  /// <summary>
  /// Order matters here: serifManager must be cached before GameData is read. The hook
  /// StagePerStart runs after all references are set but before SetStartRoom, because SetStartRoom
  /// is delayed.
  /// </summary>
  void Start()
  {
    btnManager = BtnManager.Instance;
    serifManager = SerifManager.Instance;
    itemManager = ItemManager.Instance;
    uiManager = UIManager.Instance;
    stageManager = StageManager.Instance;
    playerAction = PlayerAction.Instance;

    gameData = serifManager.GameData;
    commonSerif = gameData.SerifData.CommomSerif;
    stageSerif = gameData.SerifData.StageSerif[nowStage - 1];

    // Invoke looks the method up by its string name, so renaming SetStartRoom also means changing
    // this string. The 0.1 s delay lets SetStartRoom run after this Start call has returned.
    Invoke("SetStartRoom", 0.1f);
    StagePerStart();

    AudioController.PlayMusic("ゲーム中BGM");
  }

  protected virtual void StagePerStart() { }

  [SerializeField]
  protected tk2dSprite tk2dFade;
  #region 少年が最初に探索を始める部屋を設定
  /// <summary>
  /// Set in the inspector. Zero keeps the room that btnManager already has; any other value moves
  /// there once, at start.
  /// </summary>
  [SerializeField]
  int startRoom;
  /// <summary>
  /// The map mark is updated for the current state in every case, before the early return for 0. A
  /// nonzero room is then entered with the sound switched off.
  /// </summary>
  private void SetStartRoom()
  {
    uiManager.MapMarkSetter(btnManager.StateNo);
    if (startRoom == 0)
    {
      return;
    }
    else
    {
      btnManager.OptionalRroomToMove(btnManager.StageState, startRoom, GameTextData.SoundSwitch.OFF);
    }
  }
  #endregion

  #region スタートのセリフ
  /// <summary>
  /// isEndTrueEvent is exposed read-only. The base class never changes it, so it stays false unless
  /// a subclass sets it.
  /// </summary>
  protected bool isEndTrueEvent;
  public bool IsEndTrueEvent { get { return isEndTrueEvent; } }
  protected bool isEndStartSerif;
  protected int startSerifCount;
  protected virtual void SetStartSerif()
  {
    serifManager.SetText(commonSerif.ShortTextData[0].Serif);
    startSerifCount++;
  }
  #endregion

  #region コレクションのゲットとチェック
  /// <summary>
  /// The key is "Collection" plus the enum's integer value. The value is read before it is written,
  /// so the announce animation plays only on the first pickup; later pickups rewrite "true" without
  /// animating.
  /// </summary>
  protected void GetCollection(GameTextData.Collection _collection)
  {
    int no = (int)_collection;
    string str = PlayerPrefs.GetString("Collection" + no, string.Empty);
    if (str != "true")
    {
      MyExtention.PlayAnime(uiManager.CollectionAnnouns);
    }
    PlayerPrefs.SetString("Collection" + no, "true");
  }
  /// <summary>
  /// Any stored value other than the exact string "true", including a missing key, counts as not
  /// collected.
  /// </summary>
  protected bool CheckCollection(GameTextData.Collection _collection)
  {
    string str = string.Empty;
    int no = (int)_collection;

    str = PlayerPrefs.GetString("Collection" + no, string.Empty);
    return str == "true";
  }
  /// <summary>
  /// Checks the fixed keys Collection0 through Collection4 and needs all five to be "true". It does
  /// not consult the Collection enum, so the enum values must map onto 0 through 4 for a complete
  /// set to count.
  /// </summary>
  protected bool CheckCompleteCollection()
  {
    string str = string.Empty;
    int cnt = 0;

    for (int i = 0; i < 5; i++)
    {
      str = PlayerPrefs.GetString("Collection" + i, string.Empty);
      if (str == "true")
      {
        cnt++;
      }
    }
    return cnt == 5;
  }

  /// <summary>
  /// True only when the "BadEnd" preference holds exactly "true"; a missing key gives false.
  /// </summary>
  protected bool isPlayBadEnd()
  {
    return PlayerPrefs.GetString("BadEnd", string.Empty) == "true";
  }

  #endregion

  #region イベント会話
  /// <summary>
  /// Must be assigned before EventConversation is called. It runs after the line is loaded and
  /// before the line is displayed, so it can change the dialogue UI first.
  /// </summary>
  protected System.Action eventConversation;
  protected int eventSerifCount;
  /// <summary>
  /// Shows line eventSerifCount of stage conversation _loadNo, with its speaker and face, then
  /// advances the counter. The counter is never reset here, so a caller must reset eventSerifCount
  /// before starting another conversation. GetSerifLength gives the last valid index to compare
  /// against before the list runs out.
  /// </summary>
  protected void EventConversation(int _loadNo)
  {
    if (eventConversation == null)
    {
      print("イベント会話のデリゲートがnullだよ");
      return;
    }
    string serif = LoadStageConversation(_loadNo, eventSerifCount);
    GameTextData.CharaName chara = LoadStageConversationChara(_loadNo, eventSerifCount);
    GameTextData.CharaFaceType face = LoadStageFace(_loadNo, eventSerifCount);

    eventConversation();
    serifManager.SetText(serif);
    serifManager.SetCharacter(chara);
    serifManager.SetCharaFace(chara, face);

    eventSerifCount++;
  }

  #endregion

  #region 最後のセリフ
  protected bool isEndLastSerif;
  protected int lastSerifCount;
  protected virtual void SetLastSerif()
  {
    serifManager.SetText(commonSerif.ShortTextData[1].Serif);
    lastSerifCount++;
  }
  #endregion

  #region ステージクリア時の共通アクション
  /// <summary>
  /// Freezes play for the clear screen. The fade object is shown, the dialogue box is hidden, any
  /// open close-up views are closed, buttons are invalidated and disabled, and the input defence
  /// and item box protection are switched on. Only after that are the clear buttons shown.
  /// </summary>
  protected void StageClear()
  {
    if (!MyExtention.ActiveSelf(uiManager.fadeAnime))
    {
      uiManager.fadeAnime.gameObject.SetActive(true);
    }
    if (serifManager.words.activeSelf)
    {
      serifManager.words.SetActive(false);
    }
    if (btnManager.gimmicUpFlg)
    {
      btnManager.GimmicClose(false);
    }
    if (btnManager.gimmicItemUpFlg)
    {
      btnManager.GimmicItemClose();
    }
    btnManager.InVaildBtns();
    btnManager.DisableBtns();
    btnManager.EnableDefence();
    itemManager.EnableItemBoxProtect();
    MyExtention.SetActive(uiManager.ClearBtns, true);//最後に表示
  }
  #endregion

  #region Common Action
  /// <summary>
  /// Only the first matching branch runs, so "Character_" wins over all later name tests.
  /// GimmicUpSerifs and TouchAction still run for every touch. For example, "LeftShelf1FClose"
  /// opens the shelf and then also shows the floor shelf line, because that name contains "Shelf".
  /// </summary>
  public void CommonTouchAction(Transform _hit)
  {
    if (_hit.name.Contains("Character_"))
    {
      SetCharactorsSerif(_hit);
    }
    else if (_hit.name == "CantOpenDoor")
    {
      CantOpenDoorSerif();
    }
    else if (_hit.name.Contains("Locked"))
    {
      LockedDoorSerif();
    }
    else if (_hit.name.Contains("TenkeyBtn"))
    {
      ChangeTenkeyNumber(_hit);
    }
    else if (_hit.name == "TenkeyOkBtn")
    {
      AnswerCheckForTenkey();
    } 
    else if (_hit.name == "StepShelfDoorClose")
    {
      OpenStepShelf(_hit);
    }
    else if (_hit.name == "LeftShelf1FClose")
    {
      OpenLeftSide1FShelf(_hit);
    }
    else if (_hit.name == "RightShelf1FClose")
    {
      OpenRightSide1FShelf(_hit);
    }
    else if (_hit.name == "LeftShelf2FClose")
    {
      OpenLeftSide2FShelf(_hit);
    }
    else if (_hit.name == "RightShelf2FClose")
    {
      OpenRightSide2FShelf(_hit);
    }
    else if (_hit.name.Contains("Collection"))
    {
      CollectAction(_hit);
    }
    GimmicUpSerifs(_hit.name);
    TouchAction(_hit);
  }
  /// <summary>
  /// Reached only for names containing "Collection". Picture is tested before Book, Pen and
  /// Monster, so a name holding two of these words counts as Picture. The object is hidden even
  /// when no word matches.
  /// </summary>
  void CollectAction(Transform _hit)
  {
    if (_hit.name.Contains("Picture"))
    {
      GetCollection(GameTextData.Collection.Pictur);
    }
    else if (_hit.name.Contains("Book"))
    {
      GetCollection(GameTextData.Collection.Book);
    }
    else if (_hit.name.Contains("Pen"))
    {
      GetCollection(GameTextData.Collection.Pen);
    }
    else if (_hit.name.Contains("Monster"))
    {
      GetCollection(GameTextData.Collection.MonsterBook);
    }
    MyExtention.SetActive( _hit,false);
  }
  protected virtual void TouchAction(Transform _hit) { }
  #endregion

  #region TokupAccelerate
  protected float X_accel;
  /// <summary>
  /// Samples the x tilt once per call and passes it to the hook through X_accel. The base hook does
  /// nothing.
  /// </summary>
  public void GetAccelerateInfo()
  {
    X_accel = Input.acceleration.x;
    JudgeAcceleAciton();
  }
  protected virtual void JudgeAcceleAciton() { }
  #endregion

  #region TokupTouch
  public virtual void GetTouchInfo(Transform _hit) { }
  #endregion

  #region TokupSwipe
  protected Touch playerTouch;
  protected Vector2 sartPos;
  protected Vector2 direction;
  protected Vector2 endPos;
  [SerializeField]
  protected float judgeRange;
  protected bool judgeSwipe;
  protected int swipeCount;
  /// <summary>
  /// Reads the first touch, so it must only be called while Input.touchCount is above zero. Began
  /// resets direction. Moved measures from the start point. Ended records the end point and runs
  /// JudgeDirectionEndPos. JudgeSwipe runs on every call, whatever the phase, including Stationary
  /// and Canceled.
  /// </summary>
  protected virtual void GetSwipeInfo()
  {
    playerTouch = Input.GetTouch(0);
    switch (playerTouch.phase)
    {
      case TouchPhase.Began:
        sartPos = playerTouch.position;
        direction = Vector2.zero;
        print("  sartPos  =========== " + sartPos);
        break;
      case TouchPhase.Moved:
        direction = playerTouch.position - sartPos;
        print("  direction  =========== " + direction);
        break;
      case TouchPhase.Ended:
        endPos = playerTouch.position;
        print("  endPos  =========== " + endPos);
        JudgeDirectionEndPos();
        break;
    }
    JudgeSwipe();
  }
  protected virtual void JudgeSwipe() { }
  protected virtual void JudgeDirectionEndPos() { }
  #endregion

  #region TenkeyAction

  /// <summary>
  /// Parallel inspector arrays indexed by digit position. tenkeyNumber, tapTenkeyCount and
  /// tenkeyAnswer must cover every index that a button name can produce.
  /// </summary>
  [SerializeField]
  protected tk2dSprite[] tenkeyUpBtn;
  [SerializeField]
  protected tk2dSprite[] tenkeyDownBtn;
  [SerializeField]
  protected tk2dSprite[] tenkeyNumber;
  [SerializeField]
  protected int[] tapTenkeyCount;
  [SerializeField]
  protected int[] tenkeyAnswer;
  [SerializeField]
  protected tk2dSprite tnkeyOkBtn;
  protected bool isTenkeyMatch;
  /// <summary>
  /// The digit index is the name's suffix after a fixed-length prefix: 11 characters for names with
  /// "Up", 13 for "Down", and 9 otherwise. For example, "TenkeyBtnDown2" gives Substring(13) = "2",
  /// which lowers digit 2. A non-numeric suffix makes int.Parse throw.
  /// </summary>
  protected virtual void ChangeTenkeyNumber(Transform _hit)
  {
    if (_hit.name.Contains("Up"))
    {
      int no = int.Parse(_hit.name.Substring(11));
      UpTenkeyNumber(no);
    }
    else if (_hit.name.Contains("Down"))
    {
      int no = int.Parse(_hit.name.Substring(13));
      DownTenkeyNumber(no);
    }
    else
    {
      int no = int.Parse(_hit.name.Substring(9));
      UpTenkeyNumber(no);
    }
  }
  /// <summary>
  /// Counts wrap from 9 to 0, and the sprite name follows the digit, for example "n_0". The answer
  /// is checked after every press, so a match fires as soon as the last correct digit is set.
  /// </summary>
  protected virtual void UpTenkeyNumber(int _no)
  {
      AudioController.Play("入力ボタン_テンキー");
      tapTenkeyCount[_no]++;
      if (tapTenkeyCount[_no] == 10)
      {
        tapTenkeyCount[_no] = 0;
      }
      tenkeyNumber[_no].SetSprite("n_" + tapTenkeyCount[_no]);
      AnswerCheckForTenkey();
  }
  /// <summary>
  /// Counts wrap downward from 0 to 9, so pressing down on 0 shows "n_9".
  /// </summary>
  protected virtual void DownTenkeyNumber(int _no)
  {
      AudioController.Play("入力ボタン_テンキー");
      tapTenkeyCount[_no]--;
      if (tapTenkeyCount[_no] == -1)
      {
        tapTenkeyCount[_no] = 9;
      }
      tenkeyNumber[_no].SetSprite("n_" + tapTenkeyCount[_no]);
      AnswerCheckForTenkey();
  }
  /// <summary>
  /// SequenceEqual needs equal lengths and the same order. With tenkeyAnswer {3,1,4}, the counts
  /// must be exactly {3,1,4}.
  /// </summary>
  protected virtual void AnswerCheckForTenkey()
  {
    if (tenkeyAnswer.SequenceEqual(tapTenkeyCount))
    {
      MatchTenkey();
    }
  }
  /// <summary>
  /// isTenkeyMatch is set to true and never cleared in the base class. MatchTenkey runs again, with
  /// its sound, on each later check that still matches.
  /// </summary>
  protected virtual void MatchTenkey()
  {
    AudioController.Play("箱がや戸棚の空いた音");
    isTenkeyMatch = true;
  }
  /// <summary>
  /// Walks tenkeyUpBtn and uses the same index for tenkeyDownBtn, so the down array must be at
  /// least as long as the up array. Null slots are skipped.
  /// </summary>
  protected virtual void TenkeyInVail()
  {
    for (int i = 0; i < tenkeyUpBtn.Length; i++)
    {
      if (tenkeyUpBtn[i] != null)
      {
        MyExtention.InVailCollider(tenkeyUpBtn[i]);
      }
      if (tenkeyDownBtn[i] != null)
      {
        MyExtention.InVailCollider(tenkeyDownBtn[i]);
      }
    }
    if (tnkeyOkBtn != null)
    {
      MyExtention.InVailCollider(tnkeyOkBtn);
    }
  }
  protected virtual IEnumerator UnMatcTenkey()
  {
    string pretext = serifManager.WordsText.text;
    serifManager.SetText(LoadCommomSerif(11));
    btnManager.EnableDefence();
    yield return new WaitForSeconds(0.8f);
    btnManager.DisableDefece();
    serifManager.SetText(pretext);
  }
  #endregion

  #region 床収納棚アニメ

  [SerializeField]
  protected tk2dSprite[] floorShelfDoos;
  /// <summary>
  /// 以下状態で画像が非表示
  /// iTween実行中に意図せず本棚が消えたときに呼び出すること
  /// 
  /// ・画像が透明化
  /// ・画像を非表示
  /// </summary>
  public void CloseFloorShelfDoors()
  {
    // Each door gets at most one repair per call. If the first check fails, only Show runs;
    // activation is tried only when the first check passes.
    for (int i = 0; i < floorShelfDoos.Length; i++)
    {
      if (!MyExtention.isRenderer(floorShelfDoos[i]))
      {
        MyExtention.Show(floorShelfDoos[i]);
      }
      else if(!MyExtention.ActiveSelf(floorShelfDoos[i]))
      {
        MyExtention.SetActive(floorShelfDoos[i], true);
      }
    }
  }
  /// <summary>
  /// Every shelf opener in this region does the same thing in the base class: it plays the shelf
  /// sound and hides the touched closed-door object.
  /// </summary>
  protected virtual void OpenStepShelf(Transform _hit)
  {
      AudioController.Play("ろうか棚開ける音");
      MyExtention.SetActive(_hit, false);
  }
  protected virtual void OpenLeftSide1FShelf(Transform _hit)
  {
    AudioController.Play("ろうか棚開ける音");
    MyExtention.SetActive(_hit, false);
  }
  protected virtual void OpenRightSide1FShelf(Transform _hit)
  {
    AudioController.Play("ろうか棚開ける音");
    MyExtention.SetActive(_hit, false);
  }
  protected virtual void OpenLeftSide2FShelf(Transform _hit)
  {
    AudioController.Play("ろうか棚開ける音");
    MyExtention.SetActive(_hit, false);
  }
  protected virtual void OpenRightSide2FShelf(Transform _hit)
  {
    AudioController.Play("ろうか棚開ける音");
    MyExtention.SetActive(_hit, false);
  }
  #endregion

  #region UpGimmic

  /// <summary>
  /// On is 0, the default value of an enum field, so both mode fields start On unless code sets
  /// them to OFF.
  /// </summary>
  protected enum OnUpSerif
  {
    On = 0,
    OFF,
  }
  protected OnUpSerif setModeForGimmic;
  /// <summary>
  /// Only the first matching name is used. Any name containing "Shelf" but not "Bg", other than
  /// the kitchen and master-room shelves, goes to the floor shelf line before the exact-name
  /// checks. The OFF mode turns off all close-up lines for the stage.
  /// </summary>
  public void GimmicUpSerifs(string _name)
  {
	if(setModeForGimmic == OnUpSerif.OFF)
	{
		return;
	}

    // For example, "UpKitchenShelf" fails this test because of its exclusion and then reaches its
    // own exact match below. A name containing "Bg" skips the floor shelf line.
    if (_name.Contains("Shelf") && !_name.Contains("Bg") && !_name.Contains("UpKitchenShelf") && !_name.Contains("UpMasterRoomShelf"))
    {
      FloorShelfSerif(_name);
    }
    else if (_name.Contains("FloorPic"))
    {
      FloorPictureSerif();
    }
    else if (_name == "UpKitchenShelf")
    {
      KitchenShelfSerif();
    }
    else if (_name == "UpMasterRoomShelf")
    {
      MasterRoomShelfSerif();
    }
    else if (_name == "UpFloorMirror")
    {
      FloorMirrorSerif();
    }
    else if (_name == "EntranceKey")
    {
      EntrancekeySerif();
    }
    else if (_name == "UpTenkey")
    {
      TenkeySerif();
    }
    else if (_name == "UpStepTop")
    {
      StepTopSerif();
    }
    else if (_name == "UpStep")
    {
      St2CarpetSerif();
    }
    else if (_name == "UpClock")
    {
      St3ClockSerif();
    }
    else if (_name == "UpUnderClock")
    {
      St3UnderClockSerif();
    }
    else if (_name == "UpCake")
    {
      St3CakeSerif();
    }
    else if(_name == "UpPaper")
    {
      St7PaperSerif();
    }
    else if(_name == "UpDoll")
    {
      St7DollSerif();
    }
    else if(_name == "UpTenkeyBox")
    {
      St7BoxSerif();
    }
    else if(_name == "UpFlower")
    {
      St8VaseSerif();
    }
    else if (_name == "UpLeftLamp")
    {
      St10LeftLampSerif();
    }
    else if (_name == "UpRightLamp")
    {
      St10RightLampSerif();
    }
    else if (_name == "UpYellowball")
    {
      St10BallSerif();
    }
    else if (_name == "UpBone")
    {
      St11BornSerif();
    }
    else if (_name == "UpLeftPipeUp")
    {
      St11LeftNailSerif();
    }
    else if (_name == "UpRightPipeUp")
    {
      St11RightNailSerif();
    }
    else if (_name == "UpPipeBase")
    {
      St11RoofPipeSerif();
    }
    else if (_name == "UpBook")
    {
      St12BookSerif();
    }
    else if (_name == "UpItemBox")
    {
      St13DustInBoxSerif();
    }
    else if (_name == "UpHexaBox")
    {
      St14HexaBoxSerif();
    }
  }
  #endregion

  #region ItemUpSerif
  protected OnUpSerif setModeForItemUp;
  /// <summary>
  /// Matches exact item names only; any other name does nothing. OFF mode suppresses every item
  /// line for the stage.
  /// </summary>
  public void ItemUpSerifs(string _name)
  {
	if(setModeForItemUp == OnUpSerif.OFF)
	{
		return;
	}

    if (_name == "st1_key")
    {
      St1KeySerif();
    }
    else if (_name == "st2_arm")
    {
      St2ArmSerif();
    }
    else if (_name == "st2_handle")
    {
      St2HandleSerif();
    }
    else if (_name == "st3_key")
    {
      St3KeySerif();
    }
    else if (_name == "st3_knife" )
    {
      St3KinfeSerif();
    }
    else if (_name == "st4_ring")
    {
      St4RingSerif();
    }
    else if (_name == "st5_key" )
    {
      St5KeySerif();
    }
    else if (_name == "st6_meat" )
    {
      St6MeetSerif();
    }
    else if (_name == "st7_pencil" )
    {
      St7PencilSerif();
    }
    else if (_name == "st7_key" )
    {
      St7KeySerif();
    }
    else if (_name == "chara_hat" )
    {
      St7HatSerif();
    }
    else if (_name == "st8_schop" )
    {
      St8SchopSerif();
    }
    else if (_name == "st8_backyard_key" )
    {
      St8KeySerif();
    }
    else if (_name == "st9_photo_up" )
    {
      St9PictureFrameSerif();
    }
    else if (_name == "st9_key" )
    {
      St9KeySerif();
    }
    else if (_name == "st10_knife" )
    {
      St10KinfeSerif();
    }
    else if (_name == "st10_key_2" )
    {
      St10KeySerif();
    }
    else if (_name == "st11_coin_up" )
    {
      St11CoinSerif();
    }
    else if (_name == "st11_pipe")
    {
      St11PipeSerif();
    }
    else if (_name == "st12_bottle" )
    {
      St12BottleSerif();
    }
    else if (_name == "st13_harigane" )
    {
      St13WireSerif();
    }
    else if (_name == "st13_ring_up" )
    {
      St13RingSerif();
    }
    else if (_name == "st13_jewel" )
    {
      St13JewelSerif();
    }
    else if (_name == "st14_nuno_up" )
    {
      St14HintMemoSerif();
    }
    else if (_name == "st14_jewel" )
    {
      St14JewelSerif();
    }
    else if (_name == "st15_rouya_key" )
    {
      St15Key0Serif();
    }
    else if (_name == "st15_underground_key" )
    {
      St15Key1Serif();
    }
    else if (_name == "st15_scissors" )
    {
      St15ScissorSerif();
    }

  }
  #endregion

  /// <summary>
  /// Invoked when "WordsAdbance" is touched. While it is null, that touch does nothing.
  /// </summary>
  protected System.Action ConverSation;
  #region TouchActionFor2D

  /// <summary>
  /// "WordsClose" closes any close-up view and repairs the floor shelf doors; the two close buttons
  /// only repair the doors. TouchAction2D runs after every touch, matched or not.
  /// </summary>
  public void CommonTouchAction2D(Transform _2Dhit)
  {
    if (_2Dhit.name == "WordsAdbance")
    {
      if (ConverSation != null)
      {
        ConverSation();
      }
    }
    else if (_2Dhit.name == "WordsClose")
    {
      CloseUpGimmic();
      CloseFloorShelfDoors();
    }
    else if (_2Dhit.name == "BtnClose" || _2Dhit.name == "BtnClose2")
    {
      CloseFloorShelfDoors();
    }
    TouchAction2D(_2Dhit);
  }
  protected virtual void TouchAction2D(Transform _hit) { }
  /// <summary>
  /// Closes only the views whose flags are set, in the same order that StageClear uses.
  /// </summary>
  void CloseUpGimmic()
  {
    if (btnManager.gimmicUpFlg)
    {
      btnManager.GimmicClose(false);
    }
    if (btnManager.gimmicItemUpFlg)
    {
      btnManager.GimmicItemClose();
    }
  }
  #endregion
  #region GameTextData読み込み
  /// <summary>
  /// Returns the last valid line index, not the count. Four lines give 3, and an empty conversation
  /// gives -1.
  /// </summary>
  protected int GetSerifLength(int _no)
  {
    return stageSerif.Conversation[_no].SeirfData.Count - 1;
  }
  protected GameTextData.CharaName GetConversationChara(int _oneNo, int _twoNo)
  {
    return stageSerif.Conversation[_oneNo].SeirfData[_twoNo].Chara;
  }
  protected GameTextData.CharaName GetStageChara(int _no)
  {
    return stageSerif.ShortTextData[_no].Chara;
  }
  protected GameTextData.CharaFaceType GetStageFace(int _no)
  {
    return stageSerif.ShortTextData[_no].Face;
  }

  #endregion

  #region Character
  /// <summary>
  /// The sound plays before the name checks, so it plays even when no name matches. The checks run
  /// in the order Foru, then Volg, then Sol. MariaSerif is not reached from this router.
  /// </summary>
  void SetCharactorsSerif(Transform _hit)
  {
    AudioController.Play("アイテムゲット_アイテムアップ");
    if (_hit.name.Contains("Foru"))
    {
      FolmeedSerif();
    }
    else if (_hit.name.Contains("Volg"))
    {
      VolgSerif();
    }
    else if (_hit.name.Contains("Sol"))
    {
      SolcieSerif();
    }
  }
  protected virtual void FolmeedSerif() { }
  protected virtual void VolgSerif() { }
  protected virtual void SolcieSerif() { }
  protected virtual void MariaSerif() { }
  #endregion

  #region StreamSerif
  /// <summary>
  /// Common indices mean the same line in every stage. Stage indices are read from the current
  /// stage's table, so index 0 is a different line in stage 3 and in stage 7.
  /// </summary>
  protected string LoadCommomSerif(int _no)
  {
    return commonSerif.ShortTextData[_no].Serif;
  }
  protected string LoadStageSerif(int _no)
  {
    return stageSerif.ShortTextData[_no].Serif;
  }
  protected string LoadCommonConversation(int _oneNo, int _twoNo)
  {
    return commonSerif.Conversation[_oneNo].SeirfData[_twoNo].Serif;
  }
  protected GameTextData.CharaName LoadCommonConversationChara(int _oneNo, int _twoNo)
  {
    return commonSerif.Conversation[_oneNo].SeirfData[_twoNo].Chara;
  }
  protected GameTextData.CharaFaceType LoadCommonFace(int _oneNo, int _twoNo)
  {
    return commonSerif.Conversation[_oneNo].SeirfData[_twoNo].Face;
  }

  protected string LoadStageConversation(int _oneNo, int _twoNo)
  {
    return stageSerif.Conversation[_oneNo].SeirfData[_twoNo].Serif;
  }
  protected GameTextData.CharaName LoadStageConversationChara(int _oneNo, int _twoNo)
  {
    return stageSerif.Conversation[_oneNo].SeirfData[_twoNo].Chara;
  }
  protected GameTextData.CharaFaceType LoadStageFace(int _oneNo, int _twoNo)
  {
    return stageSerif.Conversation[_oneNo].SeirfData[_twoNo].Face;
  }
  #endregion

  #region Common Serif

  /// <summary>
  /// Input is blocked before the text changes and is unblocked only after the old text is back, so
  /// a touch cannot land during the 0.8 s swap.
  /// </summary>
  protected virtual IEnumerator SetUnMatchSerif()
  {
    string pretext = serifManager.WordsText.text;
    btnManager.EnableDefence();
    serifManager.SetText("違うみたい・・・");
    yield return new WaitForSeconds(0.8f);
    serifManager.SetText(pretext);
    btnManager.DisableDefece();
  }
  protected virtual void CantOpenDoorSerif()
  {
    serifManager.HideChara();
    serifManager.EnableUpSerif(LoadCommomSerif(0), GameTextData.CharaName.O_gami);
  }
  protected virtual void LockedDoorSerif()
  {
    AudioController.Play("箱がや戸棚の空いた音");
    serifManager.HideChara();
    serifManager.EnableUpSerif(LoadCommomSerif(1), GameTextData.CharaName.O_gami);
  }
  /// <summary>
  /// The common close-up lines use the fixed indices 0 to 7, 10 and 12. Index 11 belongs to
  /// UnMatcTenkey.
  /// </summary>
  protected virtual void FloorShelfSerif(string _name)
  {
    serifManager.EnableUpSerif(LoadCommomSerif(2), GameTextData.CharaName.O_gami);
  }
  protected virtual void FloorPictureSerif()
  {
    serifManager.EnableUpSerif(LoadCommomSerif(3), GameTextData.CharaName.O_gami);
  }
  protected virtual void FloorMirrorSerif()
  {
    serifManager.EnableUpSerif(LoadCommomSerif(4), GameTextData.CharaName.O_gami);
  }
  protected virtual void KitchenShelfSerif()
  {
    serifManager.EnableUpSerif(LoadCommomSerif(5), GameTextData.CharaName.O_gami);
  }
  protected virtual void MasterRoomShelfSerif()
  {
    serifManager.EnableUpSerif(LoadCommomSerif(6), GameTextData.CharaName.O_gami);
  }
  protected virtual void EntrancekeySerif()
  {
    serifManager.EnableUpSerif(LoadCommomSerif(7), GameTextData.CharaName.O_gami);
  }
  protected virtual void TenkeySerif()
  {
    serifManager.EnableUpSerif(LoadCommomSerif(10), GameTextData.CharaName.O_gami);
  }
  protected virtual void StepTopSerif()
  {
    serifManager.EnableUpSerif(LoadCommomSerif(12), GameTextData.CharaName.O_gami);
  }
  #endregion

  #region ステージの調べるとき
  /// <summary>
  /// Stage close-up lines from here to St7 use EnableUpSerif with O_gami. From St8 on, they set
  /// O_gami and then the text directly. Each handler picks an index in its own stage's table.
  /// </summary>
  protected virtual void St2CarpetSerif()
  {
    serifManager.EnableUpSerif(LoadStageSerif(0),GameTextData.CharaName.O_gami);
  }
  protected virtual void St3ClockSerif()
  {
    serifManager.EnableUpSerif(LoadStageSerif(0),GameTextData.CharaName.O_gami);
  }
  protected virtual void St3UnderClockSerif()
  {
    serifManager.EnableUpSerif(LoadStageSerif(1),GameTextData.CharaName.O_gami);
  }
  protected virtual void St3CakeSerif()
  {
    serifManager.EnableUpSerif(LoadStageSerif(2),GameTextData.CharaName.O_gami);
  }
  protected virtual void St7PaperSerif()
  {
    serifManager.EnableUpSerif(LoadStageSerif(0), GameTextData.CharaName.O_gami);
  }
  protected virtual void St7DollSerif()
  {
    serifManager.EnableUpSerif(LoadStageSerif(1), GameTextData.CharaName.O_gami);
  }
  protected virtual void St7BoxSerif()
  {
    serifManager.EnableUpSerif(LoadStageSerif(2), GameTextData.CharaName.O_gami);
  }
  /// <summary>
  /// Stage 8 uses index 0 for the vase; its items use 1 and 2.
  /// </summary>
  protected virtual void St8VaseSerif()
  {
    serifManager.SetO_Gami();
    serifManager.SetText(LoadStageSerif(0));
  }
  protected virtual void St10LeftLampSerif()
  {
    serifManager.SetO_Gami();
    serifManager.SetText(LoadStageSerif(0));
  }
  protected virtual void St10RightLampSerif()
  {
    serifManager.SetO_Gami();
    serifManager.SetText(LoadStageSerif(0));
  }
  protected virtual void St11LeftNailSerif()
  {
    serifManager.SetO_Gami();
    serifManager.SetText(LoadStageSerif(1));
  }
  protected virtual void St11RightNailSerif()
  {
    serifManager.SetO_Gami();
    serifManager.SetText(LoadStageSerif(1));
  }
  protected virtual void St11RoofPipeSerif()
  {
    serifManager.SetO_Gami();
    serifManager.SetText(LoadStageSerif(3));
  }
  protected virtual void St11BornSerif()
  {
    serifManager.SetO_Gami();
    serifManager.SetText(LoadStageSerif(5));
  }
  protected virtual void St12BookSerif()
  {
    serifManager.SetO_Gami();
    serifManager.SetText(LoadStageSerif(0));
  }
  protected virtual void St13DustInBoxSerif()
  {
    serifManager.SetO_Gami();
    serifManager.SetText(LoadStageSerif(0));
  }
  protected virtual void St14HexaBoxSerif()
  {
    serifManager.SetO_Gami();
    serifManager.SetText(LoadStageSerif(1));
  }
  #endregion

  #region ステージのアイテムを持ったとき
  /// <summary>
  /// Each item handler sets O_gami and then shows one line from the current stage's table. Within a
  /// stage, item indices sit beside its close-up indices. For stage 7, the close-ups use 0 to 2 and
  /// pencil, key and hat use 3, 5 and 6.
  /// </summary>
  protected virtual void St1KeySerif() 
	{
		serifManager.SetO_Gami ();
    serifManager.SetText(LoadStageSerif(0));
	}
  protected virtual void St2HandleSerif()
  {
    serifManager.SetO_Gami();
    serifManager.SetText(LoadStageSerif(2));
  }
  protected virtual void St2ArmSerif()
	{
    serifManager.SetO_Gami();
    serifManager.SetText(LoadStageSerif(1));
	}
  protected virtual void St3KeySerif()
  {
    serifManager.SetO_Gami();
    serifManager.SetText(LoadStageSerif(3));
  }
  protected virtual void St3KinfeSerif()
  {
    serifManager.SetO_Gami();
    serifManager.SetText(LoadStageSerif(4));
  }
  protected virtual void St4RingSerif()
  {
    serifManager.SetO_Gami();
    serifManager.SetText(LoadStageSerif(4));
  }
  protected virtual void St5KeySerif()
  {
    serifManager.SetO_Gami();
    serifManager.SetText(LoadStageSerif(0));
  }
  protected virtual void St6MeetSerif()
  {
    serifManager.SetO_Gami();
    serifManager.SetText(LoadStageSerif(0));
  }
  protected virtual void St7PencilSerif()
  {
	serifManager.SetO_Gami ();
    serifManager.SetText(LoadStageSerif(3));
  }
  protected virtual void St7KeySerif()
  {
	serifManager.SetO_Gami ();
    serifManager.SetText(LoadStageSerif(5));
  }
  protected virtual void St7HatSerif()
  {
	serifManager.SetO_Gami ();
    serifManager.SetText(LoadStageSerif(6));
  }
  protected virtual void St8SchopSerif()
  {
	serifManager.SetO_Gami ();
    serifManager.SetText(LoadStageSerif(1));
  }
  protected virtual void St8KeySerif()
  {
	serifManager.SetO_Gami ();
    serifManager.SetText(LoadStageSerif(2));
  }
  protected virtual void St9PictureFrameSerif()
  {
    serifManager.SetO_Gami();
    serifManager.SetText(LoadStageSerif(0));
  }
  protected virtual void St9KeySerif()
  {
    serifManager.SetO_Gami();
    serifManager.SetText(LoadStageSerif(1));
  }
  protected virtual void St10BallSerif()
  {
    serifManager.SetO_Gami();
    serifManager.SetText(LoadStageSerif(2));
  }
  protected virtual void St10KinfeSerif()
  {
    serifManager.SetO_Gami();
    serifManager.SetText(LoadStageSerif(3));
  }
  protected virtual void St10KeySerif()
  {
    serifManager.SetO_Gami();
    serifManager.SetText(LoadStageSerif(4));
  }
  protected virtual void St11PipeSerif()
  {
    serifManager.SetO_Gami();
    serifManager.SetText(LoadStageSerif(4));
  }
  protected virtual void St11CoinSerif()
  {
    serifManager.SetO_Gami();
    serifManager.SetText(LoadStageSerif(0));
  }
  protected virtual void St12BottleSerif()
  {
    serifManager.SetO_Gami();
    serifManager.SetText(LoadStageSerif(2));
  }
  /// <summary>
  /// Stage 13 items use 3, 4 and 5, after its item box line at 0.
  /// </summary>
  protected virtual void St13WireSerif()
  {
    serifManager.SetO_Gami();
    serifManager.SetText(LoadStageSerif(3));
  }
  protected virtual void St13RingSerif()
  {
    serifManager.SetO_Gami();
    serifManager.SetText(LoadStageSerif(4));
  }
  protected virtual void St13JewelSerif()
  {
    serifManager.SetO_Gami();
    serifManager.SetText(LoadStageSerif(5));
  }
  /// <summary>
  /// Stage 14 uses 3 for the memo and 2 for the jewel, around the hexagonal box line at 1.
  /// </summary>
  protected virtual void St14HintMemoSerif()
  {
    serifManager.SetO_Gami();
    serifManager.SetText(LoadStageSerif(3));
  }
  protected virtual void St14JewelSerif()
  {
    serifManager.SetO_Gami();
    serifManager.SetText(LoadStageSerif(2));
  }
  protected virtual void St15Key0Serif()
  {
	serifManager.SetO_Gami ();
    serifManager.SetText(LoadStageSerif(0));
  }
  protected virtual void St15Key1Serif()
  {
	serifManager.SetO_Gami ();
    serifManager.SetText(LoadStageSerif(1));
  }
  protected virtual void St15ScissorSerif()
  {
	serifManager.SetO_Gami ();
    serifManager.SetText(LoadStageSerif(2));
  }
  #endregion
}
