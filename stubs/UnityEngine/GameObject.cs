// Stand-in for UnityEngine's GameObject, Component, Behaviour and MonoBehaviour (hierarchy, components, coroutines).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool m_Active = true;
		internal bool dontDestroy;
		internal bool isAsset;

		public int layer { get; set; }

		public GameObject(string name) : this(name, true, false) { }

		// A RectTransform among the components takes the Transform's place.
		public GameObject(string name, params Type[] components) : this(name, true, Array.IndexOf(components, typeof(RectTransform)) >= 0)
		{
			foreach (Type t in components)
				if (t != typeof(RectTransform))
					AddComponent(t);
		}

		internal GameObject(string name, bool active, bool rect)
		{
			m_Name = name;
			m_Active = active;
			Attach(rect ? new RectTransform() : new Transform());
			Runner.objects.Add(this);
			Lifecycle.Sync(this);
		}

		public Transform transform => (Transform)components[0];

		public bool activeSelf => m_Active;

		public bool activeInHierarchy
		{
			get
			{
				for (Transform t = transform; t != null; t = t.m_Parent)
					if (!t.gameObject.m_Active)
						return false;
				return true;
			}
		}

		public void SetActive(bool value)
		{
			if (m_Active == value)
				return;
			bool was = activeInHierarchy;
			m_Active = value;
			if (was != activeInHierarchy)
				Lifecycle.SyncTree(this);
		}

		internal Component Attach(Component c)
		{
			c.go = this;
			components.Add(c);
			if (c is Behaviour b)
				Runner.behaviours.Add(b);
			return c;
		}

		internal Component AddComponentRaw(Type type) => Attach((Component)Cloner.FillNulls(Activator.CreateInstance(type, true)));

		public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

		public Component AddComponent(Type type)
		{
			Component c = AddComponentRaw(type);
			Lifecycle.Sync(this);
			return c;
		}

		public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));

		public Component GetComponent(Type type)
		{
			foreach (Component c in components)
				if (!c.destroyed && type.IsInstanceOfType(c))
					return c;
			return null;
		}

		public T[] GetComponents<T>()
		{
			var list = new List<T>();
			Collect(list, false, true);
			return list.ToArray();
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			var list = new List<T>();
			Collect(list, true, includeInactive);
			return list.ToArray();
		}

		void Collect<T>(List<T> list, bool children, bool includeInactive)
		{
			if (!includeInactive && !activeInHierarchy)
				return;
			foreach (Component c in components)
				if (!c.destroyed && c is T t)
					list.Add(t);
			if (children)
				foreach (Transform child in transform.children)
					child.gameObject.Collect(list, true, includeInactive);
		}

		// Calls the named parameterless method on every component that has one.
		public void SendMessage(string methodName)
		{
			// Unity sends no message to an inactive GameObject, but this stub calls the method on
			// matching components whether or not the object is active.
			bool found = false;
			foreach (Component c in components.ToArray())
			{
				MethodInfo m = Lifecycle.FindMethod(c.GetType(), methodName);
				if (m == null || c.destroyed)
					continue;
				found = true;
				Lifecycle.Invoke(c, m);
			}
			if (!found)
				Debug.LogError("No component of " + m_Name + " has a method " + methodName + " to call.");
		}
	}

	public class Component : Object
	{
		internal GameObject go;

		public GameObject gameObject => go;

		public Transform transform => go.transform;

		internal override bool Alive => !destroyed && go is not null && !go.destroyed;

		public T GetComponent<T>() => go.GetComponent<T>();
		public T[] GetComponents<T>() => go.GetComponents<T>();
		public T GetComponentInChildren<T>(bool includeInactive)
		{
			T[] all = go.GetComponentsInChildren<T>(includeInactive);
			return all.Length > 0 ? all[0] : default;
		}
	}

	public class Behaviour : Component
	{
		internal bool m_Enabled = true;
		internal bool awoken, started, onEnabled;

		public bool enabled
		{
			get { return m_Enabled; }
			set
			{
				if (m_Enabled == value)
					return;
				m_Enabled = value;
				if (Alive)
					Lifecycle.Sync(go);
			}
		}
	}

	public class MonoBehaviour : Behaviour
	{
		// Runs the routine at once up to its first yield; later steps run each frame after Update.
		public Coroutine StartCoroutine(IEnumerator routine)
		{
			if (routine == null)
				throw new ArgumentNullException(nameof(routine));
			if (!Alive || !go.activeInHierarchy)
			{
				Debug.LogError("A coroutine cannot start on " + (go is null ? "" : go.m_Name) + " while it is inactive.");
				return null;
			}
			var c = new Coroutine(this, routine);
			Runner.coroutines.Add(c);
			c.Step();
			return c;
		}

		internal void KillCoroutines()
		{
			foreach (Coroutine c in Runner.coroutines)
				if (c.owner == this)
					c.Kill();
		}

		public static void print(object message) => Debug.Log(message);
	}
}
