/*
 * Runs the shop scene. Start pulls the shop, item and player data from DataManager, and Update
 * redraws the currency, stat and tab labels every frame from that shared state. Every UI press
 * goes through ClickButton. Selecting an item runs SetSelectItem, then SetPrice, then
 * CheckHaveItem, which fill the price labels and choose whether the buy, confirm or equip panel is
 * shown; panels are shown and hidden by moving them to local y 0 or 10000. Clothing is previewed
 * by instantiating prefabs into the four-slot _equip array, and SetEquipStat and SetPlayerStat
 * build stat strings for Update to show. In-app purchases go through IAP, whose callbacks raise a
 * flag that Update turns into a dialog, and scene entry and exit wait on the MoveCurtain
 * coroutine.
 */
using UnityEngine;
using System.Collections;
using System.Xml.Serialization;
using NorriLix;

/// <summary>
/// One component drives the whole shop scene. Its public fields are never assigned in this class,
/// so they must be wired up in the Unity Inspector.
/// </summary>
public class ShopManager : MonoBehaviour {

	public UILabel moneyLabel;
	public UILabel heartLabel;
	public UILabel jewelLabel;
	public GameObject buttonBack;
	
	public UISprite tabCloth;
	public UISprite tabInStore;
	public UISprite tabSpecial;
	
	public Collider sweepArea;
	public GameObject buttonRotateLeft;
	public GameObject buttonRotateRight;
	public GameObject buttonItemLeft;
	public GameObject buttonItemRight;
	public UILabel itemTitle;
	
	/// <summary>
	/// Indexed by shopPage: 0 head, 1 body, 2 shoes, 3 accessories. SetItemPanel reads exactly four
	/// entries, so this array needs at least four.
	/// </summary>
	public GameObject[] panelItem;
	public UIDraggablePanel itemPanelDraggable;
	/// <summary>
	/// Element i matches the item id with suffix i + 1, so itemHead[0] is the button for "Hat1".
	/// The same rule holds for the body, shoes and accessory arrays.
	/// </summary>
	public GameObject[] itemHead;
	public GameObject[] itemBody;
	public GameObject[] itemShoes;
	public GameObject[] itemAcc;
	/// <summary>
	/// Kept parallel by index with shopProfile.storeAccessories, shopConfig.shopAccessories and
	/// instoreImage.
	/// </summary>
	public GameObject[] itemInStore;
	/// <summary>
	/// Kept parallel by index with shopProfile.specialItem, shopConfig.specialItems and
	/// specialImage.
	/// </summary>
	public GameObject[] itemSpecial;
	
	public UILabel itemDetail;
	public GameObject buttonBuybyMoney;
	public GameObject buttonBuybyJewel;
	public UILabel selectMoney;
	public UILabel selectJewel;
	
	/// <summary>
	/// None of these panels is ever deactivated. Local y 0 shows a panel and local y 10000 moves it
	/// out of view.
	/// </summary>
	public Transform panelSelectedBuy;
	public Transform panelConfirmBuy;
	public Transform panelEquipItem;
	public Transform panelEquipmentShop;
	public Transform panelInStoreShop;
	public Transform panelSpecialItem;
	public Transform panelInAppPurchase;
	public Transform panelLevel;
	
	public GameObject leftCurtain;
	public GameObject rightCurtain;
	public GameObject loadingImg;
	public GameObject screenFilter;
	public GameObject blackscreen;
	
	/// <summary>
	/// Only entry 2 is used in this class. While it is active, the Escape key does not leave the
	/// scene.
	/// </summary>
	public GameObject[] cheerPopUpMenu;
	
	public UILabel creditText;
	
	public GameObject productAndroid;
	public GameObject productIphone;
	
	public GameObject dialogPanel;
	public UILabel dialogText;
	public GameObject dialogButton;
	public UILabel labelSpeed;
	public UILabel labelSolve;
	public UILabel labelServe;
	public UILabel labelMoney;
	public UILabel askLabel;
	public UILabel tidaLevel;
	public UILabel levelLabel;
	public GameObject levelMaxLabel;
	public GameObject nextLevel;
	public GameObject expPanel;
	public GameObject[] expUI;
	public UILabel expLabel;
	public GameObject abilitySprite;
	public GameObject additionLabel;

	/// <summary>
	/// Text key that Update looks up once isShowDialog is set.
	/// </summary>
	private string dialogID = "";

	/// <summary>
	/// Current clothing page, 0 to 3. Only the left and right buttons change it, and Update hides
	/// the left button on page 0 and the right button on page 3, which keeps it inside that range
	/// through the UI.
	/// </summary>
	private int shopPage;
	/// <summary>
	/// Zero-based index into the list on screen; -1 means nothing is selected. With -1, SetPrice
	/// zeroes both prices and CheckHaveItem hides all three purchase panels.
	/// </summary>
	private int itemIndex = -1;
	private int selectedPriceMoney;
	private int selectedPriceJewel;
	/// <summary>
	/// Set to "money" or "jewel" once a buy button passes its balance check. SetBuyItem deducts
	/// from the matching balance, and any other value deducts nothing.
	/// </summary>
	private string selectedCurrency = "";
	/// <summary>
	/// Holds "cloth", "instore" or "special". It picks the tab sprites and the branch taken in
	/// SetPrice, SetBuyItem and CheckHaveItem.
	/// </summary>
	private string shopSelected = "cloth";

	private ShopConfig shopConfig;
	private ShopProfile shopProfile;
	private ItemConfig itemConfig;
	private PlayerProfile playerProfile;
	
	private AchievementManager acheivement;
	
	private int creditPoint = 0;
	
	/// <summary>
	/// SetItemPanel resets this material to tidaTex[1]; wearing or previewing a body item switches
	/// it to tidaTex[0].
	/// </summary>
	public Material tidaMat;
	public Texture[] tidaTex;

	public GameObject tida;
	/// <summary>
	/// X position of the visible item panel. The other pages sit at originPosX + 1260, which is
	/// 1000.
	/// </summary>
	private float originPosX = -260;

	/// <summary>
	/// Prefab arrays are indexed by the id number minus one when built from saved ids, and directly
	/// by the zero-based button index in TryEquipment.
	/// </summary>
	public GameObject[] heads;
	public GameObject[] bodies;
	public GameObject[] shoes;
	public GameObject[] accs;
	/// <summary>
	/// Slot 0 head, 1 body, 2 shoes, 3 accessory. Each slot holds at most one preview instance, and
	/// the old one is destroyed before it is replaced.
	/// </summary>
	private GameObject[] _equip = new GameObject[4];
	
	public UITexture instoreDetailImage;
	public Texture[] instoreImage;
	
	public UITexture specialDetailImage;
	public Texture[] specialImage;
	/// <summary>
	/// Set by the IAP callbacks and cleared by Update once the dialog is shown. While it is set,
	/// further callbacks leave dialogID alone.
	/// </summary>
	private bool isShowDialog;
	
	/// <summary>
	/// Uses the same strings as Equipment.Type. SetPlayerStat leaves out worn items of this type
	/// when it builds the preview total.
	/// </summary>
	private string equipPart = "head";
	
	/// <summary>
	/// Preformatted stat strings that Update copies to the four labels each frame.
	/// </summary>
	private string statSpeed;
	private string statSolve;
	private string statServe;
	private string statMoney;
	
	/// <summary>
	/// Stats of the item being previewed. When all four are zero, SetPlayerStat shows plain totals
	/// with no difference.
	/// </summary>
	private int inSpeed;
	private int inSolve;
	private int inServe;
	private int inMoney;
	
