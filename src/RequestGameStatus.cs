/// <summary>
/// Body asking for the latest game status of one room.
/// </summary>
public class RequestGameStatus : BaseModel
{
	/// <summary>
	/// Room ID
	/// </summary>
	public string roomid;
}
