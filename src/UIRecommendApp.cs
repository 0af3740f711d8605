/*
 * Recommended-apps screen shown in a WebView. It loads a list from the API URL, with bundle
 * identifier, orientation and market name as query parameters. Open creates the view, reserves a
 * bottom margin and hides ads. Close destroys the view and restores ads, and SetCloseButtonEvent
 * routes the close button to a caller's method. The view is created before the connectivity check,
 * so when offline the error dialog appears and the screen still opens.
 */
using UnityEngine;

public class UIRecommendApp : UIController
{
	private WebViewObject m_WebView;	// WebView
	[SerializeField] private UIButtonMessage m_CloseButtonMessage;
	
	// 開く
	public override void Open()
	{
		// Sent to the server as window=portrait or window=landscape.
		string window = "portrait";
		if (App.GameControl.LandscapeMode)
		{
			window = "landscape";
		}
		
		{
			m_WebView = App.CreateWebView(Property.ApiUrl + "ads/pickuplist?app=" + Property.BundleIdentifier + "&window=" + window + "&market=" + GameControllerBase.MarketName(), OnEvent, true);
		}
		
		// サイズ調整
		if(m_WebView != null)
		{
		
			float WindowAreaRatio = 0.2f;		// 下のメニュー領域の割合
			if (App.GameControl.LandscapeMode)
			{
				WindowAreaRatio = 0.1f;
			}
			// Same width-based margin as the privacy screen: 0.2 of the width in portrait, 0.1 in
			// landscape.
			int WindowMenuH = (int)(Screen.width * WindowAreaRatio);
			m_WebView.SetMargins(0, 0, 0, WindowMenuH);
		}
		
		App.UI.EnableAds(false);
		
		// オンラインチェック
		if (!Native.IsConnectedNetwork())
		{
			// オフラインの場合エラーメッセージ
			Native.ShowMessage(
				App.UI.GetCommonMessage(Message.Common_msg.RANKING_NETWORK_ERROR_TITLE),
				App.UI.GetCommonMessage(Message.Common_msg.RANKING_NETWORK_ERROR_MESSAGE),
				App.UI.GetCommonMessage(Message.Common_msg.RANKING_USER_NAME_ERROR_BUTTONCAPTION));
		}
		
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
		// Without an assigned button message, no close handler is registered.
		if (m_CloseButtonMessage == null)
		{
			return;
		}
		
		m_CloseButtonMessage.target = target;
		m_CloseButtonMessage.functionName = func_name;
	}
}
