/*
 * Pops up the share menu. Open scales the panel from 0.1 to full size over 0.3 s, shows the Line
 * button only when that app is installed, and keeps the Google Plus button hidden. Each share
 * handler asks GameControl by SendMessage to build its message or link data, then posts it.
 * Closing shrinks the panel and then calls the method the opener registered through
 * SetCloseButtonCallbackTarget.
 */
using UnityEngine;

public class UISNS : UIController
{
	[SerializeField] private	GameObject	m_ScaleObject;

	[SerializeField] private	GameObject	m_TwitterButton;
	[SerializeField] private	GameObject	m_LineButton;
	[SerializeField] private	GameObject	m_FacebookButton;
	[SerializeField] private	GameObject	m_GooglePlusButton;

    ///////////////////////////////////////////////
    // 閉じるボタンに割り当てるコールバック
    public GameObject   close_button;
    /// <summary>
    /// Target and method name that the shrink tween calls when it completes; both stay unset until
    /// SetCloseButtonCallbackTarget is called.
    /// </summary>
    public string       close_button_name;

	private void Start()
	{
        // Fills the Facebook link name and URL once at start from game messages.
        GameControllerBase.FacebookInfo facebook_info = App.GameControl.Facebook;
        facebook_info.LinkName = App.UI.GetGameMessage(Message.Game_msg.GAME_TITLE);
        facebook_info.LinkURL  = App.UI.GetGameMessage(Message.Game_msg.ANDROID_URL);
	}

	public override void Open ()
	{
		base.Open();

		// 拡大演出
		m_ScaleObject.transform.localScale = new Vector3(0.1f, 0.1f, 1.0f);
		
		iTween.ScaleTo(m_ScaleObject, iTween.Hash("x", 1.0f, "y", 1.0f, "time", 0.3f, "islocal", true));

		CheckSNSButton();
	}

    public override void Close()
    {
		ButtonLock = false;
        base.Close();
    }

	// SNSボタンのチェック
	private void CheckSNSButton()
	{
		bool line = false;
		bool googleplus = false;

		line = Native.checkInstallPackage("jp.naver.line.android");
		NGUITools.SetActive(m_LineButton, Native.checkInstallPackage("jp.naver.line.android"));
		googleplus = Native.isEnableGooglePlus();
		// 現在GooglePlus連携はロジックが確実に用意できないので表示しないようにしておく
		googleplus = false;
		NGUITools.SetActive(m_GooglePlusButton, googleplus);
    }

	/////////////////////////////////////
	// 閉じる
	private void OnPushClose()
	{
        OnButtonPush(() =>
        {
    		// When the shrink finishes, iTween calls close_button_name on close_button, so that
    		// target must be set first through SetCloseButtonCallbackTarget.
    		iTween.ScaleTo(m_ScaleObject, iTween.Hash("x", 0.1f, "y", 0.1f, "time", 0.3f, "islocal", true, "oncomplete", close_button_name, "oncompletetarget", close_button));
        });
    }

	private void OnPushFacebook()
	{
		Native.SNSTrackPageView("/facebook");
		App.GameControl.SendMessage("OnRequestCreateFacebookInfo");

		GameControllerBase.FacebookInfo facebook_info = App.GameControl.Facebook;

		Native.postFacebook(facebook_info.LinkURL, facebook_info.LinkName, facebook_info.Description, facebook_info.PictureURL);
	}

	private void OnPushTwitter()
	{
		Native.SNSTrackPageView("/twitter");
		App.GameControl.SendMessage("OnRequestCreateTwitterMessage");

		OnButtonPush(() =>
		{
			App.UI.PostTwitter(App.GameControl.TwitterMessage);
		});
		
		ButtonLock = false;
	}

	private void OnPushLine()
	{
		Native.SNSTrackPageView("/line");
		App.GameControl.SendMessage("OnRequestCreateLineMessage");

		OnButtonPush(() =>
		{
			App.UI.PostLine(App.GameControl.LineMessage);
		});
		
		ButtonLock = false;
	}

	private void OnPushGooglePlus()
	{
		// When not signed in, only sign-in starts here; OnSuccessSigninGooglePlus opens the Google
		// Plus screen afterwards, and both sign-in handlers release ButtonLock.
		if(Native.isConnectedGooglePlus() == false)
		{
			Native.signInGooglePlus();
			return;
		}

		App.UI.GooglePlus.Open();
	}

	private void OnFailedSigninGooglePlus()
	{
		ButtonLock = false;
	}

	private void OnSuccessSigninGooglePlus()
	{
		ButtonLock = false;
		App.UI.GooglePlus.Open();
	}

    public void SetCloseButtonCallbackTarget(GameObject target, string funcName)
    {
        // Called by the screen that opens this menu; UIResultClear passes its own OnPushCloseSNS.
        close_button = target;
        close_button_name = funcName;
    }
}
