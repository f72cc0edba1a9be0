/*
 * Runs the title screen: on start it loads saved data, opens the curtains, applies sound and
 * language from the saved profile, and starts looping coroutines for the mascot and the people.
 * Update restarts the mascot loop, pulses the logo and opens the exit prompt on Escape, while
 * button presses arrive in ClickButton, which compares the pressed object against each button
 * field. The loading flag is shared state: panel moves and scene loads set it so further clicks
 * are ignored until SetDeactivePanel or LoadScene clears it. canBack likewise gates Escape while
 * curtains or panels move, and profile edits are written back through DataManager right after they
 * are made.
 */
using UnityEngine;
using System.Collections;

public class TitleManager : MonoBehaviour {

	public GameObject[] logo;
	public GameObject[] people;
	public GameObject tida;

	public GameObject titlePanel;
	public GameObject exitPanel;
	public GameObject settingPanel;
	public GameObject specialPanel;
	public GameObject creditPanel;
	public GameObject askResetPanel;
	public GameObject askExitPanel;
	public GameObject blackTransparent;

	public GameObject buttonPlay;
	public GameObject buttonSetting;
	public GameObject buttonSpecial;
	public GameObject buttonCloseSetting;
	public GameObject buttonCloseSpecial;
	public GameObject[] buttonSound;
	public GameObject[] buttonLanguage;
	public GameObject buttonResetTutorial;
	public GameObject buttonResetGame;
	public GameObject buttonCredit;
	public GameObject buttonCloseCredit;
	public GameObject[] buttonAskReset;
	public GameObject buttonExit;
	public GameObject[] buttonAskExit;

	public GameObject resetTutorial;
	public GameObject resetGame;

	public float curtainMoveSpeed = 1.0f;
	public Transform sky;

	public GameObject leftCurtain;
	public GameObject rightCurtain;
	public TweenAlpha fader;
	public TweenAlpha fader2;
	public GameObject loadingImg;

	public GameObject buttonStory;
	public GameObject buttonTeaser;
	public GameObject buttonMoreGame;

	public UILabel[] askLabel;
	public UILabel resetTutorialLabel;
	public UILabel resetGameLabel;

	private Vector3[] originScale = new Vector3[2];

	/// <summary>
	/// Cleared by TidaAnimation at the end of each cycle; Update sees false, sets it back and
	/// starts the next cycle, so only one cycle runs at a time.
	/// </summary>
	private bool newLoop;
	/// <summary>
	/// Time.time of the last frame when either logo intro animation was playing, so the pulse in
	/// Update starts from scale 1.
	/// </summary>
	private float originTime;
	/// <summary>
	/// While true, ClickButton ignores every button, including the sound and language toggles.
	/// </summary>
	private bool loading;
	/// <summary>
	/// Gates the Escape key; cleared while curtains move and while a setting, special or credit
	/// panel is open.
	/// </summary>
	private bool canBack = true;

	//--SOUND-- //
	public AudioListener listener;
	public AudioSource sfx;
	public AudioClip loadingClip;
	public AudioClip slideDownClip;
	//--SOUND-- //

	private PlayerProfile player;
	
