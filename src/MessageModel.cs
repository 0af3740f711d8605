/// <summary>
/// Generic envelope: a header plus any BodyModel-derived body.
/// </summary>
public class MessageModel : BaseModel
{
    public HeaderModel h;
    public BodyModel b;
}
