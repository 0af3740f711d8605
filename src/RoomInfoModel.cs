/*
 * Serializable pairing of a RoomModel with its list of MemberDetailModel entries.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class RoomInfoModel : BaseModel
{
	public RoomModel roomInfo;
	public List<MemberDetailModel> memberInfo;
}
