/*
 * Sets the dialog label to TextManager's text for "Cheer" plus the mode, e.g. CheerLogin.
 */
using UnityEngine;

public class CheerInterfaceManager : MonoBehaviour
{
	public UILabel dialog;

	public void SetMode(string mode)
	{
		dialog.text = TextManager.GetText("Cheer" + mode);
	}
}
