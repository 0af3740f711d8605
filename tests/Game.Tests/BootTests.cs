/*
 * Drives the app from boot through the title and mode select by feeding TestGame script commands
 * ("push <class> <method>", "wait <seconds>", "key", "show"). Each test then checks the open
 * screens, the state machine, the BGM and the logged output. The TestGame constructor string sets
 * when the fortune screen opens at boot. Calling Launch again on the same instance restarts the
 * app over the same save, which is how the tests check that values persist across runs.
 */
using System;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using UnityEngine;
using Xunit;

// The boot, title and mode select, played through the host's scene as a player would.
public class BootTests
{
	[Fact]
	public void BootReachesTheTitleMenu()
	{
		using (TestGame game = new TestGame("DISABLE"))
		{
			game.Launch();
			game.Run("show");
			Assert.Contains("state MENU", game.Output.ToString());
			Assert.False(TestGame.IsOpen(App.UI.FortuneTelling));
		}
	}

	[Fact]
	public void StartLeadsToModeSelectAndBackToTheTitle()
	{
		using (TestGame game = new TestGame("DISABLE"))
		{
			game.Launch();
			game.Run("push UIMenu OnPushGameStart", "wait 1");
			Assert.True(TestGame.IsOpen(App.UI.ModeSelect));
			Assert.False(TestGame.IsOpen(App.UI.Menu));
			Assert.Equal("OPENING", App.Sound.CurrentBGM);
			game.Run("push UIModeSelect OnPushBack", "wait 1");
			Assert.True(TestGame.IsOpen(App.UI.Menu));
			Assert.Equal(ApplicationManager.STATE.MENU, App.State.CurrentStateNo);
		}
	}

	[Fact]
	public void EscapeOnTheTitleQuits()
	{
		using (TestGame game = new TestGame("DISABLE"))
		{
			game.Launch();
			// Escape on the title quits the app, so the next wait is expected to report false and
			// the output to log the quit.
			game.Run("key escape");
			Assert.False(game.Host.Execute("wait 0.1"));
			Assert.Contains("app quit", game.Output.ToString());
		}
	}

	[Fact]
	public void TheSaveOfOneRunIsLoadedInTheNext()
	{
		using (TestGame game = new TestGame("DISABLE"))
		{
			game.Launch();
			game.Run("push UIMenu OnPushGameStart", "wait 1", "push UIModeSelect OnPushSingle");
			Assert.True(TestGame.IsOpen(App.UI.UITutorial));
			game.Run("push UITutorial OnPushClose");

			// A second Launch restarts the app over the same save. The tutorial closed in the
			// first run is recorded as seen, so it stays shut this time.
			game.Launch();
			game.Run("push UIMenu OnPushGameStart", "wait 1", "push UIModeSelect OnPushSingle");
			Assert.True(CustomSaveData.save_field.tutorialSingle);
			Assert.False(TestGame.IsOpen(App.UI.UITutorial));
		}
	}

	// An ads check answered without a status counts as DISABLE.
	[Fact]
	public void AnAdsReplyWithoutAStatusStillReachesTheTitleMenu()
	{
		using (TestGame game = new TestGame("DISABLE"))
		{
			// The endpoint answers every ads check with an empty JSON object and is stopped as
			// soon as launch is done; boot must still land on MENU.
			WebApplication ads = TestGame.Serve(app => app.MapGet("/ads/intchk", () => Results.Text("{}", "application/json")));
			game.Launch();
			ads.StopAsync().Wait();
			Assert.Equal(ApplicationManager.STATE.MENU, App.State.CurrentStateNo);
		}
	}

	// DAY: the first launch of a calendar day only. DISABLE never (BootReachesTheTitleMenu's first launch).
	[Fact]
	public void DayShowsTheFortuneOnTheFirstLaunchOfADayOnly()
	{
		using (TestGame game = new TestGame("DAY"))
		{
			game.Launch();
			Assert.Equal(ApplicationManager.STATE.FORTUNETELLING, App.State.CurrentStateNo);
			game.Launch();
			Assert.Equal(ApplicationManager.STATE.MENU, App.State.CurrentStateNo);

			// Backdating the last play date by a day and saving makes the next launch count as the
			// first of a new day, so the fortune opens again.
			SaveData.SystemSaveData.OldPlayDate = DateTime.Now.AddDays(-1);
			SaveData.Save();
			game.Launch();
			Assert.Equal(ApplicationManager.STATE.FORTUNETELLING, App.State.CurrentStateNo);
		}
	}
}
