/*
 * Drives the player character of a shop game. A tap on the floor moves it. A tap on a counter,
 * info desk, delivery point or NPC spot sends it there and runs a timed clear that sets a flag on
 * the served NPC. LateUpdate routes input to the PlayerMove coroutine, or to
 * PlayerMoveWhileClearing while a desk queue is being served, and the strings playerState and
 * clearState carry state between these coroutines. Start applies profile stats, shop accessories
 * and equipped items. At time-up the object deactivates, and OnDisable destroys it with its
 * equipment.
 */
using System;
using System.Collections;
using UnityEngine;
using System.Collections.Generic;

public class PlayerControl : CharacterBehaviour {
	public Material tidaMat;
	public Texture[] tidaTex;
	public GameManager gameManager;
	public Vector3 destinationPos;
	/// <summary>
	/// Seconds each clear takes. GetPlayerStat and the accessories in Start lower them from their
	/// set values.
	/// </summary>
	public float timeClearCounter, timeClearShelf, timeClearAskInfo, timeClearDelivery, timeClearCrying;
	public float timeClearSitting, timeClearRunning, timeClearTalking;
	public float timeToClear;
	public NpcStandPoint getNPCStand;
	private bool playerCanControl = true;
	/// <summary>
	/// Changed only through PlayAnimation. The values "on_askinfo" and "on_counter" also tell
	/// LateUpdate to restart serving.
	/// </summary>
	private string playerState = "none";
	/// <summary>
	/// Names the clear in progress, or "none". Input handling and isCanWalk branch on it.
	/// </summary>
	private string clearState = "none";
	private float idleTime;
	private bool haveToy;
	private DataManager dataManager;
	private LevelProfile levelProfile;
	private ShopProfile shopProfile;
	private PlayerProfile playerProfile;
	private GameObject npc;
	private NPCControl npcCon;
	private GameObject cashier;
	private Transform door, trans;
	private bool isGameEnd, isClearing;
	private Animation anim;
	/// <summary>
	/// Slots 0 to 3 hold the spawned head, body, shoes and accessory items.
	/// </summary>
	private GameObject[] equipment = new GameObject[4];
	public GameObject[] bodyItems;
	public GameObject[] shoesItems;
	public GameObject[] headItems;
	public GameObject[] accItems;
	public ActiveTouchScreen activeTouchScreen;
	private AudioSource source;
	public AudioClip cashierSound, solveSound;
	private bool isOnCounter, isOnCashier;
	// Use this for initialization
	void Start () {
		source = gameObject.GetComponent<AudioSource>();
		anim = GetComponent<Animation>();
		anim["stand2"].wrapMode = WrapMode.Loop;
		anim["RunEdit"].wrapMode = WrapMode.Loop;
		anim["RunCatch"].wrapMode = WrapMode.Loop;
		anim["openBox1"].wrapMode = WrapMode.PingPong;
		gameManager = GameObject.Find("GameManager").GetComponent<GameManager>();
		dataManager = GameObject.Find("DatabaseListener").GetComponent<DataManager>();
		DataManager.LoadProfile();
		DataManager.LoadConfig();
		shopProfile = DataManager.shopProfile;
		playerProfile = DataManager.player;
		cashier = GameObject.Find("Cashier");
		door = GameObject.Find("Sensor").transform;
		trans = transform;
		// Stats are applied before the accessory loop, so halving works on already reduced and
		// clamped times. For example, a counter time clamped to 0.5 becomes 0.25 with a scanner.
		GetPlayerStat();
		tidaMat.mainTexture = tidaTex[1];
		for(int i=0; i<shopProfile.storeAccessories.Count; i++) {
			if(shopProfile.storeAccessories[i].HasItem==1) {
				if(shopProfile.storeAccessories[i].id=="camera") {
					continue;
				} else if(shopProfile.storeAccessories[i].id=="scanner") {
					timeClearCounter /= 2;
					// The scanner halves the counter time and doubles the cashier animation speed
					// together.
					cashier.GetComponent<Animation>()["Cashier"].speed *= 2f;
					continue;
				} else if(shopProfile.storeAccessories[i].id=="toy") {
					timeClearCrying /= 2;
					haveToy = true;
					continue;
				} else if(shopProfile.storeAccessories[i].id=="computer") {
					timeClearAskInfo /= 2;
					continue;
				}
			}
		}
		for(int i=0; i<shopProfile.equipments.Count; i++) {
			if(shopProfile.equipments[i].Type=="Head" && shopProfile.equipments[i].Status==1) {
				string id = shopProfile.equipments[i].id;
				// Item ids end in a 1-based number: "Hat3" gives 3 and spawns headItems[2].
				// int.Parse throws if anything else remains.
				id = id.Replace("Hat", string.Empty);
				int index = int.Parse(id);
				equipment[0] = (GameObject)Instantiate(headItems[index-1]);
			}
			if(shopProfile.equipments[i].Type=="Body" && shopProfile.equipments[i].Status==1) {
				string id = shopProfile.equipments[i].id;
				id = id.Replace("Body", string.Empty);
				int index = int.Parse(id);
				equipment[1] = (GameObject)Instantiate(bodyItems[index-1]);
				// A worn body item swaps the material to tidaTex[0] instead of the default
				// tidaTex[1] set above.
				tidaMat.mainTexture = tidaTex[0];
			}
			if(shopProfile.equipments[i].Type=="Shoes" && shopProfile.equipments[i].Status==1) {
				string id = shopProfile.equipments[i].id;
				id = id.Replace("Shoes", string.Empty);
				int index = int.Parse(id);
				equipment[2] = (GameObject)Instantiate(shoesItems[index-1]);
			}
			if(shopProfile.equipments[i].Type=="Acc" && shopProfile.equipments[i].Status==1) {
				string id = shopProfile.equipments[i].id;
				id = id.Replace("Acc", string.Empty);
				int index = int.Parse(id);
				equipment[3] = (GameObject)Instantiate(accItems[index-1]);
			}
		}
	}

