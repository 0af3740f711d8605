/*
 * Wires the battle scene together in one Update: it finds cameras and circles by tag and
 * instantiates the block manager from its prefab. In multiplayer it also finds the rival camera,
 * frame and circle. The manager then registers block manager events, announces the start and moves
 * to WAIT_MESSAGE.
 */
using UnityEngine;

public class Battle_Start : State<BattleManager>
{
    public Battle_Start() {  }
    public override void OnEnter()
    {
    }

    public override void OnExit()
    {
    }

    void Update()
    {
        Owner.circleCam = GameObject.FindGameObjectWithTag("CircleCamera").GetComponent<Camera>();
        // The block manager is created before the multiplayer branch because SetRivalCircle is
        // called on it there.
        Owner.blockManager = (Instantiate(Owner.blockManagerPrefab) as GameObject).GetComponent<BlockManager>();
        Owner.playerCircle = GameObject.FindGameObjectWithTag("Circle").GetComponent<Circle>();

        if (App.GameControl.IsMultiPlaying)
        {
            Owner.rivalCircleCam = GameObject.FindGameObjectWithTag("RivalCircleCamera").GetComponent<Camera>();
            Owner.rivalCircleFrame = GameObject.FindGameObjectWithTag("RivalCircleFrame");
            Owner.rivalCircleFrameOriginalPosition = Owner.rivalCircleFrame.transform.position;
            Owner.rivalCircle = GameObject.FindGameObjectWithTag("RivalCircle").GetComponent<RivalCircle>();
            Owner.blockManager.SetRivalCircle(Owner.rivalCircle);
        }

        Owner.blockManager.SetPlayerCircle(Owner.playerCircle);
        Owner.RegisterBlockManagerEvents();
        Owner.InvokeBattleStarted();
        Owner.ChangeState(BattleManager.STATE.WAIT_MESSAGE);
    }
}
