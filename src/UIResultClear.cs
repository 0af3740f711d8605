/*
 * Shows the end-of-match result screen. SetScoreAndRank stores the result, streaks, costumes and
 * texts, and sends rankings. Open then builds both avatars, sets speech bubbles, animations and
 * layout, and after the choco fade checks costume unlocks and plays the win, lose or draw effect.
 * Open reads the fields that SetScoreAndRank fills, so that call must come first. The button
 * handlers start a new regular, nearby or single match, go to mode select or title, or open the
 * SNS menu, each through OnButtonPush and a fade; Close destroys what Open created and clears the
 * match flags.
 */
using System;
using System.Linq;

using UnityEngine;

public class UIResultClear : UIController
{
    [SerializeField] private GameObject		m_snsButton;
    [SerializeField] private GameObject		m_retryButton;
    [SerializeField] private GameObject		m_titleButton;
    [SerializeField] private GameObject		m_TitleObject;
    [SerializeField] private UILabel[]		m_NameObject;
    [SerializeField] private GameObject[]	m_ConsecutiveObject;
    [SerializeField] private UILabel[]		m_ConsecutiveCountObject;
    [SerializeField] private UILabel[]		m_ScoreText;
    [SerializeField] private UILabel[]		m_RateText;
    [SerializeField] private UILabel[]		m_WinText;
    [SerializeField] private UILabel[]		m_BurstText;

    [SerializeField] private GameObject		m_PlayerUp;
    [SerializeField] private GameObject		m_PlayerDown;
    [SerializeField] private GameObject		m_RivalUp;
    [SerializeField] private GameObject		m_RivalDown;

    [SerializeField] private GameObject		m_PlayerAvator;
    [SerializeField] private GameObject		m_RivalAvator;

	/////////////////////////////////////////
	[SerializeField] private GameObject		MacaroonPrefab;
	/// <summary>
	/// Streak counts stored by SetScoreAndRank; Open shows a side's streak badge only when its
	/// count is above 1, so a count of 1 shows nothing.
	/// </summary>
	private	int								m_PlayerResultConsecutive;
	private	int								m_RivalResultConsecutive;
	[SerializeField] private MacaroonController	m_PlayerMacaroon;
	[SerializeField] private MacaroonController	m_RivalMacaroon;

	[SerializeField] private GameObject		m_PlayerPanel;
	[SerializeField] private GameObject		m_RivalPanel;

	[SerializeField]	private UILabel			m_RetryText;

	[SerializeField]	private GameObject		EffectWinPrefab;
	[SerializeField]	private GameObject		EffectLosePrefab;
	[SerializeField]	private GameObject		EffectDrawPrefab;

	//////////////////////////////////////////////
	// 獲得コスチューム
	public UnlockList m_UnlockList;


	//////////////////////////////////////////////
	private AppStateResult.KIND	m_Result;
	/// <summary>
	/// Effect created inside the fade callback of Open; Close destroys it and clears the field so
	/// the next Open starts without one.
	/// </summary>
	private	GameObject	m_EffectObj;

	/////////////////////////////////////////////
	MacaroonController.COSTUME	m_PlayerCostume;
	/// <summary>
	/// Both costumes are set in SetScoreAndRank: the player's from save data, and the rival's from
	/// the matched rival's avatar index only in multiplayer, so in single play the rival keeps its
	/// earlier value.
	/// </summary>
	MacaroonController.COSTUME	m_RivalCostume;


