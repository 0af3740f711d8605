/*
 * Reply envelope whose body wraps a single RoomModel.
 */
using UnityEngine;

public class ReplyRoomModel : BaseModel
{
	public HeaderModel h;
	public RoomBodyModel b;
}
