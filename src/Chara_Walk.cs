/*
 * Starts the walk animation and moves the character each frame toward walkTargetPoint, offset by
 * tugRootTrans.x. On arrival it switches to the tug state.
 */
using UnityEngine;
using System.Collections;

public class Chara_Walk : State<CharaController>
{
	private float elapsed = 0;

	public override void OnEnter()
	{
		PlayMoving();
	}

	public override void OnExit()
	{
	}

	void PlayMoving()
	{
		Owner.PlayWalkAnim();
		StartCoroutine(IE_PlayMoving());
	}

	IEnumerator IE_PlayMoving()
	{
		while (true)
		{
			Vector3 targetPoint = Owner.walkTargetPoint;
			// Reading tugRootTrans every frame means a null root fails here, and a moving root
			// shifts the goal.
			float offsetX = Owner.tugRootTrans.position.x;
			targetPoint.x += offsetX;
			Vector3 delta = targetPoint - Owner.cacheTrans.position;
			// The step is walkSpeed units per frame, not per second, so the pace depends on frame
			// rate.
			Vector3 move = delta.normalized * Owner.walkSpeed;

			// When the remaining distance fits within one step, the character snaps to the target
			// instead of overshooting.
			if (delta.magnitude <= move.magnitude)
			{
				Owner.cacheTrans.position = targetPoint;
				Owner.ChangeState(CharaController.STATE.TUG);
				break;
			}
			Owner.cacheTrans.position += move;
			yield return null;
		}
	}

	private void Update()
	{
	}
}
