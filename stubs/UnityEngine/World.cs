// Stand-in for the Unity player's host loop (not Unity API): the live objects, the frame loop with its messages,
// coroutines, destroys and scene loads, and the host's side (namespace StandIn) that runs frames, sends input,
// registers scenes and reads what the game drew and logged.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Object = UnityEngine.Object;

namespace UnityEngine
{
	public class YieldInstruction { }
	public sealed class WaitForSeconds : YieldInstruction { internal readonly float seconds; public WaitForSeconds(float seconds) { this.seconds = seconds; } }
	public sealed class WaitForEndOfFrame : YieldInstruction { }
	public sealed class WaitForFixedUpdate : YieldInstruction { }
	public abstract class CustomYieldInstruction : IEnumerator
	{
		public abstract bool keepWaiting { get; }
		public object Current { get { return null; } }
		public bool MoveNext() { return keepWaiting; }
		public void Reset() { }
	}
	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal IEnumerator routine;
		internal object wait;
		internal float waitUntil;
		internal bool done;
	}
}

namespace StandIn
{
	public static class World
	{
		internal static readonly List<GameObject> objects = new List<GameObject>();
		static readonly List<Coroutine> coroutines = new List<Coroutine>();
		static readonly List<(Object obj, float time)> pendingDestroys = new List<(Object, float)>();
		static readonly HashSet<Behaviour> awoken = new HashSet<Behaviour>(), started = new HashSet<Behaviour>();
		static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		static readonly List<string> sceneOrder = new List<string>();
		static List<Behaviour> building;
		static string pendingScene;
		internal static AsyncOperation pendingSceneOperation;
		internal static List<string> screenNow = new List<string>();
		internal static readonly HashSet<string> clicks = new HashSet<string>();
		internal static string typed;

		/// What the game drew in the last frame, one line a draw call.
		public static List<string> Screen { get; private set; } = new List<string>();
		/// Every line the game logged through Debug, as "Log: ...", "Warning: ...", "Error: ...".
		public static readonly List<string> Log = new List<string>();
		public static bool QuitCalled { get; internal set; }
		/// The platform that Application.platform answers (LinuxPlayer unless the host sets another).
		public static RuntimePlatform Platform = RuntimePlatform.LinuxPlayer;
		public static string LoadedScene { get; internal set; } = "";
		/// When set, Debug lines are also written to the console.
		public static bool Echo;

		/// Destroys every object and clears time, input, screen, log, scenes and (unless kept) the player prefs.
		public static void Reset(bool keepPlayerPrefs = false)
		{
			foreach (GameObject g in objects.ToArray()) DestroyNow(g);
			objects.Clear(); coroutines.Clear(); pendingDestroys.Clear(); awoken.Clear(); started.Clear();
			scenes.Clear(); sceneOrder.Clear(); pendingScene = null; pendingSceneOperation = null;
			Screen = new List<string>(); screenNow = new List<string>(); Log.Clear(); clicks.Clear(); typed = null;
			QuitCalled = false; LoadedScene = ""; Platform = RuntimePlatform.LinuxPlayer; building = null;
			Time.Reset(); Input.Reset(); Application.Reset(); GUI.Reset(); Caching.CleanCache();
			NetworkView.sent.Clear(); Physics.ignored.Clear(); touching.Clear(); overlapping.Clear();
			global::PWCharge.succeedNext = false; // the billing stand-in's flag ends with the world, as the game's statics do
			if (!keepPlayerPrefs) PlayerPrefs.DeleteAll();
			ResetGameStatics();
		}

		static Dictionary<FieldInfo, object> initialStatics;

