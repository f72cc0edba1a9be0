// Stand-in for the game engine's player loop, scenes and services (Time, Debug, Application, PlayerPrefs, Resources, Input, Screen).
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	// The host's side of the engine: the example program and the tests drive a run through this class.
	public static class EngineHost
	{
		public const float FrameTime = 1f / 30f;
		public static readonly List<string> Lines = new List<string>();
		public static bool Ended, QuitCalled;
		internal static int assetMode, suppress, frameCount;
		internal static List<GameObject> objects = new List<GameObject>();
		internal static List<Component> live = new List<Component>();
		internal static List<Coroutine> routines = new List<Coroutine>();
		static List<KeyValuePair<Object, float>> pendingDestroys = new List<KeyValuePair<Object, float>>();
		static Dictionary<string, KeyValuePair<int, System.Action>> scenes = new Dictionary<string, KeyValuePair<int, System.Action>>();
		internal static Dictionary<string, Object> resources = new Dictionary<string, Object>();
		internal static string pendingLoad;
		static Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();

		public static void Reset()
		{
			objects.Clear(); live.Clear(); routines.Clear(); pendingDestroys.Clear(); scenes.Clear(); resources.Clear();
			Lines.Clear();
			Ended = QuitCalled = false; assetMode = suppress = frameCount = 0; pendingLoad = null;
			Time.time = Time.realtimeSinceStartup = Time.deltaTime = 0; Time.timeScale = 1;
			Application.loadedLevel = -1; Application.loadedLevelName = "";
			Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
			Input.Clear(); Input.mouseHeld = false; Input.mousePosition = Vector3.zero;
			Random.rng = new System.Random(0);
			Application.persistentDataPath = DataPath();
			System.IO.Directory.CreateDirectory(Application.persistentDataPath);
			PlayerPrefs.Load();
		}

		internal static string DataPath()
		{
			string path = System.Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH");
			return System.IO.Path.GetFullPath(string.IsNullOrEmpty(path) ? "persistent" : path);
		}
		public static void RegisterScene(string name, int buildIndex, System.Action builder) { scenes[name] = new KeyValuePair<int, System.Action>(buildIndex, builder); }
		public static void RegisterResource(string path, Object asset) { resources[path] = asset; }
		public static GameObject Prefab(string name, System.Action<GameObject> build)
		{
			assetMode++;
			try { GameObject go = new GameObject(name); if (build != null) build(go); return go; }
			finally { assetMode--; }
		}
		public static void Seed(int seed) { Random.rng = new System.Random(seed); }
		public static void KeyUp(KeyCode key) { Input.keysUp.Add(key); }
		public static void MouseDown() { Input.mouseDown = Input.mouseHeld = true; }
		public static void MouseUp() { Input.mouseUp = true; Input.mouseHeld = false; }
		public static void MousePosition(Vector3 position) { Input.mousePosition = position; }
		public static void Axis(string name, float value) { Input.axes[name] = value; }
		public static void Reachability(NetworkReachability value) { Application.internetReachability = value; }
		public static void ApplicationPause(bool paused) { SendAll("OnApplicationPause", paused); }

		public static void Log(string line)
		{
			System.Console.WriteLine(line);
			Lines.Add(line);
		}
		internal static void End(string line) { Log(line); Ended = true; }

		public static void LoadScene(string name)
		{
			KeyValuePair<int, System.Action> scene;
			if (!scenes.TryGetValue(name, out scene) || scene.Value == null) { End("Scene '" + name + "' is not built here: the run ends."); return; }
			foreach (GameObject g in objects.ToArray())
				if (g.transform.parent == null && !g.persistent && !g.destroyed) DestroyNow(g);
			Application.loadedLevel = scene.Key; Application.loadedLevelName = name;
			suppress++;
			try { scene.Value(); } finally { suppress--; }
			foreach (GameObject g in objects.ToArray()) if (g.transform.parent == null) Refresh(g);
			SendAll("OnLevelWasLoaded", scene.Key);
		}
		internal static void LoadLevel(int index)
		{
			foreach (KeyValuePair<string, KeyValuePair<int, System.Action>> s in scenes)
				if (s.Value.Key == index) { pendingLoad = s.Key; return; }
			pendingLoad = "#" + index;
		}

		public static void Run(float seconds)
		{
			for (int n = System.Math.Max(1, (int)System.Math.Ceiling(seconds / FrameTime - 0.001)); n > 0 && !Ended; n--) Frame();
		}

		public static void Frame()
		{
			if (Ended) return;
			frameCount++;
			Time.deltaTime = FrameTime * Time.timeScale;
			Time.time += Time.deltaTime;
			Time.realtimeSinceStartup += FrameTime;
			foreach (Component c in live.ToArray())
				if (c.on && !c.started && !c.destroyed) { c.started = true; Call(c, "Start", null); }
			// FixedUpdate runs exactly once per frame here, right before Update, whereas Unity
			// runs it zero or more times a frame on its own fixed timestep.
			Phase("FixedUpdate");
			Phase("Update");
			foreach (Coroutine co in routines.ToArray())
				if (!co.done && co.frame < frameCount && Ready(co)) Step(co);
			routines.RemoveAll(co => co.done);
			Phase("LateUpdate");
			foreach (KeyValuePair<Object, float> d in pendingDestroys.ToArray())
				if (d.Value <= Time.time) { pendingDestroys.Remove(d); DestroyNow(d.Key); }
			Input.Clear();
			if (pendingLoad != null) { string s = pendingLoad; pendingLoad = null; LoadScene(s); }
		}
		static void Phase(string message)
		{
			foreach (Component c in live.ToArray()) if (c.on && c.started && !c.destroyed) Call(c, message, null);
		}
		internal static void SendAll(string message, object arg)
		{
			foreach (Component c in live.ToArray()) if (c.on && !c.destroyed) Call(c, message, arg);
		}

		// Messages: a script's method by name (private ones too), with or without the argument.
		static MethodInfo Method(System.Type type, string name)
		{
			string key = type.FullName + "." + name;
			MethodInfo m;
			if (methods.TryGetValue(key, out m)) return m;
			for (System.Type t = type; m == null && t != null && t != typeof(Component); t = t.BaseType)
				foreach (MethodInfo mi in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (mi.Name == name && mi.GetParameters().Length <= 1) { m = mi; if (mi.GetParameters().Length == 1) break; }
			return methods[key] = m;
		}
		internal static object Invoke(Component c, string name, object arg, bool report)
		{
			MethodInfo m = Method(c.GetType(), name);
			if (m == null) { if (report) Log("SendMessage " + name + " has no receiver!"); return null; }
			try { return m.Invoke(c, m.GetParameters().Length == 0 ? null : new object[] { arg }); }
			catch (TargetInvocationException e) { Report(e.InnerException); return null; }
		}
		static bool Call(Component c, string name, object arg)
		{
			if (Method(c.GetType(), name) == null) return false;
			IEnumerator e = Invoke(c, name, arg, false) as IEnumerator;
			if (e != null && c is MonoBehaviour) StartCoroutine((MonoBehaviour)c, e, null);
			return true;
		}
		internal static void SendMessage(GameObject go, string name, object arg)
		{
			bool any = false;
			foreach (Component c in go.components.ToArray()) if (!c.destroyed && Call(c, name, arg)) any = true;
			if (!any) Log("SendMessage " + name + " has no receiver!");
		}
		static void Report(System.Exception e)
		{
			string trace = e.StackTrace == null ? "" : e.StackTrace.Split('\n')[0].Trim();
			Log(e.GetType().Name + ": " + e.Message + " " + trace);
		}

		// Coroutines
		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator e, string name)
		{
			Coroutine co = new Coroutine { routine = e, owner = owner, name = name };
			if (e == null) { co.done = true; return co; }
			routines.Add(co);
			Step(co);
			return co;
		}
		static bool Ready(Coroutine co)
		{
			if (co.wait is WaitForSeconds) return Time.time >= co.until - 0.0001f;
			if (co.wait is Coroutine) return ((Coroutine)co.wait).done;
			if (co.wait is WWW) return ((WWW)co.wait).isDone;
			return true;
		}
		static void Step(Coroutine co)
		{
			while (!co.done)
			{
				if (co.owner.destroyed || !co.owner.gameObject.activeInHierarchy) { co.done = true; return; }
				co.frame = frameCount;
				bool more;
				try { more = co.routine.MoveNext(); }
				catch (System.Exception e) { Report(e); more = false; }
				if (!more)
				{
					co.done = true;
					if (co.waiter != null) { Coroutine w = co.waiter; co.waiter = null; if (w.wait == co) Step(w); }
					return;
				}
				co.wait = co.routine.Current;
				if (co.wait is WaitForSeconds) co.until = Time.time + ((WaitForSeconds)co.wait).seconds;
				Coroutine inner = co.wait as Coroutine;
				if (inner == null) return;
				if (!inner.done) { inner.waiter = co; return; }
			}
		}

		// Activation: Awake on first activation, OnEnable/OnDisable on changes; deactivation ends coroutines.
		internal static void Refresh(GameObject root)
		{
			if (suppress > 0 || root.asset || root.destroyed) return;
			foreach (GameObject g in root.transform.Tree())
				foreach (Component c in g.components.ToArray())
				{
					if (c.destroyed || g.destroyed) continue;
					bool act = g.activeInHierarchy;
					if (act && !c.awoken) { c.awoken = true; Call(c, "Awake", null); }
					bool on = act && c.IsEnabled && !c.destroyed;
					if (on == c.on) continue;
					c.on = on;
					Call(c, on ? "OnEnable" : "OnDisable", null);
					if (!act) foreach (Coroutine co in routines) if (co.owner == c) co.done = true;
				}
		}

		// Destroy
		internal static void DestroyLater(Object obj, float t)
		{
			if (!ReferenceEquals(obj, null)) pendingDestroys.Add(new KeyValuePair<Object, float>(obj, Time.time + t));
		}
		static void DestroyNow(Object obj)
		{
			if (obj.destroyed) return;
			GameObject go = obj as GameObject;
			if (go == null) { DestroyComponent(obj as Component); return; }
			if (go.asset) return;
			foreach (GameObject g in go.transform.Tree())
			{
				foreach (Component c in g.components.ToArray()) DestroyComponent(c);
				g.destroyed = true;
				objects.Remove(g);
			}
			if (go.transform.parentT != null) go.transform.parentT.children.Remove(go.transform);
		}
		static void DestroyComponent(Component c)
		{
			if (c == null || c.go.asset) return;
			if (c.on) { c.on = false; Call(c, "OnDisable", null); }
			if (c.awoken) Call(c, "OnDestroy", null);
			foreach (Coroutine co in routines) if (co.owner == c) co.done = true;
			c.destroyed = true;
			live.Remove(c);
			if (!(c is Transform)) c.go.components.Remove(c);
		}

		// Find: active objects; "A/B" names a child B of A.
		internal static GameObject Find(string path)
		{
			string[] parts = path.Trim('/').Split('/');
			foreach (GameObject g in objects)
			{
				if (g.destroyed || !g.activeInHierarchy) continue;
				Transform t = g.transform;
				int i = parts.Length - 1;
				while (i >= 0 && t != null && t.go.name == parts[i]) { t = t.parentT; i--; }
				if (i < 0 && (!path.StartsWith("/") || t == null)) return g;
			}
			return null;
		}

		// Instantiate: clone the tree, remap references that point inside the original onto the clone.
		internal static Object Clone(Object original, bool place, Vector3 position, Quaternion rotation)
		{
			GameObject root = original as GameObject ?? ((Component)original).gameObject;
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			List<Component> sources = new List<Component>();
			GameObject copy;
			suppress++;
			try
			{
				copy = CloneTree(root, null, map, sources);
				copy.name = root.name + "(Clone)";
				foreach (Component c in sources) CopyFields(c, map[c], map);
			}
			finally { suppress--; }
			if (place) { copy.transform.position = position; copy.transform.rotation = rotation; }
			Refresh(copy);
			return map[original];
		}
		static GameObject CloneTree(GameObject src, Transform parent, Dictionary<Object, Object> map, List<Component> sources)
		{
			GameObject g = new GameObject(src.name);
			g.tag = src.tag; g.layer = src.layer; g.activeSelf = src.activeSelf;
			Transform t = g.transform;
			t.parentT = parent;
			if (parent != null) parent.children.Add(t);
			t.localPosition = src.transform.localPosition; t.localEulerAngles = src.transform.localEulerAngles; t.localScale = src.transform.localScale;
			map[src] = g; map[src.transform] = t;
			foreach (Component c in src.components)
			{
				if (c is Transform) continue;
				Component n = (Component)System.Activator.CreateInstance(c.GetType(), true);
				Behaviour b = c as Behaviour;
				if (b != null) ((Behaviour)n).isEnabled = b.isEnabled;
				g.Attach(n);
				map[c] = n;
				sources.Add(c);
			}
			foreach (Transform child in src.transform.children) CloneTree(child.go, t, map, sources);
			return g;
		}
		static bool Serialized(FieldInfo f)
		{
			if (f.IsStatic || f.IsInitOnly || f.IsDefined(typeof(System.NonSerializedAttribute), false) || !Serializable(f.FieldType)) return false;
			return f.IsPublic || f.IsDefined(typeof(SerializeField), false) || f.DeclaringType.Assembly == typeof(Object).Assembly;
		}
		// The kinds of value the engine keeps in a script: others keep the new instance's own value.
		static bool Serializable(System.Type t)
		{
			if (t.IsArray) return Serializable(t.GetElementType());
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Serializable(t.GetGenericArguments()[0]);
			return t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t) || UserSerializable(t)
				|| t.IsValueType && (t.Namespace == "UnityEngine" || t.IsDefined(typeof(System.SerializableAttribute), false));
		}
		static IEnumerable<FieldInfo> Fields(System.Type type)
		{
			for (System.Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(object); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (Serialized(f)) yield return f;
		}
		static void CopyFields(object src, object dst, Dictionary<Object, Object> map)
		{
			foreach (FieldInfo f in Fields(src.GetType())) f.SetValue(dst, CopyValue(f.GetValue(src), map));
		}
		static object CopyValue(object v, Dictionary<Object, Object> map)
		{
			if (v == null) return null;
			Object o = v as Object;
			if (!ReferenceEquals(o, null)) { Object m; return map.TryGetValue(o, out m) ? m : o; }
			System.Type t = v.GetType();
			System.Array a = v as System.Array;
			if (a != null)
			{
				System.Array b = System.Array.CreateInstance(t.GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++) b.SetValue(CopyValue(a.GetValue(i), map), i);
				return b;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				IList l = (IList)System.Activator.CreateInstance(t);
				foreach (object x in (IList)v) l.Add(CopyValue(x, map));
				return l;
			}
			if (UserSerializable(t))
			{
				object n = System.Activator.CreateInstance(t, true);
				CopyFields(v, n, map);
				return n;
			}
			return v;
		}
		static bool UserSerializable(System.Type t)
		{
			return t.IsClass && !t.IsAbstract && !t.IsGenericType && t.IsDefined(typeof(System.SerializableAttribute), false)
				&& t.Assembly != typeof(string).Assembly && !typeof(Object).IsAssignableFrom(t) && t.GetConstructor(System.Type.EmptyTypes) != null;
		}
		// AddComponent, like the engine, creates the null public fields whose type is a serializable class.
		internal static void CreateSerializables(Component c)
		{
			foreach (FieldInfo f in Fields(c.GetType()))
				if (f.IsPublic && f.GetValue(c) == null && UserSerializable(f.FieldType)) f.SetValue(c, System.Activator.CreateInstance(f.FieldType));
		}
	}

	public static class Time
	{
		/// <summary>
		/// These are plain writable fields that EngineHost.Frame advances by a fixed 1/30 s step,
		/// unlike Unity, where only timeScale can be set and deltaTime follows the real frame time.
		/// </summary>
		public static float time, deltaTime, realtimeSinceStartup, timeScale = 1;
	}

	public static class Debug
	{
		public static void Log(object message) { EngineHost.Log(message == null ? "Null" : message.ToString()); }
		/// <summary>
		/// Warnings and errors go out as ordinary log lines here with no severity kept, unlike
		/// Unity, which marks them as warnings and errors in its console.
		/// </summary>
		public static void LogWarning(object message) { Log(message); }
		public static void LogError(object message) { Log(message); }
	}

	public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

	public static class Application
	{
		public static int loadedLevel = -1;
		/// <summary>
		/// persistentDataPath comes from the PERSISTENT_DATA_PATH environment variable or a
		/// "persistent" folder under the working directory, not from Unity's per-platform location.
		/// </summary>
		public static string loadedLevelName = "", persistentDataPath = EngineHost.DataPath();
		public static NetworkReachability internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
		public static void LoadLevel(string name) { EngineHost.pendingLoad = name; }
		public static void LoadLevel(int index) { EngineHost.LoadLevel(index); }
		/// <summary>
		/// Only writes the URL to the log, whereas Unity opens it in the browser.
		/// </summary>
		public static void OpenURL(string url) { EngineHost.Log("OpenURL: " + url); }
		/// <summary>
		/// Sets QuitCalled and ends the run, whereas Unity closes the player and ignores the call
		/// in the editor.
		/// </summary>
		public static void Quit() { EngineHost.QuitCalled = true; EngineHost.End("Application.Quit: the run ends."); }
		/// <summary>
		/// Only logs the call with its arguments joined by commas, whereas Unity calls the named
		/// JavaScript function on the hosting web page.
		/// </summary>
		public static void ExternalCall(string functionName, params object[] args)
		{
			EngineHost.Log("ExternalCall: " + functionName + "(" + string.Join(", ", args) + ")");
		}
	}

	// Kept in a file under persistentDataPath, one "key<TAB>int" a line.
	public static class PlayerPrefs
	{
		/// <summary>
		/// Only int values can be kept here, unlike Unity's PlayerPrefs, which also stores floats
		/// and strings.
		/// </summary>
		static Dictionary<string, int> values = new Dictionary<string, int>();
		static string File { get { return System.IO.Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); } }
		internal static void Load()
		{
			values.Clear();
			if (!System.IO.File.Exists(File)) return;
			foreach (string line in System.IO.File.ReadAllLines(File))
			{
				string[] kv = line.Split('\t');
				int v;
				if (kv.Length == 2 && int.TryParse(kv[1], out v)) values[kv[0]] = v;
			}
		}
		static void Save()
		{
			List<string> lines = new List<string>();
			foreach (KeyValuePair<string, int> kv in values) lines.Add(kv.Key + "\t" + kv.Value);
			System.IO.File.WriteAllLines(File, lines);
		}
		public static int GetInt(string key) { return GetInt(key, 0); }
		public static int GetInt(string key, int defaultValue) { int v; return values.TryGetValue(key, out v) ? v : defaultValue; }
		/// <summary>
		/// Rewrites the whole file on every SetInt and DeleteKey, whereas Unity writes to disk on
		/// quit or when PlayerPrefs.Save is called.
		/// </summary>
		public static void SetInt(string key, int value) { values[key] = value; Save(); }
		public static bool HasKey(string key) { return values.ContainsKey(key); }
		public static void DeleteKey(string key) { values.Remove(key); Save(); }
	}

	public class TextAsset : Object
	{
		public string text;
	}

	public static class Resources
	{
		/// <summary>
		/// After the registered assets, this reads a .xml or .txt file from a Resources folder
		/// beside the program into a new TextAsset on each call, whereas Unity loads only assets
		/// built into the game.
		/// </summary>
		public static Object Load(string path)
		{
			Object o;
			if (EngineHost.resources.TryGetValue(path, out o)) return o;
			foreach (string ext in new string[] { ".xml", ".txt" })
			{
				string file = System.IO.Path.Combine(System.AppContext.BaseDirectory, "Resources", path + ext);
				if (System.IO.File.Exists(file)) return new TextAsset { name = System.IO.Path.GetFileName(path), text = System.IO.File.ReadAllText(file) };
			}
			return null;
		}
	}

	/// <summary>
	/// Only these two key codes exist here, unlike Unity's full list.
	/// </summary>
	public enum KeyCode { None, Escape }
	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public struct Touch
	{
		public TouchPhase phase;
		public Vector2 position, deltaPosition;
	}

	public static class Input
	{
		internal static HashSet<KeyCode> keysUp = new HashSet<KeyCode>();
		internal static Dictionary<string, float> axes = new Dictionary<string, float>();
		internal static bool mouseDown, mouseUp, mouseHeld;
		public static Vector3 mousePosition;
		/// <summary>
		/// No touches are ever reported here, whereas Unity lists the device's current touches.
		/// </summary>
		public static Touch[] touches { get { return new Touch[0]; } }
		public static int touchCount { get { return 0; } }
		internal static void Clear() { keysUp.Clear(); axes.Clear(); mouseDown = mouseUp = false; }
		public static bool GetKeyUp(KeyCode key) { return keysUp.Contains(key); }
		/// <summary>
		/// Only button 0 can be pressed in this stub; Unity also reports the right and middle
		/// buttons.
		/// </summary>
		public static bool GetMouseButtonDown(int button) { return button == 0 && mouseDown; }
		public static bool GetMouseButtonUp(int button) { return button == 0 && mouseUp; }
		public static bool GetMouseButton(int button) { return button == 0 && mouseHeld; }
		/// <summary>
		/// An axis holds the value set for the current frame only, with no smoothing, and an axis
		/// never set gives 0, whereas Unity throws an ArgumentException for an axis not set up in
		/// its input manager.
		/// </summary>
		public static float GetAxis(string axisName) { float v; return axes.TryGetValue(axisName, out v) ? v : 0; }
	}

	public static class Screen
	{
		/// <summary>
		/// Fixed, writable numbers here, unlike Unity, where these read-only properties give the
		/// real window size.
		/// </summary>
		public static int width = 960, height = 640;
	}
}
