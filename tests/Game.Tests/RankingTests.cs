using System;
using System.Diagnostics;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

// The ranking jobs, played through the host's scene with the server stand-in; versus results are driven as
// BattleManager ends a match (versus play itself is not in this branch).
public class RankingTests
{
	const ApplicationManager.STATE RANKING = ApplicationManager.STATE.RANKING;
	const AppStateResult.KIND W = AppStateResult.KIND.WIN;

	static GameObject NameAlert { get { return App.UI.RegisterRanking.transform.Find("m_NameAlert").gameObject; } }

	// A player registers from the title's ranking button and closes the ranking back to mode select.
	static void Register(TestGame game, string name)
	{
		game.Launch(name);
		game.Run("push UIMenu OnPushRanking", "type " + name, "push UIRegisterRanking OnPushOKButton", "wait 1");
		game.Until(() => App.State.CurrentStateNo == RANKING);
		game.Run("push UIRanking OnPushClose", "wait 2");
	}

	// As BattleManager.HandleResultSyncFinished: the record saved, SetResult, RESULT after the choco fade; then
	// frames until the result screen shows and, online, the server holds both boards as the save has them.
	static void Versus(TestGame game, AppStateResult.KIND result, bool rivalBurst = false)
	{
		App.GameControl.IsMultiPlaying = true;
		typeof(MatchingController).GetProperty("Rival").SetValue(Singleton<MatchingController>.GetInstance(), new PlayerModel());
		CustomSaveData.CustomSaveField f = CustomSaveData.save_field;
		f.totalBattleCount++;
		if (result == W)
		{
			f.totalWinCount++;
			f.localWinCount++;
			f.nowConsecutiveCount++;
			f.maxConsecutiveCount = Math.Max(f.maxConsecutiveCount, f.nowConsecutiveCount);
			f.totalBurstCount += rivalBurst ? 1 : 0;
		}
		else
		{
			f.totalLoseCount++;
			f.nowConsecutiveCount = 0;
		}
		CustomSaveData.Save();
		App.UI.SetResult(result, f.nowConsecutiveCount, 0, 100, 50, App.GetRate(), 1500, "", "Rival", f.totalWinCount, 0, f.totalBurstCount, 0);
		App.UI.FadeChocoOut(() => App.State.Change(ApplicationManager.STATE.RESULT), 1f);
		game.Until(() => App.State.CurrentStateNo == ApplicationManager.STATE.RESULT);
		if (Environment.GetEnvironmentVariable("GAME_NETWORK") != "off")
		{
			string url = Environment.GetEnvironmentVariable("GAME_API_URL");
			string key = Native.Calls.FindLast(c => c.StartsWith("getUserKey|")).Substring(11);
			game.Until(() => RankingServerTests.Score(url, key, 0) == f.totalWinCount && RankingServerTests.Score(url, key, 1) == f.maxConsecutiveCount);
		}
		game.Run("push UIResultClear OnPushGameStart", "wait 1.5");
	}

	// Mode select's ranking button, then a look as a player takes: the fade-in's end fetches again, and a mode
	// change while that reply is still out would have it drawn in the new mode.
	static void OpenRanking(TestGame game, string who)
	{
		game.Run("push UIModeSelect OnPushRanking", "wait 2.5");
		Stopwatch clock = Stopwatch.StartNew();
		game.Until(() => Rows().Contains(who) && clock.ElapsedMilliseconds > 500);
	}

	// The rows showing, "rank-mark name score meta|" each; "*" marks the own colour.
	static string Rows()
	{
		string rows = "";
		foreach (UIRankingPanel row in UnityEngine.Object.FindObjectsOfType(typeof(UIRankingPanel)))
		{
			foreach (UISprite medal in row.GetComponentsInChildren<UISprite>())
			{
				rows += medal.spriteName;
			}
			foreach (UILabel label in row.GetComponentsInChildren<UILabel>())
			{
				rows += " " + label.text;
			}
			rows += "|";
		}
		return Regex.Replace(rows, @"\[-\]|\[FFFF00\]", "").Replace("[FFFFFF]", "*");
	}

	static string Icons()
	{
		string icons = "";
		foreach (Transform icon in App.UI.Ranking.transform.Find("Panel Middle/Icon"))
		{
			icons += icon.gameObject.activeSelf ? icon.name : "";
		}
		return icons;
	}

	[Fact]
	public void EmptyAndSpacedNamesAreRefusedAndAGoodOneIsKeptAcrossARestart()
	{
		using (TestGame game = new TestGame("DISABLE"))
		{
			game.Launch();
			game.Run("push UIMenu OnPushRanking", "type", "push UIRegisterRanking OnPushOKButton");
			Assert.True(NameAlert.activeSelf);
			game.Run("push UIRegisterRanking OnPushNameAlertOKButton", "type Al ice", "push UIRegisterRanking OnPushOKButton");
			Assert.True(NameAlert.activeSelf);
			Assert.True(string.IsNullOrEmpty(SaveData.SystemSaveData.UserName));
			game.Run("push UIRegisterRanking OnPushNameAlertOKButton", "type Alice7", "push UIRegisterRanking OnPushOKButton", "wait 1");
			Assert.Equal(RANKING, App.State.CurrentStateNo);

			game.Launch();
			Assert.Equal("Alice7", SaveData.SystemSaveData.UserName);
			game.Run("push UIMenu OnPushGameStart", "wait 1", "push UIModeSelect OnPushRanking", "wait 1");
			Assert.False(TestGame.IsOpen(App.UI.RegisterRanking));
			Assert.Equal(RANKING, App.State.CurrentStateNo);
		}
	}

