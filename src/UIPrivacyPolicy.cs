/*
 * Shows the privacy policy page in a WebView, with the app's bundle identifier added as a query
 * parameter. Open creates the view, reserves a bottom margin for the menu and hides ads. Close
 * destroys the view and shows ads again, so the two calls belong together. Callers route the close
 * button to their own method through SetCloseButtonEvent.
 */
using UnityEngine;

public class UIPrivacyPolicy : UIController
{
	public const string POLICY_URL = "http://www.appmaker.example/app/privacypolicy/";

	private WebViewObject m_WebView;	// WebView
	[SerializeField] private UIButtonMessage m_CloseButtonMessage;

	// 開く
	public override void Open()
	{
		m_WebView = App.CreateWebView(POLICY_URL + "?app=" + Property.BundleIdentifier, OnEvent, true);

		// サイズ調整
		if(m_WebView != null)
		{
		
			float WindowAreaRatio = 0.2f;		// 下のメニュー領域の割合
			if (App.GameControl.LandscapeMode)
			{
				WindowAreaRatio = 0.1f;
			}
			
			// The margin is a fraction of screen width, not height. For example, 1080 px wide in
			// portrait gives 216 px, and in landscape at 0.1 gives 108 px.
			int WindowMenuH = (int)(Screen.width * WindowAreaRatio);
			m_WebView.SetMargins(0, 0, 0, WindowMenuH);
		}
		
		App.UI.EnableAds(false);
		
		base.Open();
	}

	private void OnEvent(string message)
	{
		if (message.Contains("http"))
		{
			Application.OpenURL(message);
		}
	}

	// 閉じる
	public override void Close()
	{
		// WebView消去
		if ( m_WebView != null )
		{
			Destroy(m_WebView.gameObject);
		}
		
		App.UI.EnableAds(true);
		
		base.Close();
	}

	// 閉じるを押したときの処理を登録
	public void SetCloseButtonEvent(GameObject target, string func_name)
	{
		// Without an assigned button message, the call returns and no close handler is registered.
		if (m_CloseButtonMessage == null)
		{
			return;
		}

		m_CloseButtonMessage.target = target;
		m_CloseButtonMessage.functionName = func_name;
	}
}
