/*
 * Drives the title, opening, stage select, collection and ending screens from scene load to the
 * scene each one finally loads. Each test builds its scene with Scene.Load and wires the manager's
 * private fields by name through Scene.Set. Time moves forward with Engine.Run between presses.
 * Results are read from widget colors, active flags, collider states, prefs, audio records and
 * Application.loadedLevelName.
 */
using UnityEngine;

// The menu and ending screens, each from its start to its result. Buttons are pressed as NGUI does:
// the handler runs only when the button's collider is the front one under the tap.
static class Ngui
{
	public static bool Press(Component button, Action handler)
	{
		// Takes the 2D collider found at the button's own position. The press fails unless that
		// collider belongs to the button's object, so a Cover in front or a disabled collider
		// reads as not pressed.
		var hit = Physics2D.OverlapPoint(button.transform.position);
		if (hit == null || hit.gameObject != button.gameObject) return false;
		// Sets the current trigger for handlers that read it. GetComponent yields null when the
		// button has no UIEventTrigger.
		UIEventTrigger.current = button.GetComponent<UIEventTrigger>();
		handler();
		// Runs one frame after the handler, so the effects it started have taken a frame step
		// before the caller checks them.
		Engine.Frame();
		return true;
	}

	/// <summary>
	/// Clear makes a widget fully transparent, and Off below disables its 2D collider. Plain puts a
	/// widget on a bare object without any collider, so Press can never hit it.
	/// </summary>
	public static T Clear<T>(T w) where T : UIWidget { w.color = new Color(1, 1, 1, 0); return w; }
	public static T Off<T>(T w) where T : UIWidget { w.GetComponent<Collider2D>().enabled = false; return w; }
	public static T Plain<T>(string name) where T : UIWidget { return Scene.Obj(name).AddComponent<T>(); }
	public static bool On(Component c) { return c.GetComponent<Collider2D>().enabled; }
}

public class TitleTests
{
	TitleManager title;
	ActPackage panel;
	UI2DSprite start, select, collection;

	/// <summary>
	/// badEnd goes into the "BadEnd" pref before the scene builds. loadScene is turned into
	/// whatever enum type the title's loadSceneName field holds.
	/// </summary>
	void Load(string badEnd, int loadScene)
	{
		Scene.New();
		PlayerPrefs.SetString("BadEnd", badEnd);
		Scene.Load("Title", () =>
		{
			title = Scene.Obj("TitleManager").AddComponent<TitleManager>();
			panel = Scene.Obj("ActPackage").AddComponent<ActPackage>();
			panel.enableDisplay = true;
			Scene.Set(title, "actPackage", panel);
			var fade = Ngui.Clear(Scene.Cover<UISprite>("Fade"));
			fade.gameObject.SetActive(false);
			Scene.Set(title, "fadesprite", fade);
			Scene.Set(title, "collectionBtn", collection = Scene.Make<UI2DSprite>("BtnCollection"));
			start = Scene.Make<UI2DSprite>("BtnStart");
			select = Scene.Make<UI2DSprite>("BtnSelect");
			// Reads the enum type from the field's current boxed value, so the test does not need
			// to name that type.
			var kind = Scene.Get<object>(title, "loadSceneName").GetType();
			Scene.Set(title, "loadSceneName", Enum.ToObject(kind, loadScene));
		});
		Engine.Frame();
	}

	[Fact]
	public void StartsLockedAndStartOpensTheStory()
	{
		Load("True", 0); // not exactly "true": the collection stays locked
		// Loading the title posts exactly one record, saves "ReviewOK" under "AnswerReview" and
		// starts the game music.
		Assert.Single(ActTransmission.DataTransmission.Posts);
		Assert.True(panel.IsShown);
		Assert.Equal("ReviewOK", PlayerPrefs.GetString("AnswerReview"));
		Assert.Equal("ゲーム中BGM", AudioController.Music);
		Assert.Equal(Color.gray, collection.color);
		// Locked means a gray collection button whose press fails.
		Assert.False(Ngui.Press(collection, title.OnpressCollectionBtn));
		title.OnActPackageClose();
		Assert.False(panel.IsShown);
		// Start succeeds, Select fails here, and after 2.6 s the OP scene is loaded with the OP
		// sound played.
		Assert.True(Ngui.Press(start, title.OnPressStartBtn));
		Assert.False(Ngui.Press(select, title.OnpressSelectBtn));
		Assert.Contains("OP", AudioController.Played);
		Engine.Run(2.6f);
		Assert.Equal("OP", Application.loadedLevelName);
	}

