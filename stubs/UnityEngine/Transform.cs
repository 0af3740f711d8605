// Stand-in for UnityEngine.Transform: parent/children and local TRS composed through the hierarchy.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component, IEnumerable
	{
		internal Transform m_Parent;
		internal readonly List<Transform> m_Children = new List<Transform>();
		internal Vector3 m_LocalPosition;
		internal Quaternion m_LocalRotation = Quaternion.identity;
		internal Vector3 m_LocalScale = Vector3.one;

		internal Transform() { }

		public Vector3 localPosition { get { return m_LocalPosition; } set { m_LocalPosition = value; } }
		public Quaternion localRotation { get { return m_LocalRotation; } set { m_LocalRotation = value; } }
		public Vector3 localScale { get { return m_LocalScale; } set { m_LocalScale = value; } }
		public Vector3 localEulerAngles { get { return m_LocalRotation.eulerAngles; } set { m_LocalRotation = Quaternion.Euler(value); } }

		public Vector3 position
		{
			get { return m_Parent == null ? m_LocalPosition : m_Parent.TransformPoint(m_LocalPosition); }
			set { m_LocalPosition = m_Parent == null ? value : m_Parent.InverseTransformPoint(value); }
		}

		public Quaternion rotation
		{
			get { return m_Parent == null ? m_LocalRotation : m_Parent.rotation * m_LocalRotation; }
			set { m_LocalRotation = m_Parent == null ? value : Quaternion.Inverse(m_Parent.rotation) * value; }
		}

		public Vector3 lossyScale
		{
			get { return m_Parent == null ? m_LocalScale : Vector3.Scale(m_Parent.lossyScale, m_LocalScale); }
		}

		public Vector3 up { get { return rotation * Vector3.up; } }

		public Transform parent
		{
			get { return m_Parent; }
			set
			{
				Vector3 p = position, s = lossyScale;
				Quaternion r = rotation;
				SetParentLocal(value);
				position = p;
				rotation = r;
				Vector3 ps = value == null ? Vector3.one : value.lossyScale;
				m_LocalScale = new Vector3(Div(s.x, ps.x), Div(s.y, ps.y), Div(s.z, ps.z));
			}
		}

		static float Div(float a, float b) { return b == 0f ? 0f : a / b; }

		// Re-parents keeping the local values, then runs the activation changes this causes.
		internal void SetParentLocal(Transform p)
		{
			if (p == m_Parent) return;
			for (Transform t = p; t != null; t = t.m_Parent)
			{
				if (t == this) { Debug.LogError("Cannot parent " + name + " under its own child"); return; }
			}
			if (m_Parent != null) m_Parent.m_Children.Remove(this);
			m_Parent = p;
			if (p != null) p.m_Children.Add(this);
			EngineLoop.RefreshTree(gameObject);
		}

		public int childCount { get { return m_Children.Count; } }
		public int GetChildCount() { return m_Children.Count; }
		/// <summary>
		/// An index outside the children throws the list's ArgumentOutOfRangeException here, unlike
		/// Unity, which throws a UnityException for a child out of bounds.
		/// </summary>
		public Transform GetChild(int index) { return m_Children[index]; }

		public Transform Find(string name)
		{
			Transform cur = this;
			foreach (string part in name.Split('/'))
			{
				Transform next = null;
				foreach (Transform c in cur.m_Children)
				{
					if (!c.m_Destroyed && c.name == part) { next = c; break; }
				}
				if (next == null) return null;
				cur = next;
			}
			return cur;
		}

		public Transform FindChild(string name) { return Find(name); }

		public IEnumerator GetEnumerator() { return m_Children.ToArray().GetEnumerator(); }

		public Vector3 TransformPoint(Vector3 p)
		{
			Vector3 v = m_LocalPosition + m_LocalRotation * Vector3.Scale(m_LocalScale, p);
			return m_Parent == null ? v : m_Parent.TransformPoint(v);
		}

		public Vector3 InverseTransformPoint(Vector3 p)
		{
			if (m_Parent != null) p = m_Parent.InverseTransformPoint(p);
			Vector3 v = Quaternion.Inverse(m_LocalRotation) * (p - m_LocalPosition);
			return new Vector3(Div(v.x, m_LocalScale.x), Div(v.y, m_LocalScale.y), Div(v.z, m_LocalScale.z));
		}

		// In the object's own axes (Unity's Space.Self default).
		public void Rotate(Vector3 eulerAngles) { m_LocalRotation = m_LocalRotation * Quaternion.Euler(eulerAngles); }
	}
}
