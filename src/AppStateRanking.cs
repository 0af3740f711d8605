public class AppStateRanking : State<ApplicationManager>
{
	/// <summary>
	/// The ranking board: the value is the ranking id RankingController sends.
	/// </summary>
	public enum KIND
	{
		WIN,
		CONTI,
	}

	public override void OnEnter()
	{
		App.UI.Ranking.Open();
	}

	public override void OnExit()
	{
		App.UI.Ranking.Close();
	}
}
