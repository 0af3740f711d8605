// Stand-in for the device plug-in behind Native: answers from settings, records and logs every call, replies as UnitySendMessage does.
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

public static class Native
{
	// Every call, "name|arg|arg...", in order, for the host and tests to read back.
	public static List<string> Calls = new List<string>();
	public static bool AdsEnabled { get; private set; }

	static void Record(params object[] parts)
	{
		string line = string.Join("|", parts);
		Calls.Add(line);
		Debug.Log("Native: " + line);
	}

	internal static bool NetworkOn()
	{
		return !string.Equals(Environment.GetEnvironmentVariable("GAME_NETWORK"), "off", StringComparison.OrdinalIgnoreCase);
	}

	public static bool IsConnectedNetwork()
	{
		bool on = NetworkOn();
		Record("IsConnectedNetwork", on);
		return on;
	}

	public static void ShowMessage(string title, string message, string button)
	{
		Record("ShowMessage", title, message, button);
	}

	public static void OpenURL(string url)
	{
		Record("OpenURL", url);
		Application.OpenURL(url);
	}

	public static bool checkInstallPackage(string package)
	{
		string list = Environment.GetEnvironmentVariable("GAME_INSTALLED_PACKAGES") ?? "";
		bool installed = false;
		foreach (string p in list.Split(',')) installed |= p.Trim() == package;
		Record("checkInstallPackage", package, installed);
		return installed;
	}

	public static void enableAds(bool enable)
	{
		AdsEnabled = enable;
		Record("enableAds", enable);
	}

	public static void applicationQuit()
	{
		Record("applicationQuit");
		Application.Quit();
	}

	public static void TrackPageView(string path)
	{
		Record("TrackPageView", path);
	}

	public static void SNSTrackPageView(string path)
	{
		Record("SNSTrackPageView", path);
	}

	// The result comes back on the next frame to the SNS panel, as the device's sign-in dialog does.
	public static void signInGooglePlus()
	{
		bool ok = NetworkOn();
		if (ok) GooglePlayGameService.GetInstance().SignIn();
		Record("signInGooglePlus", ok);
		NextFrame(delegate
		{
			GameObject sns = GameObject.Find("Panel SNS");
			if (sns != null) sns.SendMessage(ok ? "OnSuccessSigninGooglePlus" : "OnFailedSigninGooglePlus");
		});
	}

	public static void signOutGooglePlus()
	{
		Record("signOutGooglePlus");
		GooglePlayGameService.GetInstance().SignOut();
	}

	public static void disconnectedGooglePlus()
	{
		Record("disconnectedGooglePlus");
		GooglePlayGameService.GetInstance().Disconnect();
	}

	public static bool isConnectedGooglePlus()
	{
		bool signedIn = GooglePlayGameService.GetInstance().IsSignedIn;
		Record("isConnectedGooglePlus", signedIn);
		return signedIn;
	}

	public static bool isEnableGooglePlus()
	{
		bool enabled = GooglePlayGameService.GetInstance() != null;
		Record("isEnableGooglePlus", enabled);
		return enabled;
	}

	public static void postGooglePlus(string message)
	{
		Record("postGooglePlus", message);
	}

	public static void postFacebook(string linkUrl, string linkName, string description, string pictureUrl)
	{
		Record("postFacebook", linkUrl, linkName, description, pictureUrl);
	}

	// The device answers later: ApplicationManager.getUniqueId(key) on the next frame. Without
	// GAME_USER_KEY the key is fixed per machine and prefs file, so another prefs file is another device.
	public static void getUserKey()
	{
		string key = Environment.GetEnvironmentVariable("GAME_USER_KEY");
		if (string.IsNullOrEmpty(key))
		{
			byte[] seed = Encoding.UTF8.GetBytes(Environment.MachineName + "|" + Path.GetFullPath(PlayerPrefs.FilePath));
			using (SHA256 sha = SHA256.Create())
			{
				key = BitConverter.ToString(sha.ComputeHash(seed)).Replace("-", "").Substring(0, 32).ToLowerInvariant();
			}
		}
		Record("getUserKey", key);
		NextFrame(delegate
		{
			GameObject app = GameObject.Find("ApplicationManager");
			if (app != null) app.SendMessage("getUniqueId", key);
		});
	}

	static NativeDevice s_Device;

	static void NextFrame(Action reply)
	{
		if (s_Device == null)
		{
			s_Device = new GameObject("Native Device").AddComponent<NativeDevice>();
			NativeDevice.Pending.Clear();
		}
		NativeDevice.Pending.Add(new KeyValuePair<int, Action>(Time.frameCount, reply));
	}
}

// The device's side of the bridge: replies queued in one frame are delivered in a later frame.
class NativeDevice : MonoBehaviour
{
	public static List<KeyValuePair<int, Action>> Pending = new List<KeyValuePair<int, Action>>();

	void Update()
	{
		List<KeyValuePair<int, Action>> due = Pending.FindAll(p => p.Key < Time.frameCount);
		Pending.RemoveAll(p => p.Key < Time.frameCount);
		foreach (KeyValuePair<int, Action> p in due) p.Value();
	}
}
