// Stand-in for Unity's audio (AudioSource, AudioClip): playback state follows the clip's length; nothing is heard.
using System;

namespace UnityEngine
{
	public class AudioClip : Object
	{
		AudioClip() { length = 1f; }

		public float length { get; private set; }

		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool _3D, bool stream)
		{
			return new AudioClip { name = name, length = frequency > 0 ? (float)lengthSamples / frequency : 0f };
		}
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1f;
		public bool loop;
		public bool mute;
		public bool playOnAwake = true;
		[NonSerialized] double m_Start = -1, m_PausedAt = -1, m_OneShotEnd = -1;

		static double Now { get { return EngineLoop.s_Time; } }

		public bool isPlaying
		{
			get
			{
				if (Now < m_OneShotEnd) return true;
				if (clip == null || m_Start < 0 || m_PausedAt >= 0) return false;
				return loop || Now < m_Start + clip.length - 1e-6;
			}
		}

		public float time
		{
			get
			{
				if (clip == null || m_Start < 0 || clip.length <= 0f) return 0f;
				double t = (m_PausedAt >= 0 ? m_PausedAt : Now) - m_Start;
				return t < 0 ? 0f : loop ? (float)(t % clip.length) : Math.Min((float)t, clip.length);
			}
			set { m_Start = (m_PausedAt >= 0 ? m_PausedAt : Now) - value; }
		}

		public void Play()
		{
			if (m_PausedAt >= 0 && m_Start >= 0) m_Start += Now - m_PausedAt;
			else m_Start = Now;
			m_PausedAt = -1;
		}

		public void PlayDelayed(float delay)
		{
			m_Start = Now + delay;
			m_PausedAt = -1;
		}

		public void PlayOneShot(AudioClip clip, float volumeScale = 1f)
		{
			if (clip != null) m_OneShotEnd = Math.Max(m_OneShotEnd, Now + clip.length);
		}

		public void Stop() { m_Start = m_PausedAt = m_OneShotEnd = -1; }

		public void Pause() { if (m_Start >= 0 && m_PausedAt < 0) m_PausedAt = Now; }

		internal override void EngineEnable(bool on)
		{
			if (!on) Stop();
			else if (playOnAwake && clip != null) Play();
		}
	}
}
