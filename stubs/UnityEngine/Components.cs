// Stand-in for the Unity engine written for this project: built-in components and assets (Camera, Rigidbody, Renderer, Audio, Animator, ...).
using System;
using System.Collections.Generic;

namespace UnityEngine
{

	public class Camera : Behaviour
	{
		public float fieldOfView = 60f, nearClipPlane = 0.3f, farClipPlane = 1000f, orthographicSize = 5f, depth;
		public bool orthographic;
		public float aspect => Screen.width / (float)Screen.height;

		/// <summary>The first enabled camera tagged MainCamera, else the first enabled camera.</summary>
		public static Camera main
		{
			get
			{
				Camera first = null;
				foreach (Camera c in FindObjectsOfType<Camera>())
				{
					if (!c.en)
						continue;
					if (c.tag == "MainCamera")
						return c;
					if (first == null)
						first = c;
				}
				return first;
			}
		}

		public Vector3 WorldToViewportPoint(Vector3 p)
		{
			Vector3 l = Quaternion.Inverse(transform.rotation) * (p - transform.position);
			if (orthographic)
				return new Vector3(l.x / (orthographicSize * aspect) * 0.5f + 0.5f, l.y / orthographicSize * 0.5f + 0.5f, l.z);
			float t = Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
			return new Vector3(l.x / (l.z * t * aspect) * 0.5f + 0.5f, l.y / (l.z * t) * 0.5f + 0.5f, l.z);
		}
		public Vector3 ViewportToWorldPoint(Vector3 v)
		{
			float h = orthographic ? orthographicSize : v.z * Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
			Vector3 l = new Vector3((v.x - 0.5f) * 2f * h * aspect, (v.y - 0.5f) * 2f * h, v.z);
			return transform.position + transform.rotation * l;
		}
		public Vector3 WorldToScreenPoint(Vector3 p) => ViewportToScreenPoint(WorldToViewportPoint(p));
		public Vector3 ScreenToWorldPoint(Vector3 p) => ViewportToWorldPoint(ScreenToViewportPoint(p));
		public Vector3 ScreenToViewportPoint(Vector3 p) => new Vector3(p.x / Screen.width, p.y / Screen.height, p.z);
		public Vector3 ViewportToScreenPoint(Vector3 p) => new Vector3(p.x * Screen.width, p.y * Screen.height, p.z);
	}

	public class Rigidbody : Component
	{
		public bool isKinematic, useGravity = true;
		public Vector3 velocity;

		/// <summary>Moves under gravity over h seconds; exact for a constant pull, so a thrown body follows its parabola.</summary>
		internal void Integrate(float h)
		{
			Vector3 g = useGravity ? Physics.gravity : Vector3.zero;
			transform.position += velocity * h + g * (0.5f * h * h);
			velocity += g * h;
		}
	}

	public class Collider : Component
	{
		bool on = true;
		public bool enabled { get => on; set => on = value; }
		public bool isTrigger;
	}
	public class BoxCollider : Collider
	{
		public Vector3 center, size = Vector3.one;
	}
	public class SphereCollider : Collider
	{
		public Vector3 center;
		public float radius = 0.5f;
	}

	public class Renderer : Component
	{
		bool on = true;
		Material shared;
		[NonSerialized]
		bool own;
		public bool enabled { get => on; set => on = value; }
		public Material sharedMaterial { get => shared; set { shared = value; own = false; } }
		/// <summary>As Unity: the first use makes this renderer's own copy of the shared material.</summary>
		public Material material
		{
			get
			{
				if (!own)
				{
					shared = shared == null ? new Material() : new Material(shared);
					own = true;
				}
				return shared;
			}
			set { shared = value; own = true; }
		}
	}
	public class MeshRenderer : Renderer { }
	public class SkinnedMeshRenderer : Renderer { }

	public class Texture : Object
	{
		public int width, height;
	}
	public class Texture2D : Texture
	{
		public Texture2D(int width, int height)
		{
			this.width = width;
			this.height = height;
		}
	}
	public class Font : Object { }

	public class Material : Object
	{
		Dictionary<string, Texture> textures = new Dictionary<string, Texture>();
		public Color color = Color.white;
		public Material() { }
		public Material(Material source)
		{
			name = source.name + " (Instance)";
			color = source.color;
			textures = new Dictionary<string, Texture>(source.textures);
		}
		internal override Object CloneAsset() => new Material(this) { name = name + "(Clone)" };
		public Texture mainTexture { get => GetTexture("_MainTex"); set => SetTexture("_MainTex", value); }
		public void SetTexture(string name, Texture value) => textures[name] = value;
		public Texture GetTexture(string name) { Texture v; return textures.TryGetValue(name, out v) ? v : null; }
	}

	public class ParticleSystem : Component
	{
		bool playing;
		public bool isPlaying => playing;
		public void Play(bool withChildren = true) => Each(withChildren, p => p.playing = true);
		public void Stop(bool withChildren = true) => Each(withChildren, p => p.playing = false);
		public void Clear(bool withChildren = true) { }
		void Each(bool withChildren, Action<ParticleSystem> a)
		{
			if (withChildren)
				foreach (ParticleSystem p in GetComponentsInChildren<ParticleSystem>(true))
					a(p);
			else
				a(this);
		}
	}

	public class GUIText : Behaviour
	{
		public string text = "";
		public int fontSize;
		public Font font;
		public Color color = Color.white;
	}

	public class InteractiveCloth : Behaviour { }

	public class AudioClip : Object
	{
		public float length = 1f;
		/// <summary>Stand-in only: the host makes clips by name (length in seconds, used by AudioSource.isPlaying).</summary>
		public static AudioClip Create(string name, float length = 1f) { return new AudioClip { name = name, length = length }; }
	}

