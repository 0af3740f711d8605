/*
 * Sends scores to a web API and reads rankings back from it with WWW form posts, each run as a
 * coroutine started by the public wrapper methods at the bottom. Those wrappers fill in the user
 * key held in m_EncryptedUniqueId, the platform string and the per-mode settings from
 * App.GameControl.RankingMode. sendScore posts one score, leaves the outcome in IsSendSuccess and
 * takes a name from the server when none is stored. GetRankingData fetches the all-time ranking
 * and builds the top-100 list and a window around the player's own rank. It then fetches the
 * weekly ranking, hands all lists to App.UI.Ranking.UpdateRanking and saves any better track
 * record into SaveData.
 */
using UnityEngine;
using System.Collections;

public class RankingController : MonoBehaviour
{
	static public readonly int ERROR_SCORE = -1;

	public enum SCORE_CONDITION
	{
		HIGHSCORE = 0, // 大きい値が高得点
		BESTTIME,      // 小さい値（速い時間）が高得点

		MAX_NUM,
	};

	public enum RANKING_TYPE
	{
		INCREMENT = 0,
		HIGH_SCORE,

		MAX_NUM,
	};

	public enum RANKING_TERM
	{
		TOTAL = 0,
		DAYLY,
		WEEKLY,

		MAX_NUM,
	};

	public enum ORDER_TYPE
	{
		ASC = 0,
		DESC,

		MAX_NUM,
	};

	/// <summary>
	/// Reset to false at the start of each sendScore and set true only when the response status is
	/// true, so it reads false while a send is in flight, when offline and on any failure.
	/// </summary>
	private bool m_IsSendSuccess;
	public bool IsSendSuccess { get { return m_IsSendSuccess; } }

	private void Start()
	{
		Native.getUserKey();
	}

	private bool loadingFlag;
	/// <summary>
	/// User key for every wrapper below; it stays null until getUniqueId stores one, and
	/// GetRankingData then posts an empty string in its place.
	/// </summary>
	private string m_EncryptedUniqueId = null;
	public void getUniqueId(string uniqueId)
	{
		m_EncryptedUniqueId = uniqueId;
	}


	/// <summary>
	/// Posts one score as form fields and waits for the response; when the network check fails it
	/// ends at once with IsSendSuccess false and no dialog.
	/// </summary>
	public IEnumerator sendScore(string url, string userKey, string os, int appId, int rankingId, int rankingType, int score, int condition, string userName, string data)
	{
		m_IsSendSuccess = false;

		if( Native.IsConnectedNetwork() == false )
		{
			yield break;
		}

		WWWForm form = new WWWForm();
		form.AddField("user_key", userKey);
		form.AddField("os", os);
		form.AddField("app_id", appId);
		form.AddField("ranking_id", rankingId);
		form.AddField("ranking_type", rankingType);
		form.AddField("score_condition", condition);
		form.AddField("score", score);
		form.AddField("user_name", userName);
		form.AddField("data", data);

		WWW www = new WWW(url, form);
		yield return www;

		m_SendResponse = new JSONObject(www.text);

		if (string.IsNullOrEmpty(www.error) && m_SendResponse != null)
		{
			if (m_SendResponse.GetField("status").b)
			{
				// Only an empty stored name is replaced by the server's one, and it is saved at
				// once so that later sendData calls send it.
				if (SaveData.SystemSaveData.UserName == string.Empty)
				{
					SaveData.SystemSaveData.UserName = m_SendResponse.GetField("userName").str;
					SaveData.Save();
				}

				m_IsSendSuccess = true;
			}
			else if (!m_SendResponse.GetField("status").b && m_SendResponse.GetField("message").str == "User name error")
			{
				// Reached only for a false status whose message is exactly "User name error"; a
				// false status with any other message ends with IsSendSuccess false and no dialog.
				m_IsSendSuccess = false;
				Native.ShowMessage(
					App.UI.GetCommonMessage(Message.Common_msg.RANKING_NETWORK_ERROR_TITLE),
					App.UI.GetCommonMessage(Message.Common_msg.RANKING_NETWORK_ERROR_MESSAGE),
					App.UI.GetCommonMessage(Message.Common_msg.RANKING_USER_NAME_ERROR_BUTTONCAPTION)
				);
			}
		}
		else
		{
			m_IsSendSuccess = false;
			Native.ShowMessage(
				App.UI.GetCommonMessage(Message.Common_msg.RANKING_NETWORK_ERROR_TITLE),
				App.UI.GetCommonMessage(Message.Common_msg.RANKING_NETWORK_ERROR_MESSAGE),
				App.UI.GetCommonMessage(Message.Common_msg.RANKING_USER_NAME_ERROR_BUTTONCAPTION)
			);
		}
	}

