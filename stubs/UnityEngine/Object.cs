// Stand-in for UnityEngine.Object, ScriptableObject and the serialization attributes (fake null, Instantiate, Destroy).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine.Events;

namespace UnityEngine
{
	[AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
	[AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }

	/// <summary>
	/// Unity's CreateAssetMenuAttribute also has an order property; this stub offers only fileName
	/// and menuName.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class)]
	public sealed class CreateAssetMenuAttribute : Attribute
	{
		public string fileName { get; set; }
		public string menuName { get; set; }
	}

	public class Object
	{
		internal string m_Name = "";
		internal bool destroyed;

		public string name
		{
			get { return this is Component c ? c.gameObject.m_Name : m_Name; }
			set { if (this is Component c) c.gameObject.m_Name = value; else m_Name = value; }
		}

		internal virtual bool Alive => !destroyed;

		public static implicit operator bool(Object o) => o is not null && o.Alive;

		public static bool operator ==(Object a, Object b)
		{
			if (a is null || b is null)
				return (a is null || !a.Alive) && (b is null || !b.Alive);
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b) => !(a == b);

		public override bool Equals(object o) => o is Object other ? this == other : o == null && !Alive;

		public override int GetHashCode() => RuntimeHelpers.GetHashCode(this);

		public override string ToString() => Alive ? name + " (" + GetType().FullName + ")" : "null";

		public static Object Instantiate(Object original) => Cloner.Clone(original);

		public static T Instantiate<T>(T original) where T : Object => (T)Cloner.Clone(original);

		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object =>
			(T)Cloner.Clone(original, position, rotation);

		public static void Destroy(Object obj)
		{
			if (obj)
				Runner.ScheduleDestroy(obj);
		}

		public static void DestroyImmediate(Object obj) => Lifecycle.DestroyNow(obj);

		/// <summary>
		/// allowDestroyingAssets is ignored in this stub, and both overloads destroy whatever they
		/// are given; Unity refuses to destroy an asset unless that argument is true.
		/// </summary>
		public static void DestroyImmediate(Object obj, bool allowDestroyingAssets) => Lifecycle.DestroyNow(obj);

		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject ?? (target as Component)?.gameObject;
			// Given a child object, this stub marks its root to survive scene loads; Unity only
			// warns that DontDestroyOnLoad works for root GameObjects or components on them.
			if (go)
				go.transform.root.gameObject.dontDestroy = true;
		}
	}

	public class ScriptableObject : Object
	{
		/// <summary>
		/// No Awake or OnEnable runs on the new instance here, unlike Unity's CreateInstance, which
		/// calls both.
		/// </summary>
		public static ScriptableObject CreateInstance(Type type) => (ScriptableObject)Cloner.FillNulls(Activator.CreateInstance(type, true));
	}

	// Copies serialized state as Unity's serializer does when it clones an object.
	internal static class Cloner
	{
		static readonly Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();
		static readonly Assembly engine = typeof(Object).Assembly;
		static readonly MethodInfo memberwiseClone = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);

		static bool IsSerializableType(Type t) => t.IsDefined(typeof(SerializableAttribute), false);

		internal static Object Clone(Object original, Vector3? position = null, Quaternion? rotation = null)
		{
			if (original is null || !original.Alive)
				throw new ArgumentException("Instantiate was given no object to copy.");
			if (original is GameObject || original is Component)
			{
				GameObject srcRoot = original as GameObject ?? ((Component)original).gameObject;
				var map = new Dictionary<Object, Object>();
				GameObject root = null;
				Runner.Defer(() =>
				{
					root = CloneTree(srcRoot, map);
					CopyComponents(map);
					root.m_Name = srcRoot.m_Name + "(Clone)";
					root.transform.position = position ?? srcRoot.transform.position;
					root.transform.rotation = rotation ?? srcRoot.transform.rotation;
				});
				return map[original];
			}
			Object copy = (Object)Activator.CreateInstance(original.GetType(), true);
			CopyFields(original, copy, new Dictionary<Object, Object> { [original] = copy });
			copy.m_Name = original.m_Name + "(Clone)";
			return copy;
		}

