/*
 * Holds a reference to at most one NPC GameObject, set, cleared and read by callers.
 */
using UnityEngine;

public class NpcStandPoint : MonoBehaviour {
	
	GameObject npc;
	
	public void AddNPC (GameObject obj)
	{
		npc = obj;
	}
	
	public void RemoveNPC ()
	{
		npc = null;
	}
	
	public GameObject GetNPC ()
	{
		return npc;
	}
}
