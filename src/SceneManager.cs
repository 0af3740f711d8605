/*
 * Loads each listed scene additively, skipping the scene already open; the static flag makes every
 * later instance destroy itself instead.
 */
using UnityEngine;
using System.Collections.Generic;

public class SceneManager : Singleton<SceneManager>
{
	[SerializeField]
	private List<string> m_MergeScene = new List<string>();

	static bool m_Semaphore = false;
	void Awake()
	{
		if (m_Semaphore)
		{
			Destroy(gameObject);
			return;
		}
		m_Semaphore = true;

		var loadedScene = Application.loadedLevelName;
		foreach (string scene in m_MergeScene)
		{
			if (scene == loadedScene) { continue; }
			
			Application.LoadLevelAdditive(scene);
		}
	}
}
