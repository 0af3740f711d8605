// Stand-in for the game's own web server (which can't be had): the ranking API that RankingController posts to.
using System.Collections.Generic;
using System.Globalization;
using System.Threading.Tasks;
using System.Text.Json.Nodes;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;

public static class RankingApi
{
	public static void Map(WebApplication app, RankingStore store)
	{
		app.MapPost("/ranking/send", (HttpRequest request) => SendScore(request, store));
		app.MapPost("/ranking/get", (HttpRequest request) => GetRanking(request, store));
	}

	static async Task<IResult> SendScore(HttpRequest request, RankingStore store)
	{
		Fields fields = new Fields(await ReadForm(request));
		string userKey = fields.Text("user_key", false);
		fields.Text("os", false);
		int appId = fields.Int("app_id", int.MinValue, int.MaxValue);
		int rankingId = fields.Int("ranking_id", int.MinValue, int.MaxValue);
		int type = fields.Int("ranking_type", RankingStore.INCREMENT, RankingStore.HIGH_SCORE);
		int condition = fields.Int("score_condition", RankingStore.HIGHSCORE, RankingStore.BESTTIME);
		long score = fields.Long("score");
		string data = fields.Text("data", true);
		if (fields.Error != null)
		{
			return Fail(fields.Error);
		}
		string userName = fields.Text("user_name", true);
		if (!IsUserName(userName))
		{
			return Fail("User name error");
		}
		string storedName = store.Add(appId, rankingId, userKey, type, condition, score, userName, data);
		return ServerApp.JsonReply(new JsonObject { ["status"] = true, ["userName"] = storedName });
	}

	static async Task<IResult> GetRanking(HttpRequest request, RankingStore store)
	{
		Fields fields = new Fields(await ReadForm(request));
		string userKey = fields.Text("user_key", true);
		fields.Text("os", false);
		int appId = fields.Int("app_id", int.MinValue, int.MaxValue);
		int rankingId = fields.Int("ranking_id", int.MinValue, int.MaxValue);
		fields.Int("ranking_type", RankingStore.INCREMENT, RankingStore.HIGH_SCORE);
		int term = fields.Int("ranking_term", RankingStore.TOTAL, RankingStore.WEEKLY);
		string order = fields.Text("order", false);
		int limit = fields.Int("limit", 0, int.MaxValue);
		if (fields.Error == null && order != "ASC" && order != "DESC")
		{
			fields.Error = "Invalid order";
		}
		if (fields.Error != null)
		{
			return Fail(fields.Error);
		}

		List<RankingStore.Ranked> lines = store.Ranking(appId, rankingId, term, order == "DESC");
		int userRank = userKey.Length == 0 ? 0 : lines.FindIndex(l => l.UserKey == userKey) + 1;
		// The client reads the top rows and the caller's neighbours (ranks r-50 .. r+49) from this one object.
		JsonObject rows = new JsonObject();
		for (int rank = 1; rank <= lines.Count; rank++)
		{
			if (rank <= limit || (userRank > 0 && rank >= userRank - 50 && rank < userRank + 50))
			{
				RankingStore.Ranked line = lines[rank - 1];
				rows[rank.ToString(CultureInfo.InvariantCulture)] = new JsonObject { ["userName"] = line.UserName, ["score"] = line.Score, ["data"] = line.Data };
			}
		}
		JsonObject rankingData = new JsonObject { ["rankingData"] = rows };
		// Only a ranked caller gets a rank: a total rank of 0 would show ranks 1..49 as the caller's window.
		if (userRank > 0)
		{
			rankingData["userRanking"] = userRank;
		}
		return ServerApp.JsonReply(new JsonObject { ["status"] = true, ["rankingData"] = rankingData });
	}

	static async Task<IFormCollection> ReadForm(HttpRequest request)
	{
		return request.HasFormContentType ? await request.ReadFormAsync() : FormCollection.Empty;
	}

	// The client's name rule: ^[0-9A-Za-z]+$.
	static bool IsUserName(string name)
	{
		if (string.IsNullOrEmpty(name))
		{
			return false;
		}
		foreach (char c in name)
		{
			if (!(c >= '0' && c <= '9' || c >= 'A' && c <= 'Z' || c >= 'a' && c <= 'z'))
			{
				return false;
			}
		}
		return true;
	}

	// Reads the form fields; the first bad one is kept in Error.
	class Fields
	{
		IFormCollection m_Form;
		public string Error;

		public Fields(IFormCollection form)
		{
			m_Form = form;
		}

		public string Text(string name, bool emptyAllowed)
		{
			string value = m_Form[name];
			if (value == null || (!emptyAllowed && value.Length == 0))
			{
				Bad(name);
			}
			return value ?? "";
		}

		public long Long(string name)
		{
			long value;
			if (!long.TryParse((string)m_Form[name], NumberStyles.AllowLeadingSign, CultureInfo.InvariantCulture, out value))
			{
				Bad(name);
			}
			return value;
		}

		public int Int(string name, int min, int max)
		{
			long value = Long(name);
			if (value < min || value > max)
			{
				Bad(name);
			}
			return (int)value;
		}

		void Bad(string name)
		{
			if (Error == null)
			{
				Error = "Invalid " + name;
			}
		}
	}

	static IResult Fail(string message)
	{
		return ServerApp.JsonReply(new JsonObject { ["status"] = false, ["message"] = message });
	}
}