	[Theory]
	[InlineData("Start", "st1")]
	[InlineData("Select", "StageSelect")]
	[InlineData("Collection", "Collection")]
	public void AfterTheBadEndEachButtonLoadsItsScene(string button, string scene)
	{
		// The exact "true" unlocks the collection, which shows white. With loadScene 1, Start
		// leads to st1 rather than OP.
		Load("true", 1);
		Assert.Equal(Color.white, collection.color);
		var pressed = button == "Start" ? Ngui.Press(start, title.OnPressStartBtn)
			: button == "Select" ? Ngui.Press(select, title.OnpressSelectBtn)
			: Ngui.Press(collection, title.OnpressCollectionBtn);
		Assert.True(pressed);
		Engine.Run(2.6f);
		Assert.Equal(scene, Application.loadedLevelName);
	}
}

public class OpeningTests
{
	[Fact]
	public void FiveTapsPageTheStoryThenLoadStage1Once()
	{
		Scene.New();
		Opening op = null;
		UISprite adbance = null, text = null;
		tk2dSprite bg = null;
		Scene.Load("OP", () =>
		{
			op = Scene.Obj("Opening").AddComponent<Opening>();
			var fade = Scene.Cover<UISprite>("Fade");
			fade.gameObject.SetActive(false);
			Scene.Set(op, "fadeSprite", fade);
			Scene.Set(op, "adbanceBtn", adbance = Scene.Make<UISprite>("BtnAdbance"));
			Scene.Set(op, "opText", text = Scene.Make<UISprite>("OpText"));
			Scene.Set(op, "bgImage", bg = Scene.Make<tk2dSprite>("Bg"));
		});
		int loads = 0;
		// Counts loads of st1, so a double transition would show up as 2.
		Engine.Scenes["st1"] = () => loads++;
		Engine.Frame();
		Assert.Equal("タイトル_OP_ループ", AudioController.Music);
		// The advance button refuses the first press; it works once 1.1 s have passed.
		Assert.False(Ngui.Press(adbance, op.AdbanceOpeningText));
		Engine.Run(1.1f);
		// Pages 2 to 5 each take one press and 1.1 s of waiting, and the background stays bg_1
		// throughout.
		for (int page = 2; page <= 5; page++)
		{
			Assert.True(Ngui.Press(adbance, op.AdbanceOpeningText));
			Assert.Equal("op_serif_0" + page, text.spriteName);
			Assert.Equal("bg_1", bg.GetCurrentSpriteDef().name);
			Engine.Run(1.1f);
		}
		// The sixth press leaves the opening. The next press fails and the text stays on page 5.
		Assert.True(Ngui.Press(adbance, op.AdbanceOpeningText));
		Assert.False(Ngui.Press(adbance, op.AdbanceOpeningText)); // a tap after leaving
		Assert.Equal("op_serif_05", text.spriteName);
		// 1.6 s later st1 has loaded, and only once.
		Engine.Run(1.6f);
		Assert.Equal("st1", Application.loadedLevelName);
		Assert.Equal(1, loads);
	}
}

public class StageSelectTests
{
	SelectManager sel;
	/// <summary>
	/// Index 0 is unused; stages are numbered 1 to 15.
	/// </summary>
	UI2DSprite[] st = new UI2DSprite[16];
	GameObject[] page;

