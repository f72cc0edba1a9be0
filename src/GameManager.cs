/*
 * Runs one level of the shop scene. Awake collects tagged scene markers into the stand-point
 * lists. Start loads saved data and the stage config for the level in PlayerPrefs "SelectedLevel",
 * applies owned store accessories, then starts StartScene. Update runs the level clock, spawns
 * customers at random intervals through RandomNPC or RandomDisturbNPC and CreateNPC, and shows
 * queued dialogs. Once time is up and countNPCInScene is zero, Update computes the score and calls
 * SaveLevelProfile a single time. This class never lowers countNPCInScene itself.
 */
using System;
using System.Xml.Serialization;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using PlayBento;

public class GameManager : MonoBehaviour
{
	/// <summary>
	/// NPC queues. This class only removes from them, through the LeaveBy methods, and removal
	/// keeps the remaining entries in their order.
	/// </summary>
	public List<GameObject> queueAsking = new List<GameObject>();
	public List<GameObject> queueBuying = new List<GameObject>();
	public List<GameObject> queueDeliver = new List<GameObject>();
	/// <summary>
	/// Awake fills this list with the "StandPoint" child of each Shelf-tagged object.
	/// </summary>
	public List<GameObject> shelfStandPoint = new List<GameObject>();
	[HideInInspector]
	public List<GameObject> iShelfStandPoint = new List<GameObject>();
	/// <summary>
	/// Five fixed slots under the Counter object, added in Awake in order 1 to 5. infoStandPoint
	/// uses the same child paths under the AskInfo object.
	/// </summary>
	public List<GameObject> counterStandPoint = new List<GameObject>();
	public List<GameObject> infoStandPoint = new List<GameObject>();
	public List<GameObject> deliveryPoint = new List<GameObject>();
	public List<GameObject> runPlayingPoint = new List<GameObject>();
	public List<GameObject> xmasPoints = new List<GameObject>();

	/// <summary>
	/// Spawn name pools built by LoadStageConfig. Names are stored mixed-case and lowered before
	/// CreateNPC matches them. A disturb entry is removed when it is picked, so each entry spawns
	/// at most once per level.
	/// </summary>
	public List<string> listNPCNormal = new List<string>();
	public List<string> listNPCDisturb = new List<string>();

	public GameObject npcBoy;
	public GameObject npcGirl;
	public GameObject npcSdtGirl;
	public GameObject npcSdtBoy;
	public GameObject npcBizMan;
	public GameObject npcHouseWife;
	public GameObject npcGrandMa;
	public GameObject npcUniBoy;
	public GameObject npcUniGirl;

	public GameObject npcYngMom;
	public GameObject npcYoung;
	public GameObject npcSitting;
	public GameObject npcKid;
	public GameObject npcDelivery;
	public GameObject npcSanta;

	/// <summary>
	/// Normal types appear at the normal point and most disturb types at the disturb point. The
	/// delivery man and non-tutorial Santa use the deliver point, while tutorial Santa uses the
	/// disturb point.
	/// </summary>
	public Transform spawnNpcNormalPoint;
	public Transform spawnNpcDeliverPoint;
	public Transform spawnNpcDisturbPoint;

	public int totalMoney = 0;
	public int totalHappy = 0;
	public int totalScore = 0;
	public int addMoney = 0;

	GameObject[] listStandPoint;
	GameObject[] listPlayPoint;
	GameObject[] listXmasPoint;

	GuiGameControl guiGameControl;
	PlayerProfile playerProfile;
	AchievementManager acheivement;

	/// <summary>
	/// Holds the stage's lowercased Tutorial value. "boy1" makes StartScene spawn the tutorial boy
	/// first. Other values rename the matching type in CreateNPC to its tutorial variant.
	/// </summary>
	string npcTutorial = "none";

	[HideInInspector]
	public int countNPCInScene = 0;
	[HideInInspector]
	public int disturbNPCInScene = 0;

	int maximumNPC = 0;

	[HideInInspector]
	public bool haveTutorial = false;

	/// <summary>
	/// Counts every CreateNPC call, including names that spawn nothing. RandomNPC offers disturb
	/// types only once this reaches 5.
	/// </summary>
	int countNPC = 0;

	[HideInInspector]
	public int starLevel1 = 0;
	[HideInInspector]
	public int starLevel2 = 0;
	[HideInInspector]
	public int starLevel3 = 0;
	[HideInInspector]
	public int moneyTarget = 0;
	[HideInInspector]
	public int happyTarget = 0;

	/// <summary>
	/// gameTime is the number of elapsed seconds. wholeGameTime is the level length taken from the
	/// stage config.
	/// </summary>
	float gameTime = 0;
	float wholeGameTime = 0;

