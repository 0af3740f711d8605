/*
 * Gathers gameplay tuning values: circle-size thresholds for single and multi play, which use the
 * same 21, 23 and 25 steps above the default 15, plus timings, chain thresholds and score values.
 * The const fields are fixed at compile time, while the public static fields can be reassigned at
 * run time by any script.
 */
using UnityEngine;

//Circle3Match以下のコードでしか使われないものを記載
//基本的にstatic int はimmutable扱い

public static class GameParams {
	public const int defaultCircleSize = 15;
	
	public const int aa = 0;
	public const int singleWarning1CircleSize = 21;
	public const int singleWarning2CircleSize = 23;
	public const int singleGameoverCircleSize = 25;
	
	public const int multiWarning1CircleSize = 21;
	public const int multiWarning2CircleSize = 23;
	public const int multiGameoverCircleSize = 25;

	/// <summary>
	/// The array is not readonly, so both the reference and its elements can be replaced by any
	/// script.
	/// </summary>
	public static int[] circleBallTypes = new int[] { 2, 3, 4, 5 };
	public static float battleTimeMax = 90.0f;
	public static  int battleComboAttackCount = 2;
	public static float blockBombBurstTime = 5f;			//ブロックボールを含んで落としてから爆発するまでの時間
	public static float blockBombStockTime = 1f;			//ブロックボールの爆発から登録までにタメている間の時間

	public static float waitingTimeForNextCircle = 0.25f;	//円を消してから次の円が出現するまでの時間　//変更可
	
	public static int itemChainCount = 3;					//連鎖（消えるボールが3つ以上）が発生したときアイテムを入手
	public static int blastChainCount = 3;					//連鎖（消えるボールが3つ以上）が発生したときボムブロックにダメージ
	
	public static int ScoreCombo1 = 100;					// 通常ボール一つあたりの消えるポイント
	public static int ScoreCombo2 = 200; 					// コンボ数2以上でのボーナス加算
	public static int ScoreCombo3 = 400;  					// コンボ数3以上でのボーナス加算
	public static float SpecialDiamondBonus = 1.1f;			// 残りを消しきった場合のボーナス
	public static float Remove4Bonus = 1.5f;				// 連結n（4以上）ボーナス加算率
	public static int AllDeleteBonus = 1000;				// 全消しボーナス加算
	
	public static int tipsMax = 10;							//ヒントになるくまの回数 //変更可
	public static float warningTime = 15f;					//シングル時のゲームオーバー（残り時間）まわりのエフェクト表示時間	//変更可
	public static int kumaActionScore = 1000;				//だうんさんはやさんが動きだすスコア	//数字は変更される可能性あり

	public static Vector3 SwfEffectPosition = new Vector3(0f, -40f, 0f);
}
