/*
 * Plays this object's animation when hit, unless a clip is already playing.
 */
using UnityEngine;

public class DoorSensor : MonoBehaviour
{
	public void GetHit()
	{
		Animation door = GetComponent<Animation>();
		if (!door.isPlaying) {
			door.Play();
		}
	}
}