	public void GetPlayerStat() {
		// Base plus level minus 1 gives the stat's points, and speed adds those points directly.
		charSetting.Speed += playerProfile.profile[0].Speed + playerProfile.profile[0].LevelSpeed - 1;
		// Each point cuts 0.3 seconds, e.g. Solve 2 and LevelSolve 2 give 3 points and 0.9 seconds
		// less.
		timeClearCrying -= 0.3f * (playerProfile.profile[0].Solve + playerProfile.profile[0].LevelSolve - 1);
		timeClearRunning -= 0.3f * (playerProfile.profile[0].Solve + playerProfile.profile[0].LevelSolve - 1);
		timeClearSitting -= 0.3f * (playerProfile.profile[0].Solve + playerProfile.profile[0].LevelSolve - 1);
		timeClearTalking -= 0.3f * (playerProfile.profile[0].Solve + playerProfile.profile[0].LevelSolve - 1);
		timeClearCounter -= 0.3f * (playerProfile.profile[0].Serve + playerProfile.profile[0].LevelServe - 1);
		timeClearShelf -= 0.3f * (playerProfile.profile[0].Serve + playerProfile.profile[0].LevelServe - 1);
		timeClearAskInfo -= 0.3f * (playerProfile.profile[0].Serve + playerProfile.profile[0].LevelServe - 1);
		// The result is truncated to an int, so the bonus stays 0 until the points reach 20.
		gameManager.bonusMoneyEffect = (int)(0.05f * (playerProfile.profile[0].Money + playerProfile.profile[0].LevelMoney - 1));
		// The 0.5-second floor is checked only on timeClearCrying for the solve group and on
		// timeClearCounter for the serve group, and it is then applied to the whole group.
		if(timeClearCrying<0.5f) {
			timeClearCrying = 0.5f;
			timeClearRunning = 0.5f;
			timeClearSitting = 0.5f;
			timeClearTalking = 0.5f;
		}
		if(timeClearCounter<0.5f) {
			timeClearCounter = 0.5f;
			timeClearShelf = 0.5f;
			timeClearAskInfo = 0.5f;
		}
	}