	public AudioListener listener;
	public AudioSource sfx;
	public AudioClip loadingSound;
	public AudioClip getJewelSound;
	
	/// <summary>
	/// Escape returns to the menu only while this is true. It is false during curtain moves and
	/// while overlay panels cover the character.
	/// </summary>
	private bool canBack = true;
	
	/// <summary>
	/// Screen position where a press began on sweepArea. On release it is compared with the pointer
	/// to tell a tap from a drag.
	/// </summary>
	private Vector3 firstPos;
	private Vector3 fingerRelative;
	
	/// <summary>
	/// How long the mouse button has been held. A release counts as a tap only under 0.2 seconds.
	/// </summary>
	private float clickTime = 0;

	/// <summary>
	/// The data references must be set before CheckHaveItem, SetItemPanel and SetInStoreShop run,
	/// because all three read shopProfile. StartCoroutine returns at the coroutine's first yield,
	/// so the curtain opening runs alongside the rest of Start.
	/// </summary>
	void Start () {
		// Get achievement
		acheivement = GameObject.Find("AchievementListener").GetComponent<AchievementManager>();
		
		productAndroid.SetActiveRecursively(false);
		productIphone.SetActiveRecursively(true);
		
		IAP.QueryInventory();
		
		// Get Player Proflie
		shopConfig = DataManager.shopConfig;
		shopProfile = DataManager.shopProfile;
		itemConfig = DataManager.itemConfig;
		playerProfile = DataManager.player;
		
		CheckHaveItem();
		SetItemPanel();
		SetInStoreShop();

		StartCoroutine(StartScene());
	
		SetHaveSpecial();

		// The global listener volume follows the sound setting for the whole scene.
		if(SoundManager.soundOn == true)
		{
			AudioListener.volume = 1.0f;
		}
		else
		{
			AudioListener.volume  = 0.0f;
		}
		
		askLabel.text = TextManager.GetText("ExitTutorial");
		
		SetLevelPanel();
	}
	
	/// <summary>
	/// Waits for the curtains to finish opening before setting the tutorial mode and starting the
	/// looping idle animation.
	/// </summary>
	public IEnumerator StartScene()
	{
		yield return StartCoroutine(MoveCurtain(1));
		//Show Tutorial Popup
		
		TutorialManager.mode = TutorialManager.TutorialMode.Shop;

		tida.GetComponent<Animation>()["stand2"].wrapMode = WrapMode.Loop;
		tida.GetComponent<Animation>().Play("stand2");
		
		// When the shop tutorial flag is still 0, the player gets 3 jewels and a dialog is shown.
		if(DataManager.player.profile[0].TutorialShop == 0)
		{
			shopProfile.myJewel += 3;
			dialogText.text = TextManager.GetText("GetJewelFromTutorialShop");
			dialogPanel.SetActiveRecursively(true);
			SoundManager.PlaySound(sfx, getJewelSound, false);
		}
		
		// After the tutorial, a balance under 3 jewels shows the popup at cheerPopUpMenu[2], and
		// Escape is blocked while it stays up.
		if(shopProfile.myJewel < 3 && DataManager.player.profile[0].TutorialShop == 1)
		{
			cheerPopUpMenu[2].SetActiveRecursively(true);
		}
	}

	/// <summary>
	/// Labels are rebuilt every frame from the profile and the stat strings, so other methods only
	/// need to change the data.
	/// </summary>
	void Update () {
	
		moneyLabel.text = shopProfile.myMoney.ToString() ;
		heartLabel.text = shopProfile.myHappy.ToString();
		jewelLabel.text = shopProfile.myJewel.ToString();
		creditText.text = creditPoint.ToString();
		
		labelSpeed.text = statSpeed;
		labelSolve.text = statSolve;
		labelServe.text = statServe;
		labelMoney.text = statMoney;
		
		switch(shopSelected)
		{
			case "cloth":
				tabCloth.spriteName = "friend1";
				tabInStore.spriteName = "book2";
				tabSpecial.spriteName = "star2";
				break;
			case "instore":
				tabCloth.spriteName = "friend2";
				tabInStore.spriteName = "book1";
				tabSpecial.spriteName = "star2";
				break;
			case "special":
				tabCloth.spriteName = "friend2";
				tabInStore.spriteName = "book2";
				tabSpecial.spriteName = "star1";
				break;
		}
		
		// Rewrites equipPart from shopPage on every frame, so any value set elsewhere is replaced
		// with the current page's part by the next frame.
		switch(shopPage)
		{
			case 0:
				buttonItemLeft.SetActiveRecursively(false);
				buttonItemRight.SetActiveRecursively(true);
				itemTitle.text = "Head";
				equipPart = "Head";
				break;
			case 1:
				buttonItemLeft.SetActiveRecursively(true);
				buttonItemRight.SetActiveRecursively(true);
				itemTitle.text = "Body";
				equipPart = "Body";
				break;
			case 2:
				buttonItemLeft.SetActiveRecursively(true);
				buttonItemRight.SetActiveRecursively(true);
				itemTitle.text = "Shoes";
				equipPart = "Shoes";
				break;
			case 3:
				buttonItemLeft.SetActiveRecursively(true);
				buttonItemRight.SetActiveRecursively(false);
				itemTitle.text = "Accessories";
				equipPart = "Acc";
				break;
		}
		
		// Touch and mouse share one flow: holding rotates the character, pressing records the
		// start point, and a short release opens the level panel.
		if(Input.touchCount > 0)
		{
			// Operate With TouchScreen
			foreach (Touch touch in Input.touches)
			{
	            // Moved and stationary touches pass their horizontal delta to InteractiveInput to
	            // turn the character.
	            if (touch.phase == TouchPhase.Moved || touch.phase == TouchPhase.Stationary)
				{
					InteractiveInput(touch.position, touch.deltaPosition.x);
				}
	            
				if (touch.phase == TouchPhase.Began)
				{
					ClickButtonDown(touch.position);
				}
			
				// A release within 10 pixels of firstPos counts as a tap. For example, a press at
				// (400,300) and a release at (405,306) are about 7.8 pixels apart, so the level
				// panel opens.
				if(touch.phase == TouchPhase.Ended)
				{
					fingerRelative = Input.mousePosition - firstPos; 
					
					if(fingerRelative.magnitude < 10)
					{
						// Shows the level panel at y 0 and moves tida to y 10000 so it is out of
						// view.
						Vector3 localPos = panelLevel.localPosition;
						localPos.y = 0;
						panelLevel.localPosition = localPos;
						
						localPos = tida.transform.localPosition;
						localPos.y = 10000;
						tida.transform.localPosition = localPos;
					
						canBack = false;
					}
				}
			}
		}
		else
		{
			// Operate With Mouse Input
			if(Input.GetMouseButton(0))
			{
				// The "Mouse X" axis stands in for the touch delta while the button is held.
				InteractiveInput(Input.mousePosition, Input.GetAxis("Mouse X"));
				clickTime += Time.deltaTime;
			}
			
			if(Input.GetMouseButtonDown(0))
			{
				// clickTime is reset before the start point is recorded, so each press is timed
				// from zero.
				clickTime = 0.0f;
				ClickButtonDown(Input.mousePosition);
			}
			
			if(Input.GetMouseButtonUp(0))
			{
				fingerRelative = Input.mousePosition - firstPos; 
				
				// A mouse tap allows up to 20 pixels of movement and must last under 0.2 seconds.
				if(fingerRelative.magnitude < 20 && clickTime < 0.2)
				{
					Vector3 localPos = panelLevel.localPosition;
					localPos.y = 0;
					panelLevel.localPosition = localPos;
					
					localPos = tida.transform.localPosition;
					localPos.y = 10000;
					tida.transform.localPosition = localPos;
				
					canBack = false;
				}
			}
		}
		
		// The dialog is shown here, in the next Update after a callback sets the flag, not inside
		// the callback.
		if (isShowDialog)
		{
			isShowDialog = false;
			dialogText.text = TextManager.GetText(dialogID);
			dialogPanel.SetActiveRecursively(true);
		}
		
		// Escape goes back to the menu only when no overlay, tutorial or cheer popup is open.
		if(Input.GetKeyUp(KeyCode.Escape) && canBack && !TutorialManager.isShowTutorial && !cheerPopUpMenu[2].active){
			StartCoroutine(LoadScene("NewMenu"));
		}
	}

