/*
 * Runs three step-by-step tutorials, Menu, Shop and Social, chosen by the static mode. Update
 * starts one when its progress flag in the player profile is 0 or 2 and no tutorial is showing.
 * Each step is a panel whose label pages through text loaded by SetDialogText. OnClickNext,
 * dispatched on the clicked button's name, either turns the page or moves to the next panel,
 * hiding and restoring groups of other UI. Finishing, or confirming exit through OnClose then
 * ClickConfirm, sets the flag to 1 and saves. The social tutorial waits on a login chain:
 * LoginCallback, then OnGetMeAndFriends, then CallbackGetScore.
 */
using UnityEngine;

public class TutorialManager : MonoBehaviour
{
	/// <summary>
	/// Static and read every frame by Update, so whatever sets it picks which tutorial can start.
	/// </summary>
	public static TutorialMode mode;
	/// <summary>
	/// Holds the tutorial the exit dialog refers to. OnClose sets it, and ClickConfirm reads it on
	/// "ButtonYes" and clears it on "ButtonNo".
	/// </summary>
	private string closeTutorial = string.Empty;

	//Assign Object
	public GameObject filer;
	/// <summary>
	/// Index i is step i+1 and pairs with the same index in its label array. The code uses 6 menu,
	/// 9 shop and 6 social panels.
	/// </summary>
	public GameObject[] panelMenu;
	public GameObject[] panelShop;
	public GameObject[] panelSocial;
	public UILabel[] labelMenu;
	public UILabel[] labelShop;
	public UILabel[] labelSocial;

	/// <summary>
	/// Group n is hidden while menu step n is shown and reactivated when that step is left.
	/// </summary>
	public GameObject[] otherMenuUI_1;
	public GameObject[] otherMenuUI_2;
	public GameObject[] otherMenuUI_3;
	public GameObject[] otherMenuUI_4;
	public GameObject[] otherMenuUI_5;
	public GameObject[] otherMenuUI_6;

	public GameObject[] otherSocialUI_1;
	public GameObject[] otherSocialUI_2;
	public GameObject[] otherSocialUI_3;
	public GameObject[] otherSocialUI_4;

	public GameObject askExitTutorial;

	//Only in Menu and Social
	public UILabel dialogLabel;
	public GameObject dialogPanel;

	private string dialogText;
	private string dialogId;
	/// <summary>
	/// Page count of the current step's dialog, read from the "-0" text entry.
	/// </summary>
	private int dialogCount;
	/// <summary>
	/// Current page, counting from 1. Pages remain while this is below dialogCount.
	/// </summary>
	private int countingDialog;

	/// <summary>
	/// Set only by CallbackGetScore. It makes the end or close of the social tutorial refresh the
	/// leaderboard.
	/// </summary>
	private bool isLoginSucceed;

	//Sound
	public AudioSource sfx;
	public AudioClip getJewelSound;

	public enum TutorialMode { Menu, Shop, Social }
	/// <summary>
	/// Static guard that keeps Update from restarting a tutorial every frame. Each exit path clears
	/// it.
	/// </summary>
	public static bool isShowTutorial = false;

	void Update ()
	{
		if(!isShowTutorial)
		{
			if(mode == TutorialMode.Menu)
			{
				// Both 0 and 2 start the tutorial, while 1 means done. In Shop and Social a 2
				// later takes a shorter path: shop step 2 jumps to step 7, and social step 1 jumps
				// to step 4.
				if(DataManager.player.profile[0].TutorialMenu == 0 || DataManager.player.profile[0].TutorialMenu == 2)
				{
					SetDialogText("TutorialMenu1", true, labelMenu[0]);
					panelMenu[0].SetActiveRecursively(true);

					filer.SetActiveRecursively(true);
					SetOtherUIDeactive(otherMenuUI_1);
					isShowTutorial = true;
				}
			}
			
			if(mode == TutorialMode.Shop)
			{
				if(DataManager.player.profile[0].TutorialShop == 0 || DataManager.player.profile[0].TutorialShop == 2)
				{
					SetDialogText("TutorialShop1", true, labelShop[0]);
					panelShop[0].SetActiveRecursively(true);

					filer.SetActiveRecursively(true);
					isShowTutorial = true;
				}
			}
			
			if(mode == TutorialMode.Social)
			{
				if(DataManager.player.profile[0].TutorialSocial == 0 || DataManager.player.profile[0].TutorialSocial == 2)
				{
					SetDialogText("TutorialSocial1", true, labelSocial[0]);
					panelSocial[0].SetActiveRecursively(true);

					filer.SetActiveRecursively(true);
					SetOtherUIDeactive(otherSocialUI_1);
					isShowTutorial = true;
				}
			}
		}
	}

