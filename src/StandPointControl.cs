/*
 * Hands out stand points from a list: getAvailableStandPoint claims the first free one by marking
 * it unavailable, or returns null when none is free. hasAvailableStandPoint only checks and claims
 * nothing. A point becomes free again only through setAvailable(true).
 */
using UnityEngine;
using System.Collections.Generic;

public class StandPointControl : MonoBehaviour {
	public GameObject standPlayerPoint;
	
	
	public List<StandPoint> standPoint;
	
	public StandPoint getAvailableStandPoint(){
		foreach(StandPoint temp in standPoint){
			if(temp.isAvailable()){
				temp.setAvailable(false);
				return temp;
			}
		}
		return null;
	}
	
	public bool hasAvailableStandPoint(){
		foreach(StandPoint point in standPoint){
			if(point.isAvailable()){
				return true;
			}
		}
		return false;
	}
}

public class StandPoint{
	public GameObject standPoint;
	public bool available=true;
	
	public GameObject getStandPoint(){
		return standPoint;
	}
	
	public void setStandPoint(GameObject standPoint){
		this.standPoint=standPoint;
	}
	
	public bool isAvailable(){
		return available;
	}
	public void setAvailable(bool available){
		this.available=available;
	}
}
