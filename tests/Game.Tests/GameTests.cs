using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using Xunit;

// Single play through the host's scene, as a player would; the ring's rules are played on rings the test lays out.
public class GameTests
{
	static Circle Ring { get { return GameObject.FindGameObjectWithTag("Circle").GetComponent<Circle>(); } }

	static Shooter Shooter { get { return (Shooter)UnityEngine.Object.FindObjectOfType(typeof(Shooter)); } }

	static int Score { get { return BattleManager.GetInstance().playerScore; } }

	// The SE sources now playing the clip.
	internal static int Playing(string clip)
	{
		return App.Sound.GetComponents<AudioSource>().Count(s => s.isPlaying && s.clip != null && s.clip.name == clip);
	}

	// The first single play shows the tutorial first; the game is under way once READY/GO has passed.
	static void StartSolo(TestGame game)
	{
		game.Run("push UIMenu OnPushGameStart", "wait 1.5", "push UIModeSelect OnPushSingle", "push UITutorial OnPushClose", "wait 7");
		Assert.Equal(ApplicationManager.STATE.GAME, App.State.CurrentStateNo);
		Assert.Equal("PLAYING", App.Sound.CurrentBGM);
	}

	// Lays the ring out (ids in ring order) and drags it round so the next shot lands between its last and first ball.
	internal static void SetRing(TestGame game, params int[] ids)
	{
		Circle circle = Ring;
		foreach (Ball ball in circle.balls)
		{
			UnityEngine.Object.Destroy(ball.gameObject);
		}
		circle.InitCircle(ids.Select(id => BallGenerator.GenerateBall(id)).ToArray());
		game.Run("wait 0.5");
		// Aim half a slot into the first ball; a drag turns the ring with the finger.
		float sweep = Utility.NormalizeDegree(circle.currentRotation - 270f + 90f / ids.Length);
		sweep += sweep < 30f ? 360f : 0f;
		for (float a = 0f; ; a = Math.Min(a + 30f, sweep))
		{
			Touch(game, a == 0f ? "down" : "move", a);
			if (a >= sweep)
			{
				Touch(game, "up", a);
				break;
			}
		}
	}

	static void Touch(TestGame game, string verb, float degrees)
	{
		double rad = degrees * Math.PI / 180.0;
		Vector3 c = GameScene.RingScreenCenter;
		game.Run(string.Format(CultureInfo.InvariantCulture, "{0} {1} {2}", verb, c.x + 250.0 * Math.Cos(rad), c.y + 250.0 * Math.Sin(rad)), "wait 0.02");
	}

	// A tap shoots the shooter's front ball, made the given colour first (-1 keeps it).
	internal static void Shoot(TestGame game, int id, float wait = 2f)
	{
		if (id >= 0)
		{
			BallGenerator.InitBall(Shooter.GetCurrentBall(), id);
		}
		game.Run("down 320 800", "up 320 800", "wait " + wait.ToString(CultureInfo.InvariantCulture));
	}

	[Fact]
	public void SoloGameFromTheTitleToTheResultAndAgain()
	{
		using (TestGame game = new TestGame("DISABLE"))
		{
			game.Launch();
			CustomSaveData.save_field.totalWinCount = 1;
			StartSolo(game);
			List<int> chains = new List<int>();
			AppStateGame.Instance.RemovedFromCircle += (s, e) => chains.Add(e.ChainCount);

			// A run of four across the list's end, then two chain links across it: 4x100x1.5 + 3x300 + 3x500.
			SetRing(game, 2, 2, 1, 1, 0, 0, 3, 0, 1, 2);
			Shoot(game, 2, 0.1f);
			Assert.Equal(1, Playing("launch"));
			game.Run("wait 3");
			Assert.Equal(new[] { 1, 2, 3 }, chains);
			Assert.Equal(3000, Score);
			Assert.Equal(new[] { 3 }, Ring.GetBallIds());
			// The third link brought an item ball.
			Assert.True(Shooter.GetCurrentBall().isItem);

			string clock = "GameUI/TimeClock/m_TimeBoard/intLabel";
			game.Run("key escape", "wait 0.5");
			Assert.True(TestGame.IsOpen(App.UI.PauseMenu));
			string paused = TestGame.Label(clock);
			game.Run("wait 3");
			Assert.Equal(paused, TestGame.Label(clock));
			game.Run("push UIPauseMenu OnPushClose", "wait 1.5");
			Assert.False(TestGame.IsOpen(App.UI.PauseMenu));
			Assert.NotEqual(paused, TestGame.Label(clock));

			game.Run("wait 90");
			Assert.Equal(ApplicationManager.STATE.RESULT, App.State.CurrentStateNo);
			Assert.Equal("3000", TestGame.Label("Common/UI Root (2D) Portrait/Anchor Center/ResultClear Portrait/m_PlayerPanel/m_ScoreText0"));
			Assert.Null(GameObject.Find("Common/UI Root (2D) Portrait/Anchor Center/ResultClear Portrait/m_RivalPanel/m_ScoreText1"));
			// One win reaches the third costume.
			Assert.True(TestGame.IsOpen(App.UI.Dialog));
			Assert.Equal(MacaroonController.COSTUME.NORMAL_02, CustomSaveData.save_field.maxCostumeIndex);
			game.Run("push UIDialog OnPushOK", "push UIResultClear OnReMatch", "wait 7");

			// The second game hooks the same game state again; each sound still plays once.
			Assert.Equal(ApplicationManager.STATE.GAME, App.State.CurrentStateNo);
			Assert.Equal(0, Score);
			Shoot(game, -1, 0.1f);
			Assert.Equal(1, Playing("launch"));
			game.Run("key escape", "wait 0.5", "push UIPauseMenu OnPushReturnTitle", "wait 2");
			Assert.Equal(ApplicationManager.STATE.MENU, App.State.CurrentStateNo);
			Assert.True(TestGame.IsOpen(App.UI.Menu));
			Assert.False(GameUI.GetInstance().gameObject.activeSelf);
			Assert.Equal(0, UnityEngine.Debug.ErrorCount);
		}
	}