	void Start () {
		// Started before data is loaded; the opening branch of MoveCurtain only tweens the
		// curtains and toggles canBack, so it does not read the profile.
		StartCoroutine(MoveCurtain(1));

		// Must run before the sound and language setup below, which read player.profile[0].
		DataManager.LoadData();
		player = DataManager.player;
		
		// Loading curtain
		fader.enabled = true;
		
		// People patrolling
		StartCoroutine(this.ActivePeople());
		
		// Tida animation
		tida.GetComponent<Animation>()["stand2"].wrapMode = WrapMode.Loop;
		
		// Sound setup
		SetDefualtSound();
		
		// Language setup
		SetDefaultLanguage();
		
		// Called after SetDefaultLanguage has set TextManager.currentLang, and before SetLabelText
		// fetches texts.
		TextManager.Init();
		
		// Prepare Exit button
		Vector3 exitPos = buttonExit.transform.localPosition;
		exitPos.x = -50;
		buttonExit.transform.localPosition = exitPos;
		
		
		// Sound
		if(SoundManager.soundOn)
		{
			// SetDefualtSound sets SoundManager.soundOn but not the listener volume, so the global
			// volume is applied here from that flag.
			AudioListener.volume = 1;
		}
		else
		{
			AudioListener.volume = 0;
		}
		
		// Set text
		SetLabelText();
		
		newLoop = true;
		StartCoroutine(this.TidaAnimation());

		// GetInt returns 0 for a missing key, so the first launch stores 1; the news cheer appears
		// from the fourth launch on, and only when a network is reachable.
		PlayerPrefs.SetInt("LaunchCount",PlayerPrefs.GetInt("LaunchCount")+1);
		if(Application.internetReachability != NetworkReachability.NotReachable)
		{
			if(PlayerPrefs.GetInt("LaunchCount") > 3)
			{
				ShowCheer("News");
			}
		}
	}

	void Update()
	{
		if(newLoop == false)
		{
			newLoop = true;
			StartCoroutine(this.TidaAnimation());
		}
		
		
		// logo[0] and logo[1] hold the intro animations; logo[2] pulses only after both have
		// stopped.
		if(!logo[0].GetComponent<Animation>().isPlaying && !logo[1].GetComponent<Animation>().isPlaying)
		{
			Vector3 logoScale = logo[2].transform.localScale;
			// PingPong over elapsed/10 with length 0.05 moves the scale from 1 to 1.05 and back
			// once per second; e.g. 0.25 s after the intro ends, 0.025 gives scale 1.025. Only x
			// and z change, y keeps its value.
			float v = 1 + Mathf.PingPong((Time.time-originTime)/10,0.05f);
			logoScale.x = v;
			logoScale.z = v;
			logo[2].transform.localScale = logoScale;
		}
		else
		{
			originTime = Time.time;
		}

		// Ignored while canBack is false, so Escape cannot open the exit prompt over moving
		// curtains or open panels.
		if(Input.GetKeyUp(KeyCode.Escape) && canBack)
		{
			askExitPanel.SetActiveRecursively(true);
		}
	}

	void FixedUpdate()
	{
		// Inside FixedUpdate Time.deltaTime equals the fixed step, so the sky turns about 2
		// degrees per second around the y axis.
		sky.eulerAngles += new Vector3(0, Time.deltaTime * 2, 0);
	}

	public IEnumerator ActivePeople()
	{
		// Activates one person every 7 seconds in array order and ends after the last; e.g. four
		// people are all active after 21 seconds.
		for(int i = 0; i < people.Length; i++)
		{
			people[i].SetActiveRecursively(true);
			yield return new WaitForSeconds(7);
		}
	}

	public IEnumerator TidaAnimation()
	{
		// One cycle lasts 12.5 seconds (4 + 3 + 2.5 + 3) with 0.1 second cross-fades; clearing
		// newLoop at the end lets Update start the next cycle.
		tida.GetComponent<Animation>().CrossFade("Comfort", .1f);
		yield return new WaitForSeconds(4);
		tida.GetComponent<Animation>().CrossFade("stand2", .1f);
		yield return new WaitForSeconds(3);
		tida.GetComponent<Animation>().CrossFade("talk", .1f);
		yield return new WaitForSeconds(2.5f);
		tida.GetComponent<Animation>().CrossFade("stand2", .1f);
		yield return new WaitForSeconds(3);
		this.newLoop = false;
	}

	public IEnumerator DampPingpong()
	{
		// Only waits two seconds; it changes no state.
		yield return new WaitForSeconds(2);
	}

