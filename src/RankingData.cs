/// <summary>
/// One ranking row; score and track_record are kept as strings, not numbers.
/// </summary>
public struct RankingData
{
	public int rank;
	public string name;
	public string score;
	public string track_record;
}
