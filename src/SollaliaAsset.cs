/*
 * Three XML-backed containers, for player profiles, localized text and levels, each hold one list
 * and share the same load and save pattern. Init(string) parses XML text into a temporary
 * instance, then UpdateForType copies that instance's fields onto the current object, so code
 * already holding this object sees the loaded data. GetXML serializes the current object back into
 * XML text. Of the parameterless Init methods, only LocalizeData's adds anything.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Xml;
using System.Xml.Serialization;
using System.IO;
using System;
using System.Reflection;
//----------------------------------------------------------
[XmlRoot("PlayerProfile")]
public class PlayerProfile
{
	/// <summary>
	/// Serialized as a Players element with one Profile child per entry; this list is replaced
	/// wholesale when Init(string) loads XML.
	/// </summary>
	[XmlArray("Players"), XmlArrayItem("Profile")]
	public List<Profile> profile = new List<Profile>();

    public PlayerProfile()
    {
    }
    //-------------------------------------------    
    public void Init()
    {
    }
    public void Init(string xml)
    {
        XmlSerializer serializer = new XmlSerializer(typeof(PlayerProfile));
        XmlReaderSettings settings = new XmlReaderSettings();
        // With no resolver, the reader does not fetch external resources the XML refers to.
        settings.XmlResolver = null;
        PlayerProfile container = serializer.Deserialize(XmlReader.Create(new StringReader(xml), settings)) as PlayerProfile;
          // Copying fields onto this, instead of returning the new object, keeps the caller's
          // existing instance.
          UpdateForType(typeof(PlayerProfile), container, this);   
    }

    public string GetXML()
    {
        XmlSerializer serializer = new XmlSerializer(typeof(PlayerProfile));
        StringWriter textWriter = new StringWriter();
        // Because the target is a StringWriter, the XML declaration names UTF-16 as the encoding.
        serializer.Serialize(textWriter, this);
        return textWriter.ToString();
    }

    public void UpdateForType(Type type, PlayerProfile source, PlayerProfile destination)
    {
        // Both public and non-public instance fields are copied, so any field added later is
        // picked up without changing this method.
        FieldInfo[] fields = type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
        foreach (FieldInfo field in fields)
        {
            // Reference assignment: destination ends up sharing the source's list, and its
            // previous list is dropped, not merged.
            field.SetValue(destination, field.GetValue(source));
        }
    }
}
//-------------------------------------------------------
[XmlRoot("LocalizeData")]
public class LocalizeData
{
	/// <summary>
	/// Serialized as a List element holding Text children.
	/// </summary>
	[XmlArray("List"), XmlArrayItem("Text")]
	public List<Text> textList = new List<Text>();
    
    public LocalizeData()
    {    
    }       
    //-------------------------------------------    
    public void Init()
    {
        // Each call appends one more entry; calling it twice leaves two "welcome" items.
        textList.Add(new Text("welcome", "English", "Thai"));
    }
    public void Init(string xml)
    {
        XmlSerializer serializer = new XmlSerializer(typeof(LocalizeData));
        XmlReaderSettings settings = new XmlReaderSettings();
        settings.XmlResolver = null;
        LocalizeData container = serializer.Deserialize(XmlReader.Create(new StringReader(xml), settings)) as LocalizeData;
          // The loaded textList replaces any entry Init() added earlier.
          UpdateForType(typeof(LocalizeData), container, this);   
    }

    public string GetXML()
    {
        XmlSerializer serializer = new XmlSerializer(typeof(LocalizeData));
        StringWriter textWriter = new StringWriter();
        serializer.Serialize(textWriter, this);
        return textWriter.ToString();
    }

    public void UpdateForType(Type type, LocalizeData source, LocalizeData destination)
    {
        FieldInfo[] fields = type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
        foreach (FieldInfo field in fields)
        {
            field.SetValue(destination, field.GetValue(source));
        }
    }
}
//-------------------------------------------------------
[XmlRoot("LevelProfile")]
public class LevelProfile
{
	/// <summary>
	/// Serialized as a Levels element holding Level children.
	/// </summary>
	[XmlArray("Levels"), XmlArrayItem("Level")]
	public List<Level> levelList = new List<Level>();

    public LevelProfile()
    {
    }
    //-------------------------------------------    
    public void Init()
    {
    }
    public void Init(string xml)
    {
        XmlSerializer serializer = new XmlSerializer(typeof(LevelProfile));
        XmlReaderSettings settings = new XmlReaderSettings();
        settings.XmlResolver = null;
        LevelProfile container = serializer.Deserialize(XmlReader.Create(new StringReader(xml), settings)) as LevelProfile;
          // Replaces levelList with the parsed list by reference.
          UpdateForType(typeof(LevelProfile), container, this);   
    }

    public string GetXML()
    {
        XmlSerializer serializer = new XmlSerializer(typeof(LevelProfile));
        StringWriter textWriter = new StringWriter();
        serializer.Serialize(textWriter, this);
        return textWriter.ToString();
    }

    public void UpdateForType(Type type, LevelProfile source, LevelProfile destination)
    {
        FieldInfo[] fields = type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
        foreach (FieldInfo field in fields)
        {
            field.SetValue(destination, field.GetValue(source));
        }
    }
}