		static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map)
		{
			var go = new GameObject(src.m_Name, src.activeSelf, src.transform is RectTransform);
			go.layer = src.layer;
			map[src] = go;
			map[src.transform] = go.transform;
			foreach (Component c in src.components)
			{
				if (c is Transform || c.destroyed)
					continue;
				map[c] = go.AddComponentRaw(c.GetType());
			}
			foreach (Transform child in src.transform.children)
				CloneTree(child.gameObject, map).transform.SetParentRaw(go.transform);
			return go;
		}

		static void CopyComponents(Dictionary<Object, Object> map)
		{
			foreach (var pair in new List<KeyValuePair<Object, Object>>(map))
			{
				if (pair.Key is Transform st)
				{
					var dt = (Transform)pair.Value;
					dt.m_LocalPosition = st.m_LocalPosition;
					dt.m_LocalRotation = st.m_LocalRotation;
				}
				else if (pair.Key is Component)
				{
					if (pair.Key is Behaviour sb)
						((Behaviour)pair.Value).m_Enabled = sb.m_Enabled;
					CopyFields(pair.Key, pair.Value, map);
				}
			}
		}

		internal static void CopyFields(object src, object dst, Dictionary<Object, Object> map)
		{
			foreach (FieldInfo f in Fields(src.GetType()))
			{
				object v = f.GetValue(src);
				if (typeof(UnityEventBase).IsAssignableFrom(f.FieldType))
				{
					// Runtime listeners are not serialized: the copy keeps the event its constructor made.
					var ev = (UnityEventBase)f.GetValue(dst);
					Type et = v?.GetType() ?? f.FieldType;
					if (ev == null && !et.IsAbstract)
						f.SetValue(dst, ev = (UnityEventBase)New(et));
					if (ev != null && v != null)
						ev.CopyPersistentFrom((UnityEventBase)v, map);
					continue;
				}
				f.SetValue(dst, v == null ? Empty(f) : Copy(v, map));
			}
		}

		// Unity's serializer never leaves a string, list, array, UnityEvent or serializable class null:
		// new components and ScriptableObjects get empty ones.
		internal static object FillNulls(object o, int depth = 0)
		{
			foreach (FieldInfo f in Fields(o.GetType()))
				if (f.GetValue(o) == null && !f.FieldType.IsAbstract)
				{
					object v = Empty(f);
					f.SetValue(o, v);
					if (v != null && depth < 7 && !f.FieldType.IsArray && !f.FieldType.IsGenericType && v is not string && v is not UnityEventBase)
						FillNulls(v, depth + 1);
				}
			return o;
		}

		// Stand-in types keep their nulls.
		static object Empty(FieldInfo f)
		{
			Type t = f.FieldType;
			if (f.DeclaringType.Assembly == engine)
				return null;
			if (t == typeof(string))
				return "";
			if (t.IsArray)
				return Array.CreateInstance(t.GetElementType(), 0);
			if (typeof(Object).IsAssignableFrom(t))
				return null;
			return t.IsGenericType ? Activator.CreateInstance(t) : New(t);
		}

		static object New(Type t) => t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes) != null
			? Activator.CreateInstance(t, true) : RuntimeHelpers.GetUninitializedObject(t);

		static object Copy(object v, Dictionary<Object, Object> map)
		{
			switch (v)
			{
				case null:
					return null;
				case Object o:
					return map.TryGetValue(o, out Object mapped) ? mapped : o;
				case string _:
					return v;
				case UnityEventBase e:
					var ev = (UnityEventBase)Activator.CreateInstance(e.GetType(), true);
					ev.CopyPersistentFrom(e, map);
					return ev;
				case Array a:
					var arr = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
					for (int i = 0; i < a.Length; i++)
						arr.SetValue(Copy(a.GetValue(i), map), i);
					return arr;
				case IList list when v.GetType().IsGenericType && v.GetType().GetGenericTypeDefinition() == typeof(List<>):
					var nl = (IList)Activator.CreateInstance(v.GetType());
					foreach (object item in list)
						nl.Add(Copy(item, map));
					return nl;
			}
			Type t = v.GetType();
			if (t.IsPrimitive || t.IsEnum || t.Assembly == engine && t.IsValueType || !IsSerializableType(t))
				return v;
			// Structs: a fresh box with every field; classes: a fresh instance as its constructor makes it.
			object copy = t.IsValueType ? memberwiseClone.Invoke(v, null) : New(t);
			CopyFields(v, copy, map);
			return copy;
		}

		// Serialized fields: public or [SerializeField], not static/readonly/[NonSerialized], of a
		// type Unity serializes. Stand-in components (this assembly) also keep their private state.
		static FieldInfo[] Fields(Type type)
		{
			lock (fieldCache)
			{
				if (fieldCache.TryGetValue(type, out FieldInfo[] found))
					return found;
				var list = new List<FieldInfo>();
				for (Type t = type; t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType)
				{
					if (t == typeof(Component) || t == typeof(Behaviour) || t == typeof(MonoBehaviour) || t == typeof(Transform))
						continue;
					foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					{
						if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false))
							continue;
						if (!(f.IsPublic || f.IsDefined(typeof(SerializeField)) || t.Assembly == engine))
							continue;
						if (Serializable(f.FieldType))
							list.Add(f);
					}
				}
				return fieldCache[type] = list.ToArray();
			}
		}

		static bool Serializable(Type t)
		{
			if (t.IsArray)
				return t.GetArrayRank() == 1 && Serializable(t.GetElementType());
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
				return Serializable(t.GetGenericArguments()[0]);
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t) || typeof(UnityEventBase).IsAssignableFrom(t))
				return true;
			if (t.Assembly == engine && t.IsValueType)
				return true;
			return !t.IsAbstract && !t.IsInterface && !typeof(Delegate).IsAssignableFrom(t) && !t.IsGenericType && IsSerializableType(t) && t != typeof(object);
		}
	}
}
