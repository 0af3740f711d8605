/*
 * Steps the rival circle's balls and layout each frame and, once its animation stops, returns the
 * manager to waiting for the next message.
 */
using UnityEngine;

public class Battle_PlayerCircleEffect : State<BattleManager>
{
    public Battle_PlayerCircleEffect() { }
    public override void OnEnter()
    {
    }

    public override void OnExit()
    {
    }

    void Update()
    {
        Owner.rivalCircle.UpdateBalls();
        Owner.rivalCircle._Reposition();
        if (!Owner.rivalCircle.isAnimationPlaying)
        {
            Owner.ChangeState(BattleManager.STATE.WAIT_MESSAGE);
        }
    }
}
