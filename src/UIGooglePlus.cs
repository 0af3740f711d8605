/*
 * Keeps a Google+ panel's buttons in step with the native connection state, polling it every
 * frame, and builds and posts a share message on request. In normal mode the panel closes itself
 * once the connection is lost. In result mode, set through ResultMode, it hides the sign-out and
 * disconnect buttons and stays open.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIGooglePlus : UIController
{
    [SerializeField]
    private GameObject	m_SignInButton;
    [SerializeField]
    private GameObject	m_ShareButton;
    [SerializeField]
    private GameObject	m_SignOutButton;
    [SerializeField]
    private GameObject	m_DisconnectButton;
	
    private bool m_ResultMode;
    private bool m_Connected;
	public override void Open()
	{
        App.UI.DispFade(0.7f);
	    base.Open();
	    UpdateButtonState();
	}
	
	public override void Close()
	{
        App.UI.DispFade(0f);
		base.Close();
	}
	
	void Update()
    {
        // Polled every frame, so a sign-out made elsewhere updates the buttons and, outside result
        // mode, closes the panel.
        UpdateButtonState();
	}
	
    void OnPushClose()
    {
        Close();
    }
    
    void OnPushSignIn()
    {
        Native.signInGooglePlus();
    }
    
    public void OnPushShare()
    {
        OnPushShare(new Dictionary<string, string>());
    }
    
    public void OnPushShare(Dictionary<string, string> resultDictionary)
    {
        if (!Native.isConnectedGooglePlus())
        {
            // Nothing is tracked or posted while disconnected.
            return;
        }
        
        Native.SNSTrackPageView("/google");
		
        if (m_ResultMode)
        {
            // SendMessage calls the handler before returning, so whatever it stores is in place
            // when GooglePlusMessage is read below.
            App.GameControl.SendMessage("OnRequestCreateResultGooglePlusMessage",resultDictionary);
        }
        else
        {
            App.GameControl.SendMessage("OnRequestCreateGooglePlusMessage");
        }
        
        App.UI.PostGooglePlus(App.GameControl.GooglePlusMessage);
   }
    
    void OnPushSignOut()
    {
        m_Connected = false;
        Native.signOutGooglePlus();
        OnPushClose();
    }
    
    void OnPushDisconnect()
    {
        m_Connected = false;
        Native.disconnectedGooglePlus();
        OnPushClose();
    }
    
    void UpdateButtonState()
    {
        // The state read here drives every button below; the sign-in button is hidden in both
        // modes.
        m_Connected = Native.isConnectedGooglePlus();
        
        // 削除
        NGUITools.SetActive(m_SignInButton, false);
                
        NGUITools.SetActive(m_ShareButton, m_Connected);
        if (!m_ResultMode)// 結果画面からだったらこのボタンは不要
        {	
            NGUITools.SetActive(m_SignOutButton, m_Connected);
            NGUITools.SetActive(m_DisconnectButton, m_Connected);
            if (!m_Connected)
            {
                OnPushClose();
            }
        }
        else
        {
            NGUITools.SetActive(m_SignOutButton, false);
            NGUITools.SetActive(m_DisconnectButton, false);
        }
                
    }
    
    public bool ResultMode
    {
        set{m_ResultMode = value;}
    }
}
