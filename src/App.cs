using UnityEngine;
using System;

/// <summary>
/// Shortcuts to the managers the screens and the game share.
/// </summary>
public static class App
{
	private const int BASE_RATE = 1500;
	private const int RATE_STEP = 3;

	private static UIManager m_UI;
	private static RankingController m_Ranking;

	public static UIManager UI
	{
		get
		{
			if (m_UI == null)
			{
				string suffix = " Portrait";
				if (GameControl.LandscapeMode)
				{
					suffix = " Landscape";
				}

				GameObject obj = GameObject.Find("Common/UI Root (2D)" + suffix);
				if (obj == null)
				{
					return null;
				}
				m_UI = obj.GetComponent<UIManager>();
			}
			return m_UI;
		}
	}

	public static GameController GameControl { get { return GameController.Instance; } }

	public static LightSoundManager Sound { get { return Singleton<LightSoundManager>.GetInstance(); } }

	public static StateManager<ApplicationManager.STATE, ApplicationManager> State
	{
		get { return ApplicationManager.GetInstance().State; }
	}

	public static RankingController Ranking
	{
		get
		{
			if (m_Ranking == null)
			{
				m_Ranking = ApplicationManager.GetInstance().GetComponent<RankingController>();
			}
			return m_Ranking;
		}
	}

	public static WebViewObject CreateWebView(string url, Action<string> onMessage, bool visible)
	{
		WebViewObject webView = new GameObject("WebViewObject").AddComponent<WebViewObject>();
		webView.Init(onMessage);
		webView.LoadURL(url);
		webView.SetVisibility(visible);
		return webView;
	}

	/// <summary>
	/// Every versus win takes RATE_STEP from the rival's rate and every loss gives it back, so the
	/// own rate moves the other way from the same base.
	/// </summary>
	public static int GetRate()
	{
		return BASE_RATE + RATE_STEP * (CustomSaveData.save_field.totalWinCount - CustomSaveData.save_field.totalLoseCount);
	}

	public static string GetRateString()
	{
		return GetRateString(GetRate());
	}

	public static string GetRateString(int rate)
	{
		return rate.ToString();
	}

	public static int GetConsecutiveCount()
	{
		return CustomSaveData.save_field.maxConsecutiveCount;
	}

	public static void GoReview()
	{
		Application.OpenURL("market://details?id=" + Property.BundleIdentifier);
	}
}
