using UnityEngine;

/// <summary>
/// The battle clock: shows the time left on its board, and sits where each layout puts it.
/// </summary>
public class TimeClock : Singleton<TimeClock>
{
	[SerializeField]
	private TimeBoard m_TimeBoard;

	[SerializeField]
	private Vector3 m_SinglePosition;

	[SerializeField]
	private Vector3 m_MultiPosition;

	public void SetTime(float remaining)
	{
		m_TimeBoard.SetTime(remaining);
	}

	public void SetLayout(bool multi)
	{
		transform.localPosition = multi ? m_MultiPosition : m_SinglePosition;
	}
}
