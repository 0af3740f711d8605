/*
 * Keeps shared tuning numbers, resource paths and scene tag strings as constants and static
 * members that other scripts read directly. Data that varies by ball kind or by position sits in
 * private static arrays, reached only through getters and index methods. The ball id constants
 * line up with entries of those arrays, so ids and array order must change together.
 */
using UnityEngine;

public static class Constants {
	/// <summary>
	/// The special ids below start at this same value, so they sit directly after a 0-based range
	/// of this many kinds.
	/// </summary>
	public const int ballTypes = 5; //通常ボールの種類
	public const int itemBallId = 5;
	public const int blockBallId = 6;
	public const int blastBallId = 7;
	public const string itemMaterial = "Circle3Match/Ball/Ball_Item";
	public const string blockMaterial = "Circle3Match/Ball/Ball_Dummy";
	public const string blastMaterial = "Circle3Match/Ball/Ball_Choco";
	/// <summary>
	/// Each of these getters returns the private array itself, not a copy, so writing into an
	/// element changes it for every later reader.
	/// </summary>
	public static string[] ballMaterials { get { return _ballMaterials; } }
	public static string[] ballSpriteNames { get { return _ballSpriteNames; } }
	/// <summary>
	/// The colors are built from 0-255 channel values divided by 255 into Unity's 0-1 range, e.g.
	/// 34 / 255 ≈ 0.133; the table holds six entries, the last being white.
	/// </summary>
	public static Color[] ballColors { get { return _ballColors; } }

	public const float shooterHeight = 7f;
	public const float defaultBallForce = 3f;
	public const float generateDoubleBallsPercentage = 25f;
	public const float ghostAlpha = 0.6f;
	public const float ghostBaseScale = 1f;
	public const float ghostAnimationRange = 0.125f;
	public const float ghostAnimationSpeed = 1.5f;
	
	public const float minIgnoreSpawnDegree = 225f;
	public const float maxIgnoreSpawnDegree = 315f;
	public const int clearCount = 100;
	
	public const float chainBonusRate = 2f;
	public const int minChainCountToShowCombo = 2;
	/// <summary>
	/// Vector3 is a struct, so these getters return copies and callers cannot alter the stored
	/// scales.
	/// </summary>
	public static Vector3 MacarouSmallScale{ get { return macarouSmallScale; } }
	public static Vector3 MacarouNormalScale { get { return macarouNormalScale; } }
	public const float circleCenterOffset = -2f;
	public const float timeBeforeSuckInAnimMin = 0.5f;		//円の消える盤面エフェクトが作られる等速でダンゴムシが円に侵入するスピードの最小値 //変更可
	public const float timeBeforeSuckInAnimMax = 1.1f;		//円の消える盤面エフェクトが作られる等速でダンゴムシが侵入するスピードの最大値
	public const int nextDrops = 5;							//次の円の数
	public const float timeBeforeReadyGo = 1f;
	
	public const float defaultTime = 30f;						//スタンバイ中の円を消す際の円の収縮時間
	public const float circleClearTime = 30f;					//円を収縮する時間
	public const float circleMinRatio = 1.5f;
	public const float circleMaxRatio = 10;
	public const float movementDivisor = 2f;
	
	public const float beingSuckedInDivisor = 5f;
	public const float beingSuckedInSizeDivisor = 9f;

	//Tag
	public const string gameUICameraTag = "GameUICamera";

	public const string macarouRunInTargetTag = "Macarou Run In Target";
	public const string macarouJumpInTargetTag = "Macarou Jump In Target";
	public const string macarouExitTargetTag = "Macarou Exit Target";
	
	public const string macarouEntranceStartPointTag = "Macarou Entrance Start Point";
	public const string macarouFloorCenterPointTag = "Macarou Floor Center";
	
	public const string macarouFullPointTag = "Macarou Full Point";
	/// <summary>
	/// The backing arrays each hold three tags, so only indices 0 to 2 are valid here and in the
	/// next method; others throw IndexOutOfRangeException.
	/// </summary>
	public static string GetMacarouStartPointTag(int index) { return macarouStartPointTags[index]; }
	public static string GetMacarouEndGamePointTag(int index) { return macarouEndGamePointTags[index]; }

	public const string playerCharaStartPointTag = "Player Chara Start Point";
	public const string rivalCharaStartPointTag = "Rival Chara Start Point";
	public const string playerCharaEndPointTag = "Player Chara End Point";
	public const string rivalCharaEndPointTag = "Rival Chara End Point";
	public const string playerCharaPathTag = "Player Chara Path";
	public const string rivalCharaPathTag = "Rival Chara Path";
	
	public const string playerHouseTag = "Player House";
	public const string rivalHouseTag = "Rival House";
	public const string rivalKumaTag = "Rival Kuma";
	
	public const string playerCirclePositionTag = "Player Circle Position";
	
	public const string macarouHostPrefab = "Circle3Match/Macarou Host";
	
	//Ball
	private static UnityEngine.Color[] _ballColors = new[] {
		new Color( 34f / 255f, 154f / 255f, 128f / 255f ),
		new Color( 208f / 255f, 47f  / 255f, 38f  / 255f ),
		new Color( 28f  / 255f, 145f / 255f, 204f / 255f ),
		new Color( 244f / 255f, 186f / 255f, 28f  / 255f ),
		new Color( 143f / 255f, 73f  / 255f, 152f / 255f ),
		Color.white,
	};

	/// <summary>
	/// Holds four paths, so ballMaterials accepts indices 0 to 3.
	/// </summary>
	private static string[] _ballMaterials = new string[] {
		"Circle3Match/Ball/Ball_Red",
		"Circle3Match/Ball/Ball_Yellow",
		"Circle3Match/Ball/Ball_Blue",
		"Circle3Match/Ball/Ball_Green",
	};

	/// <summary>
	/// Eight entries cover indices 0 to 7: read by the id constants, itemBallId 5 and blastBallId 7
	/// both give the item sprite, and blockBallId 6 the animated one.
	/// </summary>
	private static string[] _ballSpriteNames = new string[] {
		"game_ball_red",
		"game_ball_yellow",
		"game_ball_blue",
		"game_ball_green",
		string.Empty,
		"game_ball_item",
		"game_ball_ojama_animation01",
		"game_ball_item",
	};

	//LOCAL DEFINE
	//ダンゴムシが入った時円の大きさが変わるのを防ぐ。
	private static Vector3 macarouSmallScale = new Vector3(0.6f, 0.6f, 1f);
	private static Vector3 macarouNormalScale = Vector3.one;

	/// <summary>
	/// Unlike the const values, this is a writable static field, so any script can change it at run
	/// time.
	/// </summary>
	public static float suckInRange = 0.2f;
	
	//Macarou
	private static string[] macarouStartPointTags = new string[] {
		"Macarou Start Point 1",
		"Macarou Start Point 2",
		"Macarou Start Point 3"
	};
	private static string[] macarouEndGamePointTags = new string[] {
		"Macarou End Game Point 1",
		"Macarou End Game Point 2",
		"Macarou End Game Point 3"
	};
}
