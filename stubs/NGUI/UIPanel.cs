// Stand-in for NGUI's UIPanel, UIDraggablePanel, UIScrollBar and UIDragPanelContents: clip rectangle and scroll state; nothing is drawn or dragged.
using UnityEngine;

public class UIPanel : MonoBehaviour
{
	// Centre x, y and size x, y of the clipped area, in the panel's local space.
	public Vector4 clipRange;
}

public class UIScrollBar : MonoBehaviour
{
	float m_Value;

	public float scrollValue
	{
		get { return m_Value; }
		set { m_Value = Mathf.Clamp01(value); }
	}
}

public class UIDragPanelContents : MonoBehaviour
{
}

public class UIDraggablePanel : MonoBehaviour
{
	public UIScrollBar horizontalScrollBar;
	public UIScrollBar verticalScrollBar;
	UIPanel m_Panel;

	public UIPanel panel
	{
		get
		{
			if (m_Panel == null) m_Panel = GetComponent<UIPanel>();
			if (m_Panel == null) m_Panel = gameObject.AddComponent<UIPanel>();
			return m_Panel;
		}
	}

	// Widgets have no size here, so the content is the spread of the active objects under the panel.
	public void UpdateScrollbars(bool recalculateBounds)
	{
		Vector3 min = Vector3.one * float.MaxValue, max = Vector3.one * float.MinValue;
		bool any = false;
		foreach (Transform t in GetComponentsInChildren<Transform>())
		{
			if (t == transform) continue;
			Vector3 p = transform.InverseTransformPoint(t.position);
			min = Vector3.Min(min, p);
			max = Vector3.Max(max, p);
			any = true;
		}
		if (!any) return;
		Vector4 clip = panel.clipRange;
		// Horizontal runs from the left edge, vertical from the top edge.
		SetBar(horizontalScrollBar, clip.x - clip.z / 2f - min.x, max.x - min.x, clip.z);
		SetBar(verticalScrollBar, max.y - (clip.y + clip.w / 2f), max.y - min.y, clip.w);
	}

	static void SetBar(UIScrollBar bar, float offset, float content, float view)
	{
		if (bar == null) return;
		bar.scrollValue = content > view ? offset / (content - view) : 0f;
	}
}
