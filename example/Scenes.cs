// The host's part of each scene: the objects the scripts find by name or tag, the prefabs they instantiate,
// and blank placeholders for what the inspector would hold.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

public static partial class Scenes
{
	public static void Register()
	{
		EngineHost.RegisterScene("Title", 0, Title);
		EngineHost.RegisterScene("NewMenu", 1, NewMenu);
		EngineHost.RegisterScene("Story", 2, null);
		EngineHost.RegisterScene("Game", 3, Game);
		EngineHost.RegisterScene("Shop", 4, Shop);
		EngineHost.RegisterScene("Leaderboard", 5, Leaderboard);
		EngineHost.RegisterScene("Inbox", 6, Inbox);
		EngineHost.RegisterScene("Generator", 7, Generator);
	}

	// The objects that live through scene loads; each scene makes the missing ones, as if launched from it.
	static void Persistent()
	{
		if (GameObject.Find("DatabaseListener") == null) new GameObject("DatabaseListener").AddComponent<DataManager>();
		if (GameObject.Find("SocialHelper") == null) new GameObject("SocialHelper").AddComponent<SocialHelper>();
		if (GameObject.Find("SocialManager") == null) new GameObject("SocialManager").AddComponent<SocialManager>();
		if (GameObject.Find("EventManager") == null) new GameObject("EventManager").AddComponent<EventManager>();
		if (GameObject.Find("BGM") == null)
		{
			GameObject bgm = new GameObject("BGM");
			bgm.AddComponent<AudioSource>();
			bgm.AddComponent<SoundManager>();
			UnityEngine.Object.DontDestroyOnLoad(bgm);
		}
		new GameObject("AchievementListener").AddComponent<AchievementManager>();
	}

	static void Title()
	{
		Persistent();
		GameObject root = new GameObject("UI Root (2D)");
		Child(root, "Camera");
		TitleManager title = root.AddComponent<TitleManager>();
		Fill(title, new Dictionary<string, int> { { "logo", 3 }, { "people", 4 }, { "buttonSound", 2 }, { "buttonLanguage", 4 },
			{ "buttonAskReset", 2 }, { "buttonAskExit", 2 }, { "askLabel", 2 } });
		With<Animation>(title, "logo", "tida", "titlePanel", "exitPanel", "settingPanel", "specialPanel", "creditPanel");
		With<UISprite>(title, "buttonSound", "buttonLanguage");
		Hide(title, "people", "settingPanel", "specialPanel", "creditPanel", "askResetPanel", "askExitPanel", "blackTransparent",
			"resetTutorial", "resetGame", "loadingImg");
		EngineHost.RegisterResource("Cheer", EngineHost.Prefab("Cheer", cheer =>
			Fill(Child(cheer, "Panel").AddComponent<CheerInterfaceManager>(), null)));
	}

	static GameObject Child(GameObject parent, string name)
	{
		GameObject go = new GameObject(name);
		go.transform.parent = parent.transform;
		return go;
	}

	// Every unset inspector field of the script gets a blank placeholder under the script's object: a
	// GameObject, an engine or UI component on its own object, an asset; arrays get the given length.
	static void Fill(MonoBehaviour script, Dictionary<string, int> lengths)
	{
		foreach (FieldInfo f in script.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
		{
			if (f.IsDefined(typeof(HideInInspector), false) || f.GetValue(script) as UnityEngine.Object != null) continue;
			Type type = f.FieldType.IsArray ? f.FieldType.GetElementType() : f.FieldType;
			if (!typeof(UnityEngine.Object).IsAssignableFrom(type) || typeof(MonoBehaviour).IsAssignableFrom(type) && type.Assembly != typeof(UIWidget).Assembly) continue;
			if (!f.FieldType.IsArray) { f.SetValue(script, Placeholder(script, type, f.Name)); continue; }
			Array current = f.GetValue(script) as Array;
			int length = lengths != null && lengths.ContainsKey(f.Name) ? lengths[f.Name] : 0;
			if (current != null && current.Length >= length) continue;
			Array items = Array.CreateInstance(type, length);
			for (int i = 0; i < length; i++) items.SetValue(Placeholder(script, type, f.Name + i), i);
			f.SetValue(script, items);
		}
	}

	static UnityEngine.Object Placeholder(MonoBehaviour script, Type type, string name)
	{
		if (!typeof(Component).IsAssignableFrom(type) && type != typeof(GameObject))
		{
			UnityEngine.Object asset = (UnityEngine.Object)System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(type);
			asset.name = name;
			return asset;
		}
		GameObject go = Child(script.gameObject, name);
		if (type == typeof(GameObject)) return go;
		if (type == typeof(Transform)) return go.transform;
		return go.AddComponent(type);
	}

	// The placeholder objects of these fields (single fields and arrays).
	static IEnumerable<GameObject> Objects(MonoBehaviour script, string[] fields)
	{
		foreach (string name in fields)
		{
			object value = script.GetType().GetField(name).GetValue(script);
			foreach (GameObject go in value as GameObject[] ?? new[] { (GameObject)value }) yield return go;
		}
	}

	// Placeholders that the scene holds inactive until the script shows them.
	static void Hide(MonoBehaviour script, params string[] fields)
	{
		foreach (GameObject go in Objects(script, fields)) go.SetActiveRecursively(false);
	}

	// Adds a component the script reads from its placeholder objects.
	static void With<T>(MonoBehaviour script, params string[] fields) where T : Component
	{
		foreach (GameObject go in Objects(script, fields)) if (go.GetComponent<T>() == null) go.AddComponent<T>();
	}
}
