/// <summary>
/// Opens the mode-select screen on entry and closes it again on exit.
/// </summary>
public class AppStateModeSelect : State<ApplicationManager>
{
	public override void OnEnter()
	{
		App.UI.ModeSelect.Open();
	}

	public override void OnExit()
	{
		App.UI.ModeSelect.Close();
	}
}
