// Stages 6-10 played from their start to their clear (or stage 10's bad end) through PlayerAction's taps and swipes.
using UnityEngine;

/// <summary>A stage's own objects on the shared stage scene, and a player's moves on it.</summary>
static class Player
{
	/// <summary>Stage n with its objects, its start conversation advanced to the end and the window closed.</summary>
	public static void Start(int n, Action build, string[] ups, string[] itemUps)
	{
		Scene.New();
		Scene.Stage(n, build, ups, itemUps);
		Assert.Equal("st" + n + " conversation 0 line 0", Text);
		Scene.Advance();
		Assert.Equal("st" + n + " conversation 0 line 3", Text);
		Tap("WordsClose");
	}

	/// <summary>An object of the stage in a room or close-up (z -1: in front of another at the same spot), showing sprite.</summary>
	public static tk2dSprite Put(string name, Object parent, string sprite = null, float? z = null, float? x = null, float? y = null)
	{
		var s = Scene.Make<tk2dSprite>(name, parent, x, y, z);
		if (sprite != null) s.SetSprite(sprite);
		return s;
	}
	public static Transform Up(string name) { return name.StartsWith("Item_") ? GameObject.Find("GimmicItem/" + name).transform : Scene.Up(name); }
	public static Transform Room(int n) { return Scene.Room(n); }
	/// <summary>The sprite an item given by the code (ItemGet) is copied from, in a room off screen.</summary>
	public static tk2dSprite Source(int n, string sprite) { return Put("Item" + n, Room(17), sprite); }
	public static void Set(string field, object value) { Scene.Set(Scene.Game, field, value); }
	public static void Off(Component c) { c.GetComponent<Collider>().enabled = false; }

	/// <summary>A tap, then the time a player takes before the next one (zooms block input a moment).</summary>
	public static void Tap(string name, float wait = 0.5f)
	{
		Assert.True(GameObject.Find(name) != null, name + " is not shown");
		Scene.Tap(name);
		Engine.Run(wait);
	}
	public static void Select(string item)
	{
		Tap("UseItem" + (Array.IndexOf(Scene.Items.p_spriteName, item) + 1));
		Assert.Equal(item, Scene.Items.GetUsingItemName());
	}
	/// <summary>Taps the keypad's buttons ("TenkeyBtn"+i, once per digit) then its OK button.</summary>
	public static void Code(params int[] taps)
	{
		for (int i = 0; i < taps.Length; i++)
			for (int k = 0; k < taps[i]; k++) Tap("TenkeyBtn" + i, 0.1f);
		Tap("TenkeyOkBtn");
	}
	public static void Keypad(Transform parent, params int[] answer)
	{
		var keys = new tk2dSprite[answer.Length];
		for (int i = 0; i < keys.Length; i++) keys[i] = Put("TenkeyBtn" + i, parent);
		Set("tenkeyUpBtn", keys);
		Set("tnkeyOkBtn", Put("TenkeyOkBtn", parent));
		Set("tapTenkeyCount", new int[answer.Length]);
		Set("tenkeyAnswer", answer);
	}

	public static string Text { get { return Scene.Serif.WordsText.text; } }
	public static string Sprite(string field) { return Scene.Get<tk2dSprite>(Scene.Game, field).GetCurrentSpriteDef().name; }
	public static bool Cleared { get { return Scene.UI.ClearBtns.gameObject.activeSelf; } }
}

