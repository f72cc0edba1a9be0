/*
 * Record pairing a shop item's scene object with its coin and jewel prices.
 */
using UnityEngine;

public class ShopItemList : System.Object {
	/// <summary>
	/// Holds a GameObject reference, not a text name.
	/// </summary>
	public GameObject Name;
	public int price;
	public int jewelPrice;
}