	public void OnClickNext(GameObject button)
	{
		switch(button.name)
		{
			case "ButtonNextMenu1" :
				// Every step follows this pattern. If "TutorialMenu1-0" reads "3", the first two
				// clicks show pages 2 and 3 and play the Tida animation. The third click, at count
				// 3, moves on to step 2.
				if(dialogCount > countingDialog)
				{
					SetDialogText("TutorialMenu1", false, labelMenu[0]);
					TidaPlayAnimation(panelMenu[0]);
				}
				else
				{
					SetDialogText("TutorialMenu2", true, labelMenu[1]);
					panelMenu[1].SetActiveRecursively(true);
					panelMenu[0].SetActiveRecursively(false);

					SetOtherUIActive(otherMenuUI_1);
					SetOtherUIDeactive(otherMenuUI_2);
				}
				break;

			case "ButtonNextMenu2" :
				if(dialogCount > countingDialog)
				{
					SetDialogText("TutorialMenu2", false, labelMenu[1]);
					TidaPlayAnimation(panelMenu[1]);
				}
				else
				{
					SetDialogText("TutorialMenu3", true, labelMenu[2]);
					panelMenu[2].SetActiveRecursively(true);
					panelMenu[1].SetActiveRecursively(false);

					SetOtherUIActive(otherMenuUI_2);
					SetOtherUIDeactive(otherMenuUI_3);
				}
				break;

			case "ButtonNextMenu3" :
				if(dialogCount > countingDialog)
				{
					SetDialogText("TutorialMenu3", false, labelMenu[2]);
					TidaPlayAnimation(panelMenu[2]);
				}
				else
				{
					SetDialogText("TutorialMenu4", true, labelMenu[3]);
					panelMenu[3].SetActiveRecursively(true);
					panelMenu[2].SetActiveRecursively(false);

					SetOtherUIActive(otherMenuUI_3);
					SetOtherUIDeactive(otherMenuUI_4);
				}
				break;
				
			case "ButtonNextMenu4" :
				if(dialogCount > countingDialog)
				{
					SetDialogText("TutorialMenu4", false, labelMenu[3]);
					TidaPlayAnimation(panelMenu[3]);
				}
				else
				{
					SetDialogText("TutorialMenu5", true, labelMenu[4]);
					panelMenu[4].SetActiveRecursively(true);
					panelMenu[3].SetActiveRecursively(false);

					SetOtherUIActive(otherMenuUI_4);
					SetOtherUIDeactive(otherMenuUI_5);
				}
				break;
				
			case "ButtonNextMenu5" :
				if(dialogCount > countingDialog)
				{
					SetDialogText("TutorialMenu5", false, labelMenu[4]);
					TidaPlayAnimation(panelMenu[4]);
				}
				else
				{
					SetDialogText("TutorialMenu6", true, labelMenu[5]);
					panelMenu[5].SetActiveRecursively(true);
					panelMenu[4].SetActiveRecursively(false);

					SetOtherUIActive(otherMenuUI_5);
					SetOtherUIDeactive(otherMenuUI_6);
				}
				break;
				
			case "ButtonNextMenu6" :
				if(dialogCount > countingDialog)
				{
					SetDialogText("TutorialMenu6", false, labelMenu[5]);
					TidaPlayAnimation(panelMenu[5]);
				}
				else
				{
					// The 3-jewel reward is granted once per profile, guarded by GetBonusMenu and
					// saved straight away.
					if(DataManager.player.profile[0].GetBonusMenu == 0)
					{
						DataManager.shopProfile.myJewel += 3;
						DataManager.player.profile[0].GetBonusMenu = 1;
						DataManager.SaveData();
						dialogLabel.text = TextManager.GetText("GetJewelFromTutorial");
						dialogPanel.SetActiveRecursively(true);
						SoundManager.PlaySound(sfx, getJewelSound, false);
					}
					panelMenu[5].SetActiveRecursively(false);
					filer.SetActiveRecursively(false);
					// Setting 1 stops Update from showing the menu tutorial again.
					DataManager.player.profile[0].TutorialMenu = 1;
					DataManager.SaveData();

					SetOtherUIActive(otherMenuUI_6);
					isShowTutorial = false;
				}
				break;
				
			case "ButtonNextShop1" :
				if(dialogCount > countingDialog)
				{
					SetDialogText("TutorialShop1", false, labelShop[0]);
					TidaPlayAnimation(panelShop[0]);
				}
				else
				{
					SetDialogText("TutorialShop2", true, labelShop[1]);
					panelShop[1].SetActiveRecursively(true);
					panelShop[0].SetActiveRecursively(false);
				}
				break;
				
			case "ButtonNextShop2" :
				// Flag 0 runs the full shop path through steps 3–6. Any other value skips to step
				// 7.
				if(DataManager.player.profile[0].TutorialShop == 0)
				{
					if(dialogCount > countingDialog)
					{
						SetDialogText("TutorialShop2", false, labelShop[1]);
						TidaPlayAnimation(panelShop[1]);
					}
					else
					{
						SetDialogText("TutorialShop3", true, labelShop[2]);
						panelShop[2].SetActiveRecursively(true);
						panelShop[1].SetActiveRecursively(false);
						
					}
				}else
				{
					if(dialogCount > countingDialog)
					{
						SetDialogText("TutorialShop2", false, labelShop[1]);
						TidaPlayAnimation(panelShop[1]);
					}
					else
					{
						SetDialogText("TutorialShop7", true, labelShop[6]);
						panelShop[6].SetActiveRecursively(true);
						panelShop[1].SetActiveRecursively(false);
					}
				}
				break;
				
			// Steps 3 to 6 are advanced by clicking frames, and each also sends a command to
			// ShopManager before showing the next step.
			case "FrameShop3" :
				if(dialogCount > countingDialog)
				{
					SetDialogText("TutorialShop3", false, labelShop[2]);
					TidaPlayAnimation(panelShop[2]);
				}
				else
				{
					SelectSpecial();
					SetDialogText("TutorialShop4", true, labelShop[3]);
					panelShop[3].SetActiveRecursively(true);
					panelShop[2].SetActiveRecursively(false);
				}
				break;
			case "FrameShop4" :
				if(dialogCount > countingDialog)
				{
					SetDialogText("TutorialShop4", false, labelShop[3]);
					TidaPlayAnimation(panelShop[3]);
				}
				else
				{
					SelectItem();
					SetDialogText("TutorialShop5", true, labelShop[4]);
					panelShop[4].SetActiveRecursively(true);
					panelShop[3].SetActiveRecursively(false);
				}
				break;
			case "FrameShop5" :
				if(dialogCount > countingDialog)
				{
					SetDialogText("TutorialShop5", false, labelShop[4]);
					TidaPlayAnimation(panelShop[4]);
				}
				else
				{
					SelectCerrency();
					SetDialogText("TutorialShop6", true, labelShop[5]);
					panelShop[5].SetActiveRecursively(true);
					panelShop[4].SetActiveRecursively(false);
				}
				break;
			case "FrameShop6" :
				if(dialogCount > countingDialog)
				{
					SetDialogText("TutorialShop6", false, labelShop[5]);
					TidaPlayAnimation(panelShop[5]);
				}
				else
				{
					BuyItem();
					SetDialogText("TutorialShop7", true, labelShop[6]);
					panelShop[6].SetActiveRecursively(true);
					panelShop[5].SetActiveRecursively(false);
				}
				break;

			case "ButtonNextShop7" :
				if(dialogCount > countingDialog)
				{
					SetDialogText("TutorialShop7", false, labelShop[6]);
					TidaPlayAnimation(panelShop[6]);
				}
				else
				{

					SetDialogText("TutorialShop8", true, labelShop[7]);
					panelShop[7].SetActiveRecursively(true);
					panelShop[6].SetActiveRecursively(false);
				}
				break;
				
			case "ButtonNextShop8" :
				if(dialogCount > countingDialog)
				{
					SetDialogText("TutorialShop8", false, labelShop[7]);
					TidaPlayAnimation(panelShop[7]);
				}
				else
				{
					SetDialogText("TutorialShop9", true, labelShop[8]);
					panelShop[8].SetActiveRecursively(true);
					panelShop[7].SetActiveRecursively(false);
				}
				break;
			case "ButtonNextShop9" :
				if(dialogCount > countingDialog)
				{
					SetDialogText("TutorialShop9", false, labelShop[8]);
					TidaPlayAnimation(panelShop[8]);
				}
				else
				{
					panelShop[8].SetActiveRecursively(false);
					filer.SetActiveRecursively(false);
					DataManager.player.profile[0].TutorialShop = 1;
					DataManager.SaveData();
					isShowTutorial = false;
				}
				break;

			case "ButtonNextSocial1" :
				// Flag 0 goes on to the login step 2. Otherwise steps 2 and 3 are skipped for step
				// 4.
				if(DataManager.player.profile[0].TutorialSocial == 0)
				{
					if(dialogCount > countingDialog)
					{
						SetDialogText("TutorialSocial1", false, labelSocial[0]);
						TidaPlayAnimation(panelSocial[0]);
					}
					else
					{
						SetDialogText("TutorialSocial2", true, labelSocial[1]);
						panelSocial[1].SetActiveRecursively(true);
						panelSocial[0].SetActiveRecursively(false);

						SetOtherUIActive(otherSocialUI_1);
						SetOtherUIDeactive(otherSocialUI_2);
					}
				}
				else
				{
					if(dialogCount > countingDialog)
					{
						SetDialogText("TutorialSocial1", false, labelSocial[0]);
						TidaPlayAnimation(panelSocial[0]);
					}
					else
					{
						SetDialogText("TutorialSocial4", true, labelSocial[3]);
						panelSocial[3].SetActiveRecursively(true);
						panelSocial[0].SetActiveRecursively(false);

						SetOtherUIActive(otherSocialUI_1);
						SetOtherUIDeactive(otherSocialUI_4);
					}
				}
				break;
				
			// No next dialog is set here. Step 3 only appears when CallbackGetScore runs after a
			// successful login and friend fetch.
			case "FrameSocial2" :
				if(dialogCount > countingDialog)
				{
					SetDialogText("TutorialSocial2", false, labelSocial[1]);
					TidaPlayAnimation(panelSocial[1]);
				}
				else
				{
					LeaderboardManager boards = GameObject.Find("BoardManager").GetComponent<LeaderboardManager>();
					boards.SetLoading(true);
					boards.SetPanel(false, true, true);
					panelSocial[1].SetActiveRecursively(false);
					SetOtherUIActive(otherSocialUI_2);

					// Starts the leaderboard's login timeout coroutine on this component before
					// the login request is sent.
					StartCoroutine(boards.TimeOutLogIn());

					SocialHelper.Login(LoginCallback);
				}
				break;
				
			case "ButtonNextSocial3" :
				if(dialogCount > countingDialog)
				{
					SetDialogText("TutorialSocial3", false, labelSocial[2]);
					TidaPlayAnimation(panelSocial[2]);
				}
				else
				{
					SetDialogText("TutorialSocial4", true, labelSocial[3]);
					panelSocial[3].SetActiveRecursively(true);
					panelSocial[2].SetActiveRecursively(false);

					SetOtherUIActive(otherSocialUI_3);
					SetOtherUIDeactive(otherSocialUI_4);
				}
				break;
				
			case "ButtonNextSocial4" :
				if(dialogCount > countingDialog)
				{
					SetDialogText("TutorialSocial4", false, labelSocial[3]);
					TidaPlayAnimation(panelSocial[3]);
				}
				else
				{
					SetDialogText("TutorialSocial5", true, labelSocial[4]);
					panelSocial[4].SetActiveRecursively(true);
					panelSocial[3].SetActiveRecursively(false);

					SetOtherUIActive(otherSocialUI_3);
					SetOtherUIDeactive(otherSocialUI_4);
				}
				break;
				
			case "ButtonNextSocial5" :
				if(dialogCount > countingDialog)
				{
					SetDialogText("TutorialSocial5", false, labelSocial[4]);
					TidaPlayAnimation(panelSocial[4]);
				}
				else
				{
					SetDialogText("TutorialSocial6", true, labelSocial[5]);
					panelSocial[5].SetActiveRecursively(true);
					panelSocial[4].SetActiveRecursively(false);

					SetOtherUIActive(otherSocialUI_3);
					SetOtherUIDeactive(otherSocialUI_4);
				}
				break;
				
			case "ButtonNextSocial6" :
				if(dialogCount > countingDialog)
				{
					SetDialogText("TutorialSocial6", false, labelSocial[5]);
					TidaPlayAnimation(panelSocial[5]);
				}
				else
				{
					if(DataManager.player.profile[0].GetBonusSocial == 0)
					{
						DataManager.shopProfile.myJewel += 3;
						DataManager.player.profile[0].GetBonusSocial = 1;
						DataManager.SaveData();
						dialogLabel.text = TextManager.GetText("GetJewelFromTutorial");
						dialogPanel.SetActiveRecursively(true);
						SoundManager.PlaySound(sfx, getJewelSound, false);
					}
					panelSocial[5].SetActiveRecursively(false);
					filer.SetActiveRecursively(false);
					DataManager.player.profile[0].TutorialSocial = 1;
					DataManager.SaveData();

					SetOtherUIActive(otherSocialUI_4);

					// Refreshes scores only if the login in step 2 reached CallbackGetScore.
					if(isLoginSucceed)
					{
						LeaderboardManager boards = GameObject.Find("BoardManager").GetComponent<LeaderboardManager>();
						boards.CallbackGetScore();
					}
					// Cleared last, after the flag is saved as 1, so Update does not restart this
					// tutorial.
					isShowTutorial = false;
				}
				break;

		}
	}

