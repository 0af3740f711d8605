/*
 * Drives whole versus matches through the host game's scene while a RawRival plays the other side.
 * It then checks the rival's ring, the messages sent to the rival, the result screen and the saved
 * record. Launch starts a game with a named player and tutorialMulti set, Play pushes the given UI
 * steps and waits through MULTISTART into GAME, and Settle gives rival messages time to land.
 * Every test disposes its game and rivals through using blocks, and each rival exists before the
 * step that starts matching.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;
using System.Threading;
using UnityEngine;
using Xunit;

// Versus through the host's scene, the rival being a raw client on the same server stand-in.
public class VersusTests
{
	/// <summary>
	/// Path prefix of the result panel's labels; each assertion appends a panel and label name.
	/// </summary>
	const string Result = "Common/UI Root (2D) Portrait/Anchor Center/ResultClear Portrait/";

	/// <summary>
	/// Looked up by tag on every read, so after a rematch it returns the new battle's rival ring
	/// rather than the old one.
	/// </summary>
	static Circle RivalRing { get { return GameObject.FindGameObjectWithTag("RivalCircle").GetComponent<Circle>(); } }

	static TestGame Launch()
	{
		TestGame game = new TestGame("DISABLE");
		game.Launch();
		SaveData.SystemSaveData.UserName = "Alice";
		CustomSaveData.save_field.tutorialMulti = true;
		return game;
	}

	// From the title (or the result's rematch) into a battle that has passed READY/GO.
	internal static void Play(TestGame game, params string[] start)
	{
		game.Run(start);
		game.Until(() => App.State.CurrentStateNo == ApplicationManager.STATE.MULTISTART);
		game.Until(() => App.State.CurrentStateNo == ApplicationManager.STATE.GAME);
		game.Run("wait 4.5");
	}

	static void Settle(TestGame game)
	{
		// The real-time sleep lets the rival's messages arrive before one more second of game time
		// runs. Tests call it after each batch of rival moves, and twice where one move's effect
		// follows another's.
		Thread.Sleep(200);
		game.Run("wait 1");
	}

	[Fact]
	public void AMatchToTheResultThenARematch()
	{
		using (TestGame game = Launch())
		using (RawRival bob = new RawRival("Bob", "", 4))
		{
			game.Run("push UIMenu OnPushGameStart", "wait 1.5", "push UIModeSelect OnPushMulti");
			game.Until(() => App.State.CurrentStateNo == ApplicationManager.STATE.MULTISTART);
			Assert.Equal("Bob", TestGame.Label("Common/UI Root (2D) Portrait/Anchor Center/Panel Multi Start Portrait/m_UserNames1"));
			Assert.Equal("4", TestGame.Label("Common/UI Root (2D) Portrait/Anchor Center/Panel Multi Start Portrait/m_WinLabel1"));
			Play(game);
			game.Until(() => bob.Moves.Count == 1);
			// The first message Bob receives is of type 2 and holds 15 balls.
			Assert.True((int)bob.Moves[0]["type"] == 2 && bob.Moves[0]["balls"].AsArray().Count == 15);

			// Bob's board, a drop after its last ball, two drops that arrive out of order, an item on colour 2, an attack.
			bob.Move(1, 2, 0, new[] { 0, 1, 2, 0, 1, 2 });
			bob.Move(2, 0, 0, new int[1], 6, 3);
			Settle(game);
			// Sent as seq 4 then seq 3. Applied in seq order to the ring 0,1,2,0,1,2,3 left by
			// seqs 1 and 2, seq 3 puts a 0 at the front and seq 4 puts a 1 ahead of it, giving the
			// list checked below. Arrival order would give 0,1,0,1,... instead.
			bob.Move(4, 0, 40, new int[1], 0, 1);
			bob.Move(3, 0, 30, new int[1], 0, 0);
			Settle(game);
			Assert.Equal(new[] { 1, 0, 0, 1, 2, 0, 1, 2, 3 }, RivalRing.balls.Select(b => b.id));
			// The item takes both 2s out of 1,0,0,1,2,0,1,2,3, leaving the list asserted below.
			// The rival score then equals 60, the third argument of the latest move.
			bob.Move(5, 1, 50, new int[1], 4, 5, 0, 2);
			bob.Move(6, 2, 60, new int[1], 0, 0, 1);
			Settle(game);
			Settle(game);
			Assert.Equal(new[] { 1, 0, 0, 1, 0, 1, 3 }, RivalRing.balls.Select(b => b.id));
			Assert.Equal(60, BattleManager.GetInstance().rivalScore);

			// A run of three whose gap closes on another: a chain, which sends an attack.
			GameTests.SetRing(game, 2, 2, 1, 0, 0, 1, 1);
			GameTests.Shoot(game, 2);
			Settle(game);
			List<JsonObject> moves = bob.Moves;
			Assert.Contains(moves, m => (int)m["type"] == 0 && (int)m["dropball"] == 2);
			Assert.Contains(moves, m => (int)m["type"] == 2 && (int)m["block"] == 1);
			// The player's messages carry seq numbers 1, 2, 3 and onward with no gap or repeat.
			Assert.Equal(Enumerable.Range(1, moves.Count), moves.Select(m => (int)m["seq"]));
			int score = BattleManager.GetInstance().playerScore;
			Assert.True(score > 100);

			// Bob's final post gives the score of 100 shown on his result panel.
			bob.Post(2, 100, false, 4);
			game.Run("wait 90");
			game.Until(() => App.State.CurrentStateNo == ApplicationManager.STATE.RESULT);
			Assert.Equal(score.ToString(), TestGame.Label(Result + "m_PlayerPanel/m_ScoreText0"));
			Assert.Equal("100", TestGame.Label(Result + "m_RivalPanel/m_ScoreText1"));
			Assert.Equal("1503", TestGame.Label(Result + "m_PlayerPanel/m_RateText0"));
			Assert.Equal("1509", TestGame.Label(Result + "m_RivalPanel/m_RateText1"));
			Assert.Equal("1", TestGame.Label(Result + "m_PlayerPanel/m_WinText0"));
			Assert.Equal("4", TestGame.Label(Result + "m_RivalPanel/m_WinText1"));
			Assert.Equal("1", TestGame.Label(Result + "m_PlayerPanel/m_ConsecutiveCountObject0"));
			Assert.Equal("0", TestGame.Label(Result + "m_RivalPanel/m_ConsecutiveCountObject1"));
			Assert.False(CustomSaveData.save_field.nowVersusFlag);
			// Bob must be gone before Carol exists, so the rematch can only pair with her.
			game.Until(() => bob.Left);

			using (RawRival carol = new RawRival("Carol", "", 0))
			{
				Play(game, "push UIResultClear OnReMatch");
				Assert.Equal("Carol", Singleton<MatchingController>.GetInstance().RivalName);
				// An empty list shows the rematch starts from a fresh rival ring.
				Assert.Empty(RivalRing.balls);
				// Carol's chain builds one sweet: the first match's manager no longer hears her ring.
				carol.Move(1, 2, 0, new[] { 2, 2, 1, 0, 0, 1, 1 });
				Settle(game);
				carol.Move(2, 0, 0, new int[1], 0, 2);
				Settle(game);
				Settle(game);
				// Only one AttackChoco exists, so only the current battle reacted to Carol's
				// chain.
				Assert.Single(Object.FindObjectsOfType(typeof(AttackChoco)));
			}
		}
	}

	[Fact]
	public void NearbyPlayersWithTheSameLocationArePaired()
	{
		using (TestGame game = Launch())
		using (RawRival carol = new RawRival("Carol", "", 0))
		using (RawRival bob = new RawRival("Bob", "xn76ur", 0))
		{
			// Carol waits with an empty second argument and Bob with a non-empty one; the player
			// is paired with Bob and has UsingGeoHash set.
			game.Run("push UIMenu OnPushGameStart", "wait 1.5", "push UIModeSelect OnPushMultiNearby", "push UIDialog OnPushYes");
			game.Until(() => App.State.CurrentStateNo == ApplicationManager.STATE.MULTISTART);
			Assert.Equal("Bob", Singleton<MatchingController>.GetInstance().RivalName);
			Assert.True(WebSocketManager.I.UsingGeoHash);
		}
	}

	[Fact]
	public void QuittingMidBattleGivesTheOtherAWinAndTheQuitterALoss()
	{
		using (TestGame game = Launch())
		{
			// Bob is disposed as soon as Play returns, so he drops out mid-battle. The result then
			// shows BURST! for him and credits the player with a win.
			using (RawRival bob = new RawRival("Bob", "", 0))
			{
				Play(game, "push UIMenu OnPushGameStart", "wait 1.5", "push UIModeSelect OnPushMulti");
			}
			game.Run("wait 90");
			game.Until(() => App.State.CurrentStateNo == ApplicationManager.STATE.RESULT);
			Assert.Equal("BURST!", TestGame.Label(Result + "m_RivalPanel/m_ScoreText1"));
			Assert.Equal(1, CustomSaveData.save_field.totalWinCount);

			using (RawRival carol = new RawRival("Carol", "", 0))
			{
				Play(game, "push UIResultClear OnReMatch");
				// Launching again while the rematch battle runs leaves it unfinished. Once Carol
				// sees the player leave, the mode select shows that battle counted as a loss and
				// as a second battle.
				game.Launch();
				game.Until(() => carol.Left);
			}
			game.Run("push UIMenu OnPushGameStart", "wait 1.5");
			Assert.Equal(1, CustomSaveData.save_field.totalLoseCount);
			Assert.Equal(2, CustomSaveData.save_field.totalBattleCount);
			Assert.Equal("1", TestGame.Label("Common/UI Root (2D) Portrait/Anchor Center/Panel Mode Select Portrait/m_LoseCount"));
		}
	}

	// Bursts come first (both: a draw), then the scores; a win or a loss moves the record.
	[Theory]
	[InlineData(300, 500, false, false, 0, 1)]
	[InlineData(400, 400, false, false, 0, 0)]
	[InlineData(900, 100, true, false, 0, 1)]
	[InlineData(100, 900, false, true, 1, 0)]
	[InlineData(900, 100, true, true, 0, 0)]
	public void TheResultIsDecidedByBurstsThenScores(int playerScore, int rivalScore, bool playerBurst, bool rivalBurst, int wins, int losses)
	{
		using (TestGame game = Launch())
		using (RawRival bob = new RawRival("Bob", "", 0))
		{
			Play(game, "push UIMenu OnPushGameStart", "wait 1.5", "push UIModeSelect OnPushMulti");
			if (rivalBurst)
			{
				// A bursting rival first sends a type 3 move carrying its score, then posts its
				// result.
				bob.Move(1, 3, rivalScore, new int[1]);
			}
			bob.Post(2, rivalScore, rivalBurst);
			// The burst flag and score that the result reads are set directly instead of being
			// played.
			GameController.PlayerBurstFlag = playerBurst;
			BattleManager.GetInstance().playerScore = playerScore;
			game.Run("wait 90");
			game.Until(() => App.State.CurrentStateNo == ApplicationManager.STATE.RESULT);
			Assert.Equal(wins, CustomSaveData.save_field.totalWinCount);
			Assert.Equal(losses, CustomSaveData.save_field.totalLoseCount);
			Assert.Equal(wins, CustomSaveData.save_field.nowConsecutiveCount);
			Assert.Equal(wins == 1 && rivalBurst ? 1 : 0, CustomSaveData.save_field.totalBurstCount);
			Assert.Equal(rivalBurst ? "BURST!" : rivalScore.ToString(), TestGame.Label(Result + "m_RivalPanel/m_ScoreText1"));
			// The rival's rate moves by 3 against the player's outcome. A player win (wins 1,
			// losses 0) shows 1497, a loss shows 1503 and a draw shows 1500.
			Assert.Equal((1500 + 3 * (losses - wins)).ToString(), TestGame.Label(Result + "m_RivalPanel/m_RateText1"));
		}
	}
}
