using System;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Text.Json.Nodes;
using Microsoft.AspNetCore.Builder;
using Xunit;

// The server stand-in's ranking API as RankingController posts to it: ordering, the top rows with the caller's
// neighbours, and the weekly term.
public class RankingServerTests
{
	static readonly HttpClient s_Client = new HttpClient();

	static JsonNode Post(string url, string path, string form)
	{
		StringContent content = new StringContent(form, Encoding.UTF8, "application/x-www-form-urlencoded");
		return JsonNode.Parse(s_Client.PostAsync(url.TrimEnd('/') + path, content).Result.Content.ReadAsStringAsync().Result);
	}

	// board 0 is INCREMENT, board 1 HIGH_SCORE (as GameController's RankingMode).
	internal static void Send(string url, string key, string name, int board, int type, int score, string data = "0")
	{
		JsonNode reply = Post(url, "/ranking/send", "user_key=" + key + "&os=android&app_id=1&ranking_id=" + board + "&ranking_type=" + type
			+ "&score_condition=0&score=" + score + "&user_name=" + name + "&data=" + data);
		Assert.True((bool)reply["status"]);
	}

	static JsonNode Get(string url, string key, int board, int term, string order, int limit)
	{
		return Post(url, "/ranking/get", "user_key=" + key + "&os=android&app_id=1&ranking_id=" + board + "&ranking_type=" + board
			+ "&ranking_term=" + term + "&order=" + order + "&limit=" + limit)["rankingData"];
	}

	// A user's total score on a board, 0 while unranked.
	internal static long Score(string url, string key, int board)
	{
		JsonNode reply = Get(url, key, board, 0, "DESC", 0);
		return reply["userRanking"] == null ? 0 : (long)reply["rankingData"][reply["userRanking"].ToString()]["score"];
	}

	static string Name(JsonNode reply, int rank)
	{
		JsonNode row = reply["rankingData"][rank.ToString()];
		return row == null ? null : (string)row["userName"] + " " + (long)row["score"];
	}

	[Fact]
	public async System.Threading.Tasks.Task ScoresAddOrKeepTheBestAndComeBackOrderedWithTheCallersNeighboursAndThisWeeksSends()
	{
		string data = Path.Combine(Path.GetTempPath(), "ranking-" + Guid.NewGuid() + ".json");
		// Stored by an earlier run: Old's 70 was sent last week, so it counts in the total term only.
		File.WriteAllText(data, "{\"nextSeq\":2,\"rows\":[{\"appId\":1,\"rankingId\":0,\"userKey\":\"old\",\"userName\":\"Old\",\"data\":\"0\",\"score\":70,\"seq\":1}],"
			+ "\"sends\":[{\"appId\":1,\"rankingId\":0,\"userKey\":\"old\",\"type\":0,\"score\":70,\"time\":\"" + DateTimeOffset.Now.AddDays(-8).ToString("o") + "\",\"seq\":1}]}");
		WebApplication server = ServerApp.Create(0, data, null);
		await server.StartAsync();
		try
		{
			string url = server.Urls.First();
			for (int i = 1; i <= 60; i++)
			{
				Send(url, "k" + i, "U" + i, 0, 0, i);
				if (i == 30)
				{
					Send(url, "tie", "Tie", 0, 0, 30);
				}
			}
			Send(url, "k60", "U60", 0, 0, 5);
			Send(url, "k1", "U1", 1, 1, 4);
			Send(url, "k1", "U1", 1, 1, 2);

			// Total, best first: Old 70, U60 65, U59 .. U31, U30, Tie (stored after U30), U29 .. U1; U10 is 53rd.
			// Limit 1 gives rank 1, and U10's neighbours are ranks 3 .. 102 (62 rows).
			JsonNode total = Get(url, "k10", 0, 0, "DESC", 1);
			Assert.Equal(53, (int)total["userRanking"]);
			Assert.Equal(new[] { "Old 70", null, "U59 59", "U30 30", "Tie 30", "U1 1", null },
				new[] { 1, 2, 3, 32, 33, 62, 63 }.Select(r => Name(total, r)));
			Assert.Equal(new[] { "U1 1", "U2 2", null }, new[] { 1, 2, 3 }.Select(r => Name(Get(url, "", 0, 0, "ASC", 2), r)));
			Assert.Null(Get(url, "nobody", 0, 0, "DESC", 1)["userRanking"]);

			// This week: Old has sent nothing (rank 0); U60's two sends add up.
			JsonNode weekly = Get(url, "old", 0, 2, "DESC", 2);
			Assert.Equal(0, (int)weekly["userRanking"]);
			Assert.Equal(new[] { "U60 65", "U59 59", null }, new[] { 1, 2, 3 }.Select(r => Name(weekly, r)));

			Assert.Equal("U1 4", Name(Get(url, "k1", 1, 0, "DESC", 100), 1));
			Assert.Equal("U1 4", Name(Get(url, "k1", 1, 2, "DESC", 100), 1));
		}
		finally
		{
			await server.StopAsync();
			File.Delete(data);
		}
	}
}