		/// As a new player process would, gives the static fields of the game's code (the assemblies built on the
		/// engine, tests aside) their initial values again: the values they had at the first reset, copied afresh.
		static void ResetGameStatics()
		{
			if (initialStatics == null)
			{
				initialStatics = new Dictionary<FieldInfo, object>();
				string engine = typeof(World).Assembly.GetName().Name;
				foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
				{
					if (a.IsDynamic || a.GetName().Name.EndsWith("Tests") || !a.GetReferencedAssemblies().Any(r => r.Name == engine)) continue;
					foreach (System.Type t in a.GetTypes())
						if (!t.IsGenericTypeDefinition)
							foreach (FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
								if (!f.IsInitOnly && !f.IsLiteral) initialStatics[f] = Fresh(f.GetValue(null));
				}
			}
			foreach (var pair in initialStatics) pair.Key.SetValue(null, Fresh(pair.Value));
		}

		static object Fresh(object value)
		{
			if (value == null || value is string || value is Delegate || value is Object || value.GetType().IsValueType) return value;
			if (value is Array a) return a.Clone();
			if (value is IEnumerable && value.GetType().IsGenericType) return Activator.CreateInstance(value.GetType(), value);
			return typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(value, null);
		}

		// ---- host side: scenes, input and frames ----
		/// Registers a scene as code that creates its objects; the build index is the order of registration.
		public static void RegisterScene(string name, Action build) { if (!scenes.ContainsKey(name)) sceneOrder.Add(name); scenes[name] = build; }
		internal static bool HasScene(string name) { return name != null && scenes.ContainsKey(name); }
		internal static string SceneName(int index) { return index >= 0 && index < sceneOrder.Count ? sceneOrder[index] : null; }
		internal static int SceneIndex(string name) { return sceneOrder.IndexOf(name); }
		/// Loads a scene at once: destroys every object not kept across loads, builds the scene, then wakes its
		/// objects in the order they were created, as the engine does once every object of a scene is there.
		public static void LoadScene(string name)
		{
			foreach (GameObject g in objects.ToArray()) if (g && g.transform.parent == null && !g.persistent) DestroyNow(g);
			LoadedScene = name;
			building = new List<Behaviour>();
			try { scenes[name](); }
			finally
			{
				List<Behaviour> woken = building;
				building = null;
				foreach (Behaviour b in woken) if (b && b.gameObject.activeInHierarchy) Wake(b);
			}
		}
		internal static void RequestScene(string name, AsyncOperation op) { pendingScene = name; pendingSceneOperation = op; }

		/// Creates an object with one component whose fields the wiring sets before it wakes, as a scene's values are.
		public static T Create<T>(string name, Action<T> wire = null, Transform parent = null) where T : Component
		{
			GameObject go = new GameObject(name);
			go.SetActive(false);
			if (parent != null) go.transform.SetParent(parent, false);
			T component = go.AddComponent<T>();
			wire?.Invoke(component);
			go.SetActive(true);
			return component;
		}

		public static void Press(KeyCode key) { Input.Press(key); }
		public static void Hold(KeyCode key) { Input.Hold(key); }
		public static void Release(KeyCode key) { Input.Release(key); }
		public static void SetAxis(string axis, float value) { Input.axes[axis] = value; }
		/// Joysticks that Input.GetJoystickNames lists from now on (none after a reset).
		public static void ConnectJoysticks(params string[] names) { Input.joysticks = names; }
		/// In the next frame, a GUI button with this text returns true.
		public static void Click(string text) { clicks.Add(text); }
		/// In the next frame, the focused (or every) text field returns this text.
		public static void Type(string text) { typed = text; }

		public static void RunFrames(int count) { for (int i = 0; i < count && !QuitCalled; i++) Frame(); }
		public static void RunSeconds(float seconds) { float end = Time.time + seconds - 0.0001f; while (Time.time < end && !QuitCalled) Frame(); }
		/// Runs frames until the condition holds or the seconds of game time pass; returns whether it held.
		public static bool RunUntil(Func<bool> condition, float seconds)
		{
			float end = Time.time + seconds;
			while (!condition()) { if (Time.time >= end || QuitCalled) return false; Frame(); System.Threading.Thread.Sleep(5); }
			return true;
		}

		/// One frame: input fields, Start, FixedUpdate (one fixed step), bodies moved (collisions), triggers, Update, coroutines, animations, LateUpdate, OnGUI (Layout and Repaint), canvases, end-of-frame coroutines, destroys, scene load.
		public static void Frame()
		{
			Time.Advance();
			Input.BeginFrame();
			screenNow = new List<string>();
			foreach (Behaviour b in Live()) if (b is UnityEngine.UI.InputField f && f.isFocused && f.isActiveAndEnabled) f.Process();
			foreach (Behaviour b in Live()) if (!started.Contains(b) && b.isActiveAndEnabled) { started.Add(b); Call(b, "Start"); }
			foreach (Behaviour b in Live()) if (started.Contains(b) && b.isActiveAndEnabled) Call(b, "FixedUpdate");
			// Physics: a body that is not kinematic falls under gravity and moves by its velocity until it reaches a solid
			// collider; then triggers are told what started and stopped overlapping them.
			foreach (Rigidbody r in objects.ToArray().Where(g => g && g.activeInHierarchy).SelectMany(g => g.components.ToArray()).OfType<Rigidbody>())
				if (!r.isKinematic) { if (r.useGravity) r.velocity += Physics.gravity * Time.deltaTime; Move(r); }
			Triggers();
			foreach (Behaviour b in Live()) if (started.Contains(b) && b.isActiveAndEnabled) Call(b, "Update");
			StepCoroutines(false);
			foreach (Behaviour b in Live()) if (b is Animation a && a.isActiveAndEnabled) a.Advance();
			foreach (Behaviour b in Live()) if (started.Contains(b) && b.isActiveAndEnabled) Call(b, "LateUpdate");
			Behaviour[] gui = Live().Where(b => b is MonoBehaviour && Messages.Find(b.GetType(), "OnGUI", 0) != null).ToArray();
			// A key (not a mouse or joystick button) that went down this frame first reaches OnGUI as a KeyDown event.
			List<Event> events = Input.KeysDown().Where(k => k < KeyCode.Mouse0).Select(k => new Event { type = EventType.KeyDown, keyCode = k }).ToList();
			events.Add(new Event { type = EventType.Layout });
			events.Add(new Event { type = EventType.Repaint });
			foreach (Event e in events)
			{
				Event.current = e;
				GUI.BeginFrame(e.type == EventType.Repaint);
				foreach (Behaviour b in gui) if (b.isActiveAndEnabled) Call(b, "OnGUI");
			}
			Event.current = new Event { type = EventType.Repaint };
			GUI.EndFrame();
			foreach (Behaviour b in Live()) if (b is UnityEngine.UI.Graphic g && g.OnCanvas() && g.Drawn() != null) screenNow.Add(g.Drawn());
			clicks.Clear(); typed = null;
			StepCoroutines(true);
			foreach (var d in pendingDestroys.Where(d => d.time <= Time.time).ToArray()) { pendingDestroys.Remove(d); DestroyNow(d.obj); }
			Screen = screenNow;
			if (pendingScene != null)
			{
				string name = pendingScene; AsyncOperation op = pendingSceneOperation;
				pendingScene = null; pendingSceneOperation = null;
				LoadScene(name);
				if (op != null) op.Finish();
			}
			Input.EndFrame();
		}

		static IEnumerable<Behaviour> Live()
		{
			return objects.ToArray().Where(g => g && g.activeInHierarchy).SelectMany(g => g.components.ToArray()).OfType<Behaviour>().Where(b => b);
		}

		static void Call(Behaviour b, string message) { if (b is MonoBehaviour || b is Animation) Messages.Invoke(b, message, null, false); }

		// ---- physics, by bounds ----
		static readonly HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>(), overlapping = new HashSet<(Collider, Collider)>();

		static Collider[] LiveColliders()
		{
			return objects.ToArray().Where(g => g && g.activeInHierarchy).SelectMany(g => g.components.ToArray()).OfType<Collider>().Where(c => c && c.enabled).ToArray();
		}

		// Two colliders of one object tree, or a pair told to ignore each other, never meet.
		static bool Apart(Collider a, Collider b)
		{
			return a.transform.root == b.transform.root || Physics.ignored.Contains((a, b)) || Physics.ignored.Contains((b, a));
		}

		/// Moves the body by its velocity. Its solid collider stops where it reaches a solid collider (the body's bounds
		/// swept against the other's); on the first touch both objects get OnCollisionEnter.
		static void Move(Rigidbody r)
		{
			Vector3 move = r.velocity * Time.deltaTime;
			Collider own = r.detectCollisions ? r.GetComponents<Collider>().FirstOrDefault(c => c.enabled && !c.isTrigger) : null;
			if (own == null) { r.position += move; return; }
			Bounds b = own.bounds;
			float first = 1f;
			Collider hit = null;
			foreach (Collider c in LiveColliders())
			{
				if (c.isTrigger || Apart(own, c)) continue;
				Bounds o = c.bounds;
				float enter = float.MinValue, exit = float.MaxValue;
				for (int i = 0; i < 3 && enter <= exit; i++)
				{
					float lo = o.min[i] - b.extents[i], hi = o.max[i] + b.extents[i], at = b.center[i];
					if (Mathf.Abs(move[i]) < 1e-9f) { if (at <= lo || at >= hi) enter = float.MaxValue; continue; }
					float t1 = (lo - at) / move[i], t2 = (hi - at) / move[i];
					enter = Mathf.Max(enter, Mathf.Min(t1, t2));
					exit = Mathf.Min(exit, Mathf.Max(t1, t2));
				}
				// A touch within a hundredth of this move counts as reached: a body at rest stays on what holds it.
				if (enter <= exit && exit > 0f && enter >= -0.01f && enter < first) { first = Mathf.Max(enter, 0f); hit = c; }
			}
			touching.RemoveWhere(p => !p.Item1 || !p.Item2 || p.Item1 == own && p.Item2 != hit);
			r.position += move * first;
			if (hit == null) return;
			Rigidbody other = hit.GetComponent<Rigidbody>();
			Vector3 relative = r.velocity - (other != null ? other.velocity : Vector3.zero);
			r.velocity = Vector3.zero;
			if (!touching.Add((own, hit))) return;
			own.gameObject.SendMessage("OnCollisionEnter", new Collision { collider = hit, relativeVelocity = relative, contacts = new[] { new ContactPoint { otherCollider = hit } } }, SendMessageOptions.DontRequireReceiver);
			hit.gameObject.SendMessage("OnCollisionEnter", new Collision { collider = own, relativeVelocity = relative, contacts = new[] { new ContactPoint { otherCollider = own } } }, SendMessageOptions.DontRequireReceiver);
		}

		/// Each enabled trigger and each other live collider whose bounds start to overlap get OnTriggerEnter, on both
		/// objects; when they stop overlapping, OnTriggerExit. A pair one of which is gone or off is forgotten silently.
		static void Triggers()
		{
			Collider[] live = LiveColliders();
			HashSet<(Collider, Collider)> now = new HashSet<(Collider, Collider)>();
			foreach (Collider t in live)
				if (t.isTrigger)
					foreach (Collider c in live)
						if (c != t && !Apart(t, c) && !now.Contains((c, t)) && Overlap(t.bounds, c.bounds)) now.Add((t, c));
			foreach (var p in overlapping.ToArray())
				if (!now.Contains(p))
				{
					overlapping.Remove(p);
					if (live.Contains(p.Item1) && live.Contains(p.Item2)) Tell(p.Item1, p.Item2, "OnTriggerExit");
				}
			foreach (var p in now) if (overlapping.Add(p)) Tell(p.Item1, p.Item2, "OnTriggerEnter");
		}

		static bool Overlap(Bounds a, Bounds b)
		{
			for (int i = 0; i < 3; i++) if (a.min[i] >= b.max[i] || a.max[i] <= b.min[i]) return false;
			return true;
		}

		static void Tell(Collider a, Collider b, string message)
		{
			if (a) a.gameObject.SendMessage(message, b, SendMessageOptions.DontRequireReceiver);
			if (b && a) b.gameObject.SendMessage(message, a, SendMessageOptions.DontRequireReceiver);
		}

		// ---- life cycle ----
		internal static void Added(Component c)
		{
			if (c is Behaviour b && c.gameObject.activeInHierarchy) Wake(b);
		}

		static void Wake(Behaviour b)
		{
			if (building != null) { if (!building.Contains(b)) building.Add(b); return; }
			if (!awoken.Contains(b)) { awoken.Add(b); Call(b, "Awake"); }
			if (b && b.isActiveAndEnabled) Call(b, "OnEnable");
		}

		internal static List<Behaviour> LiveBehaviours(GameObject g)
		{
			return g.GetComponentsInChildren(typeof(Behaviour), true).Cast<Behaviour>().Where(b => b.isActiveAndEnabled).ToList();
		}

		internal static void ActiveChanged(GameObject g, List<Behaviour> before)
		{
			foreach (Behaviour b in g.GetComponentsInChildren(typeof(Behaviour), true).Cast<Behaviour>().ToArray())
			{
				bool was = before.Contains(b), now = b.isActiveAndEnabled;
				if (!now && was) { Call(b, "OnDisable"); StopCoroutine(b as MonoBehaviour, null, null); }
				else if (!was && b.gameObject.activeInHierarchy) Wake(b);
			}
		}

		internal static void EnabledChanged(Behaviour b, bool wasLive)
		{
			if (b.gameObject == null || !awoken.Contains(b)) return;
			if (b.isActiveAndEnabled && !wasLive) Call(b, "OnEnable");
			else if (!b.isActiveAndEnabled && wasLive) Call(b, "OnDisable");
		}

		internal static void ScheduleDestroy(Object obj, float time) { pendingDestroys.Add((obj, time)); }

		internal static void DestroyNow(Object obj)
		{
			if (!obj) return;
			if (obj is GameObject g)
			{
				foreach (Transform child in g.transform.children.ToArray()) DestroyNow(child.gameObject);
				foreach (Component c in g.components.ToArray()) DestroyComponent(c);
				if (g.transform.parent != null) g.transform.parent.children.Remove(g.transform);
				g.destroyed = true;
				objects.Remove(g);
			}
			else if (obj is Transform t) DestroyNow(t.gameObject);
			else if (obj is Component c) { DestroyComponent(c); c.gameObject.components.Remove(c); }
			else obj.destroyed = true;
		}

		static void DestroyComponent(Component c)
		{
			if (c is Behaviour b)
			{
				if (b.isActiveAndEnabled) Call(b, "OnDisable");
				if (awoken.Contains(b)) Call(b, "OnDestroy");
				if (b is MonoBehaviour mb) StopCoroutine(mb, null, null);
				awoken.Remove(b); started.Remove(b);
			}
			c.destroyed = true;
		}

		// ---- coroutines ----
		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			Coroutine co = new Coroutine { owner = owner, routine = routine };
			co.stack.Push(routine);
			coroutines.Add(co);
			Step(co);
			return co;
		}

