/*
 * Runs the mode-select screen, which shows the player's saved battle record and character and
 * starts single, online multi or nearby multi play. Open shows the winning-streak notice and
 * spawns the costumed character. OnEnter settles a versus match that never finished, starts the
 * menu music and fills the record labels from CustomSaveData. The play handlers check the network
 * where needed and run the one-time tutorial and the user-name registration before play begins,
 * and they reach ApplicationManager only from a fade callback. The remaining handlers open overlay
 * panels or dialogs, or fade to the menu, costume or ranking states.
 */
using System.Collections;
using UnityEngine;

public class UIModeSelect : UIController
{
	#region Property			
	[SerializeField] private GameObject	m_ConsecutiveWindow	= null;
	
	[SerializeField] UILabel	m_TotalCount		= null;
	[SerializeField] UILabel	m_WinCount			= null;
	[SerializeField] UILabel	m_LoseCount			= null;
	[SerializeField] UILabel	m_UserName			= null;
	[SerializeField] UILabel	m_Honor       		= null;
	[SerializeField] UILabel	m_ContiHighCount	= null;
	[SerializeField] UILabel	m_MaxContiHighCount	= null;
	[SerializeField] UILabel	m_NowRate			= null;
	[SerializeField] UILabel	m_BurstCount		= null;
    [SerializeField] private GameObject	m_CharacterLocator		= null;
    [SerializeField] private GameObject	m_CharacterPrefab		= null;
    [SerializeField] private GameObject	m_AchivementButton		= null;
    [SerializeField] private GameObject	m_NearBattleButton		= null;
    private GameObject 	m_Character				= null;
    
    public UnlockList m_UnlockList = null;
	
	/// <summary>
	/// Set when the nearby-play location wait is cancelled; the fade callbacks started by a
	/// location result check it, so a cancelled search does not start play.
	/// </summary>
	bool	m_isCancel			= false;
	
	#endregion

	#region public functions
   
    WebViewObject m_WebView = null;
    
	bool	m_OneLock		= false;
    
	#region Override Functions
	
	public override void Open()
	{
        // Ads are enabled here. The notice window appears only for a current streak of two or more
        // wins, and the achievement button is hidden.
        App.UI.EnableAds(true);
        
		base.Open();
    
		// 連勝中だったら、お知らせウィンドウ表示
		if (CustomSaveData.save_field.nowConsecutiveCount > 1)
		{
			m_ConsecutiveWindow.SetActive(true);
		}
		else
		{
			m_ConsecutiveWindow.SetActive(false);
		}
        
        //UI表示優先
        NGUITools.SetActive(m_AchivementButton, false);
		
        StartCoroutine(SetCharacter());
	}
    
    /// <summary>
    /// Replaces any previous character with a fresh instance of the prefab. Parenting, position and
    /// costume are applied only after WaitForEndOfFrame. The instance is offset by -1 on z under
    /// the locator, and its scale is reset to one after reparenting.
    /// </summary>
    IEnumerator SetCharacter()
    {
        if (m_Character != null)
        {
            Destroy(m_Character);
        }
        
        m_Character = Instantiate(m_CharacterPrefab) as GameObject;
        yield return new WaitForEndOfFrame();

        m_Character.transform.parent = m_CharacterLocator.transform;
        m_Character.transform.localPosition = new Vector3(0, 0, -1);
      
        m_Character.GetComponent<MacaroonController>().SetCostume(CustomSaveData.save_field.macaroonCostume);
      
        m_Character.transform.localScale = Vector3.one;
    }
	
