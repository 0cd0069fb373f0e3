/*
 * Each stage class has a Start that builds the stage, runs its opening and leaves play at the
 * first free move. One test then walks to the clear or the ending. The others check that a step
 * taken without its item selected, with a wrong code or too early leaves the scene as it was. An
 * item is chosen by tapping Slot with the item's sprite name. TapTimes repeats a tap for dials and
 * doors that need several.
 */
using UnityEngine;
using static Player;
using static Stages11to15Play;

// Stages 11-15 played from their start: objects built where the handlers look for them, taps through PlayerAction.
static class Stages11to15Play
{
	/// <summary>The same tap, times in a row.</summary>
	public static void TapTimes(string name, int times) { for (int i = 0; i < times; i++) Tap(name); }
}

public class Stage11Tests
{
	static void Start()
	{
		Begin(11, () =>
		{
			var room = Scene.Room(0);
			// Each pipe close-up holds a nail and a side pipe.
			Transform left = Scene.Up("UpLeftPipeUp"), right = Scene.Up("UpRightPipeUp");
			Put("GetCoin", room);
			Put("Item0", room, "st11_coin_up");
			Put("Item1", room, "st11_pipe");
			Put("Gimmic_UpLeftPipeUp", room);
			Put("Gimmic_UpRightPipeUp", room);
			Put("PrisonLeftDoor", room).gameObject.AddComponent<Animation>();
			Put("Nail0", left);
			Put("Nail1", right);
			Set("upSidePipe", new[] { Put("SidePipe0", left), Put("SidePipe1", right) });
			Set("pipeBase", Put("PipeBase", Scene.Up("UpPipeBase")));
			Set("bgPipeBase", Put("BgPipeBase", room));
			var ill = Scene.Obj("BgIllness", room).AddComponent<SpriteRenderer>();
			// The illness overlay starts fully transparent.
			ill.color = new Color(1, 1, 1, 0);
			Set("bgIllness", ill);
		}, new[] { "UpLeftPipeUp", "UpRightPipeUp", "UpPipeBase" }, new[] { "st11_coin_up", "st11_pipe" });
		Scene.Advance();
	}

	[Fact]
	public void StartToClear()
	{
		Start();
		// Advance stops on the last opening line, 28, with the fade sprite still clear.
		Assert.Equal("st11 conversation 0 line 28", Text);
		Assert.Equal(0, Field<tk2dSprite>("tk2dFade").color.a);
		Tap("WordsClose");

		Tap("GetCoin");
		Tap("BtnClose2");
		Tap(Slot("st11_coin_up"));
		Tap("Gimmic_UpLeftPipeUp");
		// With the coin selected, each nail comes out. After 1 s the coin is gone, the pipe sits
		// in slot 1 and the left side pipe has been removed.
		Tap("Nail0");
		Tap("BtnClose");
		Tap("Gimmic_UpRightPipeUp");
		Tap("Nail1");
		Engine.Run(1f);
		Assert.Equal(new[] { "st11_pipe", "", "", "", "" }, Scene.Items.p_spriteName);
		Assert.False(GameObject.Find("SidePipe0"));
		Tap("BtnClose2");

		Tap(Slot("st11_pipe"));
		// Four taps with the pipe leave the door standing. The fifth opens it, and 2 s later play
		// is in room 14.
		TapTimes("PrisonLeftDoor", 4);
		Assert.True(GameObject.Find("PrisonLeftDoor"));
		Tap("PrisonLeftDoor");
		Engine.Run(2f);
		Assert.Equal(14, Scene.Btn.StateNo);
		Assert.False(GameObject.Find("PrisonLeftDoor"));
		// The stage counts as cleared only once the closing talk is dismissed.
		Assert.False(Cleared);
		Tap("WordsClose");
		Assert.True(Cleared);
	}

	[Fact]
	public void NailStaysWithoutTheCoinSelected()
	{
		Start();
		Tap("WordsClose");
		Tap("GetCoin");
		Tap("BtnClose2");
		// Without the coin selected, the nail stays and st11 short 1 shows.
		Tap("Gimmic_UpLeftPipeUp");
		Tap("Nail0");
		Assert.True(GameObject.Find("Nail0"));
		Assert.Equal("st11 short 1", Text);
	}
}

public class Stage12Tests
{
	static void Start()
	{
		Begin(12, () =>
		{
			var room = Scene.Room(0);
			Put("Item0", room, "st12_bottle_yellow");
			// The liquid and the book hint start unseen, at alpha 0 as the later asserts read.
			Set("liquid", Unseen(Put("Liquid", room)));
			Put("Gimmic_UpBook", room);
			Set("bookHint", Unseen(Put("BookHint", Scene.Up("UpBook"))));
			Set("bottle", Put("Bottle", ItemUp("st12_bottle")));
			Put("GoToLabo", room);
			Put("Gimmic_UpTenkey", room);
			Set("bgTenkey", Put("BgTenkey", room));
			// The stage clears on this keypad. The test enters two taps on button 0 and one on
			// button 1.
			Keypad(Scene.Up("UpTenkey"), 2, 1);
		}, new[] { "UpTenkey", "UpBook" }, new[] { "st12_bottle" });
		Scene.Advance();
		Tap("WordsClose");
		Tap("Item0");
		Tap("BtnClose2");
	}

