using UnityEngine;

/// <summary>
/// The battle clock: shows the time left on its board and gauge, and sits where each layout puts it.
/// </summary>
public class TimeClock : Singleton<TimeClock>
{
	[SerializeField]
	private TimeBoard m_TimeBoard;

	[SerializeField]
	private TimeGauge2 m_TimeGauge;

	[SerializeField]
	private Vector3 m_SinglePosition;

	[SerializeField]
	private Vector3 m_MultiPosition;

	/// <summary>
	/// Negative values show as zero; the gauge shows the share of battleTimeMax left.
	/// </summary>
	public void SetTime(float remaining)
	{
		if (remaining < 0f)
		{
			remaining = 0f;
		}
		m_TimeBoard.SetTime(remaining);
		if (m_TimeGauge != null)
		{
			m_TimeGauge.SetRate(remaining / GameParams.battleTimeMax);
		}
	}

	public void SetLayout(bool multi)
	{
		transform.localPosition = multi ? m_MultiPosition : m_SinglePosition;
	}
}
