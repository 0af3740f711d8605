using System;

/// <summary>
/// Reply body carrying the room, sequence number and latest status.
/// </summary>
[Serializable]
public class GameStatusInfoModel : BaseModel
{
	/// <summary>
	/// Sequence ID of Game Process.
	/// </summary>
	public int seq;

	/// <summary>
	/// Basic Information of Room (ex. Room ID)
	/// </summary>
	public RoomModel r;

	/// <summary>
	/// Latest Game Status : Send by client app.
	/// </summary>
	public GameStatusModel status;
}
