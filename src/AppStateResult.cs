/// <summary>
/// Shows the ResultClear screen while active; KIND lists win, lose and draw.
/// </summary>
public class AppStateResult : State<ApplicationManager>
{
	public enum KIND
	{
		WIN,
		LOSE,
		DRAW,
	}

	public override void OnEnter()
	{
		App.UI.ResultClear.Open();
	}

	public override void OnExit()
	{
		App.UI.ResultClear.Close();
	}
}
