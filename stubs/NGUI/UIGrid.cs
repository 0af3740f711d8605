// Stand-in for NGUI's UIGrid: Reposition lays the active children out in cells, in child order.
using UnityEngine;

public class UIGrid : MonoBehaviour
{
	public enum Arrangement { Horizontal, Vertical }

	public Arrangement arrangement = Arrangement.Horizontal;
	public float cellWidth = 200f;
	public float cellHeight = 200f;

	public void Reposition()
	{
		int n = 0;
		for (int i = 0; i < transform.childCount; ++i)
		{
			Transform t = transform.GetChild(i);
			if (!t.gameObject.activeSelf) continue;
			float z = t.localPosition.z;
			t.localPosition = arrangement == Arrangement.Horizontal ? new Vector3(cellWidth * n, 0f, z) : new Vector3(0f, -cellHeight * n, z);
			++n;
		}
	}
}
