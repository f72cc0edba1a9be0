// The host's part of the scenes: Leaderboard Inbox.
using UnityEngine;

public static partial class Scenes
{
	static void Leaderboard()
	{
		Persistent();
	}
	static void Inbox()
	{
		Persistent();
	}
}
