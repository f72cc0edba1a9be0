/*
 * Holds one level-table row, filled by XmlSerializer from the attributes id, exp, ability and
 * addition of a single XML element.
 */
using System.Xml;
using System.Xml.Serialization;
using UnityEngine;


public class CharacterLevel
{
	
	[XmlAttribute("id")]
    public int id;
	[XmlAttribute("exp")]
	public int exp;
	[XmlAttribute("ability")]
	public string ability;
	[XmlAttribute("addition")]
	public int addition;

    /// <summary>
    /// XmlSerializer needs this public parameterless constructor to create instances while reading.
    /// </summary>
    public CharacterLevel() {}

    public CharacterLevel(int _id, int _exp, string _ability, int _addition)
    {
        id = _id;
        exp = _exp;
        ability = _ability;
        addition = _addition;
    }
}
