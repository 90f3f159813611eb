// Stand-in for UnityEngine's Transform and RectTransform (hierarchy and world/local pose; no scale).
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// Unlike Unity's Transform, this stub is not enumerable over its children and has no
	/// childCount, GetChild or localScale.
	/// </summary>
	public class Transform : Component
	{
		internal Vector3 m_LocalPosition;
		internal Quaternion m_LocalRotation = Quaternion.identity;
		internal Transform m_Parent;
		internal List<Transform> children = new List<Transform>();

		public Vector3 localPosition
		{
			get { return m_LocalPosition; }
			set { m_LocalPosition = value; }
		}

		public Quaternion localRotation
		{
			get { return m_LocalRotation; }
			set { m_LocalRotation = Quaternion.Normalized(value); }
		}

		public Vector3 position
		{
			get { return m_Parent == null ? m_LocalPosition : m_Parent.TransformPoint(m_LocalPosition); }
			set { m_LocalPosition = m_Parent == null ? value : m_Parent.InverseTransformPoint(value); }
		}

		public Quaternion rotation
		{
			get { return m_Parent == null ? m_LocalRotation : m_Parent.rotation * m_LocalRotation; }
			set { localRotation = m_Parent == null ? value : Quaternion.Inverse(m_Parent.rotation) * value; }
		}

		public Vector3 forward
		{
			get { return rotation * Vector3.forward; }
			set { rotation = Quaternion.LookRotation(value); }
		}

		public Vector3 up => rotation * Vector3.up;

		public Transform parent
		{
			get { return m_Parent; }
			set { SetParent(value, true); }
		}

		public Transform root
		{
			get
			{
				Transform t = this;
				while (t.m_Parent != null)
					t = t.m_Parent;
				return t;
			}
		}

		public bool IsChildOf(Transform other)
		{
			for (Transform t = this; t != null; t = t.m_Parent)
				if (t == other)
					return true;
			return false;
		}

		public void SetParent(Transform newParent) => SetParent(newParent, true);

		public void SetParent(Transform newParent, bool worldPositionStays)
		{
			if (newParent is not null && newParent.IsChildOf(this))
			{
				Debug.LogError("Cannot parent " + name + " under itself or its child.");
				return;
			}
			Vector3 p = position;
			Quaternion r = rotation;
			bool was = gameObject.activeInHierarchy;
			SetParentRaw(newParent);
			if (worldPositionStays)
			{
				position = p;
				rotation = r;
			}
			if (was != gameObject.activeInHierarchy)
				Lifecycle.SyncTree(gameObject);
		}

		internal void SetParentRaw(Transform newParent)
		{
			m_Parent?.children.Remove(this);
			m_Parent = newParent;
			newParent?.children.Add(this);
		}

		public Vector3 TransformPoint(Vector3 p) => position + rotation * p;

		public Vector3 InverseTransformPoint(Vector3 p) => Quaternion.Inverse(rotation) * (p - position);

		public Vector3 InverseTransformDirection(Vector3 d) => Quaternion.Inverse(rotation) * d;

		// Rotates in local space by Euler angles.
		public void Rotate(float xAngle, float yAngle, float zAngle) => localRotation = m_LocalRotation * Quaternion.Euler(xAngle, yAngle, zAngle);

		public void RotateAround(Vector3 point, Vector3 axis, float angle)
		{
			Quaternion q = Quaternion.AngleAxis(angle, axis);
			position = point + q * (position - point);
			rotation = q * rotation;
		}
	}

	/// <summary>
	/// This RectTransform adds nothing to Transform; Unity's anchors, pivot and sizeDelta are
	/// absent.
	/// </summary>
	public sealed class RectTransform : Transform { }
}
