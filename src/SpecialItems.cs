/*
 * Holds one special shop item: its id comes from an XML attribute, while Price and JewelPrice come
 * from child elements.
 */
using System.Xml;
using System.Xml.Serialization;
using UnityEngine;


public class SpecialItems
{
	
	[XmlAttribute("id")]
    public string id;

	[XmlElement("Price")]
	public int Price;
	[XmlElement("JewelPrice")]
	public int JewelPrice;

    public SpecialItems() {}

    public SpecialItems(string aID, int _price, int _jprice)
    {
        id = aID;
        Price = _price;
		JewelPrice = _jprice;
    }
}
