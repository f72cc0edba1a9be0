// The host's part of the scenes: NewMenu Shop Generator.
using UnityEngine;

public static partial class Scenes
{
	static void NewMenu()
	{
		Persistent();
	}
	static void Shop()
	{
		Persistent();
	}
	static void Generator()
	{
		Persistent();
	}
}
