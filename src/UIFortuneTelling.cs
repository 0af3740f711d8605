/*
 * Shows the fortune-telling screen with ads turned off and its title button pinned near the
 * top-left; Close turns ads back on, and the close button switches to the menu state.
 */
using UnityEngine;

/// <summary>
/// 占い画面
/// </summary>
public class UIFortuneTelling : UIController {
    [SerializeField]
    private UIButton m_ToTitleButton;

    [SerializeField] private UISprite m_BackgroundSprite;

    public override void Open()
    {
        base.Open();
        var halfHeight = Root.manualHeight / 2f;
        var wRatio = (float)Screen.width / (float)Screen.height;
        // x is minus half the screen width in 800-unit terms, plus a 24 margin: at 1080x1920,
        // -800*0.5625/2+24 = -201.
        m_ToTitleButton.transform.localPosition = new Vector3(-800f * wRatio / 2f + 24f , halfHeight , m_ToTitleButton.transform.localPosition.z);
        App.UI.EnableAds(false);
    }
    
    public override void Close()
    {
        base.Close();
        App.UI.EnableAds(true);
        App.UI.SetUICameraFortuneEnd(true);
    }
    
    void OnPushClose()
    {
        App.State.Change(ApplicationManager.STATE.MENU);
    }
}
