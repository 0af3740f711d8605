using UnityEngine;

/// <summary>
/// The bottle beside the ring, placed where each layout puts it.
/// </summary>
public class BottleUI : Singleton<BottleUI>
{
	[SerializeField]
	private Vector3 m_SinglePosition;

	[SerializeField]
	private Vector3 m_MultiPosition;

	public void SetLayout(bool multi)
	{
		transform.localPosition = multi ? m_MultiPosition : m_SinglePosition;
	}
}