	bool isCreateNPC = false;
	/// <summary>
	/// The next spawn delay in seconds. StartScene and each spawn redraw it in [minTime, maxTime],
	/// and createNPCTime accumulates toward it.
	/// </summary>
	float randomCreateTime = 3f;
	float createNPCTime = 0f;
	float minTime = 0f;
	float maxTime = 0f;

	[HideInInspector]
	public bool isPause = false;
	[HideInInspector]
	public bool isTimeUp = false;
	[HideInInspector]
	public bool[] activeSkill = new bool[3];

	public int stage_level;

	/// <summary>
	/// Set by a 10% roll in StartScene when no camera is owned. Update consumes it once, when
	/// gameTime reaches 60.
	/// </summary>
	bool haveTheifEvent;

	[HideInInspector]
	public bool haveCamera = false;
	[HideInInspector]
	public bool haveScanner = false;
	[HideInInspector]
	public bool haveToy = false;
	[HideInInspector]
	public bool haveComputer = false;
	[HideInInspector]
	public bool haveWallpaper = false;
	[HideInInspector]
	public bool haveCarpet = false;
	[HideInInspector]
	public bool haveAirCon = false;
	[HideInInspector]
	public bool haveAudio = false;

	[HideInInspector]
	public int countItemHappy = 0;
	[HideInInspector]
	public int IncreaseBuyChance = 0;

	[HideInInspector]
	public bool isPerfectly = true;

	public GameObject cameraObj;
	public GameObject scannerObj;
	public GameObject computerObj;
	public Material wallpaperMat;
	public Texture[] wallpaperTex;
	public Material carpetMat;
	public Texture[] carpetTex;
	public GameObject airConObj;
	public GameObject audioObj;

	/// <summary>
	/// IDs of accessories newly owned since their dialog was last shown. Update shows one per free
	/// dialog panel, first in first out.
	/// </summary>
	List<string> listNewStoreAcc = new List<string>();
	/// <summary>
	/// Becomes "dayN-" for levels above 1. Update shows it once, then empties it so it can never
	/// match again.
	/// </summary>
	string dailyDialog = string.Empty;

	[HideInInspector]
	public bool showCheerPopUp = false;
	[HideInInspector]
	public bool xmasMoneyBonus = false;
	[HideInInspector]
	public bool xmasHappyBonus = false;
	[HideInInspector]
	public int bonusMoneyEffect = 0;

	public static float gameTimeScale = 1.0f;

	public GameObject buyPoint;
	public GameObject askPoint;
	[HideInInspector]
	public bool showCloseSign = false;

	void Awake()
	{
		// Clear List
		queueAsking.Clear();
		queueBuying.Clear();
		queueDeliver.Clear();
		shelfStandPoint.Clear();
		counterStandPoint.Clear();
		infoStandPoint.Clear();
		deliveryPoint.Clear();
		runPlayingPoint.Clear();
		xmasPoints.Clear();

		listStandPoint = GameObject.FindGameObjectsWithTag("Shelf");
		listPlayPoint = GameObject.FindGameObjectsWithTag("PlayingPoint");
		listXmasPoint = GameObject.FindGameObjectsWithTag("XmasPoint");
		GameObject counterObj = GameObject.FindWithTag("Counter");
		GameObject infoObj = GameObject.FindWithTag("AskInfo");
		GameObject deliveryObj = GameObject.FindWithTag("DeliveryPoint");

		deliveryPoint.Add(deliveryObj);

		// Every CounterChecker/NPCStandPointN child must exist. If one is missing, FindChild
		// returns null and .gameObject throws.
		counterStandPoint.Add(counterObj.transform.FindChild("CounterChecker/NPCStandPoint1").gameObject);
		counterStandPoint.Add(counterObj.transform.FindChild("CounterChecker/NPCStandPoint2").gameObject);
		counterStandPoint.Add(counterObj.transform.FindChild("CounterChecker/NPCStandPoint3").gameObject);
		counterStandPoint.Add(counterObj.transform.FindChild("CounterChecker/NPCStandPoint4").gameObject);
		counterStandPoint.Add(counterObj.transform.FindChild("CounterChecker/NPCStandPoint5").gameObject);


		infoStandPoint.Add(infoObj.transform.FindChild("CounterChecker/NPCStandPoint1").gameObject);
		infoStandPoint.Add(infoObj.transform.FindChild("CounterChecker/NPCStandPoint2").gameObject);
		infoStandPoint.Add(infoObj.transform.FindChild("CounterChecker/NPCStandPoint3").gameObject);
		infoStandPoint.Add(infoObj.transform.FindChild("CounterChecker/NPCStandPoint4").gameObject);
		infoStandPoint.Add(infoObj.transform.FindChild("CounterChecker/NPCStandPoint5").gameObject);

		for(int i = 0; i < listStandPoint.Length; i++){
			shelfStandPoint.Add(listStandPoint[i].transform.FindChild("StandPoint").gameObject);
		}

		for(int j = 0; j < listPlayPoint.Length; j++){
			runPlayingPoint.Add(listPlayPoint[j]);
		}

		for(int k = 0; k < listXmasPoint.Length; k++){
			xmasPoints.Add(listXmasPoint[k]);
		}
	}

