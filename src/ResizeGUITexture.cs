/*
 * Scales the GUITexture's pixel inset on wake by screen height over 640, so at 1280 pixels every
 * value doubles.
 */
using UnityEngine;

public class ResizeGUITexture : MonoBehaviour
{
	void Awake ()
	{
		float scale = (Screen.height * 1f) / (640f) ;
		Rect tempInset = GetComponent<GUITexture>().pixelInset;
		tempInset.x *= scale;
		tempInset.y *= scale;
		tempInset.width *= scale;
		tempInset.height *= scale;
		GetComponent<GUITexture>().pixelInset = tempInset;
	}
}
