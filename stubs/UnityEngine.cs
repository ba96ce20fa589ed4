// Stand-in for the Unity 4.x engine (UnityEngine): object model, frame loop, messages, coroutines, math, input,
// PlayerPrefs, Resources, WWW. EngineHost is the host side (scenes, frames, input) used by tests/ and example/.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
	/// <summary>
	/// Imitates the engine in one process: GameObject and component constructors enter Engine's
	/// static lists, and Engine delivers every message by reflection, taking the first method of
	/// that name with at most one parameter declared on the script's own classes and starting a
	/// coroutine when it returns an enumerator. Scripts get Awake and OnEnable when added,
	/// activated or instantiated, unless scene building or copying holds them back through
	/// Engine.suspend until all are in place. EngineHost.Step runs one frame: Start, triggers,
	/// Update, coroutines, due Invokes, LateUpdate, OnGUI, end-of-frame coroutines, queued
	/// destroys, then the clearing of one-frame input.
	/// </summary>
	public class Object
	{
		internal bool destroyed;
		string objName = "";
		public virtual string name { get => objName; set => objName = value; }
		public static bool operator ==(Object a, Object b)
		{
			bool an = a is null || a.destroyed, bn = b is null || b.destroyed;
			return an || bn ? an && bn : ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) => !(a == b);
		public static implicit operator bool(Object o) => !(o is null) && !o.destroyed;
		public override bool Equals(object o) => ReferenceEquals(this, o) || o == null && destroyed;
		public override int GetHashCode() => base.GetHashCode();
		public override string ToString() => name + " (" + GetType().FullName + ")";
		internal Object ShallowCopy() => (Object)MemberwiseClone();
		public static Object Instantiate(Object original) => Engine.Instantiate(original);
		public static void Destroy(Object obj) => Engine.Destroy(obj);
		public static void DestroyImmediate(Object obj) { if (obj) Engine.DestroyNow(obj); }
		// No scene is ever unloaded here, so every object stays.
		public static void DontDestroyOnLoad(Object target) { }
		public static Object FindObjectOfType(Type type) => Engine.comps.FirstOrDefault(c => type.IsInstanceOfType(c) && c.gameObject.activeInHierarchy);
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool active = true;
		public string tag = "Untagged";
		public int layer;
		public Transform transform { get; }
		public GameObject(string name)
		{
			this.name = name;
			Engine.objects.Add(this);
			transform = (Transform)Engine.Create(typeof(Transform), this);
		}
		public bool activeSelf => active;
		public bool activeInHierarchy => active && !destroyed && (transform.parent is null || transform.parent.gameObject.activeInHierarchy);
		public void SetActive(bool value)
		{
			if (active == value) return;
			bool was = activeInHierarchy;
			active = value;
			if (was != activeInHierarchy) Engine.ActiveChanged(this, !was);
		}
		public T GetComponent<T>() { foreach (var c in components) if (c is T t) return t; return default; }
		public T[] GetComponents<T>() => components.OfType<T>().ToArray();
		public T[] GetComponentsInChildren<T>(bool includeInactive = false)
		{
			var list = new List<T>();
			Collect(transform, includeInactive, list);
			return list.ToArray();
		}
		static void Collect<T>(Transform t, bool inactive, List<T> list)
		{
			if (!inactive && !t.gameObject.activeInHierarchy) return;
			list.AddRange(t.gameObject.components.OfType<T>());
			foreach (var c in t.children) Collect(c, inactive, list);
		}
		public Component AddComponent(Type componentType)
		{
			var c = Engine.Create(componentType, this);
			Engine.Wake(c);
			return c;
		}
		public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
		public void SendMessage(string methodName) => SendMessage(methodName, null);
		public void SendMessage(string methodName, object value)
		{
			bool any = false;
			if (activeInHierarchy)
				foreach (var mb in components.OfType<MonoBehaviour>().ToArray())
					any |= Engine.Send(mb, methodName, value);
			if (!any) Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}
		public static GameObject Find(string name)
		{
			var parts = name.Split('/');
			bool rooted = name.StartsWith("/");
			if (rooted) parts = parts.Skip(1).ToArray();
			foreach (var go in Engine.objects)
			{
				if (go.destroyed || go.name != parts[0] || !go.activeInHierarchy || rooted && go.transform.parent != null) continue;
				var t = go.transform;
				for (int i = 1; i < parts.Length && t != null; i++) t = t.Find(parts[i]);
				if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
			}
			return null;
		}
		/// <summary>
		/// A tag that no object carries gives an empty array in this stub, unlike Unity, which
		/// throws for a tag not defined in the project.
		/// </summary>
		public static GameObject[] FindGameObjectsWithTag(string tag) =>
			Engine.objects.Where(g => !g.destroyed && g.tag == tag && g.activeInHierarchy).ToArray();
	}

	public class Component : Object
	{
		[ThreadStatic] internal static GameObject pending;
		readonly GameObject go;
		protected Component() { go = pending; pending = null; }
		public GameObject gameObject => go;
		public Transform transform => go.transform;
		public string tag { get => go.tag; set => go.tag = value; }
		public override string name { get => go.name; set => go.name = value; }
		public Collider collider => go.GetComponent<Collider>();
		public T GetComponent<T>() => go.GetComponent<T>();
		public T[] GetComponents<T>() => go.GetComponents<T>();
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) => go.GetComponentsInChildren<T>(includeInactive);
	}

	public class Behaviour : Component
	{
		bool en = true;
		public bool enabled
		{
			get => en;
			set { if (en == value) return; en = value; if (this is MonoBehaviour mb) Engine.EnabledChanged(mb); }
		}
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awoken, started, enabledSent;
		public Coroutine StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, routine);
		public void Invoke(string methodName, float time) => Engine.invokes.Add((this, methodName, Time.time + time));
	}

	public class Transform : Component, IEnumerable
	{
		internal Transform parentT;
		internal readonly List<Transform> children = new List<Transform>();
		public Vector3 localPosition { get; set; }
		public Quaternion localRotation { get; set; } = Quaternion.identity;
		public Vector3 localScale { get; set; } = Vector3.one;
		public Transform parent
		{
			get => parentT;
			// The local position, rotation and scale are kept, so the world position moves with
			// the new parent; Unity's parent setter keeps the world position instead.
			set
			{
				if (ReferenceEquals(value, parentT)) return;
				bool was = gameObject.activeInHierarchy;
				parentT?.children.Remove(this);
				parentT = value;
				value?.children.Add(this);
				if (was != gameObject.activeInHierarchy) Engine.ActiveChanged(gameObject, !was);
			}
		}
		public Transform root => parentT == null ? this : parentT.root;
		public int childCount => children.Count;
		public int GetChildCount() => children.Count;
		public Transform GetChild(int index) => children[index];
		public Transform Find(string name)
		{
			Transform t = this;
			foreach (var part in name.Split('/'))
			{
				t = t.children.FirstOrDefault(c => c.name == part);
				if (t == null) return null;
			}
			return t;
		}
		public Transform FindChild(string name) => Find(name);
		public IEnumerator GetEnumerator() => children.ToArray().GetEnumerator();
		public Vector3 position
		{
			get => parentT == null ? localPosition : parentT.TransformPoint(localPosition);
			set => localPosition = parentT == null ? value : parentT.InverseTransformPoint(value);
		}
		public Quaternion rotation
		{
			get => parentT == null ? localRotation : parentT.rotation * localRotation;
			set => localRotation = parentT == null ? value : Quaternion.Inverse(parentT.rotation) * value;
		}
		public Vector3 localEulerAngles => localRotation.eulerAngles;
		public Vector3 lossyScale => parentT == null ? localScale : Vector3.Scale(parentT.lossyScale, localScale);
		public void Rotate(float xAngle, float yAngle, float zAngle) => localRotation = localRotation * Quaternion.Euler(xAngle, yAngle, zAngle);
		public Vector3 TransformPoint(Vector3 p)
		{
			var v = localRotation * Vector3.Scale(localScale, p) + localPosition;
			return parentT == null ? v : parentT.TransformPoint(v);
		}
		public Vector3 InverseTransformPoint(Vector3 p)
		{
			var v = Quaternion.Inverse(localRotation) * ((parentT == null ? p : parentT.InverseTransformPoint(p)) - localPosition);
			var s = localScale;
			return new Vector3(s.x == 0 ? 0 : v.x / s.x, s.y == 0 ? 0 : v.y / s.y, s.z == 0 ? 0 : v.z / s.z);
		}
		public Vector3 InverseTransformPoint(float x, float y, float z) => InverseTransformPoint(new Vector3(x, y, z));
	}

	public class YieldInstruction { }
	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal object wait;
		internal float until;
		internal int frame;
		internal bool done;
	}
	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}
	public sealed class WaitForEndOfFrame : YieldInstruction { }
	public class AsyncOperation : YieldInstruction { }

	[AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }

	static class Engine
	{
		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<Component> comps = new List<Component>();
		internal static readonly List<Coroutine> routines = new List<Coroutine>();
		internal static readonly List<(MonoBehaviour mb, string name, float due)> invokes = new List<(MonoBehaviour, string, float)>();
		internal static readonly List<Object> destroyQueue = new List<Object>();
		internal static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();
		internal static int suspend;
		static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
		static readonly Assembly own = typeof(Object).Assembly;

		internal static Component Create(Type type, GameObject go)
		{
			Component c;
			Component.pending = go;
			try { c = (Component)Activator.CreateInstance(type, true); }
			finally { Component.pending = null; }
			go.components.Add(c);
			comps.Add(c);
			return c;
		}

		static MethodInfo Method(Type type, string name)
		{
			if (methods.TryGetValue((type, name), out var m)) return m;
			for (var t = type; m == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
				m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.FirstOrDefault(x => x.Name == name && x.GetParameters().Length <= 1 && !x.IsGenericMethodDefinition);
			return methods[(type, name)] = m;
		}

		internal static bool Send(MonoBehaviour mb, string name, object arg = null)
		{
			var m = Method(mb.GetType(), name);
			if (m == null) return false;
			try
			{
				var r = m.Invoke(mb, m.GetParameters().Length == 0 ? null : new[] { arg });
				if (r is IEnumerator e) StartCoroutine(mb, e);
			}
			catch (TargetInvocationException ex) { Report(ex.InnerException); }
			catch (Exception ex) { Report(ex); }
			return true;
		}

		internal static void Report(Exception ex)
		{
			EngineHost.Exceptions.Add(ex);
			// The game's frames only, as Unity gives them: the runtime's call frames change after the first call.
			string stack = string.Join("\n", (ex.StackTrace ?? "").Split('\n').TakeWhile(l => !l.Contains(" System.") && !l.Contains("InvokeStub_")));
			Debug.Write(ex.GetType().Name + ": " + ex.Message, stack, LogType.Exception);
		}

		internal static void Wake(Component c)
		{
			if (suspend > 0 || !(c is MonoBehaviour mb) || mb.destroyed || !mb.gameObject.activeInHierarchy) return;
			if (!mb.awoken) { mb.awoken = true; Send(mb, "Awake"); }
			if (mb.enabled && !mb.enabledSent && !mb.destroyed && mb.gameObject.activeInHierarchy) { mb.enabledSent = true; Send(mb, "OnEnable"); }
		}

		static void Unwake(MonoBehaviour mb)
		{
			routines.RemoveAll(r => r.owner == (object)mb);
			if (mb.enabledSent) { mb.enabledSent = false; Send(mb, "OnDisable"); }
		}

		internal static void EnabledChanged(MonoBehaviour mb)
		{
			if (!mb.awoken || suspend > 0) return;
			if (mb.enabled) Wake(mb);
			else if (mb.enabledSent) { mb.enabledSent = false; Send(mb, "OnDisable"); }
		}

		internal static void ActiveChanged(GameObject go, bool nowActive)
		{
			foreach (var c in go.components.ToArray())
				if (nowActive) Wake(c);
				else if (c is MonoBehaviour mb) Unwake(mb);
			foreach (var t in go.transform.children.ToArray())
				if (t.gameObject.active) ActiveChanged(t.gameObject, nowActive);
		}

		internal static Coroutine StartCoroutine(MonoBehaviour mb, IEnumerator e)
		{
			if (!mb.gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the game object '" + mb.name + "' is inactive!");
				return null;
			}
			var co = new Coroutine { owner = mb, routine = e };
			routines.Add(co);
			Advance(co);
			return co;
		}

		static void Advance(Coroutine co)
		{
			bool more;
			try { more = co.routine.MoveNext(); }
			catch (Exception ex) { Report(ex); more = false; }
			if (!more) { co.done = true; routines.Remove(co); return; }
			object y = co.routine.Current;
			if (y is WaitForSeconds w) co.until = Time.time + w.seconds;
			else if (y is IEnumerator nested) y = StartCoroutine(co.owner, nested);
			co.wait = y;
			co.frame = Time.frameCount;
		}

		static void RunRoutines(bool endOfFrame)
		{
			foreach (var co in routines.ToArray())
			{
				if (co.done || !routines.Contains(co)) continue;
				if (co.owner.destroyed) { routines.Remove(co); continue; }
				bool ready = co.wait switch
				{
					WaitForEndOfFrame _ => endOfFrame,
					_ when endOfFrame || co.frame >= Time.frameCount => false,
					WaitForSeconds _ => Time.time >= co.until,
					WWW www => www.isDone,
					Coroutine child => child.done,
					_ => true
				};
				if (ready) Advance(co);
			}
		}

		static bool Runs(MonoBehaviour mb) => !mb.destroyed && mb.awoken && mb.enabled && mb.gameObject.activeInHierarchy;
		static MonoBehaviour[] Behaviours() => comps.OfType<MonoBehaviour>().ToArray();

		/// <summary>
		/// No FixedUpdate is sent and no physics runs here, unlike Unity; colliders act only
		/// through Triggers and Physics.Raycast.
		/// </summary>
		internal static void Frame(float dt)
		{
			Time.Advance(dt);
			if (WWW.pending > 0) Thread.Sleep(1);
			for (bool any = true; any;)
			{
				any = false;
				foreach (var mb in Behaviours())
					if (!mb.started && Runs(mb)) { mb.started = any = true; Send(mb, "Start"); }
			}
			Triggers();
			foreach (var mb in Behaviours()) if (mb.started && Runs(mb)) Send(mb, "Update");
			RunRoutines(false);
			foreach (var inv in invokes.Where(i => i.due <= Time.time).ToArray())
			{
				invokes.Remove(inv);
				if (!inv.mb.destroyed && !Send(inv.mb, inv.name)) Debug.LogError("Trying to Invoke method: " + inv.mb.GetType().Name + "." + inv.name + " couldn't be called.");
			}
			foreach (var mb in Behaviours()) if (mb.started && Runs(mb)) Send(mb, "LateUpdate");
			// OnGUI is sent once per frame here, whereas Unity may call it several times a frame
			// for layout and input events.
			foreach (var mb in Behaviours()) if (Runs(mb)) Send(mb, "OnGUI");
			RunRoutines(true);
			while (destroyQueue.Count > 0)
			{
				var o = destroyQueue[0];
				destroyQueue.RemoveAt(0);
				DestroyNow(o);
			}
			Input.EndFrame();
		}

		internal static void Destroy(Object o)
		{
			if (o && !destroyQueue.Contains(o)) destroyQueue.Add(o);
		}

		internal static void DestroyNow(Object o)
		{
			if (o is null || o.destroyed) return;
			if (o is GameObject go)
			{
				if (go.activeInHierarchy) ActiveChanged(go, false);
				go.transform.parentT?.children.Remove(go.transform);
				go.transform.parentT = null;
				DestroyTree(go);
			}
			else if (o is Component c)
			{
				if (c is Transform) { Debug.LogError("Can't destroy Transform component of '" + c.name + "'."); return; }
				if (c is MonoBehaviour mb)
				{
					Unwake(mb);
					if (mb.awoken) Send(mb, "OnDestroy");
				}
				c.destroyed = true;
				c.gameObject.components.Remove(c);
				comps.Remove(c);
			}
			else o.destroyed = true;
		}

		static void DestroyTree(GameObject go)
		{
			foreach (var mb in go.components.OfType<MonoBehaviour>().ToArray())
				if (mb.awoken) Send(mb, "OnDestroy");
			foreach (var t in go.transform.children.ToArray()) DestroyTree(t.gameObject);
			foreach (var c in go.components) { c.destroyed = true; comps.Remove(c); }
			routines.RemoveAll(r => r.owner.gameObject == (object)go);
			go.destroyed = true;
			objects.Remove(go);
		}

		internal static Object Instantiate(Object original)
		{
			if (!(original is GameObject) && !(original is Component)) return original.ShallowCopy();
			var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			var pairs = new List<(Component, Component)>();
			suspend++;
			try
			{
				var src = original is Component oc ? oc.gameObject : (GameObject)original;
				CopyTree(src, null, map, pairs);
				foreach (var (a, b) in pairs) CopyFields(a, b, map);
			}
			finally { suspend--; }
			foreach (var (_, b) in pairs) Wake(b);
			return (Object)map[original];
		}

		static GameObject CopyTree(GameObject g, Transform parent, Dictionary<object, object> map, List<(Component, Component)> pairs)
		{
			// Each copy keeps its source's name; Unity adds (Clone) to the name of the
			// instantiated root.
			var n = new GameObject(g.name) { tag = g.tag, layer = g.layer, active = g.active };
			var t = n.transform;
			t.localPosition = g.transform.localPosition;
			t.localRotation = g.transform.localRotation;
			t.localScale = g.transform.localScale;
			t.parentT = parent;
			parent?.children.Add(t);
			map[g] = n;
			map[g.transform] = t;
			foreach (var c in g.components)
				if (!(c is Transform))
				{
					var nc = Create(c.GetType(), n);
					map[c] = nc;
					pairs.Add((c, nc));
				}
			foreach (var child in g.transform.children) CopyTree(child.gameObject, t, map, pairs);
			return n;
		}

		internal static IEnumerable<FieldInfo> Serialized(Type type, bool all)
		{
			for (var t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Component) && t != typeof(Object); t = t.BaseType)
			{
				bool ownType = all && t.Assembly == own;
				foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (!typeof(Delegate).IsAssignableFrom(f.FieldType) &&
						(ownType || f.IsPublic && !f.IsNotSerialized))
						yield return f;
			}
		}

		static void CopyFields(Component a, Component b, Dictionary<object, object> map)
		{
			foreach (var f in Serialized(a.GetType(), true)) f.SetValue(b, Remap(f.GetValue(a), map));
		}

		static object Remap(object v, Dictionary<object, object> map)
		{
			if (v == null) return null;
			if (v is Object && map.TryGetValue(v, out var m)) return m;
			if (v is Array a && a.Rank == 1)
			{
				var na = (Array)a.Clone();
				if (!a.GetType().GetElementType().IsValueType)
					for (int i = 0; i < na.Length; i++) na.SetValue(Remap(a.GetValue(i), map), i);
				return na;
			}
			var type = v.GetType();
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
			{
				var nl = (IList)Activator.CreateInstance(type);
				foreach (var x in (IList)v) nl.Add(Remap(x, map));
				return nl;
			}
			return v;
		}

		/// <summary>
		/// Gives each null or destroyed public serialized reference field a new object named after
		/// the field: a GameObject, a component on a new GameObject, a created Object, or an empty
		/// array; Unity would leave such a field unassigned.
		/// </summary>
		internal static void FillPlaceholders(Component c)
		{
			foreach (var f in Serialized(c.GetType(), false))
			{
				var ft = f.FieldType;
				if (f.GetValue(c) is object cur && !(cur is Object uo && !uo)) continue;
				object v = null;
				if (ft == typeof(GameObject)) v = new GameObject(f.Name);
				else if (typeof(Component).IsAssignableFrom(ft) && !ft.IsAbstract)
					v = ft == typeof(Transform) ? new GameObject(f.Name).transform : new GameObject(f.Name).AddComponent(ft);
				else if (typeof(Object).IsAssignableFrom(ft) && !ft.IsAbstract && ft.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes) != null)
					v = Activator.CreateInstance(ft, true);
				else if (ft.IsArray && typeof(Object).IsAssignableFrom(ft.GetElementType())) v = Array.CreateInstance(ft.GetElementType(), 0);
				if (v is Object o) o.name = f.Name;
				if (v != null) f.SetValue(c, v);
			}
		}

		/// <summary>
		/// Any two enabled, active colliders under different roots whose world bounds overlap get
		/// OnTriggerEnter, then OnTriggerStay while they stay overlapped; Unity also needs a
		/// trigger collider and a Rigidbody, and sends OnTriggerExit, which never comes here.
		/// </summary>
		static void Triggers()
		{
			var cols = comps.OfType<Collider>().Where(c => c.enabled && c.gameObject.activeInHierarchy).ToArray();
			var now = new HashSet<(Collider, Collider)>();
			var sent = new HashSet<(MonoBehaviour, string, Collider)>();
			var bounds = cols.Select(c => c.bounds).ToArray();
			for (int i = 0; i < cols.Length; i++)
				for (int j = i + 1; j < cols.Length; j++)
				{
					if (cols[i].transform.root == cols[j].transform.root || !bounds[i].Intersects(bounds[j])) continue;
					now.Add((cols[i], cols[j]));
					string msg = touching.Contains((cols[i], cols[j])) ? "OnTriggerStay" : "OnTriggerEnter";
					Deliver(cols[i], cols[j], msg, sent);
					Deliver(cols[j], cols[i], msg, sent);
				}
			touching = now;
		}

		static void Deliver(Collider to, Collider other, string msg, HashSet<(MonoBehaviour, string, Collider)> sent)
		{
			if (!to.gameObject.activeInHierarchy || !other) return;
			for (var t = to.transform; t != null; t = t.parent)
				foreach (var mb in t.gameObject.components.OfType<MonoBehaviour>().ToArray())
					if (mb.awoken && !mb.destroyed && sent.Add((mb, msg, other))) Send(mb, msg, other);
		}

		internal static void Reset()
		{
			foreach (var c in comps) c.destroyed = true;
			foreach (var o in objects) o.destroyed = true;
			objects.Clear(); comps.Clear(); routines.Clear(); invokes.Clear(); destroyQueue.Clear();
			touching.Clear();
			suspend = 0;
		}
	}

	public struct Vector2
	{
		public float x, y;
		public Vector2(float x, float y) { this.x = x; this.y = y; }
		public static Vector2 zero => new Vector2(0, 0);
		public static Vector2 operator -(Vector2 a, Vector2 b) => new Vector2(a.x - b.x, a.y - b.y);
		public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);
		public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0);
	}

	public struct Vector3
	{
		public float x, y, z;
		public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
		public Vector3(float x, float y) : this(x, y, 0) { }
		public static Vector3 zero => new Vector3(0, 0, 0);
		public static Vector3 one => new Vector3(1, 1, 1);
		public static Vector3 forward => new Vector3(0, 0, 1);
		public float sqrMagnitude => x * x + y * y + z * z;
		public float magnitude => (float)Math.Sqrt(sqrMagnitude);
		public Vector3 normalized { get { float m = magnitude; return m > 1e-5f ? this / m : zero; } }
		public static float Distance(Vector3 a, Vector3 b) => (a - b).magnitude;
		public static Vector3 Scale(Vector3 a, Vector3 b) => new Vector3(a.x * b.x, a.y * b.y, a.z * b.z);
		public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
		public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
		public static Vector3 operator -(Vector3 a) => new Vector3(-a.x, -a.y, -a.z);
		public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
		public static Vector3 operator /(Vector3 a, float d) => new Vector3(a.x / d, a.y / d, a.z / d);
		public static bool operator ==(Vector3 a, Vector3 b) => (a - b).sqrMagnitude < 1e-10f;
		public static bool operator !=(Vector3 a, Vector3 b) => !(a == b);
		public override bool Equals(object o) => o is Vector3 v && x == v.x && y == v.y && z == v.z;
		public override int GetHashCode() => HashCode.Combine(x, y, z);
		public override string ToString() => $"({x:F1}, {y:F1}, {z:F1})";
	}

	public struct Vector4
	{
		public float x, y, z, w;
		public Vector4(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }
	}

	public struct Quaternion
	{
		public float x, y, z, w;
		public Quaternion(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }
		public static Quaternion identity => new Quaternion(0, 0, 0, 1);
		static Quaternion Axis(float deg, float ax, float ay, float az)
		{
			double h = deg * Math.PI / 360, s = Math.Sin(h);
			return new Quaternion((float)(ax * s), (float)(ay * s), (float)(az * s), (float)Math.Cos(h));
		}
		public static Quaternion Euler(float x, float y, float z) => Axis(y, 0, 1, 0) * Axis(x, 1, 0, 0) * Axis(z, 0, 0, 1);
		public static Quaternion Euler(Vector3 e) => Euler(e.x, e.y, e.z);
		public static Quaternion Inverse(Quaternion q)
		{
			float n = q.x * q.x + q.y * q.y + q.z * q.z + q.w * q.w;
			return n == 0 ? identity : new Quaternion(-q.x / n, -q.y / n, -q.z / n, q.w / n);
		}
		public Vector3 eulerAngles
		{
			get
			{
				double sx = 2 * (w * x - y * z);
				double ex = Math.Abs(sx) >= 1 ? Math.CopySign(Math.PI / 2, sx) : Math.Asin(sx);
				double ey = Math.Atan2(2 * (w * y + x * z), 1 - 2 * (x * x + y * y));
				double ez = Math.Atan2(2 * (w * z + x * y), 1 - 2 * (x * x + z * z));
				static float Deg(double r) { double d = r * 180 / Math.PI % 360; return (float)(d < 0 ? d + 360 : d); }
				return new Vector3(Deg(ex), Deg(ey), Deg(ez));
			}
		}
		public static Quaternion operator *(Quaternion a, Quaternion b) => new Quaternion(
			a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
			a.w * b.y - a.x * b.z + a.y * b.w + a.z * b.x,
			a.w * b.z + a.x * b.y - a.y * b.x + a.z * b.w,
			a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);
		public static Vector3 operator *(Quaternion q, Vector3 v)
		{
			var r = q * new Quaternion(v.x, v.y, v.z, 0) * new Quaternion(-q.x, -q.y, -q.z, q.w);
			return new Vector3(r.x, r.y, r.z);
		}
	}

	public struct Color
	{
		public float r, g, b, a;
		public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
		public static Color white => new Color(1, 1, 1, 1);
		public static Color yellow => new Color(1, 0.92156863f, 0.015686275f, 1);
	}

	public struct Rect
	{
		public float width, height;
		/// <summary>
		/// x and y are dropped, so only the size is kept, unlike Unity's Rect.
		/// </summary>
		public Rect(float x, float y, float width, float height) { this.width = width; this.height = height; }
	}

	public struct Bounds
	{
		public Vector3 center, extents;
		public Bounds(Vector3 center, Vector3 size) { this.center = center; extents = size * 0.5f; }
		public Vector3 size => extents * 2;
		public Vector3 min => center - extents;
		public Vector3 max => center + extents;
		public bool Contains(Vector3 p) => p.x >= min.x && p.x <= max.x && p.y >= min.y && p.y <= max.y && p.z >= min.z && p.z <= max.z;
		public bool Intersects(Bounds o) => min.x <= o.max.x && max.x >= o.min.x && min.y <= o.max.y && max.y >= o.min.y && min.z <= o.max.z && max.z >= o.min.z;
		public bool IntersectRay(Ray ray, out float distance)
		{
			double t0 = 0, t1 = double.MaxValue;
			float[] o = { ray.origin.x, ray.origin.y, ray.origin.z }, d = { ray.direction.x, ray.direction.y, ray.direction.z };
			float[] lo = { min.x, min.y, min.z }, hi = { max.x, max.y, max.z };
			distance = 0;
			for (int i = 0; i < 3; i++)
			{
				if (Math.Abs(d[i]) < 1e-9) { if (o[i] < lo[i] || o[i] > hi[i]) return false; continue; }
				double a = (lo[i] - o[i]) / d[i], b = (hi[i] - o[i]) / d[i];
				t0 = Math.Max(t0, Math.Min(a, b));
				t1 = Math.Min(t1, Math.Max(a, b));
				if (t0 > t1) return false;
			}
			distance = (float)t0;
			return true;
		}
	}

	public struct Ray
	{
		public Vector3 origin, direction;
		public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }
	}

	public struct RaycastHit
	{
		public Collider collider { get; internal set; }
	}

	public static class Mathf
	{
		public static float Abs(float f) => Math.Abs(f);
		public static float Max(float a, float b) => a > b ? a : b;
		public static int Max(int a, int b) => a > b ? a : b;
		public static float Clamp(float v, float min, float max) => v < min ? min : v > max ? max : v;
		public static int Clamp(int v, int min, int max) => v < min ? min : v > max ? max : v;
		public static float Cos(float f) => (float)Math.Cos(f);
		public static int RoundToInt(float f) => (int)Math.Round(f);
	}

	public static class Random
	{
		static System.Random rng = new System.Random();
		public static int seed { set => rng = new System.Random(value); }
		/// <summary>
		/// Never returns max, as NextDouble stays below 1, while Unity's float Range includes max.
		/// </summary>
		public static float Range(float min, float max) => min + (float)rng.NextDouble() * (max - min);
		public static int Range(int min, int max) => max <= min ? min : rng.Next(min, max);
	}

	public static class Time
	{
		public static float time { get; private set; }
		public static float deltaTime { get; private set; }
		public static float unscaledDeltaTime { get; private set; }
		public static float realtimeSinceStartup { get; private set; }
		public static int frameCount { get; private set; }
		public static float timeScale { get; set; } = 1;
		internal static void Advance(float dt)
		{
			frameCount++;
			unscaledDeltaTime = dt;
			deltaTime = dt * timeScale;
			time += deltaTime;
			// Real time advances only as frames are stepped, by the unscaled delta, not with the
			// wall clock as in Unity.
			realtimeSinceStartup += dt;
		}
		internal static void Reset() { time = deltaTime = unscaledDeltaTime = realtimeSinceStartup = 0; frameCount = 0; timeScale = 1; }
	}

	public enum LogType { Error = 0, Warning = 2, Log = 3, Exception = 4 }

	public static class Debug
	{
		internal static Application.LogCallback callback;
		internal static void Write(string message, string stackTrace, LogType type)
		{
			Console.WriteLine(type == LogType.Log ? message : type + ": " + message);
			callback?.Invoke(message, stackTrace, type);
		}
		public static void Log(object message) => Write(message?.ToString() ?? "Null", "", LogType.Log);
		public static void LogWarning(object message) => Write(message?.ToString() ?? "Null", "", LogType.Warning);
		public static void LogWarning(object message, Object context) => LogWarning(message);
		public static void LogError(object message) => Write(message?.ToString() ?? "Null", Environment.StackTrace, LogType.Error);
	}

	public class Collider : Component
	{
		public bool enabled = true;
		public virtual Bounds bounds => new Bounds(transform.position, Vector3.zero);
	}

	public class BoxCollider : Collider
	{
		public Vector3 center;
		public Vector3 size = Vector3.one;
		public override Bounds bounds
		{
			get
			{
				// Rotation is ignored: the box is scaled and moved but not turned, whereas Unity's
				// bounds enclose the rotated collider.
				var s = transform.lossyScale;
				var ws = Vector3.Scale(size, s);
				return new Bounds(transform.position + Vector3.Scale(center, s), new Vector3(Math.Abs(ws.x), Math.Abs(ws.y), Math.Abs(ws.z)));
			}
		}
	}

	public static class Physics
	{
		/// <summary>
		/// Tests each collider's world bounds, not its shape as Unity does, and keeps the collider
		/// with the nearest entry distance.
		/// </summary>
		public static bool Raycast(Ray ray, out RaycastHit hitInfo)
		{
			hitInfo = default;
			float best = float.MaxValue;
			foreach (var c in Engine.comps.OfType<Collider>())
				if (c.enabled && c.gameObject.activeInHierarchy && c.bounds.IntersectRay(ray, out float d) && d < best)
				{
					best = d;
					hitInfo = new RaycastHit { collider = c };
				}
			return hitInfo.collider != null;
		}
	}

	public class Camera : Behaviour
	{
		float? size;
		/// <summary>
		/// Unset, the size is half the screen height, which gives one world unit per pixel; Unity's
		/// default size does not depend on the screen.
		/// </summary>
		public float orthographicSize { get => size ?? Screen.height / 2f; set => size = value; }
		public float pixelWidth => Screen.width;
		public float pixelHeight => Screen.height;
		float Unit => orthographicSize * 2 / pixelHeight;
		/// <summary>
		/// Maps as an unrotated orthographic view centred on the camera: with size 320 on a
		/// 640-pixel-high screen, Unit is 1, so pixel (480, 320) on a 960-wide screen lands on the
		/// camera's x and y; Unity follows the camera's projection and rotation.
		/// </summary>
		public Vector3 ScreenToWorldPoint(Vector3 p)
		{
			var c = transform.position;
			return new Vector3(c.x + (p.x - pixelWidth / 2f) * Unit, c.y + (p.y - pixelHeight / 2f) * Unit, c.z + p.z);
		}
		public Vector3 WorldToScreenPoint(Vector3 p)
		{
			var c = transform.position;
			return new Vector3((p.x - c.x) / Unit + pixelWidth / 2f, (p.y - c.y) / Unit + pixelHeight / 2f, p.z - c.z);
		}
		public Ray ScreenPointToRay(Vector3 p) => new Ray(ScreenToWorldPoint(new Vector3(p.x, p.y, 0)), Vector3.forward);
		public static Camera main
		{
			get
			{
				var cams = Engine.comps.OfType<Camera>().ToArray();
				// With no enabled, active camera tagged MainCamera this falls back to the first
				// camera of any tag, even a disabled one; Unity gives null then.
				return cams.FirstOrDefault(c => c.enabled && c.gameObject.activeInHierarchy && c.tag == "MainCamera") ?? cams.FirstOrDefault();
			}
		}
		public static Camera mainCamera => main;
	}

	public enum KeyCode { Escape = 27, Q = 113, Menu = 319 }

	public static class Input
	{
		static readonly HashSet<string> buttonsDown = new HashSet<string>();
		static readonly HashSet<KeyCode> keysUp = new HashSet<KeyCode>();
		static readonly HashSet<int> held = new HashSet<int>(), down = new HashSet<int>();
		public static bool GetButtonDown(string buttonName) => buttonsDown.Contains(buttonName);
		public static bool GetKeyUp(KeyCode key) => keysUp.Contains(key);
		public static bool GetMouseButton(int button) => held.Contains(button) || down.Contains(button);
		public static bool GetMouseButtonDown(int button) => down.Contains(button);
		public static void ResetInputAxes() => EndFrame();
		internal static void EndFrame() { buttonsDown.Clear(); keysUp.Clear(); down.Clear(); }
		internal static void Clear() { EndFrame(); held.Clear(); }
		internal static void PressButton(string name) => buttonsDown.Add(name);
		internal static void ReleaseKey(KeyCode key) => keysUp.Add(key);
		internal static void SetMouse(int button, bool isHeld)
		{
			if (isHeld && held.Add(button)) down.Add(button);
			if (!isHeld) held.Remove(button);
		}
	}

	public static class Screen
	{
		public static int width => EngineHost.ScreenWidth;
		public static int height => EngineHost.ScreenHeight;
	}

	public enum RuntimePlatform { WindowsPlayer = 2, WindowsWebPlayer = 5, WindowsEditor = 7, Android = 11 }
	public enum NetworkReachability { NotReachable, ReachableViaLocalAreaNetwork }
	public enum SystemLanguage { English = 10 }
	public enum DeviceType { Desktop }
	public enum TextureFormat { RGB24 = 3 }
	public enum TouchScreenKeyboardType { Default }

	public static class Application
	{
		public delegate void LogCallback(string condition, string stackTrace, LogType type);
		public static void RegisterLogCallback(LogCallback handler) => Debug.callback = handler;
		/// <summary>
		/// No scene is loaded: the name is only recorded for the host and loadedLevelName keeps its
		/// value, while Unity replaces the scene.
		/// </summary>
		public static void LoadLevel(string name) { EngineHost.RequestedLevels.Add(name); Debug.Log("LoadLevel: " + name); }
		public static AsyncOperation LoadLevelAsync(string name) { LoadLevel(name); return new AsyncOperation(); }
		public static string loadedLevelName { get; internal set; } = "";
		/// <summary>
		/// Only recorded and logged; no browser opens, unlike Unity.
		/// </summary>
		public static void OpenURL(string url) { EngineHost.OpenedUrls.Add(url); Debug.Log("OpenURL: " + url); }
		/// <summary>
		/// Only sets QuitRequested; the program keeps running, unlike a Unity player.
		/// </summary>
		public static void Quit() { EngineHost.QuitRequested = true; Debug.Log("Application.Quit"); }
		/// <summary>
		/// Fixed at Android whatever the host system, unlike Unity, which reports the platform it
		/// runs on.
		/// </summary>
		public static RuntimePlatform platform => RuntimePlatform.Android;
		public static bool isEditor => false;
		public static string persistentDataPath => Directory.CreateDirectory(EngineHost.PersistentDataPath).FullName;
		public static NetworkReachability internetReachability => EngineHost.InternetReachability;
		/// <summary>
		/// Fixed at 60 and read-only, unlike Unity, where scripts set it; frame timing here comes
		/// only from the host's steps.
		/// </summary>
		public static int targetFrameRate { get; } = 60;
		public static string unityVersion => "4.6.9f1";
		public static SystemLanguage systemLanguage => SystemLanguage.English;
	}

	public static class SystemInfo
	{
		public static string operatingSystem => System.Runtime.InteropServices.RuntimeInformation.OSDescription;
		public static int systemMemorySize => (int)(GC.GetGCMemoryInfo().TotalAvailableMemoryBytes >> 20);
		public static string deviceModel => "stand-in";
		public static DeviceType deviceType => DeviceType.Desktop;
		public static string deviceUniqueIdentifier =>
			Convert.ToHexString(System.Security.Cryptography.SHA1.HashData(Encoding.UTF8.GetBytes(Environment.MachineName))).ToLowerInvariant();
	}

	/// <summary>
	/// Values live in memory; Save writes them only when the host has set PrefsPath, as JSON
	/// tagging each value int, float or string so Load restores its type, instead of Unity's
	/// platform preference storage.
	/// </summary>
	public static class PlayerPrefs
	{
		static readonly Dictionary<string, object> values = new Dictionary<string, object>();
		public static void SetInt(string key, int value) => values[key] = value;
		public static void SetFloat(string key, float value) => values[key] = value;
		public static void SetString(string key, string value) => values[key] = value ?? "";
		public static int GetInt(string key, int defaultValue = 0) => values.TryGetValue(key, out var v) && v is int i ? i : defaultValue;
		public static float GetFloat(string key, float defaultValue = 0f) => values.TryGetValue(key, out var v) && v is float f ? f : defaultValue;
		public static string GetString(string key, string defaultValue = "") => values.TryGetValue(key, out var v) && v is string s ? s : defaultValue;
		public static bool HasKey(string key) => values.ContainsKey(key);
		public static void DeleteAll() => values.Clear();
		public static void Save()
		{
			if (EngineHost.PrefsPath == null) return;
			var o = new Newtonsoft.Json.Linq.JObject();
			foreach (var kv in values)
				o[kv.Key] = new Newtonsoft.Json.Linq.JObject { [kv.Value is int ? "int" : kv.Value is float ? "float" : "string"] = Newtonsoft.Json.Linq.JToken.FromObject(kv.Value) };
			Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(EngineHost.PrefsPath)));
			File.WriteAllText(EngineHost.PrefsPath, o.ToString());
		}
		internal static void Load(string path)
		{
			if (path == null || !File.Exists(path)) return;
			values.Clear();
			foreach (var kv in Newtonsoft.Json.Linq.JObject.Parse(File.ReadAllText(path)))
			{
				var p = ((Newtonsoft.Json.Linq.JObject)kv.Value).Properties().First();
				values[kv.Key] = p.Name == "int" ? (int)p.Value : p.Name == "float" ? (float)p.Value : (object)(string)p.Value;
			}
		}
	}

	public class TextAsset : Object
	{
		public byte[] bytes { get; }
		public string text => new StreamReader(new MemoryStream(bytes), Encoding.UTF8).ReadToEnd();
		internal TextAsset(byte[] bytes) { this.bytes = bytes; }
	}

	public static class Resources
	{
		/// <summary>
		/// Any file named like the path plus an extension becomes a TextAsset, unlike Unity, which
		/// returns the asset's own type; with b.txt and b.bytes.txt in the folder, Load("b") takes
		/// b.txt, the shortest full path.
		/// </summary>
		public static Object Load(string path)
		{
			var full = Path.Combine(EngineHost.ResourcesPath, path);
			var dir = Path.GetDirectoryName(full);
			var file = Directory.Exists(dir) ? Directory.GetFiles(dir, Path.GetFileName(full) + ".*").OrderBy(f => f.Length).FirstOrDefault() : null;
			return file == null ? null : new TextAsset(File.ReadAllBytes(file)) { name = Path.GetFileName(full) };
		}
		public static AsyncOperation UnloadUnusedAssets() => new AsyncOperation();
	}

	public class Font : Object { }

	public class AudioSource : Behaviour
	{
		public float volume = 1;
		public bool ignoreListenerVolume;
		public bool isPlaying { get; private set; }
		/// <summary>
		/// Only the isPlaying flag changes: no sound plays and it never stops by itself, unlike
		/// Unity.
		/// </summary>
		public void Play() => isPlaying = true;
		public void Stop() => isPlaying = false;
	}

	public class AudioListener : Behaviour
	{
		public static float volume { get; set; } = 1;
	}

	public class Texture : Object
	{
		public int width { get; protected set; }
		public int height { get; protected set; }
	}

	public class Texture2D : Texture
	{
		readonly TextureFormat format;
		readonly byte[] pixels;
		int Channels => format == TextureFormat.RGB24 ? 3 : 4;
		public Texture2D(int width, int height, TextureFormat format, bool mipmap)
		{
			this.width = width; this.height = height; this.format = format;
			pixels = new byte[width * height * Channels];
		}
		/// <summary>
		/// Nothing is read from the screen: the covered pixels turn black, opaque when there is an
		/// alpha channel, unlike Unity, which copies from the active render target.
		/// </summary>
		public void ReadPixels(Rect source, int destX, int destY)
		{
			for (int y = Math.Max(destY, 0); y < Math.Min(destY + (int)source.height, height); y++)
				for (int x = Math.Max(destX, 0); x < Math.Min(destX + (int)source.width, width); x++)
					for (int c = 0; c < Channels; c++) pixels[(y * width + x) * Channels + c] = (byte)(c == 3 ? 255 : 0);
		}
		public void Apply() { }
		public byte[] EncodeToPNG()
		{
			int n = Channels, stride = width * n;
			var raw = new MemoryStream();
			for (int y = height - 1; y >= 0; y--) { raw.WriteByte(0); raw.Write(pixels, y * stride, stride); }
			var z = new MemoryStream();
			using (var zs = new System.IO.Compression.ZLibStream(z, System.IO.Compression.CompressionLevel.Optimal, true)) raw.WriteTo(zs);
			var png = new MemoryStream();
			png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
			var hdr = new byte[13];
			System.Buffers.Binary.BinaryPrimitives.WriteInt32BigEndian(hdr, width);
			System.Buffers.Binary.BinaryPrimitives.WriteInt32BigEndian(hdr.AsSpan(4), height);
			hdr[8] = 8; hdr[9] = (byte)(n == 3 ? 2 : 6);
			Chunk(png, "IHDR", hdr);
			Chunk(png, "IDAT", z.ToArray());
			Chunk(png, "IEND", new byte[0]);
			return png.ToArray();
		}
		static void Chunk(Stream s, string type, byte[] data)
		{
			var body = Encoding.ASCII.GetBytes(type).Concat(data).ToArray();
			var b = new byte[4];
			System.Buffers.Binary.BinaryPrimitives.WriteInt32BigEndian(b, data.Length);
			s.Write(b);
			s.Write(body);
			uint crc = 0xFFFFFFFF;
			foreach (var x in body)
			{
				crc ^= x;
				for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1;
			}
			System.Buffers.Binary.BinaryPrimitives.WriteUInt32BigEndian(b, ~crc);
			s.Write(b);
		}
	}

	public static class GUI
	{
		public static Color color { get; set; } = Color.white;
		/// <summary>
		/// Draws nothing here, unlike Unity's GUI.
		/// </summary>
		public static void DrawTexture(Rect position, Texture image) { }
	}

	public class TouchScreenKeyboard
	{
		internal static TouchScreenKeyboard open;
		public string text { get; set; }
		public bool done { get; internal set; }
		/// <summary>
		/// No keyboard appears; the keyboard is kept in open until EngineHost.TypeOnKeyboard sets
		/// its text and marks it done.
		/// </summary>
		public static TouchScreenKeyboard Open(string text, TouchScreenKeyboardType keyboardType, bool autocorrection) => open = new TouchScreenKeyboard { text = text };
	}

	/// <summary>
	/// No Java code runs: construction and calls are only logged, and GetStatic returns the type's
	/// default, unlike Unity's bridge to Java.
	/// </summary>
	public class AndroidJavaObject : IDisposable
	{
		protected readonly string className;
		public AndroidJavaObject(string className, params object[] args) : this(className) { Debug.Log("AndroidJavaObject " + className + " (" + args.Length + " args)"); }
		protected AndroidJavaObject(string className) { this.className = className; }
		public void Call(string methodName, params object[] args) => Debug.Log("AndroidJavaObject " + className + "." + methodName);
		public T GetStatic<T>(string fieldName) { Debug.Log("AndroidJavaObject " + className + "." + fieldName); return default; }
		public void Dispose() { }
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className) { Debug.Log("AndroidJavaClass " + className); }
	}

	public sealed class WWWForm
	{
		internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
		public void AddField(string fieldName, string value) => fields.Add(new KeyValuePair<string, string>(fieldName, value));
		public void AddField(string fieldName, int i) => AddField(fieldName, i.ToString());
	}

	public sealed class WWW : IDisposable
	{
		static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };
		internal static int pending;
		readonly Task task;
		readonly int frame = Time.frameCount;
		byte[] data;
		string err;
		public WWW(string url) : this(url, (WWWForm)null) { }
		public WWW(string url, WWWForm form)
		{
			Interlocked.Increment(ref pending);
			var content = form == null ? null : new FormUrlEncodedContent(form.fields);
			task = Task.Run(async () =>
			{
				try
				{
					using var resp = content == null ? await client.GetAsync(url) : await client.PostAsync(url, content);
					data = await resp.Content.ReadAsByteArrayAsync();
					if (!resp.IsSuccessStatusCode) err = (int)resp.StatusCode + " " + resp.ReasonPhrase;
				}
				catch (Exception ex) { err = ex.Message; }
				finally { Interlocked.Decrement(ref pending); }
			});
		}
		// As in Unity, a reply is seen on a later frame, never in the frame that sent the request.
		public bool isDone => task.IsCompleted && Time.frameCount != frame;
		public string error => isDone ? err : null;
		public byte[] bytes => isDone ? data ?? new byte[0] : new byte[0];
		public string text => Encoding.UTF8.GetString(bytes);
		public void Dispose() { }
	}

	public static class EngineHost
	{
		public static readonly List<string> RequestedLevels = new List<string>();
		public static readonly List<string> OpenedUrls = new List<string>();
		public static readonly List<Exception> Exceptions = new List<Exception>();
		public static bool QuitRequested;
		public static int ScreenWidth = 960, ScreenHeight = 640;
		public static string ResourcesPath = Path.Combine(AppContext.BaseDirectory, "Resources");
		public static string PersistentDataPath = Path.Combine(Path.GetTempPath(), "unity-standin", "persistent");
		public static NetworkReachability InternetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
		static string prefsPath;
		public static string PrefsPath { get => prefsPath; set { prefsPath = value; PlayerPrefs.Load(value); } }

		public static void Reset()
		{
			Engine.Reset();
			Time.Reset();
			Input.Clear();
			RequestedLevels.Clear(); OpenedUrls.Clear(); Exceptions.Clear();
			TouchScreenKeyboard.open = null;
			QuitRequested = false;
			Debug.callback = null;
			Application.loadedLevelName = "";
			// A new run: the plug-ins' static events (billing, sign-in, touches) have no listeners left.
			foreach (var t in typeof(EngineHost).Assembly.GetTypes())
				foreach (var e in t.GetEvents(BindingFlags.Static | BindingFlags.Public))
					t.GetField(e.Name, BindingFlags.Static | BindingFlags.NonPublic)?.SetValue(null, null);
		}

		public static void LoadScene(string name, Action build, bool fillPlaceholders = true)
		{
			Application.loadedLevelName = name;
			var before = new HashSet<Component>(Engine.comps);
			Engine.suspend++;
			try
			{
				build();
				if (fillPlaceholders)
					foreach (var c in Engine.comps.Where(c => !before.Contains(c) && c is MonoBehaviour && c.GetType().Assembly != typeof(Object).Assembly).ToArray())
						Engine.FillPlaceholders(c);
			}
			finally { Engine.suspend--; }
			foreach (var c in Engine.comps.Where(c => !before.Contains(c)).ToArray()) Engine.Wake(c);
		}

		public static void FillPlaceholders(Component c) => Engine.FillPlaceholders(c);
		public static void Step(float dt = 1 / 30f) => Engine.Frame(dt);
		public static void Step(int frames, float dt = 1 / 30f) { for (int i = 0; i < frames; i++) Engine.Frame(dt); }
		public static void RunFor(float seconds, float dt = 1 / 30f) => Step((int)Math.Ceiling(seconds / dt - 1e-4), dt);
		public static bool RunUntil(Func<bool> condition, int maxFrames = 10000)
		{
			for (int i = 0; i < maxFrames; i++)
			{
				if (condition()) return true;
				Engine.Frame(1 / 30f);
			}
			return condition();
		}
		// The player types into the open on-screen keyboard and finishes it.
		public static void TypeOnKeyboard(string text)
		{
			TouchScreenKeyboard keyboard = TouchScreenKeyboard.open ?? throw new InvalidOperationException("no keyboard is open");
			TouchScreenKeyboard.open = null;
			keyboard.text = text;
			keyboard.done = true;
		}
		public static void PressButton(string name) => Input.PressButton(name);
		public static void ReleaseKey(KeyCode key) => Input.ReleaseKey(key);
		public static void SetMouseButton(int button, bool held) => Input.SetMouse(button, held);
		public static void ApplicationPause(bool paused) => Broadcast("OnApplicationPause", paused);
		public static void ApplicationQuit() { Broadcast("OnApplicationQuit", null); PlayerPrefs.Save(); }
		static void Broadcast(string message, object arg)
		{
			foreach (var mb in Engine.comps.OfType<MonoBehaviour>().ToArray())
				if (mb.awoken && !mb.destroyed) Engine.Send(mb, message, arg);
		}
	}
}