	[Fact]
	public void StartToClear()
	{
		Start();
		// With the yellow bottle selected, the first tap reveals the liquid over 0.5 s and the
		// second turns the bottle pink.
		Tap(Slot("st12_bottle_yellow"));
		Tap("Liquid");
		Engine.Run(0.5f);
		Assert.Equal(1, GameObject.Find("Liquid").GetComponent<tk2dSprite>().color.a);
		Tap("Liquid");
		Assert.Equal("st12_bottle_pink", Scene.Items.p_spriteName[0]);
		Tap("BtnClose2");
		Tap("Gimmic_UpBook");
		Assert.Equal("st12 short 0", Text);
		// The pink bottle on the book hint reveals it, shows st12 short 1 and is used up, so slot
		// 1 is empty.
		Tap(Slot("st12_bottle_pink"));
		Tap("BookHint");
		Engine.Run(0.5f);
		Assert.Equal(1, GameObject.Find("BookHint").GetComponent<tk2dSprite>().color.a);
		Assert.Equal("st12 short 1", Text);
		Assert.Equal("", Scene.Items.p_spriteName[0]);
		Tap("BtnClose");

		// Maria's event plays on arriving at room 16 by the right arrow.
		Tap("GoToLabo");
		Tap("BtnLeft");
		Tap("BtnRight");
		Assert.Equal("st12 conversation 1 line 0", Text);
		Scene.Advance();
		Assert.Equal("st12 conversation 1 line 3", Text);
		Tap("WordsClose");

		Tap("Gimmic_UpTenkey");
		TapTimes("TenkeyBtn0", 2);
		Tap("TenkeyBtn1");
		Assert.False(Cleared);
		// OK clears the stage and removes the keypad background.
		Tap("TenkeyOkBtn");
		Assert.False(GameObject.Find("BgTenkey"));
		Assert.True(Cleared);
	}

	[Fact]
	public void LiquidUntouchedWithoutTheBottleSelected()
	{
		Start();
		Tap("Liquid");
		Assert.Equal(0, GameObject.Find("Liquid").GetComponent<tk2dSprite>().color.a);
		Assert.Equal("st12_bottle_yellow", Scene.Items.p_spriteName[0]);
	}
}

public class Stage13Tests
{
	static void Start()
	{
		Begin(13, () =>
		{
			var room = Scene.Room(0);
			var box = Scene.Up("UpItemBox");
			Put("GetRing", room);
			Put("Item0", room, "st13_ring_up");
			Put("Item1", room, "st13_jewel");
			Put("Item2", room, "st13_harigane");
			Put("Gimmic_UpItemBox", room);
			// The ring's item close-up holds a pickup of its own.
			Put("Itemst13_ring_up", ItemUp("st13_ring_up"));
			Set("dust", Put("Dust", box));
			Set("setJewel", Off(Put("SetJewel", box)));
		}, new[] { "UpItemBox" }, new[] { "st13_ring_up", "st13_jewel", "st13_harigane" });
		Scene.Advance();
		Tap("WordsClose");
		// st13_harigane is taken before each test and fills slot 1.
		Tap("Item2");
		Tap("BtnClose2");
	}

	[Fact]
	public void StartToClear()
	{
		Start();
		Tap("GetRing");
		Tap("Itemst13_ring_up");
		// Slot 2 is left empty and the jewel lands in slot 3.
		Assert.Equal(new[] { "st13_harigane", "", "st13_jewel", "", "" }, Scene.Items.p_spriteName);
		Tap("BtnClose2");

		Tap(Slot("st13_harigane"));
		Tap("Gimmic_UpItemBox");
		Assert.Equal("st13 conversation 1 line 0", Text);
		Scene.Advance();
		Assert.Equal("st13 conversation 1 line 2", Text);
		// The dust goes, and the selected st13_harigane is used up.
		Tap("Dust");
		Assert.False(GameObject.Find("Dust"));
		Assert.Equal("", Scene.Items.p_spriteName[0]);
		Tap(Slot("st13_jewel"));
		Assert.False(Cleared);
		Tap("SetJewel");
		Assert.True(Cleared);
	}

