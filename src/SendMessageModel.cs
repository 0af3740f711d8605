/// <summary>
/// Request body pairing a GameMessageModel with the room in roomid.
/// </summary>
public class SendMessageModel : BodyModel
{
	public string roomid;
	public GameMessageModel msg;
}