	public void LateUpdate() {
		if(gameObject.active==true) {
			if(Input.GetMouseButtonDown(0) && playerCanControl && gameManager.isPause==false && gameManager.isTimeUp==false && isCanWalk(Input.mousePosition)) {
				// While a desk queue is being served, taps go to PlayerMoveWhileClearing so a tap
				// on that same desk doesn't restart it. Any other tap stops every coroutine on
				// this object before a new PlayerMove starts.
				if(clearState!="clear_askinfo" && clearState!="clear_buybook") {
					StopAllCoroutines();
					StartCoroutine(PlayerMove(Input.mousePosition));
				} else {
					PlayerMoveWhileClearing(Input.mousePosition);
				}
			}
			Vector3 distance = door.position - trans.position;
			// Within 5 units of the door sensor, GetHit is called every frame.
			if(distance.magnitude < 5) {
				DoorSensor ds = door.GetComponent<DoorSensor>();
				ds.GetHit();
			}
			// Renaming the state makes each restart happen once. ClearAskInfo and ClearBuyBook set
			// the "on_" state again when they finish, so while the player stays at the desk the
			// serving coroutine restarts next frame and keeps polling its queue.
			if(playerState=="on_askinfo") {
				playerState = "_on_askinfo";
				StartCoroutine(ClearAskInfo());
			}
			if(playerState=="on_counter") {
				playerState = "_on_counter";
				StartCoroutine(ClearBuyBook());
			}
			if(isGameEnd==false && gameManager.isTimeUp) {
				isGameEnd = true;
				// Deactivating fires OnDisable, which destroys the player and its equipment.
				gameObject.SetActiveRecursively(false);
			}
		}
	}

	public bool isCanWalk (Vector2 fingerPos) {
		Ray ray = Camera.main.ScreenPointToRay(fingerPos);
		RaycastHit hit;
		// Layer 9 is excluded from the raycast, and every other layer can be hit.
		var layerMask = 1 << 9;
		layerMask = ~layerMask;
		bool value = false;
		if(Physics.Raycast(ray, out hit, Mathf.Infinity, layerMask)) {
			if(hit.collider.tag=="Floor") {
				value = true;
			} else if(hit.collider.tag=="Counter" || hit.collider.tag=="AskInfo" || 
			          hit.collider.tag=="DeliveryPoint" || hit.collider.tag=="StandPoint" || 
			          hit.collider.tag=="PlayingPoint") {
				// Interaction points are accepted only when no clear is running or while a desk
				// queue is served. Floor taps are always accepted.
				if(clearState=="none" || clearState=="clear_buybook" || clearState=="clear_askinfo") {
					value = true;
				}
			}
		}
		return value;
	}

