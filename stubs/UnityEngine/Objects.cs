// Stand-in for the Unity engine written for this project: Object, GameObject, Component, Behaviour, MonoBehaviour, Transform, coroutines, cloning.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	[AttributeUsage(AttributeTargets.Field)]
	public sealed class HideInInspector : Attribute { }

	public class Object
	{
		static int nextId;
		int id = ++nextId;
		string objName = "";
		internal bool destroyed;

		public virtual string name { get => objName; set => objName = value; }
		public override string ToString() => name + " (" + GetType().FullName + ")";
		public override int GetHashCode() => id;
		public override bool Equals(object o) => o is Object ? this == (Object)o : o == null && destroyed;

		static bool IsNull(Object o) => ReferenceEquals(o, null) || o.destroyed;
		public static bool operator ==(Object a, Object b)
		{
			bool an = IsNull(a), bn = IsNull(b);
			return an || bn ? an && bn : ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) => !(a == b);
		public static implicit operator bool(Object o) => !IsNull(o);

		public static Object Instantiate(Object original) => Cloner.Clone(original, false, default(Vector3), default(Quaternion));
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) => Cloner.Clone(original, true, position, rotation);
		internal virtual Object CloneAsset()
		{
			Object o = (Object)MemberwiseClone();
			o.id = ++nextId;
			o.name = name + "(Clone)";
			return o;
		}

		public static void Destroy(Object obj) => Destroy(obj, 0f);
		public static void Destroy(Object obj, float t)
		{
			if (!IsNull(obj))
				Host.destroys.Add(new KeyValuePair<Object, double>(obj, Time.timeD + t));
		}
		/// <summary>
		/// For a child object this stub marks its root, so the whole tree survives scene loads,
		/// while Unity accepts only root objects or components on them and warns for others.
		/// </summary>
		public static void DontDestroyOnLoad(Object target)
		{
			GameObject g = target as GameObject ?? (target is Component ? ((Component)target).go : null);
			if (g != null)
				g.transform.root.gameObject.keep = true;
		}

		public static Object FindObjectOfType(Type type) { Object[] a = FindObjectsOfType(type); return a.Length > 0 ? a[0] : null; }
		public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }
		public static T[] FindObjectsOfType<T>() where T : Object { return Array.ConvertAll(FindObjectsOfType(typeof(T)), o => (T)o); }
		public static Object[] FindObjectsOfType(Type type)
		{
			List<Object> r = new List<Object>();
			foreach (GameObject g in Host.LiveObjects())
			{
				if (!g.activeInHierarchy)
					continue;
				if (type.IsInstanceOfType(g))
					r.Add(g);
				foreach (Component c in g.comps)
					if (type.IsInstanceOfType(c))
						r.Add(c);
			}
			return r.ToArray();
		}
	}

	public sealed class GameObject : Object
	{
		internal List<Component> comps = new List<Component>();
		internal bool act = true, prefab, keep;
		Transform tr;
		public string tag = "Untagged";

		public GameObject() : this("New Game Object") { }
		public GameObject(string name, params Type[] components)
		{
			this.name = name;
			prefab = Host.prefabDepth > 0;
			tr = new Transform();
			tr.go = this;
			comps.Add(tr);
			if (!prefab)
				Host.objects.Add(this);
			foreach (Type t in components)
				AddComponent(t);
		}

		public Transform transform => tr;
		public GameObject gameObject => this;
		public bool activeSelf => act;
		public bool activeInHierarchy => act && !destroyed && (tr.parentT == null || tr.parentT.go.activeInHierarchy);
		internal bool live => !prefab && !destroyed;

		public void SetActive(bool value)
		{
			if (act == value || destroyed)
				return;
			bool was = activeInHierarchy;
			act = value;
			Life.HierarchyChanged(this, was);
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(Type t)
		{
			Component c = (Component)Activator.CreateInstance(t, true);
			Attach(c);
			return c;
		}
		internal void Attach(Component c)
		{
			c.go = this;
			comps.Add(c);
			if (prefab)
				return;
			Host.comps.Add(c);
			if (Host.pending != null)
			{
				c.pending = true;
				Host.pending.Add(c);
			}
			else if (activeInHierarchy)
				Life.Activate(c);
		}

		public Component GetComponent(Type t)
		{
			foreach (Component c in comps)
				if (t.IsInstanceOfType(c))
					return c;
			return null;
		}
		public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
		public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);
		public T[] GetComponentsInChildren<T>(bool includeInactive) { List<T> r = new List<T>(); Collect(r, true, true, includeInactive); return r.ToArray(); }
		void Collect<T>(List<T> r, bool deep, bool top, bool inactive)
		{
			if (!top && !inactive && !act)
				return;
			if (top && deep && !inactive && !activeInHierarchy)
				return;
			foreach (Component c in comps)
				if (c is T)
					r.Add((T)(object)c);
			if (deep)
				foreach (Transform ch in tr.children)
					ch.go.Collect(r, true, false, inactive);
		}

		public Rigidbody rigidbody => GetComponent<Rigidbody>();
		public Camera camera => GetComponent<Camera>();
		public Collider collider => GetComponent<Collider>();
		public Renderer renderer => GetComponent<Renderer>();

		/// <summary>
		/// A method name that no component has is silently ignored here, while Unity's SendMessage
		/// with its default RequireReceiver option logs an error.
		/// </summary>
		public void SendMessage(string methodName)
		{
			if (!live || !activeInHierarchy)
				return;
			foreach (Component c in comps.ToArray())
				if (c is MonoBehaviour && !c.destroyed)
				{
					MethodInfo m = Life.Find(c.GetType(), methodName);
					if (m != null)
						Life.Call((MonoBehaviour)c, m);
				}
		}

		/// <summary>
		/// Any string works as a tag here and no match gives null, while Unity throws when the tag
		/// is not defined in the tag manager.
		/// </summary>
		public static GameObject FindWithTag(string tag) => Host.LiveObjects().Find(g => g.tag == tag && g.activeInHierarchy);
	}

	public class Component : Object
	{
		internal GameObject go;
		internal bool awoken, isOn, pending, started;

		public GameObject gameObject => go;
		public Transform transform => go.transform;
		public override string name { get => go.name; set => go.name = value; }
		public string tag { get => go.tag; set => go.tag = value; }
		public Component GetComponent(Type t) => go.GetComponent(t);
		public T GetComponent<T>() => go.GetComponent<T>();
		public T[] GetComponentsInChildren<T>() => go.GetComponentsInChildren<T>(false);
		public T[] GetComponentsInChildren<T>(bool includeInactive) => go.GetComponentsInChildren<T>(includeInactive);
		public void SendMessage(string methodName) => go.SendMessage(methodName);
		public Rigidbody rigidbody => go.rigidbody;
		public Camera camera => go.camera;
		public Collider collider => go.collider;
		public Renderer renderer => go.renderer;
	}

	public class Behaviour : Component
	{
		internal bool en = true;
		public bool enabled
		{
			get { return en; }
			set
			{
				if (en == value)
					return;
				en = value;
				if (destroyed || pending || !awoken || go.prefab || !go.activeInHierarchy)
					return;
				if (en && !isOn)
				{
					isOn = true;
					Life.Msg(this, "OnEnable");
				}
				else if (!en && isOn)
				{
					isOn = false;
					Life.Msg(this, "OnDisable");
				}
			}
		}
	}

	public class YieldInstruction { }
	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float seconds;
		public WaitForSeconds(float seconds) => this.seconds = seconds;
	}
	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal string name;
		internal IEnumerator root;
		internal Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal bool done;
		internal int frame;
		internal double until = -1;
		internal Coroutine waitFor;

		internal bool Ready()
		{
			if (waitFor != null)
				return waitFor.done;
			if (until >= 0)
				return Time.timeD + 1e-5 >= until;
			return Time.frameCount > frame;
		}

		internal void Advance()
		{
			while (!done)
			{
				IEnumerator e = stack.Peek();
				bool more;
				try
				{
					more = e.MoveNext();
				}
				catch (Exception ex)
				{
					Host.Print("Exception: " + ex);
					done = true;
					break;
				}
				if (done)
					break;
				if (!more)
				{
					stack.Pop();
					if (stack.Count == 0)
					{
						done = true;
						foreach (Coroutine w in Host.coroutines.ToArray())
							if (w.waitFor == this && !w.done)
								w.Advance();
					}
					continue;
				}
				object y = e.Current;
				frame = Time.frameCount;
				until = -1;
				waitFor = null;
				if (y is IEnumerator)
				{
					stack.Push((IEnumerator)y);
					continue;
				}
				if (y is WaitForSeconds)
					until = Time.timeD + ((WaitForSeconds)y).seconds;
				else if (y is Coroutine)
				{
					if (((Coroutine)y).done)
						continue;
					waitFor = (Coroutine)y;
				}
				break;
			}
		}
	}

	internal sealed class Invocation
	{
		public MonoBehaviour owner;
		public string name;
		public double at;
		public bool cancelled;
	}

	public class MonoBehaviour : Behaviour
	{
		public Coroutine StartCoroutine(IEnumerator routine) => StartCo(routine, null);
		public Coroutine StartCoroutine(string methodName)
		{
			MethodInfo m = Life.Find(GetType(), methodName);
			if (m == null || !typeof(IEnumerator).IsAssignableFrom(m.ReturnType))
			{
				Host.Print("Coroutine '" + methodName + "' couldn't be started!");
				return new Coroutine { done = true };
			}
			IEnumerator e;
			try
			{
				e = (IEnumerator)m.Invoke(this, null);
			}
			catch (TargetInvocationException ex)
			{
				Host.Print("Exception: " + ex.InnerException);
				return new Coroutine { done = true };
			}
			return StartCo(e, methodName);
		}
		internal Coroutine StartCo(IEnumerator routine, string name)
		{
			if (routine == null)
				return new Coroutine { done = true };
			if (destroyed || go.prefab || !go.activeInHierarchy)
			{
				Host.Print("Coroutine couldn't be started because the the game object '" + go.name + "' is inactive!");
				return new Coroutine { done = true };
			}
			Coroutine co = new Coroutine { owner = this, name = name, root = routine };
			co.stack.Push(routine);
			Host.coroutines.Add(co);
			co.Advance();
			return co;
		}
		public void StopCoroutine(string methodName) => Stop(co => co.name == methodName);
		public void StopCoroutine(IEnumerator routine) => Stop(co => co.root == routine);
		public void StopAllCoroutines() => Stop(co => true);
		void Stop(Predicate<Coroutine> which)
		{
			foreach (Coroutine co in Host.coroutines)
				if (co.owner == (object)this && which(co))
					co.done = true;
		}

		public void Invoke(string methodName, float time) { Host.invokes.Add(new Invocation { owner = this, name = methodName, at = Time.timeD + time }); }
	}

	public class Transform : Component
	{
		internal Vector3 lp, ls = Vector3.one;
		internal Quaternion lr = Quaternion.identity;
		internal Transform parentT;
		internal List<Transform> children = new List<Transform>();

		/// <summary>Setting it keeps the world position, rotation and scale.</summary>
		public Transform parent { get => parentT; set => SetParent(value); }
		void SetParent(Transform p)
		{
			if (p == null)
				p = null;
			if (ReferenceEquals(p, parentT))
				return;
			for (Transform a = p; a != null; a = a.parentT)
				if (ReferenceEquals(a, this))
				{
					Host.Print("Error: cannot make a transform a child of itself or of its children");
					return;
				}
			bool was = go.activeInHierarchy;
			Vector3 wp = position, ws = lossyScale;
			Quaternion wr = rotation;
			if (parentT != null)
				parentT.children.Remove(this);
			parentT = p;
			if (p != null)
				p.children.Add(this);
			rotation = wr;
			position = wp;
			Vector3 ps = p == null ? Vector3.one : p.lossyScale;
			ls = new Vector3(Div(ws.x, ps.x), Div(ws.y, ps.y), Div(ws.z, ps.z));
			Life.HierarchyChanged(go, was);
		}
		static float Div(float a, float b) => b == 0f ? 0f : a / b;

		public Vector3 localPosition { get => lp; set => lp = value; }
		public Quaternion localRotation { get => lr; set => lr = value; }
		public Vector3 localScale { get => ls; set => ls = value; }
		public Vector3 position
		{
			get { return parentT == null ? lp : parentT.TransformPoint(lp); }
			set { lp = parentT == null ? value : parentT.InverseTransformPoint(value); }
		}
		public Quaternion rotation
		{
			get { return parentT == null ? lr : parentT.rotation * lr; }
			set { lr = parentT == null ? value : Quaternion.Inverse(parentT.rotation) * value; }
		}
		public Vector3 lossyScale => parentT == null ? ls : Vector3.Scale(parentT.lossyScale, ls);
		public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
		public Vector3 localEulerAngles { get => lr.eulerAngles; set => lr = Quaternion.Euler(value); }
		public Vector3 forward { get => rotation * Vector3.forward; set => rotation = Quaternion.LookRotation(value); }

		public Vector3 TransformPoint(Vector3 p)
		{
			Vector3 q = lp + lr * Vector3.Scale(ls, p);
			return parentT == null ? q : parentT.TransformPoint(q);
		}
		public Vector3 InverseTransformPoint(Vector3 p)
		{
			Vector3 q = parentT == null ? p : parentT.InverseTransformPoint(p);
			Vector3 d = Quaternion.Inverse(lr) * (q - lp);
			return new Vector3(Div(d.x, ls.x), Div(d.y, ls.y), Div(d.z, ls.z));
		}
		public Vector3 TransformDirection(Vector3 d) => rotation * d;

		public void Rotate(float x, float y, float z) => lr = lr * Quaternion.Euler(x, y, z);
		public int childCount => children.Count;
		public Transform root { get { Transform t = this; while (t.parentT != null) t = t.parentT; return t; } }
	}

	/// <summary>Engine-side life cycle: messages, activation, destruction.</summary>
	internal static class Life
	{
		static readonly Dictionary<(Type, string), MethodInfo> cache = new Dictionary<(Type, string), MethodInfo>();

		/// <summary>The instance method of that name, without parameters, on the type or a base (public or not).</summary>
		internal static MethodInfo Find(Type type, string name)
		{
			(Type, string) key = (type, name);
			MethodInfo found;
			if (cache.TryGetValue(key, out found))
				return found;
			for (Type t = type; t != null && found == null && t != typeof(MonoBehaviour); t = t.BaseType)
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length == 0)
						found = m;
			cache[key] = found;
			return found;
		}

		internal static void Call(MonoBehaviour mb, MethodInfo m)
		{
			try
			{
				object r = m.Invoke(mb, null);
				if (r is IEnumerator)
					mb.StartCo((IEnumerator)r, m.Name);
			}
			catch (TargetInvocationException e)
			{
				Host.Print("Exception: " + e.InnerException);
			}
			catch (Exception e)
			{
				Host.Print("Exception: " + e);
			}
		}

		internal static void Msg(Component c, string name)
		{
			if (!(c is MonoBehaviour))
				return;
			MethodInfo m = Find(c.GetType(), name);
			if (m != null)
				Call((MonoBehaviour)c, m);
		}

		/// <summary>Awake (first time) then OnEnable, for a component that is (now) active in hierarchy.</summary>
		internal static void Activate(Component c)
		{
			if (c.pending || c.destroyed || c.go.prefab)
				return;
			if (!c.awoken)
			{
				c.awoken = true;
				Msg(c, "Awake");
			}
			Behaviour b = c as Behaviour;
			if (c.isOn || c.destroyed || !c.go.activeInHierarchy || b != null && !b.en)
				return;
			c.isOn = true;
			Msg(c, "OnEnable");
		}

		static void Deactivate(Component c)
		{
			if (c.isOn)
			{
				c.isOn = false;
				if (c is Behaviour)
					Msg(c, "OnDisable");
			}
			if (c is MonoBehaviour)
				((MonoBehaviour)c).StopAllCoroutines();
		}

		internal static void HierarchyChanged(GameObject g, bool was)
		{
			bool now = g.activeInHierarchy;
			if (was == now || !g.live)
				return;
			if (now)
				ActivateTree(g);
			else
				DeactivateTree(g);
		}

		static void ActivateTree(GameObject g)
		{
			foreach (Component c in g.comps.ToArray())
				if (g.activeInHierarchy)
					Activate(c);
			foreach (Transform ch in g.transform.children.ToArray())
				if (ch.go.act && g.activeInHierarchy)
					ActivateTree(ch.go);
		}

		static void DeactivateTree(GameObject g)
		{
			foreach (Component c in g.comps.ToArray())
				Deactivate(c);
			foreach (Transform ch in g.transform.children.ToArray())
				if (ch.go.act)
					DeactivateTree(ch.go);
		}

		/// <summary>Ends the pending state of components made while loading or cloning, then activates them in creation order.</summary>
		internal static void Finish(List<Component> list)
		{
			foreach (Component c in list)
				c.pending = false;
			foreach (Component c in list)
				if (!c.destroyed && c.go.activeInHierarchy)
					Activate(c);
		}

		static void Hierarchy(GameObject g, List<GameObject> into)
		{
			into.Add(g);
			foreach (Transform ch in g.transform.children)
				Hierarchy(ch.go, into);
		}

		static void Forget(Component c)
		{
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb != null)
				mb.StopAllCoroutines();
		}

		internal static void DestroyNow(Object o)
		{
			if (o == null)
				return;
			GameObject g = o as GameObject;
			Component comp = o as Component;
			if (g != null)
			{
				List<GameObject> all = new List<GameObject>();
				Hierarchy(g, all);
				foreach (GameObject x in all)
					foreach (Component c in x.comps.ToArray())
						if (c.isOn)
						{
							c.isOn = false;
							if (c is Behaviour)
								Msg(c, "OnDisable");
						}
				foreach (GameObject x in all)
					foreach (Component c in x.comps.ToArray())
					{
						Forget(c);
						if (c.awoken && !c.destroyed)
							Msg(c, "OnDestroy");
					}
				Transform p = g.transform.parentT;
				if (p != null)
					p.children.Remove(g.transform);
				foreach (GameObject x in all)
				{
					foreach (Component c in x.comps)
						c.destroyed = true;
					x.destroyed = true;
				}
			}
			else if (comp is Transform)
				Host.Print("Error: Destroying the transform component is not permitted. Destroy the GameObject instead.");
			else if (comp != null)
			{
				if (comp.isOn)
				{
					comp.isOn = false;
					if (comp is Behaviour)
						Msg(comp, "OnDisable");
				}
				Forget(comp);
				if (comp.awoken)
					Msg(comp, "OnDestroy");
				comp.go.comps.Remove(comp);
				comp.destroyed = true;
			}
			else
				o.destroyed = true;
		}
	}

	/// <summary>Instantiate: clones a hierarchy and points references inside it at the clones.</summary>
	internal static class Cloner
	{
		static readonly object Skip = new object();

		internal static Object Clone(Object original, bool posed, Vector3 pos, Quaternion rot)
		{
			if (original == null)
				throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject src = original as GameObject ?? (original is Component ? ((Component)original).go : null);
			if (src == null)
				return original.CloneAsset();
			Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			List<Component> originals = new List<Component>();
			List<Component> saved = Host.pending, made = new List<Component>();
			if (Host.prefabDepth == 0)
				Host.pending = made;
			GameObject root;
			try
			{
				root = CloneTree(src, null, map, originals);
				root.name = src.name + "(Clone)";
				Transform t = root.transform;
				t.lp = posed ? pos : src.transform.position;
				t.lr = posed ? rot : src.transform.rotation;
				foreach (Component oc in originals)
					CopyFields(oc, (Component)map[oc], map);
			}
			finally
			{
				Host.pending = saved;
			}
			if (saved != null)
				saved.AddRange(made);
			else if (Host.prefabDepth == 0)
				Life.Finish(made);
			return original is GameObject ? root : (Object)map[original];
		}

		static GameObject CloneTree(GameObject s, Transform parent, Dictionary<object, object> map, List<Component> originals)
		{
			GameObject g = new GameObject(s.name);
			g.tag = s.tag;
			g.act = s.act;
			map[s] = g;
			map[s.transform] = g.transform;
			Transform st = s.transform, t = g.transform;
			t.lp = st.lp;
			t.lr = st.lr;
			t.ls = st.ls;
			if (parent != null)
			{
				t.parentT = parent;
				parent.children.Add(t);
			}
			foreach (Component c in s.comps.ToArray())
				if (!(c is Transform))
				{
					Component n = (Component)Activator.CreateInstance(c.GetType(), true);
					map[c] = n;
					originals.Add(c);
					g.Attach(n);
				}
			foreach (Transform ch in st.children.ToArray())
				CloneTree(ch.go, t, map, originals);
			return g;
		}

		static void CopyFields(Component o, Component n, Dictionary<object, object> map)
		{
			if (o is Behaviour)
				((Behaviour)n).en = ((Behaviour)o).en;
			for (Type t = o.GetType(); t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
				CopyDeclared(t, o, n, map);
		}

		static void CopyDeclared(Type t, object o, object n, Dictionary<object, object> map)
		{
			foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
			{
				if (f.IsDefined(typeof(NonSerializedAttribute), false))
					continue;
				object v = Dup(f.GetValue(o), map);
				if (v != Skip)
					f.SetValue(n, v);
			}
		}

		/// <summary>The value for the clone: Unity objects remapped, arrays/lists/serializable objects deep-copied; Skip keeps the clone's own value (dictionaries and other non-serialized containers, delegates).</summary>
		static object Dup(object v, Dictionary<object, object> map)
		{
			if (v == null || v is string)
				return v;
			Type t = v.GetType();
			if (t.IsValueType)
			{
				if (t.IsPrimitive || t.IsEnum || t.Namespace == "UnityEngine" || t.Namespace != null && t.Namespace.StartsWith("System"))
					return v;
				for (Type b = t; b != null && b != typeof(ValueType); b = b.BaseType)
					CopyDeclared(b, v, v, map);
				return v;
			}
			object done;
			if (map.TryGetValue(v, out done))
				return done;
			if (v is Object)
				return v;
			Array a = v as Array;
			if (a != null)
			{
				// A multidimensional array is only shallow-copied here, while Unity does not
				// serialize such arrays, so a Unity clone keeps the value its own constructor
				// gave.
				if (a.Rank != 1)
					return a.Clone();
				Array na = Array.CreateInstance(t.GetElementType(), a.Length);
				map[v] = na;
				for (int i = 0; i < a.Length; i++)
				{
					object e = Dup(a.GetValue(i), map);
					na.SetValue(e == Skip ? null : e, i);
				}
				return na;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				IList nl = (IList)Activator.CreateInstance(t);
				map[v] = nl;
				foreach (object e in (IList)v)
				{
					object d = Dup(e, map);
					nl.Add(d == Skip ? null : d);
				}
				return nl;
			}
			if (v is Delegate || t.Namespace != null && t.Namespace.StartsWith("System"))
				return Skip;
			// A class without the Serializable attribute is shared by reference between original
			// and clone here, while Unity does not serialize such fields, so a Unity clone keeps
			// the value its own constructor gave.
			if (!t.IsDefined(typeof(SerializableAttribute), false))
				return v;
			object no = t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null ? Activator.CreateInstance(t, true) : RuntimeHelpers.GetUninitializedObject(t);
			map[v] = no;
			for (Type b = t; b != null && b != typeof(object); b = b.BaseType)
				CopyDeclared(b, v, no, map);
			return no;
		}
	}
}
