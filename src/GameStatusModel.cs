using System;

/// <summary>
/// What a player sends for the pre-match stats exchange and the result sync.
/// </summary>
[Serializable]
public class GameStatusModel : BaseModel
{
	public string name;
	public int score;
	public int rate;
	public int win;
	public int conwin;
	public int burst;
	public int avatarIndex;
	public bool burstFlag;
}
