// Stages 6-10 played from their start to their clear (or stage 10's bad end) through PlayerAction's taps and swipes.
using UnityEngine;
using static Player;
using static Stages6to10Play;

/// <summary>Stages 6-10's own start, item sources and code entry.</summary>
static class Stages6to10Play
{
	/// <summary>Stage n with its objects, its start conversation advanced to the end and the window closed.</summary>
	public static void Start(int n, Action build, string[] ups, string[] itemUps)
	{
		Begin(n, build, ups, itemUps);
		Assert.Equal("st" + n + " conversation 0 line 0", Text);
		Scene.Advance();
		Assert.Equal("st" + n + " conversation 0 line 3", Text);
		Tap("WordsClose");
	}

	/// <summary>The sprite an item given by the code (ItemGet) is copied from, in a room off screen.</summary>
	public static tk2dSprite Source(int n, string sprite) { return Put("Item" + n, 17, sprite); }
	/// <summary>Taps the keypad's buttons ("TenkeyBtn"+i, once per digit) then its OK button.</summary>
	public static void Code(params int[] taps)
	{
		// Each taps[i] counts presses on button i, not a digit. Code(2, 1) presses TenkeyBtn0
		// twice and TenkeyBtn1 once before OK, and a 0 skips that button, as Code(0, 2) does.
		for (int i = 0; i < taps.Length; i++)
			for (int k = 0; k < taps[i]; k++) Tap("TenkeyBtn" + i, 0.1f);
		Tap("TenkeyOkBtn");
	}
}

/// <summary>
/// This class does not derive from Stages1to5Play, so Tap here is Player's own, without the
/// on-screen checks.
/// </summary>
public class Stage6Tests
{
	[Fact]
	public void CutFryAndFeedVolgClears()
	{
		Start(6, () =>
		{
			Put("Item0", 0, "st3_knife");
			Put("Item1", 0, "st6_meat_1");
			Set("itemMeet", Put("ItemMeat", ItemUp("st6_meat")));
			var grill = Put("GetSetMeet", 0);
			// The grill spot starts with no visible sprite. After the cut meat is set on it, it
			// shows st6_meat_3.
			grill.GetComponent<Renderer>().enabled = false;
			Set("bgSetMeet", grill);
			Put("Character_Volg", 0);
		}, null, new[] { "st3_knife", "st6_meat" });
		Tap("Character_Volg");
		Assert.Equal("st6 conversation 1 line 0", Text);
		Tap("WordsClose");
		Tap("Item0");
		Assert.Equal("st6 short 3", Text);
		Tap("BtnClose2");
		Tap("Item1");
		Assert.Equal("st6 short 0", Text);
		// Mistake: the meat tapped with nothing selected stays whole.
		Tap("ItemMeat");
		Assert.Equal("st6_meat_1", Scene.Items.p_spriteName[1]);
		Select("st3_knife");
		Tap("ItemMeat");
		Assert.Equal("st6 short 1", Text);
		// Cutting re-skins the meat in slot 1, and the knife's slot 0 is now empty. The whole
		// five-entry list is compared, so any other item left over fails too.
		Assert.Equal(new[] { "", "st6_meat_2", "", "", "" }, Scene.Items.p_spriteName);
		Tap("BtnClose2");
		Select("st6_meat_2");
		// The 3 s wait covers the cooking. Afterwards the grill and the held meat both show
		// st6_meat_3, so the held item changes sprite rather than a new one being added.
		Tap("GetSetMeet", 3f);
		Assert.Equal("st6 short 2", Text);
		Assert.Equal("st6_meat_3", FieldSprite("bgSetMeet"));
		Assert.Equal("st6_meat_3", FieldSprite("itemMeet"));
		Tap("BtnClose2");
		Assert.False(Cleared);
		// Closing the cooked meat's close-up deselects it; Volg takes it selected.
		Select("st6_meat_3");
		Tap("Character_Volg");
		Assert.True(Cleared);
	}
}

