using System;
using UnityEngine;

public static class Property
{
	public const string BundleIdentifier = "jp.example.ringpuzzle";
	public const string AppVersion = "1.0.0";
	public const int SAVE_VERSION = 1;

	// The shipped build: native ads, achievements, no debug rows or cheats.
	public static bool release = true;
	public static bool debugLog = false;
	public static SystemLanguage language = Application.systemLanguage;

	/// <summary>
	/// Server base URL from GAME_API_URL, always ending with "/".
	/// </summary>
	public static string ApiUrl
	{
		get
		{
			string url = Environment.GetEnvironmentVariable("GAME_API_URL");
			if (string.IsNullOrEmpty(url))
			{
				url = "http://127.0.0.1:8765/";
			}
			return url.EndsWith("/") ? url : url + "/";
		}
	}

	public static string SaveVersion()
	{
		return "V" + SAVE_VERSION + "_";
	}
}
