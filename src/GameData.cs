/*
 * The XML containers DataManager reads and saves (profiles from Template/ or Data/, configs from Config/),
 * in the pattern of SollaliaAsset.cs; the shared Init/GetXML/UpdateForType sit in XmlContainer.
 */
using System.Collections.Generic;
using System.Xml;
using System.Xml.Serialization;
using System.IO;
using System;
using System.Reflection;

/// <summary>
/// Base of the containers in this file, each declared as Name : XmlContainer&lt;Name&gt;, so T is
/// the subclass itself. Init parses into a fresh T and copies its fields onto this instance, and
/// GetXML writes this instance out as a T.
/// </summary>
public class XmlContainer<T> where T : XmlContainer<T>
{
	/// <summary>
	/// Does nothing; the object keeps what its field initializers set, such as empty lists and
	/// zeros.
	/// </summary>
	public void Init()
	{
	}
	/// <summary>
	/// Loads xml into this existing object: the serializer builds a separate T and UpdateForType
	/// copies its fields across, so code already holding this reference sees the loaded values.
	/// </summary>
	public void Init(string xml)
	{
		XmlSerializer serializer = new XmlSerializer(typeof(T));
		XmlReaderSettings settings = new XmlReaderSettings();
		// A null resolver keeps the reader from fetching external DTDs or entities the text points
		// to.
		settings.XmlResolver = null;
		// Malformed text, or a root element other than T's XmlRoot, makes Deserialize throw
		// InvalidOperationException before any field is copied, leaving this object unchanged.
		T container = serializer.Deserialize(XmlReader.Create(new StringReader(xml), settings)) as T;
		// The cast holds because each subclass names itself as T; a class declaring some other T
		// would throw InvalidCastException here.
		UpdateForType(typeof(T), container, (T)this);
	}

	public string GetXML()
	{
		XmlSerializer serializer = new XmlSerializer(typeof(T));
		StringWriter textWriter = new StringWriter();
		// Uses T's attribute mapping, so a ShopProfile with myMoney 5 writes a Money element
		// holding 5 under a ShopProfile root; a StringWriter reports UTF-16, so the declaration
		// says utf-16.
		serializer.Serialize(textWriter, this);
		return textWriter.ToString();
	}

	public void UpdateForType(Type type, T source, T destination)
	{
		// Copies each instance field that type declares, public or not, by reference, so lists end
		// up shared with source rather than cloned.
		FieldInfo[] fields = type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
		foreach (FieldInfo field in fields)
		{
			field.SetValue(destination, field.GetValue(source));
		}
	}
}
//-------------------------------------------------------
[System.Serializable]
[XmlRoot("ShopProfile")]
public class ShopProfile : XmlContainer<ShopProfile>
{
	/// <summary>
	/// Saved files use the element names, not the field names. A field can be renamed freely, but
	/// renaming an element leaves older files' value at 0, since unknown elements are skipped.
	/// </summary>
	[XmlElement("Money")]
	public int myMoney;
	[XmlElement("Happy")]
	public int myHappy;
	[XmlElement("Jewel")]
	public int myJewel;
	[XmlArray("Equipments"), XmlArrayItem("Equipment")]
	public List<Equipment> equipments = new List<Equipment>();
	[XmlArray("StoreAccessories"), XmlArrayItem("StoreAccessory")]
	public List<StoreAccessories> storeAccessories = new List<StoreAccessories>();
	[XmlArray("SpecialItems"), XmlArrayItem("SpecialItem")]
	public List<SpecialItem> specialItem = new List<SpecialItem>();