public class Stage7Tests
{
	[Fact]
	public void HatForKeyDollPencilMemoAndBoxClears()
	{
		Start(7, () =>
		{
			var room = Scene.Room(0);
			Put("Item0", room, "chara_hat");
			// Sources sit in room 17, off screen. They are tapped only indirectly, when the stage
			// copies them into the inventory.
			Source(1, "st3_knife");
			Source(2, "st7_pencil");
			Source(3, "st7_key");
			Put("GetKinfe", room);
			Put("Gimmic_UpDoll", room);
			// wata has its renderer off but stays a tap target. Tapping it with the knife selected
			// is what reveals the inactive pencil below.
			Put("wata", Scene.Up("UpDoll")).GetComponent<Renderer>().enabled = false;
			var pencil = Put("GetPenCil", Scene.Up("UpDoll"));
			pencil.gameObject.SetActive(false);
			Set("pencil", pencil);
			Put("Gimmic_UpPaper", room);
			Put("MemoPaper", Scene.Up("UpPaper"));
			Set("memohint", Unseen(Put("MemoHint", Scene.Up("UpPaper"))));
			Set("judgeRange", 3f);
			Set("bgFolmeed", Put("Character_Foru", room));
			var volg = Put("Volg2", room);
			volg.gameObject.SetActive(false);
			Set("bgVolg", new[] { Put("Character_Volg", room), volg });
			Put("GoToChildRoom", room, x: 10, y: 30);
			// The lock sits at z -1 over GoToChildRoom at the same spot, so it takes the taps
			// until it is gone.
			Put("LockedChildRoom", room, z: -1, x: 10, y: 30);
			Put("Gimmic_UpTenkeyBox", 8);
			var up = Scene.Up("UpTenkeyBox");
			Set("tenkeyBox", Put("TenkeyBox", up, x: 2, y: 2));
			var panel = Put("TenkeyPanel", up, z: -1, x: 2, y: 2);
			Set("tenkey", panel);
			// The keypad's two numbers match the presses Code(2, 1) makes later in this test.
			Keypad(panel.transform, 2, 1);
		}, new[] { "UpDoll", "UpPaper", "UpTenkeyBox" }, new[] { "chara_hat", "st3_knife", "st7_pencil", "st7_key" });
		// The start conversation gave the hat.
		Assert.Equal("chara_hat", Scene.Items.p_spriteName[0]);
		Tap("GetKinfe");
		Assert.Equal("st7 short 4", Text);
		Tap("BtnClose2");
		Select("st3_knife");
		Tap("Gimmic_UpDoll");
		Assert.Equal("st7 short 1", Text);
		Tap("wata");
		Tap("GetPenCil");
		Assert.Equal("st7 short 3", Text);
		Tap("BtnClose2");
		Tap("WordsClose");
		Select("st7_pencil");
		Tap("Gimmic_UpPaper");
		// Five strokes over the memo write its hint and use up the pencil.
		var at = GameObject.Find("MemoPaper").transform.position;
		Input.mousePosition = at;
		Touch(TouchPhase.Began, at);
		for (int i = 0; i < 5; i++) Touch(TouchPhase.Moved, at + new Vector3(5 + i, 0));
		Touch(TouchPhase.Ended, at);
		Input.touches.Clear();
		Engine.Run(1f);
		Assert.Equal(1f, Field<tk2dSprite>("memohint").color.a);
		Assert.False(Scene.Items.isHaveItem("st7_pencil"));
		Tap("BtnClose");
		// Mistake: the child room's lock tapped without its key only says it is locked.
		Tap("LockedChildRoom");
		Assert.Equal("common short 1", Text);
		Tap("WordsClose");
		Select("chara_hat");
		Tap("Character_Foru");
		Assert.Equal("st7 conversation 2 line 0", Text);
		Scene.Advance();
		Assert.Equal("st7 conversation 2 line 6", Text);
		Assert.True(Shown("Volg2"));
		Tap("WordsClose");
		Select("st7_key");
		Tap("LockedChildRoom");
		Assert.Equal("common short 9", Text);
		Tap("GoToChildRoom");
		// Room 8 at the origin means the child room is the one on screen.
		Assert.Equal(Vector3.zero, Scene.Room(8).position);
		Assert.Equal("st7 conversation 4 line 0", Text);
		Scene.Advance();
		Assert.Equal("st7 conversation 4 line 7", Text);
		Tap("WordsClose");
		Tap("Gimmic_UpTenkeyBox");
		Code(2, 1);
		Assert.Equal("common short 9", Text);
		// GameObject.Find misses destroyed or inactive objects. The null therefore shows the panel
		// has left the box uncovered for the next tap.
		Assert.Null(GameObject.Find("TenkeyPanel"));
		Tap("TenkeyBox");
		Assert.Equal("st7_box_2", FieldSprite("tenkeyBox"));
		Assert.False(Cleared);
		// The first tap opens the box (st7_box_2), and only this second tap clears the stage.
		Tap("TenkeyBox");
		Assert.True(Cleared);
	}
}

