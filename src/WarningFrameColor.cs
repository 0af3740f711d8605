/*
 * Pulses a renderer's material toward yellow in a looping iTween colour tween. Clear stops the
 * tween and sets the colour to fully transparent red.
 */
using UnityEngine;

public class WarningFrameColor : MonoBehaviour
{
	private Material m_Material;

	private bool m_PlayFlag;

	private void Start()
	{
		m_PlayFlag = false;
		// renderer.material gives this renderer its own material instance, so colour changes do
		// not reach other renderers.
		m_Material = base.renderer.material;
		Clear(false);
	}

	public void Clear(bool flag = true)
	{
		// By default, Clear does nothing while idle. Start passes false to force the reset.
		if (flag && !m_PlayFlag)
		{
			return;
		}
		iTween.Stop(base.gameObject);
		iTween.Init(base.gameObject);
		Color color = Color.red;
		color.a = 0f;
		m_PlayFlag = false;
		if (m_Material != null)
		{
			m_Material.color = color;
		}
	}

	public void Play()
	{
		// m_PlayFlag stops repeated Play calls from stacking new tweens.
		if (!m_PlayFlag)
		{
			iTween.ColorTo(base.gameObject, iTween.Hash(new object[6]
			{
				"color",
				Color.yellow,
				"time",
				1f,
				"looptype",
				iTween.LoopType.pingPong
			}));
			m_PlayFlag = true;
		}
	}
}
