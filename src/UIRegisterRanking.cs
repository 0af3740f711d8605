/*
 * Name registration dialog for the ranking. OK checks the typed name, saves it with the registered
 * flag, closes the dialog and then runs the caller's OK action. Cancel closes the dialog and runs
 * the cancel action. An invalid name shows an alert, and the alert's OK button clears ButtonLock
 * again. The privacy button replaces the menu's header WebView with the policy screen and
 * recreates the header when the policy screen closes.
 */
using UnityEngine;
using System.Text.RegularExpressions;

public class UIRegisterRanking : UIController
{
	[SerializeField] private UIInput m_UIInput;
	[SerializeField] private GameObject m_NameAlert;
	private System.Action m_PushOKButtonAction;
	private System.Action m_PushCancelButtonAction;
	
	protected override void OnEnter()
	{
		// メニューが表示されていたとき背景を暗くしローディングを無効にする
		if (App.UI != null)
		{
			App.UI.DispFade(0.7f);
		}
	}
	
	protected override void OnExit()
	{
		// メニューが閉じたときローディングを有効にする
		if (App.UI != null)
		{
			App.UI.DispFade(0.0f);
		}
	}

	/// <summary>
	/// Accepts only non-empty runs of ASCII letters and digits, e.g. "Player1" passes while "Player
	/// 1" fails. The surrogate loop rejects characters outside the basic plane before the regex
	/// runs.
	/// </summary>
	private bool CheckInputName(string user_name)
	{
		// 長さ制限
		if (user_name.Length ==0)
			return false;
		//黒呪文禁止
		for(int i=0; i < user_name.Length; i++)
		{
			if(char.IsSurrogate (user_name, i))
				return false;
		}
		if(!Regex.Match(user_name, @"^[0-9A-Za-z]+$").Success)
			return false;
		return true;
	}

	private void OnPushOKButton()
	{
		OnButtonPush(() => {
			string buffer = m_UIInput.label.text;
			if (!CheckInputName(buffer))
			{
				// Returns without saving; OnPushNameAlertOKButton hides the alert and clears
				// ButtonLock.
				NGUITools.SetActive(m_NameAlert, true);
				return;
			}
			// After a valid name, ButtonLock is left set, the name is saved before the dialog
			// closes, and only then does the OK action run.
			ButtonLock = true;
			SaveData.SystemSaveData.UserName = buffer;
			SaveData.SystemSaveData.RegisterFlag = true;
			SaveData.Save();
			Close();
			if(m_PushOKButtonAction != null)
			{
				m_PushOKButtonAction();
			}
		});
	}

	private void OnPushCancelButton()
	{
		OnButtonPush(() => {
			Close();
			// Cancel clears ButtonLock, while a successful OK leaves it set.
			ButtonLock = false;
			if(m_PushCancelButtonAction != null)
			{
				m_PushCancelButtonAction();
			}
		});
	}
	
	private void OnPushNameAlertOKButton()
	{
		NGUITools.SetActive(m_NameAlert, false);
		ButtonLock = false;
	}

	public void SetActionPushOKButton(System.Action action)
	{
		m_PushOKButtonAction = action;
	}
	
	public void SetActionPushCancelButton(System.Action action)
	{
		m_PushCancelButtonAction = action;
	}
	
	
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
		
		OnButtonPush(() => {
			// プライバシーポリシー画面へ
			App.UI.Menu.DestroyWebView();
			App.UI.PrivacyPolicy.Open();
			App.UI.PrivacyPolicy.SetCloseButtonEvent(gameObject, "OnCloseWevbiewPrivacyPlicy");
		});
	}
	
	// プライバシーポリシー閉じられた
	private void OnCloseWevbiewPrivacyPlicy()
	{
		// 画面を閉じる
		App.UI.PrivacyPolicy.Close();
		App.UI.Menu.CreateHeaderWebView();
		// ボタンを無効化を解除
		ButtonLock = false;
	}
}
