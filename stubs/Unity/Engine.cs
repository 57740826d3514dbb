// Stand-in for the Unity engine: the player loop (frames, lifecycle calls, coroutines, Invoke, Destroy, the renderers' visibility); the host runs frames with Engine.RunFrame().
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>The stand-in's own loop: the host (stubs/Player, tests) calls RunFrame; nothing here is in the real engine.</summary>
	public static class Engine
	{
		internal static readonly List<GameObject> Objects = new List<GameObject>();
		static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		static readonly List<Animator> animators = new List<Animator>();
		static readonly List<Renderer> renderers = new List<Renderer>();
		static readonly List<Coroutine> coroutines = new List<Coroutine>();
		static readonly List<KeyValuePair<float, Object>> destroyQueue = new List<KeyValuePair<float, Object>>();
		static readonly List<Action> endOfFrame = new List<Action>();
		internal static int suspended;

		/// <summary>Seconds of game time that one frame advances (before Time.timeScale).</summary>
		public static float FrameStep = 1f / 30f;
		/// <summary>The frame that runs now, or ran last.</summary>
		public static int Frame { get; private set; }
		/// <summary>Raised at the end of every frame, after destroys and scene loads.</summary>
		public static event Action FrameEnded;

		public static void RunFrame()
		{
			Frame++;
			Time.Advance(FrameStep);
			foreach (var b in behaviours.ToArray())
				if (!b.started && b.awoken && b.isActiveAndEnabled) { b.started = true; Call(b, "Start"); }
			foreach (var b in behaviours.ToArray())
				if (b.started && b.isActiveAndEnabled) Call(b, "Update");
			foreach (var a in animators.ToArray())
				if (!a.destroyed && a.isActiveAndEnabled) a.Tick(Time.deltaTime);
			foreach (var c in coroutines.ToArray())
				if (!c.done && c.lastFrame < Frame && !c.atEndOfFrame) c.Step();
			foreach (var b in behaviours.ToArray())
				if (b.started && b.isActiveAndEnabled) Call(b, "LateUpdate");
			Render();
			// OnGUI runs only on a frame with a pending event or GUI press, whereas Unity calls it
			// at least twice every frame, with Layout and Repaint events.
			if (Event.current != null || GUI.Pressed != null)
			{
				// As in the engine, OnGUI always has an event: a button press is a mouse release.
				if (Event.current == null) Event.current = new Event { type = EventType.MouseUp };
				foreach (var b in behaviours.ToArray())
					if (b.started && b.isActiveAndEnabled) Call(b, "OnGUI");
				Event.current = null;
				GUI.Pressed = null;
			}
			foreach (var b in behaviours.ToArray())
				if (!b.destroyed) b.RunInvokes();
			foreach (var c in coroutines.ToArray())
				if (!c.done && c.atEndOfFrame) { c.atEndOfFrame = false; c.Step(); }
			foreach (var a in endOfFrame.ToArray()) { endOfFrame.Remove(a); a(); }
			coroutines.RemoveAll(c => c.done);
			foreach (var d in destroyQueue.ToArray())
				if (d.Key <= Time.time) { destroyQueue.Remove(d); DestroyNow(d.Value); }
			SceneManagement.SceneManager.LoadPending();
			FrameEnded?.Invoke();
		}
		/// <summary>Destroys every object, the latest made first (an object that reaches the app's Root in OnDestroy finds it still there), and clears the loop's state, for a fresh start in one process.</summary>
		public static void Reset()
		{
			foreach (var go in Objects.ToArray().Reverse()) if (go.transform.parent == null) DestroyNow(go);
			Objects.Clear(); behaviours.Clear(); animators.Clear(); renderers.Clear(); coroutines.Clear(); destroyQueue.Clear(); endOfFrame.Clear();
			Time.Reset();
			GUI.Pressed = null;
			SceneManagement.SceneManager.Reset();
		}

		/// <summary>The rendering's culling: a renderer is visible while it is enabled, active and its bounds meet an active camera's view; one whose visibility changed has OnBecameVisible or OnBecameInvisible sent to its object's scripts.</summary>
		static void Render()
		{
			var cameras = Camera.allCameras;
			foreach (var r in renderers.ToArray())
			{
				bool seen = r.enabled && r.gameObject.activeInHierarchy && cameras.Any(c => c.Sees(r.bounds));
				if (r.destroyed || seen == r.isVisible) continue;
				r.isVisible = seen;
				foreach (var b in r.gameObject.components.OfType<MonoBehaviour>().ToArray()) Call(b, seen ? "OnBecameVisible" : "OnBecameInvisible");
			}
		}

		internal static void AtEndOfFrame(Action a) { endOfFrame.Add(a); }
		internal static int RootIndex(Transform t) { return Objects.Where(o => o.transform.parent == null).Select(o => o.transform).ToList().IndexOf(t); }

		internal static void ComponentAdded(Component c)
		{
			if (c is Animator && !c.gameObject.isAsset) animators.Add((Animator)c);
			if (c is Renderer && !c.gameObject.isAsset) renderers.Add((Renderer)c);
			var b = c as MonoBehaviour;
			if (b == null || c.gameObject.isAsset) return;
			behaviours.Add(b);
			if (suspended == 0 && c.gameObject.activeInHierarchy) Wake(b);
		}
		static void Wake(MonoBehaviour b)
		{
			if (!b.awoken) { b.awoken = true; Call(b, "Awake"); }
			if (!b.destroyed && b.enabled && !b.onEnableCalled && b.gameObject.activeInHierarchy) { b.onEnableCalled = true; Call(b, "OnEnable"); }
		}
		/// <summary>Awake and OnEnable for a tree made while the loop was held (instantiation, scene load).</summary>
		internal static void WakeTree(GameObject go)
		{
			if (go.destroyed || !go.activeInHierarchy) return;
			foreach (var b in go.components.OfType<MonoBehaviour>().ToArray()) if (!b.destroyed) Wake(b);
			foreach (var child in go.transform.children.ToArray()) WakeTree(child.gameObject);
		}
		internal static void HierarchyActivationChanged(GameObject go, bool active)
		{
			if (go.isAsset || suspended > 0) return;
			if (active) { WakeTree(go); return; }
			Sleep(go);
		}
		static void Sleep(GameObject go)
		{
			foreach (var b in go.components.OfType<MonoBehaviour>().ToArray())
			{
				StopAll(b);
				if (b.onEnableCalled) { b.onEnableCalled = false; Call(b, "OnDisable"); }
			}
			foreach (var child in go.transform.children.ToArray())
				if (child.gameObject.activeSelf) Sleep(child.gameObject);
		}
		internal static void EnabledChanged(Behaviour b, bool value)
		{
			var mb = b as MonoBehaviour;
			if (mb == null || suspended > 0 || mb.gameObject.isAsset) return;
			if (value) Wake(mb);
			else if (mb.onEnableCalled) { mb.onEnableCalled = false; Call(mb, "OnDisable"); }
		}

		internal static void ScheduleDestroy(Object obj, float t)
		{
			var go = obj as GameObject;
			if ((go != null && go.isAsset) || (obj is Component && ((Component)obj).gameObject.isAsset)) return;
			destroyQueue.Add(new KeyValuePair<float, Object>(Time.time + t, obj));
		}
		/// <summary>Destroys at once: an object's components (OnDestroy) before its children, so a parent's OnDestroy still finds them, as in the engine.</summary>
		internal static void DestroyNow(Object obj)
		{
			if (obj == null) return;
			var go = obj as GameObject;
			if (go != null)
			{
				foreach (var c in go.components.ToArray()) DestroyComponent(c);
				foreach (var child in go.transform.children.ToArray()) DestroyNow(child.gameObject);
				if (go.transform.parentField != null) go.transform.parentField.children.Remove(go.transform);
				go.destroyed = true;
				Objects.Remove(go);
				return;
			}
			var comp = obj as Component;
			if (comp != null) { DestroyComponent(comp); comp.gameObject.components.Remove(comp); return; }
			obj.destroyed = true;
		}
		static void DestroyComponent(Component c)
		{
			var b = c as MonoBehaviour;
			if (b != null)
			{
				StopAll(b);
				if (b.onEnableCalled) { b.onEnableCalled = false; Call(b, "OnDisable"); }
				if (b.awoken) Call(b, "OnDestroy");
				behaviours.Remove(b);
			}
			if (c is Animator) animators.Remove((Animator)c);
			if (c is Renderer) renderers.Remove((Renderer)c);
			c.destroyed = true;
		}

		internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine)
		{
			if (routine == null) throw new NullReferenceException("routine is null");
			var c = new Coroutine(owner, routine);
			coroutines.Add(c);
			c.Step();
			return c;
		}
		internal static void Stop(MonoBehaviour owner, Func<Coroutine, bool> which)
		{
			foreach (var c in coroutines.ToArray())
				if (c.owner == owner && which(c)) c.done = true;
		}
		internal static void StopAll(MonoBehaviour owner) { Stop(owner, c => true); }

		static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();
		internal static MethodInfo FindMethod(Type type, string name)
		{
			var key = type.FullName + ":" + name;
			MethodInfo m;
			if (methods.TryGetValue(key, out m)) return m;
			for (var t = type; t != null && m == null && t != typeof(MonoBehaviour); t = t.BaseType)
				m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.Where(x => x.Name == name && x.GetParameters().Length <= 1 && !x.IsGenericMethodDefinition)
					.OrderBy(x => x.GetParameters().Length).FirstOrDefault();
			methods[key] = m;
			return m;
		}
		internal static void Call(MonoBehaviour b, string name) { Message(b, name, null); }
		internal static object Message(MonoBehaviour b, string name, object arg)
		{
			var m = FindMethod(b.GetType(), name);
			if (m == null || b.destroyed) return null;
			try
			{
				var result = m.Invoke(b, m.GetParameters().Length == 0 ? null : new[] { arg });
				var routine = result as IEnumerator;
				// A coroutine returned from Awake is started here too, unlike Unity, where Awake
				// cannot act as a coroutine.
				if (routine != null && (name == "Start" || name == "OnEnable" || name == "Awake")) b.StartCoroutine(routine);
				return result;
			}
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
			return null;
		}
	}

	public class YieldInstruction { }

	public sealed class Coroutine : YieldInstruction
	{
		internal readonly MonoBehaviour owner;
		readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal bool done, atEndOfFrame;
		internal string methodName;
		internal int lastFrame;
		object waitFor;
		float waitUntil;
		bool realtime;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine) { this.owner = owner; stack.Push(routine); }
		internal bool Runs(IEnumerator routine) { return stack.Contains(routine); }

		bool Waiting()
		{
			if (waitFor == null) return false;
			if (waitFor is WaitForSeconds) return (realtime ? Time.realtimeSinceStartup : Time.time) < waitUntil;
			var co = waitFor as Coroutine;
			if (co != null) return !co.done;
			var custom = waitFor as CustomYieldInstruction;
			if (custom != null) return custom.keepWaiting;
			var op = waitFor as AsyncOperation;
			if (op != null) return !op.isDone;
			return false;
		}

		internal void Step()
		{
			lastFrame = Engine.Frame;
			if (Waiting()) return;
			waitFor = null;
			while (!done && stack.Count > 0)
			{
				var top = stack.Peek();
				bool more;
				try { more = top.MoveNext(); }
				catch (Exception e) { Debug.LogException(e); done = true; return; }
				if (!more) { stack.Pop(); continue; }
				var y = top.Current;
				if (y is IEnumerator) { stack.Push((IEnumerator)y); continue; }
				if (y is WaitForEndOfFrame) { atEndOfFrame = true; return; }
				var secs = y as WaitForSeconds;
				if (secs != null)
				{
					realtime = secs.realtime;
					waitUntil = (realtime ? Time.realtimeSinceStartup : Time.time) + secs.seconds;
				}
				waitFor = y;
				if (Waiting() || !(y is Coroutine || y is CustomYieldInstruction || y is AsyncOperation)) return;
				waitFor = null;
			}
			done = true;
		}
	}

	public class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;
		internal bool realtime;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}
	public class WaitForSecondsRealtime : CustomYieldInstruction
	{
		readonly float until;
		public WaitForSecondsRealtime(float time) { until = Time.realtimeSinceStartup + time; }
		public override bool keepWaiting { get { return Time.realtimeSinceStartup < until; } }
	}
	public sealed class WaitForEndOfFrame : YieldInstruction { }
	public abstract class CustomYieldInstruction : IEnumerator
	{
		public abstract bool keepWaiting { get; }
		public object Current { get { return null; } }
		public bool MoveNext() { return keepWaiting; }
		public void Reset() { }
	}
	public sealed class WaitUntil : CustomYieldInstruction
	{
		readonly Func<bool> predicate;
		public WaitUntil(Func<bool> predicate) { this.predicate = predicate; }
		public override bool keepWaiting { get { return !predicate(); } }
	}
	public sealed class WaitWhile : CustomYieldInstruction
	{
		readonly Func<bool> predicate;
		public WaitWhile(Func<bool> predicate) { this.predicate = predicate; }
		public override bool keepWaiting { get { return predicate(); } }
	}
	public class AsyncOperation : YieldInstruction
	{
		internal Func<bool> doneWhen = () => true;
		internal float progressValue;
		public bool isDone { get { return doneWhen(); } }
		public float progress { get { return isDone ? 1f : progressValue; } }
		/// <summary>
		/// The priority is only stored and changes no completion order here, whereas Unity uses it
		/// to order queued asynchronous operations.
		/// </summary>
		public int priority { get; set; }
		public event Action<AsyncOperation> completed;
		internal void Complete() { completed?.Invoke(this); }
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awoken, started, onEnableCalled;
		class Invocation { public string method; public float at, repeat; }
		readonly List<Invocation> invokes = new List<Invocation>();


		public Coroutine StartCoroutine(IEnumerator routine)
		{
			if (!gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
				return null;
			}
			return Engine.Start(this, routine);
		}
		public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }
		public Coroutine StartCoroutine(string methodName, object value)
		{
			var m = Engine.FindMethod(GetType(), methodName);
			// A name with no matching method throws a NullReferenceException here, while Unity
			// logs that the coroutine could not be started and goes on.
			var routine = (IEnumerator)m.Invoke(this, m.GetParameters().Length == 0 ? null : new[] { value });
			var c = StartCoroutine(routine);
			if (c != null) c.methodName = methodName;
			return c;
		}
		public void StopCoroutine(Coroutine routine) { if (routine != null) Engine.Stop(this, c => c == routine); }
		public void StopCoroutine(IEnumerator routine) { if (routine != null) Engine.Stop(this, c => c.Runs(routine)); }
		public void StopCoroutine(string methodName) { Engine.Stop(this, c => c.methodName == methodName); }
		public void StopAllCoroutines() { Engine.StopAll(this); }

		public void Invoke(string methodName, float time) { invokes.Add(new Invocation { method = methodName, at = Time.time + time, repeat = -1 }); }
		public void InvokeRepeating(string methodName, float time, float repeatRate) { invokes.Add(new Invocation { method = methodName, at = Time.time + time, repeat = repeatRate }); }
		public void CancelInvoke() { invokes.Clear(); }
		public void CancelInvoke(string methodName) { invokes.RemoveAll(i => i.method == methodName); }
		public bool IsInvoking() { return invokes.Count > 0; }
		public bool IsInvoking(string methodName) { return invokes.Any(i => i.method == methodName); }
		internal void RunInvokes()
		{
			foreach (var i in invokes.ToArray())
			{
				if (i.at > Time.time || !invokes.Contains(i)) continue;
				if (i.repeat > 0) i.at += i.repeat; else invokes.Remove(i);
				Engine.Call(this, i.method);
			}
		}

		public static void print(object message) { Debug.Log(message); }
	}
}
