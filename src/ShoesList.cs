/*
 * Serializable record pairing a shoe's scene object with its coin and jewel prices.
 */
using UnityEngine;

[System.Serializable]
public class ShoesList : System.Object {
	public GameObject Name;
	public int price;
	public int jewelPrice;
}
