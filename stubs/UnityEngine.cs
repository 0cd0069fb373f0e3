// Stand-in for the Unity engine (UnityEngine): a plain player loop, scene list, hit test and
// in-memory PlayerPrefs, so the game's scripts run without the engine. No rendering or sound.
using System.Collections;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
	public class Object
	{
		string objName = "";
		internal bool destroyed;
		public virtual string name { get { return objName; } set { objName = value; } }

		/// <summary>
		/// Destruction happens at once here and calls no OnDisable or OnDestroy, unlike Unity,
		/// which delays destruction to the end of the frame and sends those messages.
		/// </summary>
		public static void Destroy(Object obj) { if (!ReferenceEquals(obj, null)) obj.DestroyNow(); }
		public static void DontDestroyOnLoad(Object target)
		{
			var go = target as GameObject ?? (target as Component)?.gameObject;
			if (go != null) go.transform.root.gameObject.keep = true;
		}
		public static T FindObjectOfType<T>() where T : Object { return FindObjectsOfType<T>().FirstOrDefault(); }
		public static T[] FindObjectsOfType<T>() where T : Object
		{
			var list = new List<T>();
			foreach (var go in Engine.objects.ToArray())
			{
				if (go.destroyed || !go.activeInHierarchy) continue;
				if (go is T g) list.Add(g);
				foreach (var c in go.components) if (c is T t && !c.destroyed) list.Add(t);
			}
			return list.ToArray();
		}
		internal virtual void DestroyNow() { destroyed = true; }

		public static implicit operator bool(Object o) { return !ReferenceEquals(o, null) && !o.destroyed; }
		public static bool operator ==(Object a, Object b)
		{
			bool an = ReferenceEquals(a, null) || a.destroyed, bn = ReferenceEquals(b, null) || b.destroyed;
			if (an || bn) return an && bn;
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public override bool Equals(object o) { return o is Object u ? this == u : o == null && destroyed; }
		public override int GetHashCode() { return base.GetHashCode(); }
		public override string ToString() { return name + " (" + GetType().Name + ")"; }
	}

	public class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool keep;
		bool active = true;
		internal bool awoken;
		public Transform transform { get; }

		public GameObject() : this("New Game Object") { }
		public GameObject(string name)
		{
			this.name = name;
			transform = new Transform();
			transform.owner = this;
			components.Add(transform);
			Engine.objects.Add(this);
		}
		public GameObject gameObject { get { return this; } }
		public bool activeSelf { get { return active; } }
		public bool activeInHierarchy { get { return active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }

		/// <summary>
		/// Deactivating sends no OnDisable to the object's scripts, unlike Unity.
		/// </summary>
		public void SetActive(bool value)
		{
			if (active == value) return;
			if (value) { active = true; Engine.Activated(this); }
			else active = false;
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(Type type)
		{
			foreach (RequireComponent rc in type.GetCustomAttributes(typeof(RequireComponent), true))
				if (GetComponent(rc.type) == null) AddComponent(rc.type);
			var c = (Component)Activator.CreateInstance(type, true);
			c.owner = this;
			components.Add(c);
			Engine.Added(c);
			return c;
		}
		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
		public Component GetComponent(Type type) { return components.FirstOrDefault(c => !c.destroyed && type.IsInstanceOfType(c)); }
		public T GetComponentInChildren<T>()
		{
			if (!activeInHierarchy) return default(T);
			var c = GetComponent(typeof(T));
			if (c != null) return (T)(object)c;
			foreach (Transform t in transform) { var r = t.gameObject.GetComponentInChildren<T>(); if (r != null) return r; }
			return default(T);
		}

		/// <summary>Finds an active object by name, or by a path "A/B".</summary>
		public static GameObject Find(string name)
		{
			var parts = name.Split('/');
			foreach (var go in Engine.objects.ToArray())
			{
				if (go.destroyed || !go.activeInHierarchy || go.name != parts[parts.Length - 1]) continue;
				var t = go.transform;
				bool ok = true;
				for (int i = parts.Length - 2; i >= 0 && ok; i--) { t = t.parent; ok = t != null && t.name == parts[i]; }
				if (ok) return go;
			}
			return null;
		}

		internal override void DestroyNow()
		{
			if (destroyed) return;
			foreach (Transform child in transform.children.ToArray()) child.gameObject.DestroyNow();
			foreach (var c in components.ToArray()) c.destroyed = true;
			destroyed = true;
			transform.parent?.children.Remove(transform);
			Engine.objects.Remove(this);
		}
	}

	public class Component : Object
	{
		internal GameObject owner;
		public GameObject gameObject { get { return owner; } }
		public Transform transform { get { return owner.transform; } }
		public override string name { get { return owner.name; } set { owner.name = value; } }
		public T GetComponent<T>() { return owner.GetComponent<T>(); }
		public T GetComponentInChildren<T>() { return owner.GetComponentInChildren<T>(); }
		internal override void DestroyNow()
		{
			if (this is Transform) { owner.DestroyNow(); return; }
			destroyed = true;
			owner.components.Remove(this);
		}
	}

	public class Behaviour : Component
	{
		bool on = true;
		public bool enabled
		{
			get { return on; }
			// Setting false sends no OnDisable, unlike Unity.
			set
			{
				if (on == value) return;
				on = value;
				if (owner != null && owner.awoken && owner.activeInHierarchy && value) Engine.Call(this, "OnEnable");
			}
		}
	}

	public class YieldInstruction { }
	public class Coroutine : YieldInstruction
	{
		internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal MonoBehaviour owner;
		internal object waitFor;
		internal bool done;
	}
	public class WaitForSeconds : YieldInstruction
	{
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool started;
		public Coroutine StartCoroutine(IEnumerator routine)
		{
			if (gameObject.activeInHierarchy) return Engine.Start(this, routine);
			Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
			return null;
		}
		public Coroutine StartCoroutine(string methodName)
		{
			var m = Engine.Method(GetType(), methodName);
			if (m == null) { Debug.LogError("Coroutine '" + methodName + "' couldn't be started!"); return null; }
			return StartCoroutine((IEnumerator)m.Invoke(this, null));
		}
		/// <summary>
		/// An unknown method name throws a NullReferenceException here, unlike Unity, which logs an
		/// error.
		/// </summary>
		public Coroutine StartCoroutine(string methodName, object value)
		{
			return StartCoroutine((IEnumerator)Engine.Method(GetType(), methodName).Invoke(this, new[] { value }));
		}
		public void Invoke(string methodName, float time) { Engine.invokes.Add(new Engine.Pending { owner = this, method = methodName, at = Time.time + time }); }
		public static void print(object message) { Debug.Log(message); }
	}

	public class ScriptableObject : Object
	{
		/// <summary>
		/// No Awake or OnEnable is sent to the new instance, unlike Unity.
		/// </summary>
		public static T CreateInstance<T>() where T : ScriptableObject { return (T)Activator.CreateInstance(typeof(T), true); }
	}

	public class Transform : Component, IEnumerable
	{
		internal readonly List<Transform> children = new List<Transform>();
		Transform parentT;
		public Vector3 localPosition { get; set; }
		public Quaternion localRotation { get; set; }
		public Vector3 localScale { get; set; } = Vector3.one;
		/// <summary>
		/// The angles read back exactly as set, for example -90 stays -90, unlike Unity, which goes
		/// through a quaternion and returns 270.
		/// </summary>
		public Vector3 eulerAngles { get { return localRotation.euler; } set { localRotation = Quaternion.Euler(value.x, value.y, value.z); } }
		/// <summary>
		/// World position is only the sum of the parents' local positions, so parent rotation and
		/// scale have no effect, unlike Unity.
		/// </summary>
		public Vector3 position
		{
			get { return parentT == null ? localPosition : parentT.position + localPosition; }
			set { localPosition = parentT == null ? value : value - parentT.position; }
		}
		public Transform parent
		{
			get { return parentT; }
			set
			{
				var world = position;
				parentT?.children.Remove(this);
				parentT = value;
				value?.children.Add(this);
				position = world;
			}
		}
		public Transform root { get { return parentT == null ? this : parentT.root; } }
		public int childCount { get { return children.Count; } }
		public Transform GetChild(int index) { return children[index]; }
		public IEnumerator GetEnumerator() { return children.ToList().GetEnumerator(); }
	}

	public struct Vector2
	{
		public float x, y;
		public Vector2(float x, float y) { this.x = x; this.y = y; }
		public static Vector2 zero { get { return new Vector2(0, 0); } }
		public static Vector2 operator -(Vector2 a, Vector2 b) { return new Vector2(a.x - b.x, a.y - b.y); }
		public static Vector2 operator +(Vector2 a, Vector2 b) { return new Vector2(a.x + b.x, a.y + b.y); }
		public static implicit operator Vector2(Vector3 v) { return new Vector2(v.x, v.y); }
		public static implicit operator Vector3(Vector2 v) { return new Vector3(v.x, v.y, 0); }
		public override string ToString() { return "(" + x + ", " + y + ")"; }
	}

	public struct Vector3
	{
		public float x, y, z;
		public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
		public Vector3(float x, float y) : this(x, y, 0) { }
		public static Vector3 zero { get { return new Vector3(0, 0, 0); } }
		public static Vector3 one { get { return new Vector3(1, 1, 1); } }
		public static Vector3 right { get { return new Vector3(1, 0, 0); } }
		public static Vector3 up { get { return new Vector3(0, 1, 0); } }
		public static Vector3 forward { get { return new Vector3(0, 0, 1); } }
		public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
		public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
		public static Vector3 operator *(Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }
		public static Vector3 operator /(Vector3 a, float d) { return new Vector3(a.x / d, a.y / d, a.z / d); }
		public static bool operator ==(Vector3 a, Vector3 b) { return (a - b).sqrMagnitude < 1e-10f; }
		public static bool operator !=(Vector3 a, Vector3 b) { return !(a == b); }
		public float sqrMagnitude { get { return x * x + y * y + z * z; } }
		public override bool Equals(object o) { return o is Vector3 v && this == v; }
		public override int GetHashCode() { return x.GetHashCode() ^ y.GetHashCode() ^ z.GetHashCode(); }
		public override string ToString() { return "(" + x + ", " + y + ", " + z + ")"; }
	}

	public struct Quaternion
	{
		internal Vector3 euler;
		/// <summary>
		/// The three angles are stored as given; no rotation is computed, unlike Unity.
		/// </summary>
		public static Quaternion Euler(float x, float y, float z) { return new Quaternion { euler = new Vector3(x, y, z) }; }
	}

	public struct Color
	{
		public float r, g, b, a;
		public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
		public Color(float r, float g, float b) : this(r, g, b, 1) { }
		public static Color white { get { return new Color(1, 1, 1, 1); } }
		public static Color gray { get { return new Color(.5f, .5f, .5f, 1); } }
		public static Color black { get { return new Color(0, 0, 0, 1); } }
		public override string ToString() { return "RGBA(" + r + ", " + g + ", " + b + ", " + a + ")"; }
	}

	public struct Bounds
	{
		public Vector3 center, size;
		public Bounds(Vector3 center, Vector3 size) { this.center = center; this.size = size; }
		public Vector3 extents { get { return size * .5f; } }
		public Vector3 min { get { return center - extents; } }
		public Vector3 max { get { return center + extents; } }
		/// <summary>
		/// The z axis is ignored, unlike Unity's Bounds.Contains.
		/// </summary>
		public bool Contains(Vector3 p) { return p.x >= min.x && p.x <= max.x && p.y >= min.y && p.y <= max.y; }
	}

	public struct Ray
	{
		public Vector3 origin, direction;
		public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction; }
	}

	public struct RaycastHit
	{
		public Collider collider;
		public Transform transform { get { return collider == null ? null : collider.transform; } }
	}

	public static class Mathf
	{
		public const float Infinity = float.PositiveInfinity;
		public static float Lerp(float a, float b, float t) { t = t < 0 ? 0 : t > 1 ? 1 : t; return a + (b - a) * t; }
		public static float Sin(float f) { return (float)Math.Sin(f); }
		public static float Abs(float f) { return Math.Abs(f); }
	}

	public static class Time
	{
		public static float time { get; internal set; }
		/// <summary>
		/// Every frame lasts the same fixed time here, unlike Unity, where deltaTime follows real
		/// frame time.
		/// </summary>
		public static float deltaTime { get; internal set; } = Engine.FrameTime;
	}

	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }
	public struct Touch
	{
		public TouchPhase phase { get; set; }
		public Vector2 position { get; set; }
	}

	/// <summary>Input as the host sets it: a click lasts one frame; touches last until changed.</summary>
	public static class Input
	{
		internal static bool mouseDown;
		public static Vector3 mousePosition { get; set; }
		public static Vector3 acceleration { get; set; }
		public static List<Touch> touches = new List<Touch>();
		public static int touchCount { get { return touches.Count; } }
		public static Touch GetTouch(int index) { return touches[index]; }
		/// <summary>
		/// Only button 0 can report a press here, unlike Unity.
		/// </summary>
		public static bool GetMouseButtonDown(int button) { return button == 0 && mouseDown; }
	}

	/// <summary>A plain camera: screen and world coordinates are the same.</summary>
	public class Camera : Behaviour
	{
		/// <summary>The first camera the scene holds, or null when it holds none.</summary>
		public static Camera main { get { return FindObjectOfType<Camera>(); } }
		public Vector3 ScreenToWorldPoint(Vector3 position) { return position; }
		public Vector3 WorldToScreenPoint(Vector3 position) { return position; }
		public Ray ScreenPointToRay(Vector3 pos) { return new Ray(new Vector3(pos.x, pos.y, float.NegativeInfinity), Vector3.forward); }
	}

	/// <summary>A box collider: its box is size around the object's position.</summary>
	public class Collider : Component
	{
		public bool enabled { get; set; } = true;
		public Vector3 size = Vector3.one;
		public Bounds bounds { get { return new Bounds(transform.position, size); } }
	}
	public class Collider2D : Behaviour
	{
		public Vector2 size = new Vector2(1, 1);
		public Bounds bounds { get { return new Bounds(transform.position, size); } }
	}

	public static class Physics
	{
		/// <summary>
		/// Direction and maxDistance are ignored. The hit is the enabled collider whose box holds
		/// the ray's x and y, with the lowest z first, unlike Unity, which casts along the ray.
		/// </summary>
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
		{
			hitInfo = new RaycastHit
			{
				collider = Engine.Nearest(Object.FindObjectsOfType<Collider>().Where(c => c.enabled && c.bounds.Contains(ray.origin)))
			};
			return hitInfo.collider != null;
		}
	}
	public static class Physics2D
	{
		public static Collider2D OverlapPoint(Vector2 point)
		{
			return Engine.Nearest(Object.FindObjectsOfType<Collider2D>().Where(c => c.enabled && c.bounds.Contains(point)));
		}
	}

	public class Renderer : Component { public bool enabled { get; set; } = true; }
	public class MeshRenderer : Renderer { }
	public class SpriteRenderer : Renderer { public Color color { get; set; } = Color.white; }

	/// <summary>Records the clips played.</summary>
	public class Animation : Behaviour
	{
		public readonly List<string> played = new List<string>();
		public bool Play() { return Play(""); }
		public bool Play(string animation) { played.Add(animation); return true; }
	}

	/// <summary>A clip's length in seconds: a plain default, set by the host where it makes clips.</summary>
	public class AudioClip : Object { public float length { get; set; } = 1; }
	/// <summary>No sound device: a clip "plays" for its length, or until Stop when the source loops.</summary>
	public class AudioSource : Behaviour
	{
		bool playing;
		float playedAt;
		public bool loop { get; set; }
		public float volume { get; set; } = 1;
		public AudioClip clip { get; set; }
		public bool isPlaying { get { return playing && (loop || Time.time < playedAt + clip.length); } }
		public void Play() { playing = clip != null; playedAt = Time.time; }
		public void Stop() { playing = false; }
		/// <summary>
		/// Pause works like Stop here, so a later Play starts over, unlike Unity, which resumes
		/// from the paused position.
		/// </summary>
		public void Pause() { playing = false; }
	}

	public static class PlayerPrefs
	{
		/// <summary>
		/// Prefs live only in memory and are lost when the process ends, unlike Unity, which saves
		/// them to disk.
		/// </summary>
		static readonly Dictionary<string, object> prefs = new Dictionary<string, object>();
		public static string GetString(string key) { return GetString(key, ""); }
		public static string GetString(string key, string defaultValue) { return prefs.TryGetValue(key, out var v) && v is string s ? s : defaultValue; }
		public static void SetString(string key, string value) { prefs[key] = value; }
		public static int GetInt(string key, int defaultValue) { return prefs.TryGetValue(key, out var v) && v is int i ? i : defaultValue; }
		public static void SetInt(string key, int value) { prefs[key] = value; }
		public static float GetFloat(string key, float defaultValue) { return prefs.TryGetValue(key, out var v) && v is float f ? f : defaultValue; }
		public static void SetFloat(string key, float value) { prefs[key] = value; }
		public static bool HasKey(string key) { return prefs.ContainsKey(key); }
		public static void DeleteAll() { prefs.Clear(); }
	}

	public static class Application
	{
		public static string loadedLevelName { get; internal set; } = "";
		public static int loadedLevel { get { return Engine.SceneOrder.IndexOf(loadedLevelName); } }
		public static readonly List<string> openedURLs = new List<string>();
		/// <summary>Like Unity, the load happens at the end of the frame.</summary>
		public static void LoadLevel(string name) { Engine.pendingLoad = name; }
		public static void LoadLevel(int index) { LoadLevel(Engine.SceneOrder[index]); }
		public static void OpenURL(string url) { openedURLs.Add(url); }
	}

	public static class Debug
	{
		/// <summary>Where the log goes; nowhere unless the host sets it.</summary>
		public static TextWriter Out = TextWriter.Null;
		public static void Log(object message) { Out.WriteLine(message); }
		public static void LogWarning(object message) { Out.WriteLine("Warning: " + message); }
		public static void LogError(object message) { Out.WriteLine("Error: " + message); }
		public static void LogException(Exception exception) { Out.WriteLine(exception); }
	}

	public static class Random
	{
		/// <summary>
		/// The fixed seed 0 gives the same sequence on every run, unlike Unity, which seeds
		/// randomly.
		/// </summary>
		internal static System.Random rng = new System.Random(0);
		public static int Range(int min, int max) { return rng.Next(min, max); }
	}

	public static class Screen
	{
		public static int width { get; set; } = 640;
		public static int height { get; set; } = 1136;
	}

	public static class JsonUtility
	{
		/// <summary>Fills the object's public and [SerializeField] fields from JSON, as Unity does.</summary>
		public static void FromJsonOverwrite(string json, object objectToOverwrite)
		{
			using (var doc = JsonDocument.Parse(json)) Fill(doc.RootElement, objectToOverwrite);
		}
		static void Fill(JsonElement e, object target)
		{
			// Private fields are filled too, even without SerializeField, unlike Unity.
			for (var t = target.GetType(); t != null; t = t.BaseType)
				foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (e.TryGetProperty(f.Name, out var v)) f.SetValue(target, Value(v, f.FieldType));
		}
		static object Value(JsonElement v, Type type)
		{
			if (type == typeof(string)) return v.GetString();
			if (type.IsEnum) return v.ValueKind == JsonValueKind.String ? Enum.Parse(type, v.GetString()) : Enum.ToObject(type, v.GetInt32());
			if (v.ValueKind == JsonValueKind.Null) return null;
			if (type.IsPrimitive) return Convert.ChangeType(v.ToString(), type, System.Globalization.CultureInfo.InvariantCulture);
			if (type.IsArray)
			{
				var a = Array.CreateInstance(type.GetElementType(), v.GetArrayLength());
				int i = 0;
				foreach (var x in v.EnumerateArray()) a.SetValue(Value(x, type.GetElementType()), i++);
				return a;
			}
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
			{
				var l = (IList)Activator.CreateInstance(type);
				foreach (var x in v.EnumerateArray()) l.Add(Value(x, type.GetGenericArguments()[0]));
				return l;
			}
			var o = Activator.CreateInstance(type, true);
			Fill(v, o);
			return o;
		}
	}

	/// <summary>The Android display: answers from the table the host may set; with none, Android calls fail.</summary>
	public class AndroidJavaObject : IDisposable
	{
		public static Dictionary<string, object> DisplayMetrics;
		internal Dictionary<string, object> fields = new Dictionary<string, object>();
		public AndroidJavaObject(string className, params object[] args) { }
		/// <summary>
		/// Whatever the method name, this copies the whole display table into the first argument's
		/// fields. Unity would run the named Java method instead.
		/// </summary>
		public void Call(string methodName, params object[] args)
		{
			if (DisplayMetrics == null) throw new AndroidJavaException(methodName);
			foreach (var kv in DisplayMetrics) ((AndroidJavaObject)args[0]).fields[kv.Key] = kv.Value;
		}
		public T Call<T>(string methodName, params object[] args) { return (T)(object)new AndroidJavaObject(methodName); }
		public T Get<T>(string fieldName)
		{
			if (!fields.TryGetValue(fieldName, out var v)) throw new AndroidJavaException(fieldName);
			return (T)Convert.ChangeType(v, typeof(T));
		}
		public T GetStatic<T>(string fieldName) { return (T)(object)new AndroidJavaObject(fieldName); }
		public void Dispose() { }
	}
	public class AndroidJavaClass : AndroidJavaObject { public AndroidJavaClass(string className) : base(className) { } }
	public class AndroidJavaException : Exception { public AndroidJavaException(string message) : base(message) { } }

	public class PropertyAttribute : Attribute { }
	[AttributeUsage(AttributeTargets.Field)] public class SerializeField : Attribute { }
	public class MultilineAttribute : PropertyAttribute { }
	public class TextAreaAttribute : PropertyAttribute { }
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public class RequireComponent : Attribute { public Type type; public RequireComponent(Type type) { this.type = type; } }

	/// <summary>
	/// The host's side of the player loop: loads scenes from the builders the host registers, runs
	/// frames (Start, Update, coroutines, then due Invokes) and delivers taps.
	/// </summary>
	public static class Engine
	{
		public const float FrameTime = 1f / 30;
		internal static readonly List<GameObject> objects = new List<GameObject>();
		static readonly List<Component> added = new List<Component>();
		static readonly List<Coroutine> coroutines = new List<Coroutine>();
		internal static readonly List<Pending> invokes = new List<Pending>();
		internal static string pendingLoad;
		static bool building;
		static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

		/// <summary>How each scene is built: its objects and their fields, as the scene file would hold them.</summary>
		public static readonly Dictionary<string, Action> Scenes = new Dictionary<string, Action>();
		/// <summary>Unity's build list, read from Assets/Scenes.txt beside the game.</summary>
		public static readonly List<string> SceneOrder = File.Exists(Path.Combine(AppContext.BaseDirectory, "Assets", "Scenes.txt"))
			? File.ReadAllLines(Path.Combine(AppContext.BaseDirectory, "Assets", "Scenes.txt")).Where(l => l.Trim() != "").ToList() : new List<string>();

		internal class Pending { public MonoBehaviour owner; public string method; public float at; }

		/// <summary>Forgets every object, pref, record and timer, as a fresh start of the app.</summary>
		public static void Reset()
		{
			foreach (var go in objects.ToArray()) go.DestroyNow();
			objects.Clear(); added.Clear(); coroutines.Clear(); invokes.Clear(); Scenes.Clear();
			pendingLoad = null; Time.time = 0; Random.rng = new System.Random(0);
			PlayerPrefs.DeleteAll(); Application.openedURLs.Clear(); Application.loadedLevelName = "";
			Input.touches.Clear(); Input.mouseDown = false; AndroidJavaObject.DisplayMetrics = null;
		}

		/// <summary>Loads a scene now: destroys the old one (but DontDestroyOnLoad objects), builds the new one, then wakes it.</summary>
		public static void LoadScene(string name)
		{
			pendingLoad = null;
			foreach (var go in objects.ToArray()) if (go.transform.parent == null && !go.keep) go.DestroyNow();
			coroutines.RemoveAll(c => !c.owner);
			invokes.RemoveAll(p => !p.owner);
			Application.loadedLevelName = name;
			if (Scenes.TryGetValue(name, out var build)) Build(build);
		}

		/// <summary>Runs the builder with Awake held back until the whole scene exists, as a scene load does.</summary>
		public static void Build(Action build)
		{
			building = true;
			try { build(); }
			finally { building = false; }
			Wake();
		}

		/// <summary>One frame: Start for new scripts, Update, coroutines, due Invokes, then a pending scene load.</summary>
		public static void Frame()
		{
			Time.time += FrameTime;
			foreach (var b in Live())
				if (!b.started) { b.started = true; var r = Call(b, "Start"); if (r is IEnumerator e) b.StartCoroutine(e); }
			foreach (var b in Live()) if (b.started && b) Call(b, "Update");
			Input.mouseDown = false;
			foreach (var c in coroutines.ToArray()) if (c.owner && c.owner.gameObject.activeInHierarchy && Ready(c)) Step(c);
			coroutines.RemoveAll(c => c.done || !c.owner || !c.owner.gameObject.activeInHierarchy);
			foreach (var p in invokes.Where(p => p.at <= Time.time + 1e-4f).ToArray())
			{
				invokes.Remove(p);
				if (p.owner) Method(p.owner.GetType(), p.method)?.Invoke(p.owner, null);
			}
			if (pendingLoad != null) LoadScene(pendingLoad);
		}

		public static void Frames(int n) { for (int i = 0; i < n; i++) Frame(); }
		public static void Run(float seconds) { Frames((int)Math.Ceiling(seconds / FrameTime - 1e-3)); }

		/// <summary>A tap at a screen point: the button is down for one frame.</summary>
		public static void Tap(float x, float y)
		{
			Input.mousePosition = new Vector3(x, y, 0);
			Input.mouseDown = true;
			Frame();
		}

		/// <summary>Sends OnApplicationPause to every live script.</summary>
		public static void ApplicationPause(bool paused)
		{
			foreach (var b in Live()) Call(b, "OnApplicationPause", paused);
		}

		static IEnumerable<MonoBehaviour> Live()
		{
			return objects.ToArray().Where(g => g.activeInHierarchy && g.awoken)
				.SelectMany(g => g.components.ToArray()).OfType<MonoBehaviour>().Where(b => b && b.enabled).ToArray();
		}

		internal static Collider Nearest(IEnumerable<Collider> hits) { return hits.OrderBy(c => c.transform.position.z).FirstOrDefault(); }
		internal static Collider2D Nearest(IEnumerable<Collider2D> hits) { return hits.OrderBy(c => c.transform.position.z).FirstOrDefault(); }

		internal static void Added(Component c)
		{
			if (building || !c.gameObject.activeInHierarchy) { added.Add(c); return; }
			c.gameObject.awoken = true;
			Awake(c);
		}

		static void Wake()
		{
			foreach (var go in objects.ToArray()) if (!go.awoken && go.activeInHierarchy) WakeOne(go);
		}

		/// <summary>An object now active in the hierarchy: Awake for scripts never woken, else OnEnable; the same below it.</summary>
		internal static void Activated(GameObject go)
		{
			if (!go.activeInHierarchy) return;
			WakeOne(go);
			foreach (Transform t in go.transform) Activated(t.gameObject);
		}

		static void WakeOne(GameObject go)
		{
			go.awoken = true;
			foreach (var c in go.components.ToArray())
			{
				if (added.Remove(c)) Awake(c);
				else if (c is Behaviour b && b.enabled && !c.destroyed) Call(b, "OnEnable");
			}
		}

		static void Awake(Component c)
		{
			if (c.destroyed) return;
			Call(c, "Awake");
			if (!c.destroyed && c is Behaviour b && b.enabled) Call(b, "OnEnable");
		}

		internal static MethodInfo Method(Type t, string name)
		{
			if (methods.TryGetValue((t, name), out var m)) return m;
			for (var k = t; k != null && m == null; k = k.BaseType)
				m = k.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.FirstOrDefault(x => x.Name == name);
			return methods[(t, name)] = m;
		}

		internal static object Call(Component c, string name, params object[] args)
		{
			var m = Method(c.GetType(), name);
			if (m == null || m.GetParameters().Length != args.Length) return null;
			try { return m.Invoke(c, args); }
			catch (TargetInvocationException e) { System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw(); throw; }
		}

		internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine)
		{
			var c = new Coroutine { owner = owner };
			c.stack.Push(routine);
			Step(c);
			if (!c.done) coroutines.Add(c);
			return c;
		}

		static bool Ready(Coroutine c)
		{
			switch (c.waitFor)
			{
				case float at: return Time.time + 1e-4f >= at;
				case Coroutine other: return other.done || !other.owner;
				default: return true;
			}
		}

		static void Step(Coroutine c)
		{
			c.waitFor = null;
			while (c.stack.Count > 0)
			{
				var it = c.stack.Peek();
				if (!it.MoveNext()) { c.stack.Pop(); continue; }
				switch (it.Current)
				{
					case WaitForSeconds w: c.waitFor = Time.time + w.seconds; return;
					case Coroutine other: if (other.done || !other.owner) continue; c.waitFor = other; return;
					case IEnumerator nested: c.stack.Push(nested); continue;
					default: return;
				}
			}
			c.done = true;
		}
	}
}

namespace UnityEngine.UI { internal static class Namespace { } }
