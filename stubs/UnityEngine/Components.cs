// Stand-in for the Unity engine written for this project: built-in components and assets (Camera, Rigidbody, Renderer, Audio, Animator, ...).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		public float fieldOfView = 60f, orthographicSize = 5f;
		public bool orthographic;
		public float aspect => Screen.width / (float)Screen.height;

		public Vector3 WorldToViewportPoint(Vector3 p)
		{
			Vector3 l = Quaternion.Inverse(transform.rotation) * (p - transform.position);
			if (orthographic)
				return new Vector3(l.x / (orthographicSize * aspect) * 0.5f + 0.5f, l.y / orthographicSize * 0.5f + 0.5f, l.z);
			float t = Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
			return new Vector3(l.x / (l.z * t * aspect) * 0.5f + 0.5f, l.y / (l.z * t) * 0.5f + 0.5f, l.z);
		}
		public Vector3 WorldToScreenPoint(Vector3 p) => ViewportToScreenPoint(WorldToViewportPoint(p));
		public Vector3 ScreenToViewportPoint(Vector3 p) => new Vector3(p.x / Screen.width, p.y / Screen.height, p.z);
		public Vector3 ViewportToScreenPoint(Vector3 p) => new Vector3(p.x * Screen.width, p.y * Screen.height, p.z);
	}

	public class Rigidbody : Component
	{
		public bool isKinematic;
		public Vector3 velocity;

		/// <summary>Moves under gravity over h seconds; exact for a constant pull, so a thrown body follows its parabola.</summary>
		internal void Integrate(float h)
		{
			transform.position += velocity * h + Physics.gravity * (0.5f * h * h);
			velocity += Physics.gravity * h;
		}
	}

	public class Collider : Component
	{
		bool on = true;
		public bool enabled { get => on; set => on = value; }
	}
	public class BoxCollider : Collider
	{
		public Vector3 center, size = Vector3.one;
	}

	public class Renderer : Component
	{
		bool on = true;
		Material own;
		public bool enabled { get => on; set => on = value; }
		/// <summary>This renderer's own material, made on first use.</summary>
		public Material material { get { if (own == null) own = new Material(); return own; } }
	}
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

	public class Material : Object
	{
		Dictionary<string, Texture> textures = new Dictionary<string, Texture>();
		public void SetTexture(string name, Texture value) => textures[name] = value;
	}

	public class ParticleSystem : Component
	{
		/// <summary>
		/// Clear does nothing in this stub, while Unity's ParticleSystem.Clear removes all
		/// particles currently alive in the system.
		/// </summary>
		public void Clear() { }
	}

	public class GUIText : Behaviour
	{
		public string text = "";
		public int fontSize;
	}

	public class InteractiveCloth : Behaviour { }

	public class AudioClip : Object
	{
		/// <summary>Stand-in only: the host makes clips by name.</summary>
		public static AudioClip Create(string name) { return new AudioClip { name = name }; }
	}

	public class AudioSource : Behaviour
	{
		float vol = 1f;
		public AudioClip clip;
		public bool mute, loop;
		public float volume { get => vol; set => vol = Mathf.Clamp01(value); }
		public void Play()
		{
			Say(clip, vol);
		}
		public void PlayOneShot(AudioClip clip, float volumeScale = 1f) => Say(clip, vol * volumeScale);
		/// <summary>
		/// Stop does nothing in this stub, while Unity's AudioSource.Stop halts the clip that is
		/// playing.
		/// </summary>
		public void Stop() { }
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
		public string functionName = "";
		public float time;
	}

	public struct AnimationInfo
	{
		public AnimationClip clip;
		public float weight;
	}

	public struct AnimatorStateInfo
	{
		internal float norm;
		public float normalizedTime => norm;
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

		/// <summary>
		/// The layer argument is ignored here because only one layer of states exists, while Unity
		/// plays the state on the layer given.
		/// </summary>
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
		/// <summary>
		/// CrossFade ignores transitionDuration and switches at once, exactly as Play does, while
		/// Unity blends from the current state over that duration.
		/// </summary>
		public void CrossFade(int stateNameHash, float transitionDuration, int layer = -1, float normalizedTime = float.NegativeInfinity) => Play(stateNameHash, layer, normalizedTime);
		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
		{
			if (cur == null)
				return new AnimatorStateInfo();
			return new AnimatorStateInfo { norm = (float)(cur.clip.isLooping ? t : Math.Min(t, 1.0)) };
		}
		public AnimationInfo[] GetCurrentAnimationClipState(int layerIndex) => cur == null ? new AnimationInfo[0] : new AnimationInfo[] { new AnimationInfo { clip = cur.clip, weight = 1f } };

		internal void Advance(float dt)
		{
			if (cur == null)
				return;
			AnimState s = cur;
			int play = plays;
			double len = s.clip.length, prev = t;
			double next = len > 0 ? t + dt / len : t + 1;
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
						gameObject.SendMessage(ev.functionName);
						if (plays != play || destroyed)
							return;
					}
				}
		}
	}
}