	/// <summary>
	/// nowVersusFlag is set by UIMultiStart.Open when a multi match begins. If it is still set when
	/// this screen is entered, that match counts as a loss: the streak goes to zero, the lose and
	/// battle totals each rise by one, and the data is saved before the labels below read it.
	/// </summary>
	protected override void OnEnter()
	{		
        //バックキーから戻った場合があるので、ここでチェックする
        if (CustomSaveData.save_field.nowVersusFlag)
        {
            CustomSaveData.save_field.nowVersusFlag = false;
            CustomSaveData.save_field.nowConsecutiveCount = 0;
            CustomSaveData.save_field.totalLoseCount++;
            CustomSaveData.save_field.totalBattleCount++;
            CustomSaveData.Save();
        }
    
		
		App.Sound.FadeBGM("OPENING", 1.0f, LightSoundManager.SOUND_KIND.BGM_00);
		
		App.UI.FadeIn(null, 1f);
		
		m_TotalCount.text =				CustomSaveData.save_field.totalBattleCount		.ToString();
		m_WinCount.text =				CustomSaveData.save_field.totalWinCount			.ToString();
		m_LoseCount.text =				CustomSaveData.save_field.totalLoseCount		.ToString();
		// The streak label joins the count, a line-feed message and the consecutive-wins caption.
		// For example, 3 is followed by a new line and the caption.
		m_ContiHighCount.text =			CustomSaveData.save_field.nowConsecutiveCount	.ToString() + App.UI.GetCommonMessage(Message.Common_msg.LINE_FEED) + App.UI.GetCommonMessage(Message.Common_msg.CONSECUTIVE);
		m_MaxContiHighCount.text =		CustomSaveData.save_field.maxConsecutiveCount	.ToString();
		m_NowRate.text =				App.GetRateString();
		m_BurstCount.text =				CustomSaveData.save_field.totalBurstCount		.ToString();
		// With no saved user name, the generic self label is shown instead.
		if (!string.IsNullOrEmpty(SaveData.SystemSaveData.UserName))
		{
		    m_UserName.text = SaveData.SystemSaveData.UserName;
		}
		else
		{
			m_UserName.text = App.UI.GetCommonMessage(Message.Common_msg.ME);
		}
		// The honor title is looked up from the total win count.
		m_Honor.text = GameController.Instance.GetClassList(CustomSaveData.save_field.totalWinCount);
    }
	
	#endregion
	
	/// <summary>
	/// The first press shows tutorial 1. Its completion callback stores the flag, saves, clears
	/// ButtonLock and calls this method again, which then takes the play path. The menu BGM is
	/// stopped only when a key is configured, and single play starts from the fade callback.
	/// </summary>
	private void OnPushSingle()
	{
        OnButtonPush(delegate() 
		{
			if (!CustomSaveData.save_field.tutorialSingle)
			{
				App.UI.UITutorial.Open(1, 
				delegate() 
				{
					CustomSaveData.save_field.tutorialSingle = true;
					CustomSaveData.Save();
					ButtonLock = false;
					OnPushSingle();
				});
			}
			else
			{	

            string bgmKey = App.GameControl.MenuBGM_Key;
            
            if(!string.IsNullOrEmpty(bgmKey))
            {
                App.Sound.StopBGM(bgmKey, 1.0f, LightSoundManager.SOUND_KIND.BGM_00);
            }

            App.UI.FadeChocoOut(delegate()
            {
                ButtonLock = false;
                ApplicationManager.GetInstance().StartSinglePlay();	
                
            }, 1f);
            
            }
		});
	}
	
	/// <summary>
	/// Online play needs a connection before any session exists, so an offline press only shows the
	/// error. The flow then runs tutorial 2 once, then user-name registration when no name is
	/// stored, then a fade into StartMultiPlay. The tutorial callback re-enters this method so the
	/// later steps still run.
	/// </summary>
	private void OnPushMulti()
	{
            //セッション開始前のため、インターネットからシーンを推移するのはNG
            //開始後ならSTART_LOADINGとして戻ってくるのでOK
        if (!Native.IsConnectedNetwork())
        {
            Native.ShowMessage(App.UI.GetCommonMessage(Message.Common_msg.RANKING_NETWORK_ERROR_TITLE), App.UI.GetCommonMessage(Message.Common_msg.RANKING_NETWORK_ERROR_MESSAGE), App.UI.GetCommonMessage(Message.Common_msg.RANKING_USER_NAME_ERROR_BUTTONCAPTION));
            return;
        }
        if (!CustomSaveData.save_field.tutorialMulti)
        {
            App.UI.UITutorial.Open(2, 
            delegate() 
            {
                CustomSaveData.save_field.tutorialMulti = true;
                CustomSaveData.Save();
                ButtonLock = false;
                OnPushMulti();
            });
        }
        else if (string.IsNullOrEmpty(SaveData.SystemSaveData.UserName))
        {
            App.UI.RegisterRanking.SetActionPushOKButton(delegate()
            {
                App.UI.FadeOut(delegate()
                {
                    ButtonLock = false;
                    ApplicationManager.GetInstance().StartMultiPlay();	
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
                    ApplicationManager.GetInstance().StartMultiPlay();	
                }, 1f);
            });
        }
	}

