/// <summary>
/// Reply envelope with a header only and no body.
/// </summary>
public class ReplyModel : BaseModel
{
	public HeaderModel h;
}