	void Start()
	{
		// Requires scene objects named UI_Game_Root and AchievementListener that carry these
		// components.
		guiGameControl = GameObject.Find("UI_Game_Root").GetComponent<GuiGameControl>();
		acheivement = GameObject.Find ("AchievementListener").GetComponent<AchievementManager>();

		// LoadData must run first, because LoadStageConfig and CheckHaveNewStoreAccessory both
		// read DataManager fields.
		DataManager.LoadData();
		LoadStageConfig();
		CheckHaveNewStoreAccessory();
		StartCoroutine(StartScene());
	}

	public IEnumerator StartScene()
	{
		// Waits for the curtain coroutine to finish before the first NPC spawns.
		yield return StartCoroutine(guiGameControl.MoveCurtain((int)CurtainDirection.Up));

		// The "boy1" tutorial replaces the first random spawn. Later spawns come from Update,
		// which stays idle while haveTutorial is set.
		if(npcTutorial.ToLower() == "boy1"){
			StartCoroutine(CreateNPC(npcTutorial.ToLower()));
		}else{
			//  Let Start Game
			StartCoroutine(CreateNPC(RandomNPC().ToLower()));
		}
		// Draws the first interval. createNPCTime starts at 0, so Update counts from here.
		randomCreateTime = UnityEngine.Random.Range(minTime,maxTime);
		// For example, level 3 gives "day3-". Update compares against the same string to know the
		// dialog is still pending.
		if(PlayerPrefs.GetInt("SelectedLevel") > 1){
			dailyDialog = "day" + PlayerPrefs.GetInt("SelectedLevel") + "-";
		}

		// CheckHaveNewStoreAccessory has already run in Start, so haveCamera is final by this
		// point.
		if(!haveCamera){
			RandomTheifEvent();
		}
	}

	public void RandomTheifEvent()
	{
		// The integer Range excludes 100, so values 0 to 9 out of 100 give a 10% chance.
		int rndRate = UnityEngine.Random.Range(0,100);
		if(rndRate < 10){
			haveTheifEvent = true;
		}
	}

	public void CheckHaveNewStoreAccessory()
	{
		ShopProfile shopProfile = DataManager.shopProfile;
		// Resets both shared materials to texture 0, so only an owned wallpaper switches to
		// texture 1.
		wallpaperMat.mainTexture = wallpaperTex[0];
		carpetMat.mainTexture = carpetTex[0];

		for(int i = 0; i < shopProfile.storeAccessories.Count; i ++){
			StoreAccessories storeAcc = shopProfile.storeAccessories[i];
			if(storeAcc.HasItem == 1)
			{
				// An item with no tutorial yet has its dialog queued and is marked done. The
				// SaveData call at the end persists the mark, so the dialog appears only once.
				if(storeAcc.HasTutorial == 0){
					listNewStoreAcc.Add(storeAcc.id);
					storeAcc.HasTutorial = 1;
				}
				// Matching uses the lowercased id. Ids without a case still queue their dialog but
				// change nothing else.
				switch(storeAcc.id.ToLower()){
					case "camera":
						haveCamera = true;
						cameraObj.SetActiveRecursively(true);
						break;
					case "scanner":
						haveScanner = true;
						scannerObj.SetActiveRecursively(true);
						break;
					case "toy":
						haveToy = true;
						break;
					case "computer":
						haveComputer = true;
						computerObj.SetActiveRecursively(true);
						break;
					case "wallpaper":
						haveWallpaper = true;
						IncreaseBuyChance = 5;
						wallpaperMat.mainTexture = wallpaperTex[1];
						break;
					case "aircondition":
						haveAirCon = true;
						// Adds the item's configured Happy value from GetStat to the happiness
						// bonus.
						countItemHappy += GetStat("aircondition");
						airConObj.SetActiveRecursively(true);
						break;
					case "musicbox":
						haveAudio = true;
						countItemHappy += GetStat("musicbox");
						audioObj.SetActiveRecursively(true);
						break;
					default:
						break;
				}
			}
		}

		DataManager.SaveData();
	}

