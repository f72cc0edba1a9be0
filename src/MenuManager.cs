/*
 * Sets the menu tutorial mode and raises enter on start, and exit before loading a scene.
 */
using UnityEngine;

public class MenuManager : MonoBehaviour
{
	void Start()
	{
		TutorialManager.mode = TutorialManager.TutorialMode.Menu;
		EventManager.OnEnterMenu();
	}

	public void LoadScene(string scene)
	{
		EventManager.OnExitMenu();
		Application.LoadLevel(scene);
	}
}