	public IEnumerator ClickButton(GameObject button)
	{
		// Each branch is a separate if, so the pressed object is compared against every button
		// field in turn; while loading is true the whole method does nothing.
		if(!loading)
		{

			if(button == buttonPlay)
			{
				// Set before LoadScene so no further clicks run during the curtain close;
				// LoadScene clears it just before the scene change.
				loading = true;
				titlePanel.GetComponent<Animation>().Play("EaseDown");
				exitPanel.GetComponent<Animation>().Play("EaseUp4");
				// First play of story 1: it is marked passed and saved before loading, so the next
				// Play goes to NewMenu instead.
				if(!CheckHasPassStory(1))
				{
					SetPassStory(1);
					PlayerPrefs.SetInt("StoryID", 1);
					StartCoroutine(LoadScene("Story"));
				}
				else
				{
					StartCoroutine(LoadScene("NewMenu"));
				}
			}

			if(button == buttonSetting)
			{
				// These transitions block Escape and clicks; SetDeactivePanel clears loading after
				// 0.75 seconds, while canBack stays false until a close button sets it again.
				canBack = false;
				loading = true;
				SoundManager.PlaySound(sfx,slideDownClip,false);
				titlePanel.GetComponent<Animation>().Play("EaseDown");
				exitPanel.GetComponent<Animation>().Play("EaseUp4");
				settingPanel.SetActiveRecursively(true);
				settingPanel.GetComponent<Animation>().Play("EaseDown2");
				blackTransparent.active = true;
				StartCoroutine(this.SetDeactivePanel(titlePanel));
			}

			if(button == buttonSpecial)
			{
				canBack = false;
				loading = true;
				SoundManager.PlaySound(sfx,slideDownClip,false);
				titlePanel.GetComponent<Animation>().Play("EaseDown");
				exitPanel.GetComponent<Animation>().Play("EaseUp4");
				specialPanel.SetActiveRecursively(true);
				specialPanel.GetComponent<Animation>().Play("EaseDown2");
				blackTransparent.active = true;
				StartCoroutine(this.SetDeactivePanel(titlePanel));
			}

			if(button == buttonCloseSetting)
			{
				canBack = true;
				loading = true;
				settingPanel.GetComponent<Animation>().Play("EaseUp2");
				titlePanel.SetActiveRecursively(true);
				titlePanel.GetComponent<Animation>().Play("EaseUp");
				exitPanel.GetComponent<Animation>().Play("EaseDown4");
				blackTransparent.active = false;
				StartCoroutine(this.SetDeactivePanel(settingPanel));
			}

			if(button == buttonCloseSpecial)
			{
				canBack = true;
				loading = true;
				specialPanel.GetComponent<Animation>().Play("EaseUp2");
				titlePanel.SetActiveRecursively(true);
				titlePanel.GetComponent<Animation>().Play("EaseUp");
				exitPanel.GetComponent<Animation>().Play("EaseDown4");
				blackTransparent.active = false;
				StartCoroutine(this.SetDeactivePanel(specialPanel));
			}

			// Credits slide over the setting panel; blackTransparent stays on because the title
			// panel is still hidden.
			if(button == buttonCredit)
			{
				canBack = false;
				loading = true;
				SoundManager.PlaySound(sfx,slideDownClip,false);
				settingPanel.GetComponent<Animation>().Play("EaseDown");
				creditPanel.SetActiveRecursively(true);
				creditPanel.GetComponent<Animation>().Play("EaseDown2");
				StartCoroutine(this.SetDeactivePanel(settingPanel));
			}

			if(button == buttonCloseCredit)
			{
				canBack = false;
				loading = true;
				creditPanel.GetComponent<Animation>().Play("EaseUp2");
				settingPanel.SetActiveRecursively(true);
				settingPanel.GetComponent<Animation>().Play("EaseUp");
				StartCoroutine(this.SetDeactivePanel(creditPanel));
			}

			if(button == buttonSound[0])
			{
				SetSound();
			}

			if(button == buttonLanguage[0])
			{
				SetLanguage(0);
			}

			if(button == buttonLanguage[1])
			{
				SetLanguage(1);
			}

			if(button == buttonLanguage[2])
			{
				SetLanguage(2);
			}

			if(button == buttonLanguage[3])
			{
				SetLanguage(3);
			}

			if(button == buttonResetTutorial)
			{
				// Only a value of 1 is changed, to 2; other values are left alone. The social
				// tutorial becomes 2 only when the PlayerPrefs key checked below exists, otherwise
				// 0.
				if(player.profile[0].TutorialMenu == 1)
				{
					player.profile[0].TutorialMenu = 2;
				}

				if(player.profile[0].TutorialShop == 1)
				{
					player.profile[0].TutorialShop = 2;
				}

				if(player.profile[0].TutorialSocial == 1)
				{
					if(PlayerPrefs.HasKey("FacebookConnected"))
					{
						player.profile[0].TutorialSocial = 2;
					}
					else
					{
						player.profile[0].TutorialSocial = 0;
					}
				}
				// Saved before ResetTutorial shows its two-second confirmation.
				DataManager.SaveData();
				StartCoroutine(ResetTutorial());
			}

			if(button == buttonResetGame)
			{
				askResetPanel.SetActiveRecursively(true);
			}

			// Index 0 cancels the reset prompt, index 1 confirms it.
			if(button == buttonAskReset[0])
			{
				askResetPanel.SetActiveRecursively(false);
			}
			if(button == buttonAskReset[1])
			{
				askResetPanel.SetActiveRecursively(false);
				StartCoroutine(ResetGame());
			}

			if(button == buttonExit)
			{
				askExitPanel.SetActiveRecursively(true);
			}

			if(button == buttonAskExit[0])
			{
				askExitPanel.SetActiveRecursively(false);

			}

			// fader2 fades out during the 1.5 second wait, and the social logout is issued before
			// quitting.
			if(button == buttonAskExit[1])
			{
				askExitPanel.SetActiveRecursively(false);
				fader2.enabled = true;
				SocialManager.Logout();
				yield return new WaitForSeconds(1.5f);
				Application.Quit();
			}

			// Replays story 1 through the Special flag without touching the story's passed state.
			if(button == buttonStory)
			{
				loading = true;
				PlayerPrefs.SetInt("Special", 1);
				PlayerPrefs.SetInt("StoryID", 1);
				StartCoroutine(LoadScene("Story"));
			}

			if(button == buttonTeaser)
			{
				Application.OpenURL("http://youtu.be/D19bGDiypNs");
			}

			if(button == buttonMoreGame)
			{
				EventManager.ShowMoreApps();
			}

			yield return null;
		}
	}


	
	public IEnumerator LoadScene(string scene)
	{
		// Waits for the curtains to close, including the 0.5 second sound delay, then shows the
		// loading image; with curtainMoveSpeed 1 the scene loads about 2 seconds after the call.
		yield return StartCoroutine(MoveCurtain(0));
		loadingImg.SetActiveRecursively(true);
		yield return new WaitForSeconds(.5f);
		// Cleared before the scene change; canBack stays false, since MoveCurtain(0) never sets it
		// back.
		loading = false;
		Application.LoadLevel(scene);
	}

