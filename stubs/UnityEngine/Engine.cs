// Stand-in for the Unity engine written for this project: the host loop, Time, Input, Screen, Application, Resources, PlayerPrefs, Debug, Physics.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
	/// <summary>Drives the stand-in engine: scenes, prefabs, frames, input. Not part of Unity.</summary>
	public static class Host
	{
		public static TextWriter Output = Console.Out;
		static readonly object printLock = new object();
		internal static List<GameObject> objects = new List<GameObject>();
		internal static List<Component> comps = new List<Component>();
		internal static List<Component> pending;
		internal static int prefabDepth;
		internal static List<Coroutine> coroutines = new List<Coroutine>();
		internal static List<Invocation> invokes = new List<Invocation>();
		internal static List<KeyValuePair<Object, double>> destroys = new List<KeyValuePair<Object, double>>();
		static Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		static Dictionary<string, Func<GameObject>> prefabBuilders = new Dictionary<string, Func<GameObject>>();
		static Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();
		static List<KeyValuePair<string, bool>> loads = new List<KeyValuePair<string, bool>>();
		static List<Action> actions = new List<Action>();
		static double fixedAcc;

		/// <summary>Set by Application.Quit: the host's run ends, a test's process goes on.</summary>
		public static bool Quitting;

		public static void Print(string text)
		{
			lock (printLock)
			{
				Output.WriteLine(string.Format(CultureInfo.InvariantCulture, "[{0,7:0.00}] {1}", Time.realtimeSinceStartup, text));
				Output.Flush();
			}
		}

		public static void Reset()
		{
			foreach (GameObject g in objects)
				Kill(g);
			foreach (GameObject g in prefabs.Values)
				if (!ReferenceEquals(g, null))
					Kill(g);
			objects.Clear();
			comps.Clear();
			pending = null;
			prefabDepth = 0;
			coroutines.Clear();
			invokes.Clear();
			destroys.Clear();
			scenes.Clear();
			prefabBuilders.Clear();
			prefabs.Clear();
			loads.Clear();
			lock (actions)
				actions.Clear();
			fixedAcc = 0;
			Quitting = false;
			Time.Reset();
			Input.Reset();
			Screen.width = 1280;
			Screen.height = 720;
			Physics.gravity = new Vector3(0f, -9.81f, 0f);
			Random.Reset();
			PlayerPrefs.Reload();
		}

		static void Kill(GameObject g)
		{
			foreach (Component c in g.comps)
				c.destroyed = true;
			g.destroyed = true;
		}

		public static void RegisterScene(string name, Action build) => scenes[name] = build;

		/// <summary>The builder runs in prefab mode at the first Resources.Load of that path.</summary>
		public static void RegisterPrefab(string path, Func<GameObject> build)
		{
			prefabBuilders[PrefabKey(path)] = build;
			prefabs.Remove(PrefabKey(path));
		}

		static string PrefabKey(string path)
		{
			path = path.Replace('\\', '/').Trim('/');
			int dot = path.LastIndexOf('.');
			return dot > path.LastIndexOf('/') ? path.Substring(0, dot) : path;
		}

		internal static GameObject LoadPrefab(string path)
		{
			string key = PrefabKey(path);
			GameObject g;
			if (prefabs.TryGetValue(key, out g))
				return g;
			Func<GameObject> build;
			if (!prefabBuilders.TryGetValue(key, out build))
				return null;
			List<Component> saved = pending;
			pending = null;
			prefabDepth++;
			try
			{
				g = build();
			}
			catch (Exception e)
			{
				Print("Exception: " + e);
			}
			finally
			{
				prefabDepth--;
				pending = saved;
			}
			prefabs[key] = g;
			return g;
		}

		public static void LoadScene(string name) => DoLoad(name, false);
		internal static void QueueLoad(string name, bool additive) => loads.Add(new KeyValuePair<string, bool>(name, additive));

		static void DoLoad(string name, bool additive)
		{
			Action build;
			if (name == null || !scenes.TryGetValue(name, out build))
			{
				Print("Error: Level '" + name + "' (-1) couldn't be loaded because it has not been added to the build settings.");
				return;
			}
			Print((additive ? "LoadLevelAdditive: " : "LoadLevel: ") + name);
			if (!additive)
			{
				foreach (GameObject g in LiveObjects())
					if (g.transform.parent == null && !g.keep)
						Life.DestroyNow(g);
			}
			List<Component> saved = pending, made = new List<Component>();
			pending = made;
			try
			{
				build();
			}
			catch (Exception e)
			{
				Print("Exception: " + e);
			}
			finally
			{
				pending = saved;
			}
			Life.Finish(made);
		}

		public static void Step(float dt)
		{
			Time.frameCount++;
			Time.realtime += dt;
			double sdt = dt * (double)Time.timeScale;
			Time.timeD += sdt;
			Time.frameDelta = (float)sdt;
			Input.BeginFrame();

			Action[] acts;
			lock (actions)
			{
				acts = actions.ToArray();
				actions.Clear();
			}
			foreach (Action a in acts)
			{
				try
				{
					a();
				}
				catch (Exception e)
				{
					Print("Exception: " + e);
				}
			}

			foreach (Component c in comps.ToArray())
				Started(c);

			fixedAcc += sdt;
			while (fixedAcc >= Time.fixedDeltaTime - 1e-7 && Time.fixedDeltaTime > 0f)
			{
				fixedAcc -= Time.fixedDeltaTime;
				Time.inFixed = true;
				try
				{
					Message("FixedUpdate");
					foreach (Component c in comps.ToArray())
					{
						Rigidbody rb = c as Rigidbody;
						if (rb != null && !rb.destroyed && !rb.isKinematic && rb.go.activeInHierarchy)
							rb.Integrate(Time.fixedDeltaTime);
					}
				}
				finally
				{
					Time.inFixed = false;
				}
			}

			Message("Update");

			foreach (Coroutine co in coroutines.ToArray())
			{
				if (co.owner.destroyed)
					co.done = true;
				if (!co.done && co.Ready())
					co.Advance();
			}
			coroutines.RemoveAll(co => co.done);

			foreach (Invocation i in invokes.ToArray())
			{
				if (i.cancelled || Time.timeD + 1e-5 < i.at)
					continue;
				i.cancelled = true;
				if (i.owner.destroyed)
					continue;
				System.Reflection.MethodInfo m = Life.Find(i.owner.GetType(), i.name);
				if (m == null)
					Print("Trying to Invoke method: " + i.owner.GetType().Name + "." + i.name + " couldn't be called.");
				else
					Life.Call(i.owner, m);
			}
			invokes.RemoveAll(i => i.cancelled);

			foreach (Component c in comps.ToArray())
			{
				Animator an = c as Animator;
				if (an != null && an.isOn && !an.destroyed)
					an.Advance((float)sdt);
			}

			EndOfFrame();
		}

		static bool Started(Component c)
		{
			if (!(c is MonoBehaviour) || c.destroyed || !c.isOn)
				return false;
			if (!c.started)
			{
				c.started = true;
				Life.Msg(c, "Start");
			}
			return c.isOn && !c.destroyed;
		}

		static void Message(string name)
		{
			foreach (Component c in comps.ToArray())
				if (Started(c))
					Life.Msg(c, name);
		}

		static void EndOfFrame()
		{
			for (int guard = 0; guard < 100; guard++)
			{
				double now = Time.timeD + 1e-5;
				List<KeyValuePair<Object, double>> ready = destroys.FindAll(d => d.Value <= now);
				if (ready.Count == 0)
					break;
				destroys.RemoveAll(d => d.Value <= now);
				foreach (KeyValuePair<Object, double> d in ready)
					Life.DestroyNow(d.Key);
			}
			while (loads.Count > 0)
			{
				KeyValuePair<string, bool> l = loads[0];
				loads.RemoveAt(0);
				DoLoad(l.Key, l.Value);
			}
			comps.RemoveAll(c => c.destroyed);
			objects.RemoveAll(g => g.destroyed);
		}

		public static void Run(float seconds, float dt = 1f / 60f)
		{
			int n = (int)Math.Ceiling(seconds / dt - 1e-4);
			for (int i = 0; i < n; i++)
				Step(dt);
		}

		public static void SetMouse(float x, float y, bool pressed) => Input.Set(x, y, pressed);

		public static void SetScreen(int width, int height)
		{
			Screen.width = width;
			Screen.height = height;
		}

		public static void RunOnMainThread(Action action)
		{
			lock (actions)
				actions.Add(action);
		}

		public static List<GameObject> LiveObjects() => objects.FindAll(g => !g.destroyed);
	}

	public static class Time
	{
		internal static double timeD, realtime;
		internal static float frameDelta;
		internal static bool inFixed;
		static float scale = 1f;
		public static float fixedDeltaTime = 0.02f;
		public static int frameCount { get; internal set; }
		public static float deltaTime => inFixed ? fixedDeltaTime : frameDelta;
		public static float timeScale { get => scale; set => scale = Math.Max(0f, value); }
		public static float realtimeSinceStartup => (float)realtime;

		internal static void Reset()
		{
			timeD = realtime = 0;
			frameDelta = 0f;
			frameCount = 0;
			scale = 1f;
			fixedDeltaTime = 0.02f;
			inFixed = false;
		}
	}

	public static class Input
	{
		static readonly object gate = new object();
		static Vector3 pos;
		static bool nextHeld, pendingDown, pendingUp, down, up;
		public static Vector3 mousePosition => pos;
		/// <summary>
		/// Only button 0 is modeled, so both GetMouseButtonDown and GetMouseButtonUp give false for
		/// any other number, while Unity also reports the right and middle buttons.
		/// </summary>
		public static bool GetMouseButtonDown(int button) => button == 0 && down;
		public static bool GetMouseButtonUp(int button) => button == 0 && up;

		internal static void Set(float x, float y, bool pressed)
		{
			lock (gate)
			{
				pos = new Vector3(x, y, 0f);
				if (pressed && !nextHeld)
					pendingDown = true;
				if (!pressed && nextHeld)
					pendingUp = true;
				nextHeld = pressed;
			}
		}

		internal static void BeginFrame()
		{
			lock (gate)
			{
				down = pendingDown;
				up = pendingUp;
				pendingDown = pendingUp = false;
			}
		}

		internal static void Reset()
		{
			pos = Vector3.zero;
			nextHeld = pendingDown = pendingUp = down = up = false;
		}
	}

	public static class Screen
	{
		public static int width { get; internal set; } = 1280;
		public static int height { get; internal set; } = 720;
	}

	public static class Application
	{
		public static void LoadLevel(string name) => Host.QueueLoad(name, false);
		public static void LoadLevelAdditive(string name) => Host.QueueLoad(name, true);
		/// <summary>
		/// OpenURL only prints the address in this stub, while Unity opens it with the platform's
		/// default handler.
		/// </summary>
		public static void OpenURL(string url) => Host.Print("OpenURL: " + url);

		/// <summary>
		/// Quit only prints and sets Host.Quitting in this stub, so the process and the frame loop
		/// go on, while Unity ends the player.
		/// </summary>
		public static void Quit()
		{
			Host.Print("Application.Quit");
			Host.Quitting = true;
		}
	}

	public static class Resources
	{
		public static Object Load(string path) => Host.LoadPrefab(path);
		/// <summary>
		/// UnloadUnusedAssets does nothing here and returns nothing, while Unity frees assets no
		/// longer referenced and returns an AsyncOperation.
		/// </summary>
		public static void UnloadUnusedAssets() { }
	}

	/// <summary>Kept in the file PLAYERPREFS_FILE names (PlayerPrefs.txt by default): one "type TAB base64(key) TAB value" line per key; strings in base64, floats "R".</summary>
	public static class PlayerPrefs
	{
		static Dictionary<string, object> data;
		static string path;

		internal static void Reload() => data = null;

		static Dictionary<string, object> Data
		{
			get
			{
				if (data != null)
					return data;
				data = new Dictionary<string, object>();
				path = Environment.GetEnvironmentVariable("PLAYERPREFS_FILE");
				if (string.IsNullOrEmpty(path))
					path = "PlayerPrefs.txt";
				if (!File.Exists(path))
					return data;
				foreach (string line in File.ReadAllLines(path))
				{
					string[] p = line.Split('\t');
					if (p.Length != 3)
						continue;
					try
					{
						string key = Encoding.UTF8.GetString(Convert.FromBase64String(p[1]));
						if (p[0] == "f")
							data[key] = float.Parse(p[2], CultureInfo.InvariantCulture);
						else if (p[0] == "s")
							data[key] = Encoding.UTF8.GetString(Convert.FromBase64String(p[2]));
					}
					catch (FormatException)
					{
					}
				}
				return data;
			}
		}

		static void Write()
		{
			StringBuilder sb = new StringBuilder();
			foreach (KeyValuePair<string, object> kv in Data)
			{
				string key = Convert.ToBase64String(Encoding.UTF8.GetBytes(kv.Key));
				if (kv.Value is float)
					sb.Append("f\t").Append(key).Append('\t').Append(((float)kv.Value).ToString("R", CultureInfo.InvariantCulture));
				else
					sb.Append("s\t").Append(key).Append('\t').Append(Convert.ToBase64String(Encoding.UTF8.GetBytes((string)kv.Value)));
				sb.Append('\n');
			}
			try
			{
				File.WriteAllText(path, sb.ToString());
			}
			catch (Exception e)
			{
				Host.Print("Error: PlayerPrefs could not be written: " + e.Message);
			}
		}

		/// <summary>
		/// Every SetFloat or SetString rewrites the whole file at once in this stub, while Unity
		/// keeps changes in memory until Save is called or the application quits.
		/// </summary>
		static void Set(string key, object value)
		{
			Data[key] = value;
			Write();
		}

		static T Get<T>(string key, T defaultValue)
		{
			object v;
			return Data.TryGetValue(key, out v) && v is T ? (T)v : defaultValue;
		}

		public static void SetFloat(string key, float value) => Set(key, value);
		public static void SetString(string key, string value) => Set(key, value ?? "");
		public static float GetFloat(string key, float defaultValue = 0f) => Get(key, defaultValue);
		public static string GetString(string key, string defaultValue = "") => Get(key, defaultValue);
		public static void Save() => Write();
	}

	public static class Debug
	{
		static string Text(object message) => message == null ? "Null" : message.ToString();
		public static void Log(object message) => Host.Print(Text(message));
	}

	public static class Physics
	{
		public static Vector3 gravity = new Vector3(0f, -9.81f, 0f);
	}
}