		internal static void StopCoroutine(MonoBehaviour owner, Coroutine co, IEnumerator routine)
		{
			foreach (Coroutine c in coroutines.ToArray())
				if (c.owner == (object)owner && (co == null && routine == null || c == co || c.routine == routine)) { c.done = true; coroutines.Remove(c); }
		}

		static void StepCoroutines(bool endOfFrame)
		{
			foreach (Coroutine co in coroutines.ToArray())
			{
				if (co.done) continue;
				if (!co.owner || !co.owner.gameObject.activeInHierarchy) { co.done = true; coroutines.Remove(co); continue; }
				if ((co.wait is WaitForEndOfFrame) != endOfFrame) continue;
				if (Ready(co)) Step(co);
			}
		}

		static bool Ready(Coroutine co)
		{
			switch (co.wait)
			{
				case null: return true;
				case WaitForSeconds _: return Time.time >= co.waitUntil;
				case Coroutine inner: return inner.done;
				case CustomYieldInstruction custom: return !custom.keepWaiting;
				case AsyncOperation op: return op.isDone;
				default: return true;
			}
		}

		static void Step(Coroutine co)
		{
			while (co.stack.Count > 0)
			{
				IEnumerator top = co.stack.Peek();
				bool more;
				try { more = top.MoveNext(); }
				catch (Exception e) { Debug.LogException(e); co.stack.Clear(); break; }
				if (!more) { co.stack.Pop(); continue; }
				object y = top.Current;
				if (y is IEnumerator nested && !(y is CustomYieldInstruction)) { co.stack.Push(nested); continue; }
				co.wait = y;
				if (y is WaitForSeconds w) co.waitUntil = Time.time + w.seconds;
				if (y is CustomYieldInstruction c && !c.keepWaiting) continue;
				return;
			}
			co.done = true;
			coroutines.Remove(co);
		}