public class Stage6Tests
{
	[Fact]
	public void CutFryAndFeedVolgClears()
	{
		Player.Start(6, () =>
		{
			Player.Put("Item0", Player.Room(0), "st3_knife");
			Player.Put("Item1", Player.Room(0), "st6_meat_1");
			Player.Set("itemMeet", Player.Put("ItemMeat", Player.Up("Item_st6_meat")));
			var grill = Player.Put("GetSetMeet", Player.Room(0));
			grill.GetComponent<Renderer>().enabled = false;
			Player.Set("bgSetMeet", grill);
			Player.Put("Character_Volg", Player.Room(0));
		}, null, new[] { "st3_knife", "st6_meat" });
		Player.Tap("Character_Volg");
		Assert.Equal("st6 conversation 1 line 0", Player.Text);
		Player.Tap("WordsClose");
		Player.Tap("Item0");
		Assert.Equal("st6 short 3", Player.Text);
		Player.Tap("BtnClose2");
		Player.Tap("Item1");
		Assert.Equal("st6 short 0", Player.Text);
		// Mistake: the meat tapped with nothing selected stays whole.
		Player.Tap("ItemMeat");
		Assert.Equal("st6_meat_1", Scene.Items.p_spriteName[1]);
		Player.Select("st3_knife");
		Player.Tap("ItemMeat");
		Assert.Equal("st6 short 1", Player.Text);
		Assert.Equal(new[] { "", "st6_meat_2", "", "", "" }, Scene.Items.p_spriteName);
		Player.Tap("BtnClose2");
		Player.Select("st6_meat_2");
		Player.Tap("GetSetMeet", 3f);
		Assert.Equal("st6 short 2", Player.Text);
		Assert.Equal("st6_meat_3", Player.Sprite("bgSetMeet"));
		Assert.Equal("st6_meat_3", Player.Sprite("itemMeet"));
		Player.Tap("BtnClose2");
		Assert.False(Player.Cleared);
		Player.Tap("Character_Volg");
		Assert.True(Player.Cleared);
	}
}

public class Stage7Tests
{
	[Fact]
	public void HatForKeyDollPencilMemoAndBoxClears()
	{
		Player.Start(7, () =>
		{
			var room = Player.Room(0);
			Player.Put("Item0", room, "chara_hat");
			Player.Source(1, "st3_knife");
			Player.Source(2, "st7_pencil");
			Player.Source(3, "st7_key");
			Player.Put("GetKinfe", room);
			Player.Put("Gimmic_UpDoll", room);
			Player.Put("wata", Player.Up("UpDoll")).GetComponent<Renderer>().enabled = false;
			var pencil = Player.Put("GetPenCil", Player.Up("UpDoll"));
			pencil.gameObject.SetActive(false);
			Player.Set("pencil", pencil);
			Player.Put("Gimmic_UpPaper", room);
			Player.Put("MemoPaper", Player.Up("UpPaper"));
			var memo = Player.Put("MemoHint", Player.Up("UpPaper"));
			memo.color = new Color(1, 1, 1, 0);
			Player.Set("memohint", memo);
			Player.Set("judgeRange", 3f);
			Player.Set("bgFolmeed", Player.Put("Character_Foru", room));
			var volg = Player.Put("Volg2", room);
			volg.gameObject.SetActive(false);
			Player.Set("bgVolg", new[] { Player.Put("Character_Volg", room), volg });
			Player.Put("GoToChildRoom", room, x: 10, y: 30);
			Player.Put("LockedChildRoom", room, z: -1, x: 10, y: 30);
			Player.Put("Gimmic_UpTenkeyBox", Player.Room(8));
			var up = Player.Up("UpTenkeyBox");
			Player.Set("tenkeyBox", Player.Put("TenkeyBox", up, x: 2, y: 2));
			var panel = Player.Put("TenkeyPanel", up, z: -1, x: 2, y: 2);
			Player.Set("tenkey", panel);
			Player.Keypad(panel.transform, 2, 1);
		}, new[] { "UpDoll", "UpPaper", "UpTenkeyBox" }, new[] { "chara_hat", "st3_knife", "st7_pencil", "st7_key" });
		// The start conversation gave the hat.
		Assert.Equal("chara_hat", Scene.Items.p_spriteName[0]);
		Player.Tap("GetKinfe");
		Assert.Equal("st7 short 4", Player.Text);
		Player.Tap("BtnClose2");
		Player.Select("st3_knife");
		Player.Tap("Gimmic_UpDoll");
		Assert.Equal("st7 short 1", Player.Text);
		Player.Tap("wata");
		Player.Tap("GetPenCil");
		Assert.Equal("st7 short 3", Player.Text);
		Player.Tap("BtnClose2");
		Player.Tap("WordsClose");
		Player.Select("st7_pencil");
		Player.Tap("Gimmic_UpPaper");
		// Five strokes over the memo write its hint and use up the pencil.
		var at = GameObject.Find("MemoPaper").transform.position;
		Input.mousePosition = at;
		Touch(TouchPhase.Began, at);
		for (int i = 0; i < 5; i++) Touch(TouchPhase.Moved, at + new Vector3(5 + i, 0));
		Touch(TouchPhase.Ended, at);
		Input.touches.Clear();
		Engine.Run(1f);
		Assert.Equal(1f, Scene.Get<tk2dSprite>(Scene.Game, "memohint").color.a);
		Assert.False(Scene.Items.isHaveItem("st7_pencil"));
		Player.Tap("BtnClose");
		// Mistake: the child room's lock tapped without its key only says it is locked.
		Player.Tap("LockedChildRoom");
		Assert.Equal("common short 1", Player.Text);
		Player.Tap("WordsClose");
		Player.Select("chara_hat");
		Player.Tap("Character_Foru");
		Assert.Equal("st7 conversation 2 line 0", Player.Text);
		Scene.Advance();
		Assert.Equal("st7 conversation 2 line 6", Player.Text);
		Assert.True(GameObject.Find("Volg2") != null);
		Player.Tap("WordsClose");
		Player.Select("st7_key");
		Player.Tap("LockedChildRoom");
		Assert.Equal("common short 9", Player.Text);
		Player.Tap("GoToChildRoom");
		Assert.Equal(Vector3.zero, Player.Room(8).position);
		Assert.Equal("st7 conversation 4 line 0", Player.Text);
		Scene.Advance();
		Assert.Equal("st7 conversation 4 line 7", Player.Text);
		Player.Tap("WordsClose");
		Player.Tap("Gimmic_UpTenkeyBox");
		Player.Code(2, 1);
		Assert.Equal("common short 9", Player.Text);
		Assert.Null(GameObject.Find("TenkeyPanel"));
		Player.Tap("TenkeyBox");
		Assert.Equal("st7_box_2", Player.Sprite("tenkeyBox"));
		Assert.False(Player.Cleared);
		Player.Tap("TenkeyBox");
		Assert.True(Player.Cleared);
	}