	/// <summary>
	/// Each cleared number i sets "ClearStage"+i to "Clear", and the first collections numbers set
	/// "Collection"+i to "true".
	/// </summary>
	void Load(int collections, params int[] cleared)
	{
		Scene.New();
		foreach (int i in cleared) PlayerPrefs.SetString("ClearStage" + i, "Clear");
		for (int i = 0; i < collections; i++) PlayerPrefs.SetString("Collection" + i, "true");
		Scene.Load("StageSelect", () =>
		{
			var m = Scene.Obj("Managers");
			sel = m.AddComponent<SelectManager>();
			m.AddComponent<UIManager>();
			var pa = m.AddComponent<PlayerAction>();
			var cam = Scene.Obj("UICamera").AddComponent<UICamera>();
			cam.gameObject.AddComponent<Camera>();
			Scene.Set(pa, "uiCamera", cam);
			page = new[] { Scene.Obj("Page1"), Scene.Obj("Page2") };
			Scene.Set(sel, "page", page);
			// Each arrow press moves the scroll view by this amount.
			Scene.Set(sel, "moveValue", 640f);
			for (int n = 1; n <= 15; n++)
			{
				// Stages 1 to 10 go on Page1 and 11 to 15 on Page2, each with a StNo child.
				st[n] = Scene.Make<UI2DSprite>("st" + n, page[n <= 10 ? 0 : 1]);
				st[n].gameObject.AddComponent<UIEventTrigger>();
				Scene.Make<UISprite>("StNo" + n, st[n]);
			}
			// A separate "St3" widget, tapped by name in the second test.
			Scene.Make<UISprite>("St3");
		});
		Engine.Frame();
	}

	[Fact]
	public void ClearedStagesOpenTheirNextAndLockedOnesStayShut()
	{
		Load(4, 1, 2, 5);
		// Cleared 1, 2 and 5 open 1, 2, 3 and 6: each cleared stage opens the next one. Stage 5
		// itself stays shut because 4 is not cleared.
		Assert.Equal(new[] { 1, 2, 3, 6 }, Enumerable.Range(1, 15).Where(n => Ngui.On(st[n])));
		Assert.Equal(Color.gray, st[4].color);
		// With 4 of the 5 collections, Page2 stays hidden and the right arrow does not respond.
		Assert.False(page[1].activeSelf);
		var right = Scene.Get<UI2DSprite>(sel, "rightBtn");
		Assert.False(Ngui.Press(right, sel.RightScroll));
		Scene.Tap(st[4]); // locked: no collider, nothing loads
		Engine.Run(1f);
		Assert.Equal("StageSelect", Application.loadedLevelName);
		Assert.True(Ngui.Press(st[3], sel.MoveScene));
		Engine.Run(1f);
		Assert.Equal("st3", Application.loadedLevelName);
	}

	[Fact]
	public void AllCollectionsOpenPageTwoAndArrows()
	{
		// All 15 stages cleared and all 5 collections unlocked: Page2 shows and every stage is
		// open.
		Load(5, Enumerable.Range(1, 15).ToArray());
		Assert.True(page[1].activeSelf);
		Assert.DoesNotContain(st.Skip(1), s => !Ngui.On(s));
		var view = Scene.Get<UIScrollView>(sel, "scrollView").transform;
		float x = view.localPosition.x;
		Assert.True(Ngui.Press(Scene.Get<UI2DSprite>(sel, "rightBtn"), sel.RightScroll));
		// Right adds 640 to the scroll view's x, and left brings it back to the start.
		Assert.Equal(x + 640, view.localPosition.x);
		Assert.True(Ngui.Press(Scene.Get<UI2DSprite>(sel, "leftBtn"), sel.LeftScroll));
		Assert.Equal(x, view.localPosition.x);
		// Tapping by name goes through PlayerAction's hit test instead of Ngui.Press, and also
		// loads st3.
		Scene.Tap("St3");
		Engine.Run(1f);
		Assert.Equal("st3", Application.loadedLevelName);
	}
}

