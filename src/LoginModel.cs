/// <summary>
/// Derives from BaseModel, not BodyModel, as RequestGameStatus and UpdateGameStatus also do.
/// </summary>
public class LoginModel : BaseModel
{
	public string s;
	public string h;
	public string n;
}
