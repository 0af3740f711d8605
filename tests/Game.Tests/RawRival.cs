/*
 * Stands in for the second player by talking to the relay's /pvp WebSocket directly. Every frame
 * has the form {"h":{"cmd":n},"b":body}, and a background receive loop sorts incoming frames by
 * command so the test thread blocks only on replies. The constructor logs in, joins by geohash and
 * posts the opening record, so the rival is already in a room when it returns. Moves and Left then
 * show what the game side sent and whether it left.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Net.WebSockets;
using System.Text;
using System.Text.Json.Nodes;
using System.Threading;
using System.Threading.Tasks;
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
	/// <summary>
	/// Volatile because the receive task sets it while the test thread reads it.
	/// </summary>
	public volatile bool Left;

	public RawRival(string name, string geoHash, int wins)
	{
		m_Name = name;
		string api = Environment.GetEnvironmentVariable("GAME_API_URL").TrimEnd('/');
		m_Socket.ConnectAsync(new Uri("ws" + api.Substring(4) + "/pvp"), CancellationToken.None).Wait();
		// The loop has to be running before the first Ask, because Ask waits on replies that only
		// the loop adds.
		Task.Run(Receive);
		Ask(WebSocketManager.CMD_LOGIN, new JsonObject { ["n"] = name });
		m_Room = (string)Ask(WebSocketManager.CMD_JOIN, new JsonObject { ["g"] = geoHash })["b"]["r"]["roomid"];
		Post(1, 0, false, wins);
	}

	public List<JsonObject> Moves { get { return m_Moves.ToList(); } }

	// The final status, as the game posts it after time up; rate 1500 + 3 a win.
	public void Post(int seq, int score, bool burst, int wins = 0)
	{
		JsonObject status = new JsonObject { ["name"] = m_Name, ["score"] = score, ["rate"] = 1500 + 3 * wins, ["win"] = wins, ["conwin"] = wins, ["burst"] = 0, ["avatarIndex"] = 0, ["burstFlag"] = burst };
		Send(WebSocketManager.CMD_UPDATE_STATUS, new JsonObject { ["seq"] = seq, ["roomid"] = m_Room, ["status"] = status });
	}

	// A move as BattleManager fills it: type 0 DROP, 1 DROP_ITEM, 2 RESET, 3 BURST.
	public void Move(int seq, int type, int score, int[] balls, int dropIndex = 0, int dropBall = 0, int block = 0, int hitBall = 0)
	{
		JsonObject msg = new JsonObject { ["txt"] = "", ["time"] = 1, ["seq"] = seq, ["score"] = score, ["dropidx"] = dropIndex, ["dropball"] = dropBall, ["hitball"] = hitBall, ["droprot"] = 0, ["balls"] = new JsonArray(balls.Select(b => (JsonNode)b).ToArray()), ["rot"] = 0, ["block"] = block, ["type"] = type, ["burst"] = false };
		Send(WebSocketManager.CMD_SEND_DATA, new JsonObject { ["roomid"] = m_Room, ["msg"] = msg });
	}

	JsonObject Ask(int cmd, JsonObject body)
	{
		Send(cmd, body);
		JsonObject reply;
		// Fails the test if nothing arrives within five seconds or if the next reply belongs to
		// another command. Data frames and leave notices are routed elsewhere and never reach this
		// queue.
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
				// A failed receive, such as on a disposed socket, just ends the loop.
				return;
			}
			if (result.MessageType == WebSocketMessageType.Close)
			{
				return;
			}
			JsonObject message = JsonNode.Parse(Encoding.UTF8.GetString(buffer, 0, result.Count)).AsObject();
			int cmd = (int)message["h"]["cmd"];
			if (cmd == WebSocketManager.CMD_SEND_DATA)
			{
				m_Moves.Enqueue(message["b"]["msg"].AsObject());
			}
			else if (cmd == WebSocketManager.CMD_LEAVE)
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
			// The close gets at most two seconds, and a failed close is swallowed so that Dispose
			// still releases the socket.
			m_Socket.CloseOutputAsync(WebSocketCloseStatus.NormalClosure, "", CancellationToken.None).Wait(2000);
		}
		catch (AggregateException)
		{
		}
		m_Socket.Dispose();
	}
}
