/*
 * Shows the versus intro before a multiplayer match. SetPlayersStatus fills both players' panels
 * and stores their streaks and costumes; Open applies the streak badges and costumes; OnEnter
 * plays the slide-in animation and sounds, then fades into the game state. Index 0 of each array
 * is the local player and index 1 is the rival. SetPlayersStatus has to run before Open, because
 * Open reads the stored streak counts and then zeroes them.
 */
using System.Collections;
using UnityEngine;

public class UIMultiStart : UIController
{
    #region Property
    
    [SerializeField] GameObject[] m_UserPanels;
    [SerializeField] UILabel[] m_UserNames;
    [SerializeField] UILabel[] m_RankNames;
    [SerializeField] UILabel[] m_RateNames;
    [SerializeField] UISprite[] m_UserAvatars;
    [SerializeField] GameObject[] m_Conti;
    [SerializeField] UILabel[] m_ContiLabel;
    [SerializeField] Transform m_LineTrans;
    [SerializeField] MacaroonController m_PlayerMacaron;
    [SerializeField] MacaroonController m_RivalMacaron;
    [SerializeField] UILabel[] m_BurstLabel;
    [SerializeField] UILabel[] m_WinLabel;

    /// <summary>
    /// Streak counts are held from SetPlayersStatus until the next Open, which uses them once and
    /// resets them to zero.
    /// </summary>
    private int m_PlayerConsecutiveCount = 0;
    private int m_RivalConsecutiveCount = 0;
    
    #endregion

    #region public Functions
    
    #region override Functions
    
    /// <summary>
    /// While multi play is active, this marks the versus match as in progress, so
    /// UIModeSelect.OnEnter counts it as a loss if the player returns with the flag still set. The
    /// save happens either way.
    /// </summary>
    public override void Open()
    {
        //バックキーから戻った場合があるので、ここでチェックする
        if (App.GameControl.IsMultiPlaying)
        {
            CustomSaveData.save_field.nowVersusFlag = true;
        }
        CustomSaveData.Save();
    
        base.Open();
        
        // A badge appears only for a streak of two or more; for example, conwin 1 hides it.
        if (m_PlayerConsecutiveCount > 1)
        {
            NGUITools.SetActive(m_Conti[0], true);
        }
        else
        {
            NGUITools.SetActive(m_Conti[0], false);
        }
        m_PlayerConsecutiveCount = 0;
        
        if (m_RivalConsecutiveCount > 1)
        {
            NGUITools.SetActive(m_Conti[1], true);
        }
        else
        {
            NGUITools.SetActive(m_Conti[1], false);
        }
        m_RivalConsecutiveCount = 0;
        
        m_RivalMacaron.SetCostume(GameController.RivalCostume);
        m_PlayerMacaron.SetCostume(GameController.PlayerCostume);
    }
    
    protected override void OnEnter()
    {
        App.UI.FadeIn(null, 1f);

        string bgmKey = App.GameControl.MenuBGM_Key;
        
        if(!string.IsNullOrEmpty(bgmKey))
        {
            App.Sound.StopBGM(bgmKey, 1.0f, LightSoundManager.SOUND_KIND.BGM_00);
        }
  
        App.Sound.PlaySE("VS", -1.0f, 0.0f, false);
        StartCoroutine(PlayAnim());
		
    }
    
    /// <summary>
    /// Each panel starts 600 units from its resting place, the player's to the right and the
    /// rival's to the left. It slides back after 0.5 s over 0.5 s with an overshooting ease.
    /// Example: a resting x of -200 for the player starts at 400.
    /// </summary>
    IEnumerator PlayAnim()
    {
        for (int i = 0; i < 2; i++)
        {
            GameObject panel = m_UserPanels[i];
            Vector3 toPosition = panel.transform.localPosition;
            Vector3 fromPosition = toPosition + ((i == 0) ? Vector3.right : Vector3.left) * 600f;
            
            panel.transform.localPosition = fromPosition;
            iTween.MoveTo(panel, iTween.Hash(
                "position", toPosition,
                "delay", 0.5f,
                "time", 0.5f,
                "islocal", true,
                "easetype", iTween.EaseType.easeOutBack));
        }
        
        // The VERSUS sound plays 1 s in, and the fade starts 3 s after that.
        yield return new WaitForSeconds(1.0f);
        App.Sound.PlaySE("VERSUS", -1.0f, 0.0f, false);
        yield return new WaitForSeconds(3.0f);

        App.UI.FadeChocoOut(delegate()
        {
            // The game state is entered only if this screen's state is still current when the fade
            // ends, so leaving during the intro does not start the game.
            if (App.State.CurrentStateNo == ApplicationManager.STATE.MULTISTART)
            {
                App.State.Change(ApplicationManager.STATE.GAME);
            }
        }, 1f);
    }
    
    #endregion
    
    
    public void SetPlayersStatus(PlayerModel player, PlayerModel rival)
    {
        // PLAYERのセット
        m_PlayerConsecutiveCount = player.conwin;
        
        m_UserNames[0].text = player.player.name;
        m_RankNames[0].text = GameController.Instance.GetClassList(player.win);
        m_RateNames[0].text = App.GetRateString(player.score);
        
        m_WinLabel[0].text = player.win.ToString();
        m_BurstLabel[0].text = player.burst.ToString();
        m_ContiLabel[0].text = player.conwin + App.UI.GetCommonMessage(Message.Common_msg.LINE_FEED) + App.UI.GetCommonMessage(Message.Common_msg.CONSECUTIVE);
        
        // The avatar index is cast directly to a costume value, and Open applies these costumes
        // later.
        GameController.PlayerCostume = (MacaroonController.COSTUME)player.avatarIndex;
        
        //ライバルのセット
        m_RivalConsecutiveCount = rival.conwin;
        m_UserNames[1].text = rival.player.name;
        m_RankNames[1].text = GameController.Instance.GetClassList(rival.win);
        m_RateNames[1].text = App.GetRateString(rival.score);
        
        m_WinLabel[1].text = rival.win.ToString();
        m_BurstLabel[1].text = rival.burst.ToString();
        m_ContiLabel[1].text = rival.conwin + App.UI.GetCommonMessage(Message.Common_msg.LINE_FEED) + App.UI.GetCommonMessage(Message.Common_msg.CONSECUTIVE);
        
        GameController.RivalCostume = (MacaroonController.COSTUME)rival.avatarIndex;
    }
    
	#endregion
}
