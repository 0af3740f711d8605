/// <summary>
/// Body wrapper holding one RoomInfoModel in r, used by ReplyRoomInfoModel.
/// </summary>
public class RoomInfoBodyModel : BaseModel
{
	public RoomInfoModel r;
}
