using UnityEngine;

/// <summary>
/// Scales a particle effect: particle systems ignore their transform's scale, so the start size
/// and speed of every system under this object are scaled from their prefab values instead.
/// </summary>
public class ParticleEffectAdjust : MonoBehaviour
{
	private ParticleSystem[] m_Particles;

	private float[] m_BaseSizes;

	private float[] m_BaseSpeeds;

	public void Init(float scale)
	{
		if (m_Particles == null)
		{
			m_Particles = GetComponentsInChildren<ParticleSystem>();
			m_BaseSizes = new float[m_Particles.Length];
			m_BaseSpeeds = new float[m_Particles.Length];
			for (int i = 0; i < m_Particles.Length; i++)
			{
				m_BaseSizes[i] = m_Particles[i].startSize;
				m_BaseSpeeds[i] = m_Particles[i].startSpeed;
			}
		}
		for (int i = 0; i < m_Particles.Length; i++)
		{
			m_Particles[i].startSize = m_BaseSizes[i] * scale;
			m_Particles[i].startSpeed = m_BaseSpeeds[i] * scale;
		}
	}
}
