/*
 * Plays stage scenes through their shared managers: the room number held by the button manager;
 * the UI manager's menu, map, ads, report links and clear flow; the item slots; and the
 * conversation window. Each test builds only the objects it needs, loads a stage with Play or
 * Scene.Stage, taps objects by name and steps simulated time. Most taps are spaced by 0.2–0.3 s of
 * play, because a tap that comes too soon after the previous one is ignored, as the first test
 * shows with BtnClose.
 */
using UnityEngine;
using NendUnityPlugin.AD;
using static Player;

/// <summary>The shared stage managers played through stage scenes.</summary>
public class StagePlayTests
{
	static T Find<T>(string name) { return GameObject.Find(name).GetComponent<T>(); }
	/// <summary>
	/// Reads the name of the sprite definition an object currently shows. This is how slot contents
	/// and on/off boxes are checked.
	/// </summary>
	static string Sprite(string name) { return Find<tk2dSprite>(name).GetCurrentSpriteDef().name; }
	static bool AdShown(string ad) { return Find<NendAdBanner>(ad).IsShown; }
	/// <summary>
	/// Accepts positions whose squared distance is below 1e-4, that is, within 0.01.
	/// </summary>
	static void Near(Vector3 want, Vector3 got) { Assert.True((want - got).sqrMagnitude < 1e-4f, want + " != " + got); }

	/// <summary>Loads stage n and plays its start conversation through to the closed window.</summary>
	static void Play(int n, System.Action build = null, string[] ups = null, string[] itemUps = null)
	{
		Scene.Stage(n, build, ups, itemUps);
		Scene.Advance();
		// Closing only when the close button is up lets Play serve openings that are still running
		// after Advance.
		if (Shown("WordsClose")) Scene.Tap("WordsClose");
	}

	[Fact]
	public void TapsReachButtonsBeforeTheGameAndTheDefenceBlocksThem()
	{
		Scene.New();
		Play(12, () =>
		{
			Set("startRoom", 15);
			Put("Gimmic_UpFloorMirror", 15);
		}, new[] { "UpFloorMirror" });
		Assert.Equal(15, Scene.Btn.StateNo);
		// BtnClose tapped straight after opening is not taken, so the close-up flag stays set
		// until 0.2 s have passed.
		Scene.Tap("Gimmic_UpFloorMirror");
		Scene.Tap("BtnClose");
		Assert.True(Scene.Btn.gimmicUpFlg);
		Engine.Run(0.2f);
		Scene.Tap("BtnClose");
		Assert.False(Scene.Btn.gimmicUpFlg);

		// BtnManager moves 15 -> 16 before Stage12 reads the room, so Maria's talk starts.
		Scene.Tap("BtnRight");
		Assert.Equal(16, Scene.Btn.StateNo);
		Assert.Equal("st12 conversation 1 line 0", Text);
		Assert.True(Shown("WordsAdbance"));
	}

