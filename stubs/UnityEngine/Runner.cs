// Stand-in for Unity's player loop: frames, lifecycle callbacks, coroutines, Time and end-of-frame Destroy.
// Time is simulated; a game that PHOTON_SERVER points at a Photon stand-in server keeps pace with the clock, so
// that games on the same server meet.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Threading;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	public static class Runner
	{
		public const float FrameTime = 1f / 60f;

		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<Behaviour> behaviours = new List<Behaviour>();
		internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
		static readonly List<Object> pendingDestroy = new List<Object>();
		static readonly List<(float at, int frame, Action action)> scheduled = new List<(float, int, Action)>();
		internal static int deferDepth;
		internal static readonly List<GameObject> deferred = new List<GameObject>();
		internal static int frameCount;
		internal static readonly bool realTime = !string.IsNullOrEmpty(Environment.GetEnvironmentVariable("PHOTON_SERVER"));
		static readonly Stopwatch clock = Stopwatch.StartNew();
		static double frameDue;

		public static void Frame()
		{
			SceneManager.ProcessPending();
			RunStarts();
			Photon.Pun.PhotonNetwork.Dispatch();
			RunStarts();
			// This loop calls Update and LateUpdate but never FixedUpdate, which Unity's player
			// loop also runs on its fixed timestep.
			Lifecycle.CallAll("Update");
			foreach (Coroutine c in coroutines.ToArray())
				if (!c.done && c.Ready())
					c.Step();
			coroutines.RemoveAll(c => c.done);
			foreach (var s in scheduled.Where(s => s.frame < frameCount && s.at <= Time.time).ToList())
			{
				scheduled.Remove(s);
				Lifecycle.Guard(s.action);
			}
			Lifecycle.CallAll("LateUpdate");
			foreach (Object o in pendingDestroy.ToArray())
				Lifecycle.DestroyNow(o);
			pendingDestroy.Clear();
			objects.RemoveAll(o => o.destroyed);
			behaviours.RemoveAll(b => b.destroyed);
			frameCount++;
			Time.time = (float)(frameCount * (double)FrameTime);
			KeepPace();
		}

		// Waits until the frame's time has come on the clock; after a pause (a command being read) the
		// frames go on from now rather than catching up.
		static void KeepPace()
		{
			if (!realTime)
				return;
			frameDue = Math.Max(frameDue + FrameTime, clock.Elapsed.TotalSeconds - FrameTime);
			double ahead = frameDue - clock.Elapsed.TotalSeconds;
			if (ahead > 0)
				Thread.Sleep(TimeSpan.FromSeconds(ahead));
		}

		static void RunStarts()
		{
			for (bool again = true; again;)
			{
				again = false;
				foreach (Behaviour b in behaviours.ToArray())
				{
					if (b.started || !b.onEnabled || !b.Alive)
						continue;
					b.started = again = true;
					MethodInfo m = Lifecycle.FindMethod(b.GetType(), "Start");
					if (m == null)
						continue;
					object result = Lifecycle.Invoke(b, m);
					if (result is IEnumerator routine && b is MonoBehaviour mb && mb.Alive)
						mb.StartCoroutine(routine);
				}
			}
		}

		// On the clock the wait lasts as long, however many frames the machine manages meanwhile.
		public static void Wait(float seconds)
		{
			if (realTime)
			{
				double until = clock.Elapsed.TotalSeconds + seconds;
				while (clock.Elapsed.TotalSeconds < until)
					Frame();
				return;
			}
			float end = Time.time + seconds - FrameTime * 0.01f;
			while (Time.time < end)
				Frame();
		}

		public static bool RunUntil(Func<bool> done, float maxSeconds)
		{
			float end = Time.time + maxSeconds;
			while (!done())
			{
				if (Time.time >= end)
					return false;
				Frame();
			}
			return true;
		}

		// Destroys every scene object (DontDestroyOnLoad ones too) without callbacks and clears the clock,
		// scene state and PlayerPrefs. Assets and the scene/Resources registries stay.
		public static void Reset()
		{
			foreach (GameObject go in objects.ToArray())
			{
				if (go.isAsset)
					continue;
				go.destroyed = true;
				foreach (Component c in go.components)
					c.destroyed = true;
			}
			foreach (GameObject go in objects)
				if (!go.isAsset)
					go.transform.m_Parent?.children.Remove(go.transform);
			objects.RemoveAll(o => o.destroyed);
			behaviours.RemoveAll(b => b.destroyed);
			coroutines.Clear();
			pendingDestroy.Clear();
			scheduled.Clear();
			deferred.Clear();
			deferDepth = 0;
			frameCount = 0;
			Time.time = 0;
			SceneManager.ResetState();
			PlayerPrefs.DeleteAll();
			Random.Reseed();
			Photon.Pun.PhotonNetwork.ResetState();
		}

		// Objects made inside build get Awake/OnEnable only after build returns.
		public static void Defer(Action build)
		{
			deferDepth++;
			try
			{
				build();
			}
			finally
			{
				if (--deferDepth == 0)
				{
					while (deferred.Count > 0)
					{
						GameObject[] list = deferred.ToArray();
						deferred.Clear();
						foreach (GameObject go in list)
							Lifecycle.Sync(go);
					}
				}
			}
		}

		public static void MarkAsset(GameObject root)
		{
			root.isAsset = true;
			foreach (Transform child in root.transform.children)
				MarkAsset(child.gameObject);
		}

		public static IEnumerable<GameObject> SceneObjects
		{
			get
			{
				var list = new List<GameObject>();
				foreach (GameObject go in objects.ToArray())
					if (go.transform.m_Parent == null)
						AddTree(go, list);
				return list;
			}
		}

		static void AddTree(GameObject go, List<GameObject> list)
		{
			if (go.destroyed || go.isAsset)
				return;
			list.Add(go);
			foreach (Transform child in go.transform.children)
				AddTree(child.gameObject, list);
		}

		internal static void ScheduleDestroy(Object o)
		{
			if (!pendingDestroy.Contains(o))
				pendingDestroy.Add(o);
		}

		// Runs action in the first later frame at which Time.time >= now + delay.
		internal static void Schedule(float delay, Action action) => scheduled.Add((Time.time + delay, frameCount, action));
	}

	public static class Time
	{
		public static float time { get; internal set; }
		/// <summary>
		/// Here deltaTime is always 1/60 s, and Time.time is the frame count times that step, even
		/// when KeepPace ties frames to the clock; in Unity both follow the measured frame
		/// durations and the time scale.
		/// </summary>
		public static float deltaTime => Runner.FrameTime;
	}

	internal static class Lifecycle
	{
		static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

		// A parameterless method of that name at any accessibility, the most derived first.
		internal static MethodInfo FindMethod(Type type, string name)
		{
			lock (methods)
			{
				if (methods.TryGetValue((type, name), out MethodInfo m))
					return m;
				for (Type t = type; t != null && m == null; t = t.BaseType)
					m = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly,
						null, Type.EmptyTypes, null);
				return methods[(type, name)] = m;
			}
		}

		internal static object Invoke(object target, MethodInfo m)
		{
			try
			{
				return m.Invoke(target, null);
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException ?? e);
			}
			catch (Exception e)
			{
				Debug.LogException(e);
			}
			return null;
		}

		internal static void Guard(Action a)
		{
			try
			{
				a();
			}
			catch (Exception e)
			{
				Debug.LogException(e);
			}
		}

		static void Call(Behaviour b, string name)
		{
			MethodInfo m = FindMethod(b.GetType(), name);
			if (m != null)
				Invoke(b, m);
		}

		internal static void CallAll(string name)
		{
			foreach (Behaviour b in Runner.behaviours.ToArray())
				if (b.started && b.onEnabled && b.Alive)
					Call(b, name);
		}

		// Brings Awake/OnEnable/OnDisable of the object's behaviours in line with its active state.
		internal static void Sync(GameObject go)
		{
			if (go.destroyed || go.isAsset)
				return;
			if (Runner.deferDepth > 0)
			{
				if (!Runner.deferred.Contains(go))
					Runner.deferred.Add(go);
				return;
			}
			foreach (Component c in go.components.ToArray())
			{
				if (go.destroyed)
					return;
				if (c is not Behaviour b || b.destroyed)
					continue;
				bool active = go.activeInHierarchy;
				if (active && !b.awoken)
				{
					b.awoken = true;
					Call(b, "Awake");
					if (b.destroyed || go.destroyed)
						continue;
					active = go.activeInHierarchy;
				}
				bool want = active && b.m_Enabled;
				if (want && !b.onEnabled)
				{
					b.onEnabled = true;
					Call(b, "OnEnable");
				}
				else if (!want && b.onEnabled)
				{
					b.onEnabled = false;
					Call(b, "OnDisable");
				}
			}
			if (!go.activeInHierarchy)
				foreach (Component c in go.components)
					(c as MonoBehaviour)?.KillCoroutines();
		}

		internal static void SyncTree(GameObject go)
		{
			Sync(go);
			foreach (Transform child in go.transform.children.ToArray())
				SyncTree(child.gameObject);
		}

		internal static void DestroyNow(Object o)
		{
			if (o is null || o.destroyed)
				return;
			switch (o)
			{
				case GameObject go:
					go.transform.SetParentRaw(null);
					DestroyTree(go);
					break;
				case Transform t:
					Debug.LogError("A transform goes only with its GameObject: " + t.name + " stays.");
					break;
				case Component c:
					DestroyComponent(c);
					c.go.components.Remove(c);
					break;
				default:
					o.destroyed = true;
					break;
			}
		}

		static void DestroyTree(GameObject go)
		{
			foreach (Transform child in go.transform.children.ToArray())
				DestroyTree(child.gameObject);
			foreach (Component c in go.components.ToArray())
				DestroyComponent(c);
			go.destroyed = true;
		}

		static void DestroyComponent(Component c)
		{
			if (c.destroyed)
				return;
			// Destroying a behaviour here calls only OnDisable, never OnDestroy; Unity also calls
			// OnDestroy on each destroyed behaviour whose object had been active.
			if (c is Behaviour b)
			{
				if (b.onEnabled)
				{
					b.onEnabled = false;
					Call(b, "OnDisable");
				}
				(b as MonoBehaviour)?.KillCoroutines();
			}
			c.destroyed = true;
		}
	}

	/// <summary>
	/// Unity's WaitForSeconds derives from YieldInstruction; this one is a plain class that
	/// Coroutine.Ready recognises by its type.
	/// </summary>
	public sealed class WaitForSeconds
	{
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public class AsyncOperation
	{
		/// <summary>
		/// Unity's AsyncOperation also reports progress, priority and a completed event, which this
		/// stub lacks.
		/// </summary>
		public bool isDone { get; protected internal set; }
		public bool allowSceneActivation { get; set; } = true;
	}

	public sealed class Coroutine
	{
		internal readonly MonoBehaviour owner;
		readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal bool done;
		object waitingOn;
		float resumeAt;
		int yieldFrame;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine)
		{
			this.owner = owner;
			stack.Push(routine);
		}

		internal void Kill()
		{
			done = true;
			stack.Clear();
		}

		internal bool Ready()
		{
			if (!owner.Alive || !owner.go.activeInHierarchy)
			{
				Kill();
				return false;
			}
			switch (waitingOn)
			{
				case Coroutine c: return c.done;
				case AsyncOperation op: return op.isDone;
				case WaitForSeconds _: return Runner.frameCount > yieldFrame && Time.time >= resumeAt;
				default: return Runner.frameCount > yieldFrame;
			}
		}

		// Runs until the next yield (nested IEnumerators run inside) or the end.
		internal void Step()
		{
			while (stack.Count > 0 && !done)
			{
				IEnumerator top = stack.Peek();
				bool more;
				try
				{
					more = top.MoveNext();
				}
				catch (Exception e)
				{
					Debug.LogException(e);
					Kill();
					return;
				}
				if (done)
					return;
				if (!more)
				{
					stack.Pop();
					continue;
				}
				object y = top.Current;
				if (y is IEnumerator nested)
				{
					stack.Push(nested);
					continue;
				}
				waitingOn = y;
				yieldFrame = Runner.frameCount;
				if (y is WaitForSeconds w)
					resumeAt = Time.time + w.seconds;
				return;
			}
			done = true;
		}
	}
}