	/// <summary>
	/// "ButtonNo" only hides the exit dialog and forgets the target. "ButtonYes" hides every panel
	/// of the recorded tutorial, marks it done and then saves. With no target recorded, it still
	/// saves and clears isShowTutorial.
	/// </summary>
	public void ClickConfirm (GameObject button)
	{
		switch(button.name)
		{
			case "ButtonNo":
				askExitTutorial.SetActiveRecursively(false);
				closeTutorial = string.Empty;
				break;
			case "ButtonYes":
				askExitTutorial.SetActiveRecursively(false);
				Debug.Log(closeTutorial);
				switch(closeTutorial)
				{
					case "Close Menu" :
						panelMenu[0].SetActiveRecursively(false);
						panelMenu[1].SetActiveRecursively(false);
						panelMenu[2].SetActiveRecursively(false);
						panelMenu[3].SetActiveRecursively(false);
						panelMenu[4].SetActiveRecursively(false);
						panelMenu[5].SetActiveRecursively(false);
						filer.SetActiveRecursively(false);
						// Each menu UI group is reactivated, since the user may quit at any step.
						SetOtherUIActive(otherMenuUI_1);
						SetOtherUIActive(otherMenuUI_2);
						SetOtherUIActive(otherMenuUI_3);
						SetOtherUIActive(otherMenuUI_4);
						SetOtherUIActive(otherMenuUI_5);
						SetOtherUIActive(otherMenuUI_6);
						DataManager.player.profile[0].TutorialMenu =1;
						break;
				
					case "Close Shop" :
						panelShop[0].SetActiveRecursively(false);
						panelShop[1].SetActiveRecursively(false);
						panelShop[2].SetActiveRecursively(false);
						panelShop[3].SetActiveRecursively(false);
						panelShop[4].SetActiveRecursively(false);
						panelShop[5].SetActiveRecursively(false);
						panelShop[6].SetActiveRecursively(false);
						panelShop[7].SetActiveRecursively(false);
						panelShop[8].SetActiveRecursively(false);
						filer.SetActiveRecursively(false);
						DataManager.player.profile[0].TutorialShop = 1;
						break;
				
					case "Close Social" : 
						panelSocial[0].SetActiveRecursively(false);
						panelSocial[1].SetActiveRecursively(false);
						panelSocial[2].SetActiveRecursively(false);
						panelSocial[3].SetActiveRecursively(false);
						panelSocial[4].SetActiveRecursively(false);
						panelSocial[5].SetActiveRecursively(false);
						filer.SetActiveRecursively(false);
						if(isLoginSucceed)
						{
							LeaderboardManager boards = GameObject.Find("BoardManager").GetComponent<LeaderboardManager>();
							boards.CallbackGetScore();
						}
						DataManager.player.profile[0].TutorialSocial = 1;
						break;
				}
				// One save covers whichever case ran above.
				DataManager.SaveData();
				isShowTutorial = false;
				break;
		}
	}

