// The host's part of the scenes: Game.
using UnityEngine;

public static partial class Scenes
{
	static void Game()
	{
		Persistent();
	}
}
