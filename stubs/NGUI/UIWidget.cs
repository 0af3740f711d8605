// Stand-in for NGUI's widgets (UIWidget, UILabel, UISprite, UISlicedSprite, UIFilledSprite): keep text, sprite name and colour; nothing is drawn.
using UnityEngine;

public class UIWidget : MonoBehaviour
{
	public Color color = Color.white;

	public float alpha
	{
		get { return color.a; }
		set { color.a = value; }
	}
}

public class UILabel : UIWidget
{
	string m_Text = "";

	public string text
	{
		get { return m_Text; }
		set { m_Text = value ?? ""; }
	}
}

public class UISprite : UIWidget
{
	public string spriteName;
}

public class UISlicedSprite : UISprite
{
}

public class UIFilledSprite : UISprite
{
}
