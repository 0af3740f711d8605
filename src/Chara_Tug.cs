/*
 * The tug state parents the character under tugRootTrans and plays the tug animation for its kind.
 */
using UnityEngine;

public class Chara_Tug : State<CharaController>
{
	public override void OnEnter()
	{
		// 親にしたいオブジェクトの中に自分を入れる
		Owner.cacheTrans.parent = Owner.tugRootTrans;

		//綱引きアニメーション
		PlayTugging();
	}
	public override void OnExit()
	{

	}

	//綱引き場所で綱引きをする位置調整
	void PlayTugging()
	{
		Owner.PlayTugAnim();
	}
}
