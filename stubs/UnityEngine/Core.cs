// Stand-in for the game engine's object model: Object, GameObject, Component, Behaviour, MonoBehaviour, Transform.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Object
	{
		[System.NonSerialized] internal bool destroyed;
		[System.NonSerialized] string objName;
		public virtual string name { get { return objName; } set { objName = value; } }

		static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }
		public static bool operator ==(Object a, Object b) { return IsNull(a) || IsNull(b) ? IsNull(a) && IsNull(b) : ReferenceEquals(a, b); }
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return !IsNull(o); }
		public override bool Equals(object o) { return base.Equals(o); }
		public override int GetHashCode() { return base.GetHashCode(); }
		public override string ToString() { return name + " (" + GetType().Name + ")"; }
		internal Object ShallowCopy() { return (Object)MemberwiseClone(); }

		public static void Destroy(Object obj) { Destroy(obj, 0); }
		public static void Destroy(Object obj, float t) { EngineHost.DestroyLater(obj, t); }
		public static Object Instantiate(Object original) { return EngineHost.Clone(original, false, Vector3.zero, Quaternion.identity); }
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return EngineHost.Clone(original, true, position, rotation); }
		public static Object FindObjectOfType(System.Type type)
		{
			return EngineHost.live.Find(c => type.IsInstanceOfType(c) && !c.destroyed);
		}
		public static void DontDestroyOnLoad(Object obj)
		{
			GameObject go = obj as GameObject ?? (obj as Component).gameObject;
			while (go.transform.parent != null) go = go.transform.parent.gameObject;
			go.persistent = true;
		}
	}

	public sealed class GameObject : Object
	{
		public string tag = "Untagged";
		public int layer;
		internal bool activeSelf = true, asset, persistent;
		internal List<Component> components = new List<Component>();
		public Transform transform;

		public GameObject() : this("New Game Object") {}
		public GameObject(string name)
		{
			this.name = name;
			asset = EngineHost.assetMode > 0;
			if (!asset) EngineHost.objects.Add(this);
			transform = new Transform();
			Attach(transform);
		}
		internal void Attach(Component c)
		{
			c.go = this;
			components.Add(c);
			if (!asset) EngineHost.live.Add(c);
		}

		public bool activeInHierarchy { get { return activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }
		public bool active { get { return activeInHierarchy; } set { SetActive(value); } }
		public void SetActive(bool value) { activeSelf = value; EngineHost.Refresh(this); }
		public void SetActiveRecursively(bool value)
		{
			foreach (GameObject g in transform.Tree()) g.activeSelf = value;
			EngineHost.Refresh(this);
		}

		public T GetComponent<T>() where T : Component
		{
			foreach (Component c in components) if (c is T && !c.destroyed) return (T)c;
			return null;
		}
		public T GetComponentInChildren<T>() where T : Component
		{
			foreach (GameObject g in transform.Tree())
				if (g.activeInHierarchy) { T c = g.GetComponent<T>(); if (c != null) return c; }
			return null;
		}
		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(System.Type type)
		{
			foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
				if (!components.Exists(x => r.type.IsInstanceOfType(x))) AddComponent(r.type);
			Component c = (Component)System.Activator.CreateInstance(type, true);
			EngineHost.CreateSerializables(c);
			Attach(c);
			EngineHost.Refresh(this);
			return c;
		}
		public void SendMessage(string methodName) { SendMessage(methodName, null); }
		public void SendMessage(string methodName, object value) { EngineHost.SendMessage(this, methodName, value); }

		public static GameObject Find(string name) { return EngineHost.Find(name); }
		public static GameObject FindWithTag(string tag)
		{
			// Unity throws for a tag that is not defined; this stub just gives null.
			foreach (GameObject g in EngineHost.objects) if (g.tag == tag && g.activeInHierarchy && !g.destroyed) return g;
			return null;
		}
		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			return EngineHost.objects.FindAll(g => g.tag == tag && g.activeInHierarchy && !g.destroyed).ToArray();
		}
	}

	public class Component : Object
	{
		[System.NonSerialized] internal GameObject go;
		[System.NonSerialized] internal bool awoken, on, started;
		public GameObject gameObject { get { return go; } }
		public Transform transform { get { return go.transform; } }
		public override string name { get { return go.name; } set { go.name = value; } }
		public string tag { get { return go.tag; } set { go.tag = value; } }
		public T GetComponent<T>() where T : Component { return go.GetComponent<T>(); }
		public T GetComponentInChildren<T>() where T : Component { return go.GetComponentInChildren<T>(); }
		public void SendMessage(string methodName) { go.SendMessage(methodName, null); }
		public void SendMessage(string methodName, object value) { go.SendMessage(methodName, value); }
		internal virtual bool IsEnabled { get { return true; } }
	}

	public class Behaviour : Component
	{
		[System.NonSerialized] internal bool isEnabled = true;
		public bool enabled { get { return isEnabled; } set { isEnabled = value; if (go != null) EngineHost.Refresh(go); } }
		internal override bool IsEnabled { get { return isEnabled; } }
	}

	public class MonoBehaviour : Behaviour
	{
		public Coroutine StartCoroutine(IEnumerator routine) { return EngineHost.StartCoroutine(this, routine, null); }
		public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }
		public Coroutine StartCoroutine(string methodName, object value)
		{
			return EngineHost.StartCoroutine(this, EngineHost.Invoke(this, methodName, value, false) as IEnumerator, methodName);
		}
		public void StopCoroutine(string methodName)
		{
			foreach (Coroutine c in EngineHost.routines) if (c.owner == this && c.name == methodName) c.done = true;
		}
		public void StopAllCoroutines()
		{
			foreach (Coroutine c in EngineHost.routines) if (c.owner == this) c.done = true;
		}
		public static void print(object message) { Debug.Log(message); }
	}

	public sealed class Transform : Component, IEnumerable
	{
		public Vector3 localPosition, localEulerAngles, localScale = Vector3.one;
		internal Transform parentT;
		internal List<Transform> children = new List<Transform>();

		public Vector3 position
		{
			// Unity applies the parent's rotation and scale; this stub only adds the parent's
			// position, in both getter and setter.
			get { return parentT == null ? localPosition : parentT.position + localPosition; }
			set { localPosition = parentT == null ? value : value - parentT.position; }
		}
		public Vector3 eulerAngles
		{
			// Unity composes parent and local rotations as quaternions; this stub adds the Euler
			// angles and wraps each to 0–360.
			get { return parentT == null ? localEulerAngles : Wrap(parentT.eulerAngles + localEulerAngles); }
			set { localEulerAngles = Wrap(parentT == null ? value : value - parentT.eulerAngles); }
		}
		static Vector3 Wrap(Vector3 v) { return new Vector3(Mathf.Repeat(v.x, 360), Mathf.Repeat(v.y, 360), Mathf.Repeat(v.z, 360)); }
		public Quaternion rotation { get { return Quaternion.Euler(eulerAngles.x, eulerAngles.y, eulerAngles.z); } set { eulerAngles = value.eulerAngles; } }
		public Quaternion localRotation { get { return Quaternion.Euler(localEulerAngles.x, localEulerAngles.y, localEulerAngles.z); } set { localEulerAngles = value.eulerAngles; } }
		public Transform parent
		{
			get { return parentT; }
			set
			{
				Vector3 p = position, e = eulerAngles;
				if (parentT != null) parentT.children.Remove(this);
				parentT = value;
				if (value != null) value.children.Add(this);
				position = p; eulerAngles = e;
			}
		}
		public int childCount { get { return children.Count; } }
		public Transform GetChild(int index) { return children[index]; }
		public Transform FindChild(string name)
		{
			Transform t = this;
			foreach (string part in name.Split('/'))
			{
				t = t.children.Find(c => c.go.name == part);
				if (t == null) return null;
			}
			return t;
		}
		public Transform Find(string name) { return FindChild(name); }
		/// <summary>
		/// Unity moves along the object's own rotated axes; this stub adds the offset to
		/// localPosition unrotated.
		/// </summary>
		public void Translate(float x, float y, float z) { localPosition += new Vector3(x, y, z); }
		public IEnumerator GetEnumerator() { return children.ToArray().GetEnumerator(); }
		internal IEnumerable<GameObject> Tree()
		{
			yield return go;
			foreach (Transform c in children.ToArray()) foreach (GameObject g in c.Tree()) yield return g;
		}
	}

	public sealed class Coroutine
	{
		internal IEnumerator routine;
		internal MonoBehaviour owner;
		internal string name;
		internal bool done;
		internal object wait;
		internal float until;
		internal int frame;
		internal Coroutine waiter;
	}

	public sealed class WaitForSeconds
	{
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public sealed class HideInInspector : System.Attribute {}
	public sealed class SerializeField : System.Attribute {}

	[System.AttributeUsage(System.AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : System.Attribute
	{
		internal System.Type type;
		public RequireComponent(System.Type type) { this.type = type; }
	}
}
