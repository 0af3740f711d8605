// Stand-in for NGUI's AnimatedAlpha: hands its alpha to the widget on the same object each frame.
using UnityEngine;

public class AnimatedAlpha : MonoBehaviour
{
	public float alpha = 1f;

	void LateUpdate()
	{
		UIWidget w = GetComponent<UIWidget>();
		if (w != null) w.alpha = alpha;
	}
}
