/*
 * Opens each secondary screen from the title or mode select with TestGame pushes and checks what a
 * player would see: page dots and slide offsets, lock labels, web view URLs and margins, native
 * calls in Native.Calls, URLs in Application.OpenedURLs, and save values after a relaunch.
 * Environment variables stand in for device conditions such as the network being off or packages
 * being installed. They are process-wide, so each one is reset in a finally block. ShowResult
 * reaches the result screen without playing a game, and ShownUrl gives "" when no web view is up.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

// The side screens (how-to, costume, fortune, web views, SNS, tutorial, sound, achievements, dialogs), used as a player would.
public class SideScreenTests
{
	static string ShownUrl()
	{
		WebViewObject shown = HostRunner.ShownWebView();
		return shown != null ? shown.Url : "";
	}

	// The result screen as a finished single game leaves it, reached without playing one.
	static void ShowResult(TestGame game)
	{
		App.UI.SetResult(AppStateResult.KIND.WIN, 0, 0, 1200, 0, 1500, 1500, "", "", 0, 0, 0, 0);
		// The state is changed directly, and the wait lets the result screen finish opening before
		// the caller pushes on it.
		App.State.Change(ApplicationManager.STATE.RESULT);
		game.Run("wait 1.5");
	}

	[Fact]
	public void HowToTurnsPagesAndClosesBackToItsCaller()
	{
		using (TestGame game = new TestGame("DISABLE"))
		{
			game.Launch();
			game.Run("push UIMenu OnPushHowTo", "wait 0.1");
			Transform grid = App.UI.HowTo.GetComponentInChildren<UIGrid>().transform;
			Assert.Equal(5, grid.childCount);
			for (int i = 0; i < 5; i++)
			{
				Transform page = grid.GetChild(i);
				string dots = string.Concat(page.Cast<Transform>().Select(t => t.Find("Sprite (icon_nowpage)")).Where(t => t != null).Select(t => t.gameObject.activeSelf ? "o" : "."));
				// Page i has only dot i lit; for example, page 2 reads "..o..".
				Assert.Equal(new string('.', i) + "o" + new string('.', 4 - i), dots);
				// Only pages after the first carry a previous button, and only pages before the
				// last carry a next button.
				Assert.Equal(i > 0 ? 1 : 0, page.Find("PrevButtonLocator").childCount);
				Assert.Equal(i < 4 ? 1 : 0, page.Find("NextButtonLocator").childCount);
			}
			game.Run("push UIHowTo OnPushNextHowTo", "wait 1.1", "push UIHowTo OnPushNextHowTo", "wait 1.1", "push UIHowTo OnPushPrevHowTo", "wait 1.1");
			// Next, next, previous leaves the panel on page 1. At 640 per page that is -640,
			// passing through -1280 on the way. The waits of 1.1 s let each slide finish.
			Assert.Equal(-640f, App.UI.HowTo.transform.localPosition.x, 1);
			// OnClick is invoked directly on page 1's close button rather than through a push
			// command.
			grid.GetChild(1).Find("Button Close").GetComponent<UIButtonMessage>().OnClick();
			Assert.False(TestGame.IsOpen(App.UI.HowTo));

			game.Run("push UIMenu OnPushGameStart", "wait 1.5", "push UIModeSelect OnPushHowTo");
			// Opened from mode select, the how-to starts back on page 0, and closing it returns to
			// mode select instead of the title.
			Assert.Equal(0f, App.UI.HowTo.transform.localPosition.x);
			grid.GetChild(0).Find("Button Close").GetComponent<UIButtonMessage>().OnClick();
			Assert.False(TestGame.IsOpen(App.UI.HowTo));
			Assert.True(TestGame.IsOpen(App.UI.ModeSelect));
		}
	}

	[Fact]
	public void CostumesUnlockByWinsAndTheChoiceIsSavedAndWorn()
	{
		using (TestGame game = new TestGame("DISABLE"))
		{
			game.Launch();
			CustomSaveData.save_field.totalWinCount = 3;
			game.Run("push UIMenu OnPushGameStart", "wait 1.5", "push UIModeSelect OnPushChangeCostume", "wait 1.5");
			// Builds the cell path with a two-digit number, so 4 gives ".../Grid/Icon04".
			Func<int, Transform> cell = n => App.UI.ChangeCostume.transform.Find("DraggablePanel/Grid/Icon" + n.ToString("D2"));
			Assert.Equal("Chocolate", cell(3).Find("Lock/Label").GetComponent<UILabel>().text);
			// With 3 wins, costume 3 shows its name, costume 4 shows the wins still missing (so it
			// unlocks at 5), and costume 5 stays hidden.
			Assert.Equal("Wins needed: 2", cell(4).Find("Lock/Label").GetComponent<UILabel>().text);
			Assert.Equal("???", cell(5).Find("Lock/Label").GetComponent<UILabel>().text);
			Assert.True(cell(3).collider.enabled);
			Assert.False(cell(4).collider.enabled);

			// A locked cell is out of a touch's reach, in either form of push.
			game.Run("push Icon04 OnClick", "push UIChangeCostume OnCostume Icon04", "wait 2");
			// Splitting on the message gives one more part than it has occurrences, so 2 here
			// means both pushes were refused.
			Assert.Equal(2, game.Output.ToString().Split("Icon04 cannot be pressed").Length - 1);
			Assert.Equal(ApplicationManager.STATE.CHANGECOSTUME, App.State.CurrentStateNo);
			Assert.Equal(MacaroonController.COSTUME.NORMAL_00, CustomSaveData.save_field.macaroonCostume);

			// Raising the wins to 5 before reopening the screen unlocks Icon04. Choosing it
			// returns to mode select wearing the costume, and the choice is still set after the
			// relaunch.
			CustomSaveData.save_field.totalWinCount = 5;
			game.Run("push UIChangeCostume OnPushBack", "wait 2", "push UIModeSelect OnPushChangeCostume", "wait 1.5", "push Icon04 OnClick", "wait 2");
			Assert.Equal(ApplicationManager.STATE.MODESELECT, App.State.CurrentStateNo);
			Assert.True(App.UI.ModeSelect.GetComponentInChildren<exSpriteAnimation>().IsPlaying("NORMAL_04_WAIT"));
			game.Launch();
			Assert.Equal(MacaroonController.COSTUME.NORMAL_04, CustomSaveData.save_field.macaroonCostume);
		}
	}

	[Fact]
	public void FortunePageRunsWithAdsOffAndGoesWithTheScreen()
	{
		using (TestGame game = new TestGame("ALWAYS"))
		{
			game.Launch();
			Assert.Contains("/ads/fortune?app=", ShownUrl());
			// The fortune page is already open at launch under "ALWAYS", and it is checked with
			// the web view margins the game gives it.
			Assert.Equal(new[] { 64, 96, 64, 192 }, HostRunner.ShownWebView().Margins);
			Assert.False(Native.AdsEnabled);
			// "page" follows a link inside the web view; the link must be handed to
			// Application.OpenURL.
			game.Run("page http://fortune.example.com/?date=1", "push UIFortuneTelling OnPushClose", "wait 0.1");
			Assert.Equal("http://fortune.example.com/?date=1", Application.OpenedURLs.Last());
			Assert.True(TestGame.IsOpen(App.UI.Menu));
			// Once the fortune closes, the menu's own ads web view takes its place.
			Assert.Contains("/ads/create?", ShownUrl());
		}
	}

	[Fact]
	public void RecommendAndPrivacyPagesHideAdsWhileOpenAndAlertOffline()
	{
		using (TestGame game = new TestGame("DISABLE"))
		{
			game.Launch();
			// The recommend page hides ads while it is open, and closing it brings them back.
			game.Run("push UIMenu OnPushRecommend", "wait 0.1", "page http://apps.example.com/blocks");
			Assert.Contains("/ads/pickuplist?", ShownUrl());
			Assert.False(Native.AdsEnabled);
			Assert.Equal("http://apps.example.com/blocks", Application.OpenedURLs.Last());
			game.Run("push UIMenu OnCloseWevbiew", "wait 0.1");
			Assert.True(Native.AdsEnabled);
			Assert.False(TestGame.IsOpen(App.UI.RecommendApp));
			Assert.Contains("/ads/create?", ShownUrl());

			// The privacy page is reached from the ranking name entry, and closing it returns
			// there, not to the menu.
			game.Run("push UIMenu OnPushRanking", "push UIRegisterRanking OnPushPrivacyPlicy", "wait 0.1");
			Assert.StartsWith(UIPrivacyPolicy.POLICY_URL, ShownUrl());
			Assert.False(Native.AdsEnabled);
			game.Run("push UIRegisterRanking OnCloseWevbiewPrivacyPlicy", "wait 0.1");
			Assert.True(Native.AdsEnabled);
			Assert.False(TestGame.IsOpen(App.UI.PrivacyPolicy));
			Assert.True(TestGame.IsOpen(App.UI.RegisterRanking));

			Environment.SetEnvironmentVariable("GAME_NETWORK", "off");
			try
			{
				Native.Calls.Clear();
				// Calls were cleared first, so the count covers only these two attempts: one from
				// the privacy button and one from recommend after cancelling the name entry.
				game.Run("push UIRegisterRanking OnPushPrivacyPlicy", "push UIRegisterRanking OnPushCancelButton", "push UIMenu OnPushRecommend", "wait 0.1");
				Assert.Equal(2, Native.Calls.Count(c => c.StartsWith("ShowMessage|Network Error")));
				Assert.False(TestGame.IsOpen(App.UI.PrivacyPolicy) || TestGame.IsOpen(App.UI.RecommendApp));
			}
			finally
			{
				Environment.SetEnvironmentVariable("GAME_NETWORK", null);
			}
		}
	}

	[Fact]
	public void SnsSheetPostsAndClosesFromEveryScreenThatOpensIt()
	{
		using (TestGame game = new TestGame("DISABLE"))
		{
			game.Launch();
			// Signing out first makes the later Google+ push go through sign-in.
			GooglePlayGameService.GetInstance().SignOut();
			Native.Calls.Clear();
			// Cleared so that the Equal below compares exactly the URLs opened in this test.
			Application.OpenedURLs.Clear();
			GameObject line = App.UI.SNSMenu.transform.Find("m_LineButton").gameObject;
			// The result screen first: no other screen has set the sheet's close target yet.
			ShowResult(game);
			game.Run("push UIResultClear OnPushSNS", "wait 0.4");
			Assert.True(TestGame.IsOpen(App.UI.SNSMenu));
			game.Run("push UISNS OnPushClose", "wait 0.4");
			Assert.False(TestGame.IsOpen(App.UI.SNSMenu));
			Assert.True(TestGame.IsOpen(App.UI.ResultClear));
			game.Run("push UIResultClear OnPushReturnTitle", "wait 1.5");

			game.Run("push UIMenu OnPushSNS", "wait 0.4", "push UISNS OnPushTwitter", "push UISNS OnPushLine", "push UISNS OnPushFacebook");
			// Without LINE among the installed packages the LINE button is hidden and its push
			// opens nothing, so the tweet URL is the only one recorded. Facebook goes out as a
			// native call.
			Assert.False(line.activeSelf);
			// The share text is URL-encoded, with %27 for the apostrophe and %20 for spaces, and
			// it is built from 0 wins, a best streak of 0 and rate 1500.
			Assert.Equal(new[] { "https://twitter.com/intent/tweet?text=I%27m%20playing%20Ring%20Puzzle%3A%200%20wins%2C%20best%20streak%200%2C%20rate%201500%20%28Rookie%29%21%20http%3A%2F%2Fwww.appmaker.example%2Fapp%2F%3Fapp%3Djp.example.ringpuzzle" }, Application.OpenedURLs);
			Assert.Contains("postFacebook|http://www.appmaker.example/app/?app=jp.example.ringpuzzle|Ring Puzzle|My record in Ring Puzzle: 0 wins, best streak 0, rate 1500 (Rookie).|", Native.Calls);

			game.Run("push UISNS OnPushGooglePlus", "wait 0.1");
			Assert.True(GooglePlayGameService.GetInstance().IsSignedIn);
			Assert.True(TestGame.IsOpen(App.UI.GooglePlus));
			// Share posts through a native call, and sign-out both signs out and closes the
			// Google+ screen.
			game.Run("push UIGooglePlus OnPushShare", "push UIGooglePlus OnPushSignOut");
			Assert.Contains(Native.Calls, c => c.StartsWith("postGooglePlus|I'm playing Ring Puzzle: 0 wins"));
			Assert.False(GooglePlayGameService.GetInstance().IsSignedIn || TestGame.IsOpen(App.UI.GooglePlus));
			game.Run("push UISNS OnPushGooglePlus", "wait 0.1", "push UIGooglePlus OnPushDisconnect");
			Assert.Contains("disconnectedGooglePlus", Native.Calls);
			Assert.False(GooglePlayGameService.GetInstance().IsSignedIn || TestGame.IsOpen(App.UI.GooglePlus));
			game.Run("push UISNS OnPushClose", "wait 0.4");
			Assert.False(TestGame.IsOpen(App.UI.SNSMenu));

			Environment.SetEnvironmentVariable("GAME_INSTALLED_PACKAGES", "jp.naver.line.android");
			try
			{
				game.Run("push UIMenu OnPushSNS", "wait 0.4", "push UISNS OnPushLine", "push UISNS OnPushClose", "wait 0.4");
				Assert.True(line.activeSelf);
				Assert.StartsWith("line://msg/text/I%27m%20playing%20Ring%20Puzzle", Application.OpenedURLs.Last());
				Assert.False(TestGame.IsOpen(App.UI.SNSMenu));
			}
			finally
			{
				Environment.SetEnvironmentVariable("GAME_INSTALLED_PACKAGES", null);
			}

			// The sheet also closes when it was opened from mode select.
			game.Run("push UIMenu OnPushGameStart", "wait 1.5", "push UIModeSelect OnPushSNS", "wait 0.4", "push UISNS OnPushClose", "wait 0.4");
			Assert.False(TestGame.IsOpen(App.UI.SNSMenu));
		}
	}

	[Fact]
	public void VersusTutorialIsSeenOnceAndSoundSwitchesSurviveARestart()
	{
		using (TestGame game = new TestGame("DISABLE"))
		{
			game.Launch();
			// Both switches are turned off in one run, and the relaunch checks that the labels
			// still read OFF.
			game.Run("push UIMenu OnPushSound", "push UISound OnPushBGM", "push UISound OnPushSE", "push UISound OnPushClose");
			game.Launch();
			game.Run("push UIMenu OnPushSound", "show");
			Assert.Contains("m_BGMLabel: BGM OFF", game.Output.ToString());
			Assert.Contains("m_SELabel: SE OFF", game.Output.ToString());
			game.Run("push UISound OnPushClose", "push UIMenu OnPushGameStart", "wait 1.5");
			App.Sound.PlaySE("READY");
			Assert.Equal("", App.Sound.CurrentBGM);
			// With sound off, the READY effect must not be playing and no BGM is set.
			Assert.Equal(0, GameTests.Playing("ready"));

			game.Run("push UIModeSelect OnPushMulti");
			Assert.True(TestGame.IsOpen(App.UI.UITutorial));
			// Three Next pushes page through the versus tutorial, which then gives way to the
			// ranking name entry.
			game.Run("push UITutorial OnPushNext", "push UITutorial OnPushNext", "push UITutorial OnPushNext");
			Assert.False(TestGame.IsOpen(App.UI.UITutorial));
			Assert.True(TestGame.IsOpen(App.UI.RegisterRanking));
			game.Run("push UIRegisterRanking OnPushCancelButton", "push UIModeSelect OnPushBack", "wait 1.5");
			game.Run("push UIMenu OnPushSound", "push UISound OnPushBGM", "push UISound OnPushSE");
			App.Sound.PlaySE("READY");
			Assert.Equal("OPENING", App.Sound.CurrentBGM);
			Assert.Equal(1, GameTests.Playing("ready"));

			// After a relaunch the versus tutorial is skipped because it was seen in the earlier
			// run.
			game.Launch();
			game.Run("push UIMenu OnPushGameStart", "wait 1.5", "push UIModeSelect OnPushMulti");
			Assert.False(TestGame.IsOpen(App.UI.UITutorial));
			Assert.True(TestGame.IsOpen(App.UI.RegisterRanking));
		}
	}

	[Fact]
	public void AchievementsFollowTheirNoticeAndDialogsAnswerTheirCallers()
	{
		using (TestGame game = new TestGame("DISABLE"))
		{
			game.Launch();
			// The count is taken as a baseline: the notice message comes first, and the
			// achievements open only after a further delay (not yet at 1.5 s, done by 2.1 s).
			int shown = GooglePlayGameService.GetInstance().AchievementsShown;
			Native.Calls.Clear();
			game.Run("push UIMenu OnPushAchievement", "wait 1.5");
			Assert.Contains(Native.Calls, c => c.StartsWith("ShowMessage|Achievements|"));
			Assert.Equal(shown, GooglePlayGameService.GetInstance().AchievementsShown);
			game.Run("wait 0.6");
			Assert.Equal(shown + 1, GooglePlayGameService.GetInstance().AchievementsShown);

			// Marked as seen so that the versus tutorial doesn't open ahead of the nearby dialogs.
			CustomSaveData.save_field.tutorialMulti = true;
			// The nearby how-to shows two dialogs in turn, and its text is read while the second
			// one is up.
			game.Run("push UIMenu OnPushGameStart", "wait 1.5", "push UIModeSelect OnPushHowToNearby", "push UIDialog OnPushOK", "show", "push UIDialog OnPushOK");
			Assert.Contains("m_CommonMessage: Both players must allow", game.Output.ToString());
			Assert.False(TestGame.IsOpen(App.UI.Dialog));
			// Answering Yes starts the location search behind a dialog whose only button is
			// labelled Cancel.
			game.Run("push UIModeSelect OnPushMultiNearby", "push UIDialog OnPushYes", "show", "push UIDialog OnPushOK");
			Assert.Contains("m_ButtonOK/Label: Cancel", game.Output.ToString());
			Assert.False(TestGame.IsOpen(App.UI.Dialog));
			// Cancel stops the location search, so the name entry before a nearby match never opens.
			game.Run("wait 3");
			Assert.False(TestGame.IsOpen(App.UI.RegisterRanking));
			game.Run("push UIModeSelect OnPushMultiNearby", "push UIDialog OnPushClose", "wait 0.4");
			Assert.False(TestGame.IsOpen(App.UI.Dialog));
			game.Run("push UIModeSelect OnPushMultiNearby");
			Assert.True(TestGame.IsOpen(App.UI.Dialog));
			game.Run("push UIDialog OnPushNo");
			Assert.False(TestGame.IsOpen(App.UI.Dialog));

			CustomSaveData.save_field.totalWinCount = 3;
			// Three wins at the result screen unlock costume 3. That brings up an unlock dialog
			// and a page-view call for "/unlock/3".
			ShowResult(game);
			game.Run("show", "push UIDialog OnPushOK");
			Assert.Contains("m_CommonMessage: New costume unlocked: Chocolate!", game.Output.ToString());
			Assert.Contains("TrackPageView|/unlock/3", Native.Calls);
			Assert.False(TestGame.IsOpen(App.UI.Dialog));
		}
	}
}
