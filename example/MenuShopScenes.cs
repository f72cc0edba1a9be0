// The host's part of the scenes: NewMenu Shop Generator.
using System.Collections.Generic;
using UnityEngine;

public static partial class Scenes
{
	/// <summary>
	/// Menu scene: persistent objects, a MenuManager root, a six-step tutorial and three inactive
	/// pop-ups, PopUpCheerShop, PopUpCheerLogin and PopUpRateThis, each with its id as dialogID.
	/// </summary>
	static void NewMenu()
	{
		Persistent();
		GameObject root = new GameObject("UI Root (2D)");
		root.AddComponent<MenuManager>();
		// Mode Menu also gives the tutorial's otherMenuUI_1..6 fields one placeholder each.
		Tutorial(root, "Menu", "ButtonNextMenu1", "ButtonNextMenu2", "ButtonNextMenu3", "ButtonNextMenu4", "ButtonNextMenu5", "ButtonNextMenu6");
		foreach (string id in new[] { "CheerShop", "CheerLogin", "RateThis" }) PopUp(Child(root, "PopUp" + id), id);
	}

	static void Shop()
	{
		Persistent();
		GameObject root = new GameObject("UI Root (2D)");
		// The MainCamera tag lets Camera.main find this camera, as the tap and hold commands do.
		new GameObject("Camera") { tag = "MainCamera" }.AddComponent<Camera>();
		ShopManager shop = root.AddComponent<ShopManager>();
		shop.tida = Child(root, "Tida");
		shop.tida.AddComponent<Animation>();
		Child(shop.tida, "TidaMesh").AddComponent<SkinnedMeshRenderer>().bones = new[] { Child(shop.tida, "Bip01").transform };
		Child(shop.tida, "Bip01 Head");
		// sweepArea is a 6 by 6 touch box at x 0; the rotate buttons below are 2 by 2 at x -8 and
		// 8.
		shop.sweepArea = Box(Child(root, "sweepArea"), 0, 6);
		// Hats and accessories go on the Bip01 Head object without copying bones; bodies and shoes
		// bind to TidaMesh's bones.
		shop.heads = Costumes("Hat", "Bip01 Head", false);
		shop.bodies = Costumes("Body", "TidaMesh", true);
		shop.shoes = Costumes("Shoes", "TidaMesh", true);
		shop.accs = Costumes("Acc", "Bip01 Head", false);
		// The item fields stay in their own dictionary so the loop below visits only them; Fill
		// gets a copy with the extra lengths added, leaving items unchanged.
		Dictionary<string, int> items = new Dictionary<string, int> { { "itemHead", 3 }, { "itemBody", 3 }, { "itemShoes", 3 }, { "itemAcc", 3 },
			{ "itemInStore", 7 }, { "itemSpecial", 3 } };
		Fill(shop, new Dictionary<string, int>(items) { { "panelItem", 4 }, { "cheerPopUpMenu", 3 }, { "expUI", 2 }, { "tidaTex", 2 },
			{ "instoreImage", 7 }, { "specialImage", 3 } });
		foreach (string field in items.Keys)
			foreach (GameObject item in (GameObject[])typeof(ShopManager).GetField(field).GetValue(shop))
			{
				Child(item, "BG").AddComponent<UISprite>();
				Child(item, "BuyTag").SetActive(false);
			}
		Box(shop.buttonRotateLeft, -8, 2);
		Box(shop.buttonRotateRight, 8, 2);
		With<BoxCollider>(shop, "buttonBuybyMoney", "buttonBuybyJewel");
		With<UIPanel>(shop, "expPanel");
		With<UISprite>(shop, "abilitySprite");
		With<UILabel>(shop, "additionLabel");
		Child(shop.panelEquipItem.gameObject, "Sprite (Equip)").AddComponent<UISprite>();
		Child(shop.panelInStoreShop.gameObject, "Panel_Item");
		foreach (string b in new[] { "Product01", "Product02", "Product03", "Product04", "Product05", "Product06", "RemoveAd", "Restore" }) Child(shop.productIphone, b);
		foreach (string b in new[] { "ButtonCloth", "ButtonInStore", "ButtonSpecial", "ButtonInAppPurchase", "ButtonCloseInApp", "ButtonLevel", "ButtonCloseLevel",
			"ButtonCancelBuy", "ButtonConfirmBuy" }) Child(root, b);
		PopUp(shop.cheerPopUpMenu[2], "CheerJewel");
		foreach (Transform panel in new[] { shop.panelInStoreShop, shop.panelSpecialItem, shop.panelInAppPurchase, shop.panelLevel }) panel.SetLocalPositionY(10000);
		// PopUp already deactivated cheerPopUpMenu[2]; the other two pop-ups and these
		// placeholders start inactive here.
		foreach (GameObject go in new[] { shop.cheerPopUpMenu[0], shop.cheerPopUpMenu[1], shop.dialogPanel, shop.loadingImg, shop.blackscreen, shop.levelMaxLabel }) go.SetActive(false);
		// Nine steps, so panelShop and labelShop get nine placeholders each.
		Tutorial(root, "Shop", "ButtonNextShop1", "ButtonNextShop2", "FrameShop3", "FrameShop4", "FrameShop5", "FrameShop6", "ButtonNextShop7", "ButtonNextShop8", "ButtonNextShop9");
	}