	public IEnumerator SetDeactivePanel(GameObject go)
	{
		// Fixed 0.75 second delay after a panel transition, after which buttons respond again.
		yield return new WaitForSeconds(.75f);
		loading = false;
	}

	public void SetSound()
	{
		// Toggles: a stored 1 becomes 0 and mutes; any other value becomes 1 and unmutes. The
		// sprite pair shows the new state, and the change is saved at once.
		if(player.profile[0].Sound == 1)
		{
			player.profile[0].Sound = 0;
			buttonSound[0].GetComponent<UISprite>().spriteName = "off01";
			buttonSound[1].GetComponent<UISprite>().spriteName = "on02";
			SoundManager.soundOn = false;
			AudioListener.volume = 0;
			SoundManager.SetSound();
		}
		else
		{
			player.profile[0].Sound = 1;
			buttonSound[0].GetComponent<UISprite>().spriteName = "off02";
			buttonSound[1].GetComponent<UISprite>().spriteName = "on01";
			SoundManager.soundOn = true;
			AudioListener.volume = 1;
			SoundManager.SetSound();
		}
		DataManager.SaveData();
	}

	public void SetDefualtSound()
	{
		// Any stored value other than 0 is normalized to 1; unlike SetSound it leaves
		// AudioListener.volume to the caller, which Start sets afterwards.
		if(player.profile[0].Sound == 0)
		{
			player.profile[0].Sound = 0;
			buttonSound[0].GetComponent<UISprite>().spriteName = "off01";
			buttonSound[1].GetComponent<UISprite>().spriteName = "on02";
			SoundManager.soundOn = false;
			SoundManager.SetSound();
		}
		else
		{
			player.profile[0].Sound = 1;
			buttonSound[0].GetComponent<UISprite>().spriteName = "off02";
			buttonSound[1].GetComponent<UISprite>().spriteName = "on01";
			SoundManager.soundOn = true;
			SoundManager.SetSound();
		}
		DataManager.SaveData();
	}