	/// <summary>
	/// Casts a ray up to 100 units from the object named "Camera". firstPos is recorded only when
	/// the press lands on sweepArea.
	/// </summary>
	public void ClickButtonDown(Vector2 fingerPos)
	{
		Camera cam = GameObject.Find ("Camera").GetComponent<Camera>();
		Ray ray = cam.ScreenPointToRay(fingerPos);
		RaycastHit hit;
		if (Physics.Raycast(ray, out hit, 100))
		{
			if (hit.collider == sweepArea)
				firstPos = fingerPos;
		}
	}
	
	/// <summary>
	/// Turns the character at 54 degrees per second while the rotate buttons are held. On sweepArea
	/// the turn is scaled by the negated drag delta: with a frame time of 0.02 and a delta of 5,
	/// the angle changes by 0.02 × 54 × -5 = -5.4 degrees. The wrap checks test the angle read
	/// before this frame's change.
	/// </summary>
	public void InteractiveInput(Vector2 fingerPos, float deltaPosition)
	{
		Camera cam = GameObject.Find ("Camera").GetComponent<Camera>();
		Ray ray = cam.ScreenPointToRay(fingerPos);
		RaycastHit hit;
		
		if (Physics.Raycast(ray, out hit, 100))
		{
			Vector3 newRotate = tida.transform.localEulerAngles;
			
			if (hit.collider.gameObject == buttonRotateLeft)
			{
				newRotate.y += Time.deltaTime * 54.0f;
				if(tida.transform.localEulerAngles.y >= 360)
					newRotate.y = 0;
			}
			
			if (hit.collider.gameObject == buttonRotateRight)
			{
				newRotate.y -= Time.deltaTime * 54.0f;
				if(tida.transform.localEulerAngles.y <= 0)
					newRotate.y = 360;
			}
			
			if (hit.collider == sweepArea)
			{
		        newRotate.y += Time.deltaTime * 54.0f * -deltaPosition;
				
				if(tida.transform.localEulerAngles.y > 360)
					newRotate.y = 0;
				if(tida.transform.localEulerAngles.y < 0)
					newRotate.y = 360;
			}
			
			tida.transform.localEulerAngles = newRotate;
		}
	}

	/// <summary>
	/// Every press is checked against each if block in turn; buttons are matched either by
	/// reference or by GameObject name.
	/// </summary>
	public void ClickButton(GameObject button)
	{
		if(button == buttonBack)
		{
			StartCoroutine(LoadScene("NewMenu"));
		}
		
		// Setting itemIndex to -1 before SetItemPanel leaves the clothing tab with nothing
		// selected.
		if(button.name == "ButtonCloth")
		{
			shopSelected = "cloth";
			itemIndex = -1;
			SetItemPanel();
			panelEquipmentShop.SetLocalPositionY(0);
			panelInStoreShop.SetLocalPositionY(10000);
			panelSpecialItem.SetLocalPositionY(10000);
		}
		
		// The in-store and special tabs select their first item (index 0) straight away, so a
		// price and description are shown at once.
		if(button.name == "ButtonInStore")
		{
			shopSelected = "instore";
			itemIndex = 0;
			SetSelectItem(itemInStore, itemIndex);
			panelInStoreShop.SetLocalPositionY(0);
			panelEquipmentShop.SetLocalPositionY(10000);
			panelSpecialItem.SetLocalPositionY(10000);
		}
		
		if(button.name == "ButtonSpecial")
		{
			shopSelected = "special";
			itemIndex = 0;
			SetSelectItem(itemSpecial, itemIndex);
			panelSpecialItem.SetLocalPositionY(0);
			panelInStoreShop.SetLocalPositionY(10000);
			panelEquipmentShop.SetLocalPositionY(10000);
		}
		
		// Buy Item
		if(button.name == "ButtonInAppPurchase")
		{
			// Opening the in-app panel hides the character and blocks Escape until the close
			// button restores both.
			panelInAppPurchase.SetLocalPositionY(0);
			tida.transform.SetLocalPositionY(10000);
			canBack = false;
		}
		
		if(button.name == "ButtonCloseInApp")
		{
			panelInAppPurchase.SetLocalPositionY(10000);
			tida.transform.SetLocalPositionY(0);
			canBack = true;
		}
		
		// Level
		if(button.name == "ButtonLevel")
		{
			panelLevel.SetLocalPositionY(0);
			tida.transform.SetLocalPositionY(10000);
			canBack = false;
		}
		
		if(button.name == "ButtonCloseLevel")
		{
			panelLevel.SetLocalPositionY(10000);
			tida.transform.SetLocalPositionY(0);
			canBack = true;
		}
		
		// Opens the confirm panel only if the balance covers the price. Otherwise the in-app panel
		// opens instead: a price of 500 with 300 money leads to the purchase panel.
		if(button == buttonBuybyMoney)
		{
			if(selectedPriceMoney <= shopProfile.myMoney)
			{
				panelSelectedBuy.SetLocalPositionY(10000);
				panelConfirmBuy.SetLocalPositionY(0);
				selectedCurrency = "money";
			}
			else
			{
				panelInAppPurchase.SetLocalPositionY(0);
				tida.transform.SetLocalPositionY(10000);
			}
		}
		
		if(button == buttonBuybyJewel)
		{
			if(selectedPriceJewel <= shopProfile.myJewel)
			{
				panelSelectedBuy.SetLocalPositionY(10000);
				panelConfirmBuy.SetLocalPositionY(0);
				selectedCurrency = "jewel";
			}
			else
			{
				panelInAppPurchase.SetLocalPositionY(0);
				tida.transform.SetLocalPositionY(10000);
			}
		}
		
		if(button.name == "ButtonCancelBuy")
		{
			panelConfirmBuy.SetLocalPositionY(10000);
			panelSelectedBuy.SetLocalPositionY(0);
		}
		
		// SetBuyItem deducts the price and marks the item owned, then CheckHaveItem refreshes the
		// owned tags and switches to the equip panel for clothing.
		if(button.name == "ButtonConfirmBuy")
		{
			panelConfirmBuy.SetLocalPositionY(10000);
			panelSelectedBuy.SetLocalPositionY(0);
			SetBuyItem();
			CheckHaveItem();
		}
		
		// Passing true makes SetEquipItem toggle whether the selected item is worn and save the
		// result.
		if(button.name == "Sprite (Equip)")
		{
			SetEquipItem(itemIndex, true);
		}
		
		// Paging calls SetItemPanel, which clears the selection and rebuilds the preview from
		// saved equipment.
		if(button == buttonItemLeft)
		{
			shopPage--;
			SetItemPanel();
		}
		
		if(button == buttonItemRight)
		{
			shopPage++;
			SetItemPanel();
		}
		
		// Clicking a different item shows a preview model and selects it. Clicking the selected
		// item again calls SetItemPanel, which deselects it and puts back the saved outfit.
		for(int i = 0; i < itemHead.Length; i++)
		{
			if(button == itemHead[i])
			{
				if(itemIndex != i)
				{
					TryEquipment("head",i);
					SetSelectItem(itemHead, i);
				}
				else
					SetItemPanel();
			}
		}
		
		for(int i = 0; i < itemBody.Length; i++)
		{
			if(button == itemBody[i])
			{
				if(itemIndex != i)
				{
					TryEquipment("body",i);
					SetSelectItem(itemBody, i);
				}
				else
					SetItemPanel();
			}
		}
		
		for(int i = 0; i < itemShoes.Length; i++)
		{
			if(button == itemShoes[i])
			{
				if(itemIndex != i)
				{
					TryEquipment("shoes",i);
					SetSelectItem(itemShoes, i);
				}
				else
					SetItemPanel();
			}
		}
		
		for(int i = 0; i < itemAcc.Length; i++)
		{
			if(button == itemAcc[i])
			{
				if(itemIndex != i)
				{
					TryEquipment("acc",i);
					SetSelectItem(itemAcc, i);
				}
				else
					SetItemPanel();
			}
		}
		
		// In-store items are only selected; no model preview is made for them.
		for(int i = 0; i < itemInStore.Length; i++)
		{
			if(button == itemInStore[i])
			{
				Debug.Log(button.name + " : " + i);
				SetSelectItem(itemInStore, i);
			}
		}
		
		for(int i = 0; i < itemSpecial.Length; i++)
		{
			if(button == itemSpecial[i])
			{
				SetSelectItem(itemSpecial, i);
			}
		}
		
		if (button == dialogButton)
		{
			dialogPanel.SetActiveRecursively(false);
		}
	}
	