	/// <summary>
	/// Only opens the confirmation dialog and records which tutorial it would close. Nothing is
	/// hidden until ClickConfirm.
	/// </summary>
	public void OnClose(GameObject button)
	{
		switch(button.name)
		{
			case "ButtonCloseMenu":
				askExitTutorial.SetActiveRecursively(true);
				closeTutorial = "Close Menu";
				break;
			case "ButtonCloseShop":
				askExitTutorial.SetActiveRecursively(true);
				closeTutorial = "Close Shop";
				break;
			case "ButtonCloseSocial":
				askExitTutorial.SetActiveRecursively(true);
				closeTutorial = "Close Social";
				break;
		}
	}

	/// <summary>
	/// A new dialog parses its page count from the text under "&lt;id&gt;-0" (int.Parse throws if
	/// that text is not a number) and resets to page 1. Otherwise it advances one page. The shown
	/// key is "&lt;id&gt;-&lt;page&gt;", for example "TutorialShop2-3".
	/// </summary>
	public void SetDialogText (string id, bool isNewDialog, UILabel label)
	{
		if(isNewDialog)
		{
			//get counter
			dialogCount = int.Parse(TextManager.GetText(id + "-0"));
			countingDialog = 1;
		}else
		{
			countingDialog ++;
		}
		dialogId = id + "-" + countingDialog;
		dialogText = TextManager.GetText(dialogId);
		label.text = dialogText;
	}

