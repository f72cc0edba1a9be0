/*
 * Drives the Game scene through the Run harness. Each test builds a fresh run and writes the saved
 * profiles into the run's Data folder before the scene loads. It then issues text commands (tap,
 * wait, send, key, pref) and inspects the live GameManager, GuiGameControl and NPCControl
 * components. Play is the central loop: it advances the game until a condition holds, stepping
 * through any open dialog and recording its id in dialogs, which several tests compare with
 * expected sequences. EndDay forces the end of a day through reflection, and results are read back
 * from the XML files the game writes into the run folder.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

public class GameTests
{
	/// <summary>
	/// Dialog ids that Play has stepped through, in order. An id is added only when it differs from
	/// the last one recorded, so a dialog that stays open across several NextDialog sends appears
	/// once. xUnit creates a new GameTests instance per test, so the list starts empty in every
	/// test.
	/// </summary>
	readonly List<string> dialogs = new List<string>();

	/// <summary>
	/// Looked up again on every access, so after a scene reload it yields the new scene's
	/// GameManager, or null while none exists. Tests keep the old instance in a local when they
	/// need to compare the two.
	/// </summary>
	static GameManager Manager { get { return (GameManager)UnityEngine.Object.FindObjectOfType(typeof(GameManager)); } }
	static GuiGameControl Gui { get { return (GuiGameControl)UnityEngine.Object.FindObjectOfType(typeof(GuiGameControl)); } }
	/// <summary>
	/// Finds the object by its GameObject name; if no object has that name, GameObject.Find returns
	/// null and GetComponent throws.
	/// </summary>
	static NPCControl Npc(string name) { return GameObject.Find(name).GetComponent<NPCControl>(); }
	/// <summary>
	/// Returns whichever NPCControl the engine finds first; tests use it as an arbitrary customer
	/// once the day has started.
	/// </summary>
	static NPCControl First() { return (NPCControl)UnityEngine.Object.FindObjectOfType(typeof(NPCControl)); }

	// The saved level profile: one unlocked level per star count given.
	static void Levels(Run run, params int[] stars)
	{
		// Ids count up from 1 and every level is unlocked; for example, stars {1, 0} gives id 1
		// with Star 1 and id 2 with Star 0.
		string xml = "<LevelProfile><Levels>";
		for (int i = 0; i < stars.Length; i++) xml += "<Level id=\"" + (i + 1) + "\" Score=\"0\" Star=\"" + stars[i] + "\" Unlock=\"true\" />";
		// Creates the Data folder that Profile later writes into without creating it, so Levels
		// must run before any Profile call.
		Directory.CreateDirectory(Path.Combine(run.Dir, "Data"));
		File.WriteAllText(Path.Combine(run.Dir, "Data", "LevelProfile.xml"), xml + "</Levels></LevelProfile>");
	}

	// A saved profile as its template has it, each line edited.
	static void Profile(Run run, string name, Func<string, string> edit)
	{
		// The template is read from next to the test binaries. The edit is applied to each text
		// line on its own, so a replacement can only match text within a single line.
		string source = Path.Combine(AppContext.BaseDirectory, "Resources", "Template", name + ".xml");
		File.WriteAllLines(Path.Combine(run.Dir, "Data", name + ".xml"), File.ReadAllLines(source).Select(edit));
	}

	// Items bought in the shop (equipment also worn).
	static void Owned(Run run, params string[] ids)
	{
		// A line belongs to an item when it contains id="<id>" including the closing quote, so
		// Hat1 does not match a longer id such as Hat10. On such lines both the Status and HasItem
		// flags go from 0 to 1; all other lines pass through unchanged.
		Profile(run, "ShopProfile", l => ids.Any(id => l.Contains("id=\"" + id + "\"")) ? l.Replace("Status=\"0\"", "Status=\"1\"").Replace("HasItem=\"0\"", "HasItem=\"1\"") : l);
	}

	// A fresh run on a day the profile has unlocked, with more saved state first if given.
	static Run Day(int level, Action<Run> state = null, int seed = 0)
	{
		Run run = new Run();
		// new int[level] holds level zeros, so days 1 to level are unlocked with no stars; for
		// example, Day(3) unlocks days 1, 2 and 3.
		Levels(run, new int[level]);
		// Runs after the level profile exists and before the scene loads, so the game reads the
		// edited files when it starts.
		if (state != null) state(run);
		run.Do("seed " + seed, "pref SelectedLevel " + level, "load Game");
		return run;
	}

	// Plays on until the condition holds and no dialog is open, stepping through each dialog (its id noted).
	void Play(Run run, Func<bool> until, float seconds)
	{
		// The deadline uses real time, which Time.timeScale does not scale, so a paused game still
		// times out.
		float end = Time.realtimeSinceStartup + seconds;
		// && binds tighter than ||, so the loop keeps going while a dialog is open even after the
		// condition holds; Play therefore never returns with a dialog showing. A null Gui, as
		// during a scene change, counts as no dialog.
		while (Gui != null && Gui.dialogPanel.active || !until())
		{
			// Checked at the start of every pass, so a condition that never holds fails the test
			// instead of looping forever.
			Assert.True(Time.realtimeSinceStartup < end, "timed out");
			if (Gui == null || !Gui.dialogPanel.active) { run.Do("wait 0.1"); continue; }
			// Compares only with the last recorded id, so the same dialog reached again after
			// another dialog is recorded again.
			if (dialogs.LastOrDefault() != Gui.dialogID) dialogs.Add(Gui.dialogID);
			run.Do("send GuiGameControl NextDialog");
		}
	}

	// Ends the day at once with these totals, before the first customer comes in.
	static void EndDay(Run run, int happy, int money)
	{
		// The first wait lets the scene start before the totals are set.
		run.Do("wait 0.1");
		Manager.totalHappy = happy;
		Manager.totalMoney = money;
		// gameTime is not public, so it is set through reflection. 1000 is taken as past the end
		// of the day. The next wait gives GameManager a chance to act on it, and the assert
		// confirms that it reached time-up.
		typeof(GameManager).GetField("gameTime", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(Manager, 1000f);
		run.Do("wait 0.1");
		Assert.True(Manager.isTimeUp);
	}

	// The boy of the first day: the info desk, his shelf point, the counter.
	void ServeTheTutorialBoy(Run run)
	{
		// Each step waits for the game's own state before tapping: someone in the asking queue,
		// then the boy asking for a book, then someone in the buying queue, and finally the
		// tutorial flag clearing.
		Play(run, () => Manager.queueAsking.Count > 0, 30);
		run.Do("tap AskInfo");
		NPCControl boy = Npc("tutorial1");
		Play(run, () => boy.npcState == NPCControl.StateBehaviour.AskBook, 30);
		// The shelf's stand point is found as a sibling of the boy's reading point, under the same
		// parent.
		run.Do("tap " + boy.readingPoint.transform.parent.name + "/StandPoint");
		Play(run, () => Manager.queueBuying.Count > 0, 30);
		run.Do("tap Counter");
		Play(run, () => !Manager.haveTutorial, 30);
	}

	[Fact]
	public void FirstDayTheBoyIsServedAtDeskShelfAndCounterThenCustomersCome()
	{
		using (Run run = Day(1))
		{
			// Waits for the first dialog so that the portrait material is checked while it is on
			// screen.
			run.Do("until GuiGameControl.dialogPanel.active == True 10", "wait 0.1");
			Material picture = Gui.characterImg.material;
			run.Do("wait 0.1");
			// The portrait must keep the same Material instance from one frame to the next.
			Assert.Same(picture, Gui.characterImg.material);
			Play(run, () => Manager.queueAsking.Count > 0, 30);
			run.Do("tap AskInfo");
			NPCControl boy = Npc("tutorial1");
			// Waits until the boy is clearing. The tap on the counter that follows must leave him
			// no longer clearing, and ServeTheTutorialBoy then serves him from the start.
			Play(run, () => boy.isClearing, 30);
			run.Do("tap Counter", "wait 0.1");
			Assert.False(boy.isClearing);
			ServeTheTutorialBoy(run);
			// Exactly seven dialogs, tutorial1-1- to tutorial1-7-, in order.
			Assert.Equal(Enumerable.Range(1, 7).Select(i => "tutorial1-" + i + "-"), dialogs);
			Assert.Equal(5, Manager.totalHappy);
			// A single served customer earns between 500 and 699.
			Assert.InRange(Manager.totalMoney, 500, 699);
			Play(run, () => Manager.countNPCInScene >= 3, 30);
			// Once the tutorial ends, every object tagged NPC must be a Boy, a Girl or the
			// tutorial boy.
			Assert.All(GameObject.FindGameObjectsWithTag("NPC"), n => Assert.Contains(n.name, new[] { "Boy", "Girl", "tutorial1" }));
			run.NoErrors();
		}
	}

	[Fact]
	public void AnUnservedCustomerLosesMoodAndLeavesUnhappy()
	{
		using (Run run = Day(2))
		{
			// Waits for the day clock to pass 0.015 before picking a customer, as the other day-2
			// tests do.
			Play(run, () => Manager.GetGameTime() > 0.015f, 10);
			NPCControl first = First();
			// Uses Unity's equality, which is true once the object has been destroyed; the test
			// still reads the mood through the kept reference below.
			Play(run, () => first == null, 120);
			Assert.True(first.GetCharacterMood() <= 0);
			Assert.False(Manager.isPerfectly);
			Assert.Equal(0, Manager.totalMoney);
			run.NoErrors();
		}
	}

	[Theory]
	[InlineData(2, "delivery_tutorial", "DeliveryTutorial", 50)]
	[InlineData(3, "sitting_tutorial", "SittingTutorial", 30)]
	[InlineData(4, "talking_tutorial", "TalkingTutorial", 30)]
	[InlineData(5, "crying_tutorial", "CryingTutorial", 30)]
	[InlineData(6, "kid_tutorial", "KidTutorial", 30)]
	public void DisturbingCustomersShowTheirTutorialAndAreClearedByATap(int level, string name, string tutorial, int happy)
	{
		using (Run run = Day(level))
		{
			Play(run, () => dialogs.Contains(tutorial), 120);
			NPCControl npc = Npc(name);
			// The tap target depends on the day: day 2 uses the delivery point, and day 6 uses
			// whichever of the two playing points currently holds this NPC. The other days use the
			// shelf stand point next to the NPC's reading point.
			string spot = level == 2 ? "DeliveryPoint" : level == 6
				? new[] { "PlayingPoint1", "PlayingPoint2" }.First(p => GameObject.Find(p).GetComponent<NpcStandPoint>().GetNPC() == npc.gameObject)
				: npc.readingPoint.transform.parent.name + "/StandPoint";
			// The gain is measured from the happiness at the time of the tap, because customers
			// served earlier may already have added some.
			int before = Manager.totalHappy;
			run.Do("tap " + spot);
			Play(run, () => Manager.totalHappy >= before + happy, 20);
			if (level == 6)
			{
				Play(run, () => npc == null, 30);
				// Once the kid has gone, runPlayingPoint must hold two entries.
				Assert.Equal(2, Manager.runPlayingPoint.Count);
			}
			run.NoErrors();
		}
	}

	[Theory]
	[InlineData(7, "xmasMoneyBonus")]
	[InlineData(8, "xmasHappyBonus")]
	public void SantaGivesHisMoneyOrHeartBonusWhileHeStays(int level, string bonus)
	{
		using (Run run = Day(level))
		{
			// Reads the bonus flag by its public field name, so one theory covers both bonuses.
			FieldInfo on = typeof(GameManager).GetField(bonus);
			Play(run, () => (bool)on.GetValue(Manager), 120);
			if (level == 8)
			{
				run.Do("wait 1");
				// While the heart bonus is on, every NPC in the scene has a mood of 100.
				Assert.All(GameObject.FindGameObjectsWithTag("NPC"), n => Assert.Equal(100f, n.GetComponent<NPCControl>().GetCharacterMood()));
			}
			Play(run, () => !(bool)on.GetValue(Manager), 30);
			// Day 7 expects the SantaTutorial dialog, and day 8 expects its own day8- dialog.
			Assert.Contains(level == 7 ? "SantaTutorial" : "day8-", dialogs);
			run.NoErrors();
		}
	}

	[Fact]
	public void TheBusinessManComesIn()
	{
		using (Run run = Day(8))
		{
			Play(run, () => GameObject.Find("BusinessMan") != null, 120);
			run.NoErrors();
		}
	}

	[Fact]
	public void NewStoreAccessoryDailyAndThiefDialogs()
	{
		// The toy is owned before the day starts, and seed 9 is used.
		using (Run run = Day(2, r => Owned(r, "toy"), 9))
		{
			run.Do("wait 0.1");
			// Money is set after a short wait so that the thief event's effect shows as a drop
			// from 1000 to 500.
			Manager.totalMoney = 1000;
			Play(run, () => dialogs.Contains("theif_event"), 90);
			// The owned toy's accessory dialog comes first, then the day's own dialog.
			Assert.Equal(new[] { "toy", "day2-" }, dialogs.Take(2));
			Assert.Equal(500, Manager.totalMoney);
			// After its dialog is shown, the toy's HasTutorial flag is saved as 1.
			Assert.Contains("id=\"toy\" HasItem=\"1\" HasTutorial=\"1\"", run.File("Data/ShopProfile.xml"));
			run.NoErrors();
		}
	}

	[Fact]
	public void SkillsTakeEffectAreConsumedAndSaved()
	{
		using (Run run = Day(2, r => Owned(r, "Special1", "Special2", "Special3")))
		{
			Play(run, () => Manager.GetGameTime() > 0.015f, 10);
			NPCControl npc = First();
			// Waits for the mood to drop below 100, so that the skills restoring it to 100 can be
			// seen.
			Play(run, () => npc.GetCharacterMood() < 100, 60);
			run.Do("send GuiGameControl UseSkill skill[0]", "send GuiGameControl UseSkill skill[1]", "send GuiGameControl UseSkill skill[2]");
			Assert.NotNull(run.Find<ScreenEffect>());
			run.Do("wait 0.5");
			Assert.Equal(new[] { true, true, true }, Manager.activeSkill);
			Assert.True(Gui.fxStopTime.active);
			Assert.All(Gui.skill, s => Assert.False(s.GetComponent<Collider>().enabled));
			// The saved shop profile no longer has any owned item, so all three skills were taken
			// out of the save as soon as they were used.
			Assert.DoesNotContain("HasItem=\"1\"", run.File("Data/ShopProfile.xml"));
			// The clock's text is captured and compared again after 5 seconds to show that time
			// stands still while the skills run.
			string stopped = run.Show("GameManager.gameTime");
			Assert.Equal(100f, npc.GetCharacterMood());
			int money = Manager.totalMoney;
			npc.AddPointAndMoney();
			// Serving a customer while the skills are active adds at least 2000 money.
			Assert.True(Manager.totalMoney - money >= 2000);
			run.Do("wait 5");
			Assert.Equal(stopped, run.Show("GameManager.gameTime"));
			Play(run, () => !Manager.activeSkill.Contains(true), 40);
			// After the skills end and the scene reloads, the buttons stay disabled and show the
			// 1C sprite. Using skill 2 again does not activate it, because the item was consumed.
			run.Do("load Game", "wait 0.1");
			Assert.All(Gui.skill, s => Assert.False(s.GetComponent<Collider>().enabled));
			Assert.Equal("1C", Gui.skill[0].transform.FindChild("Background").GetComponent<UISprite>().spriteName);
			run.Do("send GuiGameControl UseSkill skill[2]", "wait 0.5");
			Assert.False(Manager.activeSkill[2]);
			run.NoErrors();
		}
	}

	[Fact]
	public void PauseResumeRestartAndQuit()
	{
		using (Run run = Day(2))
		{
			Play(run, () => Manager.GetGameTime() > 0.015f, 10);
			run.Do("key Escape");
			Assert.True(Manager.isPause && Gui.pausePanel.active && Time.timeScale == 0);
			run.Do("send GuiGameControl ResumeGame", "wait 0.3");
			Assert.False(Manager.isPause || Gui.pausePanel.active || Time.timeScale == 0);
			// Keeps the current manager so the test can tell whether the restart replaced it.
			GameManager day = Manager;
			run.Do("send GuiGameControl PauseGame", "send GuiGameControl RestartGame", "send GuiGameControl ClickConfirm ButtonNo", "wait 3");
			Assert.False(Gui.confirmPanel.active);
			// After No, the same manager is still alive and still paused.
			Assert.True(day != null && day.isPause);
			run.Do("send GuiGameControl RestartGame", "send GuiGameControl ClickConfirm ButtonYes", "wait 3");
			// After Yes, the old reference compares equal to null because it was destroyed, and a
			// new Game scene manager exists.
			Assert.True(day == null && Manager != null && Application.loadedLevelName == "Game");
			Play(run, () => Manager.GetGameTime() > 0.015f, 10);
			run.Do("send GuiGameControl PauseGame", "send GuiGameControl QuitGame");
			// Errors are checked before the quit is confirmed and the Game scene is left.
			run.NoErrors();
			run.Do("send GuiGameControl ClickConfirm ButtonYes", "wait 3");
			Assert.Equal("NewMenu", Application.loadedLevelName);
		}
	}

	[Fact]
	public void EndOfTheFirstDaySavesScoreStarsMoneyAndUnlocksDayTwo()
	{
		using (Run run = Day(1))
		{
			// The social state is seeded with a player whose score is 0, and the connected pref is
			// set, so the day's score should reach the friends list.
			PlayBento.Social.LoadState("{\"player\":{\"id\":\"me\",\"score\":0}}");
			run.Do("pref FacebookConnected 1");
			ServeTheTutorialBoy(run);
			Play(run, () => Manager.isTimeUp, 200);
			GameManager day = Manager;
			// Happiness from 20 to 29 is the two-star band checked in the saved level line below.
			Assert.True(day.totalHappy >= 20 && day.totalHappy < 30);
			// Integer arithmetic throughout; for example, happy 25 and money 1234 give 1234/10 =
			// 123, then 25 * 123 = 3075, then 3075/5 = 615.
			Assert.Equal(day.totalHappy * (day.totalMoney / 10) / 5, day.totalScore);
			Assert.Contains("<Level id=\"1\" Score=\"" + day.totalScore + "\" Star=\"2\" Unlock=\"true\" />", run.File("Data/LevelProfile.xml"));
			Assert.Contains("<Level id=\"2\" Score=\"0\" Star=\"0\" Unlock=\"true\" />", run.File("Data/LevelProfile.xml"));
			// The money bonus is 15% from 2000 up and 10% below, truncated; for example, 1500
			// gives 150 and 2000 gives 300.
			Assert.Equal((int)(day.totalMoney * (day.totalMoney >= 2000 ? 0.15f : 0.1f)), day.addMoney);
			// The saved money is the starting 1000 plus the bonus.
			Assert.Contains("<Money>" + (1000 + day.addMoney) + "</Money>", run.File("Data/ShopProfile.xml"));
			Assert.Contains("<Happy>" + day.totalHappy + "</Happy>", run.File("Data/ShopProfile.xml"));
			Assert.Contains("firstday", run.File("Data/AchievementProfile.xml"));
			Assert.DoesNotContain("perfectday", run.File("Data/AchievementProfile.xml"));
			PlayBento.Social.GetTopFriend(1, () => { });
			Assert.Equal(day.totalScore, PlayBento.Social.TopFriends[0].score);
			run.NoErrors();
		}
	}

	[Fact]
	public void ResultScreenSharesShowsMoodAndGoesBackToTheMenu()
	{
		using (Run run = Day(2))
		{
			// Nobody is served on this day, so the score shown is 0.
			Play(run, () => Manager.isTimeUp && Gui.buttonNextToShare.active, 200);
			Assert.Equal("0", Gui.scoreLabel.text);
			run.Do("send GuiGameControl ClickButton buttonNextToShare", "wait 1", "send GuiGameControl ClickButton buttonFacebookShare");
			// While not connected, the share opens a web dialog through OpenURL instead of the
			// feed call.
			Assert.True(run.Printed("OpenURL: https://www.facebook.com/dialog/feed?") && !run.Printed("FB.Feed"));
			run.Do("pref FacebookConnected 1", "send GuiGameControl ClickButton buttonFacebookShare", "send GuiGameControl ClickButton buttonTwitterShare");
			// While connected, the feed call is made and the shared text includes the 0 score and
			// level 1-2; the second share button opens its own URL.
			Assert.True(run.Printed("FB.Feed") && run.Printed("scored 0 on level 1-2") && run.Printed("OpenURL: https://twitter.com/share?"));
			run.Do("send GuiGameControl ClickButton buttonNextToMood", "wait 1");
			// A zero-score day plays the sad animation on the result character.
			Assert.True(Gui.resultTida.GetComponent<Animation>().IsPlaying("sad"));
			run.NoErrors();
			run.Do("wait 8");
			// After about 8 seconds the result screen returns to the menu by itself.
			Assert.Equal("NewMenu", Application.loadedLevelName);
		}
	}

	[Fact]
	public void WornCostumeAndStoreAccessoriesTakeEffect()
	{
		string[] accessories = { "camera", "scanner", "toy", "computer", "wallpaper", "aircondition", "musicbox" };
		using (Run run = Day(2, r =>
		{
			Owned(r, accessories.Concat(new[] { "Hat1", "Body2", "Shoes1", "Acc1" }).ToArray());
			// The player's base Speed is raised from 1 to 3 and Serve from 1 to 2 in the saved
			// profile.
			Profile(r, "playerprofile", l => l.Replace(" Speed=\"1\"", " Speed=\"3\"").Replace(" Serve=\"1\"", " Serve=\"2\""));
		}, 9))
		{
			run.Do("wait 0.5");
			Transform body = GameObject.Find("Tida/TidaBody").transform;
			foreach (string item in new[] { "Hat1", "Body2", "Shoes1" })
				Assert.Same(body.FindChild("Head"), GameObject.Find(item + "(Clone)").GetComponent<SkinnedMeshRenderer>().bones[0]);
			// The accessory is parented directly to the body transform instead.
			Assert.Same(body, GameObject.Find("Acc1(Clone)").transform.parent);
			PlayerControl tida = GameObject.Find("Tida").GetComponent<PlayerControl>();
			Assert.Same(tida.tidaTex[0], tida.tidaMat.mainTexture);
			Assert.Equal(10f, tida.charSetting.Speed);
			// Rounded to three decimals before comparing, so float noise does not fail the check.
			Assert.Equal(new[] { 0.85f, 1.7f, 0.85f, 1f }, new[] { tida.timeClearCounter, tida.timeClearShelf, tida.timeClearAskInfo, tida.timeClearCrying }.Select(t => (float)Math.Round(t, 3)));
			Assert.Equal(2f, GameObject.Find("Cashier").GetComponent<Animation>()["Cashier"].speed);
			GameManager day = Manager;
			Assert.True(day.haveCamera && day.haveToy && day.cameraObj.active && day.scannerObj.active && day.computerObj.active && day.airConObj.active && day.audioObj.active);
			// haveTheifEvent is read through the evaluator's text form.
			Assert.Equal("False", run.Show("GameManager.haveTheifEvent"));
			Assert.Equal(4, day.countItemHappy);
			Assert.Equal(5, day.IncreaseBuyChance);
			Assert.Same(day.wallpaperTex[1], day.wallpaperMat.mainTexture);
			Play(run, () => Manager.GetGameTime() > 0.015f, 20);
			// One dialog for each owned accessory in the listed order, then the day's dialog.
			Assert.Equal(accessories.Concat(new[] { "day2-" }), dialogs);
			run.NoErrors();
		}
	}

	[Fact]
	public void StandPointControlGivesTheFirstFreePoint()
	{
		using (Run run = Day(1))
		{
			run.Do("wait 0.1");
			StandPointControl counter = GameObject.Find("Counter").GetComponent<StandPointControl>();
			Assert.True(counter.hasAvailableStandPoint());
			// Each call hands out the first free point and keeps it taken, so two calls in a row
			// give NPCStandPoint1 and then NPCStandPoint2.
			Assert.Equal("NPCStandPoint1", counter.getAvailableStandPoint().getStandPoint().name);
			Assert.True(counter.hasAvailableStandPoint());
			Assert.Equal("NPCStandPoint2", counter.getAvailableStandPoint().getStandPoint().name);
			// Three more calls take points 3 to 5; after five calls the counter has none left.
			for (int i = 3; i <= 5; i++) counter.getAvailableStandPoint();
			Assert.False(counter.hasAvailableStandPoint());
			// The delivery point returns null instead of a stand point.
			Assert.Null(GameObject.Find("DeliveryPoint").GetComponent<StandPointControl>().getAvailableStandPoint());
			run.NoErrors();
		}
	}

	[Theory]
	[InlineData(80f, 5)]
	[InlineData(60f, 4)]
	[InlineData(40f, 3)]
	[InlineData(20f, 2)]
	[InlineData(10f, 1)]
	[InlineData(8f, -1)]
	[InlineData(0f, -5)]
	public void MoodGivesHappyPointsOnceAndMoneyOnlyWhenNotAngry(float mood, int points)
	{
		using (Run run = Day(2))
		{
			Play(run, () => Manager.GetGameTime() > 0.015f, 10);
			NPCControl npc = First();
			// characterMood is not public, so it is set through reflection.
			typeof(NPCControl).GetField("characterMood", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(npc, mood);
			Manager.totalHappy = 10;
			// Called twice to show that the happy points are added only once, giving 10 + points.
			npc.AddPointAndMoney();
			npc.AddPointAndMoney();
			Assert.Equal(10 + points, Manager.totalHappy);
			// Any mood above 0 earns 500 to 699 money, even mood 8 with its -1 points; mood 0
			// earns nothing and clears isPerfectly.
			Assert.InRange(Manager.totalMoney, mood > 0 ? 500 : 0, mood > 0 ? 699 : 0);
			Assert.Equal(mood > 0, Manager.isPerfectly);
		}
	}

	[Theory]
	[InlineData(9, 0)]
	[InlineData(10, 1)]
	[InlineData(20, 2)]
	[InlineData(30, 3)]
	public void StarsAndMoneyBonusFollowTheStageThresholds(int happy, int stars)
	{
		using (Run run = Day(1))
		{
			EndDay(run, happy, 1000);
			// With money 1000 the score is happy * (1000/10) / 5 = happy * 20; for example, happy
			// 10 gives 200. Stars come at happy 10, 20 and 30.
			Assert.Contains("<Level id=\"1\" Score=\"" + happy * 20 + "\" Star=\"" + stars + "\"", run.File("Data/LevelProfile.xml"));
			// The money bonus asserted here is 50 for each star.
			Assert.Equal(50 * stars, Manager.addMoney);
		}
	}

	[Theory]
	[InlineData(new[] { 0 }, 1, 10, 2)]
	[InlineData(new[] { 0 }, 1, 9, 1)]
	[InlineData(new[] { 0, 0, 0 }, 2, 10, 3)]
	[InlineData(new[] { 1, 1, 1, 1, 0 }, 5, 15, 6)]
	[InlineData(new[] { 1, 1, 1, 0, 0 }, 5, 15, 5)]
	public void TheNextDayOpensByAStarAndTheNextWeekByStarPoints(int[] stars, int level, int happy, int levels)
	{
		// Uses a plain Run instead of Day, so that each case can give its own star counts.
		using (Run run = new Run())
		{
			Levels(run, stars);
			run.Do("pref SelectedLevel " + level, "load Game");
			// For example, day 1 ending with happy 10 earns a star and adds day 2, while happy 9
			// does not. On day 5, happy 15 earns one star: the case whose stars then add up to 5
			// gets a sixth day, and the case that reaches 4 does not.
			EndDay(run, happy, 100);
			Assert.Equal(levels, DataManager.levelProfile.levelList.Count);
			Assert.Contains("<Level id=\"" + levels + "\"", run.File("Data/LevelProfile.xml"));
		}
	}

	[Theory]
	[InlineData(0, false, 1)]
	[InlineData(2, true, 0)]
	public void TheCheerPopupComesAfterThreeLowDays(int lowDays, bool cheer, int counted)
	{
		// Presets the saved count of low days before day 1.
		using (Run run = Day(1, r => Profile(r, "playerprofile", l => l.Replace("CountingLowScore=\"0\"", "CountingLowScore=\"" + lowDays + "\""))))
		{
			// Happy 15 is a low day here: with no earlier low days the count becomes 1 and no
			// popup shows. With two earlier low days the popup shows and the saved count is set to
			// 0.
			EndDay(run, 15, 100);
			Assert.Equal(cheer, Manager.showCheerPopUp);
			Assert.Contains("ShowCheerPopUp=\"" + (cheer ? 1 : 0) + "\" CountingLowScore=\"" + counted + "\"", run.File("Data/playerprofile.xml"));
		}
	}

	[Fact]
	public void ABuyerFacingAFullCounterQueueLeavesAngry()
	{
		using (Run run = Day(2))
		{
			Play(run, () => Manager.GetGameTime() > 0.015f, 10);
			NPCControl npc = First();
			// Five placeholder objects fill the buying queue.
			for (int i = 0; i < 5; i++) Manager.queueBuying.Add(new GameObject("Waiting"));
			Manager.totalHappy = 10;
			npc.npcState = NPCControl.StateBehaviour.BuyBook;
			run.Do("wait 0.2");
			Assert.Equal(NPCControl.StateBehaviour.WalkOut, npc.npcState);
			Assert.Equal(5, Manager.totalHappy);
			// The customer walks out and costs 5 happiness; the queue still holds 5, so he was
			// never added to it.
			Assert.Equal(5, Manager.queueBuying.Count);
		}
	}
}
