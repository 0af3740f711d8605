/*
 * Fills in the battle status UI and chooses between two-sided and single-player layouts, then
 * signals that the battle is ready and moves the manager to WAIT. In multiplayer, names come from
 * the matching controller and class lists from each side's win count; otherwise only the local
 * user's saved name and total win count are shown.
 */
using UnityEngine;

public class Battle_Init : State<BattleManager>
{
    public Battle_Init() {  }
    public override void OnEnter()
    {
    }

    public override void OnExit()
    {
    }

    /// <summary>
    /// All work happens on the first Update, and the closing state change means it runs once per
    /// entry into this state.
    /// </summary>
    void Update()
    {
        Singleton<BattleStatusUI>.GetInstance().Reset();
        if (App.GameControl.IsMultiPlaying)
        {
            MatchingController matching = Singleton<MatchingController>.GetInstance();
            Singleton<BattleStatusUI>.GetInstance().SetPlayerStatus(matching.Player.player.name, App.GameControl.GetClassList(matching.Player.win));
            Singleton<BattleStatusUI>.GetInstance().SetRivalStatus(matching.Rival.player.name, App.GameControl.GetClassList(matching.Rival.win));
            GameUI.GetInstance().KumaControl.SetLayout(true);
            Singleton<BattleStatusUI>.GetInstance().SetLayout(true);
            Singleton<TimeClock>.GetInstance().SetLayout(true);
            Singleton<BackGroundUI>.GetInstance().SetLayout(true);
            Singleton<BottleUI>.GetInstance().SetLayout(true);
        }
        else
        {
            Singleton<BattleStatusUI>.GetInstance().SetPlayerStatus(SaveData.SystemSaveData.UserName, App.GameControl.GetClassList(CustomSaveData.save_field.totalWinCount));
            GameUI.GetInstance().KumaControl.SetLayout(false);
            Singleton<BattleStatusUI>.GetInstance().SetLayout(false);
            Singleton<TimeClock>.GetInstance().SetLayout(false);
            Singleton<BackGroundUI>.GetInstance().SetLayout(false);
            Singleton<BottleUI>.GetInstance().SetLayout(false);
        }
        Owner.InvokeBattleReady();
        Owner.ChangeState(BattleManager.STATE.WAIT);
    }
}