	JSONObject m_JSONRankingData;
	JSONObject m_SendResponse;
	/// <summary>
	/// Fetches the all-time ranking and then, only if that succeeded, the weekly one, and passes
	/// both with the player's window to the ranking UI. Both requests send the same fields except
	/// ranking_term.
	/// </summary>
	public IEnumerator GetRankingData(
		string url, 
		string userKey, 
		string os, 
		int appId, 
		int rankingId, 
		int rankingType,
		string order, 
		int limit
	)
	{
		WWWForm form = new WWWForm();
		// A null key becomes empty so the field is still sent.
		if (userKey == null) { userKey = string.Empty; }
		form.AddField("user_key", userKey);
		form.AddField("os", os);
		form.AddField("app_id", appId);
		form.AddField("ranking_id", rankingId);
		form.AddField("ranking_type", rankingType); // 種別

		// 何の期間の順位か 全期間:0、日間:1、週間:2
		form.AddField("ranking_term", (int)RANKING_TERM.TOTAL); // 総合ランキング
		form.AddField("order", order);			// 並び
		form.AddField("limit", limit);				// 何件

		WWW www = new WWW(url, form);

		// wait until the download is done
		yield return www;

		m_JSONRankingData = new JSONObject(www.text);

		if (string.IsNullOrEmpty(www.error) && m_JSONRankingData != null)
		{
			var rankingDataField = m_JSONRankingData.GetField("rankingData");
			// Success needs a true status and an inner rankingData object nested under the outer
			// rankingData field.
			bool ranking_status = m_JSONRankingData.GetField("status").b && rankingDataField.keys.Contains("rankingData");
			if (ranking_status)
			{
				JSONObject in_rankingData = rankingDataField.GetField("rankingData");

				// Records which ranking kind is shown by casting the id straight to
				// AppStateRanking.KIND.
				GameController.RankingKind = (AppStateRanking.KIND)rankingId;

				// データ取得
				System.Func<int, RankingData> GetIndexData = (ranking_index) =>
				{

					// Builds one entry from the key equal to its 1-based position; a missing key
					// gives a default entry with no fields filled in.
					var data = new RankingData();

					JSONObject each_data = in_rankingData.GetField(ranking_index.ToString());


					if (each_data == null)
					{
						return data;
					}

					data.rank = ranking_index;
					data.name = each_data.GetField("userName").str;
					// The score is read as a JSON number and truncated to int before being stored
					// as text, so 1234.0 becomes "1234".
					data.score = ((int)each_data.GetField("score").n).ToString();
					data.track_record = each_data.GetField("data").str;
					return data;
				};

				int total_count = 0;
				// Counts every key in the response, not just the first 100, and is passed to the
				// UI as the total.
				total_count = in_rankingData.keys.Count;
				#region 通常ランキングデータ取得
				System.Collections.Generic.List<RankingData> top_100_list = new System.Collections.Generic.List<RankingData>();
				int index = 1;
				// Reads consecutive keys "1", "2", ... up to 100 and stops at the first gap, so a
				// missing "3" leaves only two entries.
				while (in_rankingData.keys.Contains(index.ToString()) && index <= 100)
				{
					top_100_list.Add(GetIndexData(index));
					index++;
				}

				// 並び替え
				RankingData swapTop100Data = new RankingData();
				// Tie-break pass: it takes the server's order by score as given and reorders only
				// runs of equal score, putting the larger track_record first. With scores 500,
				// 500, 400 and track_record 3, 7, index 0 sees 3 < 7 and swaps, then stops at 400.
				for (int rankIndex = 0; rankIndex < top_100_list.Count; rankIndex++)
				{
					for (int compIndex = rankIndex + 1; compIndex < top_100_list.Count; compIndex++)
					{
						if (int.Parse(top_100_list[rankIndex].score) != int.Parse(top_100_list[compIndex].score))
						{
							break;
						}

						// score and track_record are parsed back from strings here; a "data"
						// field that is not a string leaves track_record null and int.Parse throws.
						if (int.Parse(top_100_list[rankIndex].track_record) < int.Parse(top_100_list[compIndex].track_record))
						{
							// 入れ替え
							swapTop100Data = top_100_list[rankIndex];
							top_100_list[rankIndex] = top_100_list[compIndex];
							top_100_list[compIndex] = swapTop100Data;
						}
					}
				}

				// 順位更新
				for (int rankIndex = 0; rankIndex < top_100_list.Count; rankIndex++)
				{
					var rankingData = top_100_list[rankIndex];
					// Ranks are rewritten from list position, so tied scores get distinct
					// consecutive ranks.
					rankingData.rank = rankIndex + 1;
					top_100_list[rankIndex] = rankingData;
				}

				#endregion 通常ランキングデータ取得

				#region 自分のランキングデータ取得
				RankingData my_ranking_data = new RankingData();
				System.Collections.Generic.List<RankingData> my_ranking_list = new System.Collections.Generic.List<RankingData>();
				int my_rank = 0;
				// Stays 1 when the response has no userRanking, which leaves my_ranking_list empty
				// and my_ranking_data at rank 0.
				int my_rank_start_index = 1;
				if (rankingDataField.keys.Contains("userRanking"))
				{
					// 自分の順位
					my_rank = System.Convert.ToInt32(rankingDataField.GetField("userRanking").n);
					// Window of up to 100 entries, from 50 above the player's rank (clamped to 1)
					// to 49 below it: rank 30 reads keys 1 to 79, rank 200 reads keys 150 to 249.
					my_rank_start_index = Mathf.Max(my_rank - 50, 1);
					int end_index = my_rank + 50;
					my_ranking_data.rank = my_rank;

					// All-time first place saves MASTER, the best TRACK_RECORD value.
					if (my_rank == 1)
					{
						SaveData.SystemSaveData.TrackRecord = SaveData.TRACK_RECORD.MASTER;
						SaveData.Save();
					}

					for (int i = my_rank_start_index; i < end_index; i++)
					{
						// The window ends early at the first key absent from the response.
						if (!in_rankingData.keys.Contains(i.ToString())) { break; }

						//新規のRankingData作成
						my_ranking_list.Add(GetIndexData(i));
						if (i == my_rank)
						{
							my_ranking_data = GetIndexData(i);
						}
					}
				}

				// 並び替え
				RankingData swapMyData = new RankingData();
				// Same equal-score reordering as for the top-100 list, applied to the window.
				for (int rankIndex = 0; rankIndex < my_ranking_list.Count; rankIndex++)
				{
					for (int compIndex = rankIndex + 1; compIndex < my_ranking_list.Count; compIndex++)
					{
						if (int.Parse(my_ranking_list[rankIndex].score) != int.Parse(my_ranking_list[compIndex].score))
						{
							break;
						}

						if (int.Parse(my_ranking_list[rankIndex].track_record) < int.Parse(my_ranking_list[compIndex].track_record))
						{
							// 入れ替え
							swapMyData = my_ranking_list[rankIndex];
							my_ranking_list[rankIndex] = my_ranking_list[compIndex];
							my_ranking_list[compIndex] = swapMyData;
						}
					}
				}

				// 順位更新
				for (int rankIndex = 0; rankIndex < my_ranking_list.Count; rankIndex++)
				{
					var rankingData = my_ranking_list[rankIndex];
					// Ranks continue from the window start, so a start of 150 gives 150, 151 and
					// so on. The player's rank is then taken from whichever entry matches their
					// name and score after the reordering.
					rankingData.rank = rankIndex + my_rank_start_index;
					my_ranking_list[rankIndex] = rankingData;

					if (my_ranking_data.name == rankingData.name && my_ranking_data.score == rankingData.score)
					{
						my_ranking_data.rank = rankingData.rank;
					}
				}
				#endregion 自分のランキングデータ取得

				#region 週間ランキングデータ取得
				// Second request, for the weekly term; userKey was already made non-null above.
				form = new WWWForm();
				form.AddField("user_key", userKey);
				form.AddField("os", os);
				form.AddField("app_id", appId);
				form.AddField("ranking_id", rankingId);
				form.AddField("ranking_type", rankingType); // 種別

				// 何の期間の順位か 全期間:0、日間:1、週間:2
				form.AddField("ranking_term", (int)RANKING_TERM.WEEKLY); // 週間ランキング
				form.AddField("order", order);          // 並び
				form.AddField("limit", limit);              // 何件

				www = new WWW(url, form);

				// wait until the download is done
				yield return www;

				System.Collections.Generic.List<RankingData> weekly_list = new System.Collections.Generic.List<RankingData>();


				m_JSONRankingData = new JSONObject(www.text);
				rankingDataField = m_JSONRankingData.GetField("rankingData");
				// Here the error check is part of ranking_status, so a failed weekly fetch only
				// leaves weekly_list empty, and the UI is still updated below.
				ranking_status = string.IsNullOrEmpty(www.error) && m_JSONRankingData.GetField("status").b && rankingDataField.keys.Contains("rankingData");
				if (ranking_status)
				{
					in_rankingData = rankingDataField.GetField("rankingData");

					// A player with no score this week gets no userRanking.
					int weekly_my_rank = rankingDataField.keys.Contains("userRanking") ? System.Convert.ToInt32(rankingDataField.GetField("userRanking").n) : 0;

					// 初回かつ、ギリギリ1位の人のバグ対応
					if (0 < weekly_my_rank && weekly_my_rank <= 10) {
						// Weekly rank maps straight onto the enum, rank 1 to FIRST and rank 10 to
						// TENTH. It is saved only when it beats the stored value (lower is better,
						// MASTER is 0) or nothing is stored, so weekly rank 3 replaces FIFTH but
						// not FIRST.
						SaveData.TRACK_RECORD track_record_temp = (SaveData.TRACK_RECORD)(weekly_my_rank );
						if (track_record_temp < SaveData.SystemSaveData.TrackRecord || SaveData.SystemSaveData.TrackRecord == SaveData.TRACK_RECORD.NONE)
						{
							SaveData.SystemSaveData.TrackRecord = track_record_temp;
							SaveData.Save();
						}
					}

					// The weekly list uses the same consecutive-key read up to 100, tie reordering
					// and renumbering as the all-time list.
					index = 1;
					while (in_rankingData.keys.Contains(index.ToString()) && index <= 100)
					{
						weekly_list.Add(GetIndexData(index));
						index++;
					}

					// 並び替え
					RankingData swapWeeklyData = new RankingData();
					for (int rankIndex = 0; rankIndex < weekly_list.Count; rankIndex++)
					{
						for (int compIndex = rankIndex + 1; compIndex < weekly_list.Count; compIndex++)
						{
							if (int.Parse(weekly_list[rankIndex].score) != int.Parse(weekly_list[compIndex].score))
							{
								break;
							}
							if (int.Parse(weekly_list[rankIndex].track_record) < int.Parse(weekly_list[compIndex].track_record))
							{
								// 入れ替え
								swapWeeklyData = weekly_list[rankIndex];
								weekly_list[rankIndex] = weekly_list[compIndex];
								weekly_list[compIndex] = swapWeeklyData;
							}
						}
					}

					// 順位更新
					for (int rankIndex = 0; rankIndex < weekly_list.Count; rankIndex++)
					{
						var rankingData = weekly_list[rankIndex];
						rankingData.rank = rankIndex + 1;
						weekly_list[rankIndex] = rankingData;
					}
				}
				#endregion 週間ランキングデータ取得

				// Arguments in order: player entry, weekly list, all-time top 100, player window,
				// total key count.
				App.UI.Ranking.UpdateRanking(ref my_ranking_data, weekly_list, top_100_list, my_ranking_list, total_count);
			}
			// スコア情報が一件も登録されてない時
			else
			{
				// Outside release builds, when there is no ranking data, random entries fill each
				// list so that the screen can still be shown.
				if (!Property.release)
				{
					System.Collections.Generic.List<RankingData> dummy_table = new System.Collections.Generic.List<RankingData>();
					int ranking_num = Random.Range(0, 100);
					for (int i = 0; i < ranking_num; ++i)
					{
						RankingData data = new RankingData(); ;
						data.rank = i + 1;
						data.name = "WWWWW" + Random.Range(0, 1000).ToString();
						data.score = Random.Range(0, 9999999).ToString();
						data.track_record = Random.Range(0, 10).ToString();

						dummy_table.Add(data);
					}

					System.Collections.Generic.List<RankingData> weekly_list = new System.Collections.Generic.List<RankingData>();
					//週間
					ranking_num = Random.Range(0, 100);
					for (int i = 0; i < ranking_num; ++i)
					{
						RankingData data = new RankingData(); ;
						data.rank = i + 1;
						data.name = "WWWWW" + Random.Range(0, 1000).ToString();
						data.score = Random.Range(0, 9999999).ToString();
						data.track_record = Random.Range(0, 10).ToString();
						weekly_list.Add(data);
					}

					//自分
					System.Collections.Generic.List<RankingData> my_table = new System.Collections.Generic.List<RankingData>();
					//自分
					ranking_num = Random.Range(0, 100);
					// A random start rank keeps the window's ranks between 1 and about 10000.
					int rank_start = Random.Range(0, 9900);
					for (int i = 0; i < ranking_num; ++i)
					{
						RankingData data = new RankingData(); ;
						data.rank = i + rank_start + 1;
						data.name = "WWWWW" + Random.Range(0, 1000).ToString();
						data.score = Random.Range(0, 9999999).ToString();
						data.track_record = Random.Range(0, 10).ToString();
						my_table.Add(data);
					}

					int my_rank = Random.Range(1, 100);

					//ランキング画面が表示されているときだけOK
					if (App.UI.Ranking != null)
					{
						//ランキング画面へ描画
						RankingData my_rank_data = new RankingData();
						my_rank_data.rank = my_rank; //仕方ないからランダムにするわ
						my_rank_data.name = SaveData.SystemSaveData.UserName;
						my_rank_data.score = "12345678";
						my_rank_data.track_record = Random.Range(0, 10).ToString();
						App.UI.Ranking.UpdateRanking(ref my_rank_data, dummy_table, weekly_list,my_table, 5463);
					}
				}
			}
		}
		else
		{
			// A transport error on the all-time request shows the network dialog and skips both
			// the weekly request and the UI update.
			Native.ShowMessage(
				App.UI.GetCommonMessage(Message.Common_msg.RANKING_NETWORK_ERROR_TITLE),
				App.UI.GetCommonMessage(Message.Common_msg.RANKING_NETWORK_ERROR_MESSAGE),
				App.UI.GetCommonMessage(Message.Common_msg.RANKING_USER_NAME_ERROR_BUTTONCAPTION)
			);
		}
    }

