/*
 * Spawns the costume prefabs once and parents them to this object, aiming each one's
 * PlayerEquipment at costumeTarget. On each enable it can play "talk" with a cross-fade and then
 * queue "stand2".
 */
using UnityEngine;

public class TidaTutorial : MonoBehaviour {
	public Animation tida;
	public GameObject[] costume;
	public GameObject costumeTarget;

	public bool isPlayAnimation=true;
	private bool isCostumeCreated;
	// Use this for initialization
	void OnEnable(){
		// The flag keeps re-enabling from spawning the costumes again.
		if(costume!=null && !isCostumeCreated){
			isCostumeCreated=true;
			foreach(GameObject prefab in costume){
				
				GameObject costumeObject=(GameObject)Instantiate(prefab);
				costumeObject.GetComponentInChildren<PlayerEquipment>().SetTarget(costumeTarget);
				costumeObject.transform.parent=this.transform;
			}
		}
		if(isPlayAnimation){
			PlayAnimation();
		}
	}
	
	public void PlayAnimation(){
		tida.CrossFade("talk",0.1f);
		tida.PlayQueued("stand2");
	}
}