	/// <summary>
	/// Activates every object in the group, children included.
	/// </summary>
	public void SetOtherUIActive (GameObject[] gos)
	{
		for(int i=0;i<gos.Length;i++)
		{
			gos[i].SetActiveRecursively(true);
		}
	}

	public void SetOtherUIDeactive (GameObject[] gos)
	{
		for(int i=0;i<gos.Length;i++)
		{
			gos[i].SetActiveRecursively(false);
		}
	}

	/// <summary>
	/// On success it chains to friend loading. On failure it hides the loading state and the
	/// overlay and clears isShowTutorial, but leaves TutorialSocial unchanged. So while mode is
	/// Social, the next Update starts the social tutorial again from step 1.
	/// </summary>
	public void LoginCallback(bool succeeded)
	{
		if(succeeded)
		{
			SocialManager.GetMeAndFriends(this.OnGetMeAndFriends);
		}
		else
		{
			LeaderboardManager boards = GameObject.Find("BoardManager").GetComponent<LeaderboardManager>();
			boards.SetLoading(false);
			boards.SetPanel(false, false, true);
			filer.SetActiveRecursively(false);
			isShowTutorial = false;
		}
	}

	public void OnGetMeAndFriends()
	{
		// Requests the top friends, passing 50, with CallbackGetScore as the completion callback.
		SocialHelper.GetTopFriend(CallbackGetScore, 50);
	}

