/// <summary>
/// Body of a game status update: sequence number, room ID and status.
/// </summary>
public class UpdateGameStatus : BaseModel
{
	/// <summary>
	/// Sequense ID of Game Process.
	/// </summary>
	public int seq;

	/// <summary>
	/// Room ID of Target Room
	/// </summary>
	public string roomid;

	/// <summary>
	/// Game Status Detail : Inputted by client app.
	/// </summary>
	public GameStatusModel status;
}