	[Fact]
	public void ArrowsReturnAndGoToMoveBetweenRooms()
	{
		Scene.New();
		// GoToPrisonFloor sits in room 3 and jumps to room 14.
		Play(14, () => Put("GoToPrisonFloor", 3));
		var marks = Scene.Get<UISprite[]>(Scene.UI, "mapMark");
		var mapShow = GameObject.Find("MapShowBtn");
		Assert.True(Shown("BtnReturn"));
		Assert.False(Shown("BtnLeft") || Shown("BtnRight"));

		// From the start room, BtnReturn leads to room 1, which the session records, and all three
		// arrows show there.
		Scene.Tap("BtnReturn");
		Assert.Equal(1, Session.GetInt("部屋番号", -1));
		Assert.True(Shown("BtnLeft") && Shown("BtnRight") && Shown("BtnReturn"));
		// BtnLeft from room 1 reaches room 3. That room moves to the origin while rooms 1 and 0
		// sit at x 300 and x 100. The location sprite and the one lit map mark follow room 3.
		Scene.Tap("BtnLeft");
		Assert.Equal(3, Scene.Btn.StateNo);
		Assert.Equal(Vector3.zero, Scene.Room(3).position);
		Assert.Equal(new Vector3(300, 0, 0), Scene.Room(1).position);
		Assert.Equal(new Vector3(100, 0, 0), Scene.Room(0).position);
		Assert.Equal("room_3", Scene.Get<tk2dSprite>(Scene.UI, "locationName").GetCurrentSpriteDef().name);
		Assert.Equal(new[] { 3 }, Enumerable.Range(0, marks.Length).Where(i => marks[i].gameObject.activeSelf));
		// Room 3 is an end, so only the right arrow is left.
		Assert.False(Shown("BtnLeft") || Shown("BtnReturn"));
		Assert.True(Shown("BtnRight"));

		// Room 14 shows the room_13 location name, and the map button's collider is off there.
		Scene.Tap("GoToPrisonFloor");
		Assert.Equal(14, Scene.Btn.StateNo);
		Assert.Equal("room_13", Scene.Get<tk2dSprite>(Scene.UI, "locationName").GetCurrentSpriteDef().name);
		Assert.False(mapShow.GetComponent<Collider>().enabled);
		Scene.Tap("BtnRight");
		Assert.Equal(15, Scene.Btn.StateNo);
		Assert.True(Shown("BtnLeft") && Shown("BtnRight"));
	}

	[Fact]
	public void CloseUpsStackAndCloseBackUp()
	{
		Scene.New();
		Play(14, () =>
		{
			Put("Gimmic_UpBox", 0);
			// The keypad close-up is placed inside the box close-up, so opening it stacks a second
			// level.
			Put("Gimmic_UpTenkey", Scene.Up("UpBox"));
			foreach (var shelf in new[] { "UpKitchenShelf", "UpMasterRoomShelf", "UpLeftShelf1F" }) Put("Gimmic_" + shelf, 0);
		}, new[] { "UpBox", "UpTenkey", "UpKitchenShelf", "UpMasterRoomShelf", "UpLeftShelf1F" });
		var box = Scene.Up("UpBox");
		var tenkey = Scene.Up("UpTenkey");
		Vector3 boxAt = box.position, tenkeyAt = tenkey.position;
		// A close-up moves to the zoom spot and keeps its own z.
		Func<Vector3, Vector3> up = p => new Vector3(3.2f, 4.8f, p.z);

		Scene.Tap("Gimmic_UpBox");
		Near(up(boxAt), box.position);
		Engine.Run(0.2f);
		// Opening the keypad from inside the box sends the box back to its own spot, raises the
		// keypad and shows common short 10.
		Scene.Tap("Gimmic_UpTenkey");
		Near(boxAt, box.position);
		Near(up(tenkeyAt), tenkey.position);
		Assert.Equal("common short 10", Text);
		Assert.True(Shown("BtnClose") && Shown("Words"));
		Engine.Run(0.2f);

		// Each BtnClose undoes one level. First the keypad goes back and the box comes up again;
		// then the box goes back, the close-up flag clears and the return arrow shows.
		Scene.Tap("BtnClose");
		Near(up(boxAt), box.position);
		Near(tenkeyAt, tenkey.position);
		Assert.True(Shown("BtnClose"));
		Engine.Run(0.2f);
		Scene.Tap("BtnClose");
		Assert.False(Scene.Btn.gimmicUpFlg);
		Near(boxAt, box.position);
		Assert.False(Shown("Words"));
		Assert.True(Shown("BtnReturn"));

		// The kitchen and master-room shelves have lines of their own; any other shelf the floor shelf's.
		foreach (var (shelf, line) in new[] { ("UpKitchenShelf", 5), ("UpMasterRoomShelf", 6) })
		{
			Engine.Run(0.2f);
			Scene.Tap("Gimmic_" + shelf);
			Assert.Equal("common short " + line, Text);
			Engine.Run(0.2f);
			Scene.Tap("BtnClose");
		}
		Engine.Run(0.2f);
		Scene.Tap("Gimmic_UpLeftShelf1F");
		// The floor shelf's line is common short 2.
		Assert.Equal("common short 2", Text);
	}

