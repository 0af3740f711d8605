/// <summary>
/// Opens the costume-change screen on entering this state and closes it on exit.
/// </summary>
public class AppStateChangeCostume : State<ApplicationManager>
{
	public override void OnEnter()
	{
		App.UI.ChangeCostume.Open();
	}

	public override void OnExit()
	{
		App.UI.ChangeCostume.Close();
	}
}
