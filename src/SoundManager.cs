/*
 * Holds a global sound switch that sets the BGM object's volume on each level load and silently
 * skips clip playback while sound is off.
 */
using UnityEngine;

public class SoundManager : MonoBehaviour {
	public static bool soundOn=true;
	private void OnLevelWasLoaded(){
		SetSound();
	}


	public static void SetSound(){
		// A scene must contain an object named "BGM" with an AudioSource.
		AudioSource bgm=GameObject.Find("BGM").GetComponent<AudioSource>();
		if(soundOn){
			bgm.volume=1;
		}else{
			bgm.volume=0;
		}
	}

	public static void PlaySound(AudioSource source,AudioClip clip,bool loop=false){
		if(soundOn){
			source.loop=loop;
			source.clip=clip;
			source.Play();
		}
	}

	public static void StopSound(AudioSource source){
		source.Stop();
	}
}
