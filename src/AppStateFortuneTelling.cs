/*
 * Application state that shows a fortune-telling web page over its own screen, creating the web
 * view on entry and destroying it on exit.
 */
using UnityEngine;

public class AppStateFortuneTelling : State<ApplicationManager>
{
	WebViewObject m_WebView;
	public WebViewObject WebView     { get { return m_WebView; } set { m_WebView = value; } }

	public override void OnEnter()
	{
		string window = "portrait";
		if (App.GameControl.LandscapeMode)
		{
			window = "landscape";
		}
		// The URL carries the bundle identifier, the orientation and the market name, and OnEvent
		// receives the page's messages.
		m_WebView = App.CreateWebView(Property.ApiUrl + "ads/fortune?app=" + Property.BundleIdentifier + "&window=" + window + "&market=" + GameControllerBase.MarketName(), OnEvent, true);
		if (m_WebView != null)
		{
			// The insets are 10% at the top and sides and 20% at the bottom; a 1920-pixel-high
			// screen gives top 192 and bottom 384.
			int top		= (int)(Screen.height * 0.1f);
			int left	= (int)(Screen.width * 0.1f);
			int right	= (int)(Screen.width * 0.1f);
			int bottom	= (int)(Screen.height * 0.2f);
			
			m_WebView.SetMargins(left, top, right, bottom);
		}

		App.UI.FortuneTelling.Open();
	}

	public override void OnExit()
	{
		if (m_WebView != null)
		{
			Object.Destroy(m_WebView.gameObject);
		}

		App.UI.FortuneTelling.Close();
	}

	void OnEvent(string message)
	{
		if (message.Contains("http"))
		{
			Application.OpenURL(message);
		}
	}
}
