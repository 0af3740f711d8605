using UnityEngine;

/// <summary>
/// Put on a particle effect prefab so each instance removes itself once its system has finished.
/// </summary>
public class ParticleWatcher : MonoBehaviour
{
	private ParticleSystem m_Particle;

	private void Awake()
	{
		m_Particle = GetComponent<ParticleSystem>();
	}

	private void Update()
	{
		if (m_Particle == null || !m_Particle.IsAlive())
		{
			Destroy(gameObject);
		}
	}
}