    /// <summary>
    /// Uses the same network, tutorial and re-entry steps as OnPushMulti, then asks a yes/no
    /// confirmation that starts a location search.
    /// </summary>
    private void OnPushMultiNearby()
    {
        //セッション開始前のため、インターネットからシーンを推移するのはNG
        //開始後ならSTART_LOADINGとして戻ってくるのでOK
        if (!Native.IsConnectedNetwork())
        {
            Native.ShowMessage(App.UI.GetCommonMessage(Message.Common_msg.RANKING_NETWORK_ERROR_TITLE), App.UI.GetCommonMessage(Message.Common_msg.RANKING_NETWORK_ERROR_MESSAGE), App.UI.GetCommonMessage(Message.Common_msg.RANKING_USER_NAME_ERROR_BUTTONCAPTION));
            return;
        }
        if (!CustomSaveData.save_field.tutorialMulti)
        {
            App.UI.UITutorial.Open(2, 
            delegate() 
            {
                CustomSaveData.save_field.tutorialMulti = true;
                CustomSaveData.Save();
                ButtonLock = false;
                OnPushMultiNearby();
            });
        }
        else
        {
            OnButtonPush(delegate()
            {
                //キャンセル初期化
                m_isCancel = false;
                App.UI.Dialog.actionOnCancel = null;
                App.UI.Dialog.ShowYesNo(App.UI.GetCommonMessage(Message.Common_msg.DIALOG_NEABY), delegate(DIALOG_BUTTON buttonType)
                {
                    if (buttonType == DIALOG_BUTTON.YES)
                    {
                        // A cancellable wait dialog stays up while the search runs; its cancel
                        // action stops the search and raises m_isCancel.
                        App.UI.Dialog.ShowCancel(
                            App.UI.GetCommonMessage(Message.Common_msg.DIALOG_GPS_GETTING), 
                            delegate()
                            {
                                //キャンセル時、該当の処理を停止させる
                                WebSocketManager.I.CancelGeoLocation();
                                m_isCancel = true;
                                App.UI.Dialog.actionOnCancel = null;
                            }
                            );
                        // On success, the wait dialog closes and the geohash is handed to
                        // WebSocketManager. Play then starts through the same choice of
                        // registration or fade as online play, and both fade callbacks skip
                        // StartMultiPlayNearBy if m_isCancel was raised in the meantime. On
                        // failure, a page view is tracked and a location error dialog is shown.
                        WebSocketManager.I.SearchGeoLocation(delegate(string geoHash
                            
                            ){
                            // 成功時
                                App.UI.Dialog.Close();
                                
                                WebSocketManager.I.SetGeoLocation(geoHash);
                                
                                if (string.IsNullOrEmpty(SaveData.SystemSaveData.UserName))
                                {
                                    App.UI.RegisterRanking.SetActionPushOKButton(delegate()
                                    {
                                        App.UI.FadeOut(delegate()
                                        {
                                            if(!m_isCancel){
                                            ApplicationManager.GetInstance().StartMultiPlayNearBy();	
                                            }
                                        }, 1f);
                                    });

                                    App.UI.RegisterRanking.SetActionPushCancelButton(null);

                                    App.UI.RegisterRanking.Open();
                                }
                                else
                                {
                                    App.UI.FadeOut(delegate()
                                    {
                                        if(!m_isCancel){
                                        ApplicationManager.GetInstance().StartMultiPlayNearBy();	
                                        }
                                    }, 1f);
                                }
                            
                        } , delegate(){
                            // 失敗時
                                Native.TrackPageView("/multi/geofailed");
                                
                               App.UI.Dialog.ShowOK(App.UI.GetCommonMessage(Message.Common_msg.ERROR_LOCATION), delegate(){});
                        });
                        // ButtonLock is released as soon as the search starts, not when it
                        // finishes; answering no also releases it.
                        ButtonLock = false;
                    }
                    else
                    {
                        ButtonLock = false;
                    }
                });
            });
        }
    }