		// ---- Instantiate ----
		internal static Object Clone(Object original, Transform parent)
		{
			GameObject source = original as GameObject ?? ((Component)original).gameObject;
			Dictionary<object, object> map = new Dictionary<object, object>();
			GameObject copy = CloneTree(source, map);
			foreach (var pair in map.ToArray())
				if (pair.Key is Component c && !(c is Transform)) CopyFields(c, pair.Value, map);
			copy.name = source.name + "(Clone)";
			if (parent != null) copy.transform.SetParent(parent, false);
			foreach (Transform t in copy.GetComponentsInChildren(typeof(Transform), true))
				foreach (Component c in t.gameObject.components.ToArray()) if (c is Behaviour b && b.gameObject.activeInHierarchy) Wake(b);
			return (Object)map[original];
		}

		static GameObject CloneTree(GameObject source, Dictionary<object, object> map)
		{
			GameObject copy = new GameObject(source.name);
			map[source] = copy;
			copy.tag = source.tag; copy.layer = source.layer;
			copy.SetActiveQuiet(source.activeSelf);
			Transform st = source.transform;
			if (st.GetType() != typeof(Transform)) copy.AddComponent(st.GetType());
			Transform ct = copy.transform;
			ct.localPosition = st.localPosition; ct.localRotation = st.localRotation; ct.localScale = st.localScale;
			map[st] = ct;
			foreach (Component c in source.components)
			{
				if (c is Transform || !c) continue;
				Component cc = (Component)Activator.CreateInstance(c.GetType(), true);
				copy.Attach(cc);
				map[c] = cc;
			}
			foreach (Transform child in st.children)
			{
				GameObject cg = CloneTree(child.gameObject, map);
				cg.transform.SetParent(ct, false);
			}
			return copy;
		}

