/*
 * Idle BattleManager state: its handlers do nothing and it never leaves on its own.
 */
using UnityEngine;

public class Battle_Wait : State<BattleManager>
{
    public Battle_Wait() { }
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
