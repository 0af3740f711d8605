/*
 * Feeds the rival's moves, one received message at a time, into the states that replay them; in
 * single play it does nothing. Each frame it advances the rival circle. Whenever the cursor moves
 * on, it copies the message score to the rival score display before choosing the next state.
 */
using UnityEngine;

public class Battle_WaitMessage : State<BattleManager>
{
    public Battle_WaitMessage() { }
    public override void OnEnter()
    {
    }
    public override void OnExit()
    {
    }

    void Update()
    {
        if (!App.GameControl.IsMultiPlaying)
        {
            return;
        }

        // ローテーション更新
        Owner.rivalCircle.UpdateBalls();
        Owner.rivalCircle._Reposition();
        bool isChanged = false;
        // The cursor steps to Next instead of removing nodes, so the rival states can keep reading
        // the current message while it plays; a null cursor starts at the list's first node.
        if (Owner.recievedMessageNode != null && Owner.recievedMessageNode.Next != null)
        {            
            Owner.recievedMessageNode = Owner.recievedMessageNode.Next;
            isChanged = true;
        }
        if (Owner.recievedMessageNode == null && Owner.recievedMessages.Count > 0)
        {
            Owner.recievedMessageNode = Owner.recievedMessages.First;
            isChanged = true;
        }
        if (isChanged)
        {
            var message = Owner.recievedMessageNode.Value;

            Owner.rivalScore = message.score;
            Owner.InvokeScoreChanged();
            Singleton<BattleStatusUI>.GetInstance().SetRivalScore(Owner.rivalScore);

            // A rival disconnect is handled like a burst whatever the message type; a type that
            // matches no branch only updates the score.
            if (Owner.recievedMessageNode.Value.type == GameMessageModel.ActionType.BURST || GameController.RivalDisconnect)
            {
                // Rivalのすべてフリロボール落とす
                GameController.RivalBurstFlag = true;
                Owner.ChangeState(BattleManager.STATE.RIVAL_BURST);
            }
            else if (Owner.recievedMessageNode.Value.type == GameMessageModel.ActionType.DROP || 
                Owner.recievedMessageNode.Value.type == GameMessageModel.ActionType.DROP_ITEM)
            {
                // Rivalのターン
                Owner.ChangeState(BattleManager.STATE.RIVAL_CIRCLE_ROTATE);
            }
            else if (Owner.recievedMessageNode.Value.type == GameMessageModel.ActionType.RESET)
            {
                Owner.ChangeState(BattleManager.STATE.RIVAL_CIRCLE_RESET);
            }
        }
    }
}