	[Fact]
	public void ItemsFillSlotsAndAreSelectedOpenedUsedAndChanged()
	{
		Scene.New();
		Play(6, () =>
		{
			// Item0 and Item1 are the knife and the first state of the meat. Item2–Item6 are five
			// fillers for the overflow at the end. ItemMeat sits in the meat's item close-up.
			Put("Item0", 0, "st3_knife");
			Put("Item1", 0, "st6_meat_1");
			for (int i = 2; i <= 6; i++) Put("Item" + i, 0, "thing" + i);
			Put("ItemMeat", ItemUp("st6_meat"));
		}, itemUps: new[] { "st3_knife", "st6_meat" });
		// A pickup hides its object and puts its sprite in slot 1 at double scale, with its own
		// line.
		Scene.Tap("Item0");
		Assert.False(Shown("Item0"));
		Assert.Equal("st3_knife", Sprite("UseItem1"));
		Assert.True(Find<Renderer>("UseItem1").enabled);
		Assert.Equal(new Vector3(2, 2, 1), Find<tk2dSprite>("UseItem1").scale);
		Assert.Equal("st6 short 3", Text);
		Engine.Run(0.3f);
		Scene.Tap("BtnClose2");
		// The meat goes to slot 2, and its item close-up stays open.
		Scene.Tap("Item1");
		Assert.Equal("st6_meat_1", Sprite("UseItem2"));
		Assert.True(Scene.Btn.gimmicItemUpFlg && Shown("BtnClose2"));
		Engine.Run(0.3f);

		// The mistake: cutting the meat with the knife not selected does nothing.
		Scene.Tap("ItemMeat");
		Assert.Equal(new[] { "st3_knife", "st6_meat_1" }, Scene.Items.p_spriteName.Take(2));
		Scene.Tap("BtnClose2");
		Assert.False(Scene.Btn.gimmicItemUpFlg);

		// On a closed close-up, the first tap on a slot selects it (box on) and the second opens
		// its close-up with st6 short 0. Tapping again while it is open closes it and deselects.
		Scene.Tap("UseItem2");
		Assert.Equal("item_box_on", Sprite("UseItemBox2"));
		Scene.Tap("UseItem2");
		Assert.True(Scene.Btn.gimmicItemUpFlg);
		Assert.Equal("st6 short 0", Text);
		Engine.Run(0.3f);
		Scene.Tap("UseItem2");
		Assert.False(Scene.Btn.gimmicItemUpFlg);
		Assert.Equal("item_box_off", Sprite("UseItemBox2"));

		Scene.Tap("UseItem2");
		Scene.Tap("UseItem2");
		Engine.Run(0.3f);
		// BtnClose2 deselects the meat's own slot, though its close-up's name is folded to "st6_meat".
		Scene.Tap("BtnClose2");
		Assert.Equal(new[] { "item_box_off", "item_box_off" }, new[] { Sprite("UseItemBox1"), Sprite("UseItemBox2") });
		// Selected again without opening. Then it is opened, and UseItem1 picks the knife, moving
		// the highlight from box 2 to box 1.
		Scene.Tap("UseItem2");
		Assert.Equal("item_box_on", Sprite("UseItemBox2"));
		Assert.False(Scene.Btn.gimmicItemUpFlg);
		Scene.Tap("UseItem2");
		Engine.Run(0.3f);
		Scene.Tap("UseItem1");
		Assert.Equal("item_box_on", Sprite("UseItemBox1"));
		Assert.Equal("item_box_off", Sprite("UseItemBox2"));
		// With the knife selected and the meat close-up open, the cut works: slot 1's sprite is
		// hidden, the meat becomes st6_meat_2 and st6 short 1 shows.
		Scene.Tap("ItemMeat");
		Assert.False(Find<Renderer>("UseItem1").enabled);
		Assert.Equal("st6_meat_2", Sprite("UseItem2"));
		Assert.Equal("st6 short 1", Text);

		// The freed first slot takes the next pickup; a sixth item finds no slot (and is lost).
		for (int i = 2; i <= 6; i++) { Scene.Tap("BtnClose2"); Scene.Tap("Item" + i); Engine.Run(0.3f); }
		// Five slots in all: thing2 fills the freed slot 1, and thing3 to thing5 take slots 3 to
		// 5.
		Assert.Equal(new[] { "thing2", "st6_meat_2", "thing3", "thing4", "thing5" }, Scene.Items.p_spriteName);
		Assert.Equal("thing2", Sprite("UseItem1"));
		Assert.False(Shown("Item6"));
	}

