/// <summary>
/// Pairs an incoming GameMessageModel with the string in from.
/// </summary>
public class ReceiveDataModel : BaseModel
{
    public string from;
    public GameMessageModel msg;
}