	/// <summary>
	/// Returns the Happy value of the first item whose id matches exactly, with case mattering.
	/// Returns 0 if no item matches.
	/// </summary>
	public int GetStat(string id)
	{
		ItemConfig allItems = DataManager.itemConfig;

		foreach(Item item in allItems.Items)
		{
			if(item.id == id)
				return item.Happy;
		}

		return 0;
	}

	/// <summary>
	/// Removes the first occurrence only. Does nothing if the NPC is absent. LeaveByBuying and
	/// LeaveByDelivery follow the same rule for their queues.
	/// </summary>
	public void LeaveByAsking(GameObject npc)
	{
		for(int i = 0; i < queueAsking.Count; i ++){
			if(queueAsking[i] == npc){
				queueAsking.RemoveAt(i);
				break;
			}
		}
	}

	public void LeaveByBuying(GameObject npc)
	{
		for(int i = 0; i < queueBuying.Count; i ++){
			if(queueBuying[i] == npc){
				queueBuying.RemoveAt(i);
				break;
			}
		}
	}

	public void LeaveByDelivery(GameObject npc)
	{
		for(int i = 0; i < queueDeliver.Count; i ++){
			if(queueDeliver[i] == npc){
				queueDeliver.RemoveAt(i);
				break;
			}
		}
	}

	public IEnumerator CreateNPC(string name)
	{
		// Stays true until the coroutine resumes on the next frame.
		isCreateNPC = true;

		// First Delivery
		if(name == "deliverman" && npcTutorial.ToLower() == "deliverman1"){
			name = "deliverman1";
		}

		// First Sitting
		if(name == "sitting" && npcTutorial.ToLower() == "sitting1"){
			name = "sitting1";
		}

		// First TalkingNPC
		if(name == "young" && npcTutorial.ToLower() == "talking1"){
			name = "young1";
		}

		// First CryingNPC
		if(name == "youngmother" && npcTutorial.ToLower() == "crying1"){
			name = "youngmother1";
		}

		// First Kid
		if(name == "kid" && npcTutorial.ToLower() == "kid1"){
			name = "kid1";
		}

		// First Santa
		if(name.IndexOf("santa") != -1 && npcTutorial.ToLower() == "santa1"){
			name += "1";
		}

		// A name with no case spawns nothing and leaves countNPCInScene unchanged, but countNPC is
		// still raised below.
		switch(name){
			case "boy" :
				Instantiate(npcBoy, spawnNpcNormalPoint.position, spawnNpcNormalPoint.rotation);
				countNPCInScene ++;
				break;

			case "girl" :
				Instantiate(npcGirl, spawnNpcNormalPoint.position, spawnNpcNormalPoint.rotation);
				countNPCInScene ++;
				break;

			case "studentgirl" :
				Instantiate(npcSdtGirl, spawnNpcNormalPoint.position, spawnNpcNormalPoint.rotation);
				countNPCInScene ++;
				break;

			case "studentboy" :
				Instantiate(npcSdtBoy, spawnNpcNormalPoint.position, spawnNpcNormalPoint.rotation);
				countNPCInScene ++;
				break;

			case "businessman" :
				Instantiate(npcBizMan, spawnNpcNormalPoint.position, spawnNpcNormalPoint.rotation);
				countNPCInScene ++;
				break;

			case "housewife" :
				Instantiate(npcHouseWife, spawnNpcNormalPoint.position, spawnNpcNormalPoint.rotation);
				countNPCInScene ++;
				break;

			case "grandma" :
				Instantiate(npcGrandMa, spawnNpcNormalPoint.position, spawnNpcNormalPoint.rotation);
				countNPCInScene ++;
				break;

			case "uniboy" :
				Instantiate(npcUniBoy, spawnNpcNormalPoint.position, spawnNpcNormalPoint.rotation);
				countNPCInScene ++;
				break;

			case "unigirl" :
				Instantiate(npcUniGirl, spawnNpcNormalPoint.position, spawnNpcNormalPoint.rotation);
				countNPCInScene ++;
				break;

			case "youngmother" :
				Instantiate(npcYngMom, spawnNpcDisturbPoint.position, spawnNpcDisturbPoint.rotation);
				countNPCInScene ++;
				break;

			case "young" :
				Instantiate(npcYoung, spawnNpcDisturbPoint.position, spawnNpcDisturbPoint.rotation);
				countNPCInScene ++;
				break;

			case "sitting" :
				Instantiate(npcSitting, spawnNpcDisturbPoint.position, spawnNpcDisturbPoint.rotation);
				countNPCInScene ++;
				break;

			case "kid" :
				Instantiate(npcKid, spawnNpcDisturbPoint.position, spawnNpcDisturbPoint.rotation);
				countNPCInScene ++;
				break;

			case "deliverman" :
				Instantiate(npcDelivery, spawnNpcDeliverPoint.position, spawnNpcDeliverPoint.rotation);
				countNPCInScene ++;
				break;
			case "santamoney" :
			case "santaheart" :
				GameObject santa = (GameObject)Instantiate(npcSanta, spawnNpcDeliverPoint.position, spawnNpcDeliverPoint.rotation);
				countNPCInScene ++;
				// One Santa prefab serves both variants. npcName carries which variant was picked.
				santa.GetComponent<NPCControl>().npcName = name;
				break;
			case "boy1" :
				GameObject firstBoy = (GameObject)Instantiate(npcBoy, spawnNpcNormalPoint.position, spawnNpcNormalPoint.rotation);
				firstBoy.GetComponent<NPCControl>().npcName = "tutorial1";
				countNPCInScene ++;
				break;

			case "deliverman1":
				GameObject firstDelivery = (GameObject)Instantiate(npcDelivery, spawnNpcDeliverPoint.position, spawnNpcDeliverPoint.rotation);
				firstDelivery.GetComponent<NPCControl>().npcName = "delivery_tutorial";
				countNPCInScene ++;
				break;

			case "sitting1" :
				GameObject firstSitting = (GameObject)Instantiate(npcSitting, spawnNpcDisturbPoint.position, spawnNpcDisturbPoint.rotation);
				firstSitting.GetComponent<NPCControl>().npcName = "sitting_tutorial";
				countNPCInScene ++;
				break;

			case "young1" :
				GameObject firstTalking = (GameObject)Instantiate(npcYoung, spawnNpcDisturbPoint.position, spawnNpcDisturbPoint.rotation);
				firstTalking.GetComponent<NPCControl>().npcName = "talking_tutorial";
				countNPCInScene ++;
				break;

			case "youngmother1" :
				GameObject firstCrying = (GameObject)Instantiate(npcYngMom, spawnNpcDisturbPoint.position, spawnNpcDisturbPoint.rotation);
				firstCrying.GetComponent<NPCControl>().npcName = "crying_tutorial";
				countNPCInScene ++;
				break;

			case "kid1" :
				GameObject firstKid = (GameObject)Instantiate(npcKid, spawnNpcDisturbPoint.position, spawnNpcDisturbPoint.rotation);
				firstKid.GetComponent<NPCControl>().npcName = "kid_tutorial";
				countNPCInScene ++;
				break;

			case "santamoney1" :
			case "santaheart1" :
				GameObject firstSanta = (GameObject)Instantiate(npcSanta, spawnNpcDisturbPoint.position, spawnNpcDisturbPoint.rotation);
				// For example, "santaheart1" becomes "santaheart1_tutorial".
				firstSanta.GetComponent<NPCControl>().npcName = name + "_tutorial";
				countNPCInScene ++;
				break;

			default:
				break;
		}

		countNPC ++;
		yield return null;
		isCreateNPC = false;
	}

