/// <summary>
/// Join request body holding one string field, g, for MessageJoinModel.
/// </summary>
public class JoinModel : BodyModel
{
	public string g;
}