public class CollectionTests
{
	[Fact]
	public void UnlockedPiecesShowTheirTextAndHomeLoadsTitle()
	{
		Scene.New();
		PlayerPrefs.SetString("Collection1", "true");
		PlayerPrefs.SetString("Collection3", "True"); // not exactly "true": stays locked
		CollectionManager cm = null;
		UI2DSprite[] pieces = null;
		UIPanel textBase = null;
		UISprite area = null, home = null;
		UILabel text = null;
		UI2DSprite close = null;
		Scene.Load("Collection", () =>
		{
			cm = Scene.Obj("CollectionManager").AddComponent<CollectionManager>();
			pieces = Enumerable.Range(0, 5).Select(i => Scene.Make<UI2DSprite>("Collection" + i)).ToArray();
			foreach (var p in pieces) p.Invaild();
			textBase = Scene.Obj("TextBase").AddComponent<UIPanel>();
			area = Ngui.Clear(Scene.Make<UISprite>("TextArea", textBase));
			text = Scene.Make<UILabel>("Text", textBase);
			close = Ngui.Off(Scene.Make<UI2DSprite>("BtnClose", textBase));
			textBase.SetActive(false);
			home = Scene.Make<UISprite>("BtnHome");
			var fade = Ngui.Clear(Scene.Cover<UISprite>("Fade"));
			fade.SetActive(false);
			Scene.Set(cm, "fadesprite", fade);
			Scene.Set(cm, "collection", pieces);
			Scene.Set(cm, "textBase", textBase);
			Scene.Set(cm, "textArea", area);
			Scene.Set(cm, "text", text);
			Scene.Set(cm, "btnClose", close);
			// One text per piece, by index, so pressing piece 1 shows "book".
			Scene.Set(cm, "serif", new List<string> { "picture", "book", "pen", "monster book", "key" });
		});
		Engine.Frame();
		// Only a pref holding exactly "true" unlocks a piece: piece 1 is white, while piece 3 is
		// gray and its press fails.
		Assert.Equal(Color.white, pieces[1].color);
		Assert.Equal(Color.gray, pieces[3].color);
		Assert.False(Ngui.Press(pieces[3], cm.OnpressMonsterBook));
		Assert.True(Ngui.Press(pieces[1], cm.OnpressBook));
		Assert.True(textBase.gameObject.activeSelf);
		Assert.Equal("book", text.text);
		// The close button starts off. It becomes pressable after the text area has faded to alpha
		// 1 within 0.6 s.
		Assert.False(Ngui.On(close));
		Engine.Run(0.6f);
		Assert.Equal(1f, area.color.a);
		Assert.True(Ngui.Press(close, cm.OnPressBtnClose));
		// Closing fades the area back to alpha 0 and hides TextBase.
		Engine.Run(0.6f);
		Assert.Equal(0f, area.color.a);
		Assert.False(textBase.gameObject.activeSelf);
		Assert.True(Ngui.Press(home, cm.OnPressHomeBtn));
		Engine.Run(0.6f);
		Assert.Equal("Title", Application.loadedLevelName);
	}
}

