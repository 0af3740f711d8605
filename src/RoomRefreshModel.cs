/// <summary>
/// Request body holding only roomid, sent inside MessageRoomRefreshModel.
/// </summary>
public class RoomRefreshModel : BodyModel
{
	public string roomid;
}