	static void Touch(TouchPhase phase, Vector3 at)
	{
		Input.touches.Clear();
		Input.touches.Add(new Touch { phase = phase, position = at });
		Engine.Frame();
	}
}

public class Stage8Tests
{
	[Fact]
	public void KeyShovelCodeAndBoxClear()
	{
		Player.Start(8, () =>
		{
			var room = Player.Room(0);
			Player.Put("Item0", room, "st8_schop");
			Player.Put("Gimmic_UpFlower", room);
			Player.Put("Item1", Player.Up("UpFlower"), "st8_backyard_key");
			Player.Put("GoToBackyardLeftSide", room, x: 10, y: 30);
			Player.Put("LockedBackyardLeftSide", room, z: -1, x: 10, y: 30);
			var yard = Player.Room(6);
			var hole = Player.Put("YardHole", yard, x: 4, y: 30);
			hole.color = new Color(1, 1, 1, 0);
			var lid = Player.Put("Gimmic_UpTenkey", yard, z: -1, x: 4, y: 30);
			Player.Off(lid);
			Player.Set("yardHole", hole);
			Player.Set("bgTenkey", lid);
			Player.Keypad(Player.Up("UpTenkey"), 1, 3);
		}, new[] { "UpFlower", "UpTenkey" }, new[] { "st8_schop", "st8_backyard_key" });
		Player.Tap("Item0");
		Assert.Equal("st8 short 1", Player.Text);
		Player.Tap("BtnClose2");
		Player.Tap("Gimmic_UpFlower");
		Assert.Equal("st8 short 0", Player.Text);
		Player.Tap("Item1");
		Assert.Equal("st8 short 2", Player.Text);
		Player.Tap("BtnClose2");
		Player.Tap("BtnClose");
		Player.Select("st8_backyard_key");
		Player.Tap("LockedBackyardLeftSide");
		Assert.Equal("common short 9", Player.Text);
		Player.Tap("GoToBackyardLeftSide");
		Assert.Equal(Vector3.zero, Player.Room(6).position);
		Player.Select("st8_schop");
		Player.Tap("YardHole", 1f);
		Assert.Equal(1f, Scene.Get<tk2dSprite>(Scene.Game, "yardHole").color.a);
		Player.Tap("Gimmic_UpTenkey");
		Assert.Equal("common short 10", Player.Text);
		// Mistake: a wrong code says so, then the line comes back.
		Player.Code(1, 1);
		Assert.Equal("common short 11", Player.Text);
		Engine.Run(1f);
		Assert.Equal("common short 10", Player.Text);
		Player.Code(0, 2);
		Assert.Equal("common short 9", Player.Text);
		Player.Tap("BtnClose");
		Player.Tap("YardHole");
		Assert.Equal("st8_hole_2", Player.Sprite("yardHole"));
		Assert.False(Player.Cleared);
		Player.Tap("YardHole");
		Assert.True(Player.Cleared);
	}
}

