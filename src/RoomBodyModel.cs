/// <summary>
/// Body wrapper holding one RoomModel in r, used by ReplyRoomModel.
/// </summary>
public class RoomBodyModel : BaseModel
{
	public RoomModel r;

}
