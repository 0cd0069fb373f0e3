// Stages 1-5 played from their start to their clear through PlayerAction's taps and swipes.
using UnityEngine;
using static Player;

/// <summary>
/// Stages 1-5's own moves. The test classes derive from it so that its Tap (0.3 s, and only what
/// the player sees) comes before Player's.
/// </summary>
public abstract class Stages1to5Play
{
	/// <summary>A wide swipe target, clear of the other objects.</summary>
	public static tk2dSprite Wide(string name, Transform parent)
	{
		var s = Scene.Make<tk2dSprite>(name, parent, 50, 50);
		s.GetComponent<Collider>().size = new Vector3(20, 20, 1);
		return s;
	}
	/// <summary>An object behind another one, tappable once that one is gone.</summary>
	public static tk2dSprite Behind(string name, Component front)
	{
		var p = front.transform.localPosition;
		return Scene.Make<tk2dSprite>(name, front.transform.parent, p.x, p.y, p.z + 0.1f);
	}
	public static UISprite Ui(string name, string parent = "UIRoot") { return Scene.Make<UISprite>(name, GameObject.Find(parent).transform); }

	/// <summary>
	/// Taps what the player sees: an object in a room only while that room is on screen, one in a
	/// close-up only while that close-up is open.
	/// </summary>
	public static void Tap(string name, float wait = 0.3f)
	{
		var go = GameObject.Find(name);
		Assert.True(go != null, name + " is not shown");
		for (var p = go.transform; p.parent != null; p = p.parent)
		{
			if (p.parent.name == "Gimmic") Assert.Equal(p.name, Scene.Btn.gimmicUpName);
			if (p.name.StartsWith("BG")) Assert.True(p.position == Vector3.zero, name + " is in a room off screen");
		}
		Player.Tap(name, wait);
	}

	/// <summary>Taps ItemN, sees its close-up line, and closes the close-up.</summary>
	public static void Pick(int n, string item, string line)
	{
		Tap("Item" + n);
		Assert.True(Scene.Items.isHaveItem(item));
		Assert.Equal(line, Text);
		Tap("BtnClose2");
	}

	/// <summary>A swipe from the object's spot, the mouse following: a touch that begins, moves by each step and ends.</summary>
	public static void Swipe(string name, params Vector2[] steps)
	{
		var at = (Vector2)GameObject.Find(name).transform.position;
		Follow(TouchPhase.Began, at);
		foreach (var d in steps) Follow(TouchPhase.Moved, at + d);
		Follow(TouchPhase.Ended, at + steps[steps.Length - 1]);
		Input.touches.Clear();
		Engine.Run(0.3f);
	}
	static void Follow(TouchPhase phase, Vector2 at)
	{
		Input.mousePosition = at;
		Touch(phase, at);
	}

	/// <summary>Advances a conversation from its first line to its last.</summary>
	public static void Talk(string st, int conv, int lines)
	{
		Assert.Equal(st + " conversation " + conv + " line 0", Text);
		int taps = Scene.Advance();
		Assert.Equal(st + " conversation " + conv + " line " + (lines - 1), Text);
		Assert.True(taps >= lines - 1);
		Assert.False(Shown("WordsAdbance"));
	}

	/// <summary>StageClear: clear buttons on, every tap blocked; their close saves ClearStage{n}=Clear.</summary>
	public static void Cleared(int n)
	{
		Assert.True(Player.Cleared);
		Assert.True(Scene.Btn.defenceCollier.GetComponent<Collider>().enabled);
		Assert.Equal("", PlayerPrefs.GetString("ClearStage" + n, ""));
		Scene.UI.DisableClearBtn();
		Engine.Run(0.2f);
		Assert.Equal("Clear", PlayerPrefs.GetString("ClearStage" + n));
		Assert.Contains(ActTransmission.DataTransmission.Posts, d => d[0].key == "clearstage" && d[0].value == n);
		Assert.True(Shown("Joint"));
	}
	public static void NotCleared() { Assert.False(Player.Cleared); }
}

public class Stage1Tests : Stages1to5Play
{
	static void Build()
	{
		Put("Item0", 0, "st1_key");
		Put("LockedLibrary", 4);
		var announs = Scene.Obj("Announs", GameObject.Find("UIRoot")).AddComponent<UIPanel>();
		Scene.Set(Object.FindObjectOfType<UIManager>(), "announs", announs);
		Ui("AnnounsClose", "Announs");
		announs.gameObject.SetActive(false);
	}