	#region インターフェイス

	// スコア送信
	public void sendData2(string userKey, int rankingID, int score, string userName, string data)
	{
		// スコア送信
		string  url =  Property.ApiUrl + "ranking/send";

		string os = string.Empty;
		// The platform field is fixed to "android" for both sending and fetching.
		os = "android";

		// Looks up the mode settings by ranking id; the app id, ranking type and score condition
		// that are sent come from this entry.
		GameControllerBase.RankingModeInfo info = App.GameControl.RankingMode[rankingID];

		StartCoroutine(sendScore(url, userKey, os, info.APP_ID, rankingID, (int)info.Type, score, (int)info.Condition, userName, data));
	}

	public void getData( string userKey,  RANKING_TYPE type, ORDER_TYPE order, int limit, int rankingID)
	{
		string os = string.Empty;
		os = "android";

		string  url =  Property.ApiUrl + "ranking/get";
		StartCoroutine(GetRankingData(url, userKey, os, App.GameControl.RankingMode[rankingID].APP_ID, rankingID, (int)type, order.ToString(), limit));
	}

	public void sendDataAndUserCreate(string userName, int rankingID, int score)
	{
		// Sends with the name the caller passes instead of the saved one.
		string userKey = m_EncryptedUniqueId;
		// The tie-break data is the total burst count as text; GetRankingData reads it back as
		// track_record and orders equal scores with int.Parse on it.
		string track_record_data = CustomSaveData.save_field.totalBurstCount.ToString();
		sendData2(userKey, rankingID, score, userName, track_record_data);
	}

	public void sendData(int rankingID, int score)
	{
		string userKey = m_EncryptedUniqueId;
		string userName = SaveData.SystemSaveData.UserName;
		string track_record_data = CustomSaveData.save_field.totalBurstCount.ToString();
		sendData2(userKey, rankingID, score, userName, track_record_data);
	}

	public void getData(int rankingID)
	{
		GameControllerBase.RankingModeInfo info = App.GameControl.RankingMode[rankingID];
		// Type, order and read count come from the mode entry, and order is sent as the enum name,
		// ASC or DESC.
		getData(m_EncryptedUniqueId, info.Type, info.Order, info.RankingReadNum, rankingID);
	}
	#endregion インターフェイス
}
