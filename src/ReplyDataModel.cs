/// <summary>
/// Reply envelope whose body is a ReceiveDataModel.
/// </summary>
public class ReplyDataModel : BaseModel
{
	public HeaderModel h;
	public ReceiveDataModel b;
}
