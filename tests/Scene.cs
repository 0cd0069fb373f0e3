// The host's part for the tests: builds scenes as Unity's scene files would hold them (scenes are not
// written as files), loads the data assets, runs frames and taps through PlayerAction's hit test.
using System.Reflection;
using UnityEngine;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public static class Scene
{
	static readonly string Assets = Path.Combine(AppContext.BaseDirectory, "Assets");
	static int spot;

	/// <summary>A fresh start of the app: no objects, prefs or records.</summary>
	public static void New()
	{
		Engine.Reset();
		AudioController.Reset();
		ActTransmission.DataTransmission.Posts.Clear();
		NendUnityPlugin.AD.NendAdInterstitial.Reset();
		GoodAdPlugin.Reset();
		ApppUtility.Reset();
		spot = 0;
	}

	public static T Asset<T>(string file) where T : ScriptableObject
	{
		var a = ScriptableObject.CreateInstance<T>();
		JsonUtility.FromJsonOverwrite(File.ReadAllText(Path.Combine(Assets, file)), a);
		return a;
	}

	public static GameObject Obj(string name, Object parent = null, float x = 0, float y = 0, float z = 0)
	{
		var go = new GameObject(name);
		if (parent != null) go.transform.parent = parent is GameObject g ? g.transform : ((Component)parent).transform;
		go.transform.localPosition = new Vector3(x, y, z);
		return go;
	}

	/// <summary>
	/// An object with component T at a spot of its own inside the parent (or at x, y when given), a
	/// little in front of its parent. UI widgets get a 2D collider, 3D sprites a collider.
	/// </summary>
	public static T Make<T>(string name, Object parent = null, float? x = null, float? y = null, float? z = null) where T : Component
	{
		int k = spot++;
		var go = Obj(name, parent, x ?? 1 + k % 10 * 2, y ?? 1 + k / 10 % 10 * 2, z ?? (parent != null ? -0.5f : 0));
		if (typeof(UIWidget).IsAssignableFrom(typeof(T))) go.AddComponent<Collider2D>();
		else if (typeof(tk2dBaseSprite).IsAssignableFrom(typeof(T))) go.AddComponent<Collider>();
		return go.AddComponent<T>();
	}

	/// <summary>A full-screen blocker in front of everything.</summary>
	public static T Cover<T>(string name, float z = -5) where T : Component
	{
		var c = Make<T>(name, null, 0, 0, z);
		if (c.GetComponent<Collider>() is Collider c3) c3.size = new Vector3(1e5f, 1e5f, 1);
		if (c.GetComponent<Collider2D>() is Collider2D c2) c2.size = new Vector2(1e5f, 1e5f);
		return c;
	}

	static FieldInfo Field(Type t, string name)
	{
		for (; t != null; t = t.BaseType)
		{
			var f = t.GetField(name, BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
			if (f != null) return f;
		}
		throw new MissingFieldException(name);
	}
	public static void Set(object o, string field, object value) { Field(o.GetType(), field).SetValue(o, value); }
	public static T Get<T>(object o, string field) { return (T)Field(o.GetType(), field).GetValue(o); }

	/// <summary>
	/// Fills every serialized reference the scene left empty, as a scene file would: a game script
	/// with the scene's instance, an engine or widget type with an object of its own, far off screen.
	/// </summary>
	public static void Wire()
	{
		var far = Obj("Unseen", null, -1e4f, -1e4f);
		foreach (var mb in Object.FindObjectsOfType<MonoBehaviour>())
			for (var t = mb.GetType(); t != typeof(MonoBehaviour); t = t.BaseType)
				foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (!(f.IsPublic || f.IsDefined(typeof(SerializeField))) || f.GetValue(mb) != null) continue;
					var e = f.FieldType.IsArray ? f.FieldType.GetElementType() : f.FieldType;
					if (!typeof(Object).IsAssignableFrom(e) || typeof(ScriptableObject).IsAssignableFrom(e)) continue;
					if (e.Assembly == typeof(GameManager).Assembly)
					{
						if (!f.FieldType.IsArray) f.SetValue(mb, typeof(Object).GetMethod("FindObjectOfType").MakeGenericMethod(e).Invoke(null, null));
						continue;
					}
					if (!f.FieldType.IsArray) { f.SetValue(mb, New(e, f.Name, far)); continue; }
					var a = Array.CreateInstance(e, 20);
					for (int i = 0; i < a.Length; i++) a.SetValue(New(e, f.Name + i, far), i);
					f.SetValue(mb, a);
				}
	}

	static object New(Type t, string name, Object parent)
	{
		if (t == typeof(GameObject)) return Obj(name, parent);
		if (t == typeof(Transform)) return Obj(name, parent).transform;
		var m = typeof(Scene).GetMethod("Make").MakeGenericMethod(t);
		return m.Invoke(null, new object[] { name, parent, null, null, null });
	}

	/// <summary>Registers the scene's builder and loads it, as Unity loads a scene.</summary>
	public static void Load(string scene, Action build)
	{
		Engine.Scenes[scene] = () => { build(); Wire(); };
		Engine.LoadScene(scene);
	}

	public static void Tap(Component c) { Engine.Tap(c.transform.position.x, c.transform.position.y); Engine.Frame(); }
	public static void Tap(string name) { Tap(GameObject.Find(name).transform); }

	// ---- stage scenes ----

	public static GameManager Game { get { return GameManager.Instance; } }
	public static BtnManager Btn { get { return BtnManager.Instance; } }
	public static ItemManager Items { get { return ItemManager.Instance; } }
	public static SerifManager Serif { get { return SerifManager.Instance; } }
	public static UIManager UI { get { return UIManager.Instance; } }

	/// <summary>The room object BGn (rooms are built with the stage).</summary>
	public static Transform Room(int n) { return GameObject.Find("BG" + n).transform; }
	/// <summary>The close-up X under "Gimmic" (its tap name in a room is "Gimmic_X").</summary>
	public static Transform Up(string name) { return GameObject.Find("Gimmic/" + name).transform; }

	/// <summary>
	/// Loads stage n ("st" + n) with every manager and the objects they look for by name, then the
	/// stage's own objects from build, and runs until the opening fade has ended.
	/// </summary>
	public static void Stage(int n, Action build = null, string[] ups = null, string[] itemUps = null)
	{
		Load("st" + n, () =>
		{
			var m = Obj("Managers");
			var data = Asset<GameData>("GameData.json");
			var game = (GameManager)m.AddComponent(Type.GetType("Stage" + n + ", Game"));
			var btn = m.AddComponent<BtnManager>();
			m.AddComponent<ItemManager>();
			var serif = m.AddComponent<SerifManager>();
			var ui = m.AddComponent<UIManager>();
			m.AddComponent<StageManager>();
			m.AddComponent<Effect>();
			var ad = m.AddComponent<AdManager>();
			Set(ad, "setting", Asset<AdSetting>("AdSetting.json"));
			Obj("AdCamera", m).AddComponent<tk2dCamera>().gameObject.AddComponent<Camera>();
			var pa = m.AddComponent<PlayerAction>();
			pa.btnManager = btn; pa.uiManager = ui;
			var uiCam = Obj("UICamera").AddComponent<UICamera>();
			uiCam.gameObject.AddComponent<Camera>();
			Set(pa, "uiCamera", uiCam);
			Obj("tk2dCamera").AddComponent<tk2dCamera>().gameObject.AddComponent<Animation>();
			Set(pa, "tk2dCamera", GameObject.Find("tk2dCamera").GetComponent<tk2dCamera>());

			// Rooms: BG0 on screen, the others waiting off screen.
			for (int i = 0; i < 18; i++) Obj("BG" + i, null, i == 0 ? 0 : 100 * i, 0);
			var gimmic = Obj("Gimmic", null, 0, -2000, -1);
			foreach (var u in ups ?? new string[0]) Big(Make<tk2dSprite>(u, gimmic.transform));
			var gimmicItem = Obj("GimmicItem", null, 0, -4000, -1);
			foreach (var u in itemUps ?? new string[0]) Big(Make<tk2dSprite>("Item_" + u, gimmicItem.transform));
			for (int i = 1; i <= 5; i++)
			{
				Make<tk2dSprite>("UseItemBox" + i, null, -20 + 3 * i, -20, -2.5f);
				Make<tk2dSprite>("UseItem" + i, null, -20 + 3 * i, -20, -3).GetComponent<Renderer>().enabled = false;
			}

			// Buttons and the dialogue window (2D UI, above the rooms).
			var ui2 = Obj("UIRoot", null, 0, 1000);
			btn.btn = new[] { "BtnLeft", "BtnRight", "BtnClose", "BtnReturn", "BtnClose2" }.Select(s => Make<UISprite>(s, ui2.transform)).ToArray();
			btn.wordsClose = Make<UISprite>("WordsClose", ui2.transform);
			btn.wordsAdbance = Make<UISprite>("WordsAdbance", ui2.transform);
			btn.btnMenu = Make<tk2dSprite>("BtnMenu", null, -30, -30, -3);
			btn.menu = Obj("Menu", ui2);
			Make<UISprite>("MenuClose", btn.menu.transform);
			btn.menuCollider = Make<tk2dSprite>("MenuCollider", null, -30, -40).gameObject;
			btn.wordsCollider = Make<tk2dSprite>("WordsCollider", null, -30, -60).gameObject;
			btn.defenceCollier = Cover<tk2dSprite>("DefenceCollider");
			btn.uIDefenceCollider = Cover<UISprite>("UIDefenceCollider");
			serif.words = Obj("Words", ui2);
			Set(serif, "gameData", data);
			Set(serif, "wordsText", Make<UILabel>("WordsText", serif.words.transform));
			ui.fadeAnime = Cover<UISprite>("FadeAnime", -6);
			Set(ui, "inActivs", new[] { Obj("Hint", ui2), Obj("Joint", ui2) });
			Set(ui, "hint", GameObject.Find("Hint"));
			Set(ui, "hintObj", GameObject.Find("Hint").AddComponent<AdWebViewMenu>());
			Set(ui, "mapShowBtn", Make<tk2dSprite>("MapShowBtn", null, -30, -50, -3));
			Set(ui, "clearBtns", Obj("ClearBtns", ui2).AddComponent<UIPanel>());
			ui.ClearBtns.gameObject.SetActive(false);
			Set(ui, "collectionAnnouns", Obj("CollectionAnnouns", ui2).AddComponent<SpriteRenderer>());
			ui.CollectionAnnouns.gameObject.AddComponent<Animation>();
			build?.Invoke();
		});
		Engine.Run(2f);
	}

	static void Big(Component c) { c.GetComponent<Collider>().size = new Vector3(1000, 1000, 1); }

	/// <summary>Taps "WordsAdbance" while it is shown, at most max times.</summary>
	public static int Advance(int max = 60)
	{
		int n = 0;
		for (; n < max && GameObject.Find("WordsAdbance") != null; n++) { Tap("WordsAdbance"); Engine.Run(0.5f); }
		return n;
	}
}

