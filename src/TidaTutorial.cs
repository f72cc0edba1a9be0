using UnityEngine;

public class TidaTutorial : MonoBehaviour {
	public Animation tida;
	public GameObject[] costume;
	public GameObject costumeTarget;

	public bool isPlayAnimation=true;
	private bool isCostumeCreated;
	// Use this for initialization
	void OnEnable(){
		if(costume!=null && !isCostumeCreated){
			isCostumeCreated=true;
			foreach(GameObject pet in costume){
				
				GameObject petPrefab=(GameObject)Instantiate(pet);
				petPrefab.GetComponentInChildren<PlayerEquipment>().SetTarget(costumeTarget);
				petPrefab.transform.parent=this.transform;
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
