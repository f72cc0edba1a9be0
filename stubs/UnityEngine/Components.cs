// Stand-in for the game engine's built-in components: camera, physics, navigation, animation, audio, rendering, web.
using System.Collections.Generic;

namespace UnityEngine
{
	// Plain top-down view: world x,z map to screen x,y around the camera, Scale pixels a unit.
	public class Camera : Behaviour
	{
		public const float Scale = 20f;
		public static Camera main { get { GameObject g = GameObject.FindWithTag("MainCamera"); return g == null ? null : g.GetComponent<Camera>(); } }
		public Vector3 WorldToScreenPoint(Vector3 p)
		{
			Vector3 c = transform.position;
			// Unity projects through the camera's view; this stub maps world x,z flat to screen
			// x,y, with depth as the drop in height below the camera.
			return new Vector3(Screen.width / 2 + (p.x - c.x) * Scale, Screen.height / 2 + (p.z - c.z) * Scale, (c.y - p.y));
		}
		public Ray ScreenPointToRay(Vector3 s)
		{
			Vector3 c = transform.position;
			return new Ray(new Vector3(c.x + (s.x - Screen.width / 2) / Scale, 10000f, c.z + (s.y - Screen.height / 2) / Scale), new Vector3(0, -1, 0));
		}
	}