	public void SetLabelText()
	{
		// Both confirm prompts share the same text; called again after each language change so the
		// labels follow TextManager.currentLang.
		resetTutorialLabel.text = TextManager.GetText("ResetTutorial");
		resetGameLabel.text = TextManager.GetText("ResetGame");
		askLabel[0].text = TextManager.GetText("AreYouSure");
		askLabel[1].text = TextManager.GetText("AreYouSure");
	}

	public void SetLanguage(int index)
	{
		// The chosen language gets its sprite ending in 01 and the others 02. An index outside 0
		// to 3 changes nothing here, but the labels are still refreshed and the profile saved.
		switch(index)
		{
			case 0:
				player.profile[0].Language = "EN";
				TextManager.currentLang = "EN";
				buttonLanguage[0].GetComponent<UISprite>().spriteName = "eng01";
				buttonLanguage[1].GetComponent<UISprite>().spriteName = "thai02";
				buttonLanguage[2].GetComponent<UISprite>().spriteName = "china02";
				buttonLanguage[3].GetComponent<UISprite>().spriteName = "japan02";
				break;
			case 1:
				player.profile[0].Language = "TH";
				TextManager.currentLang = "TH";
				buttonLanguage[0].GetComponent<UISprite>().spriteName = "eng02";
				buttonLanguage[1].GetComponent<UISprite>().spriteName = "thai01";
				buttonLanguage[2].GetComponent<UISprite>().spriteName = "china02";
				buttonLanguage[3].GetComponent<UISprite>().spriteName = "japan02";
				break;
			case 2:
				player.profile[0].Language = "CN";
				TextManager.currentLang = "CN";
				buttonLanguage[0].GetComponent<UISprite>().spriteName = "eng02";
				buttonLanguage[1].GetComponent<UISprite>().spriteName = "thai02";
				buttonLanguage[2].GetComponent<UISprite>().spriteName = "china01";
				buttonLanguage[3].GetComponent<UISprite>().spriteName = "japan02";
				break;
			case 3:
				player.profile[0].Language = "JP";
				TextManager.currentLang = "JP";
				buttonLanguage[0].GetComponent<UISprite>().spriteName = "eng02";
				buttonLanguage[1].GetComponent<UISprite>().spriteName = "thai02";
				buttonLanguage[2].GetComponent<UISprite>().spriteName = "china02";
				buttonLanguage[3].GetComponent<UISprite>().spriteName = "japan01";
				break;
		}
		SetLabelText();
		DataManager.SaveData();
	}

