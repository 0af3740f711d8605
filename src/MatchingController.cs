using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Versus matching: pairs the player with a rival, relays the moves and syncs the final scores.
/// Login, join (with the geohash for nearby play), room refreshes until a rival is in, then each
/// posts its record (status seq 1) and asks for the other's; after the game each posts its final
/// score (seq 2) and asks for the other's in the same way.
/// </summary>
[RequireComponent(typeof(WebSocketManager))]
public class MatchingController : Singleton<MatchingController>
{
	private enum PHASE
	{
		NONE,
		LOGIN,
		WAIT_RIVAL,
		EXCHANGE,
		BATTLE,
		SYNC,
	}

	private const int STATUS_RECORD = 1;
	private const int STATUS_RESULT = 2;
	private const float REFRESH_INTERVAL = 1f;
	private const float STATUS_INTERVAL = 0.5f;

	public delegate void OnGameMessageRecieved(GameMessageModel msg);

	public event OnGameMessageRecieved onGameMessageRecieved;

	public delegate void OnResultSyncFinished(int playerResultScore, int rivalResultScore);

	public event OnResultSyncFinished onResultSyncFinished;

	public PlayerModel Player { get; private set; }

	public PlayerModel Rival { get; private set; }

	public string PlayerName { get; private set; }

	// The rival's record as exchanged before the match; empty until then.
	public string RivalName { get { return Rival != null ? Rival.player.name : string.Empty; } }

	public int RivalResultRate { get { return Rival != null ? Rival.score : 0; } }

	public int RivalResultConsecutive { get { return Rival != null ? Rival.conwin : 0; } }

	public int RivalResultWin { get { return Rival != null ? Rival.win : 0; } }

	public int RivalResultBurst { get { return Rival != null ? Rival.burst : 0; } }

	private WebSocketManager m_Socket;
	private PHASE m_Phase;
	private string m_Sid;
	private string m_RoomId;
	private float m_NextPoll;
	// What the rival is shown of the player, taken when the matching starts.
	private GameStatusModel m_Record;
	private bool m_RivalLeft;
	private int m_PlayerScore;
	private int m_RivalScore;
	// The rival's latest move; a leave is handed to the battle as one more move after it.
	private GameMessageModel m_RivalLast;
	// Moves are held until the battle listens: the rival may start a moment earlier.
	private Queue<GameMessageModel> m_Moves = new Queue<GameMessageModel>();

	protected override void Init()
	{
		base.Init();
		m_Socket = GetComponent<WebSocketManager>();
	}

	public void StartMatching()
	{
		Reset();
		PlayerName = SaveData.SystemSaveData.UserName;
		m_Record = Record(0);
		Player = ToPlayer(m_Record);
		m_Phase = PHASE.LOGIN;
		m_Socket.Connect(OnOpen, OnReceive, OnClose);
	}

	public void SendGameMessage(GameMessageModel msg)
	{
		if (m_Phase != PHASE.BATTLE)
		{
			return;
		}
		MessageSendDataModel message = new MessageSendDataModel();
		message.h = Header(WebSocketManager.CMD_SEND_DATA);
		message.b = new SendMessageModel();
		message.b.roomid = m_RoomId;
		message.b.msg = msg;
		m_Socket.Send(message);
	}

	/// <summary>
	/// Called at the end of every completed game, solo too; a solo game, or a rival already gone,
	/// finishes at once with the scores given.
	/// </summary>
	public void StartSyncResult(int playerScore, int rivalScore)
	{
		m_PlayerScore = playerScore;
		m_RivalScore = rivalScore;
		if (m_Phase != PHASE.BATTLE || m_RivalLeft)
		{
			FinishSync(rivalScore);
			return;
		}
		m_Phase = PHASE.SYNC;
		PostStatus(STATUS_RESULT, Record(playerScore));
	}

	public void Reset()
	{
		m_Socket.Finalize();
		m_Phase = PHASE.NONE;
		m_Sid = null;
		m_RoomId = null;
		m_RivalLeft = false;
		m_RivalLast = null;
		m_Moves.Clear();
		GameController.RivalDisconnect = false;
		Player = null;
		Rival = null;
		PlayerName = string.Empty;
	}