public class EndingTests
{
	[Fact]
	public void BadEndStepsItsLinesThenHomeLoadsTitle()
	{
		Scene.New();
		BadEndManager bad = null;
		UISprite adbance = null;
		UISprite[] eye = null;
		UI2DSprite illness = null, logo = null;
		UI2DSprite[] btns = null;
		UILabel text = null, center = null;
		Scene.Load("BadEnd", () =>
		{
			bad = Scene.Obj("BadEndManager").AddComponent<BadEndManager>();
			// Eight lines; k in the loop below is the index of the line shown.
			Scene.Set(bad, "serif", Enumerable.Range(0, 8).Select(i => "bad " + i).ToList());
			Scene.Set(bad, "fadeSprite", Ngui.Plain<UISprite>("Fade"));
			Scene.Set(bad, "eye", eye = new[] { Scene.Make<UISprite>("EyeTop"), Scene.Make<UISprite>("EyeBottom") });
			Scene.Set(bad, "splush", Enumerable.Range(0, 3).Select(i => Ngui.Clear(Ngui.Plain<UI2DSprite>("Splush" + i))).ToArray());
			Scene.Set(bad, "illness", illness = Ngui.Clear(Ngui.Plain<UI2DSprite>("Illness")));
			Scene.Set(bad, "text", text = Ngui.Plain<UILabel>("Text"));
			Scene.Set(bad, "centerText", center = Ngui.Plain<UILabel>("CenterText"));
			Scene.Set(bad, "logo", logo = Ngui.Clear(Ngui.Plain<UI2DSprite>("Logo")));
			Scene.Set(bad, "btnFrame", Ngui.Clear(Ngui.Plain<UI2DSprite>("BtnFrame")));
			Scene.Set(bad, "adbance", adbance = Scene.Make<UISprite>("BtnAdbance"));
			Scene.Set(bad, "btns", btns = new[] { Ngui.Off(Scene.Make<UI2DSprite>("BtnHome")) });
		});
		Engine.Run(1f);
		Assert.Equal("バッドエンド", AudioController.Music);
		for (int k = 0; k < 8; k++)
		{
			if (k > 0) Assert.True(Ngui.Press(adbance, bad.AdbanceText));
			var shown = k == 0 || k == 3 ? center : text;
			Assert.Equal("bad " + k, shown.text);
			Assert.False((shown == text ? center : text).gameObject.activeSelf);
			if (k == 3) Assert.Equal(40, center.fontSize);
			if (k == 4) Assert.False(eye[0].gameObject.activeSelf);
			Engine.Run(1f);
			if (k == 1 || k == 2) Assert.Equal(k == 1 ? -260f : -240f, eye[1].transform.localPosition.y);
			if (k >= 6) Assert.Equal(k == 6 ? 1f : 0f, illness.color.a);
		}
		// Home cannot be pressed until a press past the last line hides the advance button and the
		// logo has faded in within 5 s. After that, Home plays OP and loads Title.
		Assert.False(Ngui.Press(btns[0], bad.OnPressBtnHome));
		Assert.True(Ngui.Press(adbance, bad.AdbanceText));
		Assert.False(adbance.gameObject.activeSelf);
		Engine.Run(5f);
		Assert.Equal(1f, logo.color.a);
		Assert.True(Ngui.Press(btns[0], bad.OnPressBtnHome));
		Assert.Contains("OP", AudioController.Played);
		Engine.Run(1.6f);
		Assert.Equal("Title", Application.loadedLevelName);
	}

	[Fact]
	public void HappyEndStepsItsLinesThenReviewAndHome()
	{
		Scene.New();
		// The review button is expected to open exactly this stored address.
		PlayerPrefs.SetString("reviewurl", "market://details?id=game");
		HappyEndManager happy = null;
		UISprite adbance = null;
		UI2DSprite book = null;
		UI2DSprite[] logo = null, btns = null;
		UILabel text = null;
		Scene.Load("HappyEnd", () =>
		{
			happy = Scene.Obj("HappyEndManager").AddComponent<HappyEndManager>();
			Scene.Set(happy, "serif", Enumerable.Range(0, 10).Select(i => "happy " + i).ToList());
			Scene.Set(happy, "fadeSprite", Ngui.Plain<UISprite>("Fade"));
			Scene.Set(happy, "adbance", adbance = Scene.Make<UISprite>("BtnAdbance"));
			adbance.SetActive(false);
			Scene.Set(happy, "pictureBase", Ngui.Plain<UISprite>("PictureBase"));
			Scene.Set(happy, "picture", new[] { Ngui.Plain<UI2DSprite>("Picture0"), Ngui.Clear(Ngui.Plain<UI2DSprite>("Picture1")) });
			Scene.Set(happy, "text", text = Ngui.Plain<UILabel>("Text"));
			Scene.Set(happy, "book", book = Ngui.Clear(Ngui.Plain<UI2DSprite>("Book")));
			Scene.Set(happy, "lastText", Ngui.Clear(Ngui.Plain<UILabel>("LastText")));
			Scene.Set(happy, "logo", logo = new[] { Ngui.Clear(Ngui.Plain<UI2DSprite>("Logo0")), Ngui.Clear(Ngui.Plain<UI2DSprite>("Logo1")) });
			Scene.Set(happy, "btnFrame", Ngui.Clear(Ngui.Plain<UI2DSprite>("BtnFrame")));
			Scene.Set(happy, "btns", btns = new[] { Ngui.Off(Scene.Make<UI2DSprite>("BtnHome")), Ngui.Off(Scene.Make<UI2DSprite>("BtnReview")) });
		});
		Engine.Run(1f);
		Assert.False(Ngui.Press(adbance, happy.AdbanceText));
		Engine.Run(5f);
		Assert.Equal("happy 0", text.text);
		for (int k = 1; k < 10; k++)
		{
			Assert.True(Ngui.Press(adbance, happy.AdbanceText));
			Assert.Equal("happy " + k, text.text);
			Assert.Equal(k == 9, AudioController.Music == "ハッピーエンド");
			Engine.Run(0.6f);
			Assert.Equal(k >= 2 && k < 5 ? 1f : 0f, book.color.a);
		}
		// After the last line, review stays unpressable until logo 1 is opaque at 10.5 s. It then
		// saves "Fin" under "ReviewFin" and opens the stored address once.
		Assert.True(Ngui.Press(adbance, happy.AdbanceText));
		Assert.False(Ngui.Press(btns[1], happy.OnPressBtnReview));
		Engine.Run(10.5f);
		Assert.Equal(1f, logo[1].color.a);
		Assert.True(Ngui.Press(btns[1], happy.OnPressBtnReview));
		Assert.Equal("Fin", PlayerPrefs.GetString("ReviewFin"));
		Assert.Equal(new[] { "market://details?id=game" }, Application.openedURLs);
		Assert.True(Ngui.Press(btns[0], happy.OnPressBtnHome));
		Engine.Run(2.2f);
		Assert.Equal("Title", Application.loadedLevelName);
	}