	[Fact]
	public void IntroNoticeThenTheKeyOpensTheLibrary()
	{
		Begin(1, Build, null, new[] { "st1_key" });
		Talk("st1", 0, 22);
		Tap("WordsClose", 1f);
		Assert.True(Shown("AnnounsClose"));
		Tap("AnnounsClose", 1f);
		Assert.False(Shown("AnnounsClose"));

		Pick(0, "st1_key", "st1 short 0");
		Tap("BtnReturn");
		Tap("BtnRight");
		Assert.Equal(4, Scene.Btn.StateNo);
		// Held but not selected: the door only says it is locked.
		Tap("LockedLibrary");
		Assert.Equal("common short 1", Text);
		NotCleared();
		Select("st1_key", 0.3f);
		Tap("LockedLibrary");
		Assert.False(Scene.Items.isHaveItem("st1_key"));
		Cleared(1);
	}
}

public class Stage2Tests : Stages1to5Play
{
	[Fact]
	public void SwipedMatGivesTheHandleThatOpensTheShelf()
	{
		Begin(2, () =>
		{
			Set("judgeRange", 5f);
			Put("Gimmic_UpStep", 1);
			Set("upMat", Wide("Step", Scene.Up("UpStep")));
			var handle = Put("Item0", Scene.Up("UpStep"), "st2_handle");
			Set("handle", new[] { handle });
			handle.gameObject.SetActive(false);
			Put("Gimmic_UpLeftShelf1F", 3);
			var shelf = Scene.Up("UpLeftShelf1F");
			Put("SetHandle", shelf);
			var door = Put("LeftShelf1FClose", shelf);
			door.InVailCollider();
			Set("shelfDoor", door);
			Behind("GetArm", door);
		}, new[] { "UpStep", "UpLeftShelf1F" }, new[] { "st2_handle" });
		Talk("st2", 0, 4);
		Assert.Equal("chara_Maria", Scene.Serif.Character[1].spriteName);
		Tap("WordsClose");

		Tap("BtnReturn");
		Tap("Gimmic_UpStep");
		Assert.Equal("st2 short 0", Text);
		// Only a sideways swipe turns the mat over.
		Swipe("Step", new Vector2(0, 10));
		Assert.False(Shown("Item0"));
		Swipe("Step", new Vector2(4, 0), new Vector2(10, 0));
		Assert.Equal("st2_kaidan_up2", FieldSprite("upMat"));
		Pick(0, "st2_handle", "st2 short 2");
		// Back in the stair close-up with its line; closing the line closes the close-up.
		Assert.Equal("st2 short 0", Text);
		Tap("WordsClose");
		Assert.Equal(PlayerAction.isUseSwipe.使用しない, Scene.Game.GetComponent<PlayerAction>().p_スワイプを使うか);

		Tap("BtnLeft");
		Assert.Equal(3, Scene.Btn.StateNo);
		Tap("Gimmic_UpLeftShelf1F");
		Assert.Equal("st2 short 3", Text);
		// The handle is held but not selected: nothing is fitted and the door stays shut.
		Tap("SetHandle");
		Assert.True(Scene.Items.isHaveItem("st2_handle") && Shown("SetHandle"));
		Assert.False(Field<tk2dSprite>("shelfDoor").GetComponent<Collider>().enabled);
		Select("st2_handle", 0.3f);
		Tap("SetHandle");
		Assert.Equal("取手を取り付けた", Text);
		Assert.False(Shown("SetHandle") || Scene.Items.isHaveItem("st2_handle"));
		Tap("LeftShelf1FClose");
		Assert.False(Shown("LeftShelf1FClose"));
		NotCleared();
		Tap("GetArm");
		Cleared(2);
	}
}