	[Fact]
	public void MenuShowsTheWebViewRectangleInThatMode()
	{
		Scene.New();
		// The rectanglemode preference is read at load, so it is set before Play. The menu then
		// shows the web-view rectangle, and MenuClose hides it.
		PlayerPrefs.SetString("rectanglemode", "webview");
		Play(14);
		var rect = Find<AdWebViewBanner>("WebViewAdRectangle00");
		Scene.Tap("BtnMenu");
		Assert.True(rect.IsShown);
		Engine.Run(0.3f);
		Scene.Tap("MenuClose");
		Assert.False(rect.IsShown);
	}

	[Fact]
	public void StartConversationFollowsTheData()
	{
		Scene.New();
		Scene.Stage(2);
		// StageSerif[1] holds stage 2's opening, one below the stage number.
		var lines = Scene.Serif.GameData.SerifData.StageSerif[1].Conversation[0].SeirfData;
		var plates = Scene.Serif.NamePlate;
		for (int i = 0; i < lines.Count; i++)
		{
			var l = lines[i];
			Assert.Equal(l.Serif, Text);
			// Every line puts its speaker's plate in the second slot with the first slot hidden.
			// Lines whose Chara is Maria also set the face sprite from Face.
			Assert.Equal("chara_frame_" + l.Chara, plates[1].spriteName);
			Assert.True(plates[1].gameObject.activeSelf);
			Assert.False(plates[0].gameObject.activeSelf);
			if (l.Chara == GameTextData.CharaName.Maria) Assert.Equal("face_maria_" + l.Face, Scene.Serif.Face[1].spriteName);
			// The advance button shows on every line but the last, where WordsClose takes its
			// place.
			Assert.Equal(i < lines.Count - 1, Shown("WordsAdbance"));
			if (i < lines.Count - 1) { Scene.Tap("WordsAdbance"); Engine.Run(0.3f); }
		}
		Assert.Equal("chara_Maria", Scene.Serif.Character[1].spriteName);
		Assert.True(Shown("WordsClose"));
		Scene.Tap("WordsClose");
		Assert.False(Shown("Words"));
		Assert.True(Shown("BtnReturn"));
	}