	public string RandomNPC()
	{
		int countIndex = 0;
		string npcName;

		// Draws from the combined pool. Example: with 3 normal and 2 disturb names, r % 5 gives 0
		// to 2 for normal or 3 to 4 for disturb. Values 3 and 4 map to disturb indexes 0 and 1,
		// and that entry is then removed.
		if(listNPCDisturb.Count > 0 && countNPC >= 5){
			countIndex = UnityEngine.Random.Range(0,100) % (listNPCNormal.Count + listNPCDisturb.Count);
			if(countIndex + 1 > listNPCNormal.Count){
				countIndex = countIndex - listNPCNormal.Count;
				npcName = listNPCDisturb[countIndex];
				listNPCDisturb.RemoveAt(countIndex);
			}else{
				npcName = listNPCNormal[countIndex];
			}
		}else{
			// listNPCNormal must be non-empty, or the modulo divides by zero.
			countIndex = UnityEngine.Random.Range(0,100) % listNPCNormal.Count;
			npcName = listNPCNormal[countIndex];
		}

		return npcName;
	}

	public string RandomDisturbNPC()
	{
		// The caller must make sure listNPCDisturb is non-empty. Update checks Count > 0 before
		// calling.
		int countIndex = UnityEngine.Random.Range(0,100) % listNPCDisturb.Count;
		string npcName = listNPCDisturb[countIndex];
		listNPCDisturb.RemoveAt(countIndex);

		return npcName;
	}

