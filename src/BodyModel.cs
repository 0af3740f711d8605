/// <summary>
/// Empty base for request bodies such as JoinModel and SendMessageModel.
/// </summary>
public class BodyModel : BaseModel
{
}
