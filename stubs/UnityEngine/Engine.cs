// Stand-in for the Unity engine's player loop: the scene's objects, Awake/OnEnable/Start/Update/
// FixedUpdate/LateUpdate, coroutines, Invoke, deferred Destroy, messages by name and Instantiate.
// Not Unity's code: it does what the game's scripts rely on (see README).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		internal static readonly List<GameObject> roots = new List<GameObject>();
		static readonly List<Coroutine> coroutines = new List<Coroutine>();
		static readonly List<InvokeEntry> invokes = new List<InvokeEntry>();
		static readonly List<KeyValuePair<float, Object>> pendingDestroys = new List<KeyValuePair<float, Object>>();
		static long invokeOrder;

		/// <summary>Fixed length of one frame in seconds.</summary>
		public const float FrameTime = 1f / 30f;
		/// <summary>Exceptions the game's scripts threw (logged and survived, as the engine does).</summary>
		public static readonly List<Exception> Errors = new List<Exception>();
		/// <summary>Set by Application.Quit.</summary>
		public static bool QuitRequested;

		/// <summary>Forgets the whole scene and the clock (a new start of the player).</summary>
		public static void Reset()
		{
			roots.Clear(); coroutines.Clear(); invokes.Clear(); pendingDestroys.Clear(); Errors.Clear();
			Time.time = 0; Time.frameCount = 0; QuitRequested = false;
			Input.Reset();
			Resources.Reset();
		}

		public static GameObject[] Roots { get { return roots.ToArray(); } }
		internal static void AddRoot(GameObject g) { if (!g.isAsset && !roots.Contains(g)) roots.Add(g); }
		internal static void RemoveRoot(GameObject g) { roots.Remove(g); }
		internal static void MarkAsset(GameObject g) { g.isAsset = true; roots.Remove(g); }

		public static IEnumerable<GameObject> AllSceneObjects()
		{
			var list = new List<GameObject>();
			foreach (var r in roots.ToArray()) Walk(r, list);
			return list;
		}
		static void Walk(GameObject g, List<GameObject> list)
		{
			if (g.destroyed) return;
			list.Add(g);
			foreach (var c in g.transform.children.ToArray()) Walk(c.gameObjectRef, list);
		}

		/// <summary>GameObject.Find: an active object by name, or by a path from a root ("A/B").</summary>
		public static GameObject Find(string name)
		{
			if (name.Contains("/"))
			{
				var parts = name.TrimStart('/').Split(new[] { '/' }, 2);
				foreach (var r in roots.ToArray())
					if (r.name == parts[0] && r.activeInHierarchy)
					{
						var t = r.transform.Find(parts[1]);
						if (t != null && t.gameObjectRef.activeInHierarchy) return t.gameObjectRef;
					}
				return null;
			}
			return AllSceneObjects().FirstOrDefault(g => g.name == name && g.activeInHierarchy);
		}

		internal static void Awaken(Component c)
		{
			var m = c as MonoBehaviour;
			if (m == null || m.awoken) return;
			m.awoken = true;
			Messages.Call(m, "Awake", null, true);
			if (m.enabled && !m.destroyed && m.gameObjectRef.activeInHierarchy) Messages.Call(m, "OnEnable", null, true);
		}

		internal static void ActivationChanged(GameObject g, bool nowActive)
		{
			var list = new List<GameObject>();
			Walk(g, list);
			foreach (var o in list)
			{
				if (o != g && !o.activeFlag) continue;
				if (nowActive != o.activeInHierarchy) continue;
				foreach (var c in o.components.ToArray())
				{
					if (c is Animated an && nowActive) an.initialized = false;
					var m = c as MonoBehaviour;
					if (m == null || m.destroyed) continue;
					if (nowActive)
					{
						if (!m.awoken) Awaken(m);
						else if (m.enabled) Messages.Call(m, "OnEnable", null, true);
					}
					else if (m.awoken)
					{
						if (m.enabled) Messages.Call(m, "OnDisable", null, true);
						StopCoroutines(m, null);
					}
				}
			}
		}

		static List<MonoBehaviour> LiveBehaviours()
		{
			var list = new List<MonoBehaviour>();
			foreach (var g in AllSceneObjects())
				if (g.activeInHierarchy)
					foreach (var c in g.components.ToArray())
						if (c is MonoBehaviour m && m.enabled && !m.destroyed && m.awoken) list.Add(m);
			list.Sort((a, b) => b.order.CompareTo(a.order));
			return list;
		}
		static bool Live(MonoBehaviour m) { return !m.destroyed && m.enabled && m.gameObjectRef.activeInHierarchy; }

		/// <summary>Runs one frame of the given length.</summary>
		public static void Frame(float dt = FrameTime)
		{
			// The clock moves only by the dt given to each Frame call, never by real time, unlike
			// Unity's Time.time.
			Time.deltaTime = dt;
			Time.time += dt;
			Time.frameCount++;
			var behaviours = LiveBehaviours();
			foreach (var m in behaviours)
				if (!m.started && Live(m))
				{
					m.started = true;
					var r = Messages.Call(m, "Start", null, true);
					if (r is IEnumerator e) m.StartCoroutine(e);
				}
			foreach (var m in behaviours) if (Live(m)) Messages.Call(m, "Update", null, true);
			// FixedUpdate runs exactly once per frame, after Update; Unity runs it zero or more
			// times per frame on its own fixed step, before Update.
			foreach (var m in behaviours) if (Live(m)) Messages.Call(m, "FixedUpdate", null, true);
			foreach (var co in coroutines.ToArray())
				if (!co.done && co.lastFrame != Time.frameCount && co.Ready()) co.Advance();
			coroutines.RemoveAll(c => c.done);
			foreach (var g in AllSceneObjects())
				if (g.activeInHierarchy)
					foreach (var c in g.components.ToArray())
						if (c is Animated a && a.enabled && !a.destroyed) a.Tick();
			while (true)
			{
				var due = invokes.Where(i => i.due <= Time.time + 1e-4f).OrderBy(i => i.due).ThenBy(i => i.order).FirstOrDefault();
				if (due == null) break;
				invokes.Remove(due);
				if (due.owner.destroyed) continue;
				Messages.Call(due.owner, due.method, null);
			}
			foreach (var m in behaviours) if (Live(m)) Messages.Call(m, "LateUpdate", null, true);
			foreach (var co in coroutines.ToArray())
				if (!co.done && co.endOfFrame) { co.endOfFrame = false; co.Advance(); }
			FlushDestroys();
			Input.EndFrame();
		}

		static void FlushDestroys()
		{
			var due = pendingDestroys.Where(p => p.Key <= Time.time + 1e-4f).ToList();
			foreach (var p in due) { pendingDestroys.Remove(p); DestroyNow(p.Value); }
		}

		internal static void Destroy(Object obj, float t)
		{
			if (ReferenceEquals(obj, null)) return;
			pendingDestroys.Add(new KeyValuePair<float, Object>(Time.time + t, obj));
		}

		internal static void DestroyNow(Object obj)
		{
			if (!Object.IsAlive(obj)) return;
			if (obj is GameObject g)
			{
				var list = new List<GameObject>();
				Walk(g, list);
				foreach (var o in list)
					foreach (var c in o.components.ToArray()) DestroyComponent(c, o.activeInHierarchy);
				if (g.transform.parentRef != null) g.transform.parentRef.children.Remove(g.transform);
				roots.Remove(g);
				foreach (var o in list) o.destroyed = true;
			}
			else if (obj is Component c)
			{
				DestroyComponent(c, c.gameObjectRef.activeInHierarchy);
				c.gameObjectRef.components.Remove(c);
			}
			else obj.destroyed = true;
		}
		static void DestroyComponent(Component c, bool active)
		{
			if (c is MonoBehaviour m && m.awoken)
			{
				if (active && m.enabled) Messages.Call(m, "OnDisable", null, true);
				Messages.Call(m, "OnDestroy", null, true);
				StopCoroutines(m, null);
				invokes.RemoveAll(i => i.owner == m);
			}
			c.destroyed = true;
		}

		// ---- coroutines and invokes ----
		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string name)
		{
			var co = new Coroutine { owner = owner, name = name };
			co.stack.Push(routine);
			coroutines.Add(co);
			co.Advance();
			return co;
		}
		internal static void StopCoroutines(MonoBehaviour owner, Func<Coroutine, bool> which)
		{
			foreach (var co in coroutines.ToArray())
				if (co.owner == owner && (which == null || which(co))) { co.done = true; coroutines.Remove(co); }
		}
		internal static void AddInvoke(MonoBehaviour owner, string method, float delay)
		{
			invokes.Add(new InvokeEntry { owner = owner, method = method, due = Time.time + delay, order = invokeOrder++ });
		}

		class InvokeEntry
		{
			public MonoBehaviour owner; public string method; public float due; public long order;
		}

		/// <summary>Logs an exception thrown by a script and goes on, as the engine does.</summary>
		internal static void ScriptError(Exception e)
		{
			if (e is TargetInvocationException t && t.InnerException != null) e = t.InnerException;
			Errors.Add(e);
			Debug.LogError(e.GetType().Name + ": " + e.Message + "\n" + e.StackTrace);
		}
	}

	public class YieldInstruction { }

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}
	public sealed class WaitForEndOfFrame : YieldInstruction { }
	public sealed class WaitForFixedUpdate : YieldInstruction { }

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal string name;
		internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal bool done, endOfFrame;
		internal int lastFrame = -1;
		float resumeAt;
		Coroutine waitFor;

		internal bool Ready()
		{
			if (waitFor != null) return waitFor.done;
			return Time.time + 1e-4f >= resumeAt;
		}

		internal void Advance()
		{
			lastFrame = Time.frameCount;
			waitFor = null;
			resumeAt = 0;
			while (stack.Count > 0 && !done)
			{
				var top = stack.Peek();
				bool more;
				try { more = top.MoveNext(); }
				catch (Exception e) { Engine.ScriptError(e); done = true; return; }
				if (!more) { stack.Pop(); continue; }
				var cur = top.Current;
				if (cur is IEnumerator nested) { stack.Push(nested); continue; }
				if (cur is Coroutine c) { if (!c.done) waitFor = c; else continue; }
				else if (cur is WaitForSeconds w) resumeAt = Time.time + w.seconds;
				else if (cur is WaitForEndOfFrame) endOfFrame = true;
				return;
			}
			done = true;
		}
	}

	public static class Time
	{
		public static float time;
		public static float deltaTime = Engine.FrameTime;
		public static int frameCount;
	}

	public static class Debug
	{
		/// <summary>Where the log goes (the player writes it to the console; tests may read it).</summary>
		public static Action<string> Sink = s => Console.WriteLine(s);
		public static readonly List<string> Lines = new List<string>();
		static void Write(string s) { Lines.Add(s); if (Lines.Count > 5000) Lines.RemoveRange(0, 1000); Sink?.Invoke(s); }
		public static void Log(object o) { Write(o?.ToString()); }
		public static void LogWarning(object o) { Write("Warning: " + o); }
		public static void LogError(object o) { Write("Error: " + o); }
		public static void LogException(Exception e) { Engine.ScriptError(e); }
	}

	/// <summary>Calls methods by name, as SendMessage, Invoke and the life-cycle calls do.</summary>
	public static class Messages
	{
		static readonly Dictionary<(Type, string), MethodInfo[]> cache = new Dictionary<(Type, string), MethodInfo[]>();

		static MethodInfo[] Find(Type t, string name)
		{
			if (cache.TryGetValue((t, name), out var found)) return found;
			var list = new List<MethodInfo>();
			for (var ty = t; ty != null && ty != typeof(object); ty = ty.BaseType)
				foreach (var mi in ty.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (mi.Name == name && mi.GetParameters().Length <= 1 && !mi.IsGenericMethodDefinition) list.Add(mi);
			return cache[(t, name)] = list.ToArray();
		}

		public static bool HasMethod(object target, string name) { return Find(target.GetType(), name).Length > 0; }

		/// <summary>Calls the method on one behaviour; returns what it returned. Starts it as a coroutine when it is one.</summary>
		public static object Call(MonoBehaviour target, string name, object value, bool quiet = false)
		{
			var ms = Find(target.GetType(), name);
			if (ms.Length == 0)
			{
				if (!quiet) Debug.Log("SendMessage " + name + " has no receiver (" + target.name + ")");
				return null;
			}
			MethodInfo m = null;
			if (value is string str)
			{
				// A typed argument (the player's send command): converted to the parameter's type.
				var conv = ms.FirstOrDefault(x => x.GetParameters().Length == 1 && (x.GetParameters()[0].ParameterType.IsPrimitive || x.GetParameters()[0].ParameterType.IsEnum));
				if (conv != null && !ms.Any(x => x.GetParameters().Length == 1 && x.GetParameters()[0].ParameterType == typeof(string)))
				{
					// Unity does no such conversion: a string sent to a method that takes a number
					// is not turned into one.
					var pt = conv.GetParameters()[0].ParameterType;
					value = pt.IsEnum ? Enum.Parse(pt, str) : Convert.ChangeType(str, pt, System.Globalization.CultureInfo.InvariantCulture);
				}
			}
			if (value != null) m = ms.FirstOrDefault(x => x.GetParameters().Length == 1 && x.GetParameters()[0].ParameterType.IsInstanceOfType(value));
			if (m == null) m = ms.FirstOrDefault(x => x.GetParameters().Length == 0) ?? ms[0];
			var ps = m.GetParameters();
			if (value != null && ps.Length == 0)
			{
				// As the engine does: a value sent to a method that takes none is refused.
				Debug.LogError("Failed to call function " + name + " of class " + target.GetType().Name + ": calling it with 1 parameter but the function requires 0");
				return null;
			}
			object[] args = ps.Length == 0 ? new object[0] : new[] { value ?? (ps[0].ParameterType.IsValueType ? Activator.CreateInstance(ps[0].ParameterType) : null) };
			try
			{
				var r = m.Invoke(target, args);
				if (r is IEnumerator e && name != "Start" && !quiet) { target.StartCoroutine(e); return null; }
				return r;
			}
			catch (Exception e) { Engine.ScriptError(e); return null; }
		}

		public static bool Send(GameObject g, string name, object value, bool upwards)
		{
			bool any = false;
			foreach (var c in g.components.ToArray())
				if (c is MonoBehaviour m && !m.destroyed && Find(m.GetType(), name).Length > 0) { any = true; Call(m, name, value); }
			// A missing receiver is only logged here; Unity's SendMessage reports it as an error
			// unless told not to require one.
			if (!any && !upwards) Debug.Log("SendMessage " + name + " has no receiver (" + g.name + ")");
			return any;
		}
	}
}
