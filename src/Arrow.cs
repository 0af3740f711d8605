using UnityEngine;

/// <summary>
/// Guide arrow: bobs along its own up axis around the point it was played at.
/// </summary>
public class Arrow : MonoBehaviour
{
	[SerializeField]
	private float m_Amplitude = 10f;

	[SerializeField]
	private float m_Speed = 2f;

	private Vector3 m_BasePosition;

	private float m_Time;

	private bool m_Anim;

	private void Update()
	{
		if (m_Anim)
		{
			m_Time += Time.deltaTime;
			transform.position = m_BasePosition + transform.up * (Mathf.Sin(m_Time * m_Speed * Mathf.PI * 2f) * m_Amplitude);
		}
	}

	public void Play(Vector3 pos)
	{
		m_BasePosition = pos;
		m_Time = 0f;
		transform.position = pos;
		m_Anim = true;
	}

	public void Stop()
	{
		m_Anim = false;
		transform.position = m_BasePosition;
	}
}
