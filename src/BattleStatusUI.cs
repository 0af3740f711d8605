/*
 * Forwards score and text updates to Inspector-assigned widgets and hands out the two avatar
 * frames; the instance is reached through Singleton's GetInstance once its Awake has run.
 */
using UnityEngine;

/// <summary>
/// Battle header: both scores, names, class titles and the icon frames the avatars stand in.
/// The rival half is shown only in versus play.
/// </summary>
public class BattleStatusUI : Singleton<BattleStatusUI>
{
	[SerializeField]
	private ScoreLabel m_PlayerScore;

	[SerializeField]
	private ScoreLabel m_RivalScore;

	[SerializeField]
	private UILabel m_PlayerName;

	[SerializeField]
	private UILabel m_PlayerClass;

	[SerializeField]
	private UILabel m_RivalName;

	[SerializeField]
	private UILabel m_RivalClass;

	[SerializeField]
	private Transform m_PlayerIconFrame;

	[SerializeField]
	private Transform m_RivalIconFrame;

	[SerializeField]
	private GameObject m_RivalStatus;

	/// <summary>
	/// Resets both ScoreLabels through ResetScore and blanks all four name and class labels; the
	/// rival panel's visibility is left to SetLayout.
	/// </summary>
	public void Reset()
	{
		m_PlayerScore.ResetScore();
		m_RivalScore.ResetScore();
		SetPlayerStatus(string.Empty, string.Empty);
		SetRivalStatus(string.Empty, string.Empty);
	}

	public void SetScore(int score)
	{
		m_PlayerScore.SetScore(score);
	}

	public void SetRivalScore(int score)
	{
		m_RivalScore.SetScore(score);
	}

	public void SetPlayerStatus(string name, string className)
	{
		m_PlayerName.text = name;
		m_PlayerClass.text = className;
	}

	public void SetRivalStatus(string name, string className)
	{
		m_RivalName.text = name;
		m_RivalClass.text = className;
	}

	/// <summary>
	/// Only switches m_RivalStatus on or off; no rival score or text is changed here.
	/// </summary>
	public void SetLayout(bool multi)
	{
		m_RivalStatus.SetActive(multi);
	}

	/// <summary>
	/// Both getters return the serialized frames unchanged, so a frame left unassigned in the
	/// Inspector comes back null.
	/// </summary>
	public Transform GetPlayerIconFrame()
	{
		return m_PlayerIconFrame;
	}

	public Transform GetRivalIconFrame()
	{
		return m_RivalIconFrame;
	}
}
