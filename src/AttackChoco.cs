using UnityEngine;

/// <summary>
/// The sweet a combo builds up: it waits by its own ring, grows with each further combo, and
/// once played flies to the opponent's ring and is gone.
/// </summary>
public class AttackChoco : MonoBehaviour
{
	[SerializeField]
	private float m_RivalScale = 0.5f;

	[SerializeField]
	private float m_GrowStep = 0.25f;

	[SerializeField]
	private float m_MaxSize = 2f;

	[SerializeField]
	private float m_FlyTime = 0.5f;

	private Vector3 m_Destination;

	private Vector3 m_BaseScale;

	private float m_Size = 1f;

	private bool m_Flying;

	/// <summary>
	/// The rival's sweet is drawn smaller, as its ring is.
	/// </summary>
	public void Init(Vector3 srcPosition, Vector3 dstPosition, bool rival)
	{
		transform.position = srcPosition;
		m_Destination = dstPosition;
		m_BaseScale = transform.localScale * (rival ? m_RivalScale : 1f);
		m_Size = 1f;
		transform.localScale = m_BaseScale;
	}

	public void ApplyBigSize()
	{
		if (m_Flying)
		{
			return;
		}
		m_Size += m_GrowStep;
		if (m_Size > m_MaxSize)
		{
			m_Size = m_MaxSize;
		}
		transform.localScale = m_BaseScale * m_Size;
	}

	public void Play()
	{
		m_Flying = true;
		iTween.MoveTo(gameObject, iTween.Hash(
			"position", m_Destination,
			"time", m_FlyTime,
			"easetype", iTween.EaseType.easeInCubic,
			"oncomplete", (System.Action<Vector3>)delegate(Vector3 v)
			{
				Destroy(gameObject);
			}));
	}
}
