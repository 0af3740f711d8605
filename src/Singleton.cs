/*
 * GetInstance gives null until Awake runs; each later Awake replaces the stored instance.
 */
using UnityEngine;

public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
{
	private static T m_Instance;

	public static T GetInstance()
	{
		return m_Instance;
	}

	protected virtual void Init()
	{
		m_Instance = this as T;
	}

	void Awake()
	{
		Init();
	}
}
