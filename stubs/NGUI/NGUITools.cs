// Stand-in for NGUI's NGUITools: activation, child creation and destruction helpers.
using UnityEngine;

public static class NGUITools
{
	public static GameObject AddChild(GameObject parent)
	{
		return Attach(parent, new GameObject());
	}

	public static GameObject AddChild(GameObject parent, GameObject prefab)
	{
		if (prefab == null) return null;
		return Attach(parent, (GameObject)Object.Instantiate(prefab));
	}

	static GameObject Attach(GameObject parent, GameObject go)
	{
		Transform t = go.transform;
		if (parent != null)
		{
			t.parent = parent.transform;
			go.layer = parent.layer;
		}
		t.localPosition = Vector3.zero;
		t.localRotation = Quaternion.identity;
		t.localScale = Vector3.one;
		return go;
	}

	public static void SetActive(GameObject go, bool state)
	{
		if (go == null) return;
		if (state) Activate(go.transform);
		else go.SetActive(false);
	}

	// Children that are all inactive are switched on too, down the tree; a child already on means
	// the inner states were chosen and are left alone.
	static void Activate(Transform t)
	{
		t.gameObject.SetActive(true);
		for (int i = 0; i < t.childCount; ++i)
		{
			if (t.GetChild(i).gameObject.activeSelf) return;
		}
		for (int i = 0; i < t.childCount; ++i)
		{
			Activate(t.GetChild(i));
		}
	}

	public static void SetActiveChildren(GameObject go, bool state)
	{
		if (go == null) return;
		Transform t = go.transform;
		for (int i = 0; i < t.childCount; ++i)
		{
			SetActive(t.GetChild(i).gameObject, state);
		}
	}

	public static void Destroy(Object obj)
	{
		if (obj == null) return;
		GameObject go = obj as GameObject;
		if (go != null) go.transform.parent = null;
		Object.Destroy(obj);
	}
}
