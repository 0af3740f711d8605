using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Text.Json.Nodes;
using System.Threading;
using Microsoft.AspNetCore.Builder;
using UnityEngine;
using Xunit;

// One device for a test: the server stand-in in-process with the given ads status, a prefs file of its own, and the host.
sealed class TestGame : IDisposable
{
	static readonly HttpClient s_Client = new HttpClient();
	public readonly StringWriter Output = new StringWriter();
	public HostRunner Host;
	readonly string m_Prefs = Path.Combine(Path.GetTempPath(), "prefs-" + Guid.NewGuid() + ".json");
	readonly WebApplication m_Server;

	public TestGame(string adsStatus)
	{
		m_Server = ServerApp.Create(0, m_Prefs + ".ranking", adsStatus);
		m_Server.StartAsync().Wait();
		Environment.SetEnvironmentVariable("GAME_API_URL", m_Server.Urls.First());
	}

	// A new launch: the game's statics as a fresh process has them, the host's boot, frames until the first screen.
	// Another player is another device: a prefs file of its own, so another user key.
	public void Launch(string player = "")
	{
		PlayerPrefs.FilePath = m_Prefs + player;
		SaveData.SystemSaveData = new SaveData.SystemSaveField();
		CustomSaveData.save_field = new CustomSaveData.CustomSaveField();
		UIManager.InterstitialState = UIManager.INTERSTITIAL_STATE.DISABLE;
		UIManager.InterstitialStateComp = false;
		UIManager.ChocoFadeInFlag = false;
		GameController.PlayerBurstFlag = GameController.RivalBurstFlag = GameController.RivalDisconnect = false;
		Host = new HostRunner(Output, false);
		Host.Boot();
		Until(() => IsOpen(App.UI.Menu) || IsOpen(App.UI.FortuneTelling));
	}

	// A server of the test's own in the stand-in's place, for a reply the stand-in never gives; the game talks to it.
	public static WebApplication Serve(Action<WebApplication> map)
	{
		WebApplication app = WebApplication.CreateSlimBuilder().Build();
		app.Urls.Add("http://127.0.0.1:0");
		map(app);
		app.StartAsync().Wait();
		Environment.SetEnvironmentVariable("GAME_API_URL", app.Urls.First() + "/");
		return app;
	}

	public static bool IsOpen(UIController panel)
	{
		return panel != null && panel.gameObject.activeSelf;
	}

	// The text of the label at the object path.
	public static string Label(string path)
	{
		return GameObject.Find(path).GetComponent<UILabel>().text;
	}

	public void Run(params string[] lines)
	{
		foreach (string line in lines)
		{
			Host.Execute(line);
		}
	}

	// Frames until done (the ads check is real HTTP, so this waits on the clock too).
	public void Until(Func<bool> done)
	{
		Stopwatch clock = Stopwatch.StartNew();
		while (!done() && clock.Elapsed.TotalSeconds < 10)
		{
			Host.Step(HostRunner.FrameTime);
			Thread.Sleep(1);
		}
		Assert.True(done());
		Assert.Equal(0, UnityEngine.Debug.ErrorCount);
	}

	// The server's ranking API as RankingController posts to it.
	static JsonNode Post(string url, string path, string form)
	{
		StringContent content = new StringContent(form, Encoding.UTF8, "application/x-www-form-urlencoded");
		return JsonNode.Parse(s_Client.PostAsync(url.TrimEnd('/') + path, content).Result.Content.ReadAsStringAsync().Result);
	}

	// board 0 is INCREMENT, board 1 HIGH_SCORE (as GameController's RankingMode).
	public static void Send(string url, string key, string name, int board, int type, int score, string data = "0")
	{
		JsonNode reply = Post(url, "/ranking/send", "user_key=" + key + "&os=android&app_id=1&ranking_id=" + board + "&ranking_type=" + type
			+ "&score_condition=0&score=" + score + "&user_name=" + name + "&data=" + data);
		Assert.True((bool)reply["status"]);
	}

	// A user's total score on a board, 0 while unranked.
	public static long Score(string url, string key, int board)
	{
		JsonNode reply = Post(url, "/ranking/get", "user_key=" + key + "&os=android&app_id=1&ranking_id=" + board + "&ranking_type=" + board
			+ "&ranking_term=0&order=DESC&limit=0")["rankingData"];
		return reply["userRanking"] == null ? 0 : (long)reply["rankingData"][reply["userRanking"].ToString()]["score"];
	}

	public void Dispose()
	{
		m_Server.StopAsync().Wait();
		((IDisposable)m_Server).Dispose();
		foreach (string file in Directory.GetFiles(Path.GetDirectoryName(m_Prefs), Path.GetFileName(m_Prefs) + "*"))
		{
			File.Delete(file);
		}
	}
}
