// Stand-in for NGUI's UIButton and UIButtonMessage: the enabled state lives on the collider; a click sends the named message.
using UnityEngine;

public class UIButton : MonoBehaviour
{
	bool m_Enabled = true;

	// As in NGUI, a disabled button is one whose collider no longer takes touches.
	public bool isEnabled
	{
		get
		{
			Collider c = collider;
			return c != null ? c.enabled : m_Enabled;
		}
		set
		{
			m_Enabled = value;
			Collider c = collider;
			if (c != null) c.enabled = value;
		}
	}
}

public class UIButtonMessage : MonoBehaviour
{
	public GameObject target;
	public string functionName;

	// What NGUI's camera sends to the touched button; tests call it for a click.
	public void OnClick()
	{
		if (!enabled || !gameObject.activeInHierarchy || string.IsNullOrEmpty(functionName)) return;
		UIButton button = GetComponent<UIButton>();
		if (button != null && !button.isEnabled) return;
		GameObject receiver = target != null ? target : gameObject;
		receiver.SendMessage(functionName, gameObject, SendMessageOptions.DontRequireReceiver);
	}
}
