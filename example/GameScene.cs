// The host's part of the scenes: Game (a day in the store; the level is the pref SelectedLevel).
// Top view: world x,z is the screen; the store spans x -24..24, z -16..16 and customers come in at the left.
using System.Collections.Generic;
using UnityEngine;

public static partial class Scenes
{
	/// <summary>
	/// Builds the store scene top-down: points and colliders first, then GameManager, the game UI
	/// and Tida. Each Fill call comes after the fields set by hand, because Fill keeps any field
	/// that already holds an object and gives only the rest placeholders.
	/// </summary>
	static void Game()
	{
		Persistent();
		if (!DataManager.IsLoaded) TextManager.Init();
		// GamePoint puts every point at y 0, so the camera's height of 30 is set afterwards,
		// straight above the store's centre.
		GamePoint("Main Camera", 0, 0, "MainCamera").AddComponent<Camera>().transform.position = new Vector3(0, 30, 0);
		// 48 by 32 matches the store's span of x -24..24 and z -16..16; the 0.1 high collider
		// starts at y 0.
		GameBox(GamePoint("Floor", 0, 0, "Floor"), 48, 32, 0.1f, true);
		GamePoint("Sensor", -16, -12, null).AddComponent<DoorSensor>().gameObject.AddComponent<Animation>();
		GamePoint("ShopDoor", -16, -12, "ShopDoor");
		// ShopDoorOut sits one unit toward -z from ShopDoor and the sensor, which share (-16,
		// -12).
		GamePoint("ShopDoorOut", -16, -13, "ShopDoorOut");
		GamePoint("ShopEnd", -23, -15, null);
		GamePoint("LeaveDeliveryPoint", 23, -15, null);
		GamePoint("Cashier", 10, 9, null).AddComponent<Animation>();
		GameDesk(GamePoint("AskInfo", -8, 8, "AskInfo"), true);
		GameDesk(GamePoint("Counter", 8, 8, "Counter"), true);
		// No queue: the delivery desk gets an empty standPoint list and no CounterChecker child.
		GameDesk(GamePoint("DeliveryPoint", 18, -12, "DeliveryPoint"), false);
		for (int i = 0; i < 8; i++)
		{
			// Sign and spread give x ±14 and ±20: i=0 gives -1*(14+0) = -14, i=1 gives -20, i=2
			// gives 14, i=3 gives 20; shelves 1-4 sit at z 4, and 5-8 repeat those x values at z
			// -4.
			GameObject shelf = GamePoint("Shelf" + (i + 1), (i % 4 < 2 ? -1 : 1) * (14 + 6 * (i % 2)), i < 4 ? 4 : -4, "Shelf");
			// Each StandPoint is two units toward -z from its shelf, with a disabled 2 by 2
			// collider 0.5 high; GamePoint sets world coordinates, so the shelf parent does not
			// offset it.
			GameBox(GamePoint("StandPoint", shelf.transform.position.x, shelf.transform.position.z - 2, "StandPoint", shelf), 2, 2, 0.5f, false).AddComponent<NpcStandPoint>();
		}
		for (int i = 0; i < 2; i++)
		{
			// PlayingPoint1 is at (0, -6) and PlayingPoint2 at (0, 4); XmasPoint1 is at (-4, -9)
			// and XmasPoint2 at (4, -9).
			GameBox(GamePoint("PlayingPoint" + (i + 1), 0, -6 + 10 * i, "PlayingPoint"), 2, 2, 0.5f, false).AddComponent<NpcStandPoint>();
			GamePoint("XmasPoint" + (i + 1), -4 + 8 * i, -9, "XmasPoint");
		}

		GameManager manager = new GameObject("GameManager").AddComponent<GameManager>();
		GameObject money = EngineHost.Prefab("MoneyText", m => { m.AddComponent<TextMesh>(); m.AddComponent<MoneyRewardInGame>(); });
		GameObject hearts = EngineHost.Prefab("HeartEffect", null);
		// Each entry is "field prefab": the first word names a public GameManager field set by
		// reflection, the second the NPC prefab, e.g. npcYngMom gets the Crying prefab, which
		// GameNpc gives a baby. All kinds share one money text and one heart effect prefab.
		foreach (string kind in new[] { "npcBoy Boy", "npcGirl Girl", "npcSdtGirl StudentGirl", "npcSdtBoy StudentBoy", "npcBizMan BusinessMan",
			"npcHouseWife HouseWife", "npcGrandMa GrandMa", "npcUniBoy UniBoy", "npcUniGirl UniGirl", "npcYngMom Crying", "npcYoung Talking",
			"npcSitting Sitting", "npcKid Kid", "npcDelivery DeliverMan", "npcSanta Santa" })
			typeof(GameManager).GetField(kind.Split(' ')[0]).SetValue(manager, GameNpc(kind.Split(' ')[1], money, hearts));
		manager.spawnNpcNormalPoint = GamePoint("SpawnNormal", -23, -12, null).transform;
		manager.spawnNpcDisturbPoint = GamePoint("SpawnDisturb", -23, -13, null).transform;
		manager.spawnNpcDeliverPoint = GamePoint("SpawnDeliver", 23, -15, null).transform;
		// Runs after the NPC and spawn fields are set, so Fill keeps them; wallpaperTex gets two
		// placeholders, carpetTex one, and unlisted arrays length 0.
		Fill(manager, new Dictionary<string, int> { { "wallpaperTex", 2 }, { "carpetTex", 1 } });
		// These are placeholders Fill has just made, so the deactivation has to follow it.
		foreach (GameObject go in new[] { manager.cameraObj, manager.scannerObj, manager.computerObj, manager.airConObj, manager.audioObj, manager.buyPoint, manager.askPoint })
			go.SetActive(false);

		GameObject ui = new GameObject("UI_Game_Root");
		GuiGameControl gui = ui.AddComponent<GuiGameControl>();
		gui.curtainMoveSpeed = 1;
		// Nulling star and uiBonusMoney makes Fill build fresh arrays of 3 and 4, since it keeps
		// an existing array only when it is at least the requested length.
		gui.star = null;
		gui.uiBonusMoney = null;
		// An array set by hand survives Fill, which asks length 0 for fields it is not given.
		gui.fullscreenFX = new GameObject[3];
		for (int i = 0; i < 3; i++)
			gui.fullscreenFX[i] = EngineHost.Prefab("SkillEffect" + (i + 1), fx =>
			{
				fx.AddComponent<GUITexture>();
				fx.AddComponent<ScreenEffect>().whiteScreen = Child(fx, "White").AddComponent<GUITexture>();
			});
		(gui.fxStopTime = Child(ui, "fxStopTime")).AddComponent<StopTimeEffect>();
		gui.confirmPanel = Child(ui, "confirmPanel");
		Child(gui.confirmPanel, "ButtonYes");
		Child(gui.confirmPanel, "ButtonNo");
		Fill(gui, new Dictionary<string, int> { { "stageLevel", 2 }, { "star", 3 }, { "uiPanel", 2 }, { "skill", 3 }, { "tidaPic", 3 }, { "jillPic", 2 },
			{ "uiBonusMoney", 4 }, { "closeSign", 2 } });
		// With reads the placeholders Fill created, so it must follow Fill.
		With<Animation>(gui, "resultStar", "resultTida");
		With<BoxCollider>(gui, "skill");
		With<UIImageButton>(gui, "skill");
		foreach (GameObject skill in gui.skill) Child(skill, "Background").AddComponent<UISprite>();
		gui.happySprite.gameObject.AddComponent<UISlicedSprite>();
		gui.moneySprite.gameObject.AddComponent<UISlicedSprite>();
		// The star, bonus money and close sign arrays join the list and are deactivated item by
		// item.
		List<GameObject> hidden = new List<GameObject> { gui.dialogPanel, gui.pausePanel, gui.confirmPanel, gui.fxStopTime, gui.blackFadeScreen, gui.loadingImg };
		hidden.AddRange(gui.closeSign);
		hidden.AddRange(gui.star);
		hidden.AddRange(gui.uiBonusMoney);
		foreach (GameObject go in hidden) go.SetActive(false);

		GameObject tida = GamePoint("Tida", 0, 10, null);
		tida.AddComponent<Animation>();
		tida.AddComponent<AudioSource>();
		GameObject body = Child(tida, "TidaBody");
		// Hips and Head are children of TidaBody, the object every costume names as its
		// targetName.
		body.AddComponent<SkinnedMeshRenderer>().bones = new[] { Child(body, "Hips").transform, Child(body, "Head").transform };
		PlayerControl player = tida.AddComponent<PlayerControl>();
		player.charSetting.Speed = 8;
		// Chained assignment: each of these four clear times is 2, as are the four on the next
		// line.
		player.timeClearCounter = player.timeClearShelf = player.timeClearAskInfo = player.timeClearDelivery = 2;
		player.timeClearCrying = player.timeClearSitting = player.timeClearRunning = player.timeClearTalking = 2;
		player.headItems = GameCostumes("Hat");
		player.bodyItems = GameCostumes("Body");
		player.shoesItems = GameCostumes("Shoes");
		player.accItems = GameCostumes("Acc");
		(player.activeTouchScreen = new GameObject("TouchMarker").AddComponent<ActiveTouchScreen>()).gameObject.SetActive(false);
		// Last, so Fill keeps the costumes and touch marker and only adds two tidaTex placeholders
		// and other unset fields.
		Fill(player, new Dictionary<string, int> { { "tidaTex", 2 } });
	}