	[Fact]
	public void FinalEndingStepsItsTextThenHomeLoadsTitle()
	{
		Scene.New();
		Ending ed = null;
		UISprite adbance = null, edText = null;
		UI2DSprite[] btns = null;
		tk2dSprite town = null;
		Scene.Load("ED", () =>
		{
			var m = Scene.Obj("Managers");
			// Built the same way as the ad manager in Scene.Stage: its setting comes from
			// AdSetting.json, plus an AdCamera under Managers.
			Scene.Set(m.AddComponent<AdManager>(), "setting", Scene.Asset<AdSetting>("AdSetting.json"));
			Scene.Obj("AdCamera", m).AddComponent<tk2dCamera>();
			ed = Scene.Obj("Ending").AddComponent<Ending>();
			Scene.Set(ed, "fadeSprite", Scene.Cover<UISprite>("Fade"));
			Scene.Set(ed, "resultBtns", btns = new[] { Ngui.Clear(Ngui.Off(Scene.Make<UI2DSprite>("BtnHome"))) });
			Scene.Set(ed, "edText", edText = Scene.Make<UISprite>("EdText"));
			Scene.Set(ed, "adbanceBtn", adbance = Ngui.Off(Scene.Make<UISprite>("BtnAdbance")));
			Scene.Set(ed, "bgCastleTown", town = Scene.Make<tk2dSprite>("BgCastleTown"));
			// BgCastleTown starts invisible; after the four pages it is expected fully opaque.
			town.InVisible();
		});
		Engine.Frame();
		// The loaded level's index must point to ED in Engine.SceneOrder.
		Assert.Equal("ED", Engine.SceneOrder[Application.loadedLevel]);
		Assert.Equal("ED_ループ", AudioController.Music);
		Engine.Run(1.6f);
		// Each of pages 2 to 5 accepts one press, then refuses a second press until 1.3 s have
		// passed.
		for (int k = 1; k <= 4; k++)
		{
			Assert.True(Ngui.Press(adbance, ed.AdbanceText));
			Assert.Equal("ed_st_25_0" + (k + 1), edText.spriteName);
			Assert.False(Ngui.Press(adbance, ed.AdbanceText));
			Engine.Run(1.3f);
		}
		Assert.Equal(1f, town.color.a);
		// Home starts transparent and off. After the final press and 2.5 s it is opaque, and
		// pressing it loads Title.
		Assert.False(Ngui.Press(btns[0], ed.OnPressHomeBtn));
		Assert.True(Ngui.Press(adbance, ed.AdbanceText));
		Engine.Run(2.5f);
		Assert.Equal(1f, btns[0].color.a);
		Assert.True(Ngui.Press(btns[0], ed.OnPressHomeBtn));
		Engine.Run(0.6f);
		Assert.Equal("Title", Application.loadedLevelName);
	}
}
