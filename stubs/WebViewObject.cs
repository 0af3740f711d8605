// Stand-in for the native web view plug-in (WebViewObject): keeps the URL, margins and visibility; nothing is loaded or drawn.
using System;
using UnityEngine;

public class WebViewObject : MonoBehaviour
{
	Action<string> m_Callback;

	public string Url { get; private set; }
	public bool Visible { get; private set; }
	// Left, top, right, bottom, in screen pixels.
	public int[] Margins { get; private set; }

	public void Init(Action<string> callback)
	{
		m_Callback = callback;
	}

	public void LoadURL(string url)
	{
		Url = url;
	}

	public void SetMargins(int left, int top, int right, int bottom)
	{
		Margins = new int[] { left, top, right, bottom };
	}

	public void SetVisibility(bool visible)
	{
		Visible = visible;
	}

	// A page's Unity.call(message): the host delivers page messages here.
	public void CallFromJS(string message)
	{
		if (m_Callback != null) m_Callback(message);
	}
}
