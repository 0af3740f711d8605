/// <summary>
/// Opens the multi-start screen on entry and closes it again on exit.
/// </summary>
public class AppStateMultiStart : State<ApplicationManager>
{
	public override void OnEnter()
	{
		App.UI.MultiStart.Open();
	}

	public override void OnExit()
	{
		App.UI.MultiStart.Close();
	}
}