	public IEnumerator PlayerMove(Vector2 inputPosition) {
		Ray ray = Camera.main.ScreenPointToRay(inputPosition);
		RaycastHit hit;
		var layerMask = 1 << 9;
		layerMask = ~layerMask;
		if(Physics.Raycast(ray, out hit, Mathf.Infinity, layerMask)) {
			if (hit.collider.tag == "Floor") {
				activeTouchScreen.SetActive(hit.point);
				// Cancelling first releases any NPC being served at a desk before the new walk.
				CancelClear();
				PlayAnimation("walking", "RunEdit");
				clearState = "none";
				yield return StartCoroutine(StopCharacterMoveTo());
				yield return StartCoroutine(CharacterMoveTo(hit.collider.gameObject, gameObject, hit.point, false));
				PlayAnimation("idle", "stand2");
			}
			if (hit.collider.tag == "Counter" && isClearing==false) {
				activeTouchScreen.SetActive(new Vector3(hit.transform.position.x,0f,hit.transform.position.z));
				PlayAnimation("walking", "RunEdit");
				clearState = "none";
				StandPointControl standPointControl = hit.collider.GetComponent<StandPointControl>();
				PlayerGetDestination(standPointControl.standPlayerPoint);
				yield return StartCoroutine(StopCharacterMoveTo());
				yield return StartCoroutine(CharacterMoveTo(standPointControl.standPlayerPoint, gameObject, Vector3.zero, true));
				// Started by name so that CancelClear's StopCoroutine("ClearBuyBook") can stop it.
				StartCoroutine("ClearBuyBook");
			}
			if (hit.collider.tag == "AskInfo" && isClearing==false) {
				activeTouchScreen.SetActive(new Vector3(hit.transform.position.x,0f,hit.transform.position.z));
				PlayAnimation("walking", "RunEdit");
				clearState = "none";
				StandPointControl standPointControl = hit.collider.GetComponent<StandPointControl>();
				PlayerGetDestination(standPointControl.standPlayerPoint);
				yield return StartCoroutine(StopCharacterMoveTo());
				yield return StartCoroutine(CharacterMoveTo(standPointControl.standPlayerPoint, gameObject, Vector3.zero, true));
				StartCoroutine("ClearAskInfo");
			}
			if (hit.collider.tag == "DeliveryPoint" && isClearing==false) {
				activeTouchScreen.SetActive(new Vector3(hit.transform.position.x,0f,hit.transform.position.z));
				PlayAnimation("walking", "RunEdit");
				clearState = "none";
				StandPointControl standPointControl = hit.collider.GetComponent<StandPointControl>();
				PlayerGetDestination(standPointControl.standPlayerPoint);
				yield return StartCoroutine(StopCharacterMoveTo());
				yield return StartCoroutine(CharacterMoveTo(standPointControl.standPlayerPoint, gameObject, Vector3.zero, true));
				// Serves the first NPC in queueDeliver: 1.5 seconds of setup, then
				// timeClearDelivery seconds of opening, then clearDelivery is set. Input is
				// blocked for the whole sequence.
				if(gameManager.queueDeliver.Count>0) {
					npc = gameManager.queueDeliver[0];
					npcCon = npc.GetComponent<NPCControl>();
					npcCon.isClearing = true;
					playerCanControl = false;
					PlayAnimation("clearing1", "stand2");
					yield return new WaitForSeconds(1.5f);
					PlayAnimation("clearing2", "openBox1");
					clearState = "delivery";
					yield return new WaitForSeconds(timeClearDelivery);
					PlayAnimation("clearing3", "openBox2");
					npcCon.clearDelivery = true;
					SoundManager.PlaySound(source, solveSound, false);
					npcCon.isClearing = false;
					yield return new WaitForSeconds(0.1f);
					PlayAnimation("idle", "stand2");
					clearState = "none";
					playerCanControl = true;
				} else {
					PlayAnimation("idle", "stand2");
				}
			}
			if (hit.collider.tag == "StandPoint" && isClearing==false) {
				activeTouchScreen.SetActive(new Vector3(hit.transform.position.x,0f,hit.transform.position.z));
				PlayAnimation("walking", "RunEdit");
				clearState = "none";
				getNPCStand = hit.collider.gameObject.GetComponent<NpcStandPoint>();
				// Only an NPC standing on the point is approached, and the player walks to its
				// BackPoint child.
				if(getNPCStand.GetNPC()!=null) {
					npc = getNPCStand.GetNPC();
					npcCon = npc.GetComponent<NPCControl>();
					PlayerGetDestination(npc.transform.FindChild("BackPoint").gameObject);
					yield return StartCoroutine(StopCharacterMoveTo());
					yield return StartCoroutine(CharacterMoveTo(npc.transform.FindChild("BackPoint").gameObject, gameObject, Vector3.zero, true));
					// The NPC is checked again after the walk because it may have left the point.
					// A mood of 0 or less also skips the clear.
					if(npcCon.GetCharacterMood()>0f && getNPCStand.GetNPC()!=null) {
						StartCoroutine(SetClearStateNpcOnShelf());
					} else {
						PlayAnimation("idle", "stand2");
					}
				}
			}
			if (hit.collider.tag == "PlayingPoint" && isClearing==false) {
				activeTouchScreen.SetActive(new Vector3(hit.transform.position.x,0f,hit.transform.position.z));
				getNPCStand = hit.collider.gameObject.GetComponent<NpcStandPoint>();
				npc = getNPCStand.GetNPC();
				// An empty playing point ends the move without any walk.
				if(npc==null) yield break;
				PlayAnimation("idle", "stand2");
				clearState = "none";
				GameObject _playTarget = npc.transform.FindChild("BackPoint").gameObject;
				PlayerGetDestination(_playTarget);
				yield return StartCoroutine(StopCharacterMoveTo());
				PlayAnimation("running", "RunCatch");
				yield return StartCoroutine(CharacterMoveTo(_playTarget, gameObject, Vector3.zero, true));
				PlayAnimation("idle", "stand2");
				if(getNPCStand.GetNPC()!=null) {
					npc = getNPCStand.GetNPC();
					npcCon = npc.GetComponent<NPCControl>();
					// Only an NPC that is still playing is cleared: input is blocked for
					// timeClearRunning seconds, and then clearKidPlaying is set.
					if(npcCon.isPlaying==true) {
						PlayAnimation("clearing", "Poke");
						clearState = "clear_playing";
						npcCon.isClearing = true;
						playerCanControl = false;
						yield return new WaitForSeconds(timeClearRunning);
						npcCon.clearKidPlaying = true;
						SoundManager.PlaySound(source, solveSound, false);
						npcCon.isClearing = false;
						yield return new WaitForSeconds(0.1f);
						playerCanControl = true;
						PlayAnimation("idle", "stand2");
						clearState = "none";
					} else {
						PlayAnimation("idle", "stand2");
					}
				} else {
					PlayAnimation("idle", "stand2");
				}
			}
		}
	}

