/*
 * A serialized table of sound entries, each pairing a BGM or SE type with a lookup key, an asset
 * path and a volume that defaults to 1.
 */
using UnityEngine;
using System;

public class SoundList : DataClassBase
{
	public enum SOUND_TYPE
	{
		BGM,
		SE,

		MAX_NUM,
	}

	[Serializable]
	public class InnerClass
	{
		[SerializeField]
		private SOUND_TYPE m_SoundType;
		public SOUND_TYPE SoundType
		{
			get { return m_SoundType; }
			set { m_SoundType = value; }
		}

		[SerializeField]
		private string m_SoundKey = string.Empty;
		public string SoundKey
		{
			get { return m_SoundKey; }
			set { m_SoundKey = value; }
		}

		[SerializeField]
		private string m_AssetPath = string.Empty;
		public string AssetPath
		{
			get { return m_AssetPath; }
			set { m_AssetPath = value; }
		}

		[SerializeField]
		private float m_Volume = 1f;
		public float Volume
		{
			get { return m_Volume; }
			set { m_Volume = value; }
		}
	};

	/// <summary>
	/// Exposed read-only as Param; it is assigned only through serialization.
	/// </summary>
	[SerializeField]
	private InnerClass[] m_Param;
	public InnerClass[] Param { get { return m_Param; } }
}
