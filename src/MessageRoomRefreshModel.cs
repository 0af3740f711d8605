/// <summary>
/// Envelope pairing a header with a RoomRefreshModel holding a roomid.
/// </summary>
public class MessageRoomRefreshModel : BaseModel
{
	public HeaderModel h;
	public RoomRefreshModel b;
}