    /// <summary>
    /// Ignored while the SNS menu is visible. Otherwise it fades out, switches to the menu state
    /// and fades back in from the same callback.
    /// </summary>
    private void OnPushBack()
	{
        if (App.UI.SNSMenu.gameObject.activeInHierarchy)
        {
            return;
        }
        
		OnButtonPush(delegate() 
		{	
			App.UI.FadeOut(delegate() 
			{	
				
				App.State.Change(ApplicationManager.STATE.MENU);
				
				App.UI.FadeIn(null, 1f);
				
			}, 1f);
		});
	}

    /// <summary>
    /// Uses the same fade, switch and fade-in sequence as OnPushBack, aimed at the costume-change
    /// state.
    /// </summary>
    private void OnPushChangeCostume()
    {
        OnButtonPush(delegate() 
        {	
            App.UI.FadeOut(delegate() 
            {	
                
                App.State.Change(ApplicationManager.STATE.CHANGECOSTUME);
                
                App.UI.FadeIn(null, 1f);
                
            }, 1f);
        });
    }

    /// <summary>
    /// Registration comes first when no user name is stored; its OK action clears ButtonLock and
    /// switches to the ranking state after the fade.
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

    /// <summary>
    /// Two market kinds open an external page and set m_InBrowser; the rest show the
    /// recommended-apps panel. Its close button calls OnCloseWevbiew through a string name, so
    /// renaming that method breaks the link.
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
                App.UI.RecommendApp.Open();
                App.UI.RecommendApp.SetCloseButtonEvent(gameObject, "OnCloseWevbiew");
            }        
        });
    }
    
    private void OnCloseWevbiew()
    {
        App.UI.RecommendApp.Close();
        
		ButtonLock		= false;
		m_OneLock		= true;
    }
    
    /// <summary>
    /// Returns in non-release builds and when offline. Without a recorded sign-in, the display is
    /// only delayed by two seconds, with no message.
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
            StartCoroutine(ShowAchievements(2f));
        }
        else
        {
            StartCoroutine(ShowAchievements());
        }
    }
    
    public IEnumerator ShowAchievements(float iDelay = 0f)
    {
        yield return new WaitForSeconds(iDelay);
        
        if ((GooglePlayGameService.GetInstance() != null))
        {
            GooglePlayGameService.GetInstance().ShowAchievements();
        }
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
    /// Shows two help dialogs in turn: the second opens from the first one's OK callback, and each
    /// OK clears ButtonLock.
    /// </summary>
    private void OnPushHowToNearby()
    {
        OnButtonPush(delegate()
        {
            string msg = App.UI.GetCommonMessage(Message.Common_msg.HELP_NEABY_1);
            App.UI.Dialog.ShowOK(msg, delegate(){
                ButtonLock = false;
                msg = App.UI.GetCommonMessage(Message.Common_msg.HELP_NEABY_2);
                App.UI.Dialog.ShowOK(msg, delegate(){
                    ButtonLock = false;
                });
            });
        });
    }
    
	private void OnPushCloseHowTo()
	{
		App.UI.DispFade(0.0f);
		App.UI.HowTo.Close();
		ButtonLock		= false;
		m_OneLock		= true;
	}
	
	/// <summary>
	/// The SNS menu's close button calls OnPushCloseSNS by name, which closes the menu and releases
	/// ButtonLock.
	/// </summary>
	private void OnPushSNS()
	{
		OnButtonPush(delegate() 
		{
			App.UI.SNSMenu.Open();
			App.UI.SNSMenu.SetCloseButtonCallbackTarget(gameObject, "OnPushCloseSNS");
		});
	}
	
	public void OnPushCloseSNS()
	{
		App.UI.SNSMenu.Close();
		ButtonLock = false;
	}
	
	#endregion private functions
	
	/// <summary>
	/// Debug controls drawn only in non-release builds: two immediate-mode buttons lower or raise
	/// totalWinCount by one. Nothing here saves the change, and the labels show it only when
	/// OnEnter next fills them.
	/// </summary>
	private void OnGUI()
	{
    	if (!Property.release)
    	{
        	if (GUI.Button(new Rect(50, 50, 100, 50), "win--"))
        	{
        		CustomSaveData.save_field.totalWinCount--;
        	}
        	GUI.Label(new Rect(150, 50, 100, 50), "WINS");
        	if (GUI.Button(new Rect(250, 50, 100, 50), "win++"))
        	{
        		CustomSaveData.save_field.totalWinCount++;
        	}
		}
	}
}