	/// <summary>
	/// No persistent objects here; two items per costume slot, prices scaling with i, e.g. Hat1
	/// costs 500 or 5 jewels and Hat2 1000 or 10; the camera and scanner shop items cost 2000 or
	/// 20.
	/// </summary>
	static void Generator()
	{
		EquipmentGenerator generator = new GameObject("EquipmentGenerator").AddComponent<EquipmentGenerator>();
		generator.generateOnStart = generator.generateShopConfig = generator.generateShopProfile = true;
		for (int i = 1; i <= 2; i++)
		{
			generator.headList.Add(new HeadList { Name = Child(generator.gameObject, "Hat" + i), price = 500 * i, jewelPrice = 5 * i });
			generator.bodyList.Add(new BodyList { Name = Child(generator.gameObject, "Body" + i), price = 600 * i, jewelPrice = 6 * i });
			generator.shoesList.Add(new ShoesList { Name = Child(generator.gameObject, "Shoes" + i), price = 700 * i, jewelPrice = 7 * i });
			generator.accList.Add(new AccList { Name = Child(generator.gameObject, "Acc" + i), price = 800 * i, jewelPrice = 8 * i });
		}
		foreach (string id in new[] { "camera", "scanner" })
			generator.shopItemList.Add(new ShopItemList { Name = Child(generator.gameObject, id), price = 2000, jewelPrice = 20 });
	}

	// TutorialManager with one panel a step (inactive): the step's button, a close button and a Tida with a costume.
	static void Tutorial(GameObject root, string mode, params string[] steps)
	{
		TutorialManager tutorial = root.AddComponent<TutorialManager>();
		// The panel and label arrays get one placeholder per step, e.g. six panelSocial panels for
		// the Leaderboard.
		Dictionary<string, int> lengths = new Dictionary<string, int> { { "panel" + mode, steps.Length }, { "label" + mode, steps.Length } };
		if (mode == "Menu") for (int i = 1; i <= 6; i++) lengths["otherMenuUI_" + i] = 1;
		Fill(tutorial, lengths);
		// One costume prefab, built once, is shared by every step's TidaTutorial.
		GameObject costume = EngineHost.Prefab("Costume", c =>
		{
			c.AddComponent<PlayerEquipment>().isTutorial = true;
			c.AddComponent<SkinnedMeshRenderer>().bones = new[] { Child(c, "Bip01").transform };
		});
		// Reads back the panel array Fill just created, so steps[i] pairs with panels[i].
		GameObject[] panels = (GameObject[])typeof(TutorialManager).GetField("panel" + mode).GetValue(tutorial);
		for (int i = 0; i < steps.Length; i++)
		{
			Child(panels[i], steps[i]);
			Child(panels[i], "ButtonClose" + mode);
			TidaTutorial tida = Child(panels[i], "Tida").AddComponent<TidaTutorial>();
			tida.costume = new[] { costume };
			// costume is already set, so Fill only adds the other placeholders, such as the
			// costumeTarget the next line uses.
			Fill(tida, null);
			tida.costumeTarget.AddComponent<SkinnedMeshRenderer>().bones = new[] { Child(tida.costumeTarget, "Bip01").transform };
			panels[i].SetActive(false);
		}
		Child(tutorial.askExitTutorial, "ButtonYes");
		Child(tutorial.askExitTutorial, "ButtonNo");
		// The exit question, filer and dialog start inactive; Leaderboard later reads filer.
		foreach (GameObject go in new[] { tutorial.askExitTutorial, tutorial.filer, tutorial.dialogPanel }) go.SetActive(false);
	}

	static void PopUp(GameObject go, string dialogID)
	{
		PopUpManager popUp = go.AddComponent<PopUpManager>();
		popUp.dialogID = dialogID;
		// dialogID is set before Fill; the pop-up ends inactive.
		Fill(popUp, null);
		go.SetActive(false);
	}

	// A touch target on the Camera's plain top-down view: a box at world x and z = -5.
	static BoxCollider Box(GameObject go, float x, float size)
	{
		// World y 0 and z -5; the collider spans size in x and z and 1 in y.
		go.transform.position = new Vector3(x, 0, -5);
		BoxCollider box = go.AddComponent<BoxCollider>();
		box.size = new Vector3(size, 1, size);
		return box;
	}

	// Three costume prefabs: bound to the bones of the target, or (not copying bones) set on the target.
	static GameObject[] Costumes(string id, string target, bool copyBones)
	{
		// Like GameCostumes, but the bone child is Bip01 and the target and bone copying come from
		// the caller.
		GameObject[] costumes = new GameObject[3];
		for (int i = 0; i < 3; i++)
			costumes[i] = EngineHost.Prefab(id + (i + 1), c =>
			{
				PlayerEquipment equipment = c.AddComponent<PlayerEquipment>();
				equipment.targetName = target;
				equipment.isCopyBones = copyBones;
				c.AddComponent<SkinnedMeshRenderer>().bones = new[] { Child(c, "Bip01").transform };
			});
		return costumes;
	}
}
