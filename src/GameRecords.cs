/*
 * The element records of the game's XML containers (profiles and configs); values are attributes.
 */
using System.Xml.Serialization;

/// <summary>
/// Every value is an attribute of one element, so a missing one reads as 0 or null; the Tutorial,
/// GetBonus, Show and RemoveAd values are ints, not bools, so files hold digits for them.
/// </summary>
public class Profile
{
	[XmlAttribute] public int Sound;
	[XmlAttribute] public string Language;
	[XmlAttribute] public int Level;
	[XmlAttribute] public int Speed;
	[XmlAttribute] public int Solve;
	[XmlAttribute] public int Serve;
	[XmlAttribute] public int Money;
	[XmlAttribute] public int LevelSpeed;
	[XmlAttribute] public int LevelSolve;
	[XmlAttribute] public int LevelServe;
	[XmlAttribute] public int LevelMoney;
	[XmlAttribute] public int TutorialMenu;
	[XmlAttribute] public int TutorialShop;
	[XmlAttribute] public int TutorialSocial;
	[XmlAttribute] public int GetBonusMenu;
	[XmlAttribute] public int GetBonusShop;
	[XmlAttribute] public int GetBonusSocial;
	[XmlAttribute] public int RemoveAd;
	[XmlAttribute] public int ShowCheerLogin;
	[XmlAttribute] public int ShowRateThis;
	[XmlAttribute] public int ShowCheerPopUp;
	[XmlAttribute] public int CountingLowScore;
}

public class Text
{
	/// <summary>
	/// ID is an attribute while EN and TH are child elements of the same element; that element's
	/// own name comes from whatever field or array item holds the Text.
	/// </summary>
	[XmlAttribute("ID")] public string ID;
	[XmlElement("EN")] public string EN;
	[XmlElement("TH")] public string TH;

	/// <summary>
	/// XmlSerializer creates instances through the parameterless constructor, so this one must stay
	/// beside the field-setting one; Level, Achievement and Equipment keep one for the same reason.
	/// </summary>
	public Text() {}

	public Text(string _id, string _en, string _th)
	{
		ID = _id;
		EN = _en;
		TH = _th;
	}
}

public class Level
{
	[XmlAttribute] public int id;
	[XmlAttribute] public int Score;
	[XmlAttribute] public int Star;
	/// <summary>
	/// Unlock is a string here, while Week.Unlock is an int.
	/// </summary>
	[XmlAttribute] public string Unlock;

	public Level() {}

	public Level(int _id, int _score, int _star, string _unlock)
	{
		id = _id;
		Score = _score;
		Star = _star;
		Unlock = _unlock;
	}
}

public class Story
{
	[XmlAttribute] public int id;
	[XmlAttribute] public int hasPass;
}

public class Achievement
{
	[XmlAttribute] public string id;
	/// <summary>
	/// XmlSerializer writes and parses floats without regard to the device's culture, so 0.5 is
	/// always written as 0.5.
	/// </summary>
	[XmlAttribute] public float progress;

	public Achievement() {}

	public Achievement(string _id, float _progress)
	{
		id = _id;
		progress = _progress;
	}
}

public class Equipment
{
	[XmlAttribute] public string id;
	[XmlAttribute] public string Type;
	[XmlAttribute] public int Status;
	[XmlAttribute] public int HasItem;

	public Equipment() {}

	/// <summary>
	/// Leaves Status and HasItem at 0, so the entries GenerateEquipmentXML makes start with both at
	/// 0.
	/// </summary>
	public Equipment(string _id, string _type)
	{
		id = _id;
		Type = _type;
	}
}

public class StoreAccessories
{
	[XmlAttribute] public string id;
	[XmlAttribute] public int HasItem;
	[XmlAttribute] public int HasTutorial;
}

public class SpecialItem
{
	[XmlAttribute] public string id;
	[XmlAttribute] public int HasItem;
}

// The same record as SpecialItems: id attribute, Price and JewelPrice elements.
public class ShopItem : SpecialItems
{
}

