using System;

/// <summary>
/// A player's card for a versus match; score is the rate.
/// </summary>
[Serializable]
public class PlayerModel : BaseModel
{
	public MemberModel player;
	public int win;
	public int conwin;
	public int score;
	public int burst;
	public int avatarIndex;
}