	/// <summary>
	/// End of the login chain: it records success, refreshes the leaderboard and opens social step
	/// 3 with its own page count.
	/// </summary>
	public void CallbackGetScore()
	{
		isLoginSucceed = true;
		LeaderboardManager boards = GameObject.Find("BoardManager").GetComponent<LeaderboardManager>();
		boards.CallbackGetScore();
		SetDialogText("TutorialSocial3", true, labelSocial[2]);
		panelSocial[2].SetActiveRecursively(true);
		SetOtherUIDeactive(otherSocialUI_3);
	}

	public void SelectSpecial()
	{
		// Each of these helpers looks up "UI Root (2D)" on every call and passes
		// ShopManager.Tutorial a command string.
		ShopManager shop = GameObject.Find("UI Root (2D)").GetComponent<ShopManager>();
		shop.Tutorial("SelectSpecial");
	}
	
	public void SelectItem()
	{
		ShopManager shop = GameObject.Find("UI Root (2D)").GetComponent<ShopManager>();
		shop.Tutorial("SelectItem");
	}
	
	public void SelectCerrency()
	{
		ShopManager shop = GameObject.Find("UI Root (2D)").GetComponent<ShopManager>();
		shop.Tutorial("SelectCerrency");
	}

	public void BuyItem()
	{
		ShopManager shop = GameObject.Find("UI Root (2D)").GetComponent<ShopManager>();
		shop.Tutorial("BuyItem");
	}

	/// <summary>
	/// Plays the animation of a child named "Tida" if the panel has one. Otherwise it does nothing.
	/// </summary>
	public void TidaPlayAnimation(GameObject panel)
	{
		Transform tida = panel.transform.FindChild("Tida");
		if(tida != null)
		{
			TidaTutorial sc = tida.GetComponent<TidaTutorial>();
			sc.PlayAnimation();
		}
	}
}