	void Update()
	{
		// Time is up once the remaining time is zero or less. The close sign goes up immediately,
		// but scoring waits until every NPC has left.
		if(wholeGameTime-gameTime <= 0){
			if(!showCloseSign){
				showCloseSign = true;
			}
			if(!isTimeUp && countNPCInScene == 0){
				isTimeUp = true;
				// Integer math at each step. Example: happy 50 and money 1234 give 1234/10 = 123,
				// then 50*123 = 6150, then 6150/5 = 1230.
				totalScore = totalHappy * (totalMoney/10) / 5;
				SaveLevelProfile();
			}
		}else{
			// No spawns happen in the last 10 seconds of the level.
			if(wholeGameTime-10 > gameTime)
			{
				// Normal spawning continues while the scene is below maximumNPC. Past that, the
				// disturb branch can still add NPCs while non-disturb NPCs number at most
				// maximumNPC. Both branches share one timer.
				if(countNPCInScene < maximumNPC && !haveTutorial)
				{
					if(createNPCTime > randomCreateTime){
						createNPCTime = 0;
						randomCreateTime = UnityEngine.Random.Range(minTime,maxTime);
						StartCoroutine(CreateNPC(RandomNPC().ToLower()));
					}else{
						createNPCTime += Time.deltaTime;
					}
				}
				else if(listNPCDisturb.Count > 0 && !haveTutorial && countNPCInScene - disturbNPCInScene < maximumNPC+1){
					if(createNPCTime > randomCreateTime){
						createNPCTime = 0;
						randomCreateTime = UnityEngine.Random.Range(minTime,maxTime);
						StartCoroutine(CreateNPC(RandomDisturbNPC().ToLower()));
					}else{
						createNPCTime += Time.deltaTime;
					}
				}
			}
			// The clock only advances in this branch, so gameTime stops once time is up.
			if(!haveTutorial && !activeSkill[2]){
				gameTime += Time.deltaTime;
			}
			if(gameTime >= 60 && haveTheifEvent){
				haveTheifEvent = false;
				// Deducts 20% of the money target. For example, a target of 500 costs 100. The
				// penalty applies even when the dialog cannot open.
				totalMoney -= (int)(moneyTarget * 0.2f);
				if(!guiGameControl.dialogPanel.active){
					guiGameControl.dialogID = "theif_event";
					guiGameControl.countingDialog = 0;
					// The key is the dialog ID plus countingDialog+1, for example "theif_event"
					// becomes "theif_event1".
					guiGameControl.SetCharacterPicture(guiGameControl.dialogID + string.Empty + (guiGameControl.countingDialog+1));
					guiGameControl.dialogLabel.text = TextManager.GetText(guiGameControl.dialogID + string.Empty + (guiGameControl.countingDialog+1));
					guiGameControl.dialogPanel.SetActiveRecursively(true);
				}
			}
		}

		// Accessory dialogs take priority. The day dialog waits until the accessory queue is
		// empty.
		if(!guiGameControl.dialogPanel.active)
		{
			if(listNewStoreAcc.Count > 0){
				guiGameControl.dialogID = listNewStoreAcc[0];
				guiGameControl.countingDialog = 0;
				guiGameControl.SetCharacterPicture(guiGameControl.dialogID + string.Empty + (guiGameControl.countingDialog+1));
				guiGameControl.dialogLabel.text = TextManager.GetText(guiGameControl.dialogID + string.Empty + (guiGameControl.countingDialog+1));
				guiGameControl.dialogPanel.SetActiveRecursively(true);
				listNewStoreAcc.RemoveAt(0);
			}else{
				if(dailyDialog == "day" + PlayerPrefs.GetInt("SelectedLevel") + "-"){
					guiGameControl.dialogID = dailyDialog;
					guiGameControl.countingDialog = 0;
					guiGameControl.SetCharacterPicture(guiGameControl.dialogID + string.Empty + (guiGameControl.countingDialog+1));
					guiGameControl.dialogLabel.text = TextManager.GetText(guiGameControl.dialogID + string.Empty + (guiGameControl.countingDialog+1));
					guiGameControl.dialogPanel.SetActiveRecursively(true);
					dailyDialog = string.Empty;
				}
			}
		}

		// The clamp runs every frame, so the thief penalty never leaves money below zero.
		if(totalMoney < 0){
			totalMoney = 0;
		}

		if(totalHappy < 0){
			totalHappy = 0;
		}
	}

