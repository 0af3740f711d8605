/*
 * Runs the main menu screen: each OnPush handler answers a menu button by opening an overlay panel
 * through App.UI or by fading out and switching the application state. While the menu is open, a
 * banner web view loaded from the network fills a strip along one screen edge; Open creates it,
 * Close destroys it, and the recommended-apps panel removes it and restores it around its own
 * display. Update treats the Escape key as a request to quit, except while the how-to or
 * recommended-apps panel is visible and on the frame after either one closes.
 */
using System.Collections;
using UnityEngine;

public class UIMenu : UIController
{
    #region Property
	[SerializeField] private UIButton achievementButton;	
	[SerializeField] private GameObject playGamesSprite; 
	[SerializeField] private GameObject gameCenterSprite; 
	[SerializeField] private bool	m_UsingStageSelect		= true;
	[SerializeField] private bool	m_UsingModeSelect		= true;
	[SerializeField] private bool	m_TitleFlag				= false;
	
	#endregion
	
	#region public fuctions
   
    WebViewObject m_WebView = null;
    
	/// <summary>
	/// Set when the how-to or recommended-apps panel closes; Update consumes it by skipping exactly
	/// one frame, so an Escape press seen on that frame does not also quit the application.
	/// </summary>
	bool	m_OneLock		= false;
    
	private void Update()
	{
        if (m_OneLock)
        {
            m_OneLock = false;
            return;
        }
        
        //ホームブラウザ表示中
        if (App.UI.RecommendApp.gameObject.activeInHierarchy)
        {
            return;
        }
        //説明表示中
        if (App.UI.HowTo.gameObject.activeInHierarchy)
        {
            return;
        }
        // Androidのバックキーで終了処理
        if(Input.GetKeyDown(KeyCode.Escape))
        {
            Native.applicationQuit();
        }
    }
    
    /// <summary>
    /// Ads are turned off only when m_TitleFlag is set, and m_OneLock is cleared so the first
    /// Update after opening already reacts to Escape.
    /// </summary>
    public override void Open()
    {
        if (m_TitleFlag)
        {
            App.UI.EnableAds(false);
        }
        
		m_OneLock = false;
        base.Open();
        CreateHeaderWebView();
        
        // The child named Line is shown only when the given Android package is installed; if there
        // is no such child, nothing happens.
        Transform tr = this.transform.FindChild("Line");
        if (tr != null)
        {
            NGUITools.SetActive(tr.gameObject, Native.checkInstallPackage("jp.naver.line.android"));
        }
    }
    
    /// <summary>
    /// Does nothing while offline. The request URL carries the bundle identifier, the orientation
    /// (portrait or landscape) and the market name as query parameters.
    /// </summary>
    public void CreateHeaderWebView()
    {
        if (!Native.IsConnectedNetwork())
        {
            return;
        }
        
        // Viewポート
        string orientation = "portrait";
        if (App.GameControl.LandscapeMode)
        {
            orientation = "landscape";
        }

        string url = Property.ApiUrl + "ads/create?app=" + Property.BundleIdentifier + "&window=" + orientation + "&market=" + GameControllerBase.MarketName();
        m_WebView = App.CreateWebView(url, OnEvent, true);

        if (m_WebView != null)
        {
            // The strip is 10% of the screen height in portrait and 15% in landscape, and the
            // other margin covers the rest. Example: Screen.height 1920 in portrait gives
            // barHeight 192 and a margin of 1728; 1080 in landscape gives 162 and 918. With
            // AddisUp the margin goes in the second SetMargins argument, otherwise in the fourth.
            float bannerOperationArea = 0.1f;

            if (App.GameControl.LandscapeMode)
            {
                bannerOperationArea = 0.15f;
            }
            int barHeight = (int)(Screen.height * bannerOperationArea);

            if (App.GameControl.AddisUp)
            {
                m_WebView.SetMargins(0, Screen.height - barHeight, 0, 0);
            }
            else
            {
                m_WebView.SetMargins(0, 0, 0, Screen.height - barHeight);
            }
        }
    }
    
    public void DestroyWebView()
    {
        if (m_WebView != null)
        {
            GameObject.Destroy(m_WebView.gameObject);
        }
    }

    /// <summary>
    /// Any message from the banner page that contains "http" is opened as a link outside the app;
    /// other messages are ignored.
    /// </summary>
    private void OnEvent(string message)
    {
        if (message.Contains("http"))
        {
            Application.OpenURL(message);
        }
    }
    
    public override void Close()
    {
        // The banner is destroyed before the base close so it does not outlive the menu.
        DestroyWebView();
        base.Close();
    }
    
	private void OnPushItemSelect()
	{	
		App.UI.ItemSelect.Open();	
	}

    private void OnPushGameStart()
    {
        OnButtonPush(delegate()
        {
            App.UI.FadeOut(delegate()
            {
                App.State.Change(ApplicationManager.STATE.MODESELECT);
            }, 1f);
        });
    }

    private void OnPushHowTo()
    {
        OnButtonPush(delegate()
        {
            App.UI.DispFade(0.7f);
            App.UI.HowTo.Open();
            App.UI.HowTo.SetCloseButtonCallbackTarget(gameObject);
        });
    }

