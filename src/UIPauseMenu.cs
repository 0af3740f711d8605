/*
 * Pause menu that, in Awake, hooks each listed child button to a handler by name, then opens
 * sub-screens (how-to, recommended apps, privacy policy) or closes itself. Each sub-screen is
 * opened inside an OnButtonPush callback and is given this GameObject as its close target, so its
 * close button calls back into a handler here. That handler closes the sub-screen and clears
 * ButtonLock. The recommend and privacy handlers check connectivity first and show a native error
 * dialog instead when offline. Closing the menu notifies the game controller through SendMessage.
 */
using UnityEngine;

/// <summary>
/// ポーズメニュー
/// </summary>
public class UIPauseMenu : UIRetryMenuBase
{
	// ボタン情報
	private ButtonCallbackInfo[] m_ButtonInfo =
	{
		new ButtonCallbackInfo("Panel Button/Button Title", "OnPushReturnTitle" ),
		new ButtonCallbackInfo("Panel Button/Button Retry", "OnPushRetry" ),
		new ButtonCallbackInfo("Panel Button/HowTo", "OnPushHowTo" ),
		new ButtonCallbackInfo("Panel Button/RecommendApplication", "OnPushRecommendApplication" ),
		new ButtonCallbackInfo("Panel Button/Pricy", "OnPushPrivacyPlicy" ),
		new ButtonCallbackInfo("Panel Button StageSelect/Button Title", "OnPushReturnTitle" ),
		new ButtonCallbackInfo("Panel Button StageSelect/Button Retry", "OnPushRetry" ),
		new ButtonCallbackInfo("Panel Button StageSelect/Button StageSelect", "OnPushStageSelect"),
		new ButtonCallbackInfo("Panel Button StageSelect/HowTo", "OnPushHowTo" ),
		new ButtonCallbackInfo("Panel Button StageSelect/RecommendApplication", "OnPushRecommendApplication" ),
		new ButtonCallbackInfo("Panel Front/Button Close", "OnPushClose" )
	};
	private GameObject m_PanelButton;

	// 起動
	private void Awake()
	{
		// ボタンの登録
		for (int i = 0; i < m_ButtonInfo.GetLength(0); ++i)
		{
			// Each entry pairs a child path with a handler name; the table covers two button
			// panels, so Title, Retry, HowTo and RecommendApplication appear twice and map to the
			// same handlers. Passing by ref lets the call change the array element itself.
			AttachEventToButtonMessage(ref m_ButtonInfo[i]);
		}
		// Requires a direct child named "Panel Button"; if it is absent, FindChild returns null
		// and reading .gameObject throws.
		m_PanelButton = transform.FindChild("Panel Button").gameObject;
    }

	// 開く
	public override void Open()
	{
		base.Open();
	}

	// 推進アプリが押された
	private void OnPushRecommendApplication()
	{
		// オンラインチェック
		if (!Native.IsConnectedNetwork())
		{
			// オフラインの場合エラーメッセージ
			Native.ShowMessage(
				App.UI.GetCommonMessage(Message.Common_msg.RANKING_NETWORK_ERROR_TITLE),
				App.UI.GetCommonMessage(Message.Common_msg.RANKING_NETWORK_ERROR_MESSAGE),
				App.UI.GetCommonMessage(Message.Common_msg.RANKING_USER_NAME_ERROR_BUTTONCAPTION));
			// Returning here skips OnButtonPush entirely, so nothing is opened while offline.
			return;
		}

		// 推進アプリ画面へ
		if (GameControllerBase.GetMarketKind() == GameControllerBase.MARKET.AU_ONE)
		{
			Application.OpenURL("http://ac.ebis.ne.jp/tr_set.php?argument=YOUR_TRACKING_ARGUMENT&ai=YOUR_AD_ID");
		}
		else if (GameControllerBase.GetMarketKind() == GameControllerBase.MARKET.T_STORE)
		{
			Application.OpenURL("http://m.storepartner.example/");
		}
		else
		{
			// Only markets other than the two above get the in-app WebView; those two open an
			// external URL without going through OnButtonPush.
			OnButtonPush(() => {
				App.UI.RecommendApp.Open();
				// Points the recommend screen's close button at this object's OnCloseWevbiew,
				// which closes that screen and clears ButtonLock.
				App.UI.RecommendApp.SetCloseButtonEvent(gameObject, "OnCloseWevbiew");
			});
		}
	}

	/// <summary>
	/// Only messages containing "http" are opened in the external browser; anything else is
	/// ignored.
	/// </summary>
	private void OnEvent(string message)
	{
		if (message.Contains("http"))
		{
			Application.OpenURL(message);
		}
	}

	// 推進アプリWebView閉じられた
	private void OnCloseWevbiew()
	{
		// 画面を閉じる
		App.UI.RecommendApp.Close();
		// ボタンを無効化を解除
		ButtonLock = false;
	}
	
	// プライバシーが押された
	private void OnPushPrivacyPlicy()
	{
		// オンラインチェック
		if (!Native.IsConnectedNetwork())
		{
			// オフラインの場合エラーメッセージ
			Native.ShowMessage(
				App.UI.GetCommonMessage(Message.Common_msg.RANKING_NETWORK_ERROR_TITLE),
				App.UI.GetCommonMessage(Message.Common_msg.RANKING_NETWORK_ERROR_MESSAGE),
				App.UI.GetCommonMessage(Message.Common_msg.RANKING_USER_NAME_ERROR_BUTTONCAPTION));
			return;
		}

		// The policy screen's close button is pointed back at OnCloseWevbiewPrivacyPlicy, which
		// closes it and clears ButtonLock.
		OnButtonPush(() => {
			// プライバシーポリシー画面へ
			App.UI.PrivacyPolicy.Open();
			App.UI.PrivacyPolicy.SetCloseButtonEvent(gameObject, "OnCloseWevbiewPrivacyPlicy");
		});
	}
	
	// プライバシーポリシー閉じられた
	private void OnCloseWevbiewPrivacyPlicy()
	{
		// 画面を閉じる
		App.UI.PrivacyPolicy.Close();
		// ボタンを無効化を解除
		ButtonLock = false;
	}
	
	// おはなしが押された
	private void OnPushHowTo()
	{
		OnButtonPush(() => {
			// Dims the background to 0.7 while the how-to screen is up; OnPushCloseHowTo sets it
			// back to 0.
			App.UI.DispFade(0.7f);
			App.UI.HowTo.Open();
			// Unlike the other sub-screens, only the target object is passed, so the method name
			// the how-to close button invokes is chosen by HowTo itself.
			App.UI.HowTo.SetCloseButtonCallbackTarget(gameObject);
		});
	}
	
	// おはなし閉じられた
	private void OnPushCloseHowTo()
	{
		// 画面を閉じる
		App.UI.DispFade(0.0f);
		App.UI.HowTo.Close();
		// ボタンを無効化を解除
		ButtonLock = false;
	}

	// ボタンが押された
	private void OnPushClose()
	{
		OnButtonPush(() => {
			// The menu is closed before the controller is notified, so the controller already sees
			// it closed.
			Close();
			
			// フィールドに閉じることを通知
			App.GameControl.SendMessage("OnRequestClosePauseMenu");
			// OnButtonPush sets the lock again when this returns; OnEnable clears it when the menu
			// reopens.
			ButtonLock = false;
		});
	}
}