	// A point of the store at x,z (on the floor), tagged, under a parent or at the root.
	static GameObject GamePoint(string name, float x, float z, string tag, GameObject parent = null)
	{
		// Position is set in world space after parenting, so a parent's position does not shift
		// the point.
		GameObject go = parent == null ? new GameObject(name) : Child(parent, name);
		go.transform.position = new Vector3(x, 0, z);
		if (tag != null) go.tag = tag;
		return go;
	}

	// A collider of that footprint and height standing on the floor, on or off (points open when a customer is there).
	static GameObject GameBox(GameObject go, float width, float depth, float height, bool on)
	{
		BoxCollider box = go.AddComponent<BoxCollider>();
		box.size = new Vector3(width, height, depth);
		// Centring at half the height puts the box's bottom on the object's y, e.g. a 1.5 high
		// desk spans y 0 to 1.5.
		box.center = new Vector3(0, height / 2, 0);
		box.enabled = on;
		return go;
	}

	// A desk the player taps: her stand point behind it, and the customers' queue of five in front of it.
	static void GameDesk(GameObject desk, bool queue)
	{
		Vector3 at = desk.transform.position;
		StandPointControl control = GameBox(desk, 4, 2, 1.5f, true).AddComponent<StandPointControl>();
		control.standPlayerPoint = GamePoint("PlayerPoint", at.x, at.z + 2, null, desk);
		control.standPoint = new List<StandPoint>();
		GameObject checker = queue ? Child(desk, "CounterChecker") : null;
		// With a queue, point i is 2.5*i toward -z: for the Counter at z 8 the five points are at
		// z 5.5, 3, 0.5, -2 and -4.5.
		for (int i = 1; queue && i <= 5; i++)
		{
			StandPoint point = new StandPoint();
			point.setStandPoint(GamePoint("NPCStandPoint" + i, at.x, at.z - 2.5f * i, null, checker));
			control.standPoint.Add(point);
		}
	}