	////////////////////////////////////////
	// 画面表示
	public override void Open ()
	{
		// Websocket終了処理
		WebSocketManager.I.Finalize();

		base.Open ();

		// Each Open instantiates two new avatars from the same prefab and Close destroys them, so
		// Open and Close must stay paired or extra avatars remain in the scene.
		GameObject	macaroonObj = null;
		////////////////////
		// 自機作成
		macaroonObj = Instantiate(MacaroonPrefab) as GameObject;
		if ( macaroonObj != null )
		{
			m_PlayerMacaroon = macaroonObj.GetComponent<MacaroonController>();
		}
		////////////////////
		// 相手作成
		macaroonObj = Instantiate(MacaroonPrefab) as GameObject;
		if ( macaroonObj != null )
		{
			m_RivalMacaroon = macaroonObj.GetComponent<MacaroonController>();
		}

		///////////////////////////////////////
		// 親のセット
		if ( m_PlayerMacaroon != null )
		{
			// Parenting first makes the offset (0, -100, -10) and the 0.8 scale relative to the
			// avatar anchor rather than the world.
			m_PlayerMacaroon.transform.parent = m_PlayerAvator.transform;
			m_PlayerMacaroon.transform.localPosition = new Vector3(0.0f, -100.0f, -10.0f);
			m_PlayerMacaroon.transform.localScale = new Vector3(0.8f, 0.8f, 1.0f);

			m_PlayerMacaroon.SetCostume(m_PlayerCostume);
		}
		if ( m_RivalMacaroon != null )
		{
			m_RivalMacaroon.transform.parent = m_RivalAvator.transform;
			m_RivalMacaroon.transform.localPosition = new Vector3(0.0f, -100.0f, -10.0f);
			m_RivalMacaroon.transform.localScale = new Vector3(0.8f, 0.8f, 1.0f);

			m_RivalMacaroon.SetCostume(m_RivalCostume);
		}

		// Init runs before the fade callback and SetLayout, so the SNS button it finds is the one
		// SetLayout moves.
		Init();

		// The costume check and the win/lose/draw effect wait until the choco fade has
		// finished, so the unlock dialog and effect appear after the screen is visible.
		App.UI.FadeChocoIn(() => {


			// コスチューム判定
			unlockCostume();

			// Effect
			if( App.GameControl.IsMultiPlaying == true )
			{
				// Only multiplayer gets an effect and a sound; m_Result holds one kind, so at most
				// one of the three branches runs.
				if ( m_Result == AppStateResult.KIND.WIN )
				{
					m_EffectObj = NGUITools.AddChild(gameObject, EffectWinPrefab);
					App.Sound.PlaySE("WIN");
					// レビュー機能は2回目対戦で出てくるように。
					if (CustomSaveData.save_field.totalBattleCount >= 2) {
						// On a win the review prompt appears once totalBattleCount is 2 or more,
						// so a win in the first battle never shows it.
						App.GoReview();
					}
				}
				if ( m_Result == AppStateResult.KIND.LOSE )
				{
					m_EffectObj = NGUITools.AddChild(gameObject, EffectLosePrefab);
					App.Sound.PlaySE("LOSE");
				}
				if ( m_Result == AppStateResult.KIND.DRAW )
				{
					m_EffectObj = NGUITools.AddChild(gameObject, EffectDrawPrefab);
					App.Sound.PlaySE("DRAW");
				}

				if ( m_EffectObj != null )
				{
					// Applied to whichever effect was created; in single play no effect exists and
					// this is skipped.
					m_EffectObj.transform.localPosition = new Vector3(0.0f, 270.0f, -20.0f);
				}
			}

		}, 1.0f);


		// Both badges start hidden so single play never shows them; in multiplayer a streak of 2
		// or more turns a badge on.
		NGUITools.SetActive(m_ConsecutiveObject[0], false);
		NGUITools.SetActive(m_ConsecutiveObject[1], false);

		if( App.GameControl.IsMultiPlaying == true )
		{
			if ( m_PlayerResultConsecutive > 1 )
			{
				NGUITools.SetActive(m_ConsecutiveObject[0], true);
			}
			else
			{
				NGUITools.SetActive(m_ConsecutiveObject[0], false);
			}

			if ( m_RivalResultConsecutive > 1 )
			{
				NGUITools.SetActive(m_ConsecutiveObject[1], true);
			}
			else
			{
				NGUITools.SetActive(m_ConsecutiveObject[1], false);
			}

			// The retry label reads as a new match in multiplayer and as a new test in single
			// play.
			m_RetryText.text = App.UI.GetCommonMessage(Message.Common_msg.NEW_MATCH);
		}
		else
		{
			m_RetryText.text = App.UI.GetCommonMessage(Message.Common_msg.NEW_TEST);
		}

		// 吹き出し
		NGUITools.SetActive(m_PlayerUp, false);
		NGUITools.SetActive(m_PlayerDown, false);
		NGUITools.SetActive(m_RivalUp, false);
		NGUITools.SetActive(m_RivalDown, false);

		if ( m_Result == AppStateResult.KIND.WIN )
		{
			if( App.GameControl.IsMultiPlaying == true )
			{
				NGUITools.SetActive(m_PlayerUp, true);
				NGUITools.SetActive(m_PlayerDown, false);
				NGUITools.SetActive(m_RivalUp, false);
				NGUITools.SetActive(m_RivalDown, true);
			}

			// The avatar animations run in both modes; only the speech bubbles are limited to
			// multiplayer.
			m_PlayerMacaroon.PlayAnim(MacaroonController.ACTION.SMILE,  100000);
			m_RivalMacaroon.PlayAnim(MacaroonController.ACTION.CRY,  	100000);
		}
		else if ( m_Result == AppStateResult.KIND.LOSE )
		{
			if( App.GameControl.IsMultiPlaying == true )
			{
				NGUITools.SetActive(m_PlayerUp, false);
				NGUITools.SetActive(m_PlayerDown, true);
				NGUITools.SetActive(m_RivalUp, true);
				NGUITools.SetActive(m_RivalDown, false);
			}

			m_PlayerMacaroon.PlayAnim(MacaroonController.ACTION.CRY,  	100000);
			m_RivalMacaroon.PlayAnim(MacaroonController.ACTION.SMILE,  100000);
		}
		else if ( m_Result == AppStateResult.KIND.DRAW )
		{
			// On a draw all four bubbles stay hidden from the reset above and both avatars play
			// WAIT.
			m_PlayerMacaroon.PlayAnim(MacaroonController.ACTION.WAIT,  100000);
			m_RivalMacaroon.PlayAnim(MacaroonController.ACTION.WAIT,  100000);
		}

		// After a successful ranking send, the local win count that goes to board 0 is reset to
		// zero and saved; Close repeats the same check.
		if( App.Ranking.IsSendSuccess == true )
		{
			CustomSaveData.save_field.localWinCount = 0;
			CustomSaveData.Save();
		}

		// レイアウト
		SetLayout(App.GameControl.IsMultiPlaying);

		// タイトルボタンは表示しない
		if(App.GameControl.IsMultiPlaying == true)
		{
			// The title object is hidden in multiplayer and shown in single play, each only when
			// it is assigned.
			if( m_TitleObject != null )
			{
				NGUITools.SetActive(m_TitleObject, false);
			}
		}
		else
		{
			if( m_TitleObject != null )
			{
				NGUITools.SetActive(m_TitleObject, true);
			}
		}
	}