	public struct Ray
	{
		public Vector3 origin, direction;
		public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction; }
	}

	public struct RaycastHit
	{
		public Collider collider;
		public Vector3 point;
		public Transform transform { get { return collider == null ? null : collider.transform; } }
	}

	public class Collider : Component
	{
		public bool enabled = true;
		internal virtual bool Top(Vector3 p, out float top) { top = 0; return false; }
	}

	public class BoxCollider : Collider
	{
		public Vector3 center, size = Vector3.one;
		internal override bool Top(Vector3 p, out float top)
		{
			Vector3 c = transform.position + center;
			top = c.y + size.y / 2;
			return Mathf.Abs(p.x - c.x) <= size.x / 2 && Mathf.Abs(p.z - c.z) <= size.z / 2;
		}
	}

	public static class Physics
	{
		public static bool Raycast(Ray ray, out RaycastHit hit, float distance) { return Raycast(ray, out hit, distance, -1); }
		/// <summary>
		/// Unlike Unity, direction and distance are ignored: this finds the highest enabled box top
		/// straight below the origin.
		/// </summary>
		public static bool Raycast(Ray ray, out RaycastHit hit, float distance, int layerMask)
		{
			hit = new RaycastHit();
			float best = float.NegativeInfinity, top;
			foreach (Component c in EngineHost.live.ToArray())
			{
				Collider col = c as Collider;
				if (col == null || !col.enabled || !col.gameObject.activeInHierarchy || (layerMask & (1 << col.gameObject.layer)) == 0) continue;
				if (col.Top(ray.origin, out top) && top > best && top <= ray.origin.y)
				{
					best = top;
					hit.collider = col;
					hit.point = new Vector3(ray.origin.x, top, ray.origin.z);
				}
			}
			return hit.collider != null;
		}
	}

	public static class NavMesh
	{
		public const int AllAreas = -1;
		public static bool CalculatePath(Vector3 sourcePosition, Vector3 targetPosition, int areaMask, NavMeshPath path)
		{
			// Unity searches the baked mesh; this stub always returns a straight two-corner path
			// and ignores areaMask.
			path.corners = new Vector3[] { sourcePosition, targetPosition };
			return true;
		}
	}

	public class NavMeshPath
	{
		public Vector3[] corners = new Vector3[0];
		public void ClearCorners() { corners = new Vector3[0]; }
	}

	public class NavMeshAgent : Behaviour
	{
		public bool updateRotation = true;
	}

	public enum WrapMode { Default = 0, Once = 1, Loop = 2, PingPong = 4, ClampForever = 8 }

	public class AnimationState
	{
		public string name;
		public WrapMode wrapMode;
		public float speed = 1, length = 1, time;
		public bool enabled;
	}

	// States by name, made on first use; a non-looping state stops after its length; queued plays follow.
	public class Animation : Behaviour
	{
		public WrapMode wrapMode;
		[System.NonSerialized] Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();
		[System.NonSerialized] List<AnimationState> queue = new List<AnimationState>();
		[System.NonSerialized] AnimationState last;
		public AnimationState this[string name]
		{
			get
			{
				AnimationState s;
				if (!states.TryGetValue(name, out s)) states[name] = s = new AnimationState { name = name, wrapMode = wrapMode };
				return s;
			}
		}
		public bool isPlaying { get { foreach (AnimationState s in states.Values) if (s.enabled) return true; return false; } }
		public bool IsPlaying(string name) { return states.ContainsKey(name) && states[name].enabled; }
		public bool Play() { return Play(last != null ? last.name : "Default"); }
		public bool Play(string name)
		{
			AnimationState s = this[name];
			bool playing = s.enabled;
			Stop();
			last = s;
			if (!playing) s.time = 0;
			s.enabled = true;
			return true;
		}
		/// <summary>
		/// No blend here: Unity fades between clips over fadeLength, while this stub switches at
		/// once.
		/// </summary>
		public void CrossFade(string name) { Play(name); }
		public void CrossFade(string name, float fadeLength) { Play(name); }
		public AnimationState CrossFadeQueued(string name) { return PlayQueued(name); }
		public AnimationState PlayQueued(string name)
		{
			if (!isPlaying) { Play(name); return last; }
			queue.Add(this[name]);
			return this[name];
		}
		public void Stop() { queue.Clear(); foreach (AnimationState s in states.Values) s.enabled = false; }
		public void Stop(string name) { if (states.ContainsKey(name)) states[name].enabled = false; }
		void Update()
		{
			bool ended = false;
			foreach (AnimationState s in states.Values)
			{
				if (!s.enabled) continue;
				s.time += Time.deltaTime * s.speed;
				WrapMode w = s.wrapMode == WrapMode.Default ? wrapMode : s.wrapMode;
				if (s.time < s.length) continue;
				ended = true;
				if (w == WrapMode.Default || w == WrapMode.Once) s.enabled = false;
			}
			if (ended && queue.Count > 0)
			{
				AnimationState next = queue[0];
				queue.RemoveAt(0);
				List<AnimationState> rest = new List<AnimationState>(queue);
				Play(next.name);
				queue.AddRange(rest);
			}
		}
	}

	public class AudioClip : Object {}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1;
		public bool loop, isPlaying;
		/// <summary>
		/// Only a flag: Unity plays the clip, while this stub makes no sound.
		/// </summary>
		public void Play() { isPlaying = true; }
		public void Stop() { isPlaying = false; }
	}

	public class AudioListener : Behaviour
	{
		public static float volume = 1;
		public static bool pause;
	}

	public class Shader : Object
	{
		/// <summary>
		/// Unity gives null for a shader it cannot find; this stub always makes one.
		/// </summary>
		public static Shader Find(string name) { return new Shader { name = name }; }
	}

	public class Texture : Object {}
	public class Texture2D : Texture {}

	public class Material : Object
	{
		public Shader shader;
		public Texture mainTexture;
		public Material(Shader shader) { this.shader = shader; }
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		public Material material;
	}

	public class SkinnedMeshRenderer : Renderer
	{
		public Transform[] bones = new Transform[0];
	}

	public class GUITexture : Behaviour
	{
		public Texture texture;
		public Rect pixelInset;
		public Color color = new Color(0.5f, 0.5f, 0.5f, 0.5f);
	}

	public class TextMesh : Component
	{
		public string text = "";
	}

	// No network here: a request completes on the next frame with an error.
	public class WWW
	{
		public string url, error, text;
		public Texture2D texture;
		int frame;
		public WWW(string url) { this.url = url; frame = EngineHost.frameCount; }
		public bool isDone { get { if (EngineHost.frameCount > frame) error = "no network here"; return error != null; } }
	}
}
