// Stand-in for Unity's audio (AudioSource, AudioClip): playback state follows the clip's length; nothing is heard.
using System;

namespace UnityEngine
{
	public class AudioClip : Object
	{
		// Blank: every clip lasts 1 second.
		public float length { get { return 1f; } }
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1f;
		public bool loop;
		public bool playOnAwake = true;
		[NonSerialized] double m_Start = -1;

		public bool isPlaying
		{
			get { return clip != null && m_Start >= 0 && (loop || EngineLoop.s_Time < m_Start + clip.length - 1e-6); }
		}

		public void Play() { m_Start = EngineLoop.s_Time; }

		public void Stop() { m_Start = -1; }

		internal override void EngineEnable(bool on)
		{
			if (!on) Stop();
			else if (playOnAwake && clip != null) Play();
		}
	}
}
