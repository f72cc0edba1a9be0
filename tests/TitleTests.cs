/*
 * Exercises the Title scene from a fresh run each time: launch, settings, resets, play, exit and
 * the profile handlers. SaveProfile writes a saved profile into the run's Data folder before Title
 * loads, so each test starts from chosen values. Buttons are pressed through ClickButton messages.
 * Results are read from the saved XML files, the prefs and static fields such as
 * TextManager.currentLang, which carry over between scene loads within a run.
 */
using System.IO;
using UnityEngine;
using Xunit;

public class TitleTests
{
	// A saved profile made from the template with some values changed, as an earlier play would leave it.
	static void SaveProfile(Run run, string file, params string[] changes)
	{
		string xml = File.ReadAllText(Path.Combine(System.AppContext.BaseDirectory, "Resources/Template/" + file));
		// Changes come in pairs of old text and new text; each pair replaces every match, and an
		// old text that is missing leaves the XML as it was.
		for (int i = 0; i < changes.Length; i += 2) xml = xml.Replace(changes[i], changes[i + 1]);
		Directory.CreateDirectory(Path.Combine(run.Dir, "Data"));
		File.WriteAllText(Path.Combine(run.Dir, "Data", file), xml);
	}

	static string Sprite(GameObject button) { return button.GetComponent<UISprite>().spriteName; }

	[Fact]
	public void LaunchReadsTemplatesThenTheSavedProfile()
	{
		using (Run run = new Run())
		{
			// With no saved profile, the first launch writes the profiles from the templates.
			run.Do("load Title", "wait 3");
			Assert.Contains("Language=\"EN\"", run.File("Data/playerprofile.xml"));
			Assert.Contains("<Story id=\"1\" hasPass=\"0\"", run.File("Data/StoryProfile.xml"));
			Assert.Equal("The game has been reset.", run.Show("TitleManager.resetGameLabel.text"));
			// Language and sound chosen before a reload are still in effect after it, and
			// LaunchCount counts both Title loads.
			run.Do("send TitleManager ClickButton buttonLanguage[1]", "send TitleManager ClickButton buttonSound[0]", "load Title", "wait 1");
			TitleManager title = run.Find<TitleManager>();
			Assert.Equal("TH", TextManager.currentLang);
			Assert.Equal("เริ่มเกมใหม่เรียบร้อยแล้ว", title.resetGameLabel.text);
			Assert.Equal("off01", Sprite(title.buttonSound[0]));
			Assert.False(SoundManager.soundOn);
			Assert.Equal(0, AudioListener.volume);
			Assert.Equal(2, PlayerPrefs.GetInt("LaunchCount"));
			run.NoErrors();
		}
	}

	[Theory]
	[InlineData(2, true, false)]
	[InlineData(3, true, true)]
	[InlineData(3, false, false)]
	public void NewsCheerFromTheFourthLaunchWithANetwork(int launchesBefore, bool online, bool shown)
	{
		using (Run run = new Run())
		{
			// A LaunchCount of 3 before this load makes it the fourth launch. Only that case, and
			// only while online, shows the news cheer, which is parented to the Camera.
			run.Do("pref LaunchCount " + launchesBefore, online ? "online" : "offline", "load Title", "wait 1");
			GameObject cheer = GameObject.Find("Cheer");
			Assert.Equal(shown, cheer != null);
			if (shown)
			{
				Assert.Equal("Check out our news and new games!", run.Find<CheerInterfaceManager>().dialog.text);
				Assert.Equal("Camera", cheer.transform.parent.name);
			}
			run.NoErrors();
		}
	}

	[Fact]
	public void SoundToggleIsSaved()
	{
		using (Run run = new Run())
		{
			// Sound off saves Sound="0" and silences the BGM source; pressing again restores
			// Sound="1" and full listener volume.
			run.Do("load Title", "wait 3", "send TitleManager ClickButton buttonSound[0]");
			Assert.Contains("Sound=\"0\"", run.File("Data/playerprofile.xml"));
			Assert.Equal(0, GameObject.Find("BGM").GetComponent<AudioSource>().volume);
			run.Do("send TitleManager ClickButton buttonSound[0]");
			Assert.Contains("Sound=\"1\"", run.File("Data/playerprofile.xml"));
			Assert.Equal("on01", Sprite(run.Find<TitleManager>().buttonSound[1]));
			Assert.Equal(1, AudioListener.volume);
			run.NoErrors();
		}
	}

	[Theory]
	[InlineData(0, "EN", "eng01", "Are you sure?")]
	[InlineData(1, "TH", "thai01", "แน่ใจหรือไม่?")]
	[InlineData(3, "JP", "japan01", "")]
	public void LanguageIsSavedAndLabelsRefreshed(int button, string language, string sprite, string label)
	{
		using (Run run = new Run())
		{
			// Each language button saves its language code and swaps its sprite. The ask label is
			// refreshed to that language, and for button 3 (JP) the text is empty.
			run.Do("load Title", "wait 3", "send TitleManager ClickButton buttonLanguage[" + button + "]");
			TitleManager title = run.Find<TitleManager>();
			Assert.Equal(language, TextManager.currentLang);
			Assert.Equal(sprite, Sprite(title.buttonLanguage[button]));
			Assert.Equal(label, title.askLabel[1].text);
			Assert.Contains("Language=\"" + language + "\"", run.File("Data/playerprofile.xml"));
			run.NoErrors();
		}
	}