	/// <summary>
	/// Finds the highest costume index the total win count reaches, then records it and announces
	/// it when it is new.
	/// </summary>
	public void unlockCostume() {
		// 現在の最大値
		int	index = m_UnlockList.Param.Count(c => c.UnlockCount <= CustomSaveData.save_field.totalWinCount) - 1;

		// The index is the number of entries whose UnlockCount is at most totalWinCount, minus 1.
		// It points at the right entry only if Param is sorted by rising UnlockCount. For example,
		// with counts 0, 3 and 10 and 5 wins, two entries qualify and index is 1. With no entries
		// qualifying, index is -1 and nothing happens.
		if ((int)CustomSaveData.save_field.maxCostumeIndex  < index) {
			// 獲得
			if (index > 1) {
				// Indices 0 and 1 are saved silently; the unlock dialog and page view come only
				// from index 2 upward.
				string mes = App.UI.GetGameMessage(Message.Game_msg.UNLOCK_AVATAR);
				string name = App.UI.GetGameMessage(m_UnlockList.Param[index].Name);
				App.UI.Dialog.ShowOK(string.Format(mes, name), () => {});
				Native.TrackPageView("/unlock/"+index);
			}

			// Saving the new maximum means the same unlock is not announced again on later
			// results.
			CustomSaveData.save_field.maxCostumeIndex = (MacaroonController.COSTUME)index;
			CustomSaveData.Save();
		}
	}