public class Stage3Tests : Stages1to5Play
{
	[Fact]
	public void KeyKnifeCakeAndClockGiveTheLeg()
	{
		Begin(3, () =>
		{
			Put("Item0", 17, "st3_key");
			Put("Item1", 17, "st3_knife");
			var door = Put("LockedKitchen", 3);
			Behind("GoToKitchen", door);
			Put("GetKinfe", 2);
			Set("bgCake", Put("Gimmic_UpCake", 2));
			Set("upCake", Put("Cake", Scene.Up("UpCake")));
			Put("Gimmic_UpClock", 0);
			var clock = Scene.Up("UpClock");
			Set("clockPin", new[] { Put("ShortPin", clock), Put("LongPin", clock) });
			Set("clockPinBtn", new[] { Put("ShortPinBtn", clock), Put("LongPinBtn", clock) });
			Set("shortPinAnswer", 3f);
			Set("longPinAnswer", 6f);
			var under = Scene.Up("UpUnderClock");
			var shelf = Put("ClockShelfDoor", under);
			Set("clockShelfDoor", shelf);
			Behind("GetLeg", shelf);
		}, new[] { "UpCake", "UpClock", "UpUnderClock" }, new[] { "st3_key", "st3_knife" });
		// The last start line hands over the key.
		Talk("st3", 0, 4);
		Assert.True(Scene.Items.isHaveItem("st3_key"));
		Tap("BtnClose2");

		Tap("BtnReturn");
		Tap("BtnLeft");
		// A lock tapped before its key is selected stays locked.
		Tap("LockedKitchen");
		Assert.Equal("common short 1", Text);
		Assert.True(Shown("LockedKitchen"));
		Select("st3_key", 0.3f);
		Tap("LockedKitchen");
		Assert.Equal("common short 9", Text);
		Assert.False(Shown("LockedKitchen") || Scene.Items.isHaveItem("st3_key"));
		Tap("GoToKitchen");
		Assert.Equal(2, Scene.Btn.StateNo);
		Tap("GetKinfe");
		Assert.Equal("st3 short 4", Text);
		Tap("BtnClose2");
		Tap("Gimmic_UpCake");
		Assert.Equal("st3 short 2", Text);
		Select("st3_knife", 0.3f);
		Tap("Cake");
		Assert.Equal("st3 short 5", Text);
		Assert.Equal("st3_cake_2", FieldSprite("bgCake"));
		Tap("BtnClose");

		Tap("BtnReturn");
		Tap("BtnRight");
		Tap("BtnReturn");
		Assert.Equal(0, Scene.Btn.StateNo);
		Tap("Gimmic_UpClock");
		for (int i = 0; i < 3; i++) Tap("ShortPinBtn");
		for (int i = 0; i < 6; i++) Tap("LongPinBtn", i < 5 ? 0.3f : 3f);
		Assert.Equal("UpUnderClock", Scene.Btn.gimmicUpName);
		Assert.Equal("開いた！", Text);
		Assert.False(Shown("ClockShelfDoor"));
		NotCleared();
		Tap("GetLeg");
		Cleared(3);
	}
}

public class Stage4Tests : Stages1to5Play
{
	static void Build()
	{
		Put("Character_Volg", 0);
		Put("GetKey", 5);
		Put("Character_Forumeed", 5);
		Put("CallGhost", 5);
		Put("GoToBedRoom", 5);
		Put("Item0", 12, "st4_ring");
		Put("GoToLibrary", 4);
		var ghost = Put("Ghost", 17);
		ghost.gameObject.AddComponent<Animation>();
		Set("ghost", ghost);
	}

	[Fact]
	public void DevilWithoutTheRingThenTheKeyWithIt()
	{
		Begin(4, Build, null, new[] { "st4_ring" });
		Talk("st4", 0, 4);
		Tap("WordsClose");
		// Volg's event walks the boy to the mirror room.
		Tap("Character_Volg");
		Talk("st4", 1, 8);
		Assert.Equal(5, Scene.Btn.StateNo);
		Tap("WordsClose");
		// No ring: the devil scene, then the mirror talk.
		Tap("GetKey", 2.5f);
		Assert.Equal("st4 short 0", Text);
		Engine.Run(1.5f);
		Talk("st4", 3, 3);
		Tap("WordsClose");
		Tap("Character_Forumeed");
		Talk("st4", 4, 3);
		Tap("WordsClose");
		Tap("CallGhost");
		Assert.False(Shown("CallGhost"));
		Assert.Single(Field<tk2dSprite>("ghost").GetComponent<Animation>().played);
		Tap("GoToBedRoom", 1.2f);
		Assert.True(Field<bool>("isAnnounsedWindow"));
		Assert.Equal(12, Scene.Btn.StateNo);
		Pick(0, "st4_ring", "st4 short 4");

		Tap("BtnReturn");
		Tap("BtnReturn");
		Tap("BtnRight");
		Tap("GoToLibrary");
		Assert.Equal(5, Scene.Btn.StateNo);
		// The ring held but not selected: the devil again, and its one line now the mirror talk is over.
		Tap("GetKey", 4f);
		Assert.Equal("st4 short 1", Text);
		NotCleared();
		Select("st4_ring", 0.3f);
		Tap("GetKey", 3f);
		Assert.Equal("st4_trouble", FieldSprite("mirrorDevil"));
		Cleared(4);
	}