	public class AudioSource : Behaviour
	{
		float vol = 1f;
		bool playing;
		double startedAt;
		public AudioClip clip;
		public bool mute, loop;
		public float volume { get => vol; set => vol = Mathf.Clamp01(value); }
		public bool isPlaying => playing && en && gameObject.activeInHierarchy && clip != null && (loop || Time.realtime - startedAt < clip.length);
		public void Play()
		{
			if (clip == null)
				return;
			playing = true;
			startedAt = Time.realtime;
			Say(clip, vol);
		}
		public void PlayOneShot(AudioClip clip, float volumeScale = 1f) => Say(clip, vol * volumeScale);
		public void Stop() => playing = false;
		void Say(AudioClip c, float v)
		{
			if (c == null)
				return;
			if (!en || !gameObject.activeInHierarchy)
				Host.Print("Warning: Can not play a disabled audio source");
			else if (!mute && v > 0f)
				Host.Print("sound: " + c.name);
		}
	}

	public class AnimationClip : Object
	{
		public float length;
		public bool isLooping;
	}

	public class AnimationEvent
	{
		public string functionName = "", stringParameter = "";
		public float time, floatParameter;
		public int intParameter;
		public Object objectReferenceParameter;
		public AnimationEvent() { }
		public AnimationEvent(string functionName, float time)
		{
			this.functionName = functionName;
			this.time = time;
		}
	}

	public struct AnimationInfo
	{
		public AnimationClip clip;
		public float weight;
	}

	public struct AnimatorStateInfo
	{
		internal int hash;
		internal float norm, len;
		public float normalizedTime => norm;
		public float length => len;
		public int nameHash => hash;
		public bool IsName(string name) => hash != 0 && (Animator.StringToHash(name) == hash || Animator.StringToHash("Base." + name) == hash);
	}

	internal sealed class AnimState
	{
		public int hash;
		public AnimationClip clip;
		public AnimationEvent[] events;
	}

	/// <summary>Plays states whose clips the host gives with AddState; fires their events with SendMessage.</summary>
	public class Animator : Behaviour
	{
		List<AnimState> states = new List<AnimState>();
		AnimState cur;
		double t;
		bool fresh;
		int plays;
		public float speed = 1f;

		public static int StringToHash(string name)
		{
			uint h = 2166136261;
			foreach (char c in name)
			{
				h ^= c;
				h *= 16777619;
			}
			return (int)h;
		}

		/// <summary>Stand-in only: adds a state "Base.stateName" playing a clip of that length (seconds); event times are normalized 0..1.</summary>
		public void AddState(string stateName, float length, bool loop, params AnimationEvent[] events)
		{
			AnimationEvent[] sorted = (AnimationEvent[])(events ?? new AnimationEvent[0]).Clone();
			Array.Sort(sorted, (a, b) => a.time.CompareTo(b.time));
			int hash = StringToHash("Base." + stateName);
			states.RemoveAll(s => s.hash == hash);
			states.Add(new AnimState { hash = hash, clip = new AnimationClip { name = stateName, length = length, isLooping = loop }, events = sorted });
		}

		public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity) => Play(Hash(stateName), layer, normalizedTime);
		public void Play(int stateNameHash, int layer = -1, float normalizedTime = float.NegativeInfinity)
		{
			AnimState s = states.Find(x => x.hash == stateNameHash);
			if (s == null)
			{
				Host.Print("Warning: Animator.Play: State could not be found (" + name + ")");
				return;
			}
			if (float.IsNegativeInfinity(normalizedTime))
			{
				if (s == cur)
					return;
				normalizedTime = 0f;
			}
			cur = s;
			t = normalizedTime;
			fresh = true;
			plays++;
		}
		public void CrossFade(string stateName, float transitionDuration, int layer = -1, float normalizedTime = float.NegativeInfinity) => Play(Hash(stateName), layer, normalizedTime);
		public void CrossFade(int stateNameHash, float transitionDuration, int layer = -1, float normalizedTime = float.NegativeInfinity) => Play(stateNameHash, layer, normalizedTime);
		int Hash(string stateName)
		{
			int h = StringToHash(stateName);
			return states.Exists(s => s.hash == h) ? h : StringToHash("Base." + stateName);
		}

		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
		{
			if (cur == null)
				return new AnimatorStateInfo();
			return new AnimatorStateInfo { hash = cur.hash, len = cur.clip.length, norm = (float)(cur.clip.isLooping ? t : Math.Min(t, 1.0)) };
		}
		public AnimationInfo[] GetCurrentAnimationClipState(int layerIndex) => cur == null ? new AnimationInfo[0] : new AnimationInfo[] { new AnimationInfo { clip = cur.clip, weight = 1f } };

		internal void Advance(float dt)
		{
			if (cur == null)
				return;
			AnimState s = cur;
			int play = plays;
			double len = s.clip.length, prev = t;
			double next = len > 0 ? t + dt * speed / len : t + 1;
			if (!s.clip.isLooping && next > 1)
				next = Math.Max(1.0, prev);
			t = next;
			bool first = fresh;
			fresh = false;
			long last = s.clip.isLooping ? (long)Math.Floor(next) : 0;
			for (long k = s.clip.isLooping ? (long)Math.Floor(prev) : 0; k <= last; k++)
				foreach (AnimationEvent ev in s.events)
				{
					double at = k + ev.time;
					if ((at > prev || first && at >= prev) && at <= next)
					{
						gameObject.SendMessage(ev.functionName, ev);
						if (plays != play || destroyed)
							return;
					}
				}
		}
	}
}