	[Fact]
	public void OverfillingTheRingWarnsThenBursts()
	{
		using (TestGame game = new TestGame("DISABLE"))
		{
			game.Launch();
			StartSolo(game);
			bool over = false;
			AppStateGame.Instance.GameOver += (s, e) => over = true;
			int[] alternate = Enumerable.Range(0, 24).Select(i => i % 2).ToArray();

			SetRing(game, alternate.Take(20).ToArray());
			Assert.Equal(0, Ring.warning);
			SetRing(game, alternate.Take(22).ToArray());
			Assert.Equal(1, Ring.warning);
			Assert.False(Ring.balls.First.Value.shaking);
			SetRing(game, alternate);
			Assert.Equal(2, Ring.warning);
			Assert.True(Ring.balls.First.Value.shaking);

			// The 25th ball makes no run: the ring bursts and the game is over.
			Shoot(game, 0, 0.5f);
			Assert.True(over);
			Assert.True(GameController.PlayerBurstFlag);
			Assert.Empty(Ring.balls);
			game.Run("wait 2");
			Assert.True(TestGame.IsOpen(App.UI.GameOver));

			game.Run("push UIGameOver OnPushRetry", "wait 7");
			Assert.Equal(ApplicationManager.STATE.GAME, App.State.CurrentStateNo);
			Assert.False(TestGame.IsOpen(App.UI.GameOver));
			Assert.False(GameController.PlayerBurstFlag);
			Assert.Equal(15, Ring.balls.Count);
			Assert.Equal(0, UnityEngine.Debug.ErrorCount);
		}
	}

	[Fact]
	public void BonusItemsFromItemSelectAndTheTimersEnd()
	{
		using (TestGame game = new TestGame("DISABLE"))
		{
			game.Launch();
			bool completed = false;
			game.Run("push UIMenu OnPushItemSelect", "wait 0.5", "push UIItemSelect OnPushRemoveAllOfColor", "push UIItemSelect OnPushIncreaseTime",
				"push UIItemSelect OnPushIncreaseScore", "push UIItemSelect OnPushGameStart", "wait 1.5");
			AppStateGame.Instance.GameCompleted += (s, e) => completed = true;
			Assert.Equal("100", TestGame.Label("GameUI/TimeClock/m_TimeBoard/intLabel"));
			game.Run("wait 5");
			Assert.True(Shooter.GetCurrentBall().isItem);

			// The item ball clears every ball of the colour it hits; the score item adds a tenth: 3x100x1.1.
			SetRing(game, 0, 1, 0, 2, 0, 1);
			Shoot(game, -1);
			Assert.Equal(new[] { 1, 2, 1 }, Ring.GetBallIds());
			Assert.Equal(330, Score);

			// 100 seconds in all: the game is still on half a second before the clock's end, and done after it.
			string clock = "GameUI/TimeClock/m_TimeBoard/";
			float left = float.Parse(TestGame.Label(clock + "intLabel") + "." + TestGame.Label(clock + "minLabel"), CultureInfo.InvariantCulture);
			Assert.InRange(left, 90f, 97f);
			game.Run("wait " + (left - 0.5f).ToString(CultureInfo.InvariantCulture));
			Assert.False(completed);
			game.Run("wait 1");
			Assert.True(completed);
			game.Run("wait 3");
			Assert.Equal(ApplicationManager.STATE.RESULT, App.State.CurrentStateNo);
			Assert.Equal(0, UnityEngine.Debug.ErrorCount);
		}
	}
}