	[Fact]
	public void EachTabAndModeShowsThePlayersTheGameSent()
	{
		using (TestGame game = new TestGame("DISABLE"))
		{
			Register(game, "Cara");
			foreach (AppStateResult.KIND r in new[] { W, W, AppStateResult.KIND.LOSE, W, W })
			{
				Versus(game, r);
			}
			Register(game, "Anna");
			Versus(game, W);
			Register(game, "Bert");
			Versus(game, W, true);
			Register(game, "Dave");
			Versus(game, W);
			Versus(game, W);
			Versus(game, W);

			// The panel keeps the rows of its last showing until the new reply comes.
			OpenRanking(game, "Dave");
			string wins = "medal_1 Cara 4 wins 0 bursts|medal_2 *Dave *3 wins 0 bursts|medal_3 Bert 1 wins 1 bursts| Anna 1 wins 0 bursts 4.|";
			Assert.Equal(wins, Rows());
			Assert.Equal("Rank *2.", App.UI.Ranking.transform.Find("m_MyRankLabel").GetComponent<UILabel>().text.Replace("[-]", "").Replace("[FFFFFF]", "*"));
			Assert.Equal("Sprite (rank_02)", Icons());
			game.Run("push UIRanking OnPushTopRankerRanking");
			Assert.Equal(wins, Rows());
			game.Run("push UIRanking OnPushMyRanking");
			Assert.Equal(wins, Rows());

			game.Run("push UIRanking OnPushModeChange");
			game.Until(() => Rows().Contains("in a row"));
			Assert.Equal("medal_1 *Dave *3 in a row|medal_2 Cara 2 in a row|medal_3 Bert 1 in a row| Anna 1 in a row 4.|", Rows());
			Assert.Equal("Sprite (rank_00)", Icons());

			game.Run("push UIRanking OnPushClose", "wait 2");
			Assert.Equal(ApplicationManager.STATE.MODESELECT, App.State.CurrentStateNo);
		}
	}

	// Offline, the result's sends are skipped and the wins kept; back online, board 0 gets them all and board 1
	// the best streak. The ranking screen with the network down shows the alert.
	[Fact]
	public void TheNetworkDownPathShowsTheAlertAndKeepsTheWinsForLater()
	{
		using (TestGame game = new TestGame("DISABLE"))
		{
			Register(game, "Ann");
			Environment.SetEnvironmentVariable("GAME_NETWORK", "off");
			try
			{
				Versus(game, W);
				Versus(game, W);
				Assert.Equal(2, CustomSaveData.save_field.localWinCount);

				string url = Environment.GetEnvironmentVariable("GAME_API_URL");
				Environment.SetEnvironmentVariable("GAME_API_URL", "http://127.0.0.1:1/");
				int alerts = Native.Calls.FindAll(c => c.StartsWith("ShowMessage|Network Error")).Count;
				game.Run("push UIModeSelect OnPushRanking", "wait 1");
				game.Until(() => Native.Calls.FindAll(c => c.StartsWith("ShowMessage|Network Error")).Count > alerts);
				Assert.Equal("", Rows());
				Environment.SetEnvironmentVariable("GAME_API_URL", url);
				game.Run("push UIRanking OnPushClose", "wait 2");
			}
			finally
			{
				Environment.SetEnvironmentVariable("GAME_NETWORK", null);
			}

			Versus(game, W);
			Assert.Equal(0, CustomSaveData.save_field.localWinCount);
			OpenRanking(game, "Ann");
			Assert.Equal("medal_1 *Ann *3 wins 0 bursts|", Rows());
			game.Run("push UIRanking OnPushModeChange");
			game.Until(() => Rows().Contains("in a row"));
			Assert.Equal("medal_1 *Ann *3 in a row|", Rows());
		}
	}

	// Equal scores: the server keeps the order they were stored in; the client puts the larger data first.
	[Fact]
	public void EqualScoresAreShownByLargerData()
	{
		using (TestGame game = new TestGame("DISABLE"))
		{
			string url = Environment.GetEnvironmentVariable("GAME_API_URL");
			RankingServerTests.Send(url, "a", "Anna", 0, 0, 5, "1");
			RankingServerTests.Send(url, "b", "Bert", 0, 0, 5, "3");
			RankingServerTests.Send(url, "c", "Cara", 0, 0, 5, "2");
			game.Launch();
			game.Run("push UIMenu OnPushRanking", "type Dave", "push UIRegisterRanking OnPushOKButton", "wait 1");
			game.Until(() => Rows() != "");
			Assert.Equal("medal_1 Bert 5 wins 3 bursts|medal_2 Cara 5 wins 2 bursts|medal_3 Anna 5 wins 1 bursts|", Rows());
		}
	}
}
