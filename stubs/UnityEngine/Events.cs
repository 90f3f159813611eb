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
		internal readonly List<Delegate> calls = new List<Delegate>();

		// Clears the listeners added at run time; inspector listeners stay.
		public void RemoveAllListeners() => calls.Clear();

		// A listener as the inspector sets it: re-pointed at the clone's counterpart on Instantiate.
		public void AddPersistentListener(Object target, string method) => persistent.Add((target, method));

		internal void CopyPersistentFrom(UnityEventBase src, Dictionary<Object, Object> map)
		{
			foreach (var (target, method) in src.persistent)
				persistent.Add((map != null && target is not null && map.TryGetValue(target, out Object t) ? t : target, method));
		}

		protected void AddCall(Delegate d)
		{
			if (d != null)
				calls.Add(d);
		}

		protected void RemoveCall(Delegate d) => calls.RemoveAll(c => c.Equals(d));

		// Persistent listeners first, then run-time ones, over a snapshot; destroyed targets are skipped.
		protected void InvokeAll(object[] args, Action<Delegate> call)
		{
			foreach (var (target, method) in persistent.ToArray())
			{
				if (!target)
					continue;
				MethodInfo m = FindMethod(target.GetType(), method, args);
				if (m == null)
					Debug.LogError("UnityEvent: no method " + method + " on " + target);
				else
					Lifecycle.Invoke(target, m, m.GetParameters().Length == 0 ? null : args);
			}
			foreach (Delegate d in calls.ToArray())
			{
				if (d.Target is Object o && !o)
					continue;
				Lifecycle.Guard(() => call(d));
			}
		}

		static MethodInfo FindMethod(Type type, string name, object[] args)
		{
			MethodInfo none = null;
			for (Type t = type; t != null; t = t.BaseType)
			{
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (m.Name != name)
						continue;
					ParameterInfo[] ps = m.GetParameters();
					if (ps.Length == 0)
						none ??= m;
					else if (ps.Length == args.Length && Fits(ps, args))
						return m;
				}
			}
			return none;
		}

		static bool Fits(ParameterInfo[] ps, object[] args)
		{
			for (int i = 0; i < ps.Length; i++)
				if (args[i] == null ? ps[i].ParameterType.IsValueType : !ps[i].ParameterType.IsInstanceOfType(args[i]))
					return false;
			return true;
		}
	}

	[Serializable]
	public class UnityEvent : UnityEventBase
	{
		public void AddListener(UnityAction call) => AddCall(call);
		public void RemoveListener(UnityAction call) => RemoveCall(call);
		public void Invoke() => InvokeAll(Array.Empty<object>(), d => ((UnityAction)d)());
	}

	[Serializable]
	public class UnityEvent<T0> : UnityEventBase
	{
		public void AddListener(UnityAction<T0> call) => AddCall(call);
		public void RemoveListener(UnityAction<T0> call) => RemoveCall(call);
		public void Invoke(T0 arg0) => InvokeAll(new object[] { arg0 }, d => ((UnityAction<T0>)d)(arg0));
	}

	[Serializable]
	public class UnityEvent<T0, T1> : UnityEventBase
	{
		public void AddListener(UnityAction<T0, T1> call) => AddCall(call);
		public void RemoveListener(UnityAction<T0, T1> call) => RemoveCall(call);
		public void Invoke(T0 arg0, T1 arg1) => InvokeAll(new object[] { arg0, arg1 }, d => ((UnityAction<T0, T1>)d)(arg0, arg1));
	}
}