public class Stage8Tests
{
	[Fact]
	public void KeyShovelCodeAndBoxClear()
	{
		Start(8, () =>
		{
			var room = Scene.Room(0);
			Put("Item0", room, "st8_schop");
			Put("Gimmic_UpFlower", room);
			Put("Item1", Scene.Up("UpFlower"), "st8_backyard_key");
			Put("GoToBackyardLeftSide", room, x: 10, y: 30);
			Put("LockedBackyardLeftSide", room, z: -1, x: 10, y: 30);
			var yard = Scene.Room(6);
			var hole = Unseen(Put("YardHole", yard, x: 4, y: 30));
			// The hole and the keypad lid share one spot, with the lid in front at z -1, so
			// digging must come before the keypad can be reached.
			var lid = Off(Put("Gimmic_UpTenkey", yard, z: -1, x: 4, y: 30));
			Set("yardHole", hole);
			Set("bgTenkey", lid);
			Keypad(Scene.Up("UpTenkey"), 1, 3);
		}, new[] { "UpFlower", "UpTenkey" }, new[] { "st8_schop", "st8_backyard_key" });
		Tap("Item0");
		Assert.Equal("st8 short 1", Text);
		Tap("BtnClose2");
		Tap("Gimmic_UpFlower");
		Assert.Equal("st8 short 0", Text);
		Tap("Item1");
		Assert.Equal("st8 short 2", Text);
		Tap("BtnClose2");
		Tap("BtnClose");
		Select("st8_backyard_key");
		Tap("LockedBackyardLeftSide");
		Assert.Equal("common short 9", Text);
		Tap("GoToBackyardLeftSide");
		Assert.Equal(Vector3.zero, Scene.Room(6).position);
		Select("st8_schop");
		Tap("YardHole", 1f);
		Assert.Equal(1f, Field<tk2dSprite>("yardHole").color.a);
		Tap("Gimmic_UpTenkey");
		Assert.Equal("common short 10", Text);
		// Mistake: a wrong code says so, then the line comes back.
		Code(1, 1);
		Assert.Equal("common short 11", Text);
		Engine.Run(1f);
		Assert.Equal("common short 10", Text);
		Code(0, 2);
		Assert.Equal("common short 9", Text);
		Tap("BtnClose");
		Tap("YardHole");
		Assert.Equal("st8_hole_2", FieldSprite("yardHole"));
		Assert.False(Cleared);
		// As in stage 7, the first tap changes the hole's sprite and the second one clears.
		Tap("YardHole");
		Assert.True(Cleared);
	}
}

