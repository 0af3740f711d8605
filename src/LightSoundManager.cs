using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Plays the sounds of the SoundList by key: one looping BGM source per SOUND_KIND with fades,
/// and a few SE sources used in turn. The switches in the system save data mute each side.
/// </summary>
public class LightSoundManager : Singleton<LightSoundManager>
{
	public enum SOUND_KIND
	{
		BGM_00,
	}

	private const int SE_CHANNEL_NUM = 4;

	private class BGMChannel
	{
		public AudioSource Source;
		public string Key = string.Empty;
		// Kept while the BGM is switched off, so switching it on again resumes it.
		public string Request = string.Empty;
		public float Volume;
		// Volume change per second; below zero while fading out.
		public float FadeSpeed;
	}

	private Dictionary<string, SoundList.InnerClass> m_SoundList = new Dictionary<string, SoundList.InnerClass>();
	private BGMChannel[] m_BGM;
	private AudioSource[] m_SE;
	private int m_NextSE;

	public string CurrentBGM { get { return m_BGM[(int)SOUND_KIND.BGM_00].Key; } }

	protected override void Init()
	{
		base.Init();

		SoundList list = Resources.Load("SoundList", typeof(SoundList)) as SoundList;
		if (list != null && list.Param != null)
		{
			foreach (SoundList.InnerClass param in list.Param)
			{
				m_SoundList[param.SoundKey] = param;
			}
		}

		m_BGM = new BGMChannel[System.Enum.GetValues(typeof(SOUND_KIND)).Length];
		for (int i = 0; i < m_BGM.Length; ++i)
		{
			m_BGM[i] = new BGMChannel();
			m_BGM[i].Source = gameObject.AddComponent<AudioSource>();
		}
		m_SE = new AudioSource[SE_CHANNEL_NUM];
		for (int i = 0; i < m_SE.Length; ++i)
		{
			m_SE[i] = gameObject.AddComponent<AudioSource>();
		}
	}

	void Update()
	{
		foreach (BGMChannel channel in m_BGM)
		{
			if (channel.FadeSpeed == 0f)
			{
				continue;
			}

			float volume = channel.Source.volume + channel.FadeSpeed * Time.deltaTime;
			if (channel.FadeSpeed < 0f && volume <= 0f)
			{
				StopChannel(channel);
				continue;
			}
			if (channel.FadeSpeed > 0f && volume >= channel.Volume)
			{
				volume = channel.Volume;
				channel.FadeSpeed = 0f;
			}
			channel.Source.volume = volume;
		}
	}

	public void PlaySE(string key, float volume = -1f, float delay = 0f, bool loop = false)
	{
		SoundList.InnerClass param = Find(key, SoundList.SOUND_TYPE.SE);
		if (param == null || !SaveData.SystemSaveData.SEEnabled)
		{
			return;
		}

		StartSE(param, volume, loop);
	}

	public void FadeBGM(string key, float time, SOUND_KIND kind)
	{
		BGMChannel channel = m_BGM[(int)kind];
		channel.Request = key;
		if (SaveData.SystemSaveData.BGEnabled)
		{
			StartBGM(channel, time);
		}
	}

	/// <summary>
	/// An empty key stops whatever the channel plays; another key stops only that BGM.
	/// </summary>
	public void StopBGM(string key, float time = 0f, SOUND_KIND kind = SOUND_KIND.BGM_00)
	{
		BGMChannel channel = m_BGM[(int)kind];
		if (!string.IsNullOrEmpty(key) && key != channel.Key && key != channel.Request)
		{
			return;
		}

		channel.Request = string.Empty;
		if (time > 0f && channel.Volume > 0f && channel.Source.isPlaying)
		{
			channel.FadeSpeed = -channel.Volume / time;
		}
		else
		{
			StopChannel(channel);
		}
	}

	/// <summary>
	/// Makes the sources follow the BGM and SE switches of the system save data.
	/// </summary>
	public void ApplySetting()
	{
		foreach (BGMChannel channel in m_BGM)
		{
			if (!SaveData.SystemSaveData.BGEnabled)
			{
				StopChannel(channel);
			}
			else if (!string.IsNullOrEmpty(channel.Request))
			{
				StartBGM(channel, 0f);
			}
		}

		if (!SaveData.SystemSaveData.SEEnabled)
		{
			foreach (AudioSource source in m_SE)
			{
				source.Stop();
			}
		}
	}

	private void StartBGM(BGMChannel channel, float time)
	{
		SoundList.InnerClass param = Find(channel.Request, SoundList.SOUND_TYPE.BGM);
		if (param == null)
		{
			return;
		}

		// The same BGM keeps playing; a fade-out under way turns back into a fade-in.
		if (channel.Key != param.SoundKey || !channel.Source.isPlaying)
		{
			channel.Source.Stop();
			channel.Source.clip = Resources.Load(param.AssetPath, typeof(AudioClip)) as AudioClip;
			channel.Source.loop = true;
			channel.Source.volume = 0f;
			channel.Source.Play();
			channel.Key = param.SoundKey;
		}
		channel.Volume = param.Volume;

		if (time > 0f)
		{
			channel.FadeSpeed = param.Volume / time;
		}
		else
		{
			channel.Source.volume = param.Volume;
			channel.FadeSpeed = 0f;
		}
	}

	private void StopChannel(BGMChannel channel)
	{
		channel.Source.Stop();
		channel.Key = string.Empty;
		channel.FadeSpeed = 0f;
	}

	/// <summary>
	/// Takes a free source, or the one after the last used when all are busy.
	/// </summary>
	private void StartSE(SoundList.InnerClass param, float volume, bool loop)
	{
		int index = m_NextSE;
		for (int i = 0; i < m_SE.Length; ++i)
		{
			if (!m_SE[i].isPlaying)
			{
				index = i;
				break;
			}
		}
		m_NextSE = (index + 1) % m_SE.Length;

		AudioSource source = m_SE[index];
		source.Stop();
		source.clip = Resources.Load(param.AssetPath, typeof(AudioClip)) as AudioClip;
		source.volume = (volume < 0f) ? param.Volume : volume;
		source.loop = loop;
		source.Play();
	}

	private SoundList.InnerClass Find(string key, SoundList.SOUND_TYPE type)
	{
		SoundList.InnerClass param;
		if (string.IsNullOrEmpty(key) || !m_SoundList.TryGetValue(key, out param) || param.SoundType != type)
		{
			return null;
		}
		return param;
	}
}