	[Fact]
	public void MenuMapHintReportAndReview()
	{
		Scene.New();
		NendAdInterstitial.Reset();
		// At a rate of 100, closing the menu once shows exactly one interstitial, as asserted
		// below.
		PlayerPrefs.SetInt("show_interstitial_rate_menu", 100);
		PlayerPrefs.SetString("reviewurl", "https://review.example/app");
		Play(14, () =>
		{
			// Adds a hint button under the menu and a close button inside the hint, and points
			// menuCloseBtn at MenuClose so the hint can switch that collider.
			Scene.Make<UISprite>("BtnHint", GameObject.Find("Menu"));
			Put("BtnHintClose", GameObject.Find("Hint").transform);
			Scene.Set(Scene.UI, "menuCloseBtn", Find<UISprite>("MenuClose"));
		});
		var hint = Scene.Get<AdWebViewMenu>(Scene.UI, "hintObj");
		Assert.Equal(14, hint.HintStage);

		Scene.Tap("BtnMenu");
		Assert.True(Shown("Menu"));
		Assert.False(Shown("BtnReturn"));
		// Opening the menu swaps the two banners for the rectangle ad; closing it swaps them back.
		Assert.True(AdShown("NendAdRectangle00"));
		Assert.False(AdShown("NendAdBanner00") || AdShown("NendAdBanner02"));
		Scene.Tap("BtnHint");
		Assert.True(Shown("Hint") && hint.IsVisible);
		Assert.True(AdShown("NendAdBanner03"));
		// MenuClose is disabled while the hint is open and comes back 0.3 s after the hint closes.
		Assert.False(Find<Collider2D>("MenuClose").enabled);
		Scene.Tap("BtnHintClose");
		Assert.False(Shown("Hint") || hint.IsVisible);
		Engine.Run(0.3f);
		Assert.True(Find<Collider2D>("MenuClose").enabled);
		Scene.Tap("MenuClose");
		Assert.False(Shown("Menu"));
		Assert.False(AdShown("NendAdRectangle00"));
		Assert.True(AdShown("NendAdBanner00") && AdShown("NendAdBanner02"));
		Assert.Single(NendAdInterstitial.Instance.ShownSpots);
		Assert.True(Shown("BtnReturn"));

		var map = Scene.Get<UIPanel>(Scene.UI, "map");
		// The map turns on the defence collider, which stops taps behind it. HideMap takes both
		// down.
		Scene.Tap("MapShowBtn");
		Assert.True(map.gameObject.activeSelf);
		Assert.True(Find<Collider>("DefenceCollider").enabled);
		Scene.UI.HideMap();
		Assert.False(map.gameObject.activeSelf);
		Assert.False(Find<Collider>("DefenceCollider").enabled);

		// OnReport and SetReport open the same mail link, so two identical URLs are recorded.
		Scene.UI.OnReport();
		Scene.UI.SetReport();
		Assert.Equal(2, Application.openedURLs.Count);
		Assert.StartsWith("mailto:support@mail.example?subject=%E8%84%B1", Application.openedURLs[0]);
		Assert.EndsWith("ver103", Application.openedURLs[0]);
		Assert.Equal(Application.openedURLs[0], Application.openedURLs[1]);
		// OnReview marks ReviewFin and opens the stored review link as the third URL.
		Scene.UI.OnReview();
		Assert.Equal("Fin", PlayerPrefs.GetString("ReviewFin"));
		Assert.Equal("https://review.example/app", Application.openedURLs[2]);

		Scene.UI.GoToHome();
		// GoToHome loads Title only after a delay, so 1 s of play runs first.
		Engine.Run(1f);
		Assert.Equal("Title", Application.loadedLevelName);
	}

