// The host's part of the engine: runs typed commands (a file, or standard input) against the scenes Scenes builds.
using System;
using System.Collections;
using System.Globalization;
using System.IO;
using System.Reflection;
using UnityEngine;

public static class Program
{
	/// <summary>
	/// Reads command lines from the file named by the first argument, or from standard input, until
	/// input or the engine ends; a failing command prints its message and the next line still runs.
	/// </summary>
	public static void Main(string[] args)
	{
		Commands.Start();
		TextReader input = args.Length > 0 ? new StreamReader(args[0]) : Console.In;
		string line;
		while ((line = input.ReadLine()) != null && !EngineHost.Ended)
		{
			try { Commands.Run(line); }
			catch (Exception e) { Console.WriteLine("error: " + e.Message); }
		}
	}
}

public static class Commands
{
	/// <summary>
	/// Lets commands reach private and static members as well as public ones.
	/// </summary>
	const BindingFlags All = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static;

	// A fresh engine run with the game's scenes registered.
	public static void Start()
	{
		EngineHost.Reset();
		PlayBento.Social.LoadState(null);
		Scenes.Register();
	}

	public static void Run(string line)
	{
		line = line.Trim();
		if (line.Length == 0 || line.StartsWith("#")) return;
		// At most four words: the fourth keeps the rest of the line, spaces and all, so send's
		// argument may contain spaces.
		string[] w = line.Split(new[] { ' ' }, 4, StringSplitOptions.RemoveEmptyEntries);
		switch (w[0])
		{
			case "load": EngineHost.LoadScene(w[1]); break;
			case "wait": EngineHost.Run(Number(w[1])); break;
			// until splits the whole line again, because its optional timeout is a fifth word.
			case "until": Until(line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries)); break;
			case "send": Send(w[1], w[2], w.Length > 3 ? w[3] : null); break;
			// A tap is a hold of zero seconds: mouse down for one frame, then up.
			case "tap": Hold(w[1], 0, 0); break;
			case "hold": Hold(w[1], Number(w[2]), w.Length > 3 ? Number(w[3]) : 0); break;
			case "key": EngineHost.KeyUp((KeyCode)Enum.Parse(typeof(KeyCode), w[1])); EngineHost.Frame(); break;
			case "print": EngineHost.Log(w[1] + " = " + Show(Eval(w[1]))); break;
			case "file": EngineHost.Log(File.ReadAllText(Path.Combine(Application.persistentDataPath, w[1]))); break;
			// e.g. "pref SelectedLevel 2" sets the level the Game scene plays.
			case "pref": PlayerPrefs.SetInt(w[1], int.Parse(w[2])); break;
			case "seed": EngineHost.Seed(int.Parse(w[1])); break;
			case "offline": EngineHost.Reachability(NetworkReachability.NotReachable); break;
			case "online": EngineHost.Reachability(NetworkReachability.ReachableViaLocalAreaNetwork); break;
			case "social": PlayBento.Social.LoadState(File.ReadAllText(w[1])); break;
			default: throw new ArgumentException("unknown command " + w[0]);
		}
	}

	/// <summary>
	/// Invariant culture, so "0.5" parses the same on every locale.
	/// </summary>
	static float Number(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

	/// <summary>
	/// Syntax "until PATH OP VALUE [seconds]": frames run until the comparison holds or the engine
	/// ends, within 60 real seconds by default; quotes around VALUE are dropped, and a condition
	/// already true runs no frame.
	/// </summary>
	static void Until(string[] w)
	{
		float limit = Time.realtimeSinceStartup + (w.Length > 4 ? Number(w[4]) : 60);
		while (!Compare(Eval(w[1]), w[2], w[3].Trim('"')) && !EngineHost.Ended)
		{
			if (Time.realtimeSinceStartup >= limit) throw new TimeoutException(string.Join(" ", w));
			EngineHost.Frame();
		}
	}

	/// <summary>
	/// Numbers compare numerically when both sides parse and the value is not a bool, so an int 3
	/// equals "3.0"; otherwise the shown text is compared and only != differs from equality, so
	/// "&lt;" on a string tests equality.
	/// </summary>
	static bool Compare(object value, string op, string text)
	{
		double a, b;
		if (value != null && !(value is bool) && double.TryParse(Convert.ToString(value, CultureInfo.InvariantCulture), NumberStyles.Float, CultureInfo.InvariantCulture, out a)
			&& double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out b))
		{
			switch (op) { case "<": return a < b; case ">": return a > b; case "<=": return a <= b; case ">=": return a >= b; case "!=": return a != b; default: return a == b; }
		}
		bool same = Show(value) == text;
		return op == "!=" ? !same : same;
	}

	// A UI button press or a page's message: SendMessage to the scene's component, or a static call.
	static void Send(string typeName, string method, string arg)
	{
		Type type = FindType(typeName);
		Component target = Scene(type);
		object value = arg;
		MethodInfo m = type.GetMethod(method, All);
		ParameterInfo[] p = m.GetParameters();
		// A quoted argument is the string itself, one primitive parameter gets the converted text,
		// otherwise a field of the scene component by that name, else the object Find returns.
		if (arg != null && arg.StartsWith("\"")) value = arg.Trim('"');
		else if (arg != null && p.Length == 1 && p[0].ParameterType.IsPrimitive) value = Convert.ChangeType(arg, p[0].ParameterType, CultureInfo.InvariantCulture);
		else if (arg != null)
		{
			object field = target != null ? Member(target, arg, false) : null;
			value = field ?? GameObject.Find(arg);
		}
		// A button the UI toolkit would not let the user press: hidden (an object name Find misses), or its collider off.
		GameObject button = value as GameObject;
		// && binds before ||: a named argument that resolved to nothing, or a button object
		// inactive or with its collider disabled, is logged rather than sent.
		if (arg != null && value == null || button != null && (!button.active || button.GetComponent<Collider>() != null && !button.GetComponent<Collider>().enabled))
			EngineHost.Log(arg + " can't be pressed now");
		else if (target != null && !m.IsStatic)
			target.SendMessage(method, value);
		else
		{
			object result = m.Invoke(null, p.Length == 0 ? null : new[] { value });
			// A returned IEnumerator is started as a coroutine on the component so it runs over
			// the following frames.
			if (result is IEnumerator && target is MonoBehaviour) ((MonoBehaviour)target).StartCoroutine((IEnumerator)result);
		}
		// One frame runs after every send, pressed or not.
		EngineHost.Frame();
	}

	// A touch on a scene object: mouse down at its screen point, held for a while (moving dx a frame), then up.
	static void Hold(string name, float seconds, float dx)
	{
		GameObject go = GameObject.Find(name);
		EngineHost.MousePosition(Camera.main.WorldToScreenPoint(go.transform.position));
		EngineHost.MouseDown();
		EngineHost.Frame();
		// Holding runs about seconds / FrameTime extra frames, each reporting dx as the Mouse X
		// axis.
		for (float t = 0; t < seconds; t += EngineHost.FrameTime)
		{
			EngineHost.Axis("Mouse X", dx);
			EngineHost.Frame();
		}
		EngineHost.MouseUp();
		EngineHost.Frame();
	}

	// PATH: Type.member.member... with [i]: a component of that type in the scene, or a static member.
	public static object Eval(string path)
	{
		string[] parts = path.Split('.');
		Type type = FindType(parts[0]);
		object value = Scene(type);
		int i = 1;
		if (value == null) { value = Static(type, parts[1]); i = 2; }
		for (; i < parts.Length; i++) value = Member(value, parts[i]);
		return value;
	}

	static object Static(Type type, string part)
	{
		string name = part.Split('[')[0];
		FieldInfo f = type.GetField(name, All);
		object value = f != null ? f.GetValue(null) : type.GetProperty(name, All).GetValue(null);
		return Index(value, part);
	}

	static object Member(object target, string part, bool required = true)
	{
		string name = part.Split('[')[0];
		Type type = target.GetType();
		FieldInfo f = type.GetField(name, All);
		PropertyInfo p = f == null ? type.GetProperty(name, All) : null;
		// Send passes required false, so an unknown name yields null instead of throwing.
		if (f == null && p == null && required) throw new ArgumentException("no member " + part + " of " + type.Name);
		if (f == null && p == null) return null;
		return Index(f != null ? f.GetValue(target) : p.GetValue(target), part);
	}

	static object Index(object value, string part)
	{
		int open = part.IndexOf('[');
		if (open < 0) return value;
		// For "skill[1]": '[' is at 5 and Substring(6, 8 - 5 - 2) is "1"; the index is the text
		// between '[' and the last character.
		return ((IList)value)[int.Parse(part.Substring(open + 1, part.Length - open - 2))];
	}

	static Component Scene(Type type)
	{
		// Non-component types give null, which sends Eval and Send to static members.
		return typeof(Component).IsAssignableFrom(type) ? (Component)UnityEngine.Object.FindObjectOfType(type) : null;
	}

	static Type FindType(string name)
	{
		// DataManager's assembly first, then UnityEngine's, each tried as given and with
		// "UnityEngine." prefixed, so "Camera" resolves to UnityEngine.Camera.
		foreach (Assembly a in new[] { typeof(DataManager).Assembly, typeof(GameObject).Assembly })
		{
			Type t = a.GetType(name) ?? a.GetType("UnityEngine." + name);
			if (t != null) return t;
		}
		throw new ArgumentException("no type " + name);
	}

	public static string Show(object value)
	{
		// Lists and arrays show as "[a, b]", recursively; null shows as "null".
		if (value is IList && !(value is string))
		{
			string s = "";
			foreach (object o in (IList)value) s += (s.Length > 0 ? ", " : "") + Show(o);
			return "[" + s + "]";
		}
		return value == null ? "null" : Convert.ToString(value, CultureInfo.InvariantCulture);
	}
}
