/*
 * One row of the ranking list. Awake saves the starting positions of the name and score labels.
 * SetRankScore shows a medal sprite for ranks 1–3 or a numbered label otherwise, and colors the
 * player's own row. For the consecutive kind it hides the meta label and shifts the name and score
 * from their saved positions; for the win kind it restores them.
 */
using UnityEngine;

public class UIRankingPanel : MonoBehaviour
{
	[SerializeField]
	private UILabel m_NameLabel;
	[SerializeField]
	private UILabel m_ScoreLabel;
	[SerializeField]
	private UILabel m_MetaDataLabel;
	
	[SerializeField]
	private GameObject m_RankParentObject;
	[SerializeField]
	private UILabel m_RankLabel;
	[SerializeField]
	private UISprite m_TopRankSprite;
	[SerializeField]
	private UISprite m_SecondRankSprite;
	[SerializeField]
	private UISprite m_ThirdRankSprite;

	// トラックレコードの表示の有無
	[SerializeField]
	private UISprite[] m_TrackRecords = new UISprite[MAX_TRACK_RECORD_NUM];
	
	private const int MAX_TRACK_RECORD_NUM = 11;
	
	[SerializeField]
	private UnityEngine.Color m_MyScoreColor = UnityEngine.Color.white;
	
	/// <summary>
	/// Offsets for the consecutive layout are applied to these saved values, so calling
	/// SetRankScore again never adds up shifts.
	/// </summary>
	private Vector3 nameLocalPos;
	private Vector3 scoreLabelLocalPos;
	
	private UIDragPanelContents m_DragPanelContents;
	
	private void Awake()
	{
		m_DragPanelContents = gameObject.GetComponent<UIDragPanelContents>();
		
		nameLocalPos = m_NameLabel.transform.localPosition;
		scoreLabelLocalPos = m_ScoreLabel.transform.localPosition;
	}
	
	public void SetRankScore(int rank, string name, string score ,int track_record = 0, bool mine = false, UIRanking.KIND kind = UIRanking.KIND.WIN)
	{
		// Hides every rank child first, so only the one enabled below is visible.
		NGUITools.SetActiveChildren(m_RankParentObject, false);
		
		int channel = 0;
		string color_r, color_g, color_b, my_color;
		switch (rank)
		{
		case 1: NGUITools.SetActive(m_TopRankSprite.gameObject, true); break;
		case 2: NGUITools.SetActive(m_SecondRankSprite.gameObject, true); break;
		case 3: NGUITools.SetActive(m_ThirdRankSprite.gameObject, true); break;
		// Any rank other than 1–3, including 0 or a negative one, uses the text label, e.g. 12
		// shows "12" followed by the rank suffix.
		default:
			NGUITools.SetActive(m_RankLabel.gameObject, true);
			m_RankLabel.text = rank + App.UI.GetCommonMessage(Message.Common_msg.RANKING_RANK);
			break;
		}
		
		// Only the player's row wraps the name and score in the configured color; every row
		// appends the unit text in a fixed color tag.
		if (mine)
		{
			channel = (int)(m_MyScoreColor.r * 255);
			color_r = channel.ToString("X2");
			channel = (int)(m_MyScoreColor.g * 255);
			color_g = channel.ToString("X2"); ;
			channel = (int)(m_MyScoreColor.b * 255);
			color_b = channel.ToString("X2");
			my_color = "[" + color_r + color_g + color_b + "]";
			m_NameLabel.text = my_color + name + "[-]";
			if(kind == UIRanking.KIND.CONTI)
			{
				m_ScoreLabel.text = my_color + score + "[-][FFFF00] " + App.UI.GetCommonMessage(Message.Common_msg.BATTLE_CON) + "[-]";
			}
			else
			{
				m_ScoreLabel.text = my_color + score + "[-][FFFF00] " + App.UI.GetCommonMessage(Message.Common_msg.WIN_UNIT) + "[-]";
			}
		}
		else
		{
			m_NameLabel.text = name;
			if(kind == UIRanking.KIND.CONTI)
			{
				m_ScoreLabel.text = score + "[-][FFFF00] " + App.UI.GetCommonMessage(Message.Common_msg.BATTLE_CON) + "[-]";
			}
			else
			{
				m_ScoreLabel.text = score + "[-][FFFF00] " + App.UI.GetCommonMessage(Message.Common_msg.WIN_UNIT) + "[-]";
			}
		}
		
		// All track record sprites are hidden and none is turned back on here; the track record
		// appears only as text in the meta label.
		int size = m_TrackRecords.Length;
		for (int i = 0; i < size; ++i)
		{
			NGUITools.SetActive(m_TrackRecords[i].gameObject, false);
		}
		
		if(kind == UIRanking.KIND.CONTI)
		{
			m_MetaDataLabel.gameObject.SetActive(false);
			// Consecutive layout: the name moves up 10, and the score moves left 4 and down 16,
			// relative to the positions saved in Awake.
			m_NameLabel.transform.localPosition = new Vector3(
				nameLocalPos.x,
				nameLocalPos.y + 10,
				nameLocalPos.z);
			m_ScoreLabel.transform.localPosition = new Vector3(
				scoreLabelLocalPos.x - 4,
				scoreLabelLocalPos.y - 16,
				scoreLabelLocalPos.z);
		}
		else
		{
			m_MetaDataLabel.gameObject.SetActive(true);
			m_NameLabel.transform.localPosition = nameLocalPos;
			m_ScoreLabel.transform.localPosition = scoreLabelLocalPos;
			// Meta text is the track record number followed by a common suffix, e.g. 0 when the
			// source string did not parse.
			m_MetaDataLabel.text = track_record + App.UI.GetCommonMessage(Message.Common_msg.RANKING_META);
		}
	}
	
	public UIDragPanelContents DragPanelContents
	{
		get
		{
			return m_DragPanelContents;
		}
	}
}