	public void LoadStageConfig(){ 
		NpcStageConfig allStageConfig = DataManager.npcStageConfig;
		StageConfig stageConfig = new StageConfig();

		// The last entry whose Level matches wins. If none matches, the default StageConfig is
		// used.
		for(int i = 0; i < allStageConfig.stageLevel.Count; i++){
			if(allStageConfig.stageLevel[i].Level == PlayerPrefs.GetInt("SelectedLevel")){
				stageConfig = allStageConfig.stageLevel[i];
			}
		}

		wholeGameTime = stageConfig.GameTime;
		maximumNPC = stageConfig.MaximumNPC;

		// stageConfig.Tutorial must be non-null, or ToLower throws.
		if(stageConfig.Tutorial.ToLower() == "boy1"){
			haveTutorial = true;
		}
		npcTutorial = stageConfig.Tutorial.ToLower();
		minTime = stageConfig.createTime.Minimum;
		maxTime = stageConfig.createTime.Maximum;

		starLevel1 = stageConfig.Star.Level1;
		starLevel2 = stageConfig.Star.Level2;
		starLevel3 = stageConfig.Star.Level3;
		moneyTarget = stageConfig.stageTarget.Money;
		happyTarget = stageConfig.stageTarget.Happy;

		NPCNormal npcNormal = stageConfig.npcNormal;
		NPCDisturb npcDisturb = stageConfig.npcDisturb;

		// A flag value of 1 enables a type. Santa is the exception: 1 adds SantaMoney and 2 adds
		// SantaHeart.
		if(npcNormal.Boy == 1){
			listNPCNormal.Add("Boy");
		}
		if(npcNormal.Girl == 1){
			listNPCNormal.Add("Girl");
		}
		if(npcNormal.StudentBoy == 1){
			listNPCNormal.Add("StudentBoy");
		}
		if(npcNormal.StudentGirl == 1){
			listNPCNormal.Add("StudentGirl");
		}
		if(npcNormal.BusinessMan == 1){
			listNPCNormal.Add("BusinessMan");
		}
		if(npcNormal.HouseWife == 1){
			listNPCNormal.Add("HouseWife");
		}
		if(npcNormal.GrandMa == 1){
			listNPCNormal.Add("GrandMa");
		}
		if(npcNormal.UniBoy == 1){
			listNPCNormal.Add("UniBoy");
		}
		if(npcNormal.UniGirl == 1){
			listNPCNormal.Add("UniGirl");
		}
		if(npcDisturb.DeliverMan == 1){
			listNPCDisturb.Add("DeliverMan");
		}
		if(npcDisturb.Crying == 1){
			listNPCDisturb.Add("YoungMother");
		}
		if(npcDisturb.Talking == 1){
			listNPCDisturb.Add("Young");
		}
		if(npcDisturb.Sitting == 1){
			listNPCDisturb.Add("Sitting");
		}
		if(npcDisturb.Kid == 1){
			listNPCDisturb.Add("Kid");
		}
		if(npcDisturb.Santa == 1){
			listNPCDisturb.Add("SantaMoney");
		}
		if(npcDisturb.Santa == 2){
			listNPCDisturb.Add("SantaHeart");
		}
	}

	[HideInInspector]
	public bool getSpecialBonus = false;
	[HideInInspector]
	public bool haveUseItemHeart = false;

