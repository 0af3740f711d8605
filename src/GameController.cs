using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// This game's settings and the requests the shared screens send by message: SNS texts, ranking
/// data and the moves the pause, game-over and result menus ask for.
/// </summary>
public class GameController : GameControllerBase
{
	private const int APP_ID = 1;
	private const int RANKING_READ_NUM = 100;

	// Honour titles by total versus wins, lowest first.
	private static readonly int[] CLASS_WINS = { 0, 5, 10, 20, 35, 50, 75, 100, 150, 200, 300 };
	private static readonly string[] CLASS_NAMES =
	{
		"Rookie", "Beginner", "Apprentice", "Challenger", "Fighter", "Expert",
		"Veteran", "Champion", "Master", "Grand Master", "Legend",
	};

	public static MacaroonController.COSTUME PlayerCostume;
	public static MacaroonController.COSTUME RivalCostume;
	public static bool PlayerBurstFlag;
	public static bool RivalBurstFlag;
	public static bool RivalDisconnect;
	public static AppStateRanking.KIND RankingKind;

	private static GameController m_Instance;

	[SerializeField] private bool m_LandscapeMode = false;
	[SerializeField] private bool m_AddisUp = false;

	// Indexed by the ranking id, which is AppStateRanking.KIND.
	private RankingModeInfo[] m_RankingMode =
	{
		new RankingModeInfo(APP_ID, RankingController.RANKING_TYPE.INCREMENT, RankingController.SCORE_CONDITION.HIGHSCORE, RankingController.ORDER_TYPE.DESC, RANKING_READ_NUM),
		new RankingModeInfo(APP_ID, RankingController.RANKING_TYPE.HIGH_SCORE, RankingController.SCORE_CONDITION.HIGHSCORE, RankingController.ORDER_TYPE.DESC, RANKING_READ_NUM),
	};

	public static GameController Instance
	{
		get
		{
			if (m_Instance == null)
			{
				m_Instance = Object.FindObjectOfType(typeof(GameController)) as GameController;
			}
			return m_Instance;
		}
	}

	public bool LandscapeMode { get { return m_LandscapeMode; } }
	public bool AddisUp { get { return m_AddisUp; } }
	public string MenuBGM_Key { get { return "OPENING"; } }
	public int HowToPanelNum { get { return 5; } }
	public RankingModeInfo[] RankingMode { get { return m_RankingMode; } }

	public string GetClassList(int wins)
	{
		int index = 0;
		while (index + 1 < CLASS_WINS.Length && wins >= CLASS_WINS[index + 1])
		{
			index++;
		}
		return CLASS_NAMES[index];
	}

	private string GameTitle { get { return App.UI.GetGameMessage(Message.Game_msg.GAME_TITLE); } }
	private string StoreURL { get { return App.UI.GetGameMessage(Message.Game_msg.ANDROID_URL); } }

	private string RecordText()
	{
		return string.Format("{0} wins, best streak {1}, rate {2} ({3})", CustomSaveData.save_field.totalWinCount, CustomSaveData.save_field.maxConsecutiveCount, App.GetRateString(), GetClassList(CustomSaveData.save_field.totalWinCount));
	}

	private string ShareMessage()
	{
		return string.Format("I'm playing {0}: {1}! {2}", GameTitle, RecordText(), StoreURL);
	}

	#region SNS
	private void OnRequestCreateFacebookInfo()
	{
		Facebook.LinkName = GameTitle;
		Facebook.LinkURL = StoreURL;
		Facebook.Description = "My record in " + GameTitle + ": " + RecordText() + ".";
	}

	private void OnRequestCreateTwitterMessage()
	{
		m_TwitterMessage = ShareMessage();
	}

	private void OnRequestCreateLineMessage()
	{
		m_LineMessage = ShareMessage();
	}

	private void OnRequestCreateGooglePlusMessage()
	{
		m_GooglePlusMessage = ShareMessage();
	}

	/// <summary>
	/// The result screen's post adds the current streak and any "key: value" pairs the caller passes.
	/// </summary>
	private void OnRequestCreateResultGooglePlusMessage(Dictionary<string, string> result)
	{
		string message = string.Format("Versus result in {0}: streak {1}, {2}.", GameTitle, CustomSaveData.save_field.nowConsecutiveCount, RecordText());
		foreach (KeyValuePair<string, string> pair in result)
		{
			message += " " + pair.Key + ": " + pair.Value + ".";
		}
		m_GooglePlusMessage = message + " " + StoreURL;
	}
	#endregion

	/// <summary>
	/// The ranking sends read the saved record, so the record and the name are stored first.
	/// </summary>
	private void OnRequestCreateRankingSendData()
	{
		CustomSaveData.Save();
	}

	private void OnRequestClosePauseMenu()
	{
		AppStateGame.Instance.ResumeGame();
	}

	#region Menu fades
	private void OnRequestTitleFadeStart()
	{
		App.Sound.StopBGM(string.Empty, 1f);
	}

	private void OnCompleteTitleFadeOut()
	{
		LeavePause();
	}

	/// <summary>
	/// This game has no stage select; the mode select takes its place.
	/// </summary>
	private void OnRequestStageSelectFadeStart()
	{
		App.Sound.StopBGM(string.Empty, 1f);
	}

	private void OnCompleteStageSelectFadeOut()
	{
		LeavePause();
		App.State.Change(ApplicationManager.STATE.MODESELECT);
	}

	private void OnRequestRetryFadeStart()
	{
		App.Sound.StopBGM(string.Empty, 1f);
	}

	/// <summary>
	/// Entering GAME again ends the running game and starts a new one.
	/// </summary>
	private void OnCompleteRetryFadeOut()
	{
		LeavePause();
		App.State.Change(ApplicationManager.STATE.GAME);
	}

	/// <summary>
	/// The next stage of this game is the next play from the result screen.
	/// </summary>
	private void OnRequestNextStageFadeStart()
	{
		App.Sound.StopBGM(MenuBGM_Key, 1f);
	}

	private void OnCompleteNextStageFadeOut()
	{
		ApplicationManager manager = ApplicationManager.GetInstance();
		if (!IsMultiPlaying)
		{
			manager.StartSinglePlay();
		}
		else if (WebSocketManager.I.UsingGeoHash)
		{
			manager.StartMultiPlayNearBy();
		}
		else
		{
			manager.StartMultiPlay();
		}
	}

	// Receivers only: the new play has already begun when the screen fades back in.
	private void OnCompleteRetryFadeIn()
	{
	}

	private void OnCompleteNextStageFadeIn()
	{
	}
	#endregion

	/// <summary>
	/// A menu opened from the pause menu leaves the pause first; leaving GAME then ends the game.
	/// </summary>
	private void LeavePause()
	{
		UIPauseMenu pause_menu = App.UI.PauseMenu;
		if (pause_menu != null && pause_menu.gameObject.activeSelf && AppStateGame.Instance != null)
		{
			AppStateGame.Instance.ResumeGame();
		}
	}
}
