using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// What every game of the series offers the shared screens: the market, the play mode, the
/// ranking boards and the texts for the SNS posts.
/// </summary>
public class GameControllerBase : MonoBehaviour
{
	public enum MARKET
	{
		GOOGLE,
		AU_ONE,
		T_STORE,
	}

	private const MARKET BUILD_MARKET = MARKET.GOOGLE;

	public class FacebookInfo
	{
		public string LinkName = string.Empty;
		public string LinkURL = string.Empty;
		public string Description = string.Empty;
		public string PictureURL = string.Empty;
	}

	/// <summary>
	/// How one ranking board is sent and read; the index into RankingMode is the ranking id.
	/// </summary>
	public class RankingModeInfo
	{
		public int APP_ID;
		public RankingController.RANKING_TYPE Type;
		public RankingController.SCORE_CONDITION Condition;
		public RankingController.ORDER_TYPE Order;
		public int RankingReadNum;

		public RankingModeInfo(int app_id, RankingController.RANKING_TYPE type, RankingController.SCORE_CONDITION condition, RankingController.ORDER_TYPE order, int read_num)
		{
			APP_ID = app_id;
			Type = type;
			Condition = condition;
			Order = order;
			RankingReadNum = read_num;
		}
	}

	private bool m_IsMultiPlaying;
	private List<Item.Type> m_BonusItems = new List<Item.Type>();
	private FacebookInfo m_Facebook = new FacebookInfo();

	protected string m_TwitterMessage = string.Empty;
	protected string m_LineMessage = string.Empty;
	protected string m_GooglePlusMessage = string.Empty;

	public static MARKET GetMarketKind()
	{
		return BUILD_MARKET;
	}

	public static string MarketName()
	{
		return GetMarketKind().ToString().ToLower();
	}

	public bool IsMultiPlaying
	{
		get { return m_IsMultiPlaying; }
		set { m_IsMultiPlaying = value; }
	}

	public List<Item.Type> BonusItems
	{
		get { return m_BonusItems; }
		set { m_BonusItems = value; }
	}

	public FacebookInfo Facebook { get { return m_Facebook; } }
	public string TwitterMessage { get { return m_TwitterMessage; } }
	public string LineMessage { get { return m_LineMessage; } }
	public string GooglePlusMessage { get { return m_GooglePlusMessage; } }
}