	// A customer prefab: the scripts, its back point, neck, book, heart and emotion, and what its kind carries.
	static GameObject GameNpc(string npcName, GameObject moneyText, GameObject heartEffect)
	{
		return EngineHost.Prefab(npcName, root =>
		{
			NPCControl npc = root.AddComponent<NPCControl>();
			NPCCharacter character = root.AddComponent<NPCCharacter>();
			root.AddComponent<CharacterBehaviour>().charSetting.Speed = 5;
			root.AddComponent<Animation>();
			root.AddComponent<AudioSource>();
			npc.npcName = npcName;
			npc.npcChar = character;
			character.npc = npc;
			npc.backPoint = GamePoint("BackPoint", 0, -1, null, root);
			npc.character = Child(root, "Character").transform;
			npc.neck = Child(npc.character.gameObject, "Neck").transform;
			npc.book = Child(root, "Book");
			npc.pointer = Child(root, "Pointer");
			npc.moodGate = Child(root, "Mood").AddComponent<TextMesh>();
			npc.moneyText = moneyText;
			npc.heartEffect = heartEffect;
			GameObject heart = Child(root, "Heart"), emo = Child(root, "Emotion");
			heart.AddComponent<GUITexture>();
			(npc.heart = heart.AddComponent<NPCHeart>()).npc = root.transform;
			emo.AddComponent<GUITexture>();
			(npc.emo = emo.AddComponent<NPCEmotion>()).npc = root.transform;
			npc.emo.tex = new Texture[6];
			npc.emo.balloon = Child(root, "Balloon").AddComponent<GUITexture>();
			// Only these three kinds get extra children; every other kind has none.
			if (npcName == "DeliverMan")
			{
				character.boxInHand = Child(root, "Box");
				character.boxAnimation = Child(root, "OpenBox");
			}
			if (npcName == "Talking") character.phone = Child(root, "Phone");
			if (npcName == "Crying") (character.baby = Child(root, "Baby")).AddComponent<Animation>();
		});
	}

	// Costume prefabs Hat1..3 (Body, Shoes, Acc): skinned to Tida's bones by name; accessories hang on her instead.
	static GameObject[] GameCostumes(string kind)
	{
		GameObject[] items = new GameObject[3];
		for (int i = 0; i < 3; i++)
			items[i] = EngineHost.Prefab(kind + (i + 1), item =>
			{
				PlayerEquipment equipment = item.AddComponent<PlayerEquipment>();
				equipment.targetName = "TidaBody";
				// Only accessories skip copying bones.
				equipment.isCopyBones = kind != "Acc";
				item.AddComponent<SkinnedMeshRenderer>().bones = new[] { Child(item, "Head").transform };
			});
		return items;
	}
}
