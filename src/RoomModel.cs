/*
 * Serializable model adding one string field, roomid, to BaseModel.
 */
using System;

[Serializable]
public class RoomModel : BaseModel
{
	public string roomid;
}