	private void Update()
	{
		while (m_Moves.Count > 0 && onGameMessageRecieved != null)
		{
			onGameMessageRecieved(m_Moves.Dequeue());
		}
		// Finalize from a screen (the matching screen's close button) ends the matching.
		if (m_Phase != PHASE.NONE && !m_Socket.Connected)
		{
			m_Phase = PHASE.NONE;
		}
		if (Time.time < m_NextPoll)
		{
			return;
		}
		if (m_Phase == PHASE.WAIT_RIVAL)
		{
			MessageRoomRefreshModel refresh = new MessageRoomRefreshModel();
			refresh.h = Header(WebSocketManager.CMD_ROOM_REFRESH);
			refresh.b = new RoomRefreshModel();
			refresh.b.roomid = m_RoomId;
			m_Socket.Send(refresh);
			m_NextPoll = Time.time + REFRESH_INTERVAL;
		}
		else if (m_Phase == PHASE.EXCHANGE || m_Phase == PHASE.SYNC)
		{
			MessageRequestGameStatusModel request = new MessageRequestGameStatusModel();
			request.h = Header(WebSocketManager.CMD_REQUEST_STATUS);
			request.b = new RequestGameStatus();
			request.b.roomid = m_RoomId;
			m_Socket.Send(request);
			m_NextPoll = Time.time + STATUS_INTERVAL;
		}
	}

	private void OnOpen()
	{
		MessageLoginModel login = new MessageLoginModel();
		login.h = Header(WebSocketManager.CMD_LOGIN);
		login.b = new LoginModel();
		login.b.n = PlayerName;
		m_Socket.Send(login);
	}

	private void OnReceive(int cmd, string json)
	{
		switch (cmd)
		{
			case WebSocketManager.CMD_LOGIN:
				m_Sid = WebSocketManager.Read<ReplyLoginModel>(json).b.sid;
				Join();
				break;
			case WebSocketManager.CMD_JOIN:
				m_RoomId = WebSocketManager.Read<ReplyRoomModel>(json).b.r.roomid;
				m_Phase = PHASE.WAIT_RIVAL;
				m_NextPoll = 0f;
				break;
			case WebSocketManager.CMD_ROOM_REFRESH:
				ReplyRoomInfoModel room = WebSocketManager.Read<ReplyRoomInfoModel>(json);
				if (m_Phase == PHASE.WAIT_RIVAL && room.b.r.memberInfo.Count == 2)
				{
					m_Phase = PHASE.EXCHANGE;
					PostStatus(STATUS_RECORD, m_Record);
				}
				break;
			case WebSocketManager.CMD_REQUEST_STATUS:
				OnStatus(WebSocketManager.Read<ReplyGameStatusModel>(json).b);
				break;
			case WebSocketManager.CMD_SEND_DATA:
				GameMessageModel move = WebSocketManager.Read<ReplyDataModel>(json).b.msg;
				if (m_Phase == PHASE.BATTLE || m_Phase == PHASE.SYNC)
				{
					if (m_RivalLast == null || move.seq > m_RivalLast.seq)
					{
						m_RivalLast = move;
					}
					m_Moves.Enqueue(move);
				}
				break;
			case WebSocketManager.CMD_LEAVE:
				OnRivalLeft();
				break;
		}
	}

	/// <summary>
	/// Before the match the search goes on; the server is joined again once it answers.
	/// </summary>
	private void OnClose()
	{
		if (m_Phase == PHASE.SYNC)
		{
			m_RivalLeft = true;
			FinishSync(m_RivalScore);
		}
		else if (m_Phase == PHASE.BATTLE)
		{
			OnRivalLeft();
		}
		else if (m_Phase != PHASE.NONE)
		{
			m_Phase = PHASE.LOGIN;
			m_Socket.Connect(OnOpen, OnReceive, OnClose);
		}
	}

