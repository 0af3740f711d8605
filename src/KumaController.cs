/*
 * Drives the bear character's legacy Animation component through a small set of actions. PlayAnim
 * maps an action to a clip name and either cross-fades to it or restarts it. For one-shot actions
 * it sets a return flag, and Update polls that flag every frame. Once the clip has finished,
 * Update drops back to an idle clip chosen by GetActionStatus from the player and rival scores.
 * SetLayout only moves the character for single or multiplayer screens.
 */
using UnityEngine;

public class KumaController : MonoBehaviour
{
    /// 列挙
    public enum ACTION
    {
        WAIT,           // 通常

        WIN,            // 勝利
        LOSE,           // 敗北

        POP,            // 発射時

        IDLE_WIN,       // コンボ発表 勝利状態
        IDLE_LOSE,      // コンボ発表 敗北状態
        OJAMA,          // おじゃまボール使用時

        TATAKU_WIN,     // ドロップボールを叩くアニメ(勝利時)
        TATAKU_LOSE,    // ドロップボールを叩くアニメ(敗北時)

        NUM
    }

    /// <summary>
    /// Cached in Awake; every PlayAnim call goes through it.
    /// </summary>
    private Animation m_Animation;
    private ACTION m_NowAction;
    /// <summary>
    /// True while a one-shot clip is running and Update still has to return the bear to an idle
    /// clip afterwards.
    /// </summary>
    private bool m_WaitBack;

    // 再生中のアニメーション名
    private string m_NowAnimationName = string.Empty;

    /// 初期化
    void Awake()
    {
        m_Animation = animation;
        // Clear calls PlayAnim, so the Animation component must already be cached.
        Clear();
    }
    
    /// 初期化
    public void Clear()
    {
        m_NowAction   = ACTION.WAIT;
        m_WaitBack    = false;

        // 再生中のアニメーション名
        m_NowAnimationName = this.GetActionName(m_NowAction);

        // ignoreFlag is true because m_NowAction is already WAIT here, and a false flag would skip
        // playback entirely.
        this.PlayAnim(m_NowAction, true);
    }

    /// アニメーションの名前
    private string GetActionName(ACTION kind)
    {
        switch (kind)
        {
        case ACTION.WAIT: return "idle";
        case ACTION.POP: return "tataku";
        case ACTION.WIN: return "banzai";
        case ACTION.LOSE: return "failed";
        case ACTION.IDLE_WIN: return "idle_win";
        case ACTION.IDLE_LOSE: return "idle_lose";
        case ACTION.OJAMA: return "ojyama";

        case ACTION.TATAKU_WIN: return "tataku_win";
        case ACTION.TATAKU_LOSE: return "tataku_lose";
        }

        // NUM and any unmapped value fall back to the idle clip.
        return "idle";
    }
    
    /// アニメ再生命令
    public void PlayAnim(ACTION kind, bool ignoreFlag=false)
    {
        // Asking again for the action already playing does nothing unless ignoreFlag forces a
        // restart.
        if (m_NowAction != kind || ignoreFlag==true)
        {
            // A new action cross-fades from the old clip. A forced repeat of the same action stops
            // and replays the clip from its first frame instead.
            bool changed = m_NowAction != kind;
            // 行動
            m_NowAction = kind;
            m_WaitBack  = false; 

            // 再生中のアニメーション名
            m_NowAnimationName = this.GetActionName(m_NowAction);

            // 予約
            if(changed) m_Animation.CrossFade(m_NowAnimationName);
            else
            {
                m_Animation.Stop();
                m_Animation.Play(m_NowAnimationName);
            }

            // 戻る予約設定 ゲームの末期で目元だけ閉じているタイミングで idle に戻らず止まったままになる場合があるので、
            // アニメーションの終了フレームで idle に戻す
            if(m_NowAction != ACTION.WAIT && m_NowAction != ACTION.IDLE_WIN && m_NowAction != ACTION.IDLE_LOSE)
            {
                // Only the three idle actions loop without a return; every other action is treated
                // as one-shot.
                m_WaitBack = true;
            }
        }
    }
    
    // 通常モーションに戻る
    void Update()
    {
        if (m_WaitBack == true)
        {
            // The check runs once the clip has stopped, whether all playback stopped or only this
            // named clip.
            if (m_Animation.isPlaying == false || m_Animation.IsPlaying(m_NowAnimationName) == false)
            {
                int status = GetActionStatus();
           
                if(status > 0)
                {
                    // The idle actions never set m_WaitBack, so returning to them ends the polling
                    // until the next one-shot action.
                    this.PlayAnim(ACTION.IDLE_WIN, false);
                }
                else if(status < 0)
                {
                    this.PlayAnim(ACTION.IDLE_LOSE, false);
                }
                else
                {
                    this.PlayAnim(ACTION.WAIT, false);
                }
            }
        }
    }

    public void SetLayout(bool multi)
    {
        if(multi)
        {
            // Only the y position differs between the two layouts.
            this.transform.localPosition = new Vector3(-182.4f, 0.8f, 0f);
        }
        else
        {
            this.transform.localPosition = new Vector3(-182.4f, 51.67f, 0f);
        }
    }
    
    // くまとウサギの立ち位置定数
    public static int GetActionStatus()
    {
        // diff is player score minus rival score. For example, with kumaActionScore at 100, a diff
        // of 150 returns 1, -100 returns -1, and 99 returns 0.
        int diff = BattleManager.GetInstance().playerScore - BattleManager.GetInstance().rivalScore;
        
        if(diff >= GameParams.kumaActionScore)
        {
            return 1;
        }
        else if(diff <= -GameParams.kumaActionScore)
        {
            return -1;
        }
        
        return 0;
    }
}