	public void PlayerMoveWhileClearing (Vector2 inputPosition) {
		Ray ray = Camera.main.ScreenPointToRay(inputPosition);
		RaycastHit hit;
		var layerMask = 1 << 9;
		layerMask = ~layerMask;
		if(Physics.Raycast(ray, out hit, Mathf.Infinity, layerMask)) {
			if(clearState=="clear_askinfo") {
				// Taps on the desk being served are ignored so serving continues. Any other tap
				// cancels serving and runs a normal move.
				if(hit.collider.tag!="AskInfo") {
					CancelClear();
					StopAllCoroutines();
					StartCoroutine(PlayerMove(inputPosition));
				}
			} else if(clearState=="clear_buybook") {
				if(hit.collider.tag!="Counter") {
					CancelClear();
					StopAllCoroutines();
					StartCoroutine(PlayerMove(inputPosition));
				}
			} else {
				if(hit.collider.tag!="Counter" && hit.collider.tag!="AskInfo") {
					StopAllCoroutines();
					StartCoroutine(PlayerMove(inputPosition));
				}
			}
		}
	}

	public void CancelClear() {
		if(clearState=="clear_askinfo") {
			// Releases the NPC held by the stopped coroutine so it is not left marked as being
			// cleared.
			npcCon.isClearing = false;
			StopCoroutine("ClearAskInfo");
		}
		if(clearState=="clear_buybook") {
			npcCon.isClearing = false;
			StopCoroutine("ClearBuyBook");
		}
		clearState = "none";
	}

	public IEnumerator ClearAskInfo() {
		// With an empty queue this only enters the "on_askinfo" state. LateUpdate then calls this
		// again next frame, so the desk is polled every frame until a move changes the state.
		if(gameManager.queueAsking.Count<=0) {
			PlayAnimation("on_askinfo", "stand2");
		} else {
			// Reads index 0 afresh each pass, and the loop ends only when queueAsking is empty.
			// The loop re-checks without yielding, so LateUpdate sees "on_askinfo" only after the
			// queue has emptied.
			while(gameManager.queueAsking.Count>0) {
				PlayAnimation("clearing", "talk");
				clearState = "clear_askinfo";
				npcCon = gameManager.queueAsking[0].GetComponent<NPCControl>();
				npcCon.isClearing = true;
				yield return new WaitForSeconds(timeClearAskInfo);
				npcCon.clearAskInfo = true;
				SoundManager.PlaySound(source, solveSound, false);
				npcCon.isClearing = false;
				yield return new WaitForSeconds(0.1f);
				clearState = "none";
				anim.Stop();
				PlayAnimation("on_askinfo", "stand2");
			}
		}
	}

