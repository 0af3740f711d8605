/*
 * Shows a modal message box in one of four layouts (OK, Cancel, Yes/No or message only) and, when
 * it closes, calls the delegate that matches the button pressed. Each Show method calls Open,
 * which clears the recorded choice and scales the box up, then stores its delegate, sets the text
 * and picks the visible buttons. A button handler records its choice and calls Close, which runs
 * the stored delegates and then clears them. The outside-tap path shrinks the box first and
 * reaches Close through the tween callback with no choice recorded.
 */
using UnityEngine;
public class UIDialog : UIController
{
    OnPressedOK		actionOnOK;				// OKボタンのデリゲート
    public OnPressedOK	actionOnCancel;			// Cancelボタンのデリゲート
    OnPressedYesNo	actionOnYesNo;			// Yes,Noボタンのデリゲート
    [SerializeField]
    GameObject		m_ScaleObject;

    [SerializeField]
    private UIPanel m_CommonPanel;
    
    /// <summary>
    /// Stays NONE when the box is closed by the outside tap, so the Yes/No delegate then receives
    /// NONE.
    /// </summary>
    DIALOG_BUTTON	m_SelectedButton = DIALOG_BUTTON.NONE;		// 選択ボタンを一時的に記録しておく
    
    // Dialog
    [SerializeField]
    private GameObject m_ButtonOK;
    [SerializeField]
    private GameObject m_ButtonYes;
    [SerializeField]
    private GameObject m_ButtonNo;
    [SerializeField]
    private GameObject m_ButtonBack;			// ダイアログの外側をタップして閉じるボタン
    
    // Message
    [SerializeField]
    private UILabel m_CommonMessage;


    void Start()
    {
    }
    
    
    // ダイアログ表示
    public override void Open()
    {
        base.Open();
        // Reset on every open so a choice from the previous dialog cannot reach this dialog's
        // delegates.
        m_SelectedButton = DIALOG_BUTTON.NONE;
        // サイズを最小にした状態から拡大させる
        m_ScaleObject.transform.localScale = new Vector3(0.1f, 0.1f, 1f);
        // ignoretimescale lets the scale-up run even while Time.timeScale is 0, such as during a
        // pause.
        iTween.ScaleTo(m_ScaleObject,iTween.Hash(
                "x",1.0f,"y",1.0f,"time",0.3f,
                "islocal", true,"ignoretimescale", true ));
    }
    
    // ダイアログ消去
    public override void Close()
    {
        base.Close();
        // Cleared on every close, whichever handler led here.
        ButtonLock = false;
        
        // 選択したボタンによって方向性を変える
        if (actionOnOK != null && m_SelectedButton == DIALOG_BUTTON.OK)
        {
            actionOnOK();
        }
        // ShowCancel reuses the OK button, so a cancel handler also fires on the OK choice; if
        // both delegates are set, the OK one runs first.
        if (actionOnCancel != null && m_SelectedButton == DIALOG_BUTTON.OK)
        {
            actionOnCancel();
        }
        // Cleared before the Yes/No delegate runs, so a cancel handler that it sets through
        // ShowCancel is kept.
        actionOnCancel = null;
        if (actionOnYesNo != null)
        {
            actionOnYesNo(m_SelectedButton);
        }
        
        // Clearing these stops a delegate from one dialog firing again on the next ShowYesNo or
        // ShowOK call that passes no delegate.
        actionOnOK = null;
        actionOnYesNo = null;
    }
    
    private void OnPushNo()
    {
        m_SelectedButton = DIALOG_BUTTON.NO;
        // Yes, No and OK close at once, without the shrink animation that OnPushClose plays.
        Close();
    }
    
    private void OnPushYes()
    {
        m_SelectedButton = DIALOG_BUTTON.YES;
        Close();
    }
    
    private void OnPushOK()
    {
        m_SelectedButton = DIALOG_BUTTON.OK;
        Close();
    }
    
    private void OnPushClose()
    {
        OnButtonPush(()=>{
            // Close runs only when the shrink tween finishes, through oncomplete on this game
            // object.
            iTween.ScaleTo(m_ScaleObject,iTween.Hash(
                    "x",0.1f,"y",0.1f,"time",0.3f,
                    "islocal", true,"oncomplete","Close", "oncompletetarget", gameObject, "ignoretimescale", true ));
        });

    }
    
    /// <summary>
    /// OKBOXダイアログ表示
    /// </summary>
    public void ShowOK(string message, OnPressedOK onOK = null)
    {
        Open();
        // A null argument leaves any stored delegate in place rather than clearing it.
        if (onOK != null) actionOnOK = onOK;
        
        m_CommonPanel.gameObject.SetActive(true);
        
        m_CommonMessage.text = message;
        
        // for OKと書かれた箇所はOKのまま
        m_ButtonYes.SetActive(false);
        m_ButtonNo.SetActive(false);
        m_ButtonOK.SetActive(true);
        m_ButtonOK.GetComponentInChildren<UILabel>().text = "OK";
    }
    /// <summary>
    /// CancelBOXダイアログ表示
    /// </summary>
    public void ShowCancel(string message, OnPressedOK onOK = null)
    {
        Open();
        if (onOK != null) actionOnCancel = onOK;
        
        m_CommonPanel.gameObject.SetActive(true);

        m_CommonMessage.text = message;

        m_ButtonYes.SetActive(false);
        m_ButtonNo.SetActive(false);
        m_ButtonOK.SetActive(true);
        // Same layout as ShowOK, with the single button relabelled with the shared cancel text.
        m_ButtonOK.GetComponentInChildren<UILabel>().text = App.UI.GetCommonMessage(Message.Common_msg.BUTTON_CANCEL);
    }
    
    /// <summary>
    /// YseNoBOXダイアログ表示
    /// </summary>
public void ShowYesNo(string message, OnPressedYesNo onYesNo = null)
    {
        Open();
        if (onYesNo != null) actionOnYesNo = onYesNo;

        m_CommonPanel.gameObject.SetActive(true);

        m_CommonMessage.text = message;
        
        // for OKと書かれた箇所はOKのまま
        m_ButtonYes.SetActive(true);
        m_ButtonNo.SetActive(true);
        // The Yes and No buttons set YES or NO before Close hands that value to the delegate.
        m_ButtonOK.SetActive(false);
    }
    
    /// <summary>
    /// メッセージボックスだけを表示する
    /// ※ダイアログを閉じるとき delegate は呼ばれない。
    /// </summary>
    public void ShowMessage(string message)
    {
        Open();

        m_CommonPanel.gameObject.SetActive(true);

        m_CommonMessage.text = message;
        
        // for OKと書かれた箇所はOKのまま
        m_ButtonYes.SetActive(false);
        m_ButtonNo.SetActive(false);
        // With all three buttons hidden no choice can be recorded, so OK and cancel delegates
        // cannot fire on Close.
        m_ButtonOK.SetActive(false);
    }

}