	[Fact]
	public void PanelsOpenAndCloseAndClicksWaitWhileTheyMove()
	{
		using (Run run = new Run())
		{
			run.Do("load Title", "wait 3", "send TitleManager ClickButton buttonSetting");
			TitleManager title = run.Find<TitleManager>();
			Assert.True(title.settingPanel.active);
			// A click while the settings panel is still moving is ignored, so the credit panel
			// opens only after the one-second wait.
			run.Do("send TitleManager ClickButton buttonCredit");
			Assert.False(title.creditPanel.active);
			run.Do("wait 1", "send TitleManager ClickButton buttonCredit");
			Assert.True(title.creditPanel.active);
			// Escape does not ask to exit while a panel is open, including settings still open
			// after the credits close.
			run.Do("key Escape");
			Assert.False(title.askExitPanel.active);
			run.Do("wait 1", "send TitleManager ClickButton buttonCloseCredit", "wait 1", "key Escape");
			Assert.False(title.askExitPanel.active);
			run.Do("send TitleManager ClickButton buttonCloseSetting", "wait 1", "key Escape");
			Assert.True(title.askExitPanel.active);
			run.Do("send TitleManager ClickButton buttonAskExit[0]");
			Assert.False(title.blackTransparent.active);
			run.Do("send TitleManager ClickButton buttonSpecial");
			Assert.True(title.specialPanel.active);
			run.Do("wait 1", "send TitleManager ClickButton buttonCloseSpecial", "wait 1", "key Escape");
			Assert.True(title.askExitPanel.active);
			run.NoErrors();
		}
	}

	[Theory]
	[InlineData(false, "2", "0")]
	[InlineData(true, "2", "2")]
	public void ResetTutorialReplaysFinishedTutorials(bool connected, string menuAndShop, string social)
	{
		using (Run run = new Run())
		{
			// All three tutorials are marked finished (1) before the reset.
			SaveProfile(run, "playerprofile.xml", "TutorialMenu=\"0\" TutorialShop=\"0\" TutorialSocial=\"0\"", "TutorialMenu=\"1\" TutorialShop=\"1\" TutorialSocial=\"1\"");
			if (connected) run.Do("pref FacebookConnected 1");
			run.Do("load Title", "wait 3", "send TitleManager ClickButton buttonResetTutorial");
			string profile = run.File("Data/playerprofile.xml");
			// The reset sets the menu and shop tutorials to 2. The social tutorial is set to 2
			// only with the connected pref, otherwise to 0.
			Assert.Contains("TutorialMenu=\"" + menuAndShop + "\" TutorialShop=\"" + menuAndShop + "\" TutorialSocial=\"" + social + "\"", profile);
			Assert.True(run.Find<TitleManager>().resetTutorial.active);
			run.NoErrors();
		}
	}

	[Fact]
	public void ResetGameKeepsJewelsFlagsAndTutorials()
	{
		using (Run run = new Run())
		{
			// The saved profile has TH at level 4, shop tutorial 3, the menu bonus taken and ads
			// removed, with 5 money and 7 jewels.
			SaveProfile(run, "playerprofile.xml", "Language=\"EN\" Level=\"1\"", "Language=\"TH\" Level=\"4\"",
				"TutorialMenu=\"0\" TutorialShop=\"0\" TutorialSocial=\"0\" GetBonusMenu=\"0\"", "TutorialMenu=\"1\" TutorialShop=\"3\" TutorialSocial=\"1\" GetBonusMenu=\"1\"",
				"RemoveAd=\"0\"", "RemoveAd=\"1\"");
			SaveProfile(run, "ShopProfile.xml", "<Money>1000</Money>", "<Money>5</Money>", "<Jewel>0</Jewel>", "<Jewel>7</Jewel>");
			// The first answer leaves the money at 5; the second confirms the reset.
			run.Do("load Title", "wait 3", "send TitleManager ClickButton buttonResetGame", "send TitleManager ClickButton buttonAskReset[0]");
			Assert.Contains("<Money>5</Money>", run.File("Data/ShopProfile.xml"));
			run.Do("send TitleManager ClickButton buttonResetGame", "send TitleManager ClickButton buttonAskReset[1]");
			string profile = run.File("Data/playerprofile.xml"), shop = run.File("Data/ShopProfile.xml");
			// The reset keeps the language, jewels, ad removal, menu bonus and a shop tutorial of
			// 3. Level and money return to the template values, the finished menu tutorial becomes
			// 2 and social goes back to 0.
			Assert.Contains("Language=\"TH\" Level=\"1\"", profile);
			Assert.Contains("TutorialMenu=\"2\" TutorialShop=\"3\" TutorialSocial=\"0\" GetBonusMenu=\"1\"", profile);
			Assert.Contains("RemoveAd=\"1\"", profile);
			Assert.Contains("<Money>1000</Money>", shop);
			Assert.Contains("<Jewel>7</Jewel>", shop);
			run.NoErrors();
		}
	}

