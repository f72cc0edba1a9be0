/*
 * Floats an emoticon and its balloon above an NPC as two screen-space GUITextures. The show
 * methods set a texture and clear hideEmo. LateUpdate repositions both textures every frame and
 * turns hideEmo into their enabled state. The shared counter shown lets only the latest timed show
 * hide the icon again.
 */
using System.Collections;
using UnityEngine;
using System.Collections.Generic;

public class NPCEmotion : MonoBehaviour {
	public Transform npc;
	public Texture[] tex = new Texture[5];
	public Texture disturbEmo;
	public Texture sorryEmo;
	public Texture badMood;
	public GUITexture balloon;
	private GUITexture emo;
	private Camera cam;
	private Transform balloonTrans, emoTrans;
	private bool hideEmo = true;
	private Vector2 originCenter, originBalloon;
	private float ratio;
	private GuiGameControl guiGameControl;
	private bool dontChangeEmo;
	private int shown;
	// Use this for initialization
	void Start () {
		emo = gameObject.GetComponent<GUITexture>();
		cam = GameObject.Find("Main Camera").GetComponent<Camera>();
		guiGameControl = GameObject.Find("UI_Game_Root").GetComponent<GuiGameControl>();
		originCenter.x = emo.pixelInset.x;
		originCenter.y = emo.pixelInset.y;
		originBalloon.x = balloon.pixelInset.x;
		originBalloon.y = balloon.pixelInset.y;
		emoTrans = gameObject.transform;
		balloonTrans = balloon.gameObject.transform;
		// Both objects are detached so the positions set in LateUpdate are not offset by a parent.
		// They then outlive the NPC until DisableEmotion destroys them.
		emoTrans.parent = null;
		balloonTrans.parent = null;
		// Scale against a 640-pixel-tall reference screen, e.g. a 1280-pixel-tall screen gives 2.
		ratio = Screen.height * 1.0f / 640f;
		emo.enabled = false;
		balloon.enabled = false;
	}

	public IEnumerator ShowEmoticon(int index) {
		if(dontChangeEmo==false) {
			emo.texture = tex[index];
			// Each show takes a new ticket. After 3 seconds it hides the icon only if no later
			// show took another ticket, so a newer emoticon keeps its full time.
			int showing = ++shown;
			if(hideEmo) {
				hideEmo = false;
			}
			yield return new WaitForSeconds(3f);
			if(hideEmo==false && showing==shown) {
				hideEmo = true;
			}
			// For a Delivery NPC that has not started walking out, any emoticon other than index 0
			// is followed by the untimed disturb icon once its 3 seconds end.
			if(index>0) {
				NPCControl npcCon = npc.GetComponent<NPCControl>();
				if(npcCon.npcType==NPCControl.NPCType.Delivery && npcCon.npcState!=NPCControl.StateBehaviour.WalkOut) {
				    ShowDisturbEmotion();
				}
			}
		}
	}

	public IEnumerator ShowEmoticon(string id) {
		switch(id) {
		case "TooLongQueue":
			emo.texture = badMood;
			// Locks the emoticon so that later calls to the int overload change nothing.
			dontChangeEmo = true;
			break;
		case "SoSorry":
			emo.texture = sorryEmo;
			break;
		}
		int showing = ++shown;
		if(hideEmo) {
			hideEmo = false;
		}
		yield return new WaitForSeconds(3f);
		if(hideEmo==false && showing==shown) {
			hideEmo = true;
		}
	}

	public void ShowDisturbEmotion() {
		emo.texture = disturbEmo;
		// Bumping the ticket stops any pending timed show from hiding this untimed icon.
		shown++;
		if(hideEmo) {
			hideEmo = false;
		}
	}

	public void HideDisturbEmotion() {
		if(hideEmo==false) {
			hideEmo = true;
		}
	}

	public void LateUpdate() {
		// The larger z draws the emoticon in front of the balloon.
		emoTrans.position = new Vector3(0, 0, 10);
		balloonTrans.position = new Vector3(0, 0, 5);
		Vector3 point = cam.WorldToScreenPoint(npc.position + new Vector3(0f, 3.2f, 0f));
		Rect t = emo.pixelInset;
		t.x = originCenter.x + point.x;
		// Bobs the icon between 0 and 10*ratio pixels above its base, moving at 10 units per
		// second of game time.
		t.y = originCenter.y + point.y + Mathf.PingPong(Time.time * 10, 10 * ratio);
		emo.pixelInset = t;
		t = balloon.pixelInset;
		t.x = originBalloon.x + point.x;
		t.y = originBalloon.y + point.y;
		balloon.pixelInset = t;
		if(hideEmo==false) {
			if(guiGameControl.doorClosing || Time.timeScale==0) {
				emo.enabled = false;
				balloon.enabled = false;
			} else {
				emo.enabled = true;
				balloon.enabled = true;
			}
		} else {
			if(emo.enabled==true)  {
				emo.enabled = false;
				balloon.enabled = false;
			}
		}
	}

	public void DisableEmotion() {
		Destroy(emoTrans.gameObject);
		Destroy(balloonTrans.gameObject);
	}
}
