/// <summary>
/// Empty common base type for the message, header and body models.
/// </summary>
public class BaseModel
{
}
