// Stand-in for ex2D's sprites (exSpriteBase, exSprite, exSpriteFont, exSpriteBorder): keep colour, scale, flip, atlas and text; no mesh is built.
using UnityEngine;

public class exSpriteBase : MonoBehaviour
{
	public Color color = Color.white;
	public Vector2 scale = Vector2.one;
	bool m_HFlipped;

	public bool isHFlipped
	{
		get { return m_HFlipped; }
	}

	public void HFlip()
	{
		m_HFlipped = !m_HFlipped;
	}

	// ex2D rebuilds the mesh here; nothing is drawn, so the kept state is already all there is.
	public void Commit()
	{
	}
}

public class exSprite : exSpriteBase
{
	public exAtlas atlas;

	public void SetSprite(exAtlas atlas, int index, bool useTextureOffset)
	{
		if (atlas == null || index < 0 || index >= atlas.elements.Length)
		{
			Debug.LogWarning("exSprite.SetSprite: no element " + index + " in atlas " + (atlas != null ? atlas.name : "null"));
		}
		this.atlas = atlas;
	}
}

public class exSpriteFont : exSpriteBase
{
	public string text = "";
}

public class exSpriteBorder : exSpriteBase
{
}
