using UnityEngine;

public class Battle_RivalCircleReset : State<BattleManager>
{
    public Battle_RivalCircleReset() {}
    public override void OnEnter()
    {
        var message = Owner.recievedMessageNode.Value;
        // Balls and rotation are both replaced from the message, so the rival circle matches the
        // sender's state; an attack (block > 0) carries no board, only a placeholder.
        if (message.block == 0)
        {
            Owner.rivalCircle.ResetCircle(message.balls);
            Owner.rivalCircle.SetCurrentRotation(message.rot);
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
            var message = Owner.recievedMessageNode.Value;
            // Bombs are flushed only for RESET messages; every other type goes straight back to
            // waiting.
            if (message.type == GameMessageModel.ActionType.RESET)
            {
                Owner.blockManager.flushRivalBomb(message.block);
                Owner.ChangeState(BattleManager.STATE.WAIT_MESSAGE);
            }
            else
            {
                Owner.ChangeState(BattleManager.STATE.WAIT_MESSAGE);
            }
        }
    }
}