	public override void Close()
	{
		// These match flags are static on GameController, so clearing them here keeps them from
		// carrying into the next match.
		GameController.PlayerBurstFlag = false;
		GameController.RivalBurstFlag = false;
		GameController.RivalDisconnect = false;

		if ( m_PlayerMacaroon != null )
		{
			Destroy(m_PlayerMacaroon.gameObject);
			m_PlayerMacaroon = null;
		}

		if ( m_RivalMacaroon != null )
		{
			Destroy(m_RivalMacaroon.gameObject);
			m_RivalMacaroon = null;
		}

		if ( m_EffectObj != null )
		{
			NGUITools.Destroy(m_EffectObj);
			m_EffectObj = null;
		}

		// Avatars and effect are destroyed before base.Close runs.
		base.Close();

		if( App.Ranking.IsSendSuccess == true )
		{
			CustomSaveData.save_field.localWinCount = 0;
			CustomSaveData.Save();
		}
	}

	//初期化
	private void Init()
	{
		// A child named Button SNS, if present, replaces the serialized m_snsButton.
		Transform tf = null;
		tf = transform.FindChild("Button SNS");
		if ( tf != null )
		{
			m_snsButton = tf.gameObject;
		}

		Transform trans;
		trans = transform.FindChild("Panel Rank/Button Line");
		if (trans != null) {
			// The Line share button is active only when the Line package is installed on the
			// device.
			NGUITools.SetActive(trans.gameObject, Native.checkInstallPackage ("jp.naver.line.android"));
		}
	}

	private	void	OnPushSNS()
	{
		// Registers this object's OnPushCloseSNS as the method the SNS menu calls once its close
		// animation ends.
		App.UI.SNSMenu.Open();
		App.UI.SNSMenu.SetCloseButtonCallbackTarget(gameObject, "OnPushCloseSNS");
	}

	public void OnPushCloseSNS()
	{
		App.UI.SNSMenu.Close();
	}

	////////////////////////////////
	// 次のステージへ
	private	void	OnPushNext()
	{
		// Tells GameControl that the fade is starting, that the fade-out is done and that the
		// fade-in is done, in that order.
		OnButtonPush(() =>
		{
			App.GameControl.SendMessage("OnRequestNextStageFadeStart");
			App.UI.FadeOut(() =>
			{
				App.GameControl.SendMessage("OnCompleteNextStageFadeOut");
				App.UI.FadeIn(() =>
				{
					App.GameControl.SendMessage("OnCompleteNextStageFadeIn");
				}, 1);
				// ButtonLock is released right after the fade-out, while the fade-in is still
				// running.
				ButtonLock = false;
			}, 1);
		});
	}

