/// <summary>
/// Reply envelope whose body carries a sequence number, a room and a game status.
/// </summary>
public class ReplyGameStatusModel : BaseModel
{
	public HeaderModel h;
	public GameStatusInfoModel b;
}