	/// <summary>
	/// Shows the blocking overlays and closes the in-app panel before starting the purchase.
	/// PurchaseCallback hides the overlays again.
	/// </summary>
	public void PurchaseProduct(string productID)
	{
		screenFilter.SetActiveRecursively(true);
		blackscreen.SetActiveRecursively(true);
		loadingImg.SetActiveRecursively(true);
		panelInAppPurchase.SetLocalPositionY(10000);
		tida.transform.SetLocalPositionY(0);
		
		IAP.Purchase(productID,PurchaseCallback);
	}

	/// <summary>
	/// Maps each purchase button's name to a product id. The Restore button shows the same overlays
	/// and calls IAP.Restore.
	/// </summary>
	public void BuyInApp(GameObject button)
	{
		// Product Id : "th.co.dralano.bookstoredash.gem1"
		
		if(button.name == "Product01")
		{
			PurchaseProduct("th.co.dralano.bookstoredash.gem1");
		}
		
		if(button.name == "Product02")
		{
			PurchaseProduct("th.co.dralano.bookstoredash.gem2");
		}
		
		if(button.name == "Product03")
		{
			PurchaseProduct("th.co.dralano.bookstoredash.gem3");
		}
		
		if(button.name == "Product04")
		{
			PurchaseProduct("th.co.dralano.bookstoredash.gem4");
		}
		
		if(button.name == "Product05")
		{
			PurchaseProduct("th.co.dralano.bookstoredash.gem5");
		}
		
		if(button.name == "Product06")
		{
			PurchaseProduct("th.co.dralano.bookstoredash.gem6");
		}
		
		if(button.name == "RemoveAd")
		{
			PurchaseProduct("th.co.dralano.bookstoredash.removead");
		}
		
		if(button.name == "Restore")
		{
			screenFilter.SetActiveRecursively(true);
			blackscreen.SetActiveRecursively(true);
			loadingImg.SetActiveRecursively(true);
			panelInAppPurchase.SetLocalPositionY(10000);
			tida.transform.SetLocalPositionY(0);

			IAP.Restore(RestoreCallback);
		}
	}
	
	/// <summary>
	/// Tutorial steps are passed in by name and repeat the matching ClickButton actions.
	/// "SelectCerrency" sets the jewel price of special item 0 itself and opens the confirm panel
	/// without the balance check that ClickButton performs.
	/// </summary>
	public void Tutorial(string step)
	{
		switch (step)
		{
			case "SelectSpecial":
				shopSelected = "special";
				itemIndex = 0;
				SetSelectItem(itemSpecial, itemIndex);
				panelSpecialItem.SetLocalPositionY(0);
				panelInStoreShop.SetLocalPositionY(10000);
				panelEquipmentShop.SetLocalPositionY(10000);
				break;
			case "SelectItem":
				SetSelectItem(itemSpecial, 0);
				break;
			case "SelectCerrency":
				panelSelectedBuy.SetLocalPositionY(10000);
				panelConfirmBuy.SetLocalPositionY(0);
				selectedCurrency = "jewel";
				selectedPriceJewel = shopConfig.specialItems[0].JewelPrice;
				break;
			case "BuyItem":
				panelConfirmBuy.SetLocalPositionY(10000);
				panelSelectedBuy.SetLocalPositionY(0);
				SetBuyItem();
				CheckHaveItem();
				break;
		}
	}
	
	/// <summary>
	/// The curtains must finish closing before the level loads.
	/// </summary>
	public IEnumerator LoadScene(string scene)
	{
		yield return StartCoroutine(MoveCurtain(0));
		Application.LoadLevel(scene);
	}
	
	/// <summary>
	/// The panel for shopPage moves to originPosX and the other three move to originPosX + 1260,
	/// then the drag panel is reset.
	/// </summary>
	public void SetItemPanel()
	{
		for(int i = 0; i < 4; i++)
		{
			if(shopPage == i)
			{
				panelItem[i].transform.SetLocalPositionX(originPosX);
			}
			else
			{
				panelItem[i].transform.SetLocalPositionX(originPosX + 1260);
			}
		}
		
		itemPanelDraggable.ResetPosition();
		
		switch(shopPage)
		{
			case 0:
			 	SetSelectItem(itemHead, -1);
				equipPart = "Head";
				break;
			case 1:
			 	SetSelectItem(itemBody, -1);
				equipPart = "Body";
				break;
			case 2:
			 	SetSelectItem(itemShoes, -1);
				equipPart = "Shoes";
				break;
			case 3:
			 	SetSelectItem(itemAcc, -1);
				equipPart = "Acc";
				break;
		}
			
		inSpeed = 0;
		inSolve = 0;
		inServe = 0;
		inMoney = 0;
		// The texture is reset before SetEquipment runs, so a saved body item can switch it to
		// tidaTex[0] again.
		tidaMat.mainTexture = tidaTex[1];
		// The preview stats were just cleared to zero, so this shows plain totals.
		SetPlayerStat();
		
		SetEquipment();
		
	}
	
	/// <summary>
	/// Highlights the "BG" sprite of the button at index and resets all the others; an index of -1
	/// highlights none.
	/// </summary>
	public void SetSelectItem(GameObject[] item, int index)
	{
		UISprite itemSprite;
		
		for(int i = 0; i < item.Length; i++)
		{
			itemSprite = item[i].transform.FindChild("BG").GetComponent<UISprite>();
			
			if(i == index)
			{
				itemSprite.spriteName = "BTNAc";
			}
			else
			{
				itemSprite.spriteName = "BTN";
			}
		}
		
		// itemIndex must be set before SetPrice and CheckHaveItem, because both read it.
		itemIndex = index;
		
		// Set Price
		SetPrice();
		CheckHaveItem();
	}
	