	private void OnRivalLeft()
	{
		if (m_Phase == PHASE.WAIT_RIVAL || m_Phase == PHASE.EXCHANGE)
		{
			Join();
		}
		else if (m_Phase == PHASE.SYNC)
		{
			// Gone after posting the result, or before: the next answer tells.
			m_RivalLeft = true;
		}
		else if (m_Phase == PHASE.BATTLE)
		{
			m_RivalLeft = true;
			GameController.RivalDisconnect = true;
			// The battle reads the flag when the next move comes, so one more move is sent in.
			GameMessageModel end = new GameMessageModel();
			end.type = GameMessageModel.ActionType.BURST;
			end.txt = string.Empty;
			end.time = 1f;
			end.balls = new int[1];
			if (m_RivalLast != null)
			{
				end.seq = m_RivalLast.seq + 1;
				end.score = m_RivalLast.score;
			}
			else
			{
				end.seq = 1;
			}
			m_RivalLast = end;
			m_Moves.Enqueue(end);
		}
	}

	private void OnStatus(GameStatusInfoModel info)
	{
		if (m_Phase == PHASE.EXCHANGE && info.seq == STATUS_RECORD)
		{
			Rival = ToPlayer(info.status);
			m_Phase = PHASE.BATTLE;
			ShowRival();
		}
		else if (m_Phase == PHASE.SYNC && info.seq == STATUS_RESULT)
		{
			// A rival who posted the result has finished, even if gone since.
			m_RivalLeft = false;
			if (info.status.burstFlag)
			{
				GameController.RivalBurstFlag = true;
			}
			FinishSync(info.status.score);
		}
		else if (m_Phase == PHASE.SYNC && m_RivalLeft)
		{
			FinishSync(m_RivalScore);
		}
	}

	/// <summary>
	/// Leaves the matching screen for the versus intro, unless the player has left it already.
	/// </summary>
	private void ShowRival()
	{
		if (App.State.CurrentStateNo != ApplicationManager.STATE.MATCHING)
		{
			return;
		}
		App.UI.MultiStart.SetPlayersStatus(Player, Rival);
		App.UI.FadeOut(() =>
		{
			if (App.State.CurrentStateNo == ApplicationManager.STATE.MATCHING)
			{
				App.State.Change(ApplicationManager.STATE.MULTISTART);
			}
		}, 1f);
	}

	private void FinishSync(int rivalScore)
	{
		m_Phase = PHASE.NONE;
		if (m_RivalLeft)
		{
			GameController.RivalBurstFlag = true;
			m_RivalLeft = false;
		}
		if (onResultSyncFinished != null)
		{
			onResultSyncFinished(m_PlayerScore, rivalScore);
		}
	}

	private void Join()
	{
		m_Phase = PHASE.LOGIN;
		MessageJoinModel join = new MessageJoinModel();
		join.h = Header(WebSocketManager.CMD_JOIN);
		join.b = new JoinModel();
		join.b.g = m_Socket.GeoHash;
		m_Socket.Send(join);
	}

	private void PostStatus(int seq, GameStatusModel status)
	{
		MessageUpdateGameStatusModel update = new MessageUpdateGameStatusModel();
		update.h = Header(WebSocketManager.CMD_UPDATE_STATUS);
		update.b = new UpdateGameStatus();
		update.b.seq = seq;
		update.b.roomid = m_RoomId;
		update.b.status = status;
		m_Socket.Send(update);
		m_NextPoll = 0f;
	}

	private HeaderModel Header(int cmd)
	{
		HeaderModel header = new HeaderModel();
		header.cmd = cmd;
		header.sid = m_Sid;
		header.rate = App.GetRate();
		return header;
	}

	/// <summary>
	/// The player's record as the rival sees it: rate, wins, streak and bursts before this match.
	/// </summary>
	private GameStatusModel Record(int score)
	{
		GameStatusModel status = new GameStatusModel();
		status.name = PlayerName;
		status.score = score;
		status.rate = App.GetRate();
		status.win = CustomSaveData.save_field.totalWinCount;
		status.conwin = CustomSaveData.save_field.nowConsecutiveCount;
		status.burst = CustomSaveData.save_field.totalBurstCount;
		status.avatarIndex = (int)CustomSaveData.save_field.macaroonCostume;
		status.burstFlag = GameController.PlayerBurstFlag;
		return status;
	}

	private static PlayerModel ToPlayer(GameStatusModel status)
	{
		PlayerModel player = new PlayerModel();
		player.player = new MemberModel();
		player.player.name = status.name;
		player.win = status.win;
		player.conwin = status.conwin;
		player.score = status.rate;
		player.burst = status.burst;
		player.avatarIndex = status.avatarIndex;
		return player;
	}
}
