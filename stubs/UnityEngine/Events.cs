// Stand-in for UnityEngine.Events: UnityEvent with 0-2 arguments, UnityAction delegates and inspector (persistent) listeners.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine.Events
{
	public delegate void UnityAction();
	public delegate void UnityAction<T0>(T0 arg0);
	public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

	[Serializable]
	public abstract class UnityEventBase
	{
		readonly List<(Object target, string method)> persistent = new List<(Object, string)>();
		readonly List<Delegate> calls = new List<Delegate>();

		// Clears the listeners added at run time; inspector listeners stay.
		public void RemoveAllListeners() => calls.Clear();

		// A listener as the inspector sets it: re-pointed at the clone's counterpart on Instantiate.
		public void AddPersistentListener(Object target, string method) => persistent.Add((target, method));

		internal void CopyPersistentFrom(UnityEventBase src, Dictionary<Object, Object> map)
		{
			foreach (var (target, method) in src.persistent)
				persistent.Add((target is not null && map.TryGetValue(target, out Object t) ? t : target, method));
		}

		protected void AddCall(Delegate d) => calls.Add(d);

		protected void RemoveCall(Delegate d) => calls.RemoveAll(c => c.Equals(d));

		// Persistent listeners first, then run-time ones, over a snapshot; destroyed targets are skipped.
		protected void InvokeAll(Action<Delegate> call)
		{
			foreach (var (target, method) in persistent.ToArray())
			{
				if (!target)
					continue;
				// Persistent listeners are called with no arguments, even on UnityEvent<T0> and
				// UnityEvent<T0, T1>, whereas Unity can pass the invoked values on to a dynamic
				// persistent listener.
				MethodInfo m = Lifecycle.FindMethod(target.GetType(), method);
				if (m == null)
					Debug.LogError("UnityEvent: no method " + method + " on " + target);
				else
					Lifecycle.Invoke(target, m);
			}
			foreach (Delegate d in calls.ToArray())
			{
				if (d.Target is Object o && !o)
					continue;
				Lifecycle.Guard(() => call(d));
			}
		}
	}

	[Serializable]
	public class UnityEvent : UnityEventBase
	{
		public void AddListener(UnityAction call) => AddCall(call);
		public void RemoveListener(UnityAction call) => RemoveCall(call);
		public void Invoke() => InvokeAll(d => ((UnityAction)d)());
	}

	[Serializable]
	public class UnityEvent<T0> : UnityEventBase
	{
		public void AddListener(UnityAction<T0> call) => AddCall(call);
		public void RemoveListener(UnityAction<T0> call) => RemoveCall(call);
		public void Invoke(T0 arg0) => InvokeAll(d => ((UnityAction<T0>)d)(arg0));
	}

	[Serializable]
	public class UnityEvent<T0, T1> : UnityEventBase
	{
		public void AddListener(UnityAction<T0, T1> call) => AddCall(call);
		public void RemoveListener(UnityAction<T0, T1> call) => RemoveCall(call);
		public void Invoke(T0 arg0, T1 arg1) => InvokeAll(d => ((UnityAction<T0, T1>)d)(arg0, arg1));
	}
}