	/// <summary>
	/// Stores the values Open needs and fills the score panels; rankings are sent only in
	/// multiplayer and only when a user name is registered.
	/// </summary>
	public void SetScoreAndRank(AppStateResult.KIND result, int playerResultConsecutive, int rivalResultConsecutive, int playerScore,     int rivalScore, 
	   						    String playerName,                                   String rivalName,
	   							int playerRate,                                      int rivalRate,
	   							int playerWin,                                       int rivalWin,
	   							int playerBurst,                                     int rivalBurst, bool isHighScore = false)
	{
		m_Result = result;

		m_PlayerResultConsecutive = playerResultConsecutive;
		m_RivalResultConsecutive  = rivalResultConsecutive;

		m_PlayerCostume = CustomSaveData.save_field.macaroonCostume;
		if( App.GameControl.IsMultiPlaying == true )
		{
			// The rival's costume comes from the avatar index reported by the matching controller.
			m_RivalCostume = (MacaroonController.COSTUME)Singleton<MatchingController>.GetInstance().Rival.avatarIndex;

			string registeredName = SaveData.SystemSaveData.UserName;
			// Without a registered name nothing is sent here; OnReMatch can open the registration
			// dialog and send afterwards.
			if (!string.IsNullOrEmpty(registeredName)) {
				// ランキングに送信
				App.GameControl.SendMessage("OnRequestCreateRankingSendData");
				// ランキング送信
				App.Ranking.sendData(0, CustomSaveData.save_field.localWinCount); // 連勝ランキング送信
				// Board 0 gets the local win count and board 1 gets the consecutive count, the
				// latter only when it is above 0.
				if (App.GetConsecutiveCount() > 0) {
					App.Ranking.sendData(1, App.GetConsecutiveCount()); // 最高連勝数ランキング送信
				}
			}
		}
		else
		{
		}

		m_ConsecutiveCountObject[0].text = playerResultConsecutive.ToString();
		m_ConsecutiveCountObject[1].text = rivalResultConsecutive.ToString();

		// A side flagged as burst shows the burst message instead of its score.
		if( GameController.PlayerBurstFlag == true )
		{
			m_ScoreText[0].text = App.UI.GetCommonMessage(Message.Common_msg.RESULT_BURST);
		}
		else
		{
			m_ScoreText[0].text = playerScore.ToString();
		}

		if( GameController.RivalBurstFlag == true )
		{
			m_ScoreText[1].text = App.UI.GetCommonMessage(Message.Common_msg.RESULT_BURST);
		}
		else
		{
			m_ScoreText[1].text = rivalScore.ToString();
		}

		// Rates go through App.GetRateString, while wins and bursts are shown as plain integers.
		m_RateText[0].text = App.GetRateString(playerRate);
		m_RateText[1].text = App.GetRateString(rivalRate);
		m_WinText [0].text = playerWin.ToString();
		m_WinText [1].text = rivalWin.ToString();
		m_BurstText[0].text = playerBurst.ToString();
		m_BurstText[1].text = rivalBurst.ToString();
		// An empty or null player name falls back to the common ME message; the rival name is
		// shown as given.
		if(  playerName == null || String.IsNullOrEmpty(playerName) == true )
		{
			playerName = App.UI.GetCommonMessage(Message.Common_msg.ME);
		}
		m_NameObject[0].text = playerName;
		m_NameObject[1].text = rivalName;
	}

	/// <summary>
	/// Multiplayer shows both panels with the player below the rival and buttons at y -340; single
	/// play hides the rival panel, centres the player panel and raises the buttons to y -300.
	/// </summary>
	private	void	SetLayout(bool multi)
	{
		if(multi == true)
		{
			NGUITools.SetActive(m_PlayerPanel, true);
			NGUITools.SetActive(m_RivalPanel, true);

			m_PlayerPanel.transform.localPosition = new Vector3(0.0f,        -160.0f, 0.0f);
			m_RivalPanel.transform.localPosition  = new Vector3(0.0f,          90.0f, 0.0f);

			if(m_snsButton != null)
			{
				m_snsButton.transform.localPosition   = new Vector3(0.0f,        -348.0f, 0.0f);
			}

			m_retryButton.transform.localPosition = new Vector3(109.3f,      -340.0f, -1.16f);
			m_titleButton.transform.localPosition = new Vector3(-109.3f,     -340.0f, -1.16f);
		}
		else
		{
			NGUITools.SetActive(m_PlayerPanel, true);
			NGUITools.SetActive(m_RivalPanel, false);


			m_PlayerPanel.transform.localPosition = new Vector3(0.0f,          0.0f, 0.0f);
			m_RivalPanel.transform.localPosition  = new Vector3(0.0f,          0.0f, 0.0f);

			if(m_snsButton != null)
			{
				m_snsButton.transform.localPosition   = new Vector3(0.0f,       -264.0f, 0.0f);
			}

			m_retryButton.transform.localPosition = new Vector3(109.3f,      -300.0f, -1.16f);
			m_titleButton.transform.localPosition = new Vector3(-109.3f,     -300.0f, -1.16f);
		}
	}

