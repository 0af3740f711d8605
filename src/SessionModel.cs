/// <summary>
/// Body holding the sid string returned inside ReplyLoginModel.
/// </summary>
public class SessionModel : BaseModel
{
	public string sid;
}