public class Stage9Tests
{
	[Fact]
	public void PinsCoverKeyBoxAndJewelClear()
	{
		Start(9, () =>
		{
			Put("GetPictureFrame", 0);
			Source(1, "st9_photo_up");
			Source(2, "st9_jewel");
			var photo = ItemUp("st9_photo_up");
			var face = Put("FaceSide", photo, x: 0, y: 0);
			var back = Put("BackSide", photo, x: 0, y: 0);
			var pins = new tk2dSprite[4];
			for (int i = 0; i < 4; i++) pins[i] = Put("Pin" + i, back);
			// The cover and the key share one spot on the back, with the cover in front at z -1.
			// The key is tappable only after the cover is tapped away.
			var cover = Off(Put("BackSideCover", back, z: -1, x: 0, y: -3));
			var key = Off(Put("Item0", back, "st9_key", x: 0, y: -3));
			// The back stays inactive, and so cannot be found or tapped, until tapping FaceSide
			// turns the photo over.
			back.gameObject.SetActive(false);
			Set("pictureFrame", new[] { face, back });
			Set("pin", pins);
			Set("backSideCover", cover);
			Set("itemKey", key);
			Set("itemBox", Put("ItemBox", 0, "st9_box_1"));
		}, null, new[] { "st9_photo_up", "st9_key", "st9_jewel" });
		Tap("GetPictureFrame");
		Assert.Equal("st9 short 0", Text);
		Tap("FaceSide");
		for (int i = 0; i < 4; i++) Tap("Pin" + i);
		// Only the last pin is checked; by then it has turned to 90 degrees.
		Assert.Equal(90f, GameObject.Find("Pin3").transform.eulerAngles.z);
		Tap("BackSideCover");
		Tap("Item0");
		Assert.Equal("st9 short 1", Text);
		Tap("BtnClose2");
		// Mistake: the box tapped with nothing selected stays shut.
		Tap("ItemBox");
		Assert.Equal("st9_box_1", FieldSprite("itemBox"));
		Select("st9_key");
		Tap("ItemBox");
		Assert.Equal("st9_box_2", FieldSprite("itemBox"));
		// The second tap hands over the jewel. Clearing waits until the box's close-up is closed.
		Tap("ItemBox");
		Assert.True(Scene.Items.isHaveItem("st9_jewel"));
		Assert.False(Cleared);
		Tap("BtnClose2");
		Assert.True(Cleared);
	}
}