public class Item
{
	[XmlAttribute] public string id;
	[XmlAttribute] public int Happy;
	[XmlAttribute] public int Speed;
	[XmlAttribute] public int Solve;
	[XmlAttribute] public int Serve;
	[XmlAttribute] public int Money;
}

public class Dialog
{
	[XmlAttribute] public string id;
	[XmlAttribute] public string NPC;
}

public class Week
{
	[XmlAttribute] public int Unlock;
}

/// <summary>
/// An attribute whose text does not parse as the field's type, such as 1.5 for the int Type or a
/// blank for a float, makes the whole config load throw.
/// </summary>
public class NpcPerson
{
	[XmlAttribute] public string Name;
	[XmlAttribute] public int Type;
	[XmlAttribute] public int AskInfoPercentage;
	[XmlAttribute] public int AskBookPercentage;
	[XmlAttribute] public int LeaveStorePercentage;
	[XmlAttribute] public int BuyBookPercentage;
	[XmlAttribute] public float StartMood;
	[XmlAttribute] public float DecreaseMoodRate;
	[XmlAttribute] public float DecreaseMoodTime;
	[XmlAttribute] public float ReadingTime;
	[XmlAttribute] public float PlayingTime;
	[XmlAttribute] public int HappyBonusPoint1;
	[XmlAttribute] public int HappyBonusPoint2;
	[XmlAttribute] public int HappyBonusPoint3;
	[XmlAttribute] public int HappyBonusPoint4;
	[XmlAttribute] public int HappyBonusPoint5;
	[XmlAttribute] public int HappyBonusPoint6;
	[XmlAttribute] public int HappyBonusPoint7;
	[XmlAttribute] public int DeliveryBonusPoint;
	[XmlAttribute] public int DisturbBonusPoint;
	[XmlAttribute] public int MinMoney;
	[XmlAttribute] public int MaxMoney;
	[XmlAttribute] public float DisturbingTime;
	[XmlAttribute] public float DisturbTimeRate;
	[XmlAttribute] public int DisturbingRate;
}

public class StageConfig
{
	[XmlAttribute] public int Level;
	[XmlAttribute] public float GameTime;
	[XmlAttribute] public int MaximumNPC;
	/// <summary>
	/// The initializer is only a default: XmlSerializer starts from it and overwrites it when the
	/// attribute is present, so a stage without Tutorial reads "none".
	/// </summary>
	[XmlAttribute] public string Tutorial = "none";
	/// <summary>
	/// This field and the four after it have no Xml attribute, so each is a child element named
	/// after the field (createTime, Star, stageTarget, npcNormal, npcDisturb) with its values as
	/// attributes; the initializers keep a stage lacking one from holding null.
	/// </summary>
	public CreateTime createTime = new CreateTime();
	public StarPoint Star = new StarPoint();
	public StageTarget stageTarget = new StageTarget();
	public NPCNormal npcNormal = new NPCNormal();
	public NPCDisturb npcDisturb = new NPCDisturb();
}

public class CreateTime
{
	[XmlAttribute] public float Minimum;
	[XmlAttribute] public float Maximum;
}

public class StarPoint
{
	[XmlAttribute] public int Level1;
	[XmlAttribute] public int Level2;
	[XmlAttribute] public int Level3;
}

public class StageTarget
{
	[XmlAttribute] public int Money;
	[XmlAttribute] public int Happy;
}

public class NPCNormal
{
	/// <summary>
	/// Each is an int attribute, 0 when the stage's npcNormal element omits it.
	/// </summary>
	[XmlAttribute] public int Boy;
	[XmlAttribute] public int Girl;
	[XmlAttribute] public int StudentBoy;
	[XmlAttribute] public int StudentGirl;
	[XmlAttribute] public int BusinessMan;
	[XmlAttribute] public int HouseWife;
	[XmlAttribute] public int GrandMa;
	[XmlAttribute] public int UniBoy;
	[XmlAttribute] public int UniGirl;
}

public class NPCDisturb
{
	[XmlAttribute] public int DeliverMan;
	[XmlAttribute] public int Crying;
	[XmlAttribute] public int Talking;
	[XmlAttribute] public int Sitting;
	[XmlAttribute] public int Kid;
	[XmlAttribute] public int Santa;
}
