/*
 * Draws a heart GUITexture at an NPC's feet in screen space and can pulse it as a warning.
 * WarnHeart starts the pulse, and StopWarnHeart and ChangeHeart end it and restore the cached
 * inset. LateUpdate applies size and position each frame. It hides the heart while the door is
 * closing, while time is paused, or after HideHeart.
 */
using UnityEngine;

public class NPCHeart : MonoBehaviour {
	public Transform npc;
	public Texture[] tex = new Texture[6];
	private GUITexture heart;
	private Camera cam;
	private Transform heartTrans;
	private Vector2 originCenter, originSize;
	private bool pingpong, hideHeart;
	private float ratio, pAdd, startTime;
	private GuiGameControl guiGameControl;
	// Use this for initialization
	void Start () {
		heart = gameObject.GetComponent<GUITexture>();
		cam = GameObject.Find("Main Camera").GetComponent<Camera>();
		guiGameControl = GameObject.Find("UI_Game_Root").GetComponent<GuiGameControl>();
		originCenter.x = heart.pixelInset.x;
		originCenter.y = heart.pixelInset.y;
		originSize.x = heart.pixelInset.width;
		originSize.y = heart.pixelInset.height;
		heartTrans = gameObject.transform;
		ratio = Screen.height * 1.0f / 640f;
	}

	public void WarnHeart() {
		if(pingpong==false) {
			pingpong = true;
			// Only the first call records the start time, so repeated warnings don't restart the
			// pulse from zero.
			startTime = Time.time;
		}
	}

	public void StopWarnHeart() {
		pingpong = false;
		pAdd = 0;
		Rect t = heart.pixelInset;
		t.width = originSize.x;
		t.height = originSize.y;
		t.x = originCenter.x;
		t.y = originCenter.y;
		heart.pixelInset = t;
	}

	public void ChangeHeart(int index) {
		StopWarnHeart();
		heart.texture = tex[index];
	}

	public void HideHeart() {
		hideHeart = true;
	}

	public void ShowHeart() {
		hideHeart = false;
	}

	public void LateUpdate() {
		if(pingpong) {
			// Width and height grow by 0 to 8*ratio pixels. At ratio 1 one full swell and shrink
			// takes 16/15, about 1.07 seconds.
			pAdd = Mathf.PingPong((Time.time - startTime) * 15, 8 * ratio);
			Rect t = heart.pixelInset;
			t.width = originSize.x + pAdd;
			t.height = originSize.y + pAdd;
			heart.pixelInset = t;
		}
		heartTrans.position = Vector3.zero;
		Vector3 point = cam.WorldToScreenPoint(npc.position + new Vector3(0f, 0.5f, 0f));
		Rect tem = heart.pixelInset;
		// Subtracting half the growth keeps the heart centred while it swells.
		tem.x = originCenter.x + point.x - pAdd / 2;
		tem.y = originCenter.y + point.y - pAdd / 2;
		heart.pixelInset = tem;
		if(guiGameControl.doorClosing || Time.timeScale==0 || hideHeart) {
			heart.enabled = false;
		} else {
			if(heart.enabled==false) {
				heart.enabled = true;
			}
		}
	}
}