	[Fact]
	public void DustStaysWithoutTheWireSelected()
	{
		Start();
		Tap("Gimmic_UpItemBox");
		Scene.Advance();
		Tap("Dust");
		Assert.True(GameObject.Find("Dust"));
		Assert.False(GameObject.Find("SetJewel").GetComponent<Collider>().enabled);
	}
}

public class Stage14Tests
{
	static void Start()
	{
		Begin(14, () =>
		{
			var room = Scene.Room(0);
			var jewel = Put("GetJewel", room);
			// The jewel starts inactive and is tapped only after HexaBox is opened.
			jewel.gameObject.SetActive(false);
			Set("jewel", jewel);
			// The box collider is off until the code is entered, as the wrong-code test checks.
			Set("hexaBox", Off(Put("HexaBox", room)));
			Set("bgHexaBox", Put("BgHexaBox", room));
			Put("GetCross", room);
			Put("Item0", room, "st14_nuno_up");
			Put("Item1", room, "st14_jewel");
			Put("SetJewel", room);
			Put("Gimmic_UpTenkey", room);
			Set("bgTenkey", Put("BgTenkey", room));
			Keypad(Scene.Up("UpTenkey"), 3, 0);
		}, new[] { "UpTenkey" }, new[] { "st14_nuno_up", "st14_jewel" });
		Assert.Equal("st14 conversation 0 line 0", Text);
		// The opening is a single line, so no advance button shows and WordsClose is tapped
		// directly.
		Assert.False(GameObject.Find("WordsAdbance"));
		Tap("WordsClose");
		Tap("Gimmic_UpTenkey");
	}

	[Fact]
	public void StartToClear()
	{
		Start();
		// Three taps on button 0 and OK are the code. common short 9 shows and the keypad
		// background goes.
		TapTimes("TenkeyBtn0", 3);
		Tap("TenkeyOkBtn");
		Assert.Equal("common short 9", Text);
		Assert.False(GameObject.Find("BgTenkey"));
		Tap("BtnClose");

		Tap("GetCross");
		Tap("BtnClose2");
		Tap("HexaBox");
		Tap("GetJewel");
		// The cloth and the jewel fill slots 1 and 2.
		Assert.Equal(new[] { "st14_nuno_up", "st14_jewel", "", "", "" }, Scene.Items.p_spriteName);
		Tap("BtnClose2");
		Tap(Slot("st14_jewel"));
		Tap("SetJewel");
		Assert.True(Cleared);
	}

	[Fact]
	public void WrongCodeKeepsTheBoxShut()
	{
		Start();
		TapTimes("TenkeyBtn0", 2);
		Scene.Tap("TenkeyOkBtn");
		Assert.Equal("common short 11", Text);
		Engine.Run(1f);
		Assert.Equal("common short 10", Text);
		Assert.True(GameObject.Find("BgTenkey"));
		Assert.False(GameObject.Find("HexaBox").GetComponent<Collider>().enabled);
	}
}

public class Stage15Tests
{
	static void Start()
	{
		Begin(15, () =>
		{
			// This stage's objects are spread over rooms 0, 13, 11, 9 and 5.
			Transform entrance = Scene.Room(0), prison = Scene.Room(13), master = Scene.Room(11);
			Put("Item0", prison, "st15_rouya_key");
			Put("Item1", prison, "st15_underground_key");
			Put("DoorKey", prison);
			Set("prisonDoor", Off(Put("PrisonRightDoor", prison)));
			Put("StepTopKey", 9);
			Set("stepTopDoorCollider", Put("StepTopDoor", 9));
			Put("Gimmic_UpTenkey", master);
			Keypad(Scene.Up("UpTenkey"), 1, 2);
			Set("masterRoomShelf", Off(Put("Gimmic_UpMasterRoomShelf", master)));
			Put("Item2", Scene.Up("UpMasterRoomShelf"), "st15_scissors");
			Put("Cut", 5);
			Put("Item3", 5, "st10_key_2");
			Put("EntranceKey", entrance);
			Set("bgDoor", Put("BgDoor", entrance));
			var fire = Scene.Obj("Fire", entrance);
			fire.SetActive(false);
			Set("fire", fire);
			// Three burn backgrounds start inactive. The closed and the open burning door are
			// placed on the first two.
			var burn = new SpriteRenderer[3];
			for (int i = 0; i < 3; i++)
			{
				burn[i] = Scene.Obj("BurnBg" + i, entrance).AddComponent<SpriteRenderer>();
				burn[i].gameObject.SetActive(false);
			}
			Put("BurnEntranceCloseDoor", burn[0]);
			Put("BurnEntranceOpenDoor", burn[1]);
			Set("burnBg", burn);
		}, new[] { "UpTenkey", "UpMasterRoomShelf" }, new[] { "st15_rouya_key", "st15_underground_key", "st15_scissors", "st10_key_2" });
		Scene.Advance();
		Assert.Equal("st15 conversation 0 line 3", Text);
		Assert.Equal(new[] { "st15_rouya_key", "st15_underground_key", "", "", "" }, Scene.Items.p_spriteName);
		Tap("WordsClose");
	}

