/*
 * Pairs two MatchingController components against the launched game's server and checks what each
 * side receives: the rival's record, moves in order and the final score exchange. It also checks
 * the geohash lookup from a device location. Until pumps EngineLoop in 0.05 s steps with short
 * sleeps so that socket threads and the engine both advance. Dispose resets every joined
 * controller, disposes the game and clears the location variable so the next test starts clean.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using UnityEngine;
using Xunit;

// Two MatchingControllers in one process against the server stand-in on a free port, at the protocol level, beside the
// launched app (which stays on the title, so neither opens the versus intro).
public sealed class VersusProtocolTests : IDisposable
{
	readonly TestGame m_Server = new TestGame("DISABLE");
	readonly List<MatchingController> m_Players = new List<MatchingController>();

	public VersusProtocolTests()
	{
		m_Server.Launch();
	}

	public void Dispose()
	{
		foreach (MatchingController player in m_Players)
		{
			player.Reset();
		}
		m_Server.Dispose();
		Environment.SetEnvironmentVariable("GAME_DEVICE_LOCATION", null);
		EngineLoop.Clear();
	}

	MatchingController Join(string name, string geoHash, int wins)
	{
		// The name and win count are set in the save before StartMatching, because they become the
		// record the rival sees.
		SaveData.SystemSaveData.UserName = name;
		CustomSaveData.save_field.totalWinCount = wins;
		MatchingController player = new GameObject(name).AddComponent<MatchingController>();
		player.GetComponent<WebSocketManager>().SetGeoLocation(geoHash);
		player.StartMatching();
		m_Players.Add(player);
		return player;
	}

	static void Until(Func<bool> done)
	{
		// At most 400 steps of 0.05 s, which is 20 s of engine time, with the condition checked
		// again at the end so that a timeout fails.
		for (int i = 0; i < 400 && !done(); i++)
		{
			EngineLoop.Step(0.05f);
			Thread.Sleep(10);
		}
		Assert.True(done());
	}

	static GameMessageModel Move(int seq, GameMessageModel.ActionType type, int score)
	{
		// dropball follows seq, so each move in a burst carries a distinct value.
		return new GameMessageModel { seq = seq, type = type, score = score, txt = "", time = 1f, balls = new[] { 1, 2, 3 }, dropball = seq };
	}

	[Fact]
	public void PairedPlayersSwapRecordsMovesAndResults()
	{
		MatchingController alice = Join("Alice", "", 7);
		MatchingController bob = Join("Bob", "", 2);
		Until(() => alice.Rival != null && bob.Rival != null);
		Assert.Equal("Bob", alice.RivalName);
		Assert.Equal("Alice", bob.RivalName);
		Assert.Equal(7, bob.Rival.win);
		Assert.Equal(7, bob.RivalResultWin);
		// Alice's 7 wins reach Bob as win 7 and score 1521, which is 1500 + 3 × 7.
		Assert.Equal(1521, bob.Rival.score);

		List<GameMessageModel> seenByBob = new List<GameMessageModel>();
		List<GameMessageModel> seenByAlice = new List<GameMessageModel>();
		bob.onGameMessageRecieved += m => seenByBob.Add(m);
		alice.onGameMessageRecieved += m => seenByAlice.Add(m);
		for (int seq = 1; seq <= 20; seq++)
		{
			alice.SendGameMessage(Move(seq, GameMessageModel.ActionType.DROP, seq * 10));
		}
		GameMessageModel attack = Move(1, GameMessageModel.ActionType.RESET, 30);
		attack.block = 1;
		bob.SendGameMessage(attack);
		Until(() => seenByBob.Count == 20 && seenByAlice.Count == 1);
		// All 20 moves must arrive in the order they were sent.
		Assert.Equal(Enumerable.Range(1, 20), seenByBob.Select(m => m.seq));
		Assert.Equal(200, seenByBob[19].score);
		Assert.Equal(new[] { 1, 2, 3 }, seenByBob[0].balls);
		Assert.Equal(1, seenByAlice[0].block);
		Assert.Equal(GameMessageModel.ActionType.RESET, seenByAlice[0].type);

		int[] aliceResult = null, bobResult = null;
		alice.onResultSyncFinished += (p, r) => aliceResult = new[] { p, r };
		bob.onResultSyncFinished += (p, r) => bobResult = new[] { p, r };
		alice.StartSyncResult(500, 0);
		for (int i = 0; i < 20; i++)
		{
			EngineLoop.Step(0.05f);
		}
		// One side's sync alone never finishes; after 20 steps (1 s) Alice still has no result.
		Assert.Null(aliceResult);
		// The static flag is shared by both controllers in this process. Set before Bob posts, it
		// reaches the rival side as RivalBurstFlag.
		GameController.PlayerBurstFlag = true;
		bob.StartSyncResult(300, 0);
		Until(() => aliceResult != null && bobResult != null);
		Assert.Equal(new[] { 500, 300 }, aliceResult);
		// Each side gets (own score, rival score).
		Assert.Equal(new[] { 300, 500 }, bobResult);
		Assert.True(GameController.RivalBurstFlag);
		Assert.False(GameController.RivalDisconnect);
	}

	[Fact]
	public void TheDeviceLocationGivesTheNearbyGeohashOrFails()
	{
		Environment.SetEnvironmentVariable("GAME_DEVICE_LOCATION", "35.6812,139.7671");
		WebSocketManager device = new GameObject("device").AddComponent<WebSocketManager>();
		string hash = null;
		device.SearchGeoLocation(h => hash = h, () => hash = "failed");
		Until(() => hash != null);
		// The coordinates yield a six-character geohash.
		Assert.Equal("xn76ur", hash);
		Environment.SetEnvironmentVariable("GAME_DEVICE_LOCATION", "off");
		// With the location set to "off" the search must take its failure callback.
		device.SearchGeoLocation(h => hash = h, () => hash = "failed");
		Until(() => hash == "failed");
	}
}