// ---- playing a stage ----

/// <summary>A stage's own objects on the stage scene, and a player's moves and views on it (shared by the stage tests).</summary>
public static class Player
{
	/// <summary>A fresh start of the app on stage n, with the stage's own objects from build.</summary>
	public static void Begin(int n, Action build, string[] ups = null, string[] itemUps = null)
	{
		Scene.New();
		Scene.Stage(n, build, ups, itemUps);
	}

	/// <summary>A tappable object in a room or close-up (at x, y, z when given; z -1: in front of another at the same spot), showing sprite when given.</summary>
	public static tk2dSprite Put(string name, Object parent, string sprite = null, float? z = null, float? x = null, float? y = null)
	{
		var s = Scene.Make<tk2dSprite>(name, parent, x, y, z);
		if (sprite != null) s.SetSprite(sprite);
		return s;
	}
	/// <summary>A tappable object in room BGn, showing sprite when given.</summary>
	public static tk2dSprite Put(string name, int room, string sprite = null) { return Put(name, Scene.Room(room), sprite); }
	/// <summary>The close-up of an item, "Item_" + item under "GimmicItem".</summary>
	public static Transform ItemUp(string item) { return GameObject.Find("GimmicItem/Item_" + item).transform; }
	/// <summary>The object with its collider off.</summary>
	public static T Off<T>(T c) where T : Component { c.GetComponent<Collider>().enabled = false; return c; }
	/// <summary>The sprite made fully transparent.</summary>
	public static tk2dSprite Unseen(tk2dSprite s) { s.color = new Color(1, 1, 1, 0); return s; }

