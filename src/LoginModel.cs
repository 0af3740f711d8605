/// <summary>
/// Derives from BaseModel, not BodyModel, unlike the other request bodies.
/// </summary>
public class LoginModel : BaseModel
{
	public string s;
	public string h;
	public string n;
}
