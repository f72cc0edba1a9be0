/*
 * Plays a one-second burst: a white overlay fades out at three alpha units per second while this
 * texture grows by 240 pixels per second, stays centred and fades from opaque to clear. It hides
 * itself while the game door is closing or time is paused, and it destroys itself after one
 * second.
 */
using UnityEngine;

public class ScreenEffect : MonoBehaviour {
	public GUITexture whiteScreen;

	private GUITexture gui;
	private GuiGameControl guiGameControl;
	
	private Vector2 originSize;
	private float startTime;


	void Awake(){
		// The object is destroyed one second after it wakes, which matches the one-second alpha
		// lerp below.
		Destroy(this.gameObject,1f);
		
	}
	// Use this for initialization
	void Start () {
		guiGameControl=GameObject.Find("UI_Game_Root").GetComponent<GuiGameControl>();
		
		
		gui=GetComponent<GUITexture>();
		startTime=Time.time;
		originSize.x=gui.pixelInset.width;
		originSize.y=gui.pixelInset.height;
	}
	
	// Update is called once per frame
	void Update () {
		if(guiGameControl.doorClosing || Time.timeScale==0){
			gui.enabled=false;
			
			
		}else if(!gui.enabled){
			gui.enabled=true;
			
			
		}
		Color tempColor;
		tempColor=whiteScreen.color;
		tempColor.a-=Time.deltaTime*3;
		whiteScreen.color=tempColor;
		
		Rect temp=gui.pixelInset;
		temp.width+=(Time.deltaTime*240);
		temp.height+=(Time.deltaTime*240);
		// The offsets use the width and height from before this frame's growth, so the rect is
		// centred on the origin.
		temp.x=-gui.pixelInset.width/2;
		temp.y=-gui.pixelInset.height/2;
		gui.pixelInset=temp;
		
		tempColor=gui.color;
		// Because this uses elapsed real time rather than an accumulated value, the alpha reaches
		// 0 exactly one second after Start.
		tempColor.a=Mathf.Lerp(1,0,Time.time-startTime);
		gui.color=tempColor;
		
		
	}
}
