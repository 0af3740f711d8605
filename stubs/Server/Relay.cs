// Stand-in for the game's own web server (which can't be had): the versus relay on /pvp. Messages are JSON
// {"h":{"cmd":n,...},"b":{...}} with the cmd numbers of the game's WebSocketManager; answers take the shapes
// of its Reply* models, with h.code "0" for success.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.WebSockets;
using System.Text;
using System.Text.Json.Nodes;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;

public sealed class Relay
{
	const int LOGIN = 1, JOIN = 2, ROOM_REFRESH = 3, SEND_DATA = 4, UPDATE_STATUS = 5, REQUEST_STATUS = 6, LEAVE = 7;

	sealed class Member
	{
		public int Id;
		public string Sid, Name, Aid;
		public WebSocket Socket;
		public readonly SemaphoreSlim SendLock = new SemaphoreSlim(1);
		public Room Room;
	}

	// A room takes two players and no more; it keeps the statuses of those who have left, for the result sync.
	sealed class Room
	{
		public string Id, Geo;
		public readonly List<Member> Members = new List<Member>();
		public readonly Dictionary<Member, JsonObject> Statuses = new Dictionary<Member, JsonObject>();

		public Member Other(Member m) { return Members.Find(x => x != m); }
	}

	readonly object m_Lock = new object();
	readonly List<Room> m_Rooms = new List<Room>();
	int m_LastMember, m_LastRoom;
	// Stopping the server drops the connections still open, so it need not wait for them.
	CancellationToken m_Stopping;

	public static void Map(WebApplication app)
	{
		Relay relay = new Relay { m_Stopping = app.Lifetime.ApplicationStopping };
		app.Map("/pvp", relay.Accept);
	}

	async Task Accept(HttpContext context)
	{
		if (!context.WebSockets.IsWebSocketRequest)
		{
			context.Response.StatusCode = 400;
			return;
		}
		Member member = new Member { Socket = await context.WebSockets.AcceptWebSocketAsync() };
		try
		{
			string text;
			while ((text = await ReceiveText(member.Socket, m_Stopping)) != null)
			{
				await Handle(member, text);
			}
			await member.Socket.CloseOutputAsync(WebSocketCloseStatus.NormalClosure, "", CancellationToken.None);
		}
		catch (Exception e) when (e is WebSocketException || e is IOException || e is OperationCanceledException)
		{
		}
		finally
		{
			await Leave(member);
			member.Socket.Dispose();
		}
	}

	static async Task<string> ReceiveText(WebSocket socket, CancellationToken stopping)
	{
		byte[] buffer = new byte[8192];
		MemoryStream text = new MemoryStream();
		while (true)
		{
			WebSocketReceiveResult result = await socket.ReceiveAsync(new ArraySegment<byte>(buffer), stopping);
			if (result.MessageType == WebSocketMessageType.Close)
			{
				return null;
			}
			text.Write(buffer, 0, result.Count);
			if (result.EndOfMessage)
			{
				return Encoding.UTF8.GetString(text.ToArray());
			}
		}
	}

