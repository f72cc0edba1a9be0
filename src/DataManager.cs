/*
 * Keeps all game configuration and player profile data in static fields that any script can read
 * once loading is done. The first instance's Awake creates an empty object for each config and
 * profile and fixes the save folder under the persistent data path. LoadData must follow it:
 * config text comes only from Resources, while each profile comes from a saved file if one exists
 * and from a bundled template if not. SaveProfile writes the profiles back under the same file
 * names, and ResetProfile deletes the saved files and loads again. The private handlers take
 * string replies from the hosting web page.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// Only the first instance stays alive across scene loads, so the statics are filled once.
/// </summary>
public class DataManager : MonoBehaviour {
    [HideInInspector]
    public static ShopProfile		shopProfile;
    [HideInInspector]
    public static LevelProfile		levelProfile;
    [HideInInspector]
    public static StoryProfile 		storyProfile;
    [HideInInspector]
    public static AchievementProfile achievement;
		
	[HideInInspector]
	public static NpcPersonConfig	npcPersonConfig;
	[HideInInspector]
	public static NpcEventConfig	npcEventConfig;
	[HideInInspector]
	public static NpcStageConfig		npcStageConfig;
    [HideInInspector]
    public static ShopConfig		shopConfig;
    [HideInInspector]
    public static NpcConfig			npcConfig;
    [HideInInspector]
    public static ItemConfig		itemConfig;
	[HideInInspector]
	public static LevelNameConfig	levelNameConfig;
    [HideInInspector]
    public static DialogConfig		dialogConfig;
    [HideInInspector]
    public static LevelConfig		levelConfig;
	[HideInInspector]
	public static AppConfig			appConfig;

	[HideInInspector]
	public static PlayerProfile	player = null;
    [HideInInspector]
    public static string			fbId;
    [HideInInspector]
    public static bool				IsLoaded;
    private static string			dataPath;
    private static string			debugMsg;
    private static DataManager	instance;
	
	void Awake() {
		// A second copy, such as one in a scene that is loaded again, switches itself off and
		// keeps the existing data.
		if (instance != null) {
			enabled = false;
			return;
		}
		
		DontDestroyOnLoad(gameObject);
		instance = this;
		
        shopProfile 		= new ShopProfile();
		player 				= new PlayerProfile();
		storyProfile 		= new StoryProfile();
		levelProfile 		= new LevelProfile();
		achievement			= new AchievementProfile();
		npcPersonConfig	 	= new NpcPersonConfig();
		npcEventConfig	 	= new NpcEventConfig();
		npcStageConfig	 	= new NpcStageConfig();
		shopConfig	 		= new ShopConfig();
		npcConfig		 	= new NpcConfig();
		itemConfig		 	= new ItemConfig();
		levelNameConfig 	= new LevelNameConfig();
		dialogConfig		= new DialogConfig();
		levelConfig			= new LevelConfig();
		appConfig				= new AppConfig();

		// Every profile read, write and delete resolves against this folder, so nothing that
		// touches files may run before Awake.
		dataPath 			= System.IO.Path.Combine(Application.persistentDataPath, "Data");
	}
	
	//Load config and profile file
	public static void LoadData () {
		// Config is read before profiles, and IsLoaded turns true only once both have run without
		// throwing.
		LoadConfig();
		LoadProfile();
		IsLoaded = true;
	}
	
	//Save profile
    public static void SaveData () {
		SaveProfile();
    }

    public static void ResetData() {
        ResetProfile();
    }
	
	//Load config and profile from XML ( Resource or File )
    public static void LoadConfig () {
        // Each name loses its extension and is loaded from Resources, so "NpcConfig.xml" reads the
        // asset "Config/NpcConfig".
        string config = ReadConfig("ActionEventConfig.xml");
        npcEventConfig.Init(config);

        config = ReadConfig("NpcStageConfig.xml");
        npcStageConfig.Init(config);

		config = ReadConfig("NpcConfig.xml");
        npcConfig.Init(config);
		
		config = ReadConfig("ShopConfig.xml");
        shopConfig.Init(config);
		
		config = ReadConfig("LevelNameConfig.xml");
        levelNameConfig.Init(config);
		
		config = ReadConfig("DialogConfig.xml");
        dialogConfig.Init(config);
		
		config = ReadConfig("ItemConfig.xml");
        itemConfig.Init(config);
		
		config = ReadConfig("LevelConfig.xml");
        levelConfig.Init(config);
		
		config = ReadConfig("AppConfig.xml");
		appConfig.Init(config);
    }

    public static void LoadProfile() {
        // The file names here must match those in SaveProfile, or a saved profile would never be
        // found and its template would load instead.
        string profile = ReadProfile("playerprofile.xml");
        player.Init(profile);

		profile = ReadProfile("LevelProfile.xml");
		levelProfile.Init(profile);
		
		profile = ReadProfile("ShopProfile.xml");
		shopProfile.Init(profile);
		
		profile = ReadProfile("StoryProfile.xml");
		storyProfile.Init(profile);
		
		profile = ReadProfile("AchievementProfile.xml");
		achievement.Init(profile);
    }

    public static void SaveProfile() {
        // Each StreamWriter replaces the whole file with the object's current XML, and the folder
        // is created on the first save.
        if (!System.IO.Directory.Exists(dataPath)) {
            System.IO.Directory.CreateDirectory(dataPath);
        }

        System.IO.StreamWriter sw = new System.IO.StreamWriter(System.IO.Path.Combine(dataPath, "playerprofile.xml"));
        sw.Write(player.GetXML());
        sw.Close();
		
		sw = new System.IO.StreamWriter(System.IO.Path.Combine(dataPath, "LevelProfile.xml"));
		sw.Write(levelProfile.GetXML());
		sw.Close();
		
		sw = new System.IO.StreamWriter(System.IO.Path.Combine(dataPath, "ShopProfile.xml"));
		sw.Write(shopProfile.GetXML());
		sw.Close();
		
		sw = new System.IO.StreamWriter(System.IO.Path.Combine(dataPath, "StoryProfile.xml"));
		sw.Write(storyProfile.GetXML());
		sw.Close();
		
		sw = new System.IO.StreamWriter(System.IO.Path.Combine(dataPath, "AchievementProfile.xml"));
		sw.Write(achievement.GetXML());
		sw.Close();
    }

    public static void ClearProfile(string profileName) {
        // The caller passes a name without ".xml", for example "ShopProfile" becomes
        // <dataPath>/ShopProfile.xml, and after deletion the next load falls back to that
        // profile's template.
        if (System.IO.File.Exists(dataPath + '/' + profileName + ".xml")) {
            System.IO.File.Delete(dataPath + '/' + profileName + ".xml");
        }
    }
	
	//Reset game profiles
    public static void ResetProfile() {
        // Only files directly in the data folder are deleted. The reload then rebuilds every
        // profile from its template, but nothing is saved until SaveProfile runs.
        System.IO.DirectoryInfo di = new System.IO.DirectoryInfo(dataPath);
        if (di.Exists) {
            foreach (System.IO.FileInfo file in di.GetFiles()) {
                file.Delete();
            }
        }

        LoadProfile();
    }

    private static void SaveProfileHandler(string data) {
        debugMsg = data;
    }

    private static void AddPlayerHandler(string data) {
        debugMsg = data;
        SaveProfile();
    }

    private static void DeletePlayerHandler(string data) {
        debugMsg = data;
        LoadProfile();
    }

    private static void LoadProfileHandler(string data) {
        // The literal text "null" means the page found no stored row. The player is set up from
        // the local file or template, and a new row is inserted with the Facebook id, whose single
        // quotes are doubled so the SQL string literal stays closed.
        if (data == "null") {
            string profile = ReadProfile("playerprofile.xml");
            player.Init(profile);

            string safeFbId = (fbId ?? string.Empty).Replace("'", "''");
            // The last argument names the static handler that receives the reply, and that handler
            // then saves the profiles.
            Application.ExternalCall("executeSQL", "INSERT INTO xml (fbid) VALUES('" + safeFbId + "')", "false", "AddPlayerHandler");
        }
        else {
            // Otherwise the reply is JSON whose "DataReturn" list holds rows, and each row's key
            // "0" holds profile XML. Init runs once per row, in order.
            IDictionary json = MiniJSONDecode.Json.Deserialize(data) as IDictionary;
            IList dataReturn = json["DataReturn"] as IList;
            foreach (IDictionary item in dataReturn) {
                string profile = (string)item["0"];
                player.Init(profile);
            }
        }
    }
	
	//Read profile (from resources file or a file in sim)
    private static string ReadProfile(string fileName) {
        // A saved file wins over the bundled copy, for example LevelProfile.xml is read from the
        // data folder if present, otherwise from the asset "Template/LevelProfile".
        if (System.IO.File.Exists(System.IO.Path.Combine(dataPath, fileName))) {
            System.IO.StreamReader sr = new System.IO.StreamReader(System.IO.Path.Combine(dataPath, fileName));
            string data = sr.ReadToEnd();
            sr.Close();

            return data;
        }

        string key = fileName.Substring(0, fileName.LastIndexOf('.'));
        // The name must contain a dot and a matching text asset must exist, because a missing
        // asset leaves nothing to read text from.
        TextAsset data2 = Resources.Load("Template/" + key) as TextAsset;
        return data2.text;
    }
	
	//Read config file (from resources)
    private static string ReadConfig (string fileName) {
        string key = fileName.Substring(0, fileName.LastIndexOf('.'));
        TextAsset data = Resources.Load("Config/" + key) as TextAsset;
        return data.text;
    }	
}
