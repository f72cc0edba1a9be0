/*
 * Drives the gameplay HUD and the end-of-stage flow from one MonoBehaviour whose Update reads
 * GameManager state each frame: a clock dial, happiness and money bars with bonus pop-ups, a mood
 * thermometer and the stage number. Scripted dialogs pause play through Time.timeScale and
 * GameManager.isPause until NextDialog has counted past the dialog's line total. When time is up,
 * Update opens the result panel and starts ShowStar, whose flags Update then animates; the share
 * and mood buttons lead on to ShowMood and LoadScene. Pause, restart and quit share isPause, the
 * confirm string and doorClosing, and every scene change first closes the curtains with
 * MoveCurtain.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GuiGameControl : MonoBehaviour
{
	public Transform stageTime;
	public UILabel[] stageLevel;
	public Transform happySprite;
	public Transform moneySprite;
	UISprite happyUI;
	UISprite moneyUI;
	public Transform arrowDialog;
	public GameObject blackFadeScreen;
	public GameObject resultPanel;
	public Transform resultTile;
	public GameObject resultStar;
	public GameObject resultTida;
	public UILabel happyLabel;
	public UILabel moneyLabel;
	public UILabel scoreLabel;
	public UIPanel starPanel;
	/// <summary>
	/// Star icons switched on one by one by ShowStar.
	/// </summary>
	public GameObject[] star = new GameObject[3];
	public UITexture characterImg;
	public GameObject moodPanel;
	public GameObject dialogPanel;
	public GameObject[] uiPanel;
	public GameObject pausePanel;
	public UILabel dialogLabel;
	public GameObject pauseButton;
	public GameObject confirmPanel;
	public GameObject sharePanel;
	/// <summary>
	/// Skill buttons indexed like shopProfile.specialItem, so this array needs at least as many
	/// entries as there are special items.
	/// </summary>
	public GameObject[] skill;
	public UIPanel thermometer;
	[HideInInspector]
	public int countingDialog = 0;
	[HideInInspector]
	public string dialogID;
	public Texture[] tidaPic;
	public Texture[] jillPic;
	public GameObject screenFilter;
	public GameObject leftCurtain;
	public GameObject rightCurtain;
	public float curtainMoveSpeed;
	public GameObject loadingImg;
	
	GameManager gameManager;
	DataManager dataManager;
	ShopProfile shopProfile;
	PlayerProfile playerProfile;
	NpcStageConfig npcStages;
	
	int dialogCount;
	bool endGame = false;
	bool haveShowResult = false;
	public GameObject buttonNextToShare;
	public GameObject buttonNextToMood;
	public GameObject buttonFacebook;
	public GameObject buttonFacebookShare;
	public GameObject buttonTwitter;
	public GameObject buttonTwitterShare;
	string confirm = string.Empty;
	
	float startResult;
	bool scoreRunning = false;
	bool stopRunning = false;
	/// <summary>
	/// Which clip target the star panel is sliding toward (-240, -120 or 0); ShowStar clears the
	/// previous flag before it sets the next.
	/// </summary>
	bool[] showStar = new bool[3];
	int score;
	/// <summary>
	/// Final score the counter climbs to, copied from gameManager.totalScore when the result opens.
	/// </summary>
	int destinationScore;
	
	public GameObject[] uiBonusMoney = new GameObject[4];
	/// <summary>
	/// One-shot guards for the bonus pop-ups: 0 at half happiness, 1 at three quarters, 2 at full
	/// happiness, 3 at full money; once set, Update floats that pop-up upward.
	/// </summary>
	bool[] addBonusMoney = new bool[4];
	
	[HideInInspector]	
	public bool doorClosing;
	public GameObject[] fullscreenFX;
	public GameObject fxStopTime;
	public GameObject fxCoin;
	public Transform fxPoint;
	
	public GameObject[] closeSign;
	public UILabel labelTip;
	public GameObject tipTag;
	bool tagComeIn = false;
	
	public UILabel askLabel;
	public UILabel shareLabel;
	
	public AudioSource sfx;
	public AudioClip showResultSound;
	public AudioClip slideSound;
	public AudioClip loadingSound;
	public AudioClip happySound;
	public AudioClip happySound2;
	public AudioClip failSound;
	public AudioClip closeSound;
	
	int loop;

	void Start()
	{
		gameManager = GameObject.Find("GameManager").GetComponent<GameManager>();
		dataManager = GameObject.Find("DatabaseListener").GetComponent<DataManager>();
		EventManager.OnEnterGameplay ();
		
		shopProfile = DataManager.shopProfile;
		playerProfile = DataManager.player;
		npcStages = DataManager.npcStageConfig;
		
		// Skill buttons for items the player does not own start greyed out and unclickable; the
		// sprite name is the 1-based index plus "C", so index 1 gives "2C".
		for (int i=0; i < shopProfile.specialItem.Count; i++) {
			if (shopProfile.specialItem[i].HasItem == 0)
			{
				skill[i].GetComponent<Collider>().enabled = false;
				skill[i].transform.FindChild("Background").GetComponent<UISprite>().spriteName = ""+(i+1)+"C";
			}
		}
		
		happyUI = happySprite.GetComponent<UISlicedSprite>();
		moneyUI = moneySprite.GetComponent<UISlicedSprite>();
		
		// Bars start invisible; Update sets a colour with full alpha as soon as the matching total
		// is above zero.
		happyUI.alpha = 0f;
		moneyUI.alpha = 0f;
		
		askLabel.text = TextManager.GetText("AreYouSure");
		shareLabel.text = TextManager.GetText("TextShare");
	}
	
	/// <summary>
	/// Called by the dialog UI; Update picks up the new index on the next frame and closes the
	/// dialog once it reaches the line count.
	/// </summary>
	public void NextDialog ()
	{
		countingDialog++;
	}
	
	void Update ()
	{
		// Stage Time Counter
		stageTime.SetEulerAnglesZ(Mathf.Lerp(0f, -360f, gameManager.GetGameTime()));
		
		// Dialog
		if (dialogPanel.active)
		{
			// Time.timeScale is 0 while a dialog is open, so the arrow bobs on real time; it moves
			// between 50 and 55.
			arrowDialog.SetLocalPositionY (50f + Mathf.PingPong (Time.realtimeSinceStartup * 10f, 5f));
			
			// First run
			if (!gameManager.isPause)
			{
				// First frame of a dialog, spotted because isPause is still false: freezes play,
				// hides the pause button, reads the line count and blocks all three skill buttons.
				gameManager.isPause = true;
				pauseButton.SetActiveRecursively(false);
				Time.timeScale = 0f;
				dialogCount = int.Parse(TextManager.GetText(dialogID + "0"));
				
				skill[0].GetComponent<Collider>().enabled = false;
				skill[1].GetComponent<Collider>().enabled = false;
				skill[2].GetComponent<Collider>().enabled = false;
			} 
			// Running dialog
			else if (countingDialog < dialogCount)
			{
				SetCharacterPicture(dialogID + "" + (countingDialog +1));
				
				if(dialogID == "theif_event")
				{
					string text = TextManager.GetText(dialogID + "" + (countingDialog +1));
					// The thief event removes a fifth of the money target, truncated; for a target
					// of 500 the "[money]" mark reads 100.
					int stolenMoney = (int)(gameManager.moneyTarget * 0.2f);
					text = text.Replace("[money]", stolenMoney.ToString());
					dialogLabel.text = text;
				}
				else
				{
					dialogLabel.text = TextManager.GetText(dialogID + "" + (countingDialog +1));
				}
			} 
			// Ending dialog
			else 
			{
				loop = 0;
				gameManager.isPause = false;
				// End of the dialog restores the game's own time scale rather than 1 and
				// re-enables only the skills whose item is still owned.
				Time.timeScale = GameManager.gameTimeScale;
				dialogPanel.SetActiveRecursively(false);
				pauseButton.SetActiveRecursively(true);
				
				for (int i=0; i < shopProfile.specialItem.Count; i++) {
					if (shopProfile.specialItem[i].HasItem == 1)
					{
						skill[i].GetComponent<Collider>().enabled = true;
					}
				}
			}
		}
		
		if (gameManager.showCloseSign)
		{
			// Checking whether the first sign is already active makes the close sound play only
			// once while showCloseSign stays true.
			if (!closeSign[0].active)
			{
				SoundManager.PlaySound (sfx, closeSound);
				closeSign[0].SetActiveRecursively(true);
				closeSign[1].SetActiveRecursively(true);
			}
		}
		
		// Show Result
		if (gameManager.isTimeUp)
		{
			if (!haveShowResult)
			{
				// The result sequence relies on scaled time (ShowStar's waits, Time.time
				// animations), so time runs at normal speed whatever scale was in use.
				Time.timeScale = 1f;
				haveShowResult = true;
				blackFadeScreen.active = true;
				TweenPosition t = TweenPosition.Begin(resultPanel, 1f, new Vector3(0f, 0f, 0f));
				t.method = UITweener.Method.EaseOut;
				
				labelTip.text = gameManager.addMoney.ToString();
				
				StartCoroutine(ShowStar());
				
				resultStar.GetComponent<Animation>().Stop();
				resultStar.GetComponent<Animation>().Play("StarResult");
				destinationScore = gameManager.totalScore;
				
				EventManager.OnEnterResult ();
				
				SoundManager.PlaySound (sfx, showResultSound);
			}
			
			// Running star
			if (scoreRunning)
			{
				if (score < destinationScore)
				{
					// Lerps toward 100 past the target with a t that grows over 2 s from the
					// result start, so the count speeds up and surely reaches the target; e.g.
					// target 1000, 1 s in: score jumps halfway toward 1100, and once it is at or
					// past 1000 the next branch clamps it to exactly 1000.
					score = (int)Mathf.Lerp(score, destinationScore + 100, (Time.time - startResult) / 2f);
				}
				else if (!stopRunning)
				{
					stopRunning = true;
					scoreRunning = false;
					
					score = destinationScore;
				}
			}
			
			// Raised by ShowStar; reset at once so the tip tag tween starts only once.
			if (tagComeIn)
			{
				tagComeIn = false;
				TweenPosition t = TweenPosition.Begin(tipTag, 1f, new Vector3(-100, -190, 0f));
				t.method = UITweener.Method.EaseOut;
			}
			
			uiPanel[0].SetActiveRecursively(false);
			uiPanel[1].SetActiveRecursively(false);
			// The star spins 60 degrees a second; the tile pulses between 281 and 311 wide and 84
			// and 92 high.
			resultStar.transform.SetEulerAnglesZ(Mathf.Repeat(Time.time * 60, 359f));
			resultTile.SetLocalScaleX(281f + Mathf.PingPong(Time.time * 30f, 30f));
			resultTile.SetLocalScaleY(84f + Mathf.PingPong(Time.time * 10f, 8));
			happyLabel.text = gameManager.totalHappy.ToString();
			moneyLabel.text = gameManager.totalMoney.ToString();
			scoreLabel.text = score.ToString();
		}
		// InGame
		else 
		{
			// Disturbing NPCs minus happy items sets the thermometer level; only -2 to 4 are
			// handled, and any other value leaves the clip range as it was.
			int customerResult = (gameManager.disturbNPCInScene - gameManager.countItemHappy);
			
			switch (customerResult)
			{
				case -2: thermometer.SetClipRangeY(-20f); break;
				case -1: thermometer.SetClipRangeY(-15f); break;
				case 0: thermometer.SetClipRangeY(-10f); break;
				case 1: thermometer.SetClipRangeY(0f); break;
				case 2: thermometer.SetClipRangeY(10f); break;
				case 3: thermometer.SetClipRangeY(20f); break;
				case 4: thermometer.SetClipRangeY(30f); break;
			}
		}
		
		// topbar
		stageLevel[0].text = GetLevel().ToString();
		stageLevel[1].text = GetSubLevel().ToString();
		
		if (gameManager.totalHappy <= 0)
		{
			// Negative totals are clamped back to zero in GameManager, and the bar is hidden with
			// a zero-alpha colour.
			gameManager.totalHappy = 0;
			happySprite.SetLocalScaleX(0f);
			happyUI.color = new Color(1f, 0.5f, 0.5f, 0f);
		}
		else if (gameManager.totalHappy < gameManager.happyTarget)
		{
			// Bar width is 260 times the share of the target, shifting from pink to red; e.g. 60
			// of 100 gives width 156 and colour (1, 0.2, 0.2).
			float happyPercent = (float)gameManager.totalHappy / gameManager.happyTarget;
			happySprite.SetLocalScaleX(happyPercent * 260);
			happyUI.color = new Color(1f, 0.5f - (happyPercent * 0.5f), 0.5f - (happyPercent * 0.5f));
			
			if (happyPercent >= 0.5 && !addBonusMoney[0])
			{
				addBonusMoney[0] = true;
				uiBonusMoney[0].SetActiveRecursively(true);
				// The pop-up is destroyed after 3 s; the addBonusMoney guard keeps this branch
				// from touching it again after that.
				Destroy(uiBonusMoney[0], 3);
			}
			
			if (happyPercent >= 0.75 && !addBonusMoney[1])
			{
				addBonusMoney[1] = true;
				uiBonusMoney[1].SetActiveRecursively(true);
				Destroy(uiBonusMoney[1], 3);
			}
		}
		else 
		{
			happySprite.SetLocalScaleX(260);
			happyUI.color = new Color(1f, 0f, 0f);
			
			// The null check stops the full-happiness pop-up from being used after Destroy has
			// removed it.
			if (uiBonusMoney[2] != null && !addBonusMoney[2])
			{
				addBonusMoney[2] = true;
				uiBonusMoney[2].SetActiveRecursively(true);
				Destroy(uiBonusMoney[2], 3);
			}
		}

		if (gameManager.totalMoney <= 0)
		{
			gameManager.totalMoney = 0;
			moneySprite.SetLocalScaleX(0f);
			moneyUI.color = new Color(1f, 0.8f, 0.5f, 0f);
		}
		else if (gameManager.totalMoney < gameManager.moneyTarget)
		{
			float moneyPercent = (float)gameManager.totalMoney / gameManager.moneyTarget;
			moneySprite.SetLocalScaleX(moneyPercent * 260);
			moneyUI.color = new Color(1f, 0.8f, 0.5f - (moneyPercent * 0.5f));
		}
		else 
		{
			moneySprite.SetLocalScaleX(260);
			moneyUI.color = new Color(1f, 0.8f, 0f);
			
			// The full-money pop-up is guarded by gameManager.getSpecialBonus rather than
			// addBonusMoney[3], so it shows only once per GameManager.
			if (!gameManager.getSpecialBonus && uiBonusMoney[3] != null)
			{
				addBonusMoney[3] = true;
				uiBonusMoney[3].SetActiveRecursively(true);
				Destroy(uiBonusMoney[3], 3);
				gameManager.getSpecialBonus = true;
			}
		}
		
		// uiBonus
		if (uiBonusMoney[0] != null && addBonusMoney[0])
		{
			uiBonusMoney[0].transform.SetLocalPositionY(uiBonusMoney[0].transform.localPosition.y + (Time.deltaTime * 10));
		}
		
		if (uiBonusMoney[1] != null && addBonusMoney[1])
		{
			uiBonusMoney[1].transform.SetLocalPositionY(uiBonusMoney[1].transform.localPosition.y + (Time.deltaTime * 10));
		}
		
		if (uiBonusMoney[2] != null && addBonusMoney[2])
		{
			uiBonusMoney[2].transform.SetLocalPositionY(uiBonusMoney[2].transform.localPosition.y + (Time.deltaTime * 10));
		}
		
		if (uiBonusMoney[3] != null && addBonusMoney[3])
		{
			uiBonusMoney[3].transform.SetLocalPositionY(uiBonusMoney[3].transform.localPosition.y + (Time.deltaTime * 10));
		}
		
		// star
		if (showStar[0]) {
			// Each frame moves the clip centre a fixed fraction of the way to its target; with
			// several flags true, the last one wins.
			starPanel.SetClipRangeX(Mathf.Lerp (starPanel.clipRange.x, -240f, Time.deltaTime * 5));
		}
		if (showStar[1]) {
			starPanel.SetClipRangeX(Mathf.Lerp (starPanel.clipRange.x, -120f, Time.deltaTime * 5));
		}
		if (showStar[2]) {
			starPanel.SetClipRangeX(Mathf.Lerp (starPanel.clipRange.x, 0f, Time.deltaTime * 5));
		}
		
		// Escape opens the pause menu during play only, never on the result screen.
		if (Input.GetKeyUp (KeyCode.Escape)) {
			if (!gameManager.isTimeUp)
			{
				PauseGame ();
			}
		}
	}

	/// <summary>
	/// Runs as a coroutine because the second skill waits before setting haveUseItemHeart; with a
	/// tutorial active, a press does nothing.
	/// </summary>
	public IEnumerator UseSkill (GameObject button)
	{
		if(gameManager.haveTutorial)
		{
		}
		else
		{
			if (button == skill[0] && !gameManager.activeSkill[0])
			{
				gameManager.activeSkill[0] = true;
				// Using a skill uses up the owned item and saves straight away, then
				// SetSkillDeactive greys out that button.
				shopProfile.specialItem[0].HasItem = 0;
				DataManager.SaveData ();
				
				ShowCoinFX ();
				
				Instantiate(fullscreenFX[0], new Vector3(0.5f, 0.5f, 100f), Quaternion.identity);
				StartCoroutine(TimeUpSkill1());
				
				// Set Skill Button
				SetSkillDeactive();
			}
			if (button == skill[1] && !gameManager.activeSkill[1])
			{
				gameManager.activeSkill[1] = true;
				shopProfile.specialItem[1].HasItem = 0;
				DataManager.SaveData ();
				
				Instantiate(fullscreenFX[1], new Vector3(0.5f, 0.5f, 100f), Quaternion.identity);
				
				// The timer coroutines clear the active flag after 30 s for skills one and three
				// and 10 s for skill two, so the same button cannot start a skill again while it
				// runs.
				StartCoroutine(TimeUpSkill2());
				yield return new WaitForSeconds(0.2f);
				
				gameManager.haveUseItemHeart = true;
				
				// Set Skill Button
				SetSkillDeactive();
			}
			if (button == skill[2] && !gameManager.activeSkill[2])
			{
				gameManager.activeSkill[2] = true;
				shopProfile.specialItem[2].HasItem = 0;
				DataManager.SaveData ();
				
				Instantiate(fullscreenFX[2], new Vector3(0.5f, 0.5f, 100f), Quaternion.identity);
				fxStopTime.active = true;
				
				StartCoroutine(TimeUpSkill3());
				
				// Set Skill Button
				SetSkillDeactive();
			}
		}
	}
	
	public void ShowCoinFX ()
	{
		Instantiate(fxCoin, fxPoint.position, Quaternion.Euler(-90f, 0f, 0f));
	}
	
	public IEnumerator TimeUpSkill1 ()
	{
		yield return new WaitForSeconds(30f);
		gameManager.activeSkill[0] = false;
	}
	
	public IEnumerator TimeUpSkill2 ()
	{
		yield return new WaitForSeconds(10f);
		gameManager.activeSkill[1] = false;
	}
	
	public IEnumerator TimeUpSkill3 ()
	{
		yield return new WaitForSeconds(30f);
		gameManager.activeSkill[2] = false;
	}

	/// <summary>
	/// Unlike Start, this also swaps the normal, hover and pressed sprites, so the greyed look
	/// holds after pointer events.
	/// </summary>
	public void SetSkillDeactive ()
	{
		for (int i=0; i < shopProfile.specialItem.Count; i++) {
			if (shopProfile.specialItem[i].HasItem == 0)
			{
				skill[i].GetComponent<Collider>().enabled = false;
				skill[i].GetComponent<UIImageButton>().normalSprite = "" + (i+1) + "C";
				skill[i].GetComponent<UIImageButton>().hoverSprite = "" + (i+1) + "C";
				skill[i].GetComponent<UIImageButton>().pressedSprite = "" + (i+1) + "C";
				skill[i].transform.GetChild(0).GetComponent<UISprite>().spriteName = "" + (i+1) + "C";
			}
		}
	}
	
	public IEnumerator LoadScene (string name)
	{
		// Set before the 6 s wait so a confirm dialog cannot start a second scene change during
		// the mood screen.
		doorClosing = true;
		yield return new WaitForSeconds (6f);
		
		yield return StartCoroutine(MoveCurtain(0));
		
		EventManager.OnExitGameplay ();
		Application.LoadLevel(name);
	}
	
	/// <summary>
	/// SelectedLevel is 1-based and levels group into fives; e.g. 7 gives index 6, level 2, and
	/// GetSubLevel gives 2; 5 gives 1-5.
	/// </summary>
	public int GetLevel ()
	{
		int levelIndex = PlayerPrefs.GetInt("SelectedLevel") - 1;
		return (levelIndex / 5) + 1;
	}
	
	public int GetSubLevel ()
	{
		int levelIndex = PlayerPrefs.GetInt("SelectedLevel") - 1;
		return (levelIndex % 5) + 1;
	}
	
	public void PauseGame ()
	{
		if (!gameManager.isPause)
		{
			EventManager.OnPause ();
			gameManager.isPause = true;
			pausePanel.SetActiveRecursively(true);
			// Stopping time freezes play until ResumeGame; the guard keeps repeated Escape presses
			// from firing OnPause again.
			Time.timeScale = 0f;
		}
	}
	
	public IEnumerator ResumeGame ()
	{
		if (gameManager.isPause)
		{
			EventManager.OnUnpause ();
			// The panel closes and time restarts at once, but isPause stays true for another 0.2 s
			// of scaled time, so pause-gated buttons and the dialog's first-run check still see a
			// paused game until then.
			Time.timeScale = GameManager.gameTimeScale;
			pausePanel.SetActiveRecursively(false);
			
			yield return new WaitForSeconds(0.2f);
			
			gameManager.isPause = false;
		}
	}
	
	public void RestartGame ()
	{
		// Restart and Quit only open the confirm panel while paused; the confirm string tells
		// ClickConfirm what Yes should do.
		if (gameManager.isPause)
		{
			confirmPanel.SetActiveRecursively(true);
			confirm = "Restart";
		}
	}
	
	public void QuitGame ()
	{
		if (gameManager.isPause)
		{
			confirmPanel.SetActiveRecursively(true);
			confirm = "Quit";
		}
	}

	public IEnumerator ClickConfirm (GameObject button)
	{
		switch(button.name) 
		{
			case "ButtonNo":
				confirmPanel.SetActiveRecursively(false);
				confirm = string.Empty;
			break;
			case "ButtonYes":
				if (!doorClosing)
				{
					if (confirm == "Restart")
					{
						doorClosing = true;
						// Time must run before MoveCurtain, because its WaitForSeconds waits would
						// never end at a time scale of 0.
						Time.timeScale = GameManager.gameTimeScale;
						yield return StartCoroutine(MoveCurtain(0));
						
						gameManager.isPause = false;
						EventManager.OnRestartGameplay ();
						Application.LoadLevel(Application.loadedLevel);
					}
					else if (confirm == "Quit")
					{
						doorClosing = true;
						Time.timeScale = 1;
						yield return StartCoroutine(MoveCurtain(0));
						
						pausePanel.SetActiveRecursively(false);
						gameManager.isPause = false;
						
						EventManager.OnExitGameplay ();
						Application.LoadLevel("NewMenu");
					}
				}
			break;
		}
	}
	
	public void SetCharacterPicture (string id)
	{
		// Scans the dialog entries in order and uses the first matching id; with no match, the
		// picture stays as it was.
		DialogConfig dialogConfig = DataManager.dialogConfig;
		
		foreach (Dialog d in dialogConfig.dialog)
		{
			if (d.id == id)
			{
				// One material is made on first use and then reused, so each change of picture
				// only swaps its texture.
				if (characterMaterial == null)
					characterMaterial = new Material(Shader.Find("Unlit/Transparent"));
				Material material = characterMaterial;
				
				characterID = d.NPC;
				
				Debug.Log (d.NPC);
				
				// An NPC name not listed here keeps whatever texture the material last had.
				switch (d.NPC)
				{
					case "Tida0"		: material.mainTexture = tidaPic[0]; break;
					case "Tida1"		: material.mainTexture = tidaPic[1]; break;
					case "Tida2"		: material.mainTexture = tidaPic[2]; break;
					
					case "Jill0"		: material.mainTexture = jillPic[0]; break;
					case "Jill1"		: material.mainTexture = jillPic[1]; break;
				}
				
				characterImg.material = material;
				return;
			}
		}
	}
	
	int _indexCharacter;
	string characterID;
	Material characterMaterial;
	
	public IEnumerator ClickButton(GameObject button)
	{
		if (button == buttonNextToShare)
		{
			SoundManager.PlaySound (sfx, slideSound);
			
			// The mood button stays hidden for the 1 s slide, so the next step cannot start before
			// the share panel is in place.
			buttonNextToMood.SetActiveRecursively(false);
			TweenPosition s_Tween = TweenPosition.Begin(sharePanel, 1f, new Vector3(0f, 0f, 0f));
			s_Tween.method = UITweener.Method.EaseOut;
			TweenPosition r_Tween = TweenPosition.Begin(resultPanel, 1f, new Vector3(5000f, 0f, 0f));
			r_Tween.method = UITweener.Method.EaseIn;
			
			yield return new WaitForSeconds(1f);
			
			buttonNextToMood.SetActiveRecursively(true);
		}
		
		if (button == buttonNextToMood)
		{
			SoundManager.PlaySound (sfx, slideSound);
			
			TweenPosition r_Tween = TweenPosition.Begin(sharePanel, 1f, new Vector3(5000f, 0f, 0f));
			r_Tween.method = UITweener.Method.EaseIn;
			
			// ShowMood ends by starting LoadScene, so this button leads back to the menu.
			StartCoroutine(ShowMood());
		}
		
		if (button == buttonFacebook)
		{
			Application.OpenURL("http://play.studio.example/fb-redirect");
		}
		
		if (button == buttonFacebookShare)
		{
			// Check FB. Login
			if (PlayerPrefs.HasKey("FacebookConnected"))
			{
				Dictionary<string, string> dict = new Dictionary<string, string>();
				dict.Add("link", "http://www.facebook.com/examplestudio/");
				dict.Add("name", TextManager.GetText("FB_LinkName"));
				dict.Add("picture", "http://app.studio.example/bookstoredash/icon/icon-256.jpg");
				dict.Add("caption", "Yes! I just scored " + gameManager.totalScore + " on level " + GetLevel() + "-" + GetSubLevel() + " in Bookstore Dash");
				dict.Add("description", TextManager.GetText("FB_Description"));
				FB.Feed(message: "", link: dict["link"],  linkName: dict["name"],  caption: dict["caption"],  description: dict["description"],  picture: dict["picture"]); 
			}
			else
			{
				RedirectShareFacebook ();
			}
		}
		
		if (button == buttonTwitter)
		{
			Application.OpenURL("http://www.twitter.com/examplestudio");
		}
		
		if (button == buttonTwitterShare)
		{
			// The share text is put straight into the query string, so its spaces are already
			// written as %20.
			Application.OpenURL("https://twitter.com/share?" +
			                    "text=Yes!%20I%20just%20scored%20" + gameManager.totalScore + "%20on%20level%20" + GetLevel() + "-" + GetSubLevel() + "%20in" +
			                    "&hashtags=BookstoreDash");
		}
	}
	
	public void RedirectShareFacebook ()
	{
		string url = string.Empty;
		url += "https://www.facebook.com/dialog/feed?";
		url += "app_id=YOUR_FACEBOOK_APP_ID&";
		url += "link=https://www.facebook.com/examplestudio&";
		url += "picture=http://app.studio.example/bookstoredash/icon/icon-256.jpg&";
		// Name and description come from text keys that are already URL-encoded, because they are
		// joined into the query without further encoding.
		url += "name=" + TextManager.GetText("FB_LinkName_Encoded") + "&";
		url += "caption=Yes!%20I%20just%20scored%20" + gameManager.totalScore + "%20on%20level%20" + GetLevel() + "-" + GetSubLevel() + "%20in%20Bookstore%20Dash&";
		url += "description=" + TextManager.GetText("FB_Description_Encoded") + "&";
		url += "redirect_uri=https://www.facebook.com";
		
		Application.OpenURL(url);
	}

	/// <summary>
	/// Timed on scaled time, and Update sets the time scale to 1 before starting this; the star
	/// count follows totalHappy against starLevel1 to starLevel3, with none below starLevel1.
	/// </summary>
	public IEnumerator ShowStar ()
	{
		// The next button stays hidden until every star and the tip tag have been shown, about 2
		// to 4 s in.
		buttonNextToShare.SetActiveRecursively(false);
		
		yield return new WaitForSeconds(1f);
		// Starts the score counter in Update; startResult is the zero point of its 2 s growth.
		scoreRunning = true;
		startResult = Time.time;
		
		yield return new WaitForSeconds(0.5f);
		if (gameManager.totalHappy >= gameManager.starLevel1 && gameManager.totalHappy < gameManager.starLevel2)
		{
			///-> Show star 1
			yield return new WaitForSeconds(1f);
			showStar[0] = true;
			yield return new WaitForSeconds(0.5f);
			star[0].active = true;
			
			// Show Tag
			tagComeIn = true;
			
			yield return new WaitForSeconds(1f);
			buttonNextToShare.SetActiveRecursively(true);
		}
		else if (gameManager.totalHappy >= gameManager.starLevel2 && gameManager.totalHappy < gameManager.starLevel3)
		{
			///-> Show star 1
			yield return new WaitForSeconds(1f);
			showStar[0] = true;
			yield return new WaitForSeconds(0.5f);
			star[0].active = true;
			yield return new WaitForSeconds(0.5f);
			
			///    Show star 2
			showStar[0] = false;
			showStar[1] = true;
			yield return new WaitForSeconds(0.5f);
			star[1].active = true;
			
			// Show Tag
			tagComeIn = true;
			
			yield return new WaitForSeconds(1f);
			buttonNextToShare.SetActiveRecursively(true);
		}
		else if (gameManager.totalHappy >= gameManager.starLevel3)
		{
			///-> Show star 1
			yield return new WaitForSeconds(1f);
			showStar[0] = true;
			yield return new WaitForSeconds(0.5f);
			star[0].active = true;
			yield return new WaitForSeconds(0.5f);
			
			///    Show star 2
			showStar[0] = false;
			showStar[1] = true;
			yield return new WaitForSeconds(0.5f);
			star[1].active = true;
			yield return new WaitForSeconds(0.5f);
			
			///    Show star 3
			showStar[1] = false;
			showStar[2] = true;
			yield return new WaitForSeconds(0.5f);
			star[2].active = true;
			
			// Show Tag
			tagComeIn = true;
			
			yield return new WaitForSeconds(1f);
			buttonNextToShare.SetActiveRecursively(true);
		}
		else 
		{
			yield return new WaitForSeconds(1f);
			tagComeIn = true;
			
			yield return new WaitForSeconds(1f);
			buttonNextToShare.SetActiveRecursively(true);
		}
	}
	
	public IEnumerator ShowMood ()
	{
		yield return new WaitForSeconds(0.5f);
		
		moodPanel.transform.SetLocalPositionY(0);
		
		// Below starLevel2 the sad animation and fail sound play; at starLevel3 or above the
		// second happy sound replaces the first.
		if (gameManager.totalHappy >= gameManager.starLevel2)
		{
			resultTida.GetComponent<Animation>()["Happy"].wrapMode = WrapMode.Loop;
			resultTida.GetComponent<Animation>().Play("Happy");
			
			if (gameManager.totalHappy < gameManager.starLevel3)
			{
				SoundManager.PlaySound (sfx, happySound);
			}
			else
			{
				SoundManager.PlaySound (sfx, happySound2);
			}
		}
		else
		{
			resultTida.GetComponent<Animation>()["sad"].wrapMode = WrapMode.Loop;
			resultTida.GetComponent<Animation>().Play("sad");
			
			SoundManager.PlaySound (sfx, failSound);
		}
		
		StartCoroutine(LoadScene("NewMenu"));
	}
	
	/// <summary>
	/// An argument of 0 closes the curtains to ±1.3 and shows the loading image, taking
	/// curtainMoveSpeed plus 1 s; any other value opens them to ±5 and then hides the screen
	/// filter.
	/// </summary>
	public IEnumerator MoveCurtain (int slideIn)
	{
		if (slideIn == 0)
		{
			doorClosing = true;
			screenFilter.SetActiveRecursively(true);
			
			TweenPosition.Begin(leftCurtain, curtainMoveSpeed, new Vector3(1.3f, 0, 0));
			TweenPosition.Begin(rightCurtain, curtainMoveSpeed, new Vector3(-1.3f, 0, 0));
			
			yield return new WaitForSeconds(curtainMoveSpeed);
			SoundManager.PlaySound (sfx, loadingSound);
			
			yield return new WaitForSeconds(0.5f);
			loadingImg.SetActiveRecursively(true);
			
			yield return new WaitForSeconds(0.5f);
		}
		else
		{
			TweenPosition.Begin(leftCurtain, curtainMoveSpeed, new Vector3(5, 0, 0));
			TweenPosition.Begin(rightCurtain, curtainMoveSpeed, new Vector3(-5, 0, 0));
			
			yield return new WaitForSeconds(curtainMoveSpeed);
			screenFilter.SetActiveRecursively(false);
		}
	}
}
