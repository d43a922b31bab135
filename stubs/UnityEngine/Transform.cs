// Stand-in for the Unity engine (not Unity's code): the transform hierarchy, without rotation:
// a world position is the parent's world position plus the local one.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component
	{
		internal Transform m_parent;
		internal readonly List<Transform> m_children = new List<Transform>();
		Vector3 m_localPosition;
		public Vector3 localScale = Vector3.one;

		// A position that holds NaN is refused with an error, and the old one kept, as Unity does.
		public Vector3 localPosition
		{
			get { return m_localPosition; }
			set
			{
				if (float.IsNaN(value.x) || float.IsNaN(value.y) || float.IsNaN(value.z))
					Debug.LogError("transform.position assignment attempted for '" + name + "' is not valid. Input position is " + value + ".");
				else m_localPosition = value;
			}
		}

		public Vector3 position
		{
			get { return m_parent == null ? localPosition : m_parent.position + localPosition; }
			set { localPosition = m_parent == null ? value : value - m_parent.position; }
		}

		public Transform parent { get { return m_parent; } set { SetParent(value); } }

		// Keeps the world position, as Unity's SetParent does by default.
		public void SetParent(Transform p_parent)
		{
			if (p_parent == m_parent) return;
			Vector3 worldPosition = position;
			bool wasActive = gameObject.activeInHierarchy;
			if (m_parent != null) m_parent.m_children.Remove(this);
			m_parent = p_parent;
			if (p_parent != null) p_parent.m_children.Add(this);
			position = worldPosition;
			if (wasActive != gameObject.activeInHierarchy) gameObject.OnHierarchyActiveChanged(!wasActive);
		}

		public int childCount { get { return m_children.Count; } }
		public Transform GetChild(int p_index) { return m_children[p_index]; }
		public int GetSiblingIndex() { return m_parent == null ? 0 : m_parent.m_children.IndexOf(this); }

		public void SetSiblingIndex(int p_index)
		{
			if (m_parent == null) return;
			m_parent.m_children.Remove(this);
			m_parent.m_children.Insert(System.Math.Min(System.Math.Max(p_index, 0), m_parent.m_children.Count), this);
		}

		public Transform Find(string p_name)
		{
			foreach (Transform child in m_children)
				if (child.name == p_name) return child;
			return null;
		}

		public Transform FindChild(string p_name) { return Find(p_name); }
	}

	public class RectTransform : Transform
	{
		public Vector2 sizeDelta;

		public Vector2 anchoredPosition
		{
			get { return localPosition; }
			set { localPosition = new Vector3(value.x, value.y, localPosition.z); }
		}

		public Rect rect { get { return new Rect(-sizeDelta.x / 2, -sizeDelta.y / 2, sizeDelta.x, sizeDelta.y); } }
	}
}
