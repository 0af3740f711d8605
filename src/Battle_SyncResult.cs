/*
 * A BattleManager state whose handlers do nothing; it never changes state itself.
 */
using UnityEngine;

public class Battle_SyncResult : State<BattleManager>
{
    public Battle_SyncResult() {}
    public override void OnEnter()
    {
    }

    public override void OnExit()
    {
    }

    void Update()
    {
    }
}
