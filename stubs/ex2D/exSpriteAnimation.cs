// Stand-in for ex2D's exSpriteAnimation: remembers which clip plays; there are no frames to show.
using UnityEngine;

public class exSpriteAnimation : MonoBehaviour
{
	string m_Clip;

	public void Play(string clipName)
	{
		m_Clip = clipName;
	}

	public void Stop()
	{
		m_Clip = null;
	}

	public bool IsPlaying(string clipName = null)
	{
		return m_Clip != null && (clipName == null || clipName == m_Clip);
	}
}
