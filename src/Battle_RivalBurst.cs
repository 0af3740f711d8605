/*
 * On entry, bursts the rival circle and spawns a half-scale burst particle and a smoke effect at
 * the rival circle frame. It then starts a coroutine that, after one second, shows the victory
 * effect unless GameController.PlayerBurstFlag is set. The state never changes state itself.
 */
using UnityEngine;
using System.Collections;

public class Battle_RivalBurst : State<BattleManager>
{
    public Battle_RivalBurst() {}
    public override void OnEnter()
    {
        Owner.rivalCircle.Burst();
        
        GameObject go = null;
        
        
        // パーティクル作る
        go = GameUI.GetInstance().CreateBurstEffect();
        // Each effect creator may return null, so the position is set only when an object was
        // made.
        if (go != null)
        {
            go.transform.position = GameUI.GetInstance().GetRivalCircleFramePosition();
            go.transform.localScale = new Vector3(0.5f, 0.5f, 0.5f);
        }

        go = GameUI.GetInstance().CreateBurstSmokeEffect(0.5f);
        if (go != null)
        {
            go.transform.position = GameUI.GetInstance().GetRivalCircleFramePosition();
        }

        StartCoroutine(PlayBurst());
    }

    public override void OnExit()
    {
    }

    void Update()
    {
         
    }

    IEnumerator PlayBurst()
    {
        yield return new WaitForSeconds(1f);
        // 通信の勝利判定をしていない場合
        if (!GameController.PlayerBurstFlag)
        {
            // 勝利文字
            GameUI.GetInstance().CreateVictoryEffect();
        }

        yield return new WaitForSeconds(0.3f);
    }
}
