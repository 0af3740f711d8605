/*
 * Replays the rival's drop from the current received message. On entry it sets the rival circle
 * rotation, then adds a ball for DROP or shoots an item ball for DROP_ITEM at the given index;
 * other message types change nothing. Each frame it advances the circle and, when the animation
 * ends, moves to RIVAL_CIRCLE_ERASE.
 */
using UnityEngine;

public class Battle_RivalCircleDrop : State<BattleManager>
{
    public Battle_RivalCircleDrop(  ) {}
    public override void OnEnter() 
    {
        var message = Owner.recievedMessageNode.Value;
        if (message.type == GameMessageModel.ActionType.DROP)
        {
            Owner.rivalCircle.SetCurrentRotation(message.droprot);
            Owner.rivalCircle._AddBall(message.dropball, message.dropidx, Vector3.zero);
        }
        else if (message.type == GameMessageModel.ActionType.DROP_ITEM)
        {
            Owner.rivalCircle.SetCurrentRotation(message.droprot);
            Owner.rivalCircle._ShootItemBall(message.dropidx);
        }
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
            Owner.ChangeState(BattleManager.STATE.RIVAL_CIRCLE_ERASE);
        }
    }
}