	public void SetDefaultLanguage()
	{
		// Unlike SetLanguage it does not write the profile; an unrecognized code leaves
		// TextManager.currentLang and the sprites as they were.
		if(player.profile[0].Language == "EN")
		{
			TextManager.currentLang = "EN";
			buttonLanguage[0].GetComponent<UISprite>().spriteName = "eng01";
			buttonLanguage[1].GetComponent<UISprite>().spriteName = "thai02";
			buttonLanguage[2].GetComponent<UISprite>().spriteName = "china02";
			buttonLanguage[3].GetComponent<UISprite>().spriteName = "japan02";
		}
		else if(player.profile[0].Language == "TH")
		{
			TextManager.currentLang = "TH";
			buttonLanguage[0].GetComponent<UISprite>().spriteName = "eng02";
			buttonLanguage[1].GetComponent<UISprite>().spriteName = "thai01";
			buttonLanguage[2].GetComponent<UISprite>().spriteName = "china02";
			buttonLanguage[3].GetComponent<UISprite>().spriteName = "japan02";
		}
		else if(player.profile[0].Language == "CN")
		{
			TextManager.currentLang = "CN";
			buttonLanguage[0].GetComponent<UISprite>().spriteName = "eng02";
			buttonLanguage[1].GetComponent<UISprite>().spriteName = "thai02";
			buttonLanguage[2].GetComponent<UISprite>().spriteName = "china01";
			buttonLanguage[3].GetComponent<UISprite>().spriteName = "japan02";
		}
		else if(player.profile[0].Language == "JP")
		{
			TextManager.currentLang = "JP";
			buttonLanguage[0].GetComponent<UISprite>().spriteName = "eng02";
			buttonLanguage[1].GetComponent<UISprite>().spriteName = "thai02";
			buttonLanguage[2].GetComponent<UISprite>().spriteName = "china02";
			buttonLanguage[3].GetComponent<UISprite>().spriteName = "japan01";
		}
	}

	public IEnumerator ResetTutorial()
	{
		// Shows the confirmation for two seconds; the caller has already saved the data.
		resetTutorial.SetActiveRecursively(true);
		yield return new WaitForSeconds(2);
		resetTutorial.SetActiveRecursively(false);
	}

	public IEnumerator ResetGame()
	{
		resetGame.SetActiveRecursively(true);
		// Snapshot of what survives the reset: jewels, bonus flags, sound, language, the ad flag
		// and tutorial progress. ResetProfile and LoadProfile rebuild the profile, then these
		// values are written back.
		int jewel = DataManager.shopProfile.myJewel;
		int _menu = DataManager.player.profile[0].GetBonusMenu;
		int _shop = DataManager.player.profile[0].GetBonusShop;
		int _social = DataManager.player.profile[0].GetBonusSocial;
		int _sound = DataManager.player.profile[0].Sound;
		string _lang = DataManager.player.profile[0].Language;
		int _tutorialMenu = DataManager.player.profile[0].TutorialMenu;
		int _tutorialShop = DataManager.player.profile[0].TutorialShop;
		int _tutorialSocial = DataManager.player.profile[0].TutorialSocial;
		int ad = DataManager.player.profile[0].RemoveAd;
		
		// The restores below read DataManager.player and shopProfile again after LoadProfile, so
		// they apply to the profile loaded after the reset rather than to references taken before
		// it.
		DataManager.ResetProfile();
		DataManager.LoadProfile();
		DataManager.shopProfile.myJewel = jewel;
		DataManager.player.profile[0].GetBonusMenu = _menu;
		DataManager.player.profile[0].GetBonusShop = _shop;
		DataManager.player.profile[0].GetBonusSocial = _social;
		DataManager.player.profile[0].Sound = _sound;
		DataManager.player.profile[0].Language = _lang;
		DataManager.player.profile[0].RemoveAd = ad;

		// Same mapping as the tutorial reset button: 1 becomes 2, a social value of 1 becomes 2 or
		// 0 depending on the PlayerPrefs key, and other values are kept.
		if(_tutorialMenu == 1)
		{
			DataManager.player.profile[0].TutorialMenu = 2;
		}
		else
		{
			DataManager.player.profile[0].TutorialMenu = _tutorialMenu;
		}

		if(_tutorialShop == 1)
		{
			DataManager.player.profile[0].TutorialShop = 2;
		}
		else
		{
			DataManager.player.profile[0].TutorialShop = _tutorialShop;
		}

		if(_tutorialSocial == 1)
		{
			if(PlayerPrefs.HasKey("FacebookConnected"))
			{
				DataManager.player.profile[0].TutorialSocial = 2;
			}
			else
			{
				DataManager.player.profile[0].TutorialSocial = 0;
			}
		}
		else
		{
			DataManager.player.profile[0].TutorialSocial = _tutorialSocial;
		}

		// Saved before the two-second confirmation is hidden.
		DataManager.SaveProfile();



		yield return new WaitForSeconds(2);
		resetGame.SetActiveRecursively(false);
	}