public class Stage10Tests
{
	/// <summary>Stage 10 from its start through its lamps, events, code, knife, ball and key to the end of the entrance event.</summary>
	static void PlayToTheEntrance(bool collected)
	{
		Start(10, () =>
		{
			// With collected set, Collection0-3 are stored before the stage starts. The fifth,
			// Collection4, comes from the key in the ball, as checked further down.
			for (int i = 0; collected && i < 4; i++) PlayerPrefs.SetString("Collection" + i, "true");
			var room = Scene.Room(0);
			Set("zoomLamp", new[] { Put("ZoomLampLeft", room), Put("ZoomLampRight", room) });
			Put("Character_Volg", room);
			var fol = Put("Character_Foru", room);
			// Folmeed starts inactive. Player's Tap finds it after Volg's talk, so that talk must
			// be what shows it.
			fol.gameObject.SetActive(false);
			Set("bgFolmeed", fol);
			Set("bgTenkey", Put("Gimmic_UpTenkey", room));
			Keypad(Scene.Up("UpTenkey"), 1, 3);
			var knife = Off(Put("Item0", room, "st10_knife", x: 10, y: 30));
			// The knife lies behind the shelf door at the same spot. The door takes the first tap,
			// and the knife the next.
			var door = Off(Put("LeftShelf1FClose", room, z: -1, x: 10, y: 30));
			Set("itemKinfe", knife);
			Set("shelfDoor", door);
			Put("Gimmic_UpYellowball", room);
			Set("yellowBall", Put("Yellowball", Scene.Up("UpYellowball")));
			var key = Put("GetKey", Scene.Up("UpYellowball"));
			key.gameObject.SetActive(false);
			Set("bgKey", key);
			Source(1, "st10_key_2");
			Put("EntranceKey", room);
		}, new[] { "UpTenkey", "UpYellowball" }, new[] { "st10_knife", "st10_key_2" });
		Tap("ZoomLampLeft");
		Assert.Equal("st10 short 1", Text);
		Assert.Equal("st10_l_lamp_2", Field<tk2dSprite[]>("zoomLamp")[0].GetCurrentSpriteDef().name);
		Tap("WordsClose");
		Tap("Character_Volg");
		Scene.Advance();
		Assert.Equal("st10 conversation 1 line 2", Text);
		Tap("WordsClose");
		Tap("Character_Foru");
		Scene.Advance();
		Assert.Equal("st10 conversation 2 line 2", Text);
		Tap("WordsClose");
		Tap("Gimmic_UpTenkey");
		Code(1, 3);
		Assert.Equal("common short 9", Text);
		Assert.Equal("tenkey_e", Field<tk2dSprite[]>("tenkeyNumber")[1].GetCurrentSpriteDef().name);
		Tap("BtnClose");
		Tap("LeftShelf1FClose");
		Tap("Item0");
		Assert.Equal("st10 short 3", Text);
		Tap("BtnClose2");
		Tap("Gimmic_UpYellowball");
		// Mistake: the ball tapped with nothing selected stays whole.
		Tap("Yellowball");
		// The key is still not findable, so the unselected tap left the ball whole.
		Assert.Null(GameObject.Find("GetKey"));
		Select("st10_knife");
		Tap("Yellowball");
		Assert.Equal("st10 short 5", Text);
		Tap("GetKey");
		Assert.Equal("st10 short 4", Text);
		Assert.Equal("true", PlayerPrefs.GetString("Collection4"));
		Tap("BtnClose2");
		Tap("BtnClose");
		Select("st10_key_2");
		Tap("EntranceKey");
		Assert.Equal("st10 conversation 3 line 0", Text);
		Scene.Advance();
		// The entrance event's last line is left open. Each caller then checks what follows it.
		Assert.Equal("st10 conversation 3 line 7", Text);
	}

	[Fact]
	public void WithAllFiveCollectionsTheEntranceClears()
	{
		PlayToTheEntrance(true);
		Assert.True(Cleared);
		// After the clear and 2.5 s more, the loaded level is still st10, so no other scene has
		// replaced it.
		Engine.Run(2.5f);
		Assert.Equal("st10", Application.loadedLevelName);
	}

	[Fact]
	public void WithoutThemTheBadEndUnlocksTheTitlesCollection()
	{
		PlayToTheEntrance(false);
		Assert.False(Cleared);
		Engine.Run(2.5f);
		// Without the collections, the same 2.5 s loads BadEnd and stores the BadEnd flag as
		// "true".
		Assert.Equal("BadEnd", Application.loadedLevelName);
		Assert.Equal("true", PlayerPrefs.GetString("BadEnd"));
		UI2DSprite collection = null;
		// The title scene is built with a TitleManager whose collectionBtn is a fresh sprite. The
		// closure keeps that sprite in the local so it can be checked after loading.
		Scene.Load("Title", () =>
		{
			var title = Scene.Obj("TitleManager").AddComponent<TitleManager>();
			Scene.Set(title, "collectionBtn", collection = Scene.Make<UI2DSprite>("BtnCollection"));
		});
		// Two frames give TitleManager time to read the flag before its music and button are
		// checked.
		Engine.Frames(2);
		Assert.Equal("ゲーム中BGM", AudioController.Music);
		// An enabled collider and a white tint show the collection button unlocked by the bad end.
		Assert.True(collection.GetComponent<Collider2D>().enabled);
		Assert.Equal(Color.white, collection.color);
	}
}