	/// <summary>
	/// Replaces equipments and storeAccessories with fresh lists, so earlier Status and HasItem
	/// values are lost; specialItem is untouched. Entries follow argument order, each tagged by the
	/// list it came from, e.g. two heads then one body give Head, Head, Body; each shop item
	/// becomes a StoreAccessories with only its id.
	/// </summary>
	public void GenerateEquipmentXML(List<HeadList> head, List<BodyList> body, List<ShoesList> shoes, List<AccList> acc, List<ShopItemList> items)
	{
		equipments = new List<Equipment>();
		foreach (HeadList e in head) equipments.Add(new Equipment(e.Name.name, "Head"));
		foreach (BodyList e in body) equipments.Add(new Equipment(e.Name.name, "Body"));
		foreach (ShoesList e in shoes) equipments.Add(new Equipment(e.Name.name, "Shoes"));
		foreach (AccList e in acc) equipments.Add(new Equipment(e.Name.name, "Acc"));
		storeAccessories = new List<StoreAccessories>();
		foreach (ShopItemList e in items) storeAccessories.Add(new StoreAccessories { id = e.Name.name });
	}
}
//-------------------------------------------------------
[XmlRoot("StoryProfile")]
public class StoryProfile : XmlContainer<StoryProfile>
{
	[XmlArray("Stories"), XmlArrayItem("Story")]
	public List<Story> storyList = new List<Story>();
}
//-------------------------------------------------------
[XmlRoot("AchievementProfile")]
public class AchievementProfile : XmlContainer<AchievementProfile>
{
	[XmlArray("Achievements"), XmlArrayItem("Achievement")]
	public List<Achievement> achievementList = new List<Achievement>();
}
//-------------------------------------------------------
// Created by DataManager, never loaded nor read.
[XmlRoot("NpcPersonConfig")]
public class NpcPersonConfig : XmlContainer<NpcPersonConfig>
{
}
//-------------------------------------------------------
// Loaded from ActionEventConfig.xml; nothing reads it.
[XmlRoot("NpcEventConfig")]
public class NpcEventConfig : XmlContainer<NpcEventConfig>
{
}
//-------------------------------------------------------
[XmlRoot("NpcStageConfig")]
public class NpcStageConfig : XmlContainer<NpcStageConfig>
{
	[XmlArray("Stages"), XmlArrayItem("Stage")]
	public List<StageConfig> stageLevel = new List<StageConfig>();
}
//-------------------------------------------------------
[System.Serializable]
[XmlRoot("ShopConfig")]
public class ShopConfig : XmlContainer<ShopConfig>
{
	[XmlArray("ShopItems"), XmlArrayItem("ShopItem")]
	public List<ShopItem> shopItems = new List<ShopItem>();
	[XmlArray("ShopAccessories"), XmlArrayItem("ShopAccessory")]
	public List<ShopItem> shopAccessories = new List<ShopItem>();
	[XmlArray("SpecialItems"), XmlArrayItem("SpecialItem")]
	public List<SpecialItems> specialItems = new List<SpecialItems>();

	/// <summary>
	/// Same walk as ShopProfile.GenerateEquipmentXML, but each entry keeps price and jewelPrice.
	/// The four equipment kinds all go into shopItems untagged, in argument order, and specialItems
	/// is left as it was.
	/// </summary>
	public void GenerateEquipmentXML(List<HeadList> head, List<BodyList> body, List<ShoesList> shoes, List<AccList> acc, List<ShopItemList> items)
	{
		shopItems = new List<ShopItem>();
		foreach (HeadList e in head) shopItems.Add(new ShopItem { id = e.Name.name, Price = e.price, JewelPrice = e.jewelPrice });
		foreach (BodyList e in body) shopItems.Add(new ShopItem { id = e.Name.name, Price = e.price, JewelPrice = e.jewelPrice });
		foreach (ShoesList e in shoes) shopItems.Add(new ShopItem { id = e.Name.name, Price = e.price, JewelPrice = e.jewelPrice });
		foreach (AccList e in acc) shopItems.Add(new ShopItem { id = e.Name.name, Price = e.price, JewelPrice = e.jewelPrice });
		shopAccessories = new List<ShopItem>();
		foreach (ShopItemList e in items) shopAccessories.Add(new ShopItem { id = e.Name.name, Price = e.price, JewelPrice = e.jewelPrice });
	}
}
//-------------------------------------------------------
[XmlRoot("NpcConfig")]
public class NpcConfig : XmlContainer<NpcConfig>
{
	[XmlArray("Persons"), XmlArrayItem("Person")]
	public List<NpcPerson> personConfigList = new List<NpcPerson>();
}
//-------------------------------------------------------
[XmlRoot("ItemConfig")]
public class ItemConfig : XmlContainer<ItemConfig>
{
	[XmlArray("Items"), XmlArrayItem("Item")]
	public List<Item> Items = new List<Item>();
}
//-------------------------------------------------------
[XmlRoot("LevelNameConfig")]
public class LevelNameConfig : XmlContainer<LevelNameConfig>
{
	[XmlArray("Weeks"), XmlArrayItem("Week")]
	public List<Week> weeks = new List<Week>();
}
//-------------------------------------------------------
[XmlRoot("DialogConfig")]
public class DialogConfig : XmlContainer<DialogConfig>
{
	[XmlArray("Dialogs"), XmlArrayItem("Dialog")]
	public List<Dialog> dialog = new List<Dialog>();
}
//-------------------------------------------------------
[XmlRoot("LevelConfig")]
public class LevelConfig : XmlContainer<LevelConfig>
{
	[XmlArray("Levels"), XmlArrayItem("Level")]
	public List<CharacterLevel> levels = new List<CharacterLevel>();
}
//-------------------------------------------------------
// Loaded from AppConfig.xml; nothing reads it.
[XmlRoot("AppConfig")]
public class AppConfig : XmlContainer<AppConfig>
{
}
