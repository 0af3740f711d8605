/*
 * Applies the erase step of the rival's move: a DROP erases balls through EraseBalls(0, false),
 * while a DROP_ITEM removes the ball named by the message's hitball. Once the circle's animation
 * finishes, control goes back to WAIT_MESSAGE.
 */
using UnityEngine;

public class Battle_RivalCircleErase : State<BattleManager>
{
    public Battle_RivalCircleErase(  ) {}
    public override void OnEnter() { 
        var message = Owner.recievedMessageNode.Value;
        if (message.type == GameMessageModel.ActionType.DROP)
        {
            Owner.rivalCircle.EraseBalls(0, false);
        }
        else if (message.type == GameMessageModel.ActionType.DROP_ITEM)
        {
            Owner.rivalCircle.RemoveId(message.hitball);
        }
    }
    public override void OnExit() { }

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
