/*
 * Animates the object's scale when it is enabled. It grows toward 72 by 80 for half a second, then
 * pulses within 72–90 by 80–100 for 29.5 seconds, then shrinks toward zero for half a second and
 * destroys the object, about 30.5 seconds in all. Each coroutine starts the next one.
 */
using UnityEngine;
using System.Collections;

public class StopTimeEffect : MonoBehaviour {
	bool scaleUp;
	bool scaleDown;
	bool pingPong;
	

	// Use this for initialization
	void OnEnable () {
		StartCoroutine(ScaleUp());
	}
	
	// Update is called once per frame
	void Update () {
		if(scaleUp){
			// Lerping by deltaTime * 5 each frame eases toward the target, so the scale only
			// approaches 72 by 80 within the half second.
			transform.SetLocalScaleX(Mathf.Lerp(transform.localScale.x,72,Time.deltaTime*5));
			transform.SetLocalScaleY(Mathf.Lerp(transform.localScale.y,80,Time.deltaTime*5));
		}
		if(scaleDown){
			transform.SetLocalScaleX(Mathf.Lerp(transform.localScale.x,0,Time.deltaTime*5));
			transform.SetLocalScaleY(Mathf.Lerp(transform.localScale.y,0,Time.deltaTime*5));
		}
		if(pingPong){
			// The pulse sets the scale directly, so it snaps from wherever the scale-up stopped.
			transform.SetLocalScaleX(72+Mathf.PingPong(Time.time*10,18));
			transform.SetLocalScaleY(80+Mathf.PingPong(Time.time*10,20));
		}
	}
	
	public IEnumerator ScaleUp(){
		scaleUp=true;
		yield return new WaitForSeconds(0.5f);
		scaleUp=false;
		StartCoroutine(PingPong());
	}
	
	public IEnumerator ScaleDown(){
		scaleDown=true;
		yield return new WaitForSeconds(0.5f);
		scaleDown=false;
		Destroy(gameObject);
	}
	
	public IEnumerator PingPong(){
		pingPong=true;
		yield return new WaitForSeconds(29.5f);
		pingPong=false;
		StartCoroutine(ScaleDown());
	}
}