	///////////////////////////////////////
	// アンドロイドはユーザー名登録ダイアログで最初の「戻る」を押下した際にタイトル画面に戻るように実装されている
	private	void	OnPushRegisterUserNameOK(String func_name, Action action)
	{
		// ランキングに送信
		App.GameControl.SendMessage("OnRequestCreateRankingSendData");
		// ランキング送信
		App.Ranking.sendData(0, CustomSaveData.save_field.localWinCount); // 連勝ランキング送信
		if (App.GetConsecutiveCount() > 0) {
			App.Ranking.sendData(1, App.GetConsecutiveCount()); // 最高連勝数ランキング送信
		}
		// The action runs only after both ranking sends are issued; OnReMatch passes
		// OnPushReturnTitle.
		action();
	}

	////////////////////////////////
	// ゲームスタート
	private	void	OnPushGameStart()
	{
		OnButtonPush(() =>
		{
			App.UI.FadeOut(() =>
			{
				App.State.Change(ApplicationManager.STATE.MODESELECT);
			}, 1);
		});
	}

	////////////////////////////////
	// リマッチ
	private	void	OnReMatch()
	{
		// In multiplayer the registration dialog can take over; then the dialog's OK sends
		// rankings and returns to title, and Cancel returns to title without sending.
		if( App.GameControl.IsMultiPlaying == true )
		{
			// 開かれているかのチェック
			if( ShouldOpenRegisterRanking() == true )
			{
				App.UI.RegisterRanking.SetActionPushOKButton(() =>
				{
					OnPushRegisterUserNameOK("OnRequestCreateRankingSendData", OnPushReturnTitle);
				});
				App.UI.RegisterRanking.SetActionPushCancelButton(OnPushReturnTitle);
				return;
			}

			// Web Socket 対応
			if (WebSocketManager.I.UsingGeoHash) {
				// A match on the nearby socket mode restarts as nearby play; otherwise it restarts
				// as regular multiplayer.
				OnPushMultiNearby();
			} else {
				OnPushMulti();
			}


		}
		else
		{
			OnPushSingle();
		}
	}

	////////////////////////////////
	// ゲームスタート
	private	void	OnPushSingle()
	{
		// Stops the menu BGM only when a key is set, then starts single play after the choco
		// fade-out.
		OnButtonPush(() =>
		{
			string bgm_key = App.GameControl.MenuBGM_Key;
			if (string.IsNullOrEmpty(bgm_key) == false)
			{
				App.Sound.StopBGM(bgm_key);
			}

			App.UI.FadeChocoOut(() =>
			{
				Singleton<ApplicationManager>.GetInstance().StartSinglePlay();
			}, 1);
		});
	}

