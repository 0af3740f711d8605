/// <summary>
/// The matching screen; MatchingController moves on to MULTISTART once a rival is found. Every
/// way here fades out first and the panel does not fade in itself.
/// </summary>
public class AppStateMatching : State<ApplicationManager>
{
	public override void OnEnter()
	{
		App.UI.Matching.Open();
		App.UI.FadeIn();
		Singleton<MatchingController>.GetInstance().StartMatching();
	}

	public override void OnExit()
	{
		App.UI.Matching.Close();
	}
}