		static void CopyFields(object source, object target, Dictionary<object, object> map)
		{
			bool engine = source.GetType().Assembly == typeof(Object).Assembly;
			IEnumerable<FieldInfo> fields = engine
				? source.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).Where(f => f.DeclaringType.IsSubclassOf(typeof(Behaviour)) || f.DeclaringType.IsSubclassOf(typeof(Component)) && !typeof(Behaviour).IsAssignableFrom(f.DeclaringType))
				: Serialization.SerializedFields(source.GetType());
			foreach (FieldInfo f in fields) if (!f.IsInitOnly) f.SetValue(target, Repoint(f.GetValue(source), map));
			if (source is Behaviour sb) ((Behaviour)target).SetEnabledQuiet(sb.enabled);
			if (source is Animation sa) ((Animation)target).CopyClips(sa);
		}

		static object Repoint(object value, Dictionary<object, object> map)
		{
			if (value == null || value is string || value.GetType().IsValueType || value is Delegate) return value;
			if (value is Object o) return map.TryGetValue(o, out object mapped) ? mapped : o;
			if (value is Array a)
			{
				Array copy = (Array)a.Clone();
				for (int i = 0; i < copy.Length; i++) copy.SetValue(Repoint(copy.GetValue(i), map), i);
				return copy;
			}
			if (value is IList list && value.GetType().IsGenericType)
			{
				IList copy = (IList)Activator.CreateInstance(value.GetType());
				foreach (object item in list) copy.Add(Repoint(item, map));
				return copy;
			}
			if (value.GetType().IsSerializable && value.GetType().Namespace == null && value.GetType().GetConstructor(System.Type.EmptyTypes) != null)
			{
				object copy = Activator.CreateInstance(value.GetType());
				foreach (FieldInfo f in value.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
					if (!f.IsNotSerialized && (f.IsPublic || f.IsDefined(typeof(SerializeField)))) f.SetValue(copy, Repoint(f.GetValue(value), map));
				return copy;
			}
			return value;
		}
	}
}