	public void SetPrice()
	{
		// Item ids are one-based. On page 1 with itemIndex 2, the id built is "Body3".
		int index = itemIndex + 1;
		string itemID = string.Empty;
		
		if(itemIndex >= 0)
		{
			if(shopSelected == "cloth")
			{	
				switch(shopPage)
				{
					case 0:
						itemID = "Hat" + index;
						equipPart = "Head";
						break;
					case 1:
						itemID = "Body" + index;
						equipPart = "Body";
						break;
					case 2:
						itemID = "Shoes" + index;
						equipPart = "Shoes";
						break;
					case 3:
						itemID = "Acc" + index;
						equipPart = "Acc";
						break;
				}

				// If no shop entry matches, the selected prices keep their previous values.
				foreach (ShopItem s in shopConfig.shopItems)
				{
					if (s.id == itemID)
					{
						selectedPriceMoney = s.Price;
						selectedPriceJewel = s.JewelPrice;
						break;
					}
				}
				
				// A matching item becomes the preview, so the stat labels show how wearing it
				// would change the totals.
				foreach (Item i in itemConfig.Items)
				{
					if (i.id == itemID)
					{
						inSpeed = i.Speed;
						inSolve = i.Solve;
						inServe = i.Serve;
						inMoney = i.Money;
						SetPlayerStat();
						break;
					}
				}
				
			}
			else if(shopSelected == "instore")
			{
				// Instore Item
				Material newMaterial = new Material(Shader.Find("Unlit/Transparent Colored"));
				newMaterial.mainTexture = instoreImage[itemIndex];
				instoreDetailImage.material = newMaterial;
				Debug.Log(shopConfig.shopAccessories[itemIndex].id + " : " + itemIndex);
				selectedPriceMoney = shopConfig.shopAccessories[itemIndex].Price;
				selectedPriceJewel = shopConfig.shopAccessories[itemIndex].JewelPrice;
				itemID = shopConfig.shopAccessories[itemIndex].id;
			}
			else if(shopSelected == "special")
			{
				// Special Item
				Material newMaterial = new Material(Shader.Find("Unlit/Transparent Colored"));
				newMaterial.mainTexture = specialImage[itemIndex];
				specialDetailImage.material = newMaterial;
				// index - 1 is itemIndex, the special item's position in the config list.
				selectedPriceMoney = shopConfig.specialItems[index - 1].Price;
				selectedPriceJewel = shopConfig.specialItems[index - 1].JewelPrice;
				itemID = shopConfig.specialItems[index - 1].id;
			}
			
			// The item id also serves as the text key for the description.
			itemDetail.text = TextManager.GetText(itemID);
		}
		else
		{
			selectedPriceMoney = 0;
			selectedPriceJewel = 0;
			itemDetail.text = string.Empty;
		}
		
		selectMoney.text = selectedPriceMoney.ToString();
		selectJewel.text = selectedPriceJewel.ToString();
		
		// A price of zero or less disables that buy button's collider, so it cannot be pressed. An
		// item with a JewelPrice of 0 can then be bought only with money.
		if(selectedPriceMoney <= 0)
		{
			buttonBuybyMoney.GetComponent<Collider>().enabled = false;
		}
		else
		{
			buttonBuybyMoney.GetComponent<Collider>().enabled = true;
		}
		
		if(selectedPriceJewel <= 0)
		{
			buttonBuybyJewel.GetComponent<Collider>().enabled = false;
		}
		else
		{
			buttonBuybyJewel.GetComponent<Collider>().enabled = true;
		}
		
	}
	
	/// <summary>
	/// The price is taken from the balance chosen in selectedCurrency, then the item is marked
	/// owned and the profile is saved.
	/// </summary>
	public void SetBuyItem()
	{
		int index = itemIndex + 1;
		string itemID = string.Empty;
		
		switch(selectedCurrency)
		{
			case "money":
				shopProfile.myMoney -= selectedPriceMoney;
				break;
			case "jewel":
				shopProfile.myJewel -= selectedPriceJewel;
				break;
		}
		
		if(shopSelected == "cloth")
		{
			switch(shopPage)
			{
				case 0:
					itemID = "Hat" + index;
					equipPart = "Head";
					break;
				case 1:
					itemID = "Body" + index;
					equipPart = "Body";
					break;
				case 2:
					itemID = "Shoes" + index;
					equipPart = "Shoes";
					break;
				case 3:
					itemID = "Acc" + index;
					equipPart = "Acc";
					break;
			}
			
			// Only marks an existing entry. Entries for clothing are created when SetEquipItem,
			// called from CheckHaveItem, finds none for the selected id.
			foreach(Equipment e in shopProfile.equipments)
			{
				if(e.id == itemID)
				{
					e.HasItem = 1;
				}
			}

		}
		else if (shopSelected == "instore")
		{
			// After buying in-store, itemIndex becomes -1 and SetInStoreShop reselects with it,
			// which hides the purchase panels.
			shopProfile.storeAccessories[itemIndex].HasItem = 1;
			itemIndex = -1;
			SetInStoreShop();
		}
		else if (shopSelected == "special")
		{
			shopProfile.specialItem[itemIndex].HasItem = 1;
		}
		
		// The first-item achievement is reported only while online and only if it is not already
		// unlocked.
		if(Application.internetReachability != NetworkReachability.NotReachable && 
			!acheivement.isAchievementUnlock("th.co.dralano.bookstoredash.firstitem"))
		{
			acheivement.ReportAchievement("th.co.dralano.bookstoredash.firstitem",100f);
		}
			
		
		DataManager.SaveData();
	}
	
