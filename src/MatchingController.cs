using UnityEngine;

/// <summary>
/// Versus matching: pairs the player with a rival, relays the moves and syncs the final scores.
/// </summary>
public class MatchingController : Singleton<MatchingController>
{
	public delegate void OnGameMessageRecieved(GameMessageModel msg);

	public event OnGameMessageRecieved onGameMessageRecieved;

	public delegate void OnResultSyncFinished(int playerResultScore, int rivalResultScore);

	public event OnResultSyncFinished onResultSyncFinished;

	public PlayerModel Player { get; private set; }

	public PlayerModel Rival { get; private set; }

	public string PlayerName { get; private set; }

	public string RivalName { get; private set; }

	public int RivalResultRate { get; private set; }

	public int RivalResultConsecutive { get; private set; }

	public int RivalResultWin { get; private set; }

	public int RivalResultBurst { get; private set; }

	public void StartMatching()
	{
		// TODO(versus): log in, join a room (with the geohash for nearby play) and wait for a rival.
	}

	public void SendGameMessage(GameMessageModel msg)
	{
		// TODO(versus): send the move to the rival.
	}

	/// <summary>
	/// Called at the end of every completed game, solo too.
	/// </summary>
	public void StartSyncResult(int playerScore, int rivalScore)
	{
		// TODO(versus): exchange the final scores and records with the rival first.
		if (onResultSyncFinished != null)
		{
			onResultSyncFinished(playerScore, rivalScore);
		}
	}

	public void Reset()
	{
		// TODO(versus): leave the room as well.
		Player = null;
		Rival = null;
		PlayerName = string.Empty;
		RivalName = string.Empty;
		RivalResultRate = 0;
		RivalResultConsecutive = 0;
		RivalResultWin = 0;
		RivalResultBurst = 0;
	}
}
