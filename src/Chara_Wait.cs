/*
 * Entering the wait state stops the animation and resets the sprite's facing by side.
 */
using UnityEngine;


public class Chara_Wait : State<CharaController>
{
	private void Update()
	{
	}

	// 待機状態へ開始時処理
	public override void OnEnter()
	{
		Owner.StopAnim();
		Owner.SetSpriteDir();
	}

	public override void OnExit()
	{

	}
}
