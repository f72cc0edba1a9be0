using UnityEngine;

public class MoneyRewardInGame : MonoBehaviour {
	
	// Use this for initialization
	void Awake () {
		Destroy(gameObject, 2);
	}
	void Start ()
	{
		var tida = GameObject.Find("Tida");
		transform.position = tida.transform.position + new Vector3(0, 1.5f, 0);
	}
	// Update is called once per frame
	void Update () {
		transform.Translate (0,Time.deltaTime,0);
	}
}