	/// <summary>
	/// Shows the owned tag on each owned clothing button, then picks the purchase panel for the
	/// current selection. This method only turns tags on.
	/// </summary>
	public void CheckHaveItem()
	{
		int index = itemIndex + 1;
		string itemID = string.Empty;
		
		for(int i = 0; i < shopProfile.equipments.Count; i++)
		{
			// Check Items
			if(shopProfile.equipments[i].HasItem == 1)
			{
				int number = 0;
				string id = shopProfile.equipments[i].id;
				
				if(shopProfile.equipments[i].Type == "Head")
				{
					id = id.Replace("Hat","");
					// The prefix is stripped from the id and one is subtracted to get the button
					// index: "Shoes4" becomes "4", then index 3. Type and id prefix must match, or
					// int.Parse fails.
					number = int.Parse(id) - 1;
					itemHead[number].transform.FindChild("BuyTag").gameObject.active = true;
				}
				
				if(shopProfile.equipments[i].Type == "Body")
				{
					id = id.Replace("Body","");
					number = int.Parse(id) - 1;
					itemBody[number].transform.FindChild("BuyTag").gameObject.active = true;
				}
				
				if(shopProfile.equipments[i].Type == "Shoes")
				{
					id = id.Replace("Shoes","");
					number = int.Parse(id) - 1;
					itemShoes[number].transform.FindChild("BuyTag").gameObject.active = true;
				}
				
				if(shopProfile.equipments[i].Type == "Acc")
				{
					id = id.Replace("Acc","");
					number = int.Parse(id) - 1;
					itemAcc[number].transform.FindChild("BuyTag").gameObject.active = true;
				}
			}
		}
		
		if(itemIndex >= 0)
		{
			if(shopSelected == "cloth")
			{
				switch(shopPage)
				{
					case 0:
						itemID = "Hat" + index;
						equipPart = "Head";
						break;
					case 1:
						itemID = "Body" + index;
						equipPart = "Body";
						break;
					case 2:
						itemID = "Shoes" + index;
						equipPart = "Shoes";
						break;
					case 3:
						itemID = "Acc" + index;
						equipPart = "Acc";
						break;
				}
				
				// Owned clothing shows the equip panel; unowned clothing shows the buy panel. If
				// no entry matches, the panels are left as they were.
				foreach(Equipment e in shopProfile.equipments)
				{	
					if(e.id == itemID)
					{
						if(e.HasItem == 1)
						{
							panelEquipItem.SetLocalPositionY(0);
							panelSelectedBuy.SetLocalPositionY(10000);
							panelConfirmBuy.SetLocalPositionY(10000);
						}
						else
						{
							panelSelectedBuy.SetLocalPositionY(0);
							panelEquipItem.SetLocalPositionY(10000);
							panelConfirmBuy.SetLocalPositionY(10000);
						}
					}
				}
				
				// Refreshes the Equip or Equipped sprite, and adds a profile entry for the
				// selected id if none exists.
				SetEquipItem(itemIndex, false);
			}
			else if(shopSelected == "instore")
			{
				// Owned in-store items show no panel at all, since they cannot be equipped.
				if(shopProfile.storeAccessories[itemIndex].HasItem == 1)
				{
					panelSelectedBuy.SetLocalPositionY(10000);
					panelEquipItem.SetLocalPositionY(10000);
					panelConfirmBuy.SetLocalPositionY(10000);
				}
				else
				{
					panelSelectedBuy.SetLocalPositionY(0);
					panelEquipItem.SetLocalPositionY(10000);
					panelConfirmBuy.SetLocalPositionY(10000);
				}
			}
			else if(shopSelected == "special")
			{
				for(int i = 0; i < shopProfile.specialItem.Count; i++)
				{
					// Special ids are "Special" plus the one-based index. The tag is set on
					// itemSpecial at the same position as the matching profile entry.
					if(shopProfile.specialItem[i].id == "Special" + (itemIndex + 1))
					{
						if(shopProfile.specialItem[i].HasItem == 1)
						{
							panelEquipItem.SetLocalPositionY(10000);
							panelSelectedBuy.SetLocalPositionY(10000);
							panelConfirmBuy.SetLocalPositionY(10000);
							itemSpecial[i].transform.FindChild("BuyTag").gameObject.active = true;
						}
						else
						{
							panelSelectedBuy.SetLocalPositionY(0);
							panelEquipItem.SetLocalPositionY(10000);
							panelConfirmBuy.SetLocalPositionY(10000);
						}
					}
				}
			}
		}
		else
		{
			panelEquipItem.SetLocalPositionY(10000);
			panelSelectedBuy.SetLocalPositionY(10000);
			panelConfirmBuy.SetLocalPositionY(10000);
		}
	}
	
	/// <summary>
	/// Marks owned special items by their position in the profile list, which assumes itemSpecial
	/// follows the same order.
	/// </summary>
	public void SetHaveSpecial()
	{
		for(int i = 0; i < shopProfile.specialItem.Count; i++)
		{
			if(shopProfile.specialItem[i].HasItem == 1)
			{
				itemSpecial[i].transform.FindChild("BuyTag").gameObject.active = true;
			}
		}
	}
	
	/// <summary>
	/// Finds the profile entry for the selected item on the current page. With equipped true, it
	/// toggles whether that item is worn; in both cases it updates the equip sprite.
	/// </summary>
	public void SetEquipItem(int index, bool equipped)
	{
			UISprite imageEquip = panelEquipItem.FindChild("Sprite (Equip)").GetComponent<UISprite>();
			Equipment eItem = null;
			string itemID = string.Empty;
			
			switch(shopPage)
			{
				case 0:
					itemID = "Hat" + (index + 1);
					equipPart = "Head";
				break;
				case 1:
					itemID = "Body" + (index + 1);
					equipPart = "Body";
				break;
				case 2:
					itemID = "Shoes" + (index + 1);
					equipPart = "Shoes";
				break;
				case 3:
					itemID = "Acc" + (index + 1);
					equipPart = "Acc";
				break;
			}
				
				foreach (Equipment e in shopProfile.equipments)
				{
					if (e.id == itemID)
					{
						eItem = e;
						break;
					}
				}
				
			if(equipped)
			{
				// A worn item is taken off. Otherwise every other item of this page's type is
				// taken off first, so at most one item per type is worn.
				if(eItem != null && eItem.Status == 1)
				{
					eItem.Status = 0;
					SetEquipStat(false);
				}
				else
				{
					foreach(Equipment e in shopProfile.equipments)
					{
						if(shopPage == 0 && e.Type == "Head" && e.id != itemID)
							e.Status = 0;
						if(shopPage == 1 && e.Type == "Body" && e.id != itemID)
							e.Status = 0;
						if(shopPage == 2 && e.Type == "Shoes" && e.id != itemID)
							e.Status = 0;
						if(shopPage == 3 && e.Type == "Acc" && e.id != itemID)
							e.Status = 0;
					}
				
					eItem.Status = 1;
					// Stats are rebuilt from every worn item after the change, and the result is
					// saved.
					SetEquipStat(true);
				}
				
				DataManager.SaveData();
			}
			
			if(eItem != null)
			{
				if(eItem.id == itemID)
				{
					if(eItem.Status == 1)
					{
						imageEquip.spriteName = "Equipped";
					}
					else
					{
						imageEquip.spriteName = "Equip";
					}
				}
			}
			else
			{
				// Creates the missing entry, so later buys and equips can find this id.
				shopProfile.equipments.Add(new Equipment(itemID, equipPart));
				DataManager.SaveData();
			}

	}

	/// <summary>
	/// Turns each in-store owned tag on or off to match the profile, then reselects the current
	/// item to refresh its price and panels.
	/// </summary>
	public void SetInStoreShop()
	{
		for(int i = 0; i < shopProfile.storeAccessories.Count; i++)
		{
			if(shopProfile.storeAccessories[i].HasItem == 1)
			{
				itemInStore[i].transform.FindChild("BuyTag").gameObject.active = true;
			}
			else
			{
				itemInStore[i].transform.FindChild("BuyTag").gameObject.active = false;
			}
		}
		
		SetSelectItem(itemInStore, itemIndex);
	}

	/// <summary>
	/// 0 closes the curtains for a scene change: they tween to x ±1.3 over 1 second, the sound
	/// plays at 1 second and the loading image at 1.5, and the coroutine ends at 2 seconds with
	/// canBack still false. Any other value opens them to x ±5, then removes the filter and
	/// re-enables Back after 1.5 seconds.
	/// </summary>
	public IEnumerator MoveCurtain(int slideIn)
	{
		if(slideIn == 0)
		{
			canBack = false;
			screenFilter.SetActiveRecursively(true);
			TweenPosition.Begin(leftCurtain, 1.0f, new Vector3(1.3f,0,-10));
			TweenPosition.Begin(rightCurtain, 1.0f, new Vector3(-1.3f, 0,-10));
			yield return new WaitForSeconds(1);
			SoundManager.PlaySound(sfx, loadingSound, false);
			yield return new WaitForSeconds(0.5f);
			loadingImg.SetActiveRecursively(true);
			yield return new WaitForSeconds(0.5f);
		}
		else
		{
			canBack = false;
			TweenPosition.Begin(leftCurtain, 1.0f, new Vector3(5,0,0));
			TweenPosition.Begin(rightCurtain, 1.0f, new Vector3(-5,0,0));
			yield return new WaitForSeconds(1.5f);
			screenFilter.SetActiveRecursively(false);
			canBack = true;
		}
	}
	