public class Stage9Tests
{
	[Fact]
	public void PinsCoverKeyBoxAndJewelClear()
	{
		Player.Start(9, () =>
		{
			Player.Put("GetPictureFrame", Player.Room(0));
			Player.Source(1, "st9_photo_up");
			Player.Source(2, "st9_jewel");
			var photo = Player.Up("Item_st9_photo_up");
			var face = Player.Put("FaceSide", photo, x: 0, y: 0);
			var back = Player.Put("BackSide", photo, x: 0, y: 0);
			var pins = new tk2dSprite[4];
			for (int i = 0; i < 4; i++) pins[i] = Player.Put("Pin" + i, back);
			var cover = Player.Put("BackSideCover", back, z: -1, x: 0, y: -3);
			var key = Player.Put("Item0", back, "st9_key", x: 0, y: -3);
			Player.Off(cover);
			Player.Off(key);
			back.gameObject.SetActive(false);
			Player.Set("pictureFrame", new[] { face, back });
			Player.Set("pin", pins);
			Player.Set("backSideCover", cover);
			Player.Set("itemKey", key);
			Player.Set("itemBox", Player.Put("ItemBox", Player.Room(0), "st9_box_1"));
		}, null, new[] { "st9_photo_up", "st9_key", "st9_jewel" });
		Player.Tap("GetPictureFrame");
		Assert.Equal("st9 short 0", Player.Text);
		Player.Tap("FaceSide");
		for (int i = 0; i < 4; i++) Player.Tap("Pin" + i);
		Assert.Equal(90f, GameObject.Find("Pin3").transform.eulerAngles.z);
		Player.Tap("BackSideCover");
		Player.Tap("Item0");
		Assert.Equal("st9 short 1", Player.Text);
		Player.Tap("BtnClose2");
		// Mistake: the box tapped with nothing selected stays shut.
		Player.Tap("ItemBox");
		Assert.Equal("st9_box_1", Player.Sprite("itemBox"));
		Player.Select("st9_key");
		Player.Tap("ItemBox");
		Assert.Equal("st9_box_2", Player.Sprite("itemBox"));
		Player.Tap("ItemBox");
		Assert.True(Scene.Items.isHaveItem("st9_jewel"));
		Assert.False(Player.Cleared);
		Player.Tap("BtnClose2");
		Assert.True(Player.Cleared);
	}
}