	/// <summary>A field of the stage script.</summary>
	public static void Set(string field, object value) { Scene.Set(Scene.Game, field, value); }
	public static T Field<T>(string field) { return Scene.Get<T>(Scene.Game, field); }
	/// <summary>The sprite shown by a tk2dSprite field of the stage script.</summary>
	public static string FieldSprite(string field) { return Field<tk2dSprite>(field).GetCurrentSpriteDef().name; }

	/// <summary>A keypad in parent: "TenkeyBtn"+i for each digit of the answer, and "TenkeyOkBtn".</summary>
	public static void Keypad(Object parent, params int[] answer)
	{
		var keys = new tk2dSprite[answer.Length];
		for (int i = 0; i < keys.Length; i++) keys[i] = Put("TenkeyBtn" + i, parent);
		Set("tenkeyUpBtn", keys);
		Set("tnkeyOkBtn", Put("TenkeyOkBtn", parent));
		Set("tapTenkeyCount", new int[answer.Length]);
		Set("tenkeyAnswer", answer);
	}

	/// <summary>A tap on a shown object, then the time a player takes before the next one (zooms block input a moment).</summary>
	public static void Tap(string name, float wait = 0.5f)
	{
		Assert.True(Shown(name), name + " is not shown");
		Scene.Tap(name);
		Engine.Run(wait);
	}
	/// <summary>The item bar slot ("UseItem"+n) that holds the item.</summary>
	public static string Slot(string item) { return "UseItem" + (Array.IndexOf(Scene.Items.p_spriteName, item) + 1); }
	/// <summary>Taps the item's slot and sees the item selected.</summary>
	public static void Select(string item, float wait = 0.5f)
	{
		Tap(Slot(item), wait);
		Assert.Equal(item, Scene.Items.GetUsingItemName());
	}
	/// <summary>One frame with a single touch, in phase, at the spot.</summary>
	public static void Touch(TouchPhase phase, Vector2 at)
	{
		Input.touches.Clear();
		Input.touches.Add(new Touch { phase = phase, position = at });
		Engine.Frame();
	}

	public static bool Shown(string name) { return GameObject.Find(name) != null; }
	/// <summary>The dialogue window's text.</summary>
	public static string Text { get { return Scene.Serif.WordsText.text; } }
	/// <summary>The stage is cleared: the clear buttons are shown.</summary>
	public static bool Cleared { get { return Scene.UI.ClearBtns.gameObject.activeSelf; } }
}