	/// <summary>
	/// Destroys every preview instance, then instantiates one per worn item. The slot is chosen by
	/// type, and the prefab index is the id number minus one.
	/// </summary>
	public void SetEquipment()
	{
		
		for(int i = 0; i < 4; i++)
		{
			if(_equip[i] != null)
				Destroy(_equip[i]);
		}
		
		for(int i = 0; i < shopProfile.equipments.Count; i++)
		{
			// Head
			if(shopProfile.equipments[i].Type == "Head" && shopProfile.equipments[i].Status == 1)
			{
				string id = shopProfile.equipments[i].id;
				id = id.Replace("Hat","");
				int number = int.Parse(id);
				_equip[0] = Instantiate(heads[number - 1]) as GameObject;
			}
			
			// Body
			if(shopProfile.equipments[i].Type == "Body" && shopProfile.equipments[i].Status == 1)
			{
				string id = shopProfile.equipments[i].id;
				id = id.Replace("Body","");
				int number = int.Parse(id);
				_equip[1] = Instantiate(bodies[number - 1]) as GameObject;
				// A worn body item switches the character texture to tidaTex[0].
				tidaMat.mainTexture = tidaTex[0];
			}
			
			// Shoes
			if(shopProfile.equipments[i].Type == "Shoes" && shopProfile.equipments[i].Status == 1)
			{
				string id = shopProfile.equipments[i].id;
				id = id.Replace("Shoes","");
				int number = int.Parse(id);
				_equip[2] = Instantiate(shoes[number - 1]) as GameObject;
			}
			
			// Acc
			if(shopProfile.equipments[i].Type == "Acc" && shopProfile.equipments[i].Status == 1)
			{
				string id = shopProfile.equipments[i].id;
				id = id.Replace("Acc","");
				int number = int.Parse(id);
				_equip[3] = Instantiate(accs[number - 1]) as GameObject;
			}
		}
	}
	
	/// <summary>
	/// Previews the item in one slot without changing the profile. The index is already zero-based,
	/// so unlike SetEquipment it is not reduced by one.
	/// </summary>
	public void TryEquipment(string type, int index)
	{
		switch(type)
		{
			case "head":
				if(_equip[0] != null)
					Destroy(_equip[0]);
				equipPart = "Head";
				_equip[0] = Instantiate(heads[index]) as GameObject;
				break;
			case "body":
				if(_equip[1] != null)
					Destroy(_equip[1]);
				equipPart = "Body";
				_equip[1] = Instantiate(bodies[index]) as GameObject;
				tidaMat.mainTexture = tidaTex[0];
				break;
			case "shoes":
				if(_equip[2] != null)
					Destroy(_equip[2]);
				equipPart = "Shoes";
				_equip[2] = Instantiate(shoes[index]) as GameObject;
				break;
			case "acc":
				if(_equip[3] != null)
					Destroy(_equip[3]);
				equipPart = "Acc";
				_equip[3] = Instantiate(accs[index]) as GameObject;
				break;
			default:
				break;
		}
	}
	
	/// <summary>
	/// Rebuilds the saved stats as a base of 1 plus the stats of every worn item. For example, a
	/// worn Hat2 with speed 2 and Body1 with speed 3 give Speed 1 + 2 + 3 = 6.
	/// </summary>
	public void SetEquipStat(bool equipped)
	{
		int index = itemIndex + 1;
		string itemID = string.Empty;
		
		switch(shopPage)
		{
			case 0:
				itemID = "Hat" + index;
				equipPart = "Head";
				break;
			case 1:
				itemID = "Body" + index;
				equipPart = "Body";
				break;
			case 2:
				itemID = "Shoes" + index;
				equipPart = "Shoes";
				break;
			case 3:
				itemID = "Acc" + index;
				equipPart = "Acc";
				break;
		}
		
		playerProfile.profile[0].Speed = 1;
		playerProfile.profile[0].Solve = 1;
		playerProfile.profile[0].Serve = 1;
		playerProfile.profile[0].Money = 1;
		
		foreach(Equipment e in shopProfile.equipments)
		{
			if(e.Status == 1)
			{
				foreach (Item i in itemConfig.Items)
				{
					if (e.id == i.id)
					{
						playerProfile.profile[0].Speed += i.Speed;
						playerProfile.profile[0].Solve += i.Solve;
						playerProfile.profile[0].Serve += i.Serve;
						playerProfile.profile[0].Money += i.Money;
						break;
					}
				}
			}
		}
		
		// After equipping, the preview is cleared so plain totals show. After unequipping, the
		// removed item becomes the preview, so the labels show what wearing it again would change.
		if(equipped == true)
		{
			inSpeed = 0;
			inSolve = 0;
			inServe = 0;
			inMoney = 0;
		}
		else
		{
			foreach (Item i in itemConfig.Items)
			{
				if (i.id == itemID)
				{
					inSpeed = i.Speed;
					inSolve = i.Solve;
					inServe = i.Serve;
					inMoney = i.Money;
					break;
				}
			}
		}
		SetPlayerStat();
	}
	
