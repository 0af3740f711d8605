using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Net.WebSockets;
using System.Text;
using System.Text.Json.Nodes;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine;
using Xunit;

// The other device at the protocol level: a raw WebSocket client speaking the relay's JSON. It joins, posts its
// record (status seq 1) at once, and plays whatever moves the test sends.
sealed class RawRival : IDisposable
{
	readonly ClientWebSocket m_Socket = new ClientWebSocket();
	readonly BlockingCollection<JsonObject> m_Replies = new BlockingCollection<JsonObject>();
	readonly ConcurrentQueue<JsonObject> m_Moves = new ConcurrentQueue<JsonObject>();
	readonly string m_Name;
	readonly string m_Room;
	public volatile bool Left;

	public RawRival(string name, string geoHash, int wins)
	{
		m_Name = name;
		string api = Environment.GetEnvironmentVariable("GAME_API_URL").TrimEnd('/');
		m_Socket.ConnectAsync(new Uri("ws" + api.Substring(4) + "/pvp"), CancellationToken.None).Wait();
		Task.Run(Receive);
		Ask(1, new JsonObject { ["n"] = name });
		m_Room = (string)Ask(2, new JsonObject { ["g"] = geoHash })["b"]["r"]["roomid"];
		Post(1, 0, false, wins);
	}

	public List<JsonObject> Moves { get { return m_Moves.ToList(); } }

	// The final status, as the game posts it after time up; rate 1500 + 3 a win.
	public void Post(int seq, int score, bool burst, int wins = 0)
	{
		JsonObject status = new JsonObject { ["name"] = m_Name, ["score"] = score, ["rate"] = 1500 + 3 * wins, ["win"] = wins, ["conwin"] = wins, ["burst"] = 0, ["avatarIndex"] = 0, ["burstFlag"] = burst };
		Send(5, new JsonObject { ["seq"] = seq, ["roomid"] = m_Room, ["status"] = status });
	}

	// A move as BattleManager fills it: type 0 DROP, 1 DROP_ITEM, 2 RESET, 3 BURST.
	public void Move(int seq, int type, int score, int[] balls, int dropIndex = 0, int dropBall = 0, int block = 0, int hitBall = 0)
	{
		JsonObject msg = new JsonObject { ["txt"] = "", ["time"] = 1, ["seq"] = seq, ["score"] = score, ["dropidx"] = dropIndex, ["dropball"] = dropBall, ["hitball"] = hitBall, ["droprot"] = 0, ["balls"] = new JsonArray(balls.Select(b => (JsonNode)b).ToArray()), ["rot"] = 0, ["block"] = block, ["type"] = type, ["burst"] = false };
		Send(4, new JsonObject { ["roomid"] = m_Room, ["msg"] = msg });
	}

	JsonObject Ask(int cmd, JsonObject body)
	{
		Send(cmd, body);
		JsonObject reply;
		Assert.True(m_Replies.TryTake(out reply, 5000));
		Assert.Equal(cmd, (int)reply["h"]["cmd"]);
		return reply;
	}

	void Send(int cmd, JsonObject body)
	{
		byte[] data = Encoding.UTF8.GetBytes(new JsonObject { ["h"] = new JsonObject { ["cmd"] = cmd }, ["b"] = body }.ToJsonString());
		m_Socket.SendAsync(new ArraySegment<byte>(data), WebSocketMessageType.Text, true, CancellationToken.None).Wait();
	}

	async Task Receive()
	{
		byte[] buffer = new byte[65536];
		while (true)
		{
			WebSocketReceiveResult result;
			try
			{
				result = await m_Socket.ReceiveAsync(new ArraySegment<byte>(buffer), CancellationToken.None);
			}
			catch (Exception)
			{
				return;
			}
			if (result.MessageType == WebSocketMessageType.Close)
			{
				return;
			}
			JsonObject message = JsonNode.Parse(Encoding.UTF8.GetString(buffer, 0, result.Count)).AsObject();
			int cmd = (int)message["h"]["cmd"];
			if (cmd == 4)
			{
				m_Moves.Enqueue(message["b"]["msg"].AsObject());
			}
			else if (cmd == 7)
			{
				Left = true;
			}
			else
			{
				m_Replies.Add(message);
			}
		}
	}

	public void Dispose()
	{
		try
		{
			m_Socket.CloseOutputAsync(WebSocketCloseStatus.NormalClosure, "", CancellationToken.None).Wait(2000);
		}
		catch (AggregateException)
		{
		}
		m_Socket.Dispose();
	}
}

// Versus through the host's scene, the rival being a raw client on the same server stand-in.
public class VersusTests
{
	const string Result = "Common/UI Root (2D) Portrait/Anchor Center/ResultClear Portrait/";

	static Circle RivalRing { get { return GameObject.FindGameObjectWithTag("RivalCircle").GetComponent<Circle>(); } }

	static string Label(string path)
	{
		return GameObject.Find(path).GetComponent<UILabel>().text;
	}

	static TestGame Launch()
	{
		TestGame game = new TestGame("DISABLE");
		game.Launch();
		SaveData.SystemSaveData.UserName = "Alice";
		CustomSaveData.save_field.tutorialMulti = true;
		return game;
	}

