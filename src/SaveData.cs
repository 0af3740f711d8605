/*
 * Keeps the app-wide save record in a static SystemSaveField and writes it through SerializeHelper
 * under versioned keys, optionally together with a game-specific object, then flushes PlayerPrefs.
 * Each save stamps the system record with the current custom-data key. Load<T> returns null when
 * that stamp differs, so changing Property.SAVE_VERSION drops older custom data. Changing
 * SYSTEM_SAVEDATA_VERSION changes the system key itself.
 */
using System;
using UnityEngine;

public static class SaveData
{
	#region Enum type
	/// <summary>
	/// Lower values are better records: MASTER is 0, FIRST to TENTH are 1 to 10 to match weekly
	/// ranks, and NONE is -1.
	/// </summary>
	public enum TRACK_RECORD
	{
		/// <summary>
		/// 記録無し
		/// </summary>
		NONE = -1,
		MASTER,
		FIRST,
		SECOND,
		THIRD,
		FOURTH,
		FIFTH,
		SIXTH,
		SEVENTH,
		EIGHTH,
		NINTH,
		TENTH,
		MAX_NUM,
	};
	#endregion

	#region バージョン
	/// <summary>
	/// 上書きされてはいけないデータをここに書く
	/// </summary>
	private const int SYSTEM_SAVEDATA_VERSION = 10;
	#endregion

	#region System SaveData
	[Serializable]
	public class SystemSaveField
	{
		private string m_CustomSaveDataVersion;

		public string CustomSaveDataVersion
		{
			get { return m_CustomSaveDataVersion; }
			set { m_CustomSaveDataVersion = value; }
		}

		private bool m_BGMEnabled = true;
		public bool BGEnabled
		{
			get { return m_BGMEnabled; }
			set { m_BGMEnabled = value; }
		}

		private bool m_SEEnabled = true;
		public bool SEEnabled
		{
			get { return m_SEEnabled; }
			set { m_SEEnabled = value; }
		}

		private string m_UserName;
		public string UserName
		{
			get { return m_UserName; }
			set { m_UserName = value; }
		}

		private TRACK_RECORD m_TrackRecord = TRACK_RECORD.NONE;
		public TRACK_RECORD TrackRecord
		{
			get { return m_TrackRecord; }
			set { m_TrackRecord = value; }
		}

		private bool m_RegisterFlag;
		public bool RegisterFlag 
		{
			get { return m_RegisterFlag; }
			set { m_RegisterFlag = value; }
		}

		private DateTime m_OldPlayDate;
		public DateTime OldPlayDate 
		{
			get { return m_OldPlayDate; }
			set { m_OldPlayDate = value; }
		}

		public bool CanSpendMoney(int amount)
		{
			return (Money >= amount);
		}

		/// <summary>
		/// Deducts only when Money covers the amount; an amount equal to Money succeeds and leaves
		/// 0.
		/// </summary>
		public bool TrySpendMoney(int amount)
		{
			if (CanSpendMoney(amount))
			{
				Money -= amount;
				return true;
			}
			return false;
		}

		private int m_Money = 0;
		public int Money
		{
			get { return m_Money; }
			set { m_Money = value; }
		}
	};
	#endregion System SaveData

	/// <summary>
	/// Load replaces this whole object when a stored record is returned; otherwise the current
	/// values stay.
	/// </summary>
	private static SystemSaveField m_SystemSave = new SystemSaveField();
	/// <summary>
	/// 全体のセーブデータ
	/// </summary>
	public static SystemSaveField SystemSaveData
	{
		get { return m_SystemSave; }
		set { m_SystemSave = value; }
	}


	#region Save・Loadのヘルパー
	public static string CreateCustomSaveDataKey()
	{
		return "SaveData_" + Property.SAVE_VERSION.ToString();
	}

	public static string CreateSystemSaveDataKey()
	{
		return "SystemSaveData_" + SYSTEM_SAVEDATA_VERSION.ToString();
	}

	/// <summary>
	/// システムデータを保存
	/// </summary>
	public static void Save()
	{
		// Load<T> compares this stamp with the current custom key.
		SystemSaveData.CustomSaveDataVersion = CreateCustomSaveDataKey();

		SerializeHelper.Serialize<SystemSaveField>(CreateSystemSaveDataKey(), m_SystemSave);
		PlayerPrefs.Save();
	}

	/// <summary>
	/// ゲーム固有のデータ＋システムデータ保存
	/// </summary>
	public static void Save<T>(T custom_savedata) where T : class
	{
		SystemSaveData.CustomSaveDataVersion = CreateCustomSaveDataKey();

		SerializeHelper.Serialize<SystemSaveField>(CreateSystemSaveDataKey(), m_SystemSave);
		SerializeHelper.Serialize<T>(CreateCustomSaveDataKey(), custom_savedata);
		PlayerPrefs.Save();
	}

	/// <summary>
	/// システムデータのみロード
	/// </summary>
	public static void Load()
	{
		var temp = SerializeHelper.Deserialize<SystemSaveField>(CreateSystemSaveDataKey());

		if (temp != null)
		{
			m_SystemSave = temp;
		}
	}

	/// <summary>
	/// システムデータ＋ゲーム固有のデータをロード
	/// </summary>
	public static T Load<T>() where T : class
	{
		var temp = SerializeHelper.Deserialize<SystemSaveField>(CreateSystemSaveDataKey());
		if (temp != null)
		{
			m_SystemSave = temp;
		}

		string keyName = CreateCustomSaveDataKey();
		// Custom data saved under another SAVE_VERSION is ignored: the system record is still
		// loaded, but null is returned.
		if (SystemSaveData.CustomSaveDataVersion != keyName)
		{
			if (!Property.release)
			{
				Debug.LogError("Save Data Version is Defferent");
			}
			return null;
		}

		return SerializeHelper.Deserialize<T>(keyName);
	}
	#endregion
}
