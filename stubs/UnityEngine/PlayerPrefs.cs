// Stand-in for UnityEngine.PlayerPrefs: kept in a JSON file (stub-only FilePath, default from GAME_PREFS_PATH), read on first use, written by Save().
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		sealed class Store
		{
			public Dictionary<string, int> i { get; set; } = new Dictionary<string, int>();
			public Dictionary<string, string> s { get; set; } = new Dictionary<string, string>();
		}

		static string s_Path;
		static Store s_Store;

		public static string FilePath
		{
			get
			{
				if (s_Path == null)
				{
					string p = Environment.GetEnvironmentVariable("GAME_PREFS_PATH");
					s_Path = string.IsNullOrEmpty(p) ? Path.GetFullPath("playerprefs.json") : p;
				}
				return s_Path;
			}
			set
			{
				s_Path = value;
				s_Store = null;
			}
		}

		static Store Data
		{
			get
			{
				if (s_Store != null) return s_Store;
				try
				{
					if (File.Exists(FilePath)) s_Store = JsonSerializer.Deserialize<Store>(File.ReadAllText(FilePath));
				}
				catch (Exception e)
				{
					Debug.LogWarning("PlayerPrefs: cannot read " + FilePath + ": " + e.Message);
				}
				return s_Store ?? (s_Store = new Store());
			}
		}

		public static void SetString(string key, string value)
		{
			Data.i.Remove(key);
			Data.s[key] = value ?? "";
		}
		public static int GetInt(string key, int defaultValue = 0) { return Data.i.TryGetValue(key, out int v) ? v : defaultValue; }
		public static string GetString(string key, string defaultValue = "") { return Data.s.TryGetValue(key, out string v) ? v : defaultValue; }
		public static bool HasKey(string key) { return Data.i.ContainsKey(key) || Data.s.ContainsKey(key); }

		/// <summary>
		/// Only this call writes the file, whereas Unity also saves PlayerPrefs by itself when the
		/// application quits.
		/// </summary>
		public static void Save()
		{
			string dir = Path.GetDirectoryName(Path.GetFullPath(FilePath));
			if (!string.IsNullOrEmpty(dir)) Directory.CreateDirectory(dir);
			File.WriteAllText(FilePath, JsonSerializer.Serialize(Data));
		}
	}
}