	////////////////////////////////
	// マルチ開始
	private	void	OnPushMulti()
	{
		// With no network only a message box is shown and nothing else happens.
		if(Native.IsConnectedNetwork() == false)
		{
			Native.ShowMessage(App.UI.GetCommonMessage(Message.Common_msg.RANKING_NETWORK_ERROR_TITLE), App.UI.GetCommonMessage(Message.Common_msg.RANKING_NETWORK_ERROR_MESSAGE), App.UI.GetCommonMessage(Message.Common_msg.RANKING_USER_NAME_ERROR_BUTTONCAPTION));
			return;
		}

		string registeredName = SaveData.SystemSaveData.UserName;
		if (string.IsNullOrEmpty(registeredName))
		{
			// 未入力なので入力してもらうために開く
			App.UI.RegisterRanking.SetActionPushOKButton(() =>
			{
				// The OK action fades out, releases ButtonLock and starts multiplayer; Cancel is
				// given no action.
				App.UI.FadeOut(() =>
				{
					ButtonLock = false;  // マルチのダイアログ閉じたので外す
					Singleton<ApplicationManager>.GetInstance().StartMultiPlay();
				}, 1);
			});
			App.UI.RegisterRanking.SetActionPushCancelButton(null);
			App.UI.RegisterRanking.Open();
			return;
		}

		// 入力されているので通信する
		OnButtonPush(() =>
		{
			App.UI.FadeOut(() =>
			{
				Singleton<ApplicationManager>.GetInstance().StartMultiPlay();
			}, 1);
		});
	}

	////////////////////////////////
	// マルチ開始(すれ違い)
	private	void	OnPushMultiNearby()
	{
		// Same flow as OnPushMulti, but every start path calls StartMultiPlayNearBy.
		if(Native.IsConnectedNetwork() == false)
		{
			Native.ShowMessage(App.UI.GetCommonMessage(Message.Common_msg.RANKING_NETWORK_ERROR_TITLE), App.UI.GetCommonMessage(Message.Common_msg.RANKING_NETWORK_ERROR_MESSAGE), App.UI.GetCommonMessage(Message.Common_msg.RANKING_USER_NAME_ERROR_BUTTONCAPTION));
			return;
		}

		string registeredName = SaveData.SystemSaveData.UserName;
		if (string.IsNullOrEmpty(registeredName))
		{
			// 未入力なので入力してもらうために開く
			App.UI.RegisterRanking.SetActionPushOKButton(() =>
			{
				App.UI.FadeOut(() =>
				{
					ButtonLock = false;  // マルチのダイアログ閉じたので外す
					Singleton<ApplicationManager>.GetInstance().StartMultiPlayNearBy();
				}, 1);
			});
			App.UI.RegisterRanking.SetActionPushCancelButton(null);
			App.UI.RegisterRanking.Open();
			return;
		}

		// 入力されているので通信する
		OnButtonPush(() =>
		{
			App.UI.FadeOut(() =>
			{
				Singleton<ApplicationManager>.GetInstance().StartMultiPlayNearBy();
			}, 1);
		});
	}

	// ユーザー名が登録されていない場合にダイアログ開く
	private	Boolean	ShouldOpenRegisterRanking()
	{
		// 既に開いていたら終了
		if( SaveData.SystemSaveData.RegisterFlag == true )
		{
			// RegisterFlag is set on the first call even when a name exists, so while it stays
			// true the dialog is never opened here again.
			return false;
		}
		SaveData.SystemSaveData.RegisterFlag = true;

		// ユーザー名が入力されていたら終了
		if(String.IsNullOrEmpty(SaveData.SystemSaveData.UserName) == false)
		{
			return false;
		}

		App.UI.RegisterRanking.Open();

		// UIブロックを外しておく
		ButtonLock = false;

		// True only when the flag was clear and the user name is empty, with the dialog now open.
		return true;
	}

	////////////////////////////////
	// タイトルへ
	public	void	OnPushReturnTitle()
	{
		// Inside the fade-out the state changes to MENU, the screen fades in, this screen closes
		// and the lock is released.
		OnButtonPush(() =>
		{
			App.UI.FadeOut(() =>
			{
				App.State.Change(ApplicationManager.STATE.MENU);
				App.UI.FadeIn();
				Close();
				ButtonLock = false;
			}, 1);
		});

		// The matching reset runs at push time, before the fade begins.
		Singleton<MatchingController>.GetInstance().Reset();
	}
}
