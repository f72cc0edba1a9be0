/*
 * On Start, and only when generateOnStart is set, passes the five inspector-edited lists to the
 * shop config, the shop profile, or both, according to the two flags. Each target goes through the
 * same three calls in the same order: GenerateEquipmentXML with the lists, then Init, then a debug
 * log of its GetXML result.
 */
using UnityEngine;
using System.Collections.Generic;

public class EquipmentGenerator : MonoBehaviour {
	public bool generateOnStart;
	public bool generateShopConfig;
	public bool generateShopProfile;
	[HideInInspector]
	public ShopConfig shopConfig;
	[HideInInspector]
	public ShopProfile shopProfile;
	public List<HeadList> headList = new List<HeadList> ();
	public List<BodyList> bodyList = new List<BodyList> ();
	public List<ShoesList> shoesList = new List<ShoesList> ();
	public List<AccList> accList = new List<AccList> ();
	public List<ShopItemList> shopItemList = new List<ShopItemList> ();

	void Start () {
		if (generateOnStart) {
			// The two flags are checked independently, so both targets can be built in one Start.
			if (generateShopConfig) {
				shopConfig.GenerateEquipmentXML (this.headList, this.bodyList, this.shoesList, this.accList, this.shopItemList);
				shopConfig.Init ();
				Debug.Log (shopConfig.GetXML ());
			}
			if (generateShopProfile) {
				shopProfile.GenerateEquipmentXML (this.headList, this.bodyList, this.shoesList, this.accList, this.shopItemList);
				shopProfile.Init ();
				Debug.Log (shopProfile.GetXML ());
			}
		}
	}
}


/// <summary>
/// One entry: a GameObject held in a field called Name, plus a price and a jewel price. BodyList
/// and AccList have the same shape.
/// </summary>
public class HeadList{
	public GameObject Name;
	public int price;
	public int jewelPrice;
}

public class BodyList{
	public GameObject Name;
	public int price;
	public int jewelPrice;
}

public class AccList{
	public GameObject Name;
	public int price;
	public int jewelPrice;
}