	public void SaveLevelProfile()
	{
		bool	counterUp = false;
		// SelectedLevel is 1-based, so this gives the 0-based index into levelList.
		int 	thisLevel = PlayerPrefs.GetInt("SelectedLevel")-1;
		int 	levelStar = 0;

		// Example: with thresholds 100, 200 and 300, a happiness total of 250 gives 2 stars.
		if(totalHappy < starLevel1){
			levelStar = 0;
		}else if(totalHappy >= starLevel1 && totalHappy < starLevel2){
			levelStar = 1;
		}else if(totalHappy >= starLevel2 && totalHappy < starLevel3){
			levelStar = 2;
		}else if(totalHappy >= starLevel3){
			levelStar = 3;
		}

		Debug.Log("Levelstart = " + levelStar);

		// The low-score counter is persisted and is not reset here on good results. Every third
		// result below starLevel2 sets the cheer popup and resets the counter.
		if(totalHappy < starLevel2){
			int countLowScore = DataManager.player.profile[0].CountingLowScore;
			countLowScore ++;
			if(countLowScore >= 3){
				showCheerPopUp = true;
				countLowScore = 0;
				DataManager.player.profile[0].ShowCheerPopUp = 1;
				DataManager.SaveData();	
			}
			DataManager.player.profile[0].CountingLowScore = countLowScore;
			DataManager.SaveData();
		}

		// Only the best score is kept. A result that does not beat the best and is at most
		// starLevel2 also sets the cheer popup.
		if(totalScore > DataManager.levelProfile.levelList[thisLevel].Score){
			DataManager.levelProfile.levelList[thisLevel].Score = totalScore;
		}else{
			if(totalScore <= starLevel2){
				showCheerPopUp = true;
				DataManager.player.profile[0].ShowCheerPopUp = 1;
				DataManager.SaveData();
			}
		}

		if(levelStar > DataManager.levelProfile.levelList[thisLevel].Star){
			DataManager.levelProfile.levelList[thisLevel].Star = levelStar;
		}

		int countLevelList = DataManager.levelProfile.levelList.Count;
		// Unlocks the next level when the newest level is cleared with at least one star, unless
		// its number is a multiple of 5. Example: level 3 of 3 with 1 star adds level 4.
		if(PlayerPrefs.GetInt("SelectedLevel") % 5 != 0 && PlayerPrefs.GetInt("SelectedLevel") == countLevelList && levelStar >= 1){
			Level newLevel = new Level(PlayerPrefs.GetInt("SelectedLevel")+1, 0, 0, "true");
			DataManager.levelProfile.levelList.Add(newLevel);
		}

		// countLevelList was captured before the add above. At a count that is a multiple of 5,
		// the sum of all stars must reach weeks[count/5].Unlock, for example weeks[1] at count 5.
		if(countLevelList % 5 == 0){
			int countPoint = 0;
			foreach(Level levelProfile in DataManager.levelProfile.levelList){
				countPoint += levelProfile.Star;
			}
			if(DataManager.levelNameConfig.weeks.Count > (countLevelList / 5) && countPoint >= DataManager.levelNameConfig.weeks[countLevelList / 5].Unlock){
				Level newLevel = new Level(countLevelList+1, 0, 0, "true");
				DataManager.levelProfile.levelList.Add(newLevel);
			}
		}

		float addMoneyAmount = 0.0f;

		// Example: 2 stars plus the special bonus give 0.15, so 1000 money earns 150.
		switch(levelStar){
			case 1:
				addMoneyAmount = 0.05f;
				break;
			case 2:
				addMoneyAmount = 0.10f;
				break;
			case 3:
				addMoneyAmount = 0.15f;
				break;
			default:
				addMoneyAmount = 0.0f;
				break;
		}

		if(getSpecialBonus)
		{
			getSpecialBonus = false;
			addMoneyAmount += 0.05f;
		}

		addMoney = (int)(totalMoney * addMoneyAmount);
		DataManager.shopProfile.myMoney += addMoney;
		DataManager.shopProfile.myHappy += totalHappy;

		// Add PlayerProfile
		DataManager.SaveProfile();

		// Submits the sum of all level scores when the network is reachable and the connection key
		// exists in PlayerPrefs.
		if(Application.internetReachability != NetworkReachability.NotReachable){
			int summaryPoint = 0;
			foreach(Level levelInfo in DataManager.levelProfile.levelList){
				summaryPoint += levelInfo.Score;
			}
			if(PlayerPrefs.HasKey("FacebookConnected")){
				PlayBento.Social.SubmitScore(summaryPoint);
			}
		}

		// The happiness thresholds apply to the cumulative myHappy, which already includes this
		// level's total.
		if(Application.internetReachability != NetworkReachability.NotReachable){
			if(PlayerPrefs.GetInt("SelectedLevel") == 1 && !acheivement.isAchievementUnlock("th.co.dralano.bookstoredash.firstday")){
				acheivement.ReportAchievement("th.co.dralano.bookstoredash.firstday", 100f);
			}
			
			if(isPerfectly && !acheivement.isAchievementUnlock("th.co.dralano.bookstoredash.perfectday")){
				acheivement.ReportAchievement("th.co.dralano.bookstoredash.perfectday", 100f);
			}
			if(DataManager.shopProfile.myHappy >= 1000 && !acheivement.isAchievementUnlock("th.co.dralano.bookstoredash.beginner")){
				acheivement.ReportAchievement("th.co.dralano.bookstoredash.beginner", 100f);
			}
			if(DataManager.shopProfile.myHappy >= 5000 && !acheivement.isAchievementUnlock("th.co.dralano.bookstoredash.master")){
				acheivement.ReportAchievement("th.co.dralano.bookstoredash.master", 100f);
			}
			if(DataManager.shopProfile.myHappy >= 10000 && !acheivement.isAchievementUnlock("th.co.dralano.bookstoredash.legend")){
				acheivement.ReportAchievement("th.co.dralano.bookstoredash.legend", 100f);
			}
		}
	}

	/// <summary>
	/// This can go slightly negative, because the last frame's delta may overshoot before the clock
	/// stops.
	/// </summary>
	public float GetTime()
	{
		return wholeGameTime - gameTime;
	}

	/// <summary>
	/// A fraction from 0 up to about 1. It is undefined when wholeGameTime is 0.
	/// </summary>
	public float GetGameTime()
	{
		return gameTime / wholeGameTime;
	}
}
