/*
 * Runs one shop NPC as a state machine that advances a little every frame. Update restarts the
 * routine for npcType each frame. Each routine branches on npcState and compares the behaviour
 * string so that a state's entry work runs only once. Normal customers walk in, may queue at the
 * info desk, read at a shelf slot, may call the player, queue to buy and then leave. Delivery NPCs
 * wait at the delivery point, and disturbing NPCs play, cry, sit, talk or grant seasonal bonuses
 * before turning normal or leaving. Shared stand points and queues live on GameManager: a point is
 * removed from its list while in use and added back on release, and the clear flags and isClearing
 * are never set true in this class.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class NPCControl : MonoBehaviour {
	
	// Debug
	public string behaviour = string.Empty;
	public GameObject backPoint;
	/// <summary>
	/// Update rewrites this text every frame with the current mood number. It stays blank for the
	/// tutorial1 customer.
	/// </summary>
	public TextMesh moodGate;
	
	// Flags
	public enum StateBehaviour {
		WalkIn,
		AskInfo,
		BookShelf,
		AskBook,
		BuyBook,
		WalkOut,
		Delivery,
		DeliveryWaiting,
		Playing,
		Walking,
		Crying,
		Sitting,
		Talking,
		QuitShop,
		XmasTime
	}
	
	/// <summary>
	/// This is the current step of the state machine. The routines read it and move it forward. The
	/// behaviour string lags one step behind it until the new state's entry block runs.
	/// </summary>
	public StateBehaviour npcState;
	public string npcName = "Boy";
	public NPCCharacter npcChar;
	public GameObject book;
	/// <summary>
	/// Chooses which neck axis is used to turn the head. When false, turns write the Y angle (0 to
	/// reset, -40 to look up at the player). When true, they write the X angle instead.
	/// </summary>
	public bool reverseNeck;
	/// <summary>
	/// After Start, SetNeck makes this field point at an inserted pivot object rather than the
	/// original bone, so every angle written here rotates that pivot.
	/// </summary>
	public Transform neck;
	public Transform character;
	public NPCHeart heart;
	public NPCEmotion emo;
	
	// NPC Type
	public enum NPCType {
		Normal,
		Delivery,
		Distrurb
	}	
	/// <summary>
	/// Picks the routine that Update runs. LoadNpcConfig may overwrite it from config, and
	/// BackToNormalNPC switches a disturbing NPC to Normal.
	/// </summary>
	public NPCType npcType;
	
	// Config
	private int askInfoPercentage = 30;
	private int askBookPercentage = 30;
	private int leaveBookPercentage = 10;
	private int buyBookPercentage = 80;
	
	/// <summary>
	/// Starts at 100, or at the configured StartMood, and falls by moodRate on each drain tick and
	/// by disturbingRate on each disturbance pulse. ChangeHeart maps it to heart levels 0 to 5, and
	/// AddPointAndMoney maps it to a happiness band.
	/// </summary>
	private float characterMood = 100.0f;
	private float moodRate = 2.0f;
	/// <summary>
	/// Counts seconds toward the next mood drop. The threshold is dampingDecreaseMood plus 0.25 s
	/// per countItemHappy. For example, with damping 1 and two happy items, the mood falls by
	/// moodRate about every 1.5 s.
	/// </summary>
	private float decreaseMoodTime = 0.0f;
	private float dampingDecreaseMood = 1.0f;
	private float readingTime = 3.0f;
	private float playingTime = 3.0f;
	
	/// <summary>
	/// These are the happiness awards used by AddPointAndMoney, indexed by mood band. Point1 is for
	/// mood 80 or more, stepping down to point6 for mood between 0 and 10. Point7 is applied when
	/// mood is 0 or below.
	/// </summary>
	private int clearHappyPoint1 = 5;
	private int clearHappyPoint2 = 4;
	private int clearHappyPoint3 = 3;
	private int clearHappyPoint4 = 2;
	private int clearHappyPoint5 = 1;
	private int clearHappyPoint6 = -1;
	private int clearHappyPoint7 = -5;
	/// <summary>
	/// The delivery award is paid when a delivery is finished. The disturb award is paid through
	/// AddScoreDisturbing, at most once per NPC.
	/// </summary>
	private int clearDeliveryPoint = 20;
	private int clearDistrurbPoint = 30;
	
	private int usingClearPower = 3;
	private int usingClearTime = 5;
	
	/// <summary>
	/// Sets how many seconds a disturbing state lasts before the NPC gives up on its own. With the
	/// default of 0, the first frame that counts past zero ends the state.
	/// </summary>
	private float disturbingTime = 0.0f;
	/// <summary>
	/// Sets the pulse period of StartDisturbing, which grows by 0.25 s per countItemHappy.
	/// disturbingRate is the number of mood points each pulse takes from every Normal NPC.
	/// </summary>
	private float disturbTimeRate = 1.0f;
	private int disturbingRate = 1;
	
	/// <summary>
	/// Random.Range with ints excludes the upper bound, so the defaults yield a base payout from
	/// 500 to 699.
	/// </summary>
	private int clearMinMoney = 500;
	private int clearMaxMoney = 700;
	
	// Point
	public GameObject readingPoint;
	private GameObject playingPoint;
	private GameObject xmasPoint;
	private NpcStandPoint shelfStandPoint;

	// State Reference
	private float startReadingTime = 0.0f;
	/// <summary>
	/// Becomes true once the NPC holds a shelf slot. When the NPC re-enters BookShelf, this flag
	/// makes it use StayOnShelf instead of picking a new slot.
	/// </summary>
	private bool onShelf = false;
	private bool firstComeIn = false;
	
	[HideInInspector]
	public bool isPlaying = false;
	
	private float refeshMovingQueueBuying = 0.0f;
	private float refeshMovingQueueAsking = 0.0f;
	
	/// <summary>
	/// startDisturbTime paces the disturbance pulses. startPlayingTime times a kid's stay at one
	/// playing point and Santa's happy pause. startDisturbingTime measures how long the whole
	/// disturbing episode has lasted.
	/// </summary>
	private float startDisturbTime = 0.0f;
	private float startPlayingTime = 0.0f;
	private float startDisturbingTime = 0.0f;
	
	// Private parameter
	[HideInInspector] public GameManager gameManager;
	[HideInInspector] public CharacterBehaviour characterMoving;
	[HideInInspector] public bool clearAskInfo;
	[HideInInspector] public bool clearAskBook;
	[HideInInspector] public bool clearBuyBook;
	[HideInInspector] public bool clearDelivery;
	[HideInInspector] public bool clearKidPlaying;
	[HideInInspector] public bool clearCrying;
	[HideInInspector] public bool clearSitting;
	[HideInInspector] public bool clearTalking;
	/// <summary>
	/// While true, the NPC is being served: mood does not drain, pulses skip it, and disturbing
	/// timers restart. Update turns it off after twice the mood damping period.
	/// </summary>
	[HideInInspector] public bool isClearing;
	/// <summary>
	/// Becomes true once a queue reposition in CheckNextQueue has finished.
	/// </summary>
	[HideInInspector] public bool clearable;
	/// <summary>
	/// Enables the periodic StartDisturbing pulses and marks that a disturbing episode has begun,
	/// so entry effects such as sound and emotion play only once.
	/// </summary>
	[HideInInspector] public bool isStartDisturbing;
	[HideInInspector] public bool isGetDisturb;
	
	private GuiGameControl guiGameControl;
	
	private Transform deliveryPoint;
	private Transform deliverLeavePoint;
	
	/// <summary>
	/// Records the character's local yaw on arrival at the shelf. It is restored after the NPC
	/// turns to face the player.
	/// </summary>
	private float originEuler;
	private Transform camTrans;
	/// <summary>
	/// clearingTime measures how long the current service has lasted. clearingText names the serve
	/// animation already started, so each animation plays once per service; it is emptied when a
	/// service completes or times out.
	/// </summary>
	private float clearingTime = 0;
	private string clearingText = string.Empty;
	
	/// <summary>
	/// Prevents the NPC from being added to queueBuying twice when the BuyBook entry runs more than
	/// once.
	/// </summary>
	[HideInInspector] public bool onBuyQueued = false;
	/// <summary>
	/// Set when a service reaches a playing kid. Nothing here resets it, so afterward the kid no
	/// longer faces the camera or runs its play and timeout timers until clearKidPlaying ends the
	/// play.
	/// </summary>
	private bool stopPlaying = false;
	
	public GameObject moneyText;
	public GameObject heartEffect;
	/// <summary>
	/// Ensures the heart skill effect is spawned, and mood refilled, at most once per NPC.
	/// </summary>
	private bool isShowEffect = false;
	
	public GameObject pointer;

	//SFX
	AudioSource source;
	
	public AudioClip getInShopSound;
	public AudioClip askInfoSound;
	public AudioClip askBookSound;
	public AudioClip buyBookSound;
	public AudioClip dontBuySound;
	public AudioClip disturbSound;
	public AudioClip clearingSound;
	public AudioClip clearSound;

	/// <summary>
	/// Used by Santa NPCs. isWalking is true while a move to a new seasonal point is under way, so
	/// the move starts only once. isHappy makes the happy animation play once per pause.
	/// </summary>
	private bool isWalking = false;
	private bool isHappy = false;
	
	/// <summary>
	/// MoveToShelf sets this when its chosen slot turns out to be occupied. Update then starts a
	/// fresh MoveToShelf on the next frame.
	/// </summary>
	private bool reFindShelf = false;
	
	/// <summary>
	/// These guard the payouts. Several exit paths call AddPointAndMoney or AddScoreDisturbing, but
	/// each pays only the first time.
	/// </summary>
	private bool haveAddedPoint = false;
	private bool haveAddedScoreDisturb = false;
	
	/// <summary>
	/// Holds one flag per heart level, 0 to 5. After SetFlagHeart exactly one flag is true, marking
	/// the level on show, so ChangeHeart reacts only when the level changes.
	/// </summary>
	private bool[] hideHeart = new bool[6];
	
	/// <summary>
	/// Caches the scene objects this NPC needs, then loads its config by name. LoadNpcConfig must
	/// run before the npcType test because it may change the type. SetFlagHeart(5) marks the full
	/// heart as already shown, so no level-5 emoticon plays while mood stays above 80.
	/// </summary>
	void Start () 
	{
		source = gameObject.GetComponent<AudioSource>();

		this.name = npcName;
		
		gameManager = GameObject.Find("GameManager").GetComponent<GameManager>();
		characterMoving = gameObject.GetComponent<CharacterBehaviour>();
		guiGameControl = GameObject.Find("UI_Game_Root").GetComponent<GuiGameControl>();
		
		LoadNpcConfig();
		
		if(npcType == NPCType.Delivery) {
			deliveryPoint = GameObject.Find("DeliveryPoint").transform;
			deliverLeavePoint = GameObject.Find("LeaveDeliveryPoint").transform;
		} else {
			// Non-delivery NPCs start with their book and phone props hidden.
			HideBook();
		}
		
		SetNeck();
		SetFlagHeart(5);
		
		if(pointer != null) {
			pointer.active = false;
		}

		HideHeart();
	}
	
	/// <summary>
	/// Starts the routine for the NPC's type again every frame. A routine that yields keeps running
	/// alongside the newer ones, and the behaviour string stops each new run from repeating entry
	/// work.
	/// </summary>
	void Update () 
	{
		switch (this.npcType) {
			case NPCType.Normal:
				StartCoroutine(NpcNormalMove());
				break;
			case NPCType.Delivery:
				StartCoroutine(NpcDeliveryMove());
				break;
			case NPCType.Distrurb:
				StartCoroutine(NpcDisturbMove());
				break;
		}
		
		if(npcName != "tutorial1") moodGate.text = string.Empty + characterMood;
		else moodGate.text = string.Empty;
		
		// Clearing timeout
		if(isClearing) {
			clearingTime += Time.deltaTime;
			// A service times out after twice the damping period. For example, with damping 1 and
			// two happy items, (1 + 0.5) × 2 = 3 s.
			if(clearingTime >= (dampingDecreaseMood + (gameManager.countItemHappy * 0.25f)) * 2) {
				isClearing = false;
				clearingTime = 0;
				clearingText = string.Empty;
			}
		}
		
		// Retries the shelf search one frame after MoveToShelf found its slot taken.
		if(reFindShelf) {
			reFindShelf = false;
			StartCoroutine(MoveToShelf());
		}
	}
	
	/// <summary>
	/// Runs one tick of a normal customer. The first block runs only while the NPC stands still in
	/// AskInfo, AskBook or BuyBook: it reacts to the clear flags, plays the talk animation during a
	/// service, and drains mood. The later blocks perform each state's entry once and run the
	/// reading timer at the shelf. ChangeHeart runs last.
	/// </summary>
	public IEnumerator NpcNormalMove () {
		
		// When moving, stop doing missions
		if(!characterMoving.charStatus.nowWalk)
		{
			// When the npc behavior is inside shop or reading the book, if the condition of mood equal or less than 0, end this Walk.
			if(npcState == StateBehaviour.AskInfo 
				|| npcState == StateBehaviour.AskBook 
				|| npcState == StateBehaviour.BuyBook) {
				
				if(npcState == StateBehaviour.AskInfo) {
					if(clearAskInfo) {
						Debug.Log("Clear ask info, customer have got a info.");
						
						// Once served at the info desk, the customer goes to read.
						// LeaveAskingQueue removes it from the queue and tells those still queued
						// to move up.
						npcState = StateBehaviour.BookShelf;
						
						StartCoroutine(LeaveAskingQueue());
						
						if(npcName == "tutorial1" && guiGameControl.dialogID != "tutorial1-3-" && !guiGameControl.dialogPanel.active) {
							// Show Dialog
							guiGameControl.dialogID = "tutorial1-3-";
							guiGameControl.countingDialog = 0;
							
							// The dialog key is the ID plus the next count. With countingDialog 0
							// this gives "tutorial1-3-1", which is used for both the portrait and
							// the text lookup.
							guiGameControl.SetCharacterPicture(guiGameControl.dialogID + string.Empty + (guiGameControl.countingDialog + 1));
							guiGameControl.dialogLabel.text = TextManager.GetText(guiGameControl.dialogID + string.Empty + (guiGameControl.countingDialog + 1));
	  						guiGameControl.dialogPanel.SetActiveRecursively(true);
						}
						SetPointer("tutorial1", "Ask", false);
						clearingText = string.Empty;
					}
					
					if(isClearing && clearingText != "playTalk") {
						clearingText = "playTalk";
						StartCoroutine(npcChar.PlayTalk());
					}
				}
				
				if(npcState == StateBehaviour.AskBook) {
					if(clearAskBook) {
						// clearAskBook is not reset in this class, so the behaviour guard is what
						// keeps this hand-over from running on every tick.
						if(behaviour != "ClearAskBook") {
							
							// Reset neck position
							if(!reverseNeck) {
								neck.localEulerAngles = new Vector3(neck.localEulerAngles.x, 0, neck.localEulerAngles.z);
							} else {
								neck.localEulerAngles = new Vector3(0, neck.localEulerAngles.y, neck.localEulerAngles.z);
							}
							
							behaviour = "ClearAskBook";
							Debug.Log("Clear ask book, customer have got a book's info.");
							
							if(npcName == "tutorial1" && guiGameControl.dialogID != "tutorial1-5-" && !guiGameControl.dialogPanel.active) {
								guiGameControl.dialogID = "tutorial1-5-";
								guiGameControl.countingDialog = 0;
								
								guiGameControl.SetCharacterPicture(guiGameControl.dialogID + string.Empty + (guiGameControl.countingDialog + 1));
								guiGameControl.dialogLabel.text = TextManager.GetText(guiGameControl.dialogID + string.Empty + (guiGameControl.countingDialog + 1));
		  						guiGameControl.dialogPanel.SetActiveRecursively(true);
							}
							SetPointer("tutorial1", false);
							
							// Reset Direction
							character.localEulerAngles = new Vector3(character.localEulerAngles.x, originEuler, character.localEulerAngles.z);
							
							npcChar.PlayRead();
							
							// Show Book and Wait 2 sec
							StartCoroutine(ShowBook());
							// Waits 2 seconds with the book shown. Ticks started in the meantime
							// skip the mood drain because behaviour is "ClearAskBook", and they
							// skip the BuyBook entry because the state is still AskBook.
							yield return new WaitForSeconds(2.0f);
							
							clearingText = string.Empty;
							
							HideBook();
							
							npcState = StateBehaviour.BuyBook;
							onShelf = false;
							
							// Returns the shelf slot: its collider is disabled, it goes back into
							// the free pool, and its occupant is cleared.
							readingPoint.GetComponent<Collider>().enabled = false;
							gameManager.shelfStandPoint.Add(readingPoint);
							shelfStandPoint.RemoveNPC();
						}
					} else {
						if(!onShelf) {
							onShelf = true;
						}
						
						if(isClearing && clearingText != "playTalk") {
							clearingText = "playTalk";
							
							// Turn Face
							if(!reverseNeck) {
								neck.localEulerAngles = new Vector3(neck.localEulerAngles.x, 0, neck.localEulerAngles.z);
							} else {
								neck.localEulerAngles = new Vector3(0, neck.localEulerAngles.y, neck.localEulerAngles.z);
							}
							
							// Turns the character 180° from its shelf heading so it faces the
							// player while being served.
							character.localEulerAngles = new Vector3(character.localEulerAngles.x, originEuler + 180, character.localEulerAngles.z);
							StartCoroutine(npcChar.PlayTalk());
						}	
					}
				}
				
				if(npcState == StateBehaviour.BuyBook) {
					if(clearBuyBook) {
						
						Debug.Log ("Clear buy book, customer have bought a book.");
						npcState = StateBehaviour.WalkOut;
						// The payout is made before the customer leaves the buying queue.
						// haveAddedPoint keeps a later call from paying again.
						AddPointAndMoney();
						
						StartCoroutine(LeaveBuyingQueue());
						clearingText = string.Empty;
						SetPointer("tutorial1", "Buy", false);
					}
					
					if(isClearing && clearingText != "playTalk") {
						clearingText = "playTalk";
						StartCoroutine(npcChar.PlayTalk());
					}
				}
				
				// The tutorial customer never drains mood and never leaves because of low mood.
				if(npcName != "tutorial1") {
					// When mood is used up, the customer first releases whatever it holds, either
					// its queue spot or its shelf slot, so others can move up or claim the slot,
					// and only then heads out.
					if(characterMood <= 0 && npcState != StateBehaviour.WalkOut) {

						if(npcState == StateBehaviour.AskInfo) {
							StartCoroutine(LeaveAskingQueue());
						}

						if(npcState == StateBehaviour.AskBook) {
							readingPoint.GetComponent<Collider>().enabled = false;
							gameManager.shelfStandPoint.Add(readingPoint);
							shelfStandPoint.RemoveNPC();
						}

						if(npcState == StateBehaviour.BuyBook) {
							StartCoroutine(LeaveBuyingQueue());
						}

						npcState = StateBehaviour.WalkOut;

						// Reset Direction
						yield return null;
						character.localEulerAngles = new Vector3(character.localEulerAngles.x, originEuler, character.localEulerAngles.z);
						if(!reverseNeck) {
							neck.localEulerAngles = new Vector3(neck.localEulerAngles.x, 0, neck.localEulerAngles.z);
						} else {
							neck.localEulerAngles = new Vector3(0, neck.localEulerAngles.y, neck.localEulerAngles.z);
						}
						
						// SFX DontBuy
						SoundManager.PlaySound(source, dontBuySound, false);
						
						// Add Point
						AddPointAndMoney();
					} else if(behaviour != "ClearAskBook") {
						
						// Decreasing mood condition
						if(decreaseMoodTime > (dampingDecreaseMood + (gameManager.countItemHappy * 0.25f)) && !isClearing) {
							decreaseMoodTime = 0;
							characterMood -= moodRate;
						} else if(!gameManager.activeSkill[1] && !gameManager.xmasHappyBonus) {
							decreaseMoodTime += Time.deltaTime;
						}

					}
				}
				
			}
		}
		
		// Behaviour 01 : Walk-In to store and Look for Book shelf
		if(npcState == StateBehaviour.WalkIn) {
			// The entry work runs once: walk to the ShopDoor-tagged object, show the heart, open
			// the door and play the arrival sound.
			if(behaviour != "WalkIn") {
				behaviour = "WalkIn";

				// Play Animation of Walking
				npcChar.PlayWalk();
				
				if(npcName == "tutorial1" && !guiGameControl.dialogPanel.active) {
					guiGameControl.dialogID = "tutorial1-1-";
					guiGameControl.countingDialog = 0;
					
					guiGameControl.SetCharacterPicture(guiGameControl.dialogID + string.Empty + (guiGameControl.countingDialog + 1));
					guiGameControl.dialogLabel.text = TextManager.GetText(guiGameControl.dialogID + string.Empty + (guiGameControl.countingDialog + 1));
					guiGameControl.dialogPanel.SetActiveRecursively(true);
				}
				
				// Move npc to shop
				yield return StartCoroutine(characterMoving.CharacterMoveTo(GameObject.FindWithTag("ShopDoor"), this.gameObject, Vector3.zero, true));
				ShowHeart();
				
				OpenTheDoor();

				SoundManager.PlaySound(source, getInShopSound, false);

				// The NPC is tagged "NPC" only after it is inside, so StartDisturbing's search by
				// tag never reaches customers who are still walking in.
				this.gameObject.tag = "NPC";
			} else if(!characterMoving.charStatus.nowWalk) {
				
				if(this.npcName != "tutorial1") {
					// Rolls 0 to 99. With askInfoPercentage 30, rolls 31 to 99 go to the shelf and
					// rolls 0 to 30 ask for information, unless 5 NPCs are already queued, in
					// which case they also go to the shelf.
					int randomWalking = Random.Range(0, 100);
					if(randomWalking > askInfoPercentage) {
						npcState = StateBehaviour.BookShelf;
					} else if(gameManager.queueAsking.Count < 5) {
						npcState = StateBehaviour.AskInfo;
					} else {
						npcState = StateBehaviour.BookShelf;
					}
				} else {
					npcState = StateBehaviour.AskInfo;
				}
			}
		}
		
		// Behaviour 02 : Ask for Information
		if(npcState == StateBehaviour.AskInfo && behaviour != "AskInfo") {
			behaviour = "AskInfo";
			
			yield return StartCoroutine(characterMoving.StopCharacterMoveTo());
			
			if(gameManager.queueAsking.Count < 5) {
				yield return StartCoroutine(characterMoving.CharacterMoveTo(gameManager.infoStandPoint[gameManager.queueAsking.Count], this.gameObject, Vector3.zero, true));
			} else {
				yield return StartCoroutine(characterMoving.CharacterMoveTo(gameManager.infoStandPoint[4], this.gameObject, Vector3.zero, true));
			}

			npcChar.PlayWait();
			
			StartCoroutine(CheckNextQueue("Ask"));

			// Add to asking queue
			gameManager.queueAsking.Add(this.gameObject);
			
			if(npcName == "tutorial1" && guiGameControl.dialogID != "tutorial1-2-" && !guiGameControl.dialogPanel.active) {
				guiGameControl.dialogID = "tutorial1-2-";
				guiGameControl.countingDialog = 0;
				
				guiGameControl.SetCharacterPicture(guiGameControl.dialogID + string.Empty + (guiGameControl.countingDialog + 1));
				guiGameControl.dialogLabel.text = TextManager.GetText(guiGameControl.dialogID + string.Empty + (guiGameControl.countingDialog + 1));
				guiGameControl.dialogPanel.SetActiveRecursively(true);
			}
			
			SetPointer("tutorial1", "Ask", true);
		}
		
		// Behaviour 03 : Go to book shelf
		if(npcState == StateBehaviour.BookShelf) {
			if(behaviour != "BookShelf") {
				behaviour = "BookShelf";

				if(!onShelf) {
					StartCoroutine(MoveToShelf());
				} else {
					StartCoroutine(StayOnShelf());
				}
			} else if(!characterMoving.charStatus.nowWalk && onShelf) {
				// After readingTime, rolls 0 to 99. Below askBookPercentage, the customer calls
				// the player. The next band, whose width is leaveBookPercentage minus
				// IncreaseBuyChance, returns the book and leaves. Any higher roll buys. With 30
				// and 10 and no bonus, that is 0–29 call, 30–39 leave, 40–99 buy.
				if(startReadingTime >= readingTime) {
					onShelf = false;
					
					if(npcName != "tutorial1") {
						// Random For Behavior
						int randomReading = Random.Range(0, 100);
						
						// Works -> Call Player
						if(randomReading < askBookPercentage) {
							StartCoroutine(CallPlayer());
						} // Works -> Return Book And Leave
						else if(randomReading >= askBookPercentage && randomReading < (askBookPercentage + leaveBookPercentage - gameManager.IncreaseBuyChance)) {
							StartCoroutine(npcChar.PlayReturnBook());
							
							yield return new WaitForSeconds(1.0f);
							
							npcState = StateBehaviour.WalkOut;
							
							readingPoint.GetComponent<Collider>().enabled = false;
							gameManager.shelfStandPoint.Add(readingPoint);
							shelfStandPoint.RemoveNPC();
						} // Works -> Buy A Book
						else {
							HideBook();
							npcState = StateBehaviour.BuyBook;
							
							readingPoint.GetComponent<Collider>().enabled = false;
							gameManager.shelfStandPoint.Add(readingPoint);
							shelfStandPoint.RemoveNPC();
						}
					} else {
						// The tutorial customer always calls the player.
						StartCoroutine(CallPlayer());
					}
				} 
				else 
				{
					startReadingTime += Time.deltaTime;
				}
			}
		} 
		
		// Behaviour 04 : Buy Book
		if(npcState == StateBehaviour.BuyBook && behaviour != "BuyBook") {
			behaviour = "BuyBook";
			
			yield return StartCoroutine(characterMoving.StopCharacterMoveTo());
			
			// If 5 customers are already queued at the counter, this one gives up. Otherwise it
			// walks to the counter point that matches the queue length.
			if(gameManager.queueBuying.Count >= 5) {
				IDontWannaBuyAnymore();
			} else {
				
				// Play Animation
				npcChar.PlayWalk();
				
				// Moving To Point
				yield return StartCoroutine(characterMoving.CharacterMoveTo(gameManager.counterStandPoint[gameManager.queueBuying.Count], this.gameObject, Vector3.zero, true));
			
				npcChar.PlayWait();
				
				StartCoroutine(CheckNextQueue("Buy"));
			
				if(!onBuyQueued) {
					onBuyQueued = true;
					
					// Add to buying queue
					gameManager.queueBuying.Add(this.gameObject);
				}
				
				if(npcName == "tutorial1" && guiGameControl.dialogID != "tutorial1-6-" && !guiGameControl.dialogPanel.active) {
					guiGameControl.dialogID = "tutorial1-6-";
					guiGameControl.countingDialog = 0;
					
					guiGameControl.SetCharacterPicture(guiGameControl.dialogID + string.Empty + (guiGameControl.countingDialog + 1));
					guiGameControl.dialogLabel.text = TextManager.GetText(guiGameControl.dialogID + string.Empty + (guiGameControl.countingDialog + 1));
					guiGameControl.dialogPanel.SetActiveRecursively(true);
				}
				
				SetPointer("tutorial1", "Buy", true);
			}
		}
		
		// Behaviour 05 : Leave the store - Step : 01 
		if(npcState == StateBehaviour.WalkOut && behaviour != "WalkOut") {
			// Straightens the neck, walks to the ShopDoorOut-tagged object, opens the door, hides
			// the heart, and then hands over to QuitShop.
			behaviour = "WalkOut";

			// Reset neck position
			if(!reverseNeck) {
				neck.localEulerAngles = new Vector3(neck.localEulerAngles.x, 0, neck.localEulerAngles.z);
			} else {
				neck.localEulerAngles = new Vector3(0, neck.localEulerAngles.y, neck.localEulerAngles.z);
			}
			
			yield return StartCoroutine(characterMoving.StopCharacterMoveTo());

			// Play Animation
			npcChar.PlayWalk();
		
			// Moving To Point
			yield return StartCoroutine(characterMoving.CharacterMoveTo(GameObject.FindWithTag("ShopDoorOut"), this.gameObject, Vector3.zero, true));
			
			OpenTheDoor();
			HideHeart();
			
			npcState = StateBehaviour.QuitShop;

			if(npcName == "tutorial1" && guiGameControl.dialogID != "tutorial1-7-" && !guiGameControl.dialogPanel.active) {
				guiGameControl.dialogID = "tutorial1-7-";
				guiGameControl.countingDialog = 0;
				
				guiGameControl.SetCharacterPicture(guiGameControl.dialogID + string.Empty + (guiGameControl.countingDialog + 1));
				guiGameControl.dialogLabel.text = TextManager.GetText(guiGameControl.dialogID + string.Empty + (guiGameControl.countingDialog + 1));
				guiGameControl.dialogPanel.SetActiveRecursively(true);
				
				// The tutorial flag turns off once the tutorial customer reaches the exit door.
				gameManager.haveTutorial = false;
			}
		}
		
		// Behaviour 06 : Leave the store - Step : 02 
		if(npcState == StateBehaviour.QuitShop && behaviour != "QuitShop") {
			// The final walk to the object named ShopEnd. After it, the NPC leaves the scene count
			// and is destroyed.
			behaviour = "QuitShop";
			
			yield return StartCoroutine(characterMoving.StopCharacterMoveTo());
			
			// Moving To Point
			yield return StartCoroutine(characterMoving.CharacterMoveTo(GameObject.Find("ShopEnd"), this.gameObject, Vector3.zero, true));
			
			gameManager.countNPCInScene -= 1;
			HideBook();
			emo.DisableEmotion();
			Destroy(this.gameObject);
		}
		
		ChangeHeart();
	}
	
	/// <summary>
	/// Plays a gesture, waits 1.2 s, turns toward the camera and tilts the head up, waits 0.4 s
	/// more, then moves to AskBook. The camera yaw is reduced by the NPC's own yaw because the
	/// character's angle is local to it.
	/// </summary>
	public IEnumerator CallPlayer () {
		StartCoroutine(npcChar.PlayGesture());
		
		yield return new WaitForSeconds(1.2f);

		// Look to Player
		character.localEulerAngles = new Vector3(character.localEulerAngles.x, LookCamera() - this.transform.eulerAngles.y, character.localEulerAngles.z);
		
		// Adjust neck position for look up player
		if(!reverseNeck) {
			neck.localEulerAngles = new Vector3(neck.localEulerAngles.x, -40.0f, neck.localEulerAngles.z);
		} else {
			neck.localEulerAngles = new Vector3(-40.0f, neck.localEulerAngles.y, neck.localEulerAngles.z);
		}
		
		if(npcName == "tutorial1" && guiGameControl.dialogID != "tutorial1-4-") {
			if(!guiGameControl.dialogPanel.active) {
				guiGameControl.dialogID = "tutorial1-4-";
				guiGameControl.countingDialog = 0;
				
				guiGameControl.SetCharacterPicture(guiGameControl.dialogID + string.Empty + (guiGameControl.countingDialog + 1));
				guiGameControl.dialogLabel.text = TextManager.GetText(guiGameControl.dialogID + string.Empty + (guiGameControl.countingDialog + 1));
				guiGameControl.dialogPanel.SetActiveRecursively(true);
			}
			
			SetPointer("tutorial1", true);
		}
		
		yield return new WaitForSeconds(0.4f);

		// Change State to Player Asking - You must help them
		npcState = StateBehaviour.AskBook;

		SoundManager.PlaySound(source, askBookSound, false);
	}
	
	/// <summary>
	/// Random.Range(0, 100) % Count picks a free slot; with 3 slots, a roll of 47 gives slot 2. The
	/// slot is removed from the pool before the walk so no one else draws it, and the pool must
	/// hold at least one slot. If another NPC occupies the slot on arrival, reFindShelf triggers a
	/// new pick.
	/// </summary>
	public IEnumerator MoveToShelf () {
		// Random Shelf Point By index
		int randomShelf = Random.Range(0, 100) % gameManager.shelfStandPoint.Count;

		// Set Point and Remove from Stock
		readingPoint = gameManager.shelfStandPoint[randomShelf];		
		gameManager.shelfStandPoint.RemoveAt(randomShelf);
		
		// Stop Moving Before going to another point
		yield return StartCoroutine(characterMoving.StopCharacterMoveTo());
		
		// Play Animation
		npcChar.PlayWalk();
	
		// Moving To Point
		yield return StartCoroutine(characterMoving.CharacterMoveTo(readingPoint, this.gameObject, Vector3.zero, true));
		
		shelfStandPoint = readingPoint.GetComponent<NpcStandPoint>();
		
		if(shelfStandPoint.GetNPC() == null) {
			// Add this NPC to Shelf Point
			shelfStandPoint.AddNPC(this.gameObject);
			// Enables the slot's collider only while this NPC owns it. Every release path disables
			// it again.
			readingPoint.GetComponent<Collider>().enabled = true;
	
			// Set origin position of the npc when he stand on reading point
			originEuler = character.localEulerAngles.y;
	
			// Set Animation for read
			if(!book.active) {
				npcChar.PlayRead();
				StartCoroutine(ShowBook());
			}
			
			onShelf = true;
		} else {
			reFindShelf = true;
		}
	}
	
	/// <summary>
	/// Returns to the slot the NPC already holds without drawing a new one, then resumes reading if
	/// the book is not showing.
	/// </summary>
	public IEnumerator StayOnShelf () {
		// Stop Moving Before going to another point
		yield return StartCoroutine(characterMoving.StopCharacterMoveTo());
		yield return StartCoroutine(characterMoving.CharacterMoveTo(readingPoint, this.gameObject, Vector3.zero, true));
		
		originEuler = character.localEulerAngles.y;
		
		if(!book.active) {
			npcChar.PlayRead();
			StartCoroutine(ShowBook());
		}
	}
	
	// When npc wait : Customer will show the emotion and get angry, then leave the store
	public void IDontWannaBuyAnymore () {
		StartCoroutine(emo.ShowEmoticon("TooLongQueue"));
		npcState = StateBehaviour.WalkOut;
		characterMood = 0;
		
		gameManager.LeaveByBuying(this.gameObject);
		
		// SFX DontBuy
		SoundManager.PlaySound(source, dontBuySound, false);
		
		// Add Point
		AddPointAndMoney();
	}
	
	// When Someone leave the queue line --> it will be shift all of npc in the queue to move
	public IEnumerator CheckNextQueue (string state) {
		
		if(state == "Ask") {
			yield return StartCoroutine(characterMoving.StopCharacterMoveTo());
			
			int queueAskIndex = GetIndexInAskingQueue();

			npcChar.PlayWalk();

			if(queueAskIndex == 0) {
				// Move to next queue line
				yield return StartCoroutine(characterMoving.CharacterMoveTo(gameManager.infoStandPoint[0], this.gameObject, Vector3.zero, true));
				
				SoundManager.PlaySound(source, askInfoSound, false);
			} else if(queueAskIndex < 4) {
				// Move to other queue
				yield return StartCoroutine(characterMoving.CharacterMoveTo(gameManager.infoStandPoint[queueAskIndex], this.gameObject, Vector3.zero, true));
			} else {
				// go to book shelf
				npcState = StateBehaviour.BookShelf;
				gameManager.LeaveByAsking(this.gameObject);
			}

			npcChar.PlayWait();
		
			clearable = true;
		} else if(state == "Buy") {
			yield return StartCoroutine(characterMoving.StopCharacterMoveTo());
			
			int queueBuyIndex = GetIndexInBuyingQueue();

			npcChar.PlayWalk();
			
			if(queueBuyIndex == 0) {
				// Move to next queue line
				yield return StartCoroutine(characterMoving.CharacterMoveTo(gameManager.counterStandPoint[0], this.gameObject, Vector3.zero, true));
				
				SoundManager.PlaySound(source, buyBookSound, false);
			} else if(queueBuyIndex < 4) {
				// Move to other queue
				yield return StartCoroutine(characterMoving.CharacterMoveTo(gameManager.counterStandPoint[queueBuyIndex], this.gameObject, Vector3.zero, true));
			} else {
				// leave the store
				IDontWannaBuyAnymore();
			}

			npcChar.PlayWait();
			
			clearable = true;
		}
	}
	
	public IEnumerator LeaveAskingQueue () {
		// The leaver's index is read before it is removed. Each remaining NPC that is not walking
		// out is then told to move, with 0.2 s between them.
		int index = GetIndexInAskingQueue();
		
		// Remove from queue
		gameManager.LeaveByAsking(this.gameObject);
		
		for(int i = 0; i < gameManager.queueAsking.Count; i++) {
			NPCControl npcQueue = gameManager.queueAsking[i].GetComponent<NPCControl>();
			
			if(npcQueue.npcState != StateBehaviour.WalkOut) {
				// move to next queue
				StartCoroutine(npcQueue.MoveToNextQueueAskInfo(index));
			}
			
			yield return new WaitForSeconds(0.2f);
		}
	}
	
	/// <summary>
	/// Returns 0 both for the front NPC and for an NPC that is not in the queue.
	/// </summary>
	public int GetIndexInAskingQueue () {
		int index = 0;
		
		for(int i = 0; i < gameManager.queueAsking.Count; i++) {
			if(gameManager.queueAsking[i] == this.gameObject) {
				index = i;
				break;
			}
		}
		
		return index;
	}
	
	public IEnumerator MoveToNextQueueAskInfo (int moveOutIndex) {
		// The index is read after the leaver's removal. With a leaver at 1, an NPC that was at 3
		// is now at 2, which is greater than 1, so it walks to point 2. Otherwise the NPC walks to
		// the front point.
		if(GetIndexInAskingQueue() > moveOutIndex) {
			yield return StartCoroutine(characterMoving.StopCharacterMoveTo());
			npcChar.PlayWalk();
			if(GetIndexInAskingQueue() < 5) {
				yield return StartCoroutine(characterMoving.CharacterMoveTo(gameManager.infoStandPoint[GetIndexInAskingQueue()], this.gameObject, Vector3.zero, true));
			} else {
				yield return StartCoroutine(characterMoving.CharacterMoveTo(gameManager.infoStandPoint[4], this.gameObject, Vector3.zero, true));
			}
			npcChar.PlayWait();
			StartCoroutine(CheckNextQueue("Ask"));
		} else {
			yield return StartCoroutine(characterMoving.StopCharacterMoveTo());
			npcChar.PlayWalk();
			yield return StartCoroutine(characterMoving.CharacterMoveTo(gameManager.infoStandPoint[0], this.gameObject, Vector3.zero, true));
			npcChar.PlayWait();
		}
	}
	
	public IEnumerator LeaveBuyingQueue () {
		int index = GetIndexInBuyingQueue();
		
		// Remove from queue
		gameManager.LeaveByBuying(this.gameObject);
		
		for(int i = 0; i < gameManager.queueBuying.Count; i++) {
			NPCControl npcQueue = gameManager.queueBuying[i].GetComponent<NPCControl>();
			
			if(npcQueue.npcState != StateBehaviour.WalkOut) {
				// move to next queue
				StartCoroutine(npcQueue.MoveToNextQueueBuyBook(index));
			}
			
			yield return new WaitForSeconds(0.2f);
		}
	}
	
	public int GetIndexInBuyingQueue () {
		int index = 0;
		
		for(int i = 0; i < gameManager.queueBuying.Count; i++) {
			if(gameManager.queueBuying[i] == this.gameObject) {
				index = i;
				break;
			}
		}
		
		return index;
	}
	
	public IEnumerator MoveToNextQueueBuyBook (int moveOutIndex) {
		// The index is read once, before the yields. At 5 or above the NPC does not walk, but it
		// still re-checks its place through CheckNextQueue.
		int index = GetIndexInBuyingQueue();
		
		if(index > moveOutIndex) {
			yield return StartCoroutine(characterMoving.StopCharacterMoveTo());
			npcChar.PlayWalk();
			if(index < 5) {
				yield return StartCoroutine(characterMoving.CharacterMoveTo(gameManager.counterStandPoint[index], this.gameObject, Vector3.zero, true));
			}
			npcChar.PlayWait();
			StartCoroutine(CheckNextQueue("Buy"));
		} else {
			yield return StartCoroutine(characterMoving.StopCharacterMoveTo());			
			npcChar.PlayWalk();
			yield return StartCoroutine(characterMoving.CharacterMoveTo(gameManager.counterStandPoint[0], this.gameObject, Vector3.zero, true));
			npcChar.PlayWait();
		}
	}
	
	/// <summary>
	/// Pays at most once. For mood above 0, it adds the happiness for the mood band (for example,
	/// mood 55 falls in the 40–60 band and gets point3) plus money. For mood at or below 0, it adds
	/// the point7 penalty and clears isPerfectly.
	/// </summary>
	public void AddPointAndMoney () {
		if(!haveAddedPoint) {
			haveAddedPoint = true;
			if(characterMood > 0) {
				
				// Happy
				if(characterMood >= 80) {
					// 5 point
					gameManager.totalHappy += clearHappyPoint1;
				} else if(characterMood < 80 && characterMood >= 60) {
					// 4 point
					gameManager.totalHappy += clearHappyPoint2;
				} else if(characterMood < 60 && characterMood >= 40) {
					// 3 point
					gameManager.totalHappy += clearHappyPoint3;
				} else if(characterMood < 40 && characterMood >= 20) {
					// 2 point
					gameManager.totalHappy += clearHappyPoint4;
				} else if(characterMood < 20 && characterMood >= 10) {
					// 1 point
					gameManager.totalHappy += clearHappyPoint5;
				} else if(characterMood < 10 && characterMood > 0) {
					// -1 point
					gameManager.totalHappy += clearHappyPoint6;
				}
				
				// Origin Money
				int getMoney = Random.Range(clearMinMoney, clearMaxMoney);
				
				// Bonus by event item
				int plusMoney = getMoney + (getMoney * gameManager.bonusMoneyEffect);

				GameObject moneyEf = (GameObject)Instantiate(moneyText );		
				moneyEf.GetComponent<TextMesh>().text = "+" + plusMoney;
				
				if(!gameManager.activeSkill[0] && !gameManager.xmasMoneyBonus) {
					gameManager.totalMoney += plusMoney;
				} else {
					gameManager.totalMoney += plusMoney * 4;
				}
				
			} else {
				// -5 point
				gameManager.totalHappy += clearHappyPoint7;
				gameManager.isPerfectly = false;
			}
		}
	}

	/// <summary>
	/// Runs one tick of a delivery NPC. WalkIn switches straight to Delivery. Delivery walks to
	/// DeliveryPoint and waits there. DeliveryWaiting handles the service, a timeout from low mood,
	/// and mood drain, in that order of priority.
	/// </summary>
	public IEnumerator NpcDeliveryMove() {
		switch (this.npcState) {
			// Behaviour 01 : Walk-In, start delivering
			case StateBehaviour.WalkIn:
				npcState = StateBehaviour.Delivery;
				break;
				
			// Behaviour : Walk Out of shop
			case StateBehaviour.WalkOut:
				if(behaviour != "WalkOut") {
					emo.HideDisturbEmotion();
					behaviour = "WalkOut";

					npcChar.PlayWalk();
			
					HideHeart();
			
					// The delivery point's collider is disabled while the NPC leaves. Destroy
					// takes effect at the end of the frame, so the count decrement after it still
					// runs.
					GameObject d_point = GameObject.Find("DeliveryPoint");
					d_point.GetComponent<Collider>().enabled = false;
					yield return StartCoroutine(characterMoving.StopCharacterMoveTo());
			
					// Move to leave point
					yield return StartCoroutine(characterMoving.CharacterMoveTo(GameObject.Find("LeaveDeliveryPoint"), this.gameObject, Vector3.zero, true));

					emo.DisableEmotion();
			
					Destroy(this.gameObject);
					gameManager.countNPCInScene -= 1;
				}
				break;
				
			// Behaviour : Deliver Box
			case StateBehaviour.Delivery:
				if(behaviour != "Delivery") {
					behaviour = "Delivery";
					
					// The point's collider stays off during the walk and is enabled only once the
					// NPC stands on it.
					GameObject d_point = GameObject.Find("DeliveryPoint");
					d_point.GetComponent<Collider>().enabled = false;
					
					npcChar.PlayWalk();
					
					yield return StartCoroutine(characterMoving.CharacterMoveTo(d_point, this.gameObject, Vector3.zero, true));
					
					d_point.GetComponent<Collider>().enabled = true;
					
					ShowHeart();

					npcState = StateBehaviour.DeliveryWaiting;
					gameManager.queueDeliver.Add(this.gameObject);

					SoundManager.PlaySound(source, disturbSound, false);
				}
				break;

			// Behaviour : Wait for player
			case StateBehaviour.DeliveryWaiting:
				if(behaviour != "DeliveryWaiting") {
					behaviour = "DeliveryWaiting";

					npcChar.PlayWait();
			
					emo.ShowDisturbEmotion();
			
					if(npcName == "delivery_tutorial" && guiGameControl.dialogID != "DeliveryTutorial" && !guiGameControl.dialogPanel.active) {
						guiGameControl.dialogID = "DeliveryTutorial";
						guiGameControl.countingDialog = 0;
						
						guiGameControl.SetCharacterPicture(guiGameControl.dialogID + string.Empty + (guiGameControl.countingDialog + 1));
						guiGameControl.dialogLabel.text = TextManager.GetText(guiGameControl.dialogID + string.Empty + (guiGameControl.countingDialog + 1));
	  					guiGameControl.dialogPanel.SetActiveRecursively(true);
					}
					
					SetPointer("delivery_tutorial", true);
				} else if(clearDelivery) {
					clearDelivery = false;
		
					GameObject d_point = GameObject.Find("DeliveryPoint");
					d_point.GetComponent<Collider>().enabled = false;
		
					gameManager.totalHappy += clearDeliveryPoint;
			
					yield return StartCoroutine(npcChar.PlayCloseBox());
			
					npcState = StateBehaviour.WalkOut;
			
					gameManager.LeaveByDelivery(this.gameObject);
			
					SetPointer("delivery_tutorial", false);
					
					AddScoreDisturbing();
				} else if(isClearing && clearingText != "delivery") {
					clearingText = "delivery";
			
					StartCoroutine(npcChar.PlayOpenBox());

					SoundManager.PlaySound(source, clearingSound, false);
				} else if(characterMood <= 0) {
					GameObject d_point = GameObject.Find("DeliveryPoint");
					d_point.GetComponent<Collider>().enabled = false;
			
					npcState = StateBehaviour.WalkOut;
			
					gameManager.LeaveByDelivery(this.gameObject);

					// SFX DontBuy
					SoundManager.PlaySound(source, dontBuySound, false);
					
					// Add Point
					AddPointAndMoney();
				} else if(decreaseMoodTime > (dampingDecreaseMood + (gameManager.countItemHappy * 0.25f)) && !isClearing) {
					decreaseMoodTime = 0;
					characterMood -= moodRate;
				} else if(!gameManager.activeSkill[1]) {
					decreaseMoodTime += Time.deltaTime;
				}
				break;				
		}
		
		ChangeHeart();
	}

	/// <summary>
	/// Runs one tick of a disturbing NPC. Kids walk between playing points. Crying, talking and
	/// sitting NPCs read first and then disturb. Santa NPCs wander between seasonal points. While
	/// disturbing, every NPC except Santa lowers the mood of normal customers in periodic pulses.
	/// </summary>
	public IEnumerator NpcDisturbMove () {
		
		// Behaviour Disturbing Time ++
		if (npcName.IndexOf("Santa") == -1 && isStartDisturbing) {
			// The pulse period is disturbTimeRate plus 0.25 s per countItemHappy. For example, a
			// rate of 1 with two happy items gives a pulse every 1.5 s.
			if(startDisturbTime >= (disturbTimeRate + (gameManager.countItemHappy * 0.25f))) {
				startDisturbTime = 0.0f;
				StartDisturbing();
			} else {
				startDisturbTime += Time.deltaTime;
			}
		}
		
		// Behaviour 01 : Walk-In to store and Look for Book shelf
		if(this.npcState == StateBehaviour.WalkIn) {
			if(behaviour != "WalkIn") {
				behaviour = "WalkIn";

				// Play Animation of Walking
				npcChar.PlayWalk();
				
				// Move npc to shop
				yield return StartCoroutine(characterMoving.CharacterMoveTo(GameObject.FindWithTag("ShopDoor"), this.gameObject, Vector3.zero, true));
				OpenTheDoor();
				
				// Santa names get no heart display.
				if(npcName.ToLower().IndexOf("santa") == -1) {
					ShowHeart();
				}
				
				SoundManager.PlaySound(source, getInShopSound, false);
			} else if(!characterMoving.charStatus.nowWalk) {
				
				// Kids draw a playing point and count as disturbing right away. Santa names draw a
				// seasonal point and walk to it. All other names go to the shelf first.
				if(npcName == "Kid" || npcName == "kid_tutorial") {
					RandomPlayingPoint ();
					
					npcState = StateBehaviour.Walking;
					
					gameManager.disturbNPCInScene ++;
					
					startDisturbingTime = 0.0f;
				} else if(npcName.ToLower().IndexOf("santa") != -1) {
					if(!isWalking) {
						isWalking = true;
						RandomXmasPoint();
						npcChar.PlayWalk();
						
						if(npcName.ToLower().IndexOf("tutorial") != -1 && guiGameControl.dialogID != "SantaTutorial" && !guiGameControl.dialogPanel.active) {
							guiGameControl.dialogID = "SantaTutorial";
							guiGameControl.countingDialog = 0;
							
							guiGameControl.SetCharacterPicture(guiGameControl.dialogID + string.Empty + (guiGameControl.countingDialog + 1));
							guiGameControl.dialogLabel.text = TextManager.GetText(guiGameControl.dialogID + string.Empty + (guiGameControl.countingDialog + 1));
	  						guiGameControl.dialogPanel.SetActiveRecursively(true);
						}
						
						yield return StartCoroutine(characterMoving.StopCharacterMoveTo());
						yield return StartCoroutine(characterMoving.CharacterMoveTo(xmasPoint, this.gameObject, Vector3.zero, true));
						SetPointer("santa_tutorial", true);
						npcState = StateBehaviour.XmasTime;
					}
				} else {
					npcState = StateBehaviour.BookShelf;	
				}
			}
		}
		// Behaviour 03 : Go to book shelf
		else if(npcState == StateBehaviour.BookShelf) {
			if(behaviour != "BookShelf") {
				behaviour = "BookShelf";

				StartCoroutine(MoveToShelf());
				startReadingTime = 0.0f;
			} 
			else if(!characterMoving.charStatus.nowWalk && onShelf) 
			{
				// After reading for readingTime, the NPC starts its disturbing animation by name,
				// waits 0.5 s, enters the disturbing state and raises the disturbing count.
				if(startReadingTime >= readingTime) {
					startReadingTime = 0.0f;
					
					if(npcName == "Crying" || npcName == "crying_tutorial") {
						StartCoroutine(npcChar.PlaySpoil());
						
						yield return new WaitForSeconds(0.5f);
						
						npcState = StateBehaviour.Crying;
						
						gameManager.disturbNPCInScene += 1;
					} else if(npcName == "Talking" || npcName == "talking_tutorial") {
						StartCoroutine(npcChar.PlayTalkPhone());
						
						yield return new WaitForSeconds(0.5f);
						
						npcState = StateBehaviour.Talking;
						
						gameManager.disturbNPCInScene += 1;
					} else if(npcName == "Sitting" || npcName == "sitting_tutorial") {
						StartCoroutine(npcChar.PlaySitDown());
						
						yield return new WaitForSeconds(0.5f);
						
						npcState = StateBehaviour.Sitting;
						
						gameManager.disturbNPCInScene += 1;
					}
				} 
				else 
				{
					startReadingTime += Time.deltaTime;
				}
			}
		} 
		else if(npcState == StateBehaviour.WalkOut) {
			if(behaviour != "WalkOut") {
				behaviour = "WalkOut";
				
				// Play Animation
				npcChar.PlayWalk();
				yield return StartCoroutine(characterMoving.StopCharacterMoveTo());
				yield return StartCoroutine(characterMoving.CharacterMoveTo(GameObject.FindWithTag("ShopDoorOut"), this.gameObject, Vector3.zero, true));
				gameManager.countNPCInScene -= 1;

				OpenTheDoor();
				HideHeart();

				npcState = StateBehaviour.QuitShop;
			}
		}
		// Kid Behaviour
		else if(npcState == StateBehaviour.Playing) {
			if(behaviour != "Playing") {
				if(!isStartDisturbing) {
					isStartDisturbing = true;
				}
				
				startPlayingTime = 0.0f;
				behaviour = "Playing";

				npcChar.PlayNaugthy();
				emo.ShowDisturbEmotion();
			} else {
				if(!isClearing) {
					
					// Set Direction
					if(!stopPlaying) {
						Transform lookTarget = GameObject.Find("Main Camera").transform;
						Vector3 relative = (lookTarget.position - transform.position);
						Quaternion rotation = Quaternion.LookRotation(relative);
						transform.eulerAngles = new Vector3(transform.eulerAngles.x, rotation.eulerAngles.y, transform.eulerAngles.z);
						
						if(startPlayingTime >= playingTime) {
							if(!clearKidPlaying) {
								startPlayingTime = 0.0f;
								
								// Adjust neck position for normal
								neck.localEulerAngles = new Vector3(0.0f, neck.localEulerAngles.y, neck.localEulerAngles.z);
				
								RandomPlayingPoint();
								
								npcState = StateBehaviour.Walking;
								isPlaying = false;
							}
						} else {
							// Adjust neck position for look up player
							neck.localEulerAngles = new Vector3(-40.0f, neck.localEulerAngles.y, neck.localEulerAngles.z);
							startPlayingTime += Time.deltaTime;
						}
						
						// This episode timer is reset only when the kid first starts walking, so
						// it accumulates across every play stop.
						if(startDisturbingTime > disturbingTime) {
							startDisturbingTime = 0.0f;
							
							npcState = StateBehaviour.WalkOut;
							
							// Adjust neck position for normal
							neck.localEulerAngles = new Vector3(0.0f, neck.localEulerAngles.y, neck.localEulerAngles.z);
						
							// Remove
							gameManager.disturbNPCInScene -= 1;
							isStartDisturbing = false;
							playingPoint.GetComponent<Collider>().enabled = false;
							playingPoint.GetComponent<NpcStandPoint>().RemoveNPC();
							gameManager.runPlayingPoint.Add(playingPoint);
							
							emo.HideDisturbEmotion();
						} else {
							startDisturbingTime += Time.deltaTime;
						}
					}
				} else {
					// While being served, the kid turns toward the object named Tida and plays the
					// sorry animation once.
					stopPlaying = true;
					
					// Adjust neck position for normal
					neck.localEulerAngles = new Vector3(0.0f, neck.localEulerAngles.y, neck.localEulerAngles.z);
					
					if(clearingText != "clearPlaying") {
						Transform lookTarget = GameObject.Find("Tida").transform;
						Vector3 relative = (lookTarget.position - transform.position);
						Quaternion rotation = Quaternion.LookRotation(relative);
						transform.eulerAngles = new Vector3(transform.eulerAngles.x, rotation.eulerAngles.y, transform.eulerAngles.z);
						
						clearingText = "clearPlaying";
						npcChar.PlaySorry();
					}
					
					startPlayingTime = 0.0f;
				}
				
				// When a served kid is cleared, it releases its playing point, leaves, earns the
				// disturb award and drops out of the disturbing count.
				if(isPlaying && clearKidPlaying) {
					clearKidPlaying = false;

					isPlaying = false;
					isStartDisturbing = false;

					playingPoint.GetComponent<Collider>().enabled = false;
					playingPoint.GetComponent<NpcStandPoint>().RemoveNPC();
					gameManager.runPlayingPoint.Add(playingPoint);
					
					npcState = StateBehaviour.WalkOut;

					AddScoreDisturbing();
					
					StartCoroutine(emo.ShowEmoticon("SoSorry"));
					
					// Remove
					gameManager.disturbNPCInScene -= 1;
					
					// Adjust neck position for normal
					neck.localEulerAngles = new Vector3(0.0f, neck.localEulerAngles.y, neck.localEulerAngles.z);
				}
			}
		}
		// Kid Walking Behaviour
		else if(npcState == StateBehaviour.Walking) {
			if(behaviour != "Walking") {
				behaviour = "Walking";
				
				npcChar.PlayWalk();
				
				SetPointer("kid_tutorial", false);
				emo.HideDisturbEmotion();
				yield return StartCoroutine(characterMoving.StopCharacterMoveTo());
				yield return StartCoroutine(characterMoving.CharacterMoveTo(playingPoint, this.gameObject, Vector3.zero, true));
				
				ActivePlayPointCollider();
				
				npcState = StateBehaviour.Playing;
				isPlaying = true;
				
				if(npcName == "kid_tutorial" && guiGameControl.dialogID != "KidTutorial" && !guiGameControl.dialogPanel.active) {
					guiGameControl.dialogID = "KidTutorial";
					guiGameControl.countingDialog = 0;
					
					guiGameControl.SetCharacterPicture(guiGameControl.dialogID + string.Empty + (guiGameControl.countingDialog + 1));
					guiGameControl.dialogLabel.text = TextManager.GetText(guiGameControl.dialogID + string.Empty + (guiGameControl.countingDialog + 1));
  					guiGameControl.dialogPanel.SetActiveRecursively(true);
				}
				
				SetPointer("kid_tutorial", true);
			}
			
			// If a service starts while the kid is walking, the walk stops and the kid turns to
			// Tida once.
			if(isClearing) {
				yield return StartCoroutine(characterMoving.StopCharacterMoveTo());
				
				if(clearingText != "clearPlaying") {
					Transform lookTarget = GameObject.Find("Tida").transform;
					Vector3 relative = (lookTarget.position - transform.position);
					Quaternion rotation = Quaternion.LookRotation(relative);
					transform.eulerAngles = new Vector3(transform.eulerAngles.x, rotation.eulerAngles.y, transform.eulerAngles.z);
					
					clearingText = "clearPlaying";
					npcChar.PlaySorry();
				}
			}
		}
		else if(npcState == StateBehaviour.Crying) {
			if(behaviour != "Crying") {
				behaviour = "Crying";
				if(!isStartDisturbing) {
					isStartDisturbing = true;
					
					startDisturbingTime = 0.0f;
					
					emo.ShowDisturbEmotion();
					
					SoundManager.PlaySound(source, disturbSound, true);
				}
			} else {
				if(npcName == "crying_tutorial" && !guiGameControl.dialogPanel.active && guiGameControl.dialogID != "CryingTutorial") {
					Debug.Log("ShowDialog : crying_tutorial");
					
					guiGameControl.dialogID = "CryingTutorial";
					guiGameControl.countingDialog = 0;
					
					guiGameControl.SetCharacterPicture(guiGameControl.dialogID + string.Empty + (guiGameControl.countingDialog + 1));
					guiGameControl.dialogLabel.text = TextManager.GetText(guiGameControl.dialogID + string.Empty + (guiGameControl.countingDialog + 1));
  					guiGameControl.dialogPanel.SetActiveRecursively(true);
				}
				
				SetPointer("crying_tutorial", true);
				
				// During a service the cry sound stops. If gameManager.haveToy is set, the get-toy
				// animation plays once. Restarting the timer keeps the episode from timing out
				// mid-service.
				if(isClearing) {
					SoundManager.StopSound(source);

					if(gameManager.haveToy && clearingText != "clearCrying") {
						npcChar.PlayGetToy();
						clearingText = "clearCrying";
					}
					
					startDisturbingTime = 0.0f;
				} else if(clearCrying) {
					clearCrying = false;
					isStartDisturbing = false;
					
					AddScoreDisturbing();
					BackToNormalNPC();
					
					SetPointer("crying_tutorial", false);
					
					StartCoroutine(emo.ShowEmoticon("SoSorry"));
					SoundManager.PlaySound(source, clearSound, false);
				} else if(startDisturbingTime > disturbingTime) {
					emo.HideDisturbEmotion();
					npcChar.StopCry();
					
					yield return new WaitForSeconds(0.4f);
					
					BackToNormalNPC();
					
					SoundManager.StopSound(source);
				} else {
					startDisturbingTime += Time.deltaTime;
				}
			}
		}
		else if(npcState == StateBehaviour.Sitting) {
			if(behaviour != "Sitting") {
				behaviour = "Sitting";
				if(!isStartDisturbing) {
					isStartDisturbing = true;
					
					startDisturbingTime = 0.0f;
					
					emo.ShowDisturbEmotion();
				}
			} else if(isClearing) {
				if(clearingText != "clearSitting" ) {
					clearingText = "clearSitting";
					npcChar.PlayStandUp();
				}
				
				startDisturbingTime = 0.0f;
			} else {
				if(npcName == "sitting_tutorial" && guiGameControl.dialogID != "SittingTutorial" && !guiGameControl.dialogPanel.active) {
					guiGameControl.dialogID = "SittingTutorial";
					guiGameControl.countingDialog = 0;
					
					guiGameControl.SetCharacterPicture(guiGameControl.dialogID + string.Empty + (guiGameControl.countingDialog + 1));
					guiGameControl.dialogLabel.text = TextManager.GetText(guiGameControl.dialogID + string.Empty + (guiGameControl.countingDialog + 1));
  					guiGameControl.dialogPanel.SetActiveRecursively(true);
				}
				
				SetPointer("sitting_tutorial", true);
				
				if(clearSitting) {
					clearSitting = false;
					isStartDisturbing = false;
					
					AddScoreDisturbing();
					BackToNormalNPC();
					
					SetPointer("sitting_tutorial", false);
					
					StartCoroutine(emo.ShowEmoticon("SoSorry"));
					
				} else if(startDisturbingTime > disturbingTime) {
					emo.HideDisturbEmotion();
					npcChar.PlayStandUp();
					
					yield return new WaitForSeconds(0.4f);

					BackToNormalNPC();
				} else {
					startDisturbingTime += Time.deltaTime;
				}
			}
		}
		else if(npcState == StateBehaviour.Talking) {
			if(behaviour != "Talking") {
				behaviour = "Talking";
				if(!isStartDisturbing) {
					isStartDisturbing = true;
					
					startDisturbingTime = 0.0f;
					
					emo.ShowDisturbEmotion();
					
					SoundManager.PlaySound(source, disturbSound, false);
				}
			} else {
				
				if(npcName == "talking_tutorial" && guiGameControl.dialogID != "TalkingTutorial" && !guiGameControl.dialogPanel.active) {
					guiGameControl.dialogID = "TalkingTutorial";
					guiGameControl.countingDialog = 0;
					
					guiGameControl.SetCharacterPicture(guiGameControl.dialogID + string.Empty + (guiGameControl.countingDialog + 1));
					guiGameControl.dialogLabel.text = TextManager.GetText(guiGameControl.dialogID + string.Empty + (guiGameControl.countingDialog + 1));
  					guiGameControl.dialogPanel.SetActiveRecursively(true);
				}
				
				SetPointer("talking_tutorial", true);
				
				// The talker plays the sorry animation, waits 0.3 s, then turns its yaw to the
				// opposite of the direction toward Tida. When cleared, it adds 180° back.
				if(isClearing) {
					if(clearingText != "clearTalking") {						
						StartCoroutine(npcChar.PlaySorryPhone());
						yield return new WaitForSeconds(0.3f);
						
						// Set Direction
						Transform lookTarget = GameObject.Find("Tida").transform;
						Vector3 relative = (lookTarget.position - transform.position);
						Quaternion rotation = Quaternion.LookRotation(relative);
						transform.eulerAngles = new Vector3(transform.eulerAngles.x, rotation.eulerAngles.y + 180, transform.eulerAngles.z);
						
						clearingText = "clearTalking";
					}
					
					startDisturbingTime = 0.0f;
				} else if(clearTalking) {
					clearTalking = false;
					isStartDisturbing = false;
					
					AddScoreDisturbing();
					
					this.transform.eulerAngles += new Vector3(0, 180.0f, 0);
					
					BackToNormalNPC();
					
					SetPointer("talking_tutorial", false);
					
					StartCoroutine(emo.ShowEmoticon("SoSorry"));
				} else if(startDisturbingTime > disturbingTime) {
					emo.HideDisturbEmotion();
					
					StartCoroutine(npcChar.PlayEndCall());
					yield return new WaitForSeconds(0.4f);
					
					BackToNormalNPC();
				} else {
					startDisturbingTime += Time.deltaTime;
				}
			}
		}
		else if(npcState == StateBehaviour.XmasTime) {
			if(behaviour != "XmasTime") {
				behaviour = "XmasTime";

				startDisturbingTime = 0.0f;
				startPlayingTime = 0.0f;
				isWalking = false;
				
				// Santa Bonus
				if(npcName.IndexOf("money") != -1) {
					gameManager.xmasMoneyBonus = true;
					guiGameControl.ShowCoinFX();
				}
				if(npcName.IndexOf("heart") != -1) {
					gameManager.xmasHappyBonus = true;
				}
				
				Debug.Log("disturbingTime : " + disturbingTime + " / playingTime : " + playingTime);
				
				emo.ShowDisturbEmotion();
			} else {
				if(startDisturbingTime < disturbingTime) {
					startDisturbingTime += Time.deltaTime;
					
					if(startPlayingTime < playingTime) {
						startPlayingTime += Time.deltaTime;
						
						if(!isHappy) {
							isHappy = true;
							isWalking = false;
							npcChar.PlayHappy();
							
							Transform lookTarget = GameObject.Find("Main Camera").transform;
							Vector3 relative = (lookTarget.position - transform.position);
							Quaternion rotation = Quaternion.LookRotation(relative);
							transform.eulerAngles = new Vector3(transform.eulerAngles.x, rotation.eulerAngles.y, transform.eulerAngles.z);
						}
					} else {
						if(!isWalking) {
							SetPointer("santa_tutorial", false);
							isWalking = true;
							isHappy = false;
							
							npcChar.PlayWalk();
							RandomXmasPoint();
							
							yield return StartCoroutine(characterMoving.StopCharacterMoveTo());
							yield return StartCoroutine(characterMoving.CharacterMoveTo(xmasPoint, this.gameObject, Vector3.zero, true));
						
							startPlayingTime = 0.0f;
						}
					}
				} else {
					npcState = StateBehaviour.WalkOut;
					gameManager.xmasPoints.Add(xmasPoint);
					
					if(npcName.IndexOf("money") != -1) {
						gameManager.xmasMoneyBonus = false;
					}
					if(npcName.IndexOf("heart") != -1) {
						gameManager.xmasHappyBonus = false;
					}
					
					emo.HideDisturbEmotion();
				}
			}
		}
		
		// This shares the exit walk with the other branches. The scene count was already lowered
		// at the door.
		if(npcState == StateBehaviour.QuitShop) {
			if(behaviour != "QuitShop") {
				behaviour = "QuitShop";
				
				yield return StartCoroutine(characterMoving.StopCharacterMoveTo());
				
				// Moving To Point
				yield return StartCoroutine(characterMoving.CharacterMoveTo(GameObject.Find("ShopEnd"), this.gameObject, Vector3.zero, true));
				
				emo.DisableEmotion();
				
				Destroy(this.gameObject);
			}
		}
		
	}
	
	/// <summary>
	/// Acts only while the NPC is not yet tagged "NPC", so a disturber converts once. It becomes a
	/// Normal customer in BookShelf, and on the next frame Update runs NpcNormalMove, which returns
	/// it to the shelf slot it already holds. From then on it also receives disturbance pulses.
	/// </summary>
	public void BackToNormalNPC () {
		if (this.gameObject.tag != "NPC") {
			isStartDisturbing = false;
			
			npcType = NPCType.Normal;
			this.gameObject.tag = "NPC";
			npcState = StateBehaviour.BookShelf;
			
			startReadingTime = 0.0f;
			
			// Count Disturbing NPC
			gameManager.disturbNPCInScene -= 1;
		}
	}
	
	public void RandomPlayingPoint () {
		// The index is drawn before the old point is appended at the end of the list, so the new
		// point is never the one just left. The pool must hold at least one point when the index
		// is drawn.
		int randomPlayingPoint = Random.Range(0, 100) % gameManager.runPlayingPoint.Count;
		
		if(playingPoint != null) {
			playingPoint.GetComponent<Collider>().enabled = false;
			gameManager.runPlayingPoint.Add(playingPoint);
			playingPoint = null;
		}
		
		// Set Point and Remove from Stock
		playingPoint = gameManager.runPlayingPoint[randomPlayingPoint];		
		gameManager.runPlayingPoint.RemoveAt(randomPlayingPoint);
	}
	
	/// <summary>
	/// Like RandomPlayingPoint, this draws the index first, so the point just left cannot be drawn
	/// again.
	/// </summary>
	public void RandomXmasPoint () {
		int randomPoint = Random.Range(0, 100) % gameManager.xmasPoints.Count;
		
		if(xmasPoint != null) {
			gameManager.xmasPoints.Add(xmasPoint);
			xmasPoint = null;
		}
		
		// Set Point and Remove from Stock
		xmasPoint = gameManager.xmasPoints[randomPoint];		
		gameManager.xmasPoints.RemoveAt(randomPoint);
	}
	
	/// <summary>
	/// Claims the playing point by enabling its collider and recording this NPC as its occupant.
	/// RandomPlayingPoint and the release paths disable the collider again.
	/// </summary>
	public void ActivePlayPointCollider () {
		playingPoint.GetComponent<Collider>().enabled = true;
		NpcStandPoint ns = playingPoint.GetComponent<NpcStandPoint>();
		ns.AddNPC(this.gameObject);
		
		isPlaying = true;
	}
	
	public void AddScoreDisturbing () {
		if(!haveAddedScoreDisturb) {
			haveAddedScoreDisturb = true;
			gameManager.totalHappy += clearDistrurbPoint;			
		}
	}
	
	/// <summary>
	/// Maps tutorial names to their base config names, and any name containing "santa" in any case
	/// to Santa. The matching entry's values replace the defaults. The loop does not stop at the
	/// first match, so the last matching entry wins. With no match, the defaults stay.
	/// </summary>
	public void LoadNpcConfig () {
		string name = npcName;
		
		// Replace Name
		if(name == "tutorial1") name = "Boy";
		// Replace Name
		if(name == "delivery_tutorial") name = "DeliverMan";
		// Replace Name
		if(name == "crying_tutorial") name = "Crying";
		// Replace Name
		if(name == "talking_tutorial") name = "Talking";
		// Replace Name
		if(name == "sitting_tutorial") name = "Sitting";
		// Replace Name
		if(name == "kid_tutorial") name = "Kid";
		
		if(name.ToLower().IndexOf("santa") != -1) {
			name = "Santa";
		}
		
		// Get Npc Config
		for(int i = 0; i < DataManager.npcConfig.personConfigList.Count; i++) {
			NpcPerson np = DataManager.npcConfig.personConfigList[i];
				
			if(np.Name == name) {
				npcType = (NPCType)np.Type;
				askInfoPercentage = np.AskInfoPercentage;
				askBookPercentage = np.AskBookPercentage;
				leaveBookPercentage = np.LeaveStorePercentage;
				buyBookPercentage = np.BuyBookPercentage;
				
				characterMood = np.StartMood;
				
				moodRate = np.DecreaseMoodRate;
				
				dampingDecreaseMood = np.DecreaseMoodTime;
				
				readingTime = np.ReadingTime;
				
				playingTime = np.PlayingTime;
					
				clearHappyPoint1 = np.HappyBonusPoint1;
				clearHappyPoint2 = np.HappyBonusPoint2;
				clearHappyPoint3 = np.HappyBonusPoint3;
				clearHappyPoint4 = np.HappyBonusPoint4;
				clearHappyPoint5 = np.HappyBonusPoint5;
				clearHappyPoint6 = np.HappyBonusPoint6;
				clearHappyPoint7 = np.HappyBonusPoint7;
					
				clearDeliveryPoint = np.DeliveryBonusPoint;
				clearDistrurbPoint = np.DisturbBonusPoint;
				
				clearMinMoney = np.MinMoney;
				clearMaxMoney = np.MaxMoney;
				
				disturbingTime = np.DisturbingTime;
				disturbTimeRate = np.DisturbTimeRate;
				disturbingRate = np.DisturbingRate;
			}
		}
	}
	
	/// <summary>
	/// Takes disturbingRate mood from every NPC-tagged object whose type is Normal. DecreaseMood
	/// skips NPCs that are entering, leaving or being served.
	/// </summary>
	public void StartDisturbing () {
		GameObject[] npcs = GameObject.FindGameObjectsWithTag("NPC");
		
		for(int i = 0; i < npcs.Length; i++) {
			NPCControl npcDis = npcs[i].GetComponent<NPCControl>();
			if(npcDis.npcType == NPCType.Normal) {
				npcDis.DecreaseMood(disturbingRate);
			}
		}
	}
	
	public void DecreaseMood (int rate) {
		if(npcState != StateBehaviour.WalkOut && npcState != StateBehaviour.QuitShop && npcState != StateBehaviour.WalkIn && !isClearing) {
			characterMood -= rate;
		}
	}
	
	public float GetCharacterMood () {
		return this.characterMood;
	}
	
	/// <summary>
	/// Looks up the object named Sensor on every call and triggers its DoorSensor.
	/// </summary>
	public void OpenTheDoor () {
		GameObject s = GameObject.Find("Sensor");
		DoorSensor d = s.GetComponent<DoorSensor>();
		d.GetHit();
	}
	
	/// <summary>
	/// The inactive check happens before the 0.5 s delay, so the book is shown after the delay even
	/// if something hid it in the meantime.
	/// </summary>
	public IEnumerator ShowBook () {
		if(book != null && !book.active) {
			yield return new WaitForSeconds(0.5f);
			book.SetActiveRecursively(true);
		}
	}
	
	/// <summary>
	/// Hides the phone prop as well as the book, so one call clears both props.
	/// </summary>
	public void  HideBook () {
		if(book != null && book.active) {
			book.SetActiveRecursively(false);
		}

		if(npcChar.phone != null) {
			npcChar.phone.active = false;
		}
	}
	
	/// <summary>
	/// Returns the world yaw that points from this NPC toward the object named Main Camera.
	/// </summary>
	public float LookCamera () {
		// Look to Player
		camTrans = GameObject.Find("Main Camera").transform;
		Vector3 relative = (camTrans.position - this.transform.position);
		return Quaternion.LookRotation(relative).eulerAngles.y;
	}
	
	/// <summary>
	/// Inserts a new empty object as the neck's parent, placed at the old parent's origin, and
	/// repoints neck at it. Later angle writes therefore turn the empty and leave the bone's own
	/// animated rotation alone. Calling this twice would nest a second pivot.
	/// </summary>
	public void SetNeck () {
		GameObject g = new GameObject();
		Transform tranParent = neck.parent;
		g.transform.parent = tranParent;
		g.transform.localPosition = Vector3.zero;
		neck.parent = g.transform;
		neck = g.transform;
	}
	
	public void ChangeHeart () {
		
		// While the heart skill or xmasHappyBonus is on, and haveUseItemHeart is false, each
		// non-Santa NPC spawns the effect once and refills its mood to 100.
		if(npcName.ToLower().IndexOf("santa") == -1) {
			if(gameManager.activeSkill[1] ||  gameManager.xmasHappyBonus) {
				// Clear Effect
				if(!isShowEffect && !gameManager.haveUseItemHeart) {
					isShowEffect = true;
					GameObject e = (GameObject)Instantiate(heartEffect );
					e.transform.parent = this.transform;
					e.transform.localPosition = Vector3.zero;
					
					characterMood = 100.0f;
				}
			}
		}
		
		if(npcState == StateBehaviour.WalkOut || npcState == StateBehaviour.QuitShop) {
			heart.StopWarnHeart();
		} else if((characterMood <= 82 && characterMood > 80) 
				|| (characterMood <= 62 && characterMood > 60)
				|| (characterMood <= 42 && characterMood > 40)
				|| (characterMood <= 22 && characterMood > 20)
				|| (characterMood <= 2 && characterMood > 0)) {
			heart.WarnHeart();
		}
		
		// Each band switches the heart and emoticon only when its level is not already flagged.
		// The 100 cap applies only on the frame level 5 is newly shown.
		if(characterMood > 80 && !hideHeart[5]) {
			SetFlagHeart(5);
			heart.ChangeHeart(5);
			StartCoroutine(emo.ShowEmoticon(5));
			
			if(characterMood > 100.0f) {
				characterMood = 100.0f;
			}
		}

		if(characterMood > 60 && characterMood <= 80 && !hideHeart[4]) {
			SetFlagHeart(4);
			heart.ChangeHeart(4);
			StartCoroutine(emo.ShowEmoticon(4));
		}

		if(characterMood > 40 && characterMood <= 60 && !hideHeart[3]) {
			SetFlagHeart(3);
			heart.ChangeHeart(3);
			StartCoroutine(emo.ShowEmoticon(3));
		}

		if(characterMood > 20 && characterMood <= 40 && !hideHeart[2]) {
			SetFlagHeart(2);
			heart.ChangeHeart(2);
			StartCoroutine(emo.ShowEmoticon(2));
		}

		if(characterMood > 0 && characterMood <= 20 && !hideHeart[1]) {
			SetFlagHeart(1);
			heart.ChangeHeart(1);
			StartCoroutine(emo.ShowEmoticon(1));
		}

		if(characterMood <= 0 && !hideHeart[0]) {
			SetFlagHeart(0);
			heart.ChangeHeart(0);
			StartCoroutine(emo.ShowEmoticon(0));
		}
	}
	
	/// <summary>
	/// Sets the flag for the given level to true and clears the other five.
	/// </summary>
	public void SetFlagHeart (int index) {
		for (int i = 0; i < 6; i++) {
			if(i == index) {
				hideHeart[i] = true;
			} else {
				hideHeart[i] = false;
			}
		}
	}
	
	/// <summary>
	/// Acts only when npcName matches the given name, so a tutorial pointer changes only for that
	/// tutorial NPC.
	/// </summary>
	public void SetPointer (string _name, bool flag) {
		if(npcName == _name) {
			if(pointer != null) {
				pointer.active = flag;
			}
		}
	}
	
	/// <summary>
	/// Toggles the shared GameManager marker for "Buy" or "Ask". Any other target does nothing.
	/// </summary>
	public void SetPointer (string _name, string target, bool flag) {
		if(npcName == _name) {
			switch(target) {
				case "Buy":
					gameManager.buyPoint.active = flag;
				break;
				
				case "Ask":
					gameManager.askPoint.active = flag;
				break;
			}
		}
	}
	
	public void HideHeart () {
		if(heart != null) {
			heart.HideHeart();			
		}
	}
	
	public void ShowHeart () {
		if(heart != null) {
			heart.ShowHeart();				
		}
	}
}