	[Fact]
	public void PlayShowsTheStoryFirstThenTheMenu()
	{
		using (Run run = new Run())
		{
			// A first Play goes to the Story scene, marks story 1 as passed and stores StoryID 1.
			run.Do("load Title", "wait 3", "send TitleManager ClickButton buttonPlay", "wait 3");
			Assert.True(run.Printed("Scene 'Story' is not built here"));
			Assert.Contains("<Story id=\"1\" hasPass=\"1\"", run.File("Data/StoryProfile.xml"));
			Assert.Equal(1, PlayerPrefs.GetInt("StoryID"));
			run.NoErrors();
		}
	}

	[Fact]
	public void PlayAfterTheStoryOpensTheMenu()
	{
		using (Run run = new Run())
		{
			// Once the story is passed, Play stays on Title for a moment and then opens NewMenu.
			SaveProfile(run, "StoryProfile.xml", "hasPass=\"0\"", "hasPass=\"1\"");
			run.Do("load Title", "wait 3", "send TitleManager ClickButton buttonPlay");
			Assert.Equal("Title", Application.loadedLevelName);
			run.Do("wait 3");
			Assert.Equal("NewMenu", Application.loadedLevelName);
			run.NoErrors();
		}
	}

	[Fact]
	public void StoryReplayTeaserAndMoreGames()
	{
		using (Run run = new Run())
		{
			run.Do("load Title", "wait 3", "send TitleManager ClickButton buttonTeaser", "send TitleManager ClickButton buttonMoreGame");
			Assert.True(run.Printed("OpenURL: http://youtu.be/"));
			Assert.True(run.Printed("Chartboost.showMoreApps"));
			// Replaying the story sets Special and leaves hasPass at "0".
			run.Do("send TitleManager ClickButton buttonStory", "wait 3");
			Assert.True(run.Printed("Scene 'Story' is not built here"));
			Assert.Equal(1, PlayerPrefs.GetInt("Special"));
			Assert.Contains("hasPass=\"0\"", run.File("Data/StoryProfile.xml"));
			run.NoErrors();
		}
	}

	[Fact]
	public void ExitAsksThenLogsOutAndQuits()
	{
		using (Run run = new Run())
		{
			run.Do("load Title", "wait 3", "key Escape");
			TitleManager title = run.Find<TitleManager>();
			Assert.True(title.askExitPanel.active);
			run.Do("send TitleManager ClickButton buttonAskExit[0]");
			Assert.False(title.askExitPanel.active);
			// Confirming exit logs out, and the quit comes only after a delay, which the 2 s wait
			// covers.
			run.Do("send TitleManager ClickButton buttonExit", "send TitleManager ClickButton buttonAskExit[1]");
			Assert.False(EngineHost.QuitCalled);
			run.Do("wait 2");
			Assert.True(EngineHost.QuitCalled);
			Assert.False(PlayBento.Social.IsLoggedIn);
			run.NoErrors();
		}
	}

	[Fact]
	public void WebPageProfileHandlers()
	{
		using (Run run = new Run())
		{
			run.Do("load Title", "send DataManager ResetProfile");
			Assert.Equal("EN", DataManager.player.profile[0].Language);
			// A "null" reply triggers an insert with an empty id.
			run.Do("wait 1", "send DataManager LoadProfileHandler \"null\"");
			Assert.True(run.Printed("ExternalCall: executeSQL(INSERT INTO xml (fbid) VALUES('')"));
			// The saved XML is changed to TH, its quotes are escaped and line breaks are removed
			// so it fits inside the JSON string of the reply.
			string profile = run.File("Data/playerprofile.xml").Replace("Language=\"EN\"", "Language=\"TH\"").Replace("\"", "\\\"").Replace("\r", "").Replace("\n", "");
			run.Do("send DataManager LoadProfileHandler \"{\"DataReturn\":[{\"0\":\"" + profile + "\"}]}\"");
			Assert.Equal("TH", DataManager.player.profile[0].Language);
			// ResetProfile goes back to EN and deletes the saved profile file.
			run.Do("send DataManager ResetProfile");
			Assert.Equal("EN", DataManager.player.profile[0].Language);
			Assert.False(File.Exists(Path.Combine(run.Dir, "Data/playerprofile.xml")));
			run.NoErrors();
		}
	}

	[Fact]
	public void TextsByLanguageAndDuplicatesReported()
	{
		using (Run run = new Run())
		{
			run.Do("load Title", "wait 1");
			Assert.Equal("Are you sure?", TextManager.GetText("AreYouSure"));
			TextManager.currentLang = "TH";
			Assert.Equal("แน่ใจหรือไม่?", TextManager.GetText("AreYouSure"));
			// Running Init again reports duplicate keys and keeps the loaded texts.
			run.Do("send TextManager Init");
			Assert.True(run.Printed("TextManager: Init: Duplicate key"));
			Assert.Equal("แน่ใจหรือไม่?", TextManager.GetText("AreYouSure"));
			run.NoErrors();
		}
	}
}
