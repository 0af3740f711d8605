/*
 * Animates the rival circle to the message's drop rotation, then, once the animation stops, hands
 * over to RIVAL_CIRCLE_DROP, the first step of replaying a rival move.
 */
using UnityEngine;

public class Battle_RivalCircleRotate : State<BattleManager>
{
    public Battle_RivalCircleRotate(  ) {}
    public override void OnEnter() {
        var message = Owner.recievedMessageNode.Value;
        Owner.rivalCircle.PlayRotationAnimation(message.droprot);
    }
    public override void OnExit() { }

    void Update()
    {
        Owner.rivalCircle.UpdateBalls();
        Owner.rivalCircle._Reposition();
        if (!Owner.rivalCircle.isAnimationPlaying)
        {
            Owner.ChangeState(BattleManager.STATE.RIVAL_CIRCLE_DROP);
            return;
        }
        
    }
}
