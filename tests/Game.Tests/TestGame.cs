using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using Microsoft.AspNetCore.Builder;
using UnityEngine;
using Xunit;

// One device for a test: the server stand-in in-process with the given ads status, a prefs file of its own, and the host.
sealed class TestGame : IDisposable
{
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