	public IEnumerator MoveCurtain(int slideIn)
	{
		// 0 closes the curtains to x of plus or minus 1.3 and plays the loading sound; any other
		// value opens them to plus or minus 5 and re-enables Escape after curtainMoveSpeed plus
		// 0.5 seconds.
		if(slideIn == 0)
		{
			canBack = false;
			TweenPosition.Begin(leftCurtain, curtainMoveSpeed, new Vector3(1.3f, 0, 0));
			TweenPosition.Begin(rightCurtain, curtainMoveSpeed, new Vector3(-1.3f, 0, 0));
			// The wait equals the tween duration, so the sound starts when the curtains meet.
			yield return new WaitForSeconds(curtainMoveSpeed);
			SoundManager.PlaySound(sfx,loadingClip,false);
			yield return new WaitForSeconds(.5f);
		}
		else
		{
			canBack = false;
			TweenPosition.Begin(leftCurtain, curtainMoveSpeed, new Vector3(5, 0, 0));
			TweenPosition.Begin(rightCurtain, curtainMoveSpeed, new Vector3(-5, 0, 0));
			yield return new WaitForSeconds(curtainMoveSpeed + .5f);
			canBack = true;
		}
	}

	public bool CheckHasPassStory(int index)
	{
		bool b = false;
		// Scans the whole list; true if any entry with the id has hasPass 1, false when none
		// matches or the list is empty.
		for(int i = 0; i < DataManager.storyProfile.storyList.Count; i++)
		{
			Story st = DataManager.storyProfile.storyList[i];
			if(index == st.id)
			{
				if(st.hasPass == 1)
				{
					b = true;
				}
			}
		}
		return b;
	}
	
	public void SetPassStory(int index)
	{
		// Marks every entry with the id, and saves even when none matched.
		for(int i = 0; i < DataManager.storyProfile.storyList.Count; i++)
		{
			Story st = DataManager.storyProfile.storyList[i];
			if(index == st.id)
			{
				st.hasPass = 1;
			}
		}
		
		DataManager.SaveProfile();
	}

	public void ShowCheer(string mode)
	{
		// The prefab is parented under the first child of the UI root found by name; setting
		// parent keeps world scale, so localScale is reset to 1 afterwards.
		GameObject ui = GameObject.Find("UI Root (2D)");
		GameObject cheerGO = Instantiate(Resources.Load("Cheer"), Vector3.zero, Quaternion.identity) as GameObject;
		cheerGO.transform.parent = ui.transform.GetChild(0);
		cheerGO.transform.localScale = Vector3.one;
		cheerGO.name = "Cheer";
		
		// The mode goes to the CheerInterfaceManager on the prefab's first child; Start passes
		// News.
		CheerInterfaceManager cheerIF = cheerGO.transform.GetChild(0).GetComponent<CheerInterfaceManager>();
		cheerIF.SetMode(mode);
	}
}
