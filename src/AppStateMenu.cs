/// <summary>
/// Opens the menu screen on entering this state and closes it on leaving.
/// </summary>
public class AppStateMenu : State<ApplicationManager>
{
	public override void OnEnter()
	{
		App.UI.Menu.Open();
	}

	public override void OnExit()
	{
		App.UI.Menu.Close();
	}
}