	// From the title (or the result's rematch) into a battle that has passed READY/GO.
	static void Play(TestGame game, params string[] start)
	{
		game.Run(start);
		game.Until(() => App.State.CurrentStateNo == ApplicationManager.STATE.MULTISTART);
		game.Until(() => App.State.CurrentStateNo == ApplicationManager.STATE.GAME);
		game.Run("wait 4.5");
	}

	static void Settle(TestGame game)
	{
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
			Assert.Equal("Bob", Label("Common/UI Root (2D) Portrait/Anchor Center/Panel Multi Start Portrait/m_UserNames1"));
			Assert.Equal("4", Label("Common/UI Root (2D) Portrait/Anchor Center/Panel Multi Start Portrait/m_WinLabel1"));
			Play(game);
			game.Until(() => bob.Moves.Count == 1);
			Assert.True((int)bob.Moves[0]["type"] == 2 && bob.Moves[0]["balls"].AsArray().Count == 15);

			// Bob's board, a drop after its last ball, two drops that arrive out of order, an item on colour 2, an attack.
			bob.Move(1, 2, 0, new[] { 0, 1, 2, 0, 1, 2 });
			bob.Move(2, 0, 0, new int[1], 6, 3);
			Settle(game);
			bob.Move(4, 0, 40, new int[1], 0, 1);
			bob.Move(3, 0, 30, new int[1], 0, 0);
			Settle(game);
			Assert.Equal(new[] { 1, 0, 0, 1, 2, 0, 1, 2, 3 }, RivalRing.balls.Select(b => b.id));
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
			Assert.Equal(Enumerable.Range(1, moves.Count), moves.Select(m => (int)m["seq"]));
			int score = BattleManager.GetInstance().playerScore;
			Assert.True(score > 100);

			bob.Post(2, 100, false, 4);
			game.Run("wait 90");
			game.Until(() => App.State.CurrentStateNo == ApplicationManager.STATE.RESULT);
			Assert.Equal(score.ToString(), Label(Result + "m_ScoreText0"));
			Assert.Equal("100", Label(Result + "m_ScoreText1"));
			Assert.Equal("1503", Label(Result + "m_RateText0"));
			Assert.Equal("1509", Label(Result + "m_RateText1"));
			Assert.Equal("1", Label(Result + "m_WinText0"));
			Assert.Equal("4", Label(Result + "m_WinText1"));
			Assert.Equal("1", Label(Result + "m_ConsecutiveCountObject0"));
			Assert.Equal("0", Label(Result + "m_ConsecutiveCountObject1"));
			Assert.False(CustomSaveData.save_field.nowVersusFlag);
			game.Until(() => bob.Left);

			using (RawRival carol = new RawRival("Carol", "", 0))
			{
				Play(game, "push UIResultClear OnReMatch");
				Assert.Equal("Carol", Singleton<MatchingController>.GetInstance().RivalName);
				Assert.Empty(RivalRing.balls);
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
			using (RawRival bob = new RawRival("Bob", "", 0))
			{
				Play(game, "push UIMenu OnPushGameStart", "wait 1.5", "push UIModeSelect OnPushMulti");
			}
			game.Run("wait 90");
			game.Until(() => App.State.CurrentStateNo == ApplicationManager.STATE.RESULT);
			Assert.Equal("BURST!", Label(Result + "m_ScoreText1"));
			Assert.Equal(1, CustomSaveData.save_field.totalWinCount);

			using (RawRival carol = new RawRival("Carol", "", 0))
			{
				Play(game, "push UIResultClear OnReMatch");
				game.Launch();
				game.Until(() => carol.Left);
			}
			game.Run("push UIMenu OnPushGameStart", "wait 1.5");
			Assert.Equal(1, CustomSaveData.save_field.totalLoseCount);
			Assert.Equal(2, CustomSaveData.save_field.totalBattleCount);
			Assert.Equal("1", Label("Common/UI Root (2D) Portrait/Anchor Center/Panel Mode Select Portrait/m_LoseCount"));
		}
	}

	// Bursts come first (both: a draw), then the scores; a win or a loss moves the record.
	[Theory]
	[InlineData(500, 300, false, false, 1, 0)]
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
				bob.Move(1, 3, rivalScore, new int[1]);
			}
			bob.Post(2, rivalScore, rivalBurst);
			GameController.PlayerBurstFlag = playerBurst;
			BattleManager.GetInstance().playerScore = playerScore;
			game.Run("wait 90");
			game.Until(() => App.State.CurrentStateNo == ApplicationManager.STATE.RESULT);
			Assert.Equal(wins, CustomSaveData.save_field.totalWinCount);
			Assert.Equal(losses, CustomSaveData.save_field.totalLoseCount);
			Assert.Equal(wins, CustomSaveData.save_field.nowConsecutiveCount);
			Assert.Equal(wins == 1 && rivalBurst ? 1 : 0, CustomSaveData.save_field.totalBurstCount);
			Assert.Equal(rivalBurst ? "BURST!" : rivalScore.ToString(), Label(Result + "m_ScoreText1"));
			Assert.Equal((1500 + 3 * (losses - wins)).ToString(), Label(Result + "m_RateText1"));
		}
	}
}
