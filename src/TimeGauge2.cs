using UnityEngine;

/// <summary>
/// Time gauge: its bar is scaled along x to the share of time left (1 = full).
/// </summary>
public class TimeGauge2 : MonoBehaviour
{
	[SerializeField]
	private Transform m_Bar;

	private float m_FullWidth = -1f;

	public void SetRate(float rate)
	{
		if (m_FullWidth < 0f)
		{
			m_FullWidth = m_Bar.localScale.x;
		}
		Vector3 scale = m_Bar.localScale;
		scale.x = m_FullWidth * Mathf.Clamp(rate, 0f, 1f);
		m_Bar.localScale = scale;
	}
}
