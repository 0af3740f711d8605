using System;
using System.Diagnostics;
using System.Text.RegularExpressions;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using UnityEngine;
using Xunit;

// The ranking, played through the host's scene with the server stand-in; versus results come from real
// matches against a raw rival.
public class RankingTests
{
	const ApplicationManager.STATE RANKING = ApplicationManager.STATE.RANKING;
	const ApplicationManager.STATE RESULT = ApplicationManager.STATE.RESULT;
	const AppStateResult.KIND W = AppStateResult.KIND.WIN;

	static GameObject NameAlert { get { return App.UI.RegisterRanking.transform.Find("m_NameAlert").gameObject; } }
	static string MyRank { get { return App.UI.Ranking.transform.Find("m_MyRankLabel").GetComponent<UILabel>().text; } }

	// A new player presses Multi in mode select and registers in the dialog that opens; the matching starts.
	static void Register(TestGame game, string name)
	{
		game.Launch(name);
		CustomSaveData.save_field.tutorialMulti = true;
		game.Run("push UIMenu OnPushGameStart", "wait 1.5", "push UIModeSelect OnPushMulti", "type " + name, "push UIRegisterRanking OnPushOKButton", "wait 1.5");
	}

	// A match from the matching, mode select or the result's rematch, to time up: a win is a three-run shot
	// against the rival's 0 (or its burst), a loss the rival's 100. The network may drop during the battle;
	// online, frames until the server holds both boards as the save has them.
	static void Versus(TestGame game, AppStateResult.KIND result, bool rivalBurst = false, bool dropNetwork = false)
	{
		Environment.SetEnvironmentVariable("GAME_NETWORK", null);
		using (RawRival rival = new RawRival("Rival", "", 0))
		{
			ApplicationManager.STATE from = App.State.CurrentStateNo;
			VersusTests.Play(game, from == RESULT ? "push UIResultClear OnReMatch" : from == ApplicationManager.STATE.MODESELECT ? "push UIModeSelect OnPushMulti" : "");
			Environment.SetEnvironmentVariable("GAME_NETWORK", dropNetwork ? "off" : null);
			if (result == W && !rivalBurst)
			{
				GameTests.SetRing(game, 0, 0, 1);
				GameTests.Shoot(game, 0);
			}
			rival.Post(2, result == W ? 0 : 100, rivalBurst);
			game.Run("wait 90");
			game.Until(() => App.State.CurrentStateNo == RESULT);
		}
		CustomSaveData.CustomSaveField f = CustomSaveData.save_field;
		Assert.Equal(result == W, f.nowConsecutiveCount > 0);
		if (!dropNetwork)
		{
			string url = Environment.GetEnvironmentVariable("GAME_API_URL");
			string key = Native.Calls.FindLast(c => c.StartsWith("getUserKey|")).Substring(11);
			game.Until(() => TestGame.Score(url, key, 0) == f.totalWinCount && TestGame.Score(url, key, 1) == f.maxConsecutiveCount);
		}
	}

	// Back from the result, mode select's ranking button, then a look as a player takes: the fade-in's end fetches
	// again, and a mode change while that reply is still out would have it drawn in the new mode.
	static void OpenRanking(TestGame game, string who)
	{
		game.Run("push UIResultClear OnPushGameStart", "wait 1.5", "push UIModeSelect OnPushRanking", "wait 2.5");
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
			Assert.Equal("Rank *2.", MyRank.Replace("[-]", "").Replace("[FFFFFF]", "*"));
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

	// The network drops during two battles: the result's sends are skipped and the wins kept; the ranking screen
	// shows the alert. The next result online sends them all to board 0 and clears them; board 1 gets the best streak.
	[Fact]
	public void TheNetworkDownPathShowsTheAlertAndKeepsTheWinsForLater()
	{
		using (TestGame game = new TestGame("DISABLE"))
		{
			Register(game, "Ann");
			try
			{
				Versus(game, W, false, true);
				Versus(game, W, false, true);
				Assert.Equal(2, CustomSaveData.save_field.localWinCount);
				int alerts = Native.Calls.FindAll(c => c.StartsWith("ShowMessage|Network Error")).Count;
				game.Run("push UIResultClear OnPushGameStart", "wait 1.5", "push UIModeSelect OnPushRanking", "wait 1");
				game.Until(() => Native.Calls.FindAll(c => c.StartsWith("ShowMessage|Network Error")).Count > alerts);
				Assert.Equal("", Rows());
				game.Run("push UIRanking OnPushClose", "wait 2");
			}
			finally
			{
				Environment.SetEnvironmentVariable("GAME_NETWORK", null);
			}

			Versus(game, W);
			OpenRanking(game, "Ann");
			Assert.Equal(0, CustomSaveData.save_field.localWinCount);
			Assert.Equal("medal_1 *Ann *3 wins 0 bursts|", Rows());
			game.Run("push UIRanking OnPushModeChange");
			game.Until(() => Rows().Contains("in a row"));
			Assert.Equal("medal_1 *Ann *3 in a row|", Rows());
		}
	}

	// Equal scores: the server keeps the order they were stored in; the client puts the larger data first. Dave has
	// no score, so neither reply gives him a rank.
	[Fact]
	public void EqualScoresAreShownByLargerData()
	{
		using (TestGame game = new TestGame("DISABLE"))
		{
			string url = Environment.GetEnvironmentVariable("GAME_API_URL");
			TestGame.Send(url, "a", "Anna", 0, 0, 5, "1");
			TestGame.Send(url, "b", "Bert", 0, 0, 5, "3");
			TestGame.Send(url, "c", "Cara", 0, 0, 5, "2");
			game.Launch();
			game.Run("push UIMenu OnPushRanking", "type Dave", "push UIRegisterRanking OnPushOKButton", "wait 1");
			game.Until(() => Rows() != "");
			Assert.Equal("medal_1 Bert 5 wins 3 bursts|medal_2 Cara 5 wins 2 bursts|medal_3 Anna 5 wins 1 bursts|", Rows());
			Assert.Contains("Not ranked", MyRank);
		}
	}

	// The weekly request fails: the overall lists from the first reply are still shown.
	[Fact]
	public void AFailedWeeklyRequestKeepsTheOverallRanking()
	{
		using (TestGame game = new TestGame("DISABLE"))
		{
			WebApplication api = TestGame.Serve(app => app.MapPost("/ranking/get", async (HttpRequest request) => (await request.ReadFormAsync())["ranking_term"] == "2" ? Results.StatusCode(500)
				: Results.Text("{\"status\":true,\"rankingData\":{\"rankingData\":{\"1\":{\"userName\":\"Anna\",\"score\":5,\"data\":\"1\"}}}}", "application/json")));
			game.Launch();
			game.Run("push UIMenu OnPushRanking", "type Dave", "push UIRegisterRanking OnPushOKButton", "wait 1");
			game.Until(() => MyRank.Contains("Not ranked"));
			api.StopAsync().Wait();
			game.Run("push UIRanking OnPushTopRankerRanking");
			Assert.Equal("medal_1 Anna 5 wins 1 bursts|", Rows());
		}
	}
}