public class Stage10Tests
{
	/// <summary>Stage 10 from its start through its lamps, events, code, knife, ball and key to the end of the entrance event.</summary>
	static void PlayToTheEntrance(bool collected)
	{
		Player.Start(10, () =>
		{
			for (int i = 0; collected && i < 4; i++) PlayerPrefs.SetString("Collection" + i, "true");
			var room = Player.Room(0);
			Player.Set("zoomLamp", new[] { Player.Put("ZoomLampLeft", room), Player.Put("ZoomLampRight", room) });
			Player.Put("Character_Volg", room);
			var fol = Player.Put("Character_Foru", room);
			fol.gameObject.SetActive(false);
			Player.Set("bgFolmeed", fol);
			Player.Set("bgTenkey", Player.Put("Gimmic_UpTenkey", room));
			Player.Keypad(Player.Up("UpTenkey"), 1, 3);
			var knife = Player.Put("Item0", room, "st10_knife", x: 10, y: 30);
			var door = Player.Put("LeftShelf1FClose", room, z: -1, x: 10, y: 30);
			Player.Off(knife);
			Player.Off(door);
			Player.Set("itemKinfe", knife);
			Player.Set("shelfDoor", door);
			Player.Put("Gimmic_UpYellowball", room);
			Player.Set("yellowBall", Player.Put("Yellowball", Player.Up("UpYellowball")));
			var key = Player.Put("GetKey", Player.Up("UpYellowball"));
			key.gameObject.SetActive(false);
			Player.Set("bgKey", key);
			Player.Source(1, "st10_key_2");
			Player.Put("EntranceKey", room);
		}, new[] { "UpTenkey", "UpYellowball" }, new[] { "st10_knife", "st10_key_2" });
		Player.Tap("ZoomLampLeft");
		Assert.Equal("st10 short 1", Player.Text);
		Assert.Equal("st10_l_lamp_2", Scene.Get<tk2dSprite[]>(Scene.Game, "zoomLamp")[0].GetCurrentSpriteDef().name);
		Player.Tap("WordsClose");
		Player.Tap("Character_Volg");
		Scene.Advance();
		Assert.Equal("st10 conversation 1 line 2", Player.Text);
		Player.Tap("WordsClose");
		Player.Tap("Character_Foru");
		Scene.Advance();
		Assert.Equal("st10 conversation 2 line 2", Player.Text);
		Player.Tap("WordsClose");
		Player.Tap("Gimmic_UpTenkey");
		Player.Code(1, 3);
		Assert.Equal("common short 9", Player.Text);
		Assert.Equal("tenkey_e", Scene.Get<tk2dSprite[]>(Scene.Game, "tenkeyNumber")[1].GetCurrentSpriteDef().name);
		Player.Tap("BtnClose");
		Player.Tap("LeftShelf1FClose");
		Player.Tap("Item0");
		Assert.Equal("st10 short 3", Player.Text);
		Player.Tap("BtnClose2");
		Player.Tap("Gimmic_UpYellowball");
		// Mistake: the ball tapped with nothing selected stays whole.
		Player.Tap("Yellowball");
		Assert.Null(GameObject.Find("GetKey"));
		Player.Select("st10_knife");
		Player.Tap("Yellowball");
		Assert.Equal("st10 short 5", Player.Text);
		Player.Tap("GetKey");
		Assert.Equal("st10 short 4", Player.Text);
		Assert.Equal("true", PlayerPrefs.GetString("Collection4"));
		Player.Tap("BtnClose2");
		Player.Tap("BtnClose");
		Player.Select("st10_key_2");
		Player.Tap("EntranceKey");
		Assert.Equal("st10 conversation 3 line 0", Player.Text);
		Scene.Advance();
		Assert.Equal("st10 conversation 3 line 7", Player.Text);
	}

	[Fact]
	public void WithAllFiveCollectionsTheEntranceClears()
	{
		PlayToTheEntrance(true);
		Assert.True(Player.Cleared);
		Engine.Run(2.5f);
		Assert.Equal("st10", Application.loadedLevelName);
	}

	[Fact]
	public void WithoutThemTheBadEndUnlocksTheTitlesCollection()
	{
		PlayToTheEntrance(false);
		Assert.False(Player.Cleared);
		Engine.Run(2.5f);
		Assert.Equal("BadEnd", Application.loadedLevelName);
		Assert.Equal("true", PlayerPrefs.GetString("BadEnd"));
		UI2DSprite collection = null;
		Scene.Load("Title", () =>
		{
			var title = Scene.Obj("TitleManager").AddComponent<TitleManager>();
			Scene.Set(title, "collectionBtn", collection = Scene.Make<UI2DSprite>("BtnCollection"));
		});
		Engine.Frames(2);
		Assert.Equal("ゲーム中BGM", AudioController.Music);
		Assert.True(collection.GetComponent<Collider2D>().enabled);
		Assert.Equal(Color.white, collection.color);
	}
}
