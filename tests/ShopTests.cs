/*
 * Drives the title, menu and shop scenes through the same Run harness. Fixed command arrays reach
 * the menu, step through or close the menu tutorial, and close the shop tutorial. Shop() combines
 * them to open the shop with the menu tutorial dismissed, and most shop tests then close the shop
 * tutorial as well. Helpers read state either from live components or from Show's text form, so
 * values are compared as strings such as "True", "0" or "10000". Saved effects are checked in the
 * XML profiles in the run folder, and ad, store and share hooks through printed engine output.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class ShopTests
{
	/// <summary>
	/// The Title scene loads and runs for a second before the menu loads.
	/// </summary>
	static readonly string[] ToMenu = { "load Title", "wait 1", "load NewMenu", "wait 0.1" };
	/// <summary>
	/// ButtonNextMenu1 is sent twice: the first send keeps panel 0 open with its greeting, and the
	/// second moves on to panel 1.
	/// </summary>
	static readonly string[] MenuTutorial = { "send TutorialManager OnClickNext ButtonNextMenu1", "send TutorialManager OnClickNext ButtonNextMenu1",
		"send TutorialManager OnClickNext ButtonNextMenu2", "send TutorialManager OnClickNext ButtonNextMenu3", "send TutorialManager OnClickNext ButtonNextMenu4",
		"send TutorialManager OnClickNext ButtonNextMenu5", "send TutorialManager OnClickNext ButtonNextMenu6" };
	/// <summary>
	/// Closing needs the confirmation; Yes ends the tutorial.
	/// </summary>
	static readonly string[] CloseMenuTutorial = { "send TutorialManager OnClose ButtonCloseMenu", "send TutorialManager ClickConfirm ButtonYes" };
	/// <summary>
	/// The shop version also dismisses the dialog that follows through dialogButton.
	/// </summary>
	static readonly string[] CloseShopTutorial = { "send TutorialManager OnClose ButtonCloseShop", "send TutorialManager ClickConfirm ButtonYes",
		"send ShopManager ClickButton dialogButton" };

	// The menu (its tutorial closed), then the shop through the popup, its curtain open.
	static Run Shop()
	{
		Run run = new Run();
		run.Do(ToMenu);
		run.Do(CloseMenuTutorial);
		// The 2-second wait lets the shop's curtain open before tests act.
		run.Do("send PopUpManager GoToShop", "wait 2");
		return run;
	}

	/// <summary>
	/// An item counts as owned when its BuyTag child is active; an item without that child throws.
	/// </summary>
	static bool Tag(GameObject item) { return item.transform.FindChild("BuyTag").gameObject.active; }
	/// <summary>
	/// Show gives the active flag as text, so it is compared with "True".
	/// </summary>
	static bool Active(Run run, string path) { return run.Show(path + ".active") == "True"; }
	/// <summary>
	/// Returns the panel's local y as text; tests read "0" as shown and "10000" as moved out of
	/// view.
	/// </summary>
	static string Y(Run run, string panel) { return run.Show("ShopManager." + panel + ".localPosition.y"); }
	static float Turn(Run run) { return run.Find<ShopManager>().tida.transform.localEulerAngles.y; }
	/// <summary>
	/// Stat labels in a fixed order: speed, solve, serve, money.
	/// </summary>
	static string[] Stats(Run run) { return new[] { "labelSpeed", "labelSolve", "labelServe", "labelMoney" }.Select(l => run.Show("ShopManager." + l + ".text")).ToArray(); }

	[Fact]
	public void MenuTutorialStepsThroughSixPanelsAndGivesJewelsOnce()
	{
		using (Run run = new Run())
		{
			run.Do(ToMenu);
			Assert.True(Active(run, "TutorialManager.panelMenu[0]"));
			Assert.False(Active(run, "TutorialManager.otherMenuUI_1[0]"));
			// The first click only changes panel 0's text; the panel stays open.
			run.Do(MenuTutorial[0]);
			Assert.True(Active(run, "TutorialManager.panelMenu[0]"));
			Assert.Equal("Let me show you around the menu.", run.Show("TutorialManager.labelMenu[0].text"));
			run.Do(MenuTutorial[1]);
			Assert.False(Active(run, "TutorialManager.panelMenu[0]"));
			Assert.True(Active(run, "TutorialManager.panelMenu[1]"));
			Assert.True(Active(run, "TutorialManager.otherMenuUI_1[0]"));
			Assert.False(Active(run, "TutorialManager.otherMenuUI_2[0]"));
			run.Do(MenuTutorial.Skip(2).ToArray());
			// Finishing all steps saves both tutorial flags and gives 3 jewels.
			Assert.Contains("TutorialMenu=\"1\"", run.File("Data/playerprofile.xml"));
			Assert.Contains("GetBonusMenu=\"1\"", run.File("Data/playerprofile.xml"));
			Assert.Contains("<Jewel>3</Jewel>", run.File("Data/ShopProfile.xml"));
			Assert.True(Active(run, "TutorialManager.dialogPanel"));
			Assert.True(Active(run, "TutorialManager.otherMenuUI_6[0]"));
			run.Do("load NewMenu", "wait 0.1");
			Assert.False(Active(run, "TutorialManager.panelMenu[0]"));
			// Resetting the tutorials on the title screen brings the menu tutorial back.
			run.Do("load Title", "wait 1", "send TitleManager ClickButton buttonResetTutorial", "load NewMenu", "wait 0.1");
			Assert.True(Active(run, "TutorialManager.panelMenu[0]"));
			run.Do(MenuTutorial);
			Assert.Contains("TutorialMenu=\"1\"", run.File("Data/playerprofile.xml"));
			// Running the tutorial again leaves the jewels at 3, so the bonus is given only once.
			Assert.Contains("<Jewel>3</Jewel>", run.File("Data/ShopProfile.xml"));
			run.NoErrors();
		}
	}

	[Fact]
	public void MenuTutorialClosesEarlyOnlyAfterYesAndWithoutJewels()
	{
		using (Run run = new Run())
		{
			run.Do(ToMenu);
			// With No the tutorial stays on panel 0 and the exit question is hidden again.
			run.Do("send TutorialManager OnClose ButtonCloseMenu", "send TutorialManager ClickConfirm ButtonNo");
			Assert.True(Active(run, "TutorialManager.panelMenu[0]"));
			Assert.False(Active(run, "TutorialManager.askExitTutorial"));
			run.Do(MenuTutorial[0], MenuTutorial[1]);
			Assert.False(Active(run, "TutorialManager.otherMenuUI_2[0]"));
			run.Do(CloseMenuTutorial);
			Assert.False(Active(run, "TutorialManager.panelMenu[1]"));
			// Closing with Yes midway ends the tutorial, shows the later menu UI and saves it as
			// done, but with no bonus and 0 jewels.
			Assert.True(Active(run, "TutorialManager.otherMenuUI_2[0]"));
			Assert.False(TutorialManager.isShowTutorial);
			Assert.Contains("TutorialMenu=\"1\"", run.File("Data/playerprofile.xml"));
			Assert.Contains("GetBonusMenu=\"0\"", run.File("Data/playerprofile.xml"));
			Assert.Contains("<Jewel>0</Jewel>", run.File("Data/ShopProfile.xml"));
		}
	}

	[Fact]
	public void PopUpButtonsSaveTheirFlagsAndLeaveTheMenu()
	{
		using (Run run = new Run())
		{
			run.Do(ToMenu);
			run.Do(CloseMenuTutorial);
			run.Do("send PopUpManager GoToRateThis");
			Assert.True(run.Printed("OpenURL: https://play.google.com/store/apps/details?id="));
			// Going to the rate page saves -1, and cancelling the rate popup saves 0.
			Assert.Contains("ShowRateThis=\"-1\"", run.File("Data/playerprofile.xml"));
			run.Do("send PopUpManager CancelRateThis");
			Assert.Contains("ShowRateThis=\"0\"", run.File("Data/playerprofile.xml"));
			run.Do("send PopUpManager GoToSocial");
			Assert.Contains("ShowCheerLogin=\"-1\"", run.File("Data/playerprofile.xml"));
			// Going to social saves -1 for the login cheer and loads the Leaderboard scene;
			// closing that login popup later saves 0.
			Assert.Equal("Leaderboard", Application.loadedLevelName);
			run.Do("load NewMenu", "wait 0.1", "send PopUpManager ClickCloseLogin");
			Assert.Contains("ShowCheerLogin=\"0\"", run.File("Data/playerprofile.xml"));
			PopUpManager popUp = run.Find<PopUpManager>();
			// The popup is forced active so that ClickClose has something to close.
			popUp.gameObject.SetActiveRecursively(true);
			run.Do("send PopUpManager ClickClose");
			Assert.False(popUp.gameObject.active);
			run.Do("send PopUpManager GoToShop");
			Assert.Equal("Shop", Application.loadedLevelName);
			// Leaving for the shop prints the HideAd hook.
			Assert.True(run.Printed("HideAd"));
			run.NoErrors();
		}
	}

	[Fact]
	public void MenuShowsAVideoAfterADayOfPlayAndAdHooksPrint()
	{
		using (Run run = new Run())
		{
			run.Do(ToMenu);
			// The first menu visit shows no video.
			Assert.False(run.Printed("Ad.Show VIDEO"));
			run.Do("pref SelectedLevel 1", "load Game", "wait 1", "send GuiGameControl PauseGame");
			// Pausing the game prints the ShowAd hook.
			Assert.True(run.Printed("ShowAd"));
			run.Do("load NewMenu", "wait 0.1");
			Assert.True(run.Printed("Ad.Show VIDEO"));
			// Back on the menu the video is shown and its finish callback runs, and the audio is
			// not left paused.
			Assert.True(run.Printed("OnVideoFinished"));
			Assert.False(AudioListener.pause);
			// Clears the printed output so the checks below see only the second menu visit, which
			// shows no video.
			EngineHost.Lines.Clear();
			run.Do("load NewMenu", "wait 0.1", "send EventManager ShowMoreApps");
			Assert.False(run.Printed("Ad.Show VIDEO"));
			Assert.True(run.Printed("Chartboost.showMoreApps"));
			run.NoErrors();
		}
	}

	[Fact]
	public void EquipmentIsTriedBoughtEquippedAndUnequipped()
	{
		using (Run run = Shop())
		{
			run.Do(CloseShopTutorial);
			run.Do("send ShopManager ClickButton itemHead[0]");
			Assert.Equal("Hat1(Clone)", run.Show("ShopManager._equip[0].name"));
			// Previewing the first hat shows its two prices and a +1 speed preview on the speed
			// label.
			Assert.Equal("500", run.Show("ShopManager.selectMoney.text"));
			Assert.Equal("5", run.Show("ShopManager.selectJewel.text"));
			Assert.Equal("1(+1)", run.Show("ShopManager.labelSpeed.text"));
			run.Do("send ShopManager ClickButton buttonBuybyMoney", "send ShopManager ClickButton ButtonConfirmBuy");
			Assert.True(Tag(run.Find<ShopManager>().itemHead[0]));
			Assert.Equal("0", Y(run, "panelEquipItem"));
			// Buying with money tags the item, shows the equip panel at y 0 and takes 500 of the
			// 1000.
			Assert.Contains("<Money>500</Money>", run.File("Data/ShopProfile.xml"));
			run.Do("send ShopManager ClickButton Sprite (Equip)");
			Assert.Contains("<Equipment id=\"Hat1\" Type=\"Head\" Status=\"1\" HasItem=\"1\" />", run.File("Data/ShopProfile.xml"));
			// Equipping saves Status 1 and raises the saved Speed from 1 to 2; the second click
			// unequips and restores both.
			Assert.Contains("Speed=\"2\"", run.File("Data/playerprofile.xml"));
			Assert.Equal("2", run.Show("ShopManager.labelSpeed.text"));
			run.Do("send ShopManager ClickButton Sprite (Equip)");
			Assert.Contains("<Equipment id=\"Hat1\" Type=\"Head\" Status=\"0\" HasItem=\"1\" />", run.File("Data/ShopProfile.xml"));
			Assert.Contains("Speed=\"1\"", run.File("Data/playerprofile.xml"));
			// Three moves right reach the last category, Accessories, where the right button
			// hides; one move left returns to Shoes.
			run.Do("send ShopManager ClickButton buttonItemRight", "send ShopManager ClickButton buttonItemRight", "send ShopManager ClickButton buttonItemRight");
			Assert.Equal("Accessories", run.Show("ShopManager.itemTitle.text"));
			Assert.False(Active(run, "ShopManager.buttonItemRight"));
			run.Do("send ShopManager ClickButton buttonItemLeft");
			Assert.Equal("Shoes", run.Show("ShopManager.itemTitle.text"));
			run.NoErrors();
		}
	}

	[Fact]
	public void StatPreviewComparesTheItemWithWhatIsWorn()
	{
		using (Run run = Shop())
		{
			run.Do(CloseShopTutorial);
			run.Do("send ShopManager ClickButton itemHead[0]", "send ShopManager ClickButton buttonBuybyMoney", "send ShopManager ClickButton ButtonConfirmBuy",
				"send ShopManager ClickButton Sprite (Equip)");
			Assert.Equal(new[] { "2", "1", "1", "1" }, Stats(run));
			run.Do("send ShopManager ClickButton itemHead[1]");
			// With Hat1 worn, previewing another hat shows changes against Hat1, which it would
			// replace: speed 2(-1) and solve 1(+1).
			Assert.Equal(new[] { "2(-1)", "1(+1)", "1", "1" }, Stats(run));
			run.Do("send ShopManager ClickButton buttonItemRight", "send ShopManager ClickButton itemBody[1]");
			// No body item is worn, so a body item's preview adds to the current stats: 2(+1) for
			// speed on the first body item, and serve 1(+2) on the next.
			Assert.Equal(new[] { "2(+1)", "1(+1)", "1", "1" }, Stats(run));
			run.Do("send ShopManager ClickButton itemBody[2]");
			Assert.Equal(new[] { "2", "1", "1(+2)", "1" }, Stats(run));
		}
	}

	[Fact]
	public void PricesAreChargedInTheChosenCurrencyOrOpenTheInAppPanel()
	{
		using (Run run = Shop())
		{
			run.Do(CloseShopTutorial);
			run.Do("send ShopManager ClickButton itemHead[2]", "send ShopManager ClickButton buttonBuybyMoney");
			// This hat costs more than the money on hand, so buying with money opens the in-app
			// panel at y 0 instead of the confirm panel.
			Assert.Equal("0", Y(run, "panelInAppPurchase"));
			run.Do("send ShopManager ClickButton ButtonCloseInApp", "send ShopManager ClickButton itemHead[0]", "send ShopManager ClickButton buttonBuybyJewel");
			Assert.Equal("0", Y(run, "panelInAppPurchase"));
			// Buying with jewels here also opens the in-app panel, and the confirm panel stays out
			// of view at 10000.
			Assert.Equal("10000", Y(run, "panelConfirmBuy"));
			run.Do("send ShopManager ClickButton ButtonCloseInApp", "send ShopManager ClickButton itemHead[1]", "send ShopManager ClickButton buttonBuybyMoney",
				"send ShopManager ClickButton ButtonCancelBuy");
			// Cancelling the confirmation leaves the money at 1000.
			Assert.Contains("<Money>1000</Money>", run.File("Data/ShopProfile.xml"));
			run.Do("send ShopManager ClickButton buttonBuybyMoney", "send ShopManager ClickButton ButtonConfirmBuy");
			run.Do("send ShopManager ClickButton ButtonSpecial", "send ShopManager ClickButton buttonBuybyJewel", "send ShopManager ClickButton ButtonConfirmBuy");
			string profile = run.File("Data/ShopProfile.xml");
			// Hat2 takes all 1000, and the special item is bought with jewels.
			Assert.Contains("<Money>0</Money>", profile);
			Assert.Contains("<Jewel>0</Jewel>", profile);
			Assert.Contains("<Equipment id=\"Hat2\" Type=\"Head\" Status=\"0\" HasItem=\"1\" />", profile);
			Assert.Contains("<SpecialItem id=\"Special1\" HasItem=\"1\" />", profile);
		}
	}

	[Fact]
	public void InStoreAccessoryAndSpecialItemAreBoughtAndTagged()
	{
		using (Run run = Shop())
		{
			run.Do(CloseShopTutorial);
			DataManager.shopProfile.myMoney = 5000;
			run.Do("send ShopManager ClickButton ButtonInStore", "send ShopManager ClickButton itemInStore[2]");
			// Money is set straight on the shared profile to 5000. This in-store item costs 1500,
			// so 5000 - 1500 - 500 for the special item leaves the 3000 saved below.
			Assert.Equal("1500", run.Show("ShopManager.selectMoney.text"));
			run.Do("send ShopManager ClickButton buttonBuybyMoney", "send ShopManager ClickButton ButtonConfirmBuy");
			Assert.True(Tag(run.Find<ShopManager>().itemInStore[2]));
			// Only the bought item gets a tag; its neighbours stay untagged.
			Assert.False(Tag(run.Find<ShopManager>().itemInStore[0]));
			run.Do("send ShopManager ClickButton ButtonSpecial", "send ShopManager ClickButton itemSpecial[1]", "send ShopManager ClickButton buttonBuybyMoney",
				"send ShopManager ClickButton ButtonConfirmBuy");
			Assert.True(Tag(run.Find<ShopManager>().itemSpecial[1]));
			string profile = run.File("Data/ShopProfile.xml");
			Assert.Contains("<Money>3000</Money>", profile);
			// The toy is saved as owned with HasTutorial still 0.
			Assert.Contains("<StoreAccessory id=\"toy\" HasItem=\"1\" HasTutorial=\"0\" />", profile);
			Assert.Contains("<SpecialItem id=\"Special2\" HasItem=\"1\" />", profile);
			// The first purchase also saves an achievement.
			Assert.Contains("th.co.dralano.bookstoredash.firstitem", run.File("Data/AchievementProfile.xml"));
			// After going through the Title scene and back, the shop still shows both tags from
			// the saved profile.
			run.Do("load Title", "wait 1", "load Shop", "wait 0.1");
			Assert.True(Tag(run.Find<ShopManager>().itemInStore[2]));
			Assert.True(Tag(run.Find<ShopManager>().itemSpecial[1]));
			run.NoErrors();
		}
	}

	[Fact]
	public void UnpaidPurchasesAndRestoreShowTheFailDialogs()
	{
		using (Run run = Shop())
		{
			run.Do(CloseShopTutorial);
			foreach (string product in new[] { "Product01", "Product02", "Product03", "Product04", "Product05", "Product06", "RemoveAd" })
			{
				// Without the paid flag, every product fails with the same message and the loading
				// image is hidden afterwards.
				run.Do("send ShopManager ClickButton ButtonInAppPurchase", "send ShopManager BuyInApp " + product);
				Assert.Equal("Purchase failed. Please try again.", run.Show("ShopManager.dialogText.text"));
				Assert.False(Active(run, "ShopManager.loadingImg"));
				run.Do("send ShopManager ClickButton dialogButton");
			}
			run.Do("send ShopManager BuyInApp Restore");
			Assert.Equal("Restore failed. Please try again.", run.Show("ShopManager.dialogText.text"));
			Assert.Equal(3, DataManager.shopProfile.myJewel);
			// The failed purchases change nothing: 3 jewels and RemoveAd 0.
			Assert.Equal(0, DataManager.player.profile[0].RemoveAd);
			run.NoErrors();
		}
	}

	[Fact]
	public void PaidProductsGiveTheirJewelsAndRemoveAdStopsTheAds()
	{
		using (Run run = Shop())
		{
			try
			{
				// The static paid flag makes purchases succeed; the finally block clears it even
				// if an assert throws, so later tests start with purchases failing.
				NorriLix.IAP.paid = true;
				run.Do(CloseShopTutorial);
				foreach (string product in new[] { "Product01", "Product02", "Product03", "Product04", "Product05", "Product06", "RemoveAd" })
					run.Do("send ShopManager BuyInApp " + product, "send ShopManager ClickButton dialogButton");
				// The six jewel products together bring the saved jewels to 648.
				Assert.Contains("<Jewel>648</Jewel>", run.File("Data/ShopProfile.xml"));
				Assert.Contains("RemoveAd=\"1\"", run.File("Data/playerprofile.xml"));
				run.Do("send ShopManager BuyInApp Restore");
				Assert.Equal("Your purchases have been restored.", run.Show("ShopManager.dialogText.text"));
			}
			finally { NorriLix.IAP.paid = false; }
			// Clears the output so that only the game and menu visit after RemoveAd are checked,
			// and no ad call may appear.
			EngineHost.Lines.Clear();
			run.Do("pref SelectedLevel 1", "load Game", "wait 1", "send GuiGameControl PauseGame", "load NewMenu", "wait 0.1");
			Assert.False(run.Printed("Ad.Show"));
			Assert.False(run.Printed("ShowAd"));
		}
	}

	[Fact]
	public void ShopTutorialTakesNineStepsAndBuysTheSpecialItem()
	{
		using (Run run = Shop())
		{
			// The shop tutorial starts with 3 jewels on hand.
			Assert.Equal(3, DataManager.shopProfile.myJewel);
			Assert.True(Active(run, "TutorialManager.panelShop[0]"));
			run.Do("send TutorialManager OnClickNext ButtonNextShop1", "send TutorialManager OnClickNext ButtonNextShop1", "send TutorialManager OnClickNext ButtonNextShop2",
				"send TutorialManager OnClickNext FrameShop3", "send TutorialManager OnClickNext FrameShop4", "send TutorialManager OnClickNext FrameShop5",
				"send TutorialManager OnClickNext FrameShop6");
			// The frame steps buy the first special item, which is tagged and saved as owned.
			Assert.True(Tag(run.Find<ShopManager>().itemSpecial[0]));
			Assert.Contains("<SpecialItem id=\"Special1\" HasItem=\"1\" />", run.File("Data/ShopProfile.xml"));
			run.Do("send TutorialManager OnClickNext ButtonNextShop7", "send TutorialManager OnClickNext ButtonNextShop8", "send TutorialManager OnClickNext ButtonNextShop9");
			Assert.False(Active(run, "TutorialManager.panelShop[8]"));
			Assert.Contains("TutorialShop=\"1\"", run.File("Data/playerprofile.xml"));
			// Finishing the tutorial saves it as done, with the jewels spent to 0.
			Assert.Contains("<Jewel>0</Jewel>", run.File("Data/ShopProfile.xml"));
			// Escape followed by a 2.1-second wait leaves the shop; on the next visit the tutorial
			// does not run and a cheer popup shows instead.
			run.Do("key Escape", "wait 2.1", "send PopUpManager GoToShop", "wait 2");
			Assert.False(Active(run, "TutorialManager.panelShop[0]"));
			Assert.Equal(0, DataManager.shopProfile.myJewel);
			Assert.True(Active(run, "ShopManager.cheerPopUpMenu[2]"));
			run.Do("key Escape", "wait 2.1");
			// Escape while the cheer popup is open keeps the player in the shop.
			Assert.Equal("Shop", Application.loadedLevelName);
			run.Do("send PopUpManager GoToInApp");
			Assert.Equal("0", Y(run, "panelInAppPurchase"));
			// Going to in-app opens its panel at y 0 and hides the cheer popup.
			Assert.False(Active(run, "ShopManager.cheerPopUpMenu[2]"));
			run.NoErrors();
		}
	}

	[Fact]
	public void ShopTutorialAfterAResetSkipsTheBuyingSteps()
	{
		using (Run run = Shop())
		{
			run.Do(CloseShopTutorial);
			run.Do("load Title", "wait 1", "send TitleManager ClickButton buttonResetTutorial", "load NewMenu", "wait 0.1");
			run.Do(CloseMenuTutorial);
			run.Do("send PopUpManager GoToShop", "wait 2");
			Assert.Equal(3, DataManager.shopProfile.myJewel);
			run.Do("send TutorialManager OnClickNext ButtonNextShop1", "send TutorialManager OnClickNext ButtonNextShop1", "send TutorialManager OnClickNext ButtonNextShop2");
			// After a reset the tutorial jumps from the second step to panel 6, skipping the
			// buying steps; Special1 stays unbought.
			Assert.True(Active(run, "TutorialManager.panelShop[6]"));
			Assert.False(Active(run, "TutorialManager.panelShop[2]"));
			run.Do("send TutorialManager OnClickNext ButtonNextShop7", "send TutorialManager OnClickNext ButtonNextShop8", "send TutorialManager OnClickNext ButtonNextShop9");
			Assert.Contains("TutorialShop=\"1\"", run.File("Data/playerprofile.xml"));
			Assert.Contains("<SpecialItem id=\"Special1\" HasItem=\"0\" />", run.File("Data/ShopProfile.xml"));
		}
	}

	[Fact]
	public void LevelPanelShowsTheNextLevelOrTheMaximum()
	{
		using (Run run = Shop())
		{
			run.Do(CloseShopTutorial);
			// With LevelEXP 500, tapping the sweep area opens the level panel.
			run.Do("pref LevelEXP 500", "load Shop", "wait 2", "tap sweepArea");
			Assert.Equal("0", Y(run, "panelLevel"));
			Assert.Equal("Level 1", run.Show("ShopManager.tidaLevel.text"));
			Assert.Equal("Lv.1", run.Show("ShopManager.levelLabel.text"));
			// At level 1 the panel shows 0 / 500 exp, the solve ability icon and no max label.
			Assert.Equal("0 / 500", run.Show("ShopManager.expLabel.text"));
			Assert.Equal("lv_solve_icon", run.Find<ShopManager>().abilitySprite.GetComponent<UISprite>().spriteName);
			Assert.False(Active(run, "ShopManager.levelMaxLabel"));
			run.Do("send ShopManager ClickButton ButtonCloseLevel");
			Assert.Equal("10000", Y(run, "panelLevel"));
			// The level is set directly on the shared profile and the shop reloaded; level 5 shows
			// the max label and hides the exp display.
			DataManager.player.profile[0].Level = 5;
			run.Do("load Shop", "wait 2", "send ShopManager ClickButton ButtonLevel");
			Assert.Equal("Level 5", run.Show("ShopManager.tidaLevel.text"));
			Assert.True(Active(run, "ShopManager.levelMaxLabel"));
			Assert.False(Active(run, "ShopManager.expPanel"));
			Assert.False(Active(run, "ShopManager.expUI[0]"));
			run.NoErrors();
		}
	}

	[Fact]
	public void CharacterTurnsByButtonsAndSweepAndEscapeGoesBack()
	{
		using (Run run = Shop())
		{
			run.Do(CloseShopTutorial);
			run.Do("hold buttonRotateLeft 1");
			// The ranges allow a turn of about 50 to 60 degrees per second: holding left for 1
			// second, then right for half a second, lands back at 25 to 30.
			Assert.InRange(Turn(run), 50f, 60f);
			run.Do("hold buttonRotateRight 0.5");
			Assert.InRange(Turn(run), 25f, 30f);
			// A sweep with -1 for half a second turns the same way as the left button, and it does
			// not open the level panel.
			run.Do("hold sweepArea 0.5 -1");
			Assert.InRange(Turn(run), 50f, 60f);
			Assert.Equal("10000", Y(run, "panelLevel"));
			// Escape while the in-app panel is open stays in the shop; once the panel is closed,
			// Escape leaves for the menu.
			run.Do("send ShopManager ClickButton ButtonInAppPurchase", "key Escape", "wait 2.1");
			Assert.Equal("Shop", Application.loadedLevelName);
			run.Do("send ShopManager ClickButton ButtonCloseInApp", "key Escape", "wait 2.1");
			Assert.Equal("NewMenu", Application.loadedLevelName);
			run.NoErrors();
		}
	}

	[Fact]
	public void GeneratorPrintsShopConfigAndProfileFromItsLists()
	{
		using (Run run = new Run())
		{
			// The Generator scene prints shop config entries and profile entries for its item
			// lists.
			run.Do("load Generator", "wait 0.1");
			Assert.True(run.Printed("<ShopItem id=\"Body2\">"));
			Assert.True(run.Printed("<Price>1200</Price>"));
			Assert.True(run.Printed("<ShopAccessory id=\"scanner\">"));
			Assert.True(run.Printed("<Equipment id=\"Acc2\" Type=\"Acc\" Status=\"0\" HasItem=\"0\" />"));
			Assert.True(run.Printed("<StoreAccessory id=\"camera\" HasItem=\"0\" HasTutorial=\"0\" />"));
			run.NoErrors();
		}
	}
}