	[Fact]
	public void MirrorTappedFirstShowsTheDevilAndOneLine()
	{
		Begin(4, Build, null, new[] { "st4_ring" });
		Talk("st4", 0, 4);
		Tap("WordsClose");
		Tap("BtnReturn");
		Tap("BtnRight");
		Tap("GoToLibrary");
		Tap("GetKey", 4f);
		Assert.Equal("st4 short 1", Text);
		Assert.False(Shown("WordsAdbance"));
		// The ghost is not called before Folmeed's hint.
		Tap("CallGhost");
		Assert.True(Shown("CallGhost"));
		NotCleared();
	}
}

public class Stage5Tests : Stages1to5Play
{
	[Fact]
	public void WipedWindowGivesTheCodeThenTheKeyForVolg()
	{
		Begin(5, () =>
		{
			Set("judgeRange", 5f);
			Set("dirt", Wide("Dirt1", Scene.Room(0)));
			Set("hintMark", Unseen(Put("HintMark", 17)));
			Put("Character_Forumeed", 0);
			Set("tenkeySS", Put("Gimmic_UpTenkey", 0, null));
			var pad = Scene.Up("UpTenkey");
			var keys = new[] { Put("TenkeyBtn0", pad), Put("TenkeyBtn1", pad), Put("TenkeyBtn2", pad) };
			Set("tenkeyUpBtn", keys);
			Set("tenkeyDownBtn", keys);
			Set("tenkeyNumber", new[] { Put("Num0", pad), Put("Num1", pad), Put("Num2", pad) });
			Set("tnkeyOkBtn", Put("TenkeyOkBtn", pad));
			Set("tapTenkeyCount", new int[3]);
			Set("tenkeyAnswer", new[] { 2, 0, 1 });
			var door = Put("RightShelf1FClose", 1);
			door.InVailCollider();
			Set("shelfDoor", door);
			Behind("Item0", door).SetSprite("st5_key");
			Set("bgKey", Put("BgKey", 1));
			Put("Character_Volg", 1);
		}, new[] { "UpTenkey" }, new[] { "st5_key" });
		Talk("st5", 0, 4);
		Tap("WordsClose");
		Tap("Character_Forumeed");
		Assert.Equal("st5 conversation 1 line 0", Text);
		Tap("WordsClose");

		// Five strokes over the dirt wipe the window and show the hint mark.
		Swipe("Dirt1", new Vector2(10, 0), new Vector2(-10, 0), new Vector2(10, 0), new Vector2(-10, 0), new Vector2(10, 0));
		Engine.Run(1f);
		Assert.True(Field<bool>("isClean"));
		Assert.Equal(1f, Field<tk2dSprite>("hintMark").color.a);

		Tap("Gimmic_UpTenkey");
		Assert.Equal("common short 10", Text);
		// A wrong code: the miss line, then the line before it.
		Tap("TenkeyBtn0");
		Tap("TenkeyOkBtn", 0.1f);
		Assert.Equal("common short 11", Text);
		Engine.Run(1f);
		Assert.Equal("common short 10", Text);
		Assert.False(Field<tk2dSprite>("shelfDoor").GetComponent<Collider>().enabled);
		Tap("TenkeyBtn0");
		Tap("TenkeyBtn2");
		Tap("TenkeyOkBtn");
		Assert.Equal("common short 9", Text);
		Assert.Equal("st5_tenkey_2", Field<tk2dSprite[]>("tenkeyNumber")[0].GetCurrentSpriteDef().name);
		Tap("BtnClose");

		Tap("BtnReturn");
		Tap("RightShelf1FClose");
		Assert.False(Shown("RightShelf1FClose"));
		Tap("Item0");
		Talk("st5", 2, 3);
		Tap("WordsClose");
		Assert.True(Scene.Items.isHaveItem("st5_key"));
		// Volg, with the key held but not selected, only says his line.
		Tap("Character_Volg");
		Assert.Equal("st5 conversation 3 line 0", Text);
		NotCleared();
		Tap("WordsClose");
		Select("st5_key", 0.3f);
		Tap("Character_Volg");
		Cleared(5);
	}
}
