/*
 * Drives the Leaderboard and Inbox scenes through scripted runs and checks what the managers show,
 * print and save. Social builds the JSON social state, and Open writes a profile with the menu
 * tutorial done and that state, then loads Title and the target scene. SetSocial can be called
 * again mid-test to replace the reply, for example adding noReply so the next request stays
 * pending. Show returns field values as strings, so numbers and flags are compared as "3" or
 * "True". Count searches every line the host logged since the run began, so its totals include
 * output from earlier steps.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class SocialTests
{
	/// <summary>
	/// The player's score of 1050 sits between Friend10 (1000) and Friend11 (1100), which fixes
	/// their rank: with 23 friends, Friend11 to Friend23 rank above, so the player is rank 14.
	/// </summary>
	const string Me = "{\"id\":\"me\",\"firstName\":\"Me\",\"lastName\":\"P\",\"score\":1050}";

	// Social state: the player, friends f1..fN scoring 100*i, one other player, gifts r1..rG from Friend i.
	static string Social(int friends, int gifts, string more = "")
	{
		// Friend i gets id "f"+i and score i*100, so the highest-numbered friend tops the list.
		// Range(1, 0) is empty, so zero friends gives "[]".
		string f = string.Join(",", Enumerable.Range(1, friends).Select(i => "{\"id\":\"f" + i + "\",\"firstName\":\"Friend" + i + "\",\"lastName\":\"L\",\"score\":" + i * 100 + "}"));
		// Each gift i reuses friend i's id as sender. Its first name has a space, which the inbox
		// tests expect to see shown as "Friend\n1".
		string g = string.Join(",", Enumerable.Range(1, gifts).Select(i => "{\"requestId\":\"r" + i + "\",\"senderId\":\"f" + i + "\",\"firstName\":\"Friend " + i + "\"}"));
		// The extra text is placed inside the top-level object, so it must start with a comma. The
		// single other player scores 99999, so that player heads the world tab.
		return "{\"player\":" + Me + ",\"friends\":[" + f + "],\"others\":[{\"id\":\"o1\",\"firstName\":\"Other\",\"lastName\":\"One\",\"score\":99999}],\"gifts\":[" + g + "]" + more + "}";
	}

	// A player past the menu tutorial (social tutorial as given) launches the game, then opens SCENE.
	static Run Open(string scene, string social, string tutorialSocial = "TutorialSocial=\"1\"", string bonus = "GetBonusSocial=\"0\"")
	{
		Run run = new Run();
		// Marking the menu tutorial done keeps it out of the way. The default bonus argument
		// replaces the text with itself, so GetBonusSocial stays "0" unless a caller passes
		// another value. Replace changes nothing if the template lacks the searched text.
		string xml = File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Resources/Template/playerprofile.xml"))
			.Replace("TutorialMenu=\"0\"", "TutorialMenu=\"1\"").Replace("TutorialSocial=\"0\"", tutorialSocial).Replace("GetBonusSocial=\"0\"", bonus);
		// The Data folder has to exist before the profile is written into it.
		Directory.CreateDirectory(Path.Combine(run.Dir, "Data"));
		File.WriteAllText(Path.Combine(run.Dir, "Data/playerprofile.xml"), xml);
		// The social state is set before any scene loads, so the first request the scene makes
		// sees it.
		SetSocial(run, social);
		// Title is loaded first, as a launch would do, and the waits let each scene finish
		// starting.
		run.Do("load Title", "wait 0.5", "load " + scene, "wait 2");
		return run;
	}

	static void SetSocial(Run run, string json)
	{
		// Every call writes the same file, so a later call replaces the earlier state.
		File.WriteAllText(Path.Combine(run.Dir, "social.json"), json);
		run.Do("social " + Path.Combine(run.Dir, "social.json"));
	}

	/// <summary>
	/// The row is the on-screen row of the current page, not the rank.
	/// </summary>
	static string GiftTime(Run run, int row) { return run.Find<LeaderboardManager>().txtTime[row].GetComponent<UILabel>().text; }
	static int Count(string part) { return EngineHost.Lines.Count(l => l.Contains(part)); }

	[Fact]
	public void LoginFriendsPagesWorldTabAndReconnect()
	{
		// 23 friends plus the player make 24 entries; at 10 rows a page that is 3 pages, and row 0
		// holds the top scorer, Friend23.
		using (Run run = Open("Leaderboard", Social(23, 0)))
		{
			run.Do("send LeaderboardManager RequestLoginFacebook");
			Assert.Equal(1, PlayerPrefs.GetInt("FacebookConnected"));
			Assert.Equal("3", run.Show("LeaderboardManager.maxPage"));
			Assert.Equal("Friend23 L", run.Show("LeaderboardManager.txtName[0].text"));
			// Three presses from page 0 leave page at 2, so NextPage stops at the last page.
			run.Do("send LeaderboardManager NextPage", "send LeaderboardManager NextPage", "send LeaderboardManager NextPage");
			Assert.Equal("2", run.Show("LeaderboardManager.page"));
			// Page 2 starts at rank 21 and holds ranks 21 to 24, so only rows 0 to 3 are used and
			// board[4] is hidden.
			Assert.Equal("21", run.Show("LeaderboardManager.txtIndex[0].text"));
			Assert.Equal("False", run.Show("LeaderboardManager.board[4].active"));
			run.Do("send LeaderboardManager PreviousPage");
			Assert.Equal("11", run.Show("LeaderboardManager.txtIndex[0].text"));
			// The world tab goes back to page 0 and lists the 99999 scorer first.
			run.Do("send LeaderboardManager RequestTopPlayer");
			Assert.Equal("0", run.Show("LeaderboardManager.page"));
			Assert.Equal("Other One", run.Show("LeaderboardManager.txtName[0].text"));
			Assert.Equal("world_button_pash", run.Show("LeaderboardManager.topPlayerTab.spriteName"));
			Assert.Equal("False", run.Show("LeaderboardManager.giftButton[1].active"));
			run.Do("send LeaderboardManager RequestTopFriends");
			Assert.Equal("Friend23 L", run.Show("LeaderboardManager.txtName[0].text"));
			// Back to the shorter friends list while the world list's pictures still load.
			run.Do("send LeaderboardManager RequestTopPlayer", "send LeaderboardManager RequestTopFriends", "wait 1");
			// The connection achievement is recorded and posted once.
			Assert.Contains("bookstoredash.connected\" progress=\"100\"", run.File("Data/AchievementProfile.xml"));
			// Reloading shows the friends list again without a new login, because the connected
			// pref is still set.
			run.Do("load Leaderboard", "wait 2");
			Assert.Equal("3", run.Show("LeaderboardManager.maxPage"));
			Assert.Equal("Friend23 L", run.Show("LeaderboardManager.txtName[0].text"));
			run.Do("send LeaderboardManager OnApplicationPause false");
			// The resume adds a second fetch to the one made at login.
			Assert.Equal(2, Count("Re GetMeAndFriend"));
			run.Do("send LeaderboardManager RequestLoginFacebook");
			// A second login does not post the connection achievement again, so its icon appears
			// once in the whole log.
			Assert.Equal(1, Count("icon-connected.jpg"));
			run.NoErrors();
		}
	}

	[Fact]
	public void GiftAddsMoneyThenShowsTheWaitAndInvite()
	{
		using (Run run = Open("Leaderboard", Social(23, 0)))
		{
			// SendGift0 targets row 0 of page 0, which is Friend23 (id f23).
			run.Do("send LeaderboardManager RequestLoginFacebook", "send LeaderboardManager SendGift0");
			Assert.True(run.Printed("Social.SendGift me -> f23"));
			Assert.Equal("sent", GiftTime(run, 0));
			Assert.Equal(1050, DataManager.shopProfile.myMoney);
			Assert.Equal("True", run.Show("LeaderboardManager.dialogPanel.active"));
			// A second send two seconds later shows the time left on the wait instead: 60:00 less
			// 2 s gives "59:58". The money is the same before and after.
			run.Do("send LeaderboardManager ClickButton dialogButton", "wait 2", "send LeaderboardManager SendGift0");
			Assert.Equal("59:58", GiftTime(run, 0));
			Assert.Equal(1050, DataManager.shopProfile.myMoney);
			run.Do("wait 2.1");
			// About two seconds later the time label is hidden again.
			Assert.Equal("False", run.Show("LeaderboardManager.txtTime[0].active"));
			// Page 1: rank 14 is the player (no gift button); row 0 is rank 11.
			run.Do("send LeaderboardManager NextPage");
			Assert.Equal("False", run.Show("LeaderboardManager.giftButton[3].active"));
			run.Do("send LeaderboardManager SendGift0");
			Assert.True(run.Printed("Social.SendGift me -> f13"));
			run.Do("send LeaderboardManager InviteFriends");
			Assert.True(run.Printed("Social.Invite from me"));
			run.NoErrors();
		}
	}

	[Fact]
	public void ShareByWebLinkThenByFeed()
	{
		using (Run run = Open("Leaderboard", Social(3, 0)))
		{
			// Before login the share buttons open web pages.
			run.Do("send LeaderboardManager ShowSocialBoard", "send LeaderboardManager ClickShare ButtonFacebookShare",
				"send LeaderboardManager ClickShare ButtonFacebook", "send LeaderboardManager ClickShare ButtonTwitter",
				"send LeaderboardManager ClickShare ButtonTwitterShare", "send LeaderboardManager HideSocialBoard");
			Assert.True(run.Printed("OpenURL: https://www.facebook.com/dialog/feed?"));
			Assert.True(run.Printed("OpenURL: http://play.studio.example/fb-redirect"));
			Assert.True(run.Printed("OpenURL: http://www.twitter.com/examplestudioplay"));
			Assert.True(run.Printed("OpenURL: https://twitter.com/share?text=I%27m%20running"));
			Assert.False(run.Printed("FB.Feed link=http://www.facebook.com/examplestudio.play/"));
			// After login the Facebook share posts a feed item instead, so the feed page URL is
			// still counted only once.
			run.Do("send LeaderboardManager RequestLoginFacebook", "send LeaderboardManager ClickShare ButtonFacebookShare");
			Assert.True(run.Printed("FB.Feed link=http://www.facebook.com/examplestudio.play/ name=Come and run a bookstore with me!"));
			Assert.Equal(1, Count("OpenURL: https://www.facebook.com/dialog/feed?"));
			run.NoErrors();
		}
	}

	[Fact]
	public void FailedLoginCancelTimeoutAndOffline()
	{
		// "{}" holds no player, so logins in this test find no one until SetSocial supplies one.
		using (Run run = Open("Leaderboard", "{}", "TutorialSocial=\"0\""))
		{
			// The two ButtonNextSocial1 clicks and the FrameSocial2 click walk the social tutorial
			// to its login step. With an empty state, panel 0 is shown again with a single Costume
			// clone under Tida.
			run.Do("send TutorialManager OnClickNext ButtonNextSocial1", "send TutorialManager OnClickNext ButtonNextSocial1", "send TutorialManager OnClickNext FrameSocial2", "wait 0.1");
			Assert.Equal("True", run.Show("TutorialManager.panelSocial[0].active"));
			Assert.Single(run.Find<TutorialManager>().panelSocial[0].transform.FindChild("Tida").Cast<Transform>(), t => t.name == "Costume(Clone)");
			// Closing and confirming ends the tutorial, and Escape then leaves for NewMenu within
			// the 2.2 s wait.
			run.Do("send TutorialManager OnClose ButtonCloseSocial", "send TutorialManager ClickConfirm ButtonYes", "key Escape", "wait 2.2");
			Assert.Equal("NewMenu", Application.loadedLevelName);
			run.Do("load Leaderboard", "wait 2");
			run.Do("send LeaderboardManager RequestLoginFacebook");
			// A login that finds no player leaves the login panel up, shows no loading panel and
			// stores no connected flag.
			Assert.Equal("True", run.Show("LeaderboardManager.panelLogin.active"));
			Assert.Equal("False", run.Show("LeaderboardManager.panelLoading[0].active"));
			Assert.False(PlayerPrefs.HasKey("FacebookConnected"));
			// With noReply the login request stays pending, which is what the cancel and timeout
			// steps need.
			SetSocial(run, "{\"noReply\":true,\"player\":" + Me + "}");
			run.Do("send LeaderboardManager RequestLoginFacebook");
			Assert.Equal("True", run.Show("LeaderboardManager.panelLoading[1].active"));
			run.Do("send LeaderboardManager ClickButton ButtonCancelLoad");
			Assert.Equal("False", run.Show("LeaderboardManager.panelLoading[1].active"));
			Assert.Equal("False", run.Show("LeaderboardManager.loading"));
			// A 30 s wait with no reply shows the timeout panel, and the connected pref is removed
			// again.
			run.Do("pref FacebookConnected 1", "send LeaderboardManager RequestLoginFacebook", "wait 30");
			Assert.Equal("True", run.Show("LeaderboardManager.panelTimeout.active"));
			Assert.Equal("Connection timed out. Please try again.", run.Show("LeaderboardManager.timeoutLabel.text"));
			Assert.False(PlayerPrefs.HasKey("FacebookConnected"));
			run.Do("send LeaderboardManager ClickButton ButtonOkTimeout");
			Assert.Equal("False", run.Show("LeaderboardManager.panelTimeout.active"));
			// Offline with the pref set, the scene shows the no-connection label instead of the
			// login panel.
			run.Do("pref FacebookConnected 1", "offline", "load Leaderboard", "wait 2");
			Assert.Equal("True", run.Show("LeaderboardManager.labelConnection.active"));
			Assert.Equal("No internet connection.", run.Find<LeaderboardManager>().labelConnection.GetComponent<UILabel>().text);
			Assert.Equal("False", run.Show("LeaderboardManager.panelLogin.active"));
			run.NoErrors();
		}
	}

	[Fact]
	public void InboxSignAndTheWaysOut()
	{
		using (Run run = Open("Leaderboard", Social(2, 1)))
		{
			// The inbox sign stays hidden until a login brings in the one pending gift.
			Assert.Equal("False", run.Show("LeaderboardManager.inboxSign.active"));
			run.Do("send LeaderboardManager RequestLoginFacebook");
			Assert.Equal("True", run.Show("LeaderboardManager.inboxSign.active"));
			run.Do("send LeaderboardManager LoadInbox", "wait 3");
			Assert.Equal("Inbox", Application.loadedLevelName);
			// Escape from the Inbox returns to the Leaderboard, and Escape there goes on to
			// NewMenu.
			run.Do("wait 2", "key Escape", "wait 3");
			Assert.Equal("Leaderboard", Application.loadedLevelName);
			run.Do("wait 2", "key Escape", "wait 2.2");
			Assert.Equal("NewMenu", Application.loadedLevelName);
			run.NoErrors();
		}
	}

	[Fact]
	public void SocialTutorialLogsInAndGivesJewelsOnce()
	{
		using (Run run = Open("Leaderboard", Social(23, 0), "TutorialSocial=\"0\""))
		{
			// TutorialSocial "0" makes the tutorial start on its own when the Leaderboard opens.
			Assert.Equal("True", run.Show("TutorialManager.isShowTutorial"));
			Assert.Equal("This is the leaderboard!", run.Show("TutorialManager.labelSocial[0].text"));
			run.Do("send TutorialManager OnClickNext ButtonNextSocial1", "send TutorialManager OnClickNext ButtonNextSocial1");
			Assert.Equal("True", run.Show("TutorialManager.panelSocial[1].active"));
			// The FrameSocial2 step logs in: the pref is set and the friends list already has its
			// 3 pages.
			run.Do("send TutorialManager OnClickNext FrameSocial2");
			Assert.Equal(1, PlayerPrefs.GetInt("FacebookConnected"));
			Assert.Equal("3", run.Show("LeaderboardManager.maxPage"));
			Assert.Equal("You're in! Here are your friends' scores.", run.Show("TutorialManager.labelSocial[2].text"));
			run.Do("send TutorialManager OnClickNext ButtonNextSocial3", "send TutorialManager OnClickNext ButtonNextSocial4",
				"send TutorialManager OnClickNext ButtonNextSocial5", "send TutorialManager OnClickNext ButtonNextSocial6");
			// Finishing the tutorial gives 3 jewels once and records both the tutorial and the
			// social bonus as done.
			Assert.Equal("False", run.Show("TutorialManager.isShowTutorial"));
			Assert.Contains("<Jewel>3</Jewel>", run.File("Data/ShopProfile.xml"));
			Assert.Contains("TutorialSocial=\"1\" GetBonusMenu=\"0\" GetBonusShop=\"0\" GetBonusSocial=\"1\"", run.File("Data/playerprofile.xml"));
			run.NoErrors();
		}
	}

	// A replay (tutorial reset, bonus taken) skips the login step and gives no more jewels.
	[Fact]
	public void SocialTutorialReplayGivesNoJewels()
	{
		using (Run run = Open("Leaderboard", Social(3, 0), "TutorialSocial=\"2\"", "GetBonusSocial=\"1\""))
		{
			// With TutorialSocial "2" the second Next jumps to panel 3 and skips the login panel
			// 1. Because the bonus is already taken, no jewels are added and no login happens.
			run.Do("send TutorialManager OnClickNext ButtonNextSocial1", "send TutorialManager OnClickNext ButtonNextSocial1");
			Assert.Equal("True", run.Show("TutorialManager.panelSocial[3].active"));
			Assert.Equal("False", run.Show("TutorialManager.panelSocial[1].active"));
			run.Do("send TutorialManager OnClickNext ButtonNextSocial4", "send TutorialManager OnClickNext ButtonNextSocial5", "send TutorialManager OnClickNext ButtonNextSocial6");
			Assert.Contains("<Jewel>0</Jewel>", run.File("Data/ShopProfile.xml"));
			Assert.Contains("TutorialSocial=\"1\"", run.File("Data/playerprofile.xml"));
			Assert.False(PlayerPrefs.HasKey("FacebookConnected"));
		}
	}

	[Fact]
	public void InboxPagesAndAcceptGift()
	{
		using (Run run = Open("Inbox", Social(12, 12)))
		{
			// 12 gifts fill 2 pages of 10, so page 1 holds only Friend 11 and Friend 12, and
			// board[2] is hidden.
			Assert.Equal("2", run.Show("InboxManager.maxPage"));
			Assert.Equal("Friend\n1", run.Show("InboxManager.txtName[0].text"));
			run.Do("send InboxManager NextPage");
			Assert.Equal("Friend\n12", run.Show("InboxManager.txtName[1].text"));
			Assert.Equal("False", run.Show("InboxManager.board[2].active"));
			// Accepting row 0 takes gift r1 and gives 1 jewel. The list then shifts up, so Friend
			// 2 moves to row 0.
			run.Do("send InboxManager PreviousPage", "send InboxManager AcceptGift0");
			Assert.Equal("Gift accepted! You got 1 jewel.", run.Show("InboxManager.textDialog.text"));
			Assert.Contains("<Jewel>1</Jewel>", run.File("Data/ShopProfile.xml"));
			Assert.Equal("Friend\n2", run.Show("InboxManager.txtName[0].text"));
			// The second accept leaves 10 gifts, one page, so the next button is hidden.
			run.Do("send InboxManager HideDialog", "send InboxManager AcceptGift0", "wait 0.1");
			Assert.Equal("1", run.Show("InboxManager.maxPage"));
			Assert.Equal("False", run.Show("InboxManager.nextButton.active"));
			// After a reload the two accepted gifts stay gone, so Friend 3 is first.
			run.Do("load Inbox", "wait 2");
			Assert.Equal("Friend\n3", run.Show("InboxManager.txtName[0].text"));
			SetSocial(run, Social(12, 12));
			// With 12 gifts again, accepting both rows on page 1 empties it, and the page falls
			// back to 0.
			run.Do("load Inbox", "wait 2", "send InboxManager NextPage", "send InboxManager AcceptGift0", "send InboxManager AcceptGift0");
			Assert.Equal("0", run.Show("InboxManager.page"));
			Assert.Equal("Friend\n1", run.Show("InboxManager.txtName[0].text"));
			run.Do("key Escape", "wait 3");
			Assert.Equal("Leaderboard", Application.loadedLevelName);
			run.NoErrors();
		}
	}

	[Fact]
	public void InboxEmptyCancelAndTimeout()
	{
		using (Run run = Open("Inbox", Social(0, 0)))
		{
			// With no gifts the empty view replaces the inbox panel.
			Assert.Equal("True", run.Show("InboxManager.emptyUI.active"));
			Assert.Equal("False", run.Show("InboxManager.panelInbox.active"));
			// noReply keeps the inbox request pending, so loading panel 2 shows.
			SetSocial(run, Social(0, 3, ",\"noReply\":true"));
			run.Do("load Inbox", "wait 1");
			Assert.Equal("True", run.Show("InboxManager.panelLoading[2].active"));
			run.Do("send InboxManager ClickButton ButtonCancelLoad");
			Assert.Equal("False", run.Show("InboxManager.panelLoading[2].active"));
			Assert.Equal("True", run.Show("InboxManager.emptyUI.active"));
			// After 31 s with no reply the timeout panel replaces loading panel 0.
			run.Do("load Inbox", "wait 31");
			Assert.Equal("True", run.Show("InboxManager.panelTimeout.active"));
			Assert.Equal("False", run.Show("InboxManager.panelLoading[0].active"));
			run.Do("send InboxManager ClickButton ButtonOkTimeout");
			Assert.Equal("False", run.Show("InboxManager.panelTimeout.active"));
			run.NoErrors();
		}
	}

	[Fact]
	public void SocialManagerCalls()
	{
		using (Run run = Open("Leaderboard", Social(2, 0)))
		{
			// Fetching fills the ids and "first last" names in friend order, and also sets
			// DataManager.fbId.
			run.Do("send SocialManager GetMeAndFriends");
			Assert.Equal("me", run.Show("SocialManager.meId"));
			Assert.Equal("Me P", run.Show("SocialManager.meName"));
			Assert.Equal("[f1, f2]", run.Show("SocialManager.friendIds"));
			Assert.Equal("[Friend1 L, Friend2 L]", run.Show("SocialManager.friendNames"));
			Assert.Equal("me", DataManager.fbId);
			// Posting twice writes the start-game story once and sets HavePlayedOnce.
			run.Do("send SocialManager PostStartGame", "send SocialManager PostStartGame");
			Assert.Equal(1, Count("I have started playing"));
			Assert.Equal(1, PlayerPrefs.GetInt("HavePlayedOnce"));
			foreach (string id in new[] { "firstday", "firstitem", "perfectday", "connected", "beginner", "master", "legend" })
			{
				// Each achievement id maps to a picture URL ending in icon-<id>.jpg.
				run.Do("send SocialManager PostAchievement \"th.co.dralano.bookstoredash." + id + "\"");
				Assert.True(run.Printed("picture=http://app.example/bookstoredash/icon/icon-" + id + ".jpg"));
			}
			run.NoErrors();
		}
	}

	[Fact]
	public void LoginPopupShowsTheFriendsList()
	{
		using (Run run = Open("Leaderboard", Social(12, 0)))
		{
			// When the player is not logged in, the popup asks them to log in.
			Assert.Equal("Log in to play with your friends!", run.Show("PopUpManager.dialog.text"));
			// Logging in from the popup hides it and fills the list: 12 friends plus the player
			// are 13 entries, which make 2 pages.
			run.Do("send PopUpManager LoginFacebook");
			Assert.Equal("False", run.Show("PopUpManager.gameObject.active"));
			Assert.Equal("2", run.Show("LeaderboardManager.maxPage"));
			Assert.Equal("Friend12 L", run.Show("LeaderboardManager.txtName[0].text"));
			Assert.Equal("True", run.Show("LeaderboardManager.panelLeaderboard.active"));
			run.NoErrors();
		}
	}

	[Fact]
	public void StatEventIsLogged()
	{
		// No scene is loaded, so this relies on whatever the new run starts with.
		using (Run run = new Run())
		{
			run.Do("send StatManager LogEvent \"DayEnd\"");
			Assert.True(run.Printed("Analytic.LogEvent DayEnd"));
			run.NoErrors();
		}
	}

	// Page counts round up; the last page shows only its rows (the player counts on the friends list).
	[Theory]
	[InlineData(10, 1, 10)]
	[InlineData(11, 2, 1)]
	public void PageCounts(int entries, int pages, int lastRows)
	{
		// The inbox gets `entries` gifts, and the leaderboard gets entries-1 friends plus the
		// player. Both lists therefore hold the same count; for example 11 entries make 2 pages
		// with 1 row on the last page.
		using (Run run = Open("Inbox", Social(entries - 1, entries)))
		{
			foreach (string scene in new[] { "InboxManager", "LeaderboardManager" })
			{
				// The leaderboard needs its own load and login before it has a list.
				if (scene == "LeaderboardManager") run.Do("load Leaderboard", "wait 2", "send LeaderboardManager RequestLoginFacebook");
				Assert.Equal(pages.ToString(), run.Show(scene + ".maxPage"));
				// Moving to the last page makes the next button hide. The previous button shows
				// only when there is more than one page.
				for (int i = 1; i < pages; i++) run.Do("send " + scene + " NextPage");
				Assert.Equal("False", run.Show(scene + ".nextButton.active"));
				Assert.Equal((pages > 1).ToString(), run.Show(scene + ".prevButton.active"));
				for (int i = 0; i < 10; i++) Assert.Equal((i < lastRows).ToString(), run.Show(scene + ".board[" + i + "].active"));
			}
		}
	}

	[Fact]
	public void GiftWaitShowsMinutesAndSecondsInTwoDigits()
	{
		using (Run run = Open("Leaderboard", Social(3, 0)))
		{
			// Row 1 is Friend2. After 51 s the wait left is 3600-51 = 3549 s, which is 59 min 9 s,
			// so seconds are padded to "09".
			run.Do("send LeaderboardManager RequestLoginFacebook", "send LeaderboardManager SendGift1", "wait 51", "send LeaderboardManager SendGift1");
			Assert.Equal("59:09", GiftTime(run, 1));
		}
	}

	// While a request is pending, paging, tabs, invites and the ways out do nothing; cancel frees them.
	[Fact]
	public void GuardsWhileLoading()
	{
		using (Run run = Open("Leaderboard", Social(23, 0)))
		{
			run.Do("send LeaderboardManager RequestLoginFacebook");
			// The first login answers, and the state swapped in afterwards keeps the next request
			// pending.
			SetSocial(run, Social(23, 0, ",\"noReply\":true"));
			// Only RequestTopPlayer starts a request, which sets isGlobal. The calls after it are
			// ignored while it pends: the tab stays global, the page stays 0, no invite is sent,
			// the inbox is not opened and Escape stays on the Leaderboard.
			run.Do("send LeaderboardManager RequestTopPlayer", "send LeaderboardManager RequestTopFriends", "send LeaderboardManager NextPage",
				"send LeaderboardManager InviteFriends", "send LeaderboardManager LoadInbox", "key Escape", "wait 3");
			Assert.Equal("True", run.Show("LeaderboardManager.isGlobal"));
			Assert.Equal("0", run.Show("LeaderboardManager.page"));
			Assert.False(run.Printed("Inviting"));
			Assert.Equal("Leaderboard", Application.loadedLevelName);
			// Once the cancel clears the pending request, paging, inviting and Escape work again.
			run.Do("send LeaderboardManager ClickButton ButtonCancelLoad", "send LeaderboardManager NextPage", "send LeaderboardManager InviteFriends");
			Assert.Equal("1", run.Show("LeaderboardManager.page"));
			run.Do("key Escape", "wait 2.2");
			Assert.True(run.Printed("Inviting"));
			Assert.Equal("NewMenu", Application.loadedLevelName);
		}
	}
}
