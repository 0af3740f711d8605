/// <summary>
/// Reply envelope with a room and its list of member details.
/// </summary>
public class ReplyRoomInfoModel : BaseModel
{
	public HeaderModel h;
	public RoomInfoBodyModel b;
}