	[Fact]
	public void KeypadWrapsRestoresAMissAndClearsOnTheCode()
	{
		Scene.New();
		Play(12, () =>
		{
			// Two dials start at 0 and 9, with tap counts to match and the answer 1, 0.
			Set("tenkeyNumber", new[] { Put("Dial0", null, "n_0"), Put("Dial1", null, "n_9") });
			Set("tapTenkeyCount", new[] { 0, 9 });
			Set("tenkeyAnswer", new[] { 1, 0 });
			Put("TenkeyBtn0", 0);
			Put("TenkeyBtn1", 0);
			Set("tnkeyOkBtn", Put("TenkeyOkBtn", 0));
		});
		var before = Text;
		Scene.Tap("TenkeyBtn0");
		Assert.Equal("n_1", Sprite("Dial0"));
		// OK with dial 1 still at 9 is a miss and shows common short 11.
		Scene.Tap("TenkeyOkBtn");
		Assert.Equal("common short 11", Text);
		// A tap during the miss line does not turn the dial. After 1 s the earlier text returns.
		Scene.Tap("TenkeyBtn1");
		Assert.Equal("n_9", Sprite("Dial1"));
		Engine.Run(1f);
		Assert.Equal(before, Text);

		// Now 9 wraps to 0, which matches the answer. OK shows the clear buttons and switches off
		// the OK collider.
		Scene.Tap("TenkeyBtn1");
		Assert.Equal("n_0", Sprite("Dial1"));
		Assert.False(Shown("ClearBtns"));
		Scene.Tap("TenkeyOkBtn");
		Assert.True(Shown("ClearBtns"));
		Assert.False(Find<Collider>("TenkeyOkBtn").enabled);
	}

	[Fact]
	public void CollectionPieceSavesAndAnnouncesOnlyTheFirstTime()
	{
		Scene.New();
		// With Collection0 already saved, the picture's piece is hidden without the announcement.
		// The pen saves Collection2 and plays the announcement once.
		PlayerPrefs.SetString("Collection0", "true");
		Play(14, () =>
		{
			Put("CollectionPicture", 0);
			Put("CollectionPen", 0);
		});
		var announce = Scene.UI.CollectionAnnouns.GetComponent<Animation>();
		Scene.Tap("CollectionPicture");
		Assert.False(Shown("CollectionPicture"));
		Assert.Empty(announce.played);
		Scene.Tap("CollectionPen");
		Assert.False(Shown("CollectionPen"));
		Assert.Equal("true", PlayerPrefs.GetString("Collection2"));
		Assert.Single(announce.played);
	}

	[Fact]
	public void ClearSavesPostsShowsTheBreakAndMovesOn()
	{
		Scene.New();
		Play(2, () => Put("GetArm", 0));
		Scene.Tap("GetArm");
		Assert.True(Shown("ClearBtns"));
		Assert.False(Shown("BtnReturn") || Shown("Words"));
		// The menu does not open while the clear buttons are up.
		Scene.Tap("BtnMenu");
		Assert.False(Shown("Menu"));

		// Two frames after DisableClearBtn the stage is saved as cleared, one clearstage post
		// carries the number 2, and the Joint break shows with the rectangle ad.
		Scene.UI.DisableClearBtn();
		Engine.Frames(2);
		Assert.False(Shown("ClearBtns"));
		Assert.Equal("Clear", PlayerPrefs.GetString("ClearStage2"));
		var post = Assert.Single(ActTransmission.DataTransmission.Posts)[0];
		Assert.Equal(("clearstage", 2), (post.key, post.value));
		Assert.True(Shown("Joint"));
		Assert.True(AdShown("NendAdRectangle00"));
		// Next_Secene loads the following stage, st3.
		Scene.UI.Next_Secene();
		Engine.Frame();
		Assert.Equal("st3", Application.loadedLevelName);

		Scene.New();
		// Stage 15 is loaded without playing its opening. After its clear no Joint shows, and
		// Retry_Secene reloads st15 with a new UI manager.
		Scene.Stage(15, () => { Put("Item0", null, "st15_a"); Put("Item1", null, "st15_b"); });
		Scene.UI.DisableClearBtn();
		Engine.Frames(2);
		Assert.Equal("Clear", PlayerPrefs.GetString("ClearStage15"));
		Assert.False(Shown("Joint"));
		var ui = Scene.UI;
		ui.Retry_Secene();
		Engine.Frame();
		Assert.Equal("st15", Application.loadedLevelName);
		Assert.NotSame(ui, Scene.UI);
		Engine.Run(1f);
		Scene.UI.GoToSelect();
		Engine.Run(1f);
		Assert.Equal("StageSelect", Application.loadedLevelName);
	}
}