	// The entrance key behind the cut picture starts the key event; the entrance room is reached from room 1.
	static void GetKeyAndLeave(bool find)
	{
		Tap("Item3");
		Scene.Advance();
		Assert.Equal("st15 conversation 3 line 2", Text);
		Tap("WordsClose");
		Tap(Slot("st10_key_2"));
		Tap("EntranceKey");
		Tap("WordsClose");
		// With find set, the player steps left, back and right before leaving. Both routes reach
		// room 1, and BtnReturn then goes to room 0.
		if (find) { Tap("BtnLeft"); Tap("BtnReturn"); Tap("BtnRight"); }
		else Tap("BtnReturn");
		Assert.Equal(1, Scene.Btn.StateNo);
		Tap("BtnReturn");
		Assert.Equal(0, Scene.Btn.StateNo);
	}

	[Fact]
	public void StartToHappyEnd()
	{
		Start();
		Tap(Slot("st15_rouya_key"));
		Tap("DoorKey");
		Assert.False(GameObject.Find("DoorKey"));
		Tap("WordsClose");
		Tap("PrisonRightDoor");
		Engine.Run(2f);
		// Music is at 0 for the talk and back at 100 after 2 s more.
		Assert.Equal(0, AudioController.GetCategoryVolume("BGM"));
		Scene.Advance();
		Assert.Equal("st15 conversation 1 line 3", Text);
		Engine.Run(2f);
		Assert.Equal(100, AudioController.GetCategoryVolume("BGM"));
		Tap("WordsClose");

		Tap(Slot("st15_underground_key"));
		// The underground key on StepTopKey moves play to room 7 after 2 s.
		Tap("StepTopKey");
		Engine.Run(2f);
		Assert.Equal(7, Scene.Btn.StateNo);
		Scene.Advance();
		Assert.Equal("st15 conversation 2 line 2", Text);
		Tap("WordsClose");

		Tap("Gimmic_UpTenkey");
		// The keypad is entered as one tap on button 0 and two on button 1.
		Tap("TenkeyBtn0");
		TapTimes("TenkeyBtn1", 2);
		Tap("TenkeyOkBtn");
		Tap("BtnClose");
		Tap("Gimmic_UpMasterRoomShelf");
		Tap("Item2");
		Tap("BtnClose2");
		Tap("WordsClose");
		Tap(Slot("st15_scissors"));
		Tap("Cut");
		Assert.Equal("st15_pain_2", GameObject.Find("Cut").GetComponent<tk2dSprite>().GetCurrentSpriteDef().name);

		GetKeyAndLeave(true);
		Assert.Equal("st15 conversation 4 line 0", Text);
		Scene.Advance(90);
		Assert.Equal("st15 conversation 4 line 22", Text);
		Assert.Equal(0, AudioController.GetCategoryVolume("BGM"));
		Assert.True(GameObject.Find("Fire"));
		Assert.False(GameObject.Find("BgDoor"));
		Assert.False(Scene.UI.Rock.gameObject.activeSelf);
		Assert.True(Scene.Game.IsEndTrueEvent);
		Tap("WordsClose");

		Tap("BurnEntranceCloseDoor");
		Tap("BurnEntranceOpenDoor");
		Assert.Equal("st15", Application.loadedLevelName);
		// The burning doors lead to HappyEnd only after 2.5 s of play.
		Engine.Run(2.5f);
		Assert.Equal("HappyEnd", Application.loadedLevelName);
	}

	[Fact]
	public void LeavingWithoutTheFindEventEndsBadly()
	{
		var log = new StringWriter();
		// The log is captured because the bad-end path shows up only as log text.
		Debug.Out = log;
		try
		{
			Start();
			GetKeyAndLeave(false);
			Assert.Contains("バッドエンド", log.ToString());
			Assert.False(GameObject.Find("WordsAdbance"));
			Assert.False(Scene.Game.IsEndTrueEvent);
		}
		finally { Debug.Out = TextWriter.Null; }
	}

	[Fact]
	public void StepTopKeyOnlyHintsBeforeTheFindEvent()
	{
		Start();
		Tap(Slot("st15_underground_key"));
		Scene.Tap("StepTopKey");
		// Before the find event, the key only gives st15 short 4. The key object stays, play
		// remains in room 0 and the key keeps slot 2.
		Assert.Equal("st15 short 4", Text);
		Engine.Run(1.5f);
		Assert.True(GameObject.Find("StepTopKey"));
		Assert.Equal(0, Scene.Btn.StateNo);
		Assert.Equal("st15_underground_key", Scene.Items.p_spriteName[1]);
	}
}
