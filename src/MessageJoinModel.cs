/// <summary>
/// Envelope pairing a HeaderModel with a JoinModel body.
/// </summary>
public class MessageJoinModel : BaseModel
{
	public HeaderModel h;
	public JoinModel b;
}