	public IEnumerator ClearBuyBook() {
		if(gameManager.queueBuying.Count<=0) {
			PlayAnimation("on_counter", "stand2");
		} else {
			while(gameManager.queueBuying.Count>0) {
				PlayAnimation("clearing", "thinkMoney");
				clearState = "clear_buybook";
				cashier.GetComponent<Animation>().CrossFade("Cashier", 0.1f);
				npcCon = gameManager.queueBuying[0].GetComponent<NPCControl>();
				npcCon.isClearing = true;
				yield return new WaitForSeconds(timeClearCounter);
				npcCon.clearBuyBook = true;
				SoundManager.PlaySound(source, cashierSound, false);
				npcCon.isClearing = false;
				yield return new WaitForSeconds(0.1f);
				clearState = "none";
				anim.Stop();
				PlayAnimation("on_counter", "stand2");
			}
		}
	}
	
	public IEnumerator SetClearStateNpcOnShelf() {
		playerCanControl = false;
		// Only the first matching unresolved problem is cleared. npcState picks the clip and the
		// wait time, and the matching clear flag is set when the wait ends.
		if(npc != null && npcCon.npcState==NPCControl.StateBehaviour.AskBook && npcCon.clearAskBook==false) {
			PlayAnimation("clearing", "talk");
			npcCon.isClearing = true;
			clearState = "clear_shelf";
			yield return new WaitForSeconds(timeClearShelf);
			npcCon.clearAskBook = true;
			SoundManager.PlaySound(source, solveSound, false);
		} else if(npc != null && npcCon.npcState==NPCControl.StateBehaviour.Crying && npcCon.clearCrying==false) {
			PlayAnimation("clearing", "Comfort");
			npcCon.isClearing = true;
			clearState = "clear_crying";
			yield return new WaitForSeconds(timeClearCrying);
			npcCon.clearCrying = true;
			SoundManager.PlaySound(source, solveSound, false);
		} else if(npc != null && npcCon.npcState==NPCControl.StateBehaviour.Sitting && npcCon.clearSitting==false) {
			PlayAnimation("clearing", "Poke");
			// Sitting and talking NPCs are poked for 0.3 seconds before they count as being
			// cleared.
			yield return new WaitForSeconds(0.3f);
			npcCon.isClearing = true;
			clearState = "clear_sitting";
			yield return new WaitForSeconds(timeClearSitting);
			npcCon.clearSitting = true;
			SoundManager.PlaySound(source, solveSound, false);
		} else if(npc != null && npcCon.npcState==NPCControl.StateBehaviour.Talking && npcCon.clearTalking==false) {
			PlayAnimation("clearing", "Poke");
			yield return new WaitForSeconds(0.3f);
			npcCon.isClearing = true;
			clearState = "clear_talking";
			yield return new WaitForSeconds(timeClearTalking);
			npcCon.clearTalking = true;
			SoundManager.PlaySound(source, solveSound, false);
		}
		// Reached in every outcome, so control and the NPC are always released. After a clear,
		// clearState stays set for another 0.2 seconds, and during that time isCanWalk refuses
		// interaction points.
		playerCanControl = true;
		npcCon.isClearing = false;
		PlayAnimation("idle", "stand2");
		yield return new WaitForSeconds(0.2f);
		clearState = "none";
	}

	public void PlayerGetDestination(GameObject destinationObject) {
		destinationPos = destinationObject.transform.position;
	}

	public void PlayAnimation(string state, string animationName) {
		// A call with the current state does nothing even if the clip name differs, so changing
		// clips needs a change of state.
		if(playerState!=state) {
			playerState = state;
			anim.CrossFade(animationName, 0.1f);
		}
	}

	public void OnDisable() {
		// Runs on any disable, not only at time-up, and removes the player object as well.
		if(equipment[0]!=null) Destroy(equipment[0]);
		if(equipment[1]!=null) Destroy(equipment[1]);
		if(equipment[2]!=null) Destroy(equipment[2]);
		if(equipment[3]!=null) Destroy(equipment[3]);
		Destroy(gameObject);
	}
}