	/// <summary>
	/// Without a stored user name, the registration dialog opens first, and its OK action does the
	/// fade and the switch to the ranking state; cancel gets no action.
	/// </summary>
	private void OnPushRanking()
	{
		if (string.IsNullOrEmpty(SaveData.SystemSaveData.UserName))
		{
			App.UI.RegisterRanking.SetActionPushOKButton(delegate()
			{
				App.UI.FadeOut(delegate()
				{
					ButtonLock = false;
					App.State.Change(ApplicationManager.STATE.RANKING);
				}, 1f);
			});
			
			App.UI.RegisterRanking.SetActionPushCancelButton(null);
			
			App.UI.RegisterRanking.Open();
		}
		else
		{	
            OnButtonPush(delegate()
            {
                App.UI.FadeOut(delegate()
                {
                    App.State.Change(ApplicationManager.STATE.RANKING);
                }, 1f);
            });
		}
	}

    private void OnPushSound()
	{
		OnButtonPush(delegate() 
		{			
			App.UI.SoundSetting.Open();
		});
	}

	private void OnPushSNS()
	{
		App.UI.SNSMenu.Open();
		App.UI.SNSMenu.SetCloseButtonCallbackTarget(gameObject, "OnPushCloseSNS");
	}

	public void OnPushCloseSNS()
	{
		App.UI.SNSMenu.Close();
	}
	
	private void OnPushCloseHowTo()
	{
		App.UI.DispFade(0.0f);
		App.UI.HowTo.Close();
		ButtonLock		= false;
		m_OneLock		= true;
	}

    /// <summary>
    /// When offline, only an error message is shown. Two market kinds open an external page and set
    /// m_InBrowser; all others remove the banner and show the recommended-apps panel, whose close
    /// button calls OnCloseWevbiew by name, which restores the banner.
    /// </summary>
    private void OnPushRecommend()
    {
        if (!Native.IsConnectedNetwork())
        {
            Native.ShowMessage(App.UI.GetCommonMessage(Message.Common_msg.RANKING_NETWORK_ERROR_TITLE), App.UI.GetCommonMessage(Message.Common_msg.RANKING_NETWORK_ERROR_MESSAGE), App.UI.GetCommonMessage(Message.Common_msg.RANKING_USER_NAME_ERROR_BUTTONCAPTION));
            return;
        }

        OnButtonPush(delegate()
        {
            // ジャンプ方式
            if (GameControllerBase.GetMarketKind() == GameControllerBase.MARKET.AU_ONE)
            {
                Application.OpenURL("http://ac.ebis.ne.jp/tr_set.php?argument=YOUR_EBIS_ARGUMENT&ai=YOUR_EBIS_AD_ID");
                m_InBrowser = true;
            }
            else if (GameControllerBase.GetMarketKind() == GameControllerBase.MARKET.T_STORE)
            {
                Application.OpenURL("http://m.neocyon.com/");
                m_InBrowser = true;
            }
            else
            {
                DestroyWebView();
                App.UI.RecommendApp.Open();
                App.UI.RecommendApp.SetCloseButtonEvent(gameObject, "OnCloseWevbiew");
            }
        });
    }
    
    private void OnCloseWevbiew()
    {
        App.UI.RecommendApp.Close();
        CreateHeaderWebView();
        
		ButtonLock		= false;
		m_OneLock		= true;
    }
    
    /// <summary>
    /// Returns at once in non-release builds and when offline. A zero or missing PlayerPrefs flag
    /// under the save-version prefix means no sign-in has been recorded, so a message is shown and
    /// the achievements display waits two seconds.
    /// </summary>
    private void OnPushAchievement()
    {
        // 本番以外では実行しない
        if (!Property.release)
        {
            return;
        }
        
        if (!Native.IsConnectedNetwork())
        {
            Native.ShowMessage(App.UI.GetCommonMessage(Message.Common_msg.RANKING_NETWORK_ERROR_TITLE), App.UI.GetCommonMessage(Message.Common_msg.RANKING_NETWORK_ERROR_MESSAGE), App.UI.GetCommonMessage(Message.Common_msg.RANKING_USER_NAME_ERROR_BUTTONCAPTION));
            return;
        }
        
        if (PlayerPrefs.GetInt(Property.SaveVersion() + "GP_LOGINED", 0) == 0)
        {
            Native.ShowMessage(App.UI.GetCommonMessage(Message.Common_msg.ACHIEVEMENT_TITLE), App.UI.GetCommonMessage(Message.Common_msg.ACHIEVEMENT_MESSAGE), App.UI.GetCommonMessage(Message.Common_msg.ACHIEVEMENT_BUTTONCAPTION));
            StartCoroutine(ShowAchievements(2f));
        }
        else
        {
            StartCoroutine(ShowAchievements());
        }

    }
    
    /// <summary>
    /// Waits iDelay seconds, then shows achievements only if a GooglePlayGameService instance
    /// exists; otherwise it ends without doing anything.
    /// </summary>
    public IEnumerator ShowAchievements(float iDelay = 0f)
    {
        yield return new WaitForSeconds(iDelay);

        if ((GooglePlayGameService.GetInstance() != null))
        {
            GooglePlayGameService.GetInstance().ShowAchievements();
        }
    }

	private void OnReturnFromItemSelect()
	{
		App.UI.ItemSelect.Close();	
	}
	
	#endregion
}
