/*
 * Ranking screen that fills a pool of 100 row panels from one of three lists, weekly, top 100 or
 * the player's list, chosen by tab. Each list belongs to one of two kinds, wins or consecutive
 * battles. Start builds the rows once under the grid. Open and OnCompleteFade ask
 * App.Ranking.getData for the current kind. UpdateRanking receives the results, fills the player's
 * own labels and shows the weekly list. Tab handlers reset the scroll and tab highlights before
 * refilling rows, and the mode-change handler flips the kind and requests data again.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// ランキング
/// </summary>
public class UIRanking : UIController
{
	/// <summary>
	/// Cast to int when passed to App.Ranking.getData; NUM equals the number of real kinds, 2.
	/// </summary>
	public enum KIND
	{
		WIN,
		CONTI,
		NUM
	}

	KIND m_Kind = KIND.WIN;

	[SerializeField]
	private GameObject m_RankingPanel_Prefab;
	/// <summary>
	/// RANKING_LIST_NUM is a const, so this initializer can use it although it is declared below.
	/// </summary>
	private UIRankingPanel[] m_RankingPanelList = new UIRankingPanel[RANKING_LIST_NUM];

	private const int RANKING_LIST_NUM = 100;
	
	private UIGrid m_UIGrid;

	[SerializeField]
	private UILabel m_MyNameLabel;
	[SerializeField]
	private UILabel m_MyRankLabel;
	[SerializeField]
	private UILabel m_MyHighScoreLabel;
	[SerializeField]
	private Color m_MyScoreColor = Color.white;
	[SerializeField]
	private UIRankingTabButton m_TopLankerButton;
	[SerializeField]
	private UIRankingTabButton m_WeeklyButton;
	[SerializeField]
	private UIRankingTabButton m_MyRankingButton;

	[SerializeField]
	private UILabel m_TitleLabel;
	[SerializeField]
	private UILabel m_BackLabel;

	/// <summary>
	/// Clip center and local y of the drag panel as found in Start; ResetRankingDisp restores both
	/// to put the list back at its starting scroll position.
	/// </summary>
	private float m_OriginalClippingCenter_y;
	private float m_OriginalLocalPosition_y;

	private UIDraggablePanel m_DraggablePanel;

	private const int MAX_TRACK_RECORD_NUM = 11;
	/// <summary>
	/// Slot i holds the icon whose name ends in i as two digits, e.g. index 3 is "Sprite
	/// (rank_03)".
	/// </summary>
	private GameObject[] m_MyTrackRecords = new GameObject[MAX_TRACK_RECORD_NUM];

	private RankingData m_MyRankingData;
	private List<RankingData> m_WeeklyRankingList;
	private List<RankingData> m_Top100RankingList;
	private List<RankingData> m_MyRankingList;

	// 開く
	public override void Open()
	{
		base.Open();
		// Sets labels and tabs for the current kind and requests its data; OnCompleteFade issues
		// the same request again.
		ApplyUpdate();
	}

	// 開いた
	protected override void OnEnter()
	{
		//　週間ランキングが初めに表示される
		m_WeeklyButton.SetActiveButton(true);
		m_MyRankingButton.SetActiveButton(false);
		m_TopLankerButton.SetActiveButton(false);
		// The data request is repeated through OnCompleteFade once the 1-second fade-in finishes.
		App.UI.FadeIn(
			new System.Action(this.OnCompleteFade),
			1.0f);
	}

	void ApplyUpdate()
	{
		// The win kind shows all three tabs; the consecutive kind hides them. The back label
		// always shows the name of the other kind.
		if (m_Kind == KIND.WIN)
		{
			m_TitleLabel.text = App.UI.GetCommonMessage(Message.Common_msg.RANKING_WIN);
			m_BackLabel.text = App.UI.GetCommonMessage(Message.Common_msg.RANKING_CONTI);
			m_TopLankerButton.gameObject.SetActive(true);
			m_WeeklyButton.gameObject.SetActive(true);
			m_MyRankingButton.gameObject.SetActive(true);
		}

		if (m_Kind == KIND.CONTI)
		{
			m_TitleLabel.text = App.UI.GetCommonMessage(Message.Common_msg.RANKING_CONTI);
			m_BackLabel.text = App.UI.GetCommonMessage(Message.Common_msg.RANKING_WIN);
			m_TopLankerButton.gameObject.SetActive(false);
			m_WeeklyButton.gameObject.SetActive(false);
			m_MyRankingButton.gameObject.SetActive(false);
		}

		App.Ranking.getData ((int)m_Kind);
	}

	void OnCompleteFade()
	{
		App.Ranking.getData ((int)m_Kind);
	}

	void Start()
	{
		// リストパネルを生成
		Transform gridParent = transform.FindChild("DraggablePanel/Grid");
		if (gridParent != null)
		{
			// Builds rows named Item_00 to Item_99; a row whose AddChild returns null leaves its
			// slot empty.
			for (int i = 0; i < RANKING_LIST_NUM; ++i)
			{
				GameObject child = NGUITools.AddChild(gridParent.gameObject, m_RankingPanel_Prefab);
				if(child != null){
					child.name = "Item_" + i.ToString("D2");
					m_RankingPanelList[i] = child.GetComponent<UIRankingPanel>();
				}
			}
			
			// ドラッグパネルの初期位置記憶
			{
				Transform draggablePanelTransform = transform.FindChild("DraggablePanel");
				if (draggablePanelTransform != null)
				{
					m_DraggablePanel = draggablePanelTransform.gameObject.GetComponent<UIDraggablePanel>();
					if (m_DraggablePanel != null)
					{
						// Captured before any scrolling, so ResetRankingDisp can return to this
						// position.
						m_OriginalClippingCenter_y = m_DraggablePanel.panel.clipRange.y;
						m_OriginalLocalPosition_y = m_DraggablePanel.transform.localPosition.y;

						if ((m_DraggablePanel.verticalScrollBar != null)
						    && (m_DraggablePanel.horizontalScrollBar != null))
						{
							// スクロールバーの更新
							m_DraggablePanel.UpdateScrollbars(true);
							// The vertical scroll is reset to 0 only when both scroll bars exist.
							m_DraggablePanel.verticalScrollBar.scrollValue = 0.0f;
						}
					}
				}
			}
			
			m_UIGrid = gridParent.gameObject.GetComponent<UIGrid>();
			if (m_UIGrid != null)
			{
				// 再配置
				m_UIGrid.Reposition();
			}
			
			// All rows start hidden and flagged static; ChangeRankingMode clears the flag only
			// while it edits them.
			foreach(UIRankingPanel component in m_RankingPanelList){
				component.gameObject.isStatic = true;
				NGUITools.SetActive(component.gameObject, false);
			}
		}

		// 自分の戦歴
		Transform iconRootTransform = transform.FindChild("Panel Middle/Icon");
		if (iconRootTransform != null)
		{
			for (int i = 0; i < MAX_TRACK_RECORD_NUM; ++i)
			{
				// Expects icons rank_00 through rank_10 under Panel Middle/Icon.
				m_MyTrackRecords[i] = iconRootTransform.FindChild("Sprite (rank_" + i.ToString("D2") + ")").gameObject;
				if (m_MyTrackRecords[i] != null)
				{
					NGUITools.SetActive(m_MyTrackRecords[i], false);
				}
			}
		}
	}
	
	// 閉じるが押された
	private void OnPushClose()
	{
		// The steps run in order: fade out, switch to mode select, close, then fade in. ButtonLock
		// is cleared only after that second 1-second fade ends.
		OnButtonPush(() => {
			App.UI.FadeOut(
				new System.Action(() => 
				                  {
									App.State.Change(ApplicationManager.STATE.MODESELECT);
									Close();
									App.UI.FadeIn(
										new System.Action(() =>
										                  {
															ButtonLock = false;
														}),
										1.0f);
								}),
				1.0f);
			});
	}

	/// <summary>
	/// Stores the four lists for the tab handlers. The player's name and score in my_rank_data are
	/// later used to pick out the player's own row.
	/// </summary>
	public void UpdateRanking(ref RankingData my_rank_data,List<RankingData>weekly_list , List<RankingData> top_100_list, List<RankingData> my_list, int total_count)
	{
		m_MyRankingData = my_rank_data;
		m_WeeklyRankingList = weekly_list;
		m_Top100RankingList = top_100_list;
		m_MyRankingList = my_list;

		{
			// Turns each 0–1 color channel into two hex digits, e.g. 1.0 gives 255, which is "FF".
			// The result is an NGUI color tag such as [FFFFFF] for white, and "[-]" ends it.
			string color_r = ((int)(m_MyScoreColor.r * 0xff)).ToString("X2");
			string color_g = ((int)(m_MyScoreColor.g * 0xff)).ToString("X2");
			string color_b = ((int)(m_MyScoreColor.b * 0xff)).ToString("X2");
			string my_color = "[" + color_r + color_g + color_b + "]";
			
			m_MyNameLabel.text = App.UI.GetCommonMessage(Message.Common_msg.NAME) + " " + my_color + SaveData.SystemSaveData.UserName + "[-]";

			// The rank is shown only for 1 to 9999, since 100 × 100 = 10000 is an exclusive bound.
			// Zero, negative or larger ranks show the out-of-rank text.
			if (my_rank_data.rank > 0 &&
			    RANKING_LIST_NUM * 100 > my_rank_data.rank)
			{
				m_MyRankLabel.text = App.UI.GetCommonMessage(Message.Common_msg.RANK) + " " + my_color + my_rank_data.rank + App.UI.GetCommonMessage(Message.Common_msg.RANKING_RANK) + "[-]";
			}
			else
			{
				m_MyRankLabel.text = my_color + App.UI.GetCommonMessage(Message.Common_msg.RANKING_OUT_OF_RANK) + "[-]";
			}
			
			UpdateMyScore();
			{
				foreach (GameObject icon in m_MyTrackRecords)
				{
					NGUITools.SetActive(icon, false);
				}
				// The saved track record selects one of the 11 icons; a value outside 0 to 10
				// leaves all of them hidden.
				int my_track_record = (int)SaveData.SystemSaveData.TrackRecord;
				
				if (my_track_record > -1 &&
				    my_track_record < MAX_TRACK_RECORD_NUM &&
				    m_MyTrackRecords[my_track_record] != null)
				{
					NGUITools.SetActive(m_MyTrackRecords[my_track_record], true);
				}
			}
		}
		
		// The weekly list is shown first, with its tab highlighted and the scroll reset.
		OnPushWeeklyRanking();
	}

	/// <summary>
	/// The best score comes from local save data, not from the ranking lists: the consecutive count
	/// for CONTI, total wins for WIN.
	/// </summary>
	private void UpdateMyScore()
	{
		string color_r = ((int)(m_MyScoreColor.r * 0xff)).ToString("X2");
		string color_g = ((int)(m_MyScoreColor.g * 0xff)).ToString("X2");
		string color_b = ((int)(m_MyScoreColor.b * 0xff)).ToString("X2");
		string my_color = "[" + color_r + color_g + color_b + "]";

		if (m_Kind == KIND.CONTI)
		{
			m_MyHighScoreLabel.text = App.UI.GetCommonMessage(Message.Common_msg.BEST_SCORE) + " " + my_color + App.GetConsecutiveCount() + " " +App.UI.GetCommonMessage(Message.Common_msg.BATTLE_CON) + "[-]";
		}

		if (m_Kind == KIND.WIN)
		{
			m_MyHighScoreLabel.text = App.UI.GetCommonMessage(Message.Common_msg.BEST_SCORE) + " " + my_color + CustomSaveData.save_field.totalWinCount + " " + App.UI.GetCommonMessage(Message.Common_msg.WIN_UNIT) + "[-]";
		}
	}

	/// <summary>
	/// A null list, such as one not yet received, leaves the rows as they are. Otherwise the first
	/// list.Count rows are filled and shown and the rest hidden; with more than 100 entries, only
	/// the first 100 appear.
	/// </summary>
	private void ChangeRankingMode(List<RankingData> list)
	{
		if (list == null)
		{
			return;
		}

		for(int i = 0; i < RANKING_LIST_NUM; ++i)
		{
			m_RankingPanelList[i].gameObject.isStatic = false;
			
			if (list.Count <= i)
			{
				NGUITools.SetActive(m_RankingPanelList[i].gameObject, false);
				continue;
			}
			
			NGUITools.SetActive(m_RankingPanelList[i].gameObject, true);
			
			// A track record that is not an integer is shown as 0, because TryParse outputs 0 on
			// failure.
			int track_record = 0;
			// track_recordのStringをintに変換してint型に保存
			if(int.TryParse(list[i].track_record, out track_record))
			{
				track_record = int.Parse(list[i].track_record);
			}
			// The player's row is any row whose name and score both match the player's data;
			// several rows matching both would all be marked.
			bool mine = (list[i].name == m_MyRankingData.name && list[i].score == m_MyRankingData.score );
			m_RankingPanelList[i].SetRankScore(list[i].rank, list[i].name, list[i].score, track_record, mine, m_Kind);
		}

		//並び直し
		m_UIGrid.Reposition();

		// Rows are flagged static again only after the grid has repositioned them.
		for(int i = 0; i < RANKING_LIST_NUM; ++i)
		{
			m_RankingPanelList[i].gameObject.isStatic = true;
		}
	}

	/// <summary>
	/// Turns off all three tab highlights, so the caller then lights just one. Also moves the drag
	/// panel and its clip range back to the values saved in Start, which requires Start to have
	/// found the drag panel.
	/// </summary>
	private void ResetRankingDisp()
	{
		m_WeeklyButton.SetActiveButton(false);
		m_MyRankingButton.SetActiveButton(false);
		m_TopLankerButton.SetActiveButton(false);
		
		// ドラッグパネルの初期位置設定
		{
			m_DraggablePanel.transform.localPosition = new Vector3(m_DraggablePanel.transform.localPosition.x,
				                                                   m_OriginalLocalPosition_y,
				                                                   m_DraggablePanel.transform.localPosition.z);
			m_DraggablePanel.panel.clipRange = 
				new Vector4(
					m_DraggablePanel.panel.clipRange.x,
					m_OriginalClippingCenter_y,
					m_DraggablePanel.panel.clipRange.z,
					m_DraggablePanel.panel.clipRange.w);
		}
	}

	private void OnPushMyRanking()
	{
		ResetRankingDisp();
		m_MyRankingButton.SetActiveButton(true);

		ChangeRankingMode(m_MyRankingList);
	}

	private void OnPushWeeklyRanking()
	{
		ResetRankingDisp();
		m_WeeklyButton.SetActiveButton(true);
		
		ChangeRankingMode(m_WeeklyRankingList);
	}

	
	/// <summary>
	/// Switching kind refreshes labels and tabs and requests new data; the rows keep showing the
	/// previous list until UpdateRanking runs again.
	/// </summary>
	private void OnPushModeChange()
	{
		// ランキングの切り替え
		if (m_Kind == KIND.WIN)
		{
			m_Kind = KIND.CONTI;

			ApplyUpdate();
		}else if (m_Kind == KIND.CONTI)
		{
			m_Kind = KIND.WIN;
			
			ApplyUpdate();
		}

	}

	// top100ランキングが押された
	private void OnPushTopRankerRanking()
	{
		ResetRankingDisp();
		m_TopLankerButton.SetActiveButton(true);
		
		ChangeRankingMode(m_Top100RankingList);
	}
}
