// Stand-in for NGUI's UIInput: the typed text is kept in its label; no keyboard is shown.
using UnityEngine;

public class UIInput : MonoBehaviour
{
	public UILabel label;

	void Awake()
	{
		if (label == null) label = GetComponentInChildren<UILabel>();
		if (label != null) return;
		GameObject go = NGUITools.AddChild(gameObject);
		go.name = "Label";
		label = go.AddComponent<UILabel>();
	}

	public string text
	{
		get { return label != null ? label.text : ""; }
		set { if (label != null) label.text = value; }
	}
}
