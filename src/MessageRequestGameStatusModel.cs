/// <summary>
/// Envelope whose RequestGameStatus body names the target room by roomid.
/// </summary>
public class MessageRequestGameStatusModel : BaseModel
{
	public HeaderModel h;
	public RequestGameStatus b;
}
