/// <summary>
/// Envelope pairing a HeaderModel with a LoginModel body.
/// </summary>
public  class MessageLoginModel : BaseModel
{
	public HeaderModel h;
	public LoginModel b;
}
