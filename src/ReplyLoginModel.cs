/// <summary>
/// Reply envelope whose SessionModel body holds the sid string.
/// </summary>
public class ReplyLoginModel : BaseModel
{
	public HeaderModel h;
	public SessionModel b;
}