	async Task Handle(Member member, string text)
	{
		JsonObject root = null;
		try
		{
			root = JsonNode.Parse(text) as JsonObject;
		}
		catch (System.Text.Json.JsonException)
		{
		}
		JsonValue cmdNode = root?["h"]?["cmd"] as JsonValue;
		int cmd;
		if (cmdNode == null || !cmdNode.TryGetValue(out cmd))
		{
			await Send(member, Reply(0, "bad message"));
			return;
		}
		JsonObject body = root["b"] as JsonObject ?? new JsonObject();
		if (cmd == LOGIN)
		{
			lock (m_Lock)
			{
				member.Id = ++m_LastMember;
			}
			member.Sid = Guid.NewGuid().ToString("N");
			member.Name = Text(body["n"]) ?? "";
			member.Aid = Text(root["h"]["aid"]);
			Console.WriteLine("pvp: login " + member.Id + " " + member.Name);
			await Send(member, Reply(LOGIN, "0", new JsonObject { ["sid"] = member.Sid }));
			return;
		}
		if (member.Sid == null)
		{
			await Send(member, Reply(cmd, "not logged in"));
			return;
		}
		if (cmd == JOIN)
		{
			await Join(member, Text(body["g"]) ?? "");
			return;
		}
		Room room;
		Member other;
		lock (m_Lock)
		{
			room = member.Room;
			if (room == null || Text(body["roomid"]) != room.Id)
			{
				room = null;
			}
			other = room == null ? null : room.Other(member);
		}
		if (room == null)
		{
			await Send(member, Reply(cmd, "not in that room"));
			return;
		}
		if (cmd == ROOM_REFRESH)
		{
			JsonArray members = new JsonArray();
			lock (m_Lock)
			{
				foreach (Member m in room.Members)
				{
					if (m.Room == room)
					{
						members.Add(new JsonObject { ["id"] = m.Id, ["aid"] = m.Aid, ["name"] = m.Name, ["uid"] = m.Sid });
					}
				}
			}
			await Send(member, Reply(cmd, "0", new JsonObject { ["r"] = new JsonObject { ["roomInfo"] = RoomNode(room), ["memberInfo"] = members } }));
		}
		else if (cmd == SEND_DATA)
		{
			if (other != null && other.Room == room)
			{
				await Send(other, Reply(cmd, "0", new JsonObject { ["from"] = member.Sid, ["msg"] = body["msg"]?.DeepClone() }));
			}
		}
		else if (cmd == UPDATE_STATUS)
		{
			lock (m_Lock)
			{
				room.Statuses[member] = new JsonObject { ["seq"] = body["seq"]?.DeepClone(), ["status"] = body["status"]?.DeepClone() };
			}
		}
		else if (cmd == REQUEST_STATUS)
		{
			JsonObject reply = new JsonObject { ["seq"] = 0, ["r"] = RoomNode(room) };
			lock (m_Lock)
			{
				JsonObject status;
				if (other != null && room.Statuses.TryGetValue(other, out status))
				{
					reply["seq"] = status["seq"]?.DeepClone();
					reply["status"] = status["status"]?.DeepClone();
				}
			}
			await Send(member, Reply(cmd, "0", reply));
		}
		else
		{
			await Send(member, Reply(cmd, "unknown command"));
		}
	}

	// Pairs with the player waiting for a rival with the same geohash ("" for online play), or waits in a new room.
	async Task Join(Member member, string geo)
	{
		await Leave(member);
		Room room;
		lock (m_Lock)
		{
			room = m_Rooms.Find(r => r.Geo == geo && r.Members.Count == 1);
			if (room == null)
			{
				room = new Room { Id = "r" + (++m_LastRoom), Geo = geo };
				m_Rooms.Add(room);
			}
			room.Members.Add(member);
			member.Room = room;
		}
		Console.WriteLine("pvp: " + member.Id + " in room " + room.Id + (geo.Length > 0 ? " near " + geo : "") + (room.Members.Count == 2 ? ", paired" : ", waiting"));
		await Send(member, Reply(JOIN, "0", new JsonObject { ["r"] = RoomNode(room) }));
	}

	// The member leaves its room; the other member, if still there, is told.
	async Task Leave(Member member)
	{
		Member other;
		lock (m_Lock)
		{
			Room room = member.Room;
			if (room == null)
			{
				return;
			}
			member.Room = null;
			other = room.Other(member);
			if (other == null || other.Room != room)
			{
				m_Rooms.Remove(room);
				other = null;
			}
		}
		Console.WriteLine("pvp: " + member.Id + " left");
		if (other != null)
		{
			await Send(other, Reply(LEAVE, "0", null, member.Sid));
		}
	}

	static string Text(JsonNode node)
	{
		string text;
		return node is JsonValue value && value.TryGetValue(out text) ? text : null;
	}

	static JsonObject RoomNode(Room room)
	{
		return new JsonObject { ["roomid"] = room.Id };
	}

	static JsonObject Reply(int cmd, string code, JsonObject body = null, string sid = null)
	{
		JsonObject header = new JsonObject { ["cmd"] = cmd, ["code"] = code };
		if (sid != null)
		{
			header["sid"] = sid;
		}
		JsonObject reply = new JsonObject { ["h"] = header };
		if (body != null)
		{
			reply["b"] = body;
		}
		return reply;
	}

	static async Task Send(Member member, JsonObject message)
	{
		byte[] data = Encoding.UTF8.GetBytes(message.ToJsonString());
		await member.SendLock.WaitAsync();
		try
		{
			await member.Socket.SendAsync(new ArraySegment<byte>(data), WebSocketMessageType.Text, true, CancellationToken.None);
		}
		catch (Exception e) when (e is WebSocketException || e is ObjectDisposedException || e is IOException)
		{
		}
		finally
		{
			member.SendLock.Release();
		}
	}
}
