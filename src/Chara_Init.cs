/*
 * An initial character state whose Update moves its owner to WAIT.
 */
using UnityEngine;

public class Chara_Init : State<CharaController>
{
	private void Update()
	{
		Owner.ChangeState(CharaController.STATE.WAIT);
	}
	public override void OnEnter()
	{
	}

	public override void OnExit()
	{
	}
}