	/// <summary>
	/// The equip bonus is the profile stat minus the base of 1. It is compared with the bonus from
	/// worn items of other types plus the previewed item's bonus, which is what the total would be
	/// if the preview replaced this slot.
	/// </summary>
	public void SetPlayerStat()
	{
		string newSpeed; 
		string newSolve; 
		string newServe; 
		string newMoney; 
		
		int equipSpeed = playerProfile.profile[0].Speed - 1;
		int equipSolve = playerProfile.profile[0].Solve - 1;
		int equipServe = playerProfile.profile[0].Serve - 1;
		int equipMoney = playerProfile.profile[0].Money - 1;
		
		int inEquipSpeed = 0;
		int inEquipSolve = 0;
		int inEquipServe = 0;
		int inEquipMoney = 0;
		
		foreach(Equipment e in shopProfile.equipments)
		{
			if(e.Status == 1) 
				if(e.Type != equipPart)
				{
					foreach (Item i in itemConfig.Items)
					{
						if (e.id == i.id)
						{
							inEquipSpeed += i.Speed;
							inEquipSolve += i.Solve;
							inEquipServe += i.Serve;
							inEquipMoney += i.Money;
							break;
						}
					}
				}
		}
			
			
		// An item whose four stats are all zero also lands here and shows plain totals.
		if(inSpeed == 0 && inSolve == 0 && inServe == 0 && inMoney == 0)
		{
			newSpeed = (playerProfile.profile[0].Speed + playerProfile.profile[0].LevelSpeed).ToString();
			newSolve = (playerProfile.profile[0].Solve + playerProfile.profile[0].LevelSolve).ToString();
			newServe = (playerProfile.profile[0].Serve + playerProfile.profile[0].LevelServe).ToString();
			newMoney = (playerProfile.profile[0].Money + playerProfile.profile[0].LevelMoney).ToString();
		}
		else
		{
			// The shown value is the profile stat plus the level bonus, followed by the difference
			// in brackets. For example, Speed 6 (bonus 5 from Hat2 2 and Body1 3) on the head
			// page, previewing Hat1 with speed 4: 3 + 4 = 7 is more than 5, so with LevelSpeed 0
			// the label reads "6(+2)".
			if(equipSpeed > inEquipSpeed + inSpeed)
				newSpeed = (playerProfile.profile[0].Speed + playerProfile.profile[0].LevelSpeed) + "(" + "-" + (equipSpeed-(inEquipSpeed+inSpeed)) + ")";
			else if(equipSpeed < inEquipSpeed + inSpeed)
				newSpeed = (playerProfile.profile[0].Speed + playerProfile.profile[0].LevelSpeed)  + "(" + "+" + ((inEquipSpeed+inSpeed)-equipSpeed) + ")";
			else
				newSpeed = (playerProfile.profile[0].Speed + playerProfile.profile[0].LevelSpeed).ToString();
				
			if(equipSolve > inEquipSolve + inSolve)
				newSolve = (playerProfile.profile[0].Solve + playerProfile.profile[0].LevelSolve) + "(" + "-" + (equipSolve-(inEquipSolve+inSolve)) + ")";
			else if(equipSolve < inEquipSolve + inSolve)
				newSolve = (playerProfile.profile[0].Solve + playerProfile.profile[0].LevelSolve)  + "(" + "+" + ((inEquipSolve+inSolve)-equipSolve) + ")";
			else
				newSolve = (playerProfile.profile[0].Solve + playerProfile.profile[0].LevelSolve).ToString();
				
			if(equipServe > inEquipServe + inServe)
				newServe = (playerProfile.profile[0].Serve + playerProfile.profile[0].LevelServe) + "(" + "-" + (equipServe-(inEquipServe+inServe)) + ")";
			else if(equipServe < inEquipServe + inServe)
				newServe = (playerProfile.profile[0].Serve + playerProfile.profile[0].LevelServe)  + "(" + "+" + ((inEquipServe+inServe)-equipServe) + ")";
			else
				newServe = (playerProfile.profile[0].Serve + playerProfile.profile[0].LevelServe).ToString();
				
			if(equipMoney > inEquipMoney + inMoney)
				newMoney = (playerProfile.profile[0].Money + playerProfile.profile[0].LevelMoney) + "(" + "-" + (equipMoney-(inEquipMoney+inMoney)) + ")";
			else if(equipMoney < inEquipMoney + inMoney)
				newMoney = (playerProfile.profile[0].Money + playerProfile.profile[0].LevelMoney)  + "(" + "+" + ((inEquipMoney+inMoney)-equipMoney) + ")";
			else
				newMoney = (playerProfile.profile[0].Money + playerProfile.profile[0].LevelMoney).ToString();
		}
		
		statSpeed = newSpeed;
		statSolve = newSolve;
		statServe = newServe;
		statMoney = newMoney;
	}
	
	/// <summary>
	/// Each gem product adds a fixed number of jewels, and the ad-removal product sets a profile
	/// flag. The data is saved after any successful purchase.
	/// </summary>
	public void PurchaseCallback(bool succeeded, string info)
	{
		if(succeeded)
		{
			Debug.Log("purchaseSuccessful : " + info);
			
			switch(info)
			{
				case "th.co.dralano.bookstoredash.removead":
					DataManager.player.profile[0].RemoveAd = 1;
					break;
				case "th.co.dralano.bookstoredash.gem1":
					shopProfile.myJewel += 10;
					break;
				case "th.co.dralano.bookstoredash.gem2":
					shopProfile.myJewel += 25;
					break;
				case "th.co.dralano.bookstoredash.gem3":
					shopProfile.myJewel += 60;
					break;
				case "th.co.dralano.bookstoredash.gem4":
					shopProfile.myJewel += 105;
					break;
				case "th.co.dralano.bookstoredash.gem5":
					shopProfile.myJewel += 170;
					break;
				case "th.co.dralano.bookstoredash.gem6":
					shopProfile.myJewel += 275;
					break;
			}
			DataManager.SaveData();
			
			// Overlays are hidden and the dialog key is set only if no dialog is waiting;
			// otherwise both are left as they are.
			if(!isShowDialog)
			{
				screenFilter.SetActiveRecursively(false);
				blackscreen.SetActiveRecursively(false);
				loadingImg.SetActiveRecursively(false);
				dialogID = "PurchaseSuccess";
				isShowDialog = true;
			}
		}
		else
		{
			Debug.Log(info);
			
			if(!isShowDialog)
			{
				screenFilter.SetActiveRecursively(false);
				blackscreen.SetActiveRecursively(false);
				loadingImg.SetActiveRecursively(false);
				dialogID = "PurchaseFail";
				isShowDialog = true;
			}
		}
	}
	
	/// <summary>
	/// Restore only reports a result here; it grants nothing in this method.
	/// </summary>
	public void RestoreCallback(bool succeeded)
	{
		if(succeeded)
		{
			if(!isShowDialog)
			{
				screenFilter.SetActiveRecursively(false);
				blackscreen.SetActiveRecursively(false);
				loadingImg.SetActiveRecursively(false);
				dialogID = "RestoreSuccess";
				isShowDialog = true;
			}
		}
		else
		{
			if(!isShowDialog)
			{
				screenFilter.SetActiveRecursively(false);
				blackscreen.SetActiveRecursively(false);
				loadingImg.SetActiveRecursively(false);
				dialogID = "RestoreFail";
				isShowDialog = true;
			}
		}
	}
	
	public void SetLevelPanel()
	{
		tidaLevel.text = "Level " + DataManager.player.profile[0].Level;
		
		// Below the last level, the config entry at index Level gives the ability icon and the
		// addition text.
		if(DataManager.player.profile[0].Level < DataManager.levelConfig.levels.Count)
		{
			CharacterLevel levelConfig = DataManager.levelConfig.levels[DataManager.player.profile[0].Level];
			levelLabel.text = "Lv." + DataManager.player.profile[0].Level;
			expLabel.text = shopProfile.myHappy + " / " + PlayerPrefs.GetInt("LevelEXP");
			Vector4 newClip = expPanel.GetComponent<UIPanel>().clipRange;
			// The bar is clipped by setting x = (happy / LevelEXP) × z − z, with a float cast so
			// the division keeps its fraction. With z = 200, happy 30 and LevelEXP 120, x = 0.25 ×
			// 200 − 200 = −150.
			newClip.x = ((float)shopProfile.myHappy/PlayerPrefs.GetInt("LevelEXP")) * expPanel.GetComponent<UIPanel>().clipRange.z - expPanel.GetComponent<UIPanel>().clipRange.z;
			expPanel.GetComponent<UIPanel>().clipRange = newClip;
			abilitySprite.GetComponent<UISprite>().spriteName = "lv_" + levelConfig.ability.ToLower() + "_icon";
			abilitySprite.GetComponent<UISprite>().MakePixelPerfect();
			additionLabel.GetComponent<UILabel>().text = "" + levelConfig.addition;
		}
		else
		{
			// At the maximum level, the EXP and next-level UI is hidden and the max label is
			// shown.
			levelLabel.text = "";
			expLabel.text = "";
			levelMaxLabel.SetActiveRecursively(true);
			expPanel.SetActiveRecursively(false);
			abilitySprite.SetActiveRecursively(false);
			additionLabel.SetActiveRecursively(false);
			nextLevel.SetActiveRecursively(false);
			foreach (GameObject obj in expUI)
			{
				obj.active = false;
			}
		}
	}
}
