/*
 * Turns menu, gameplay, pause and result events into ad actions, and skips every ad when the
 * player's first profile entry has RemoveAd set to 1. A video is armed on entering gameplay and
 * shown on the next entry into the menu. Banner calls only toggle a flag and log, and game audio
 * stays paused from the start of a video until the ad SDK reports it closed. The static calls use
 * the single surviving instance and read DataManager.player, so both must be set up first.
 */
using UnityEngine;
using PlayBento;

public class EventManager : MonoBehaviour {
    private static EventManager instance;
    private bool showing;
    private bool toShowVideo;
    
    void Awake() {
		if (instance != null) {
			enabled = false;
			return;
		}
		
		DontDestroyOnLoad(gameObject);
		instance = this;
	}

    void Start() {
        // OnVideoFinished undoes the audio pause that ShowVideo sets.
        Ad.OnVideoClosed += OnVideoFinished;
    }

    public static void OnEnterMenu() {
        // The flag is cleared even when ShowVideo returns early, so each entry into gameplay gives
        // at most one chance at a video.
        if (instance.toShowVideo) {
            ShowVideo();
            instance.toShowVideo = false;
        }
    }
	
    public static void OnExitMenu() {
        HideAd();
    }

    public static void OnEnterGameplay() {
        instance.toShowVideo = true;
    }

    public static void OnRestartGameplay() {
        HideAd();
    }

    public static void OnExitGameplay() {
        HideAd();
    }

    public static void OnPause() {
        ShowAd();
    }

    public static void OnUnpause() {
        HideAd();
    }

    public static void OnEnterResult() {
        ShowAd();
    }

    public static void ShowMoreApps() {
        ChartboostSDK.Chartboost.showMoreApps(ChartboostSDK.CBLocation.Default);
    }

    private static void ShowAd() {
        if (DataManager.player.profile[0].RemoveAd == 1) {
            return;
        }
        
        instance.showing = true;
        Debug.Log("ShowAd");
    }

    private static void HideAd() {
        // Once ads are removed, this still clears a flag that was set earlier.
        if (DataManager.player.profile[0].RemoveAd == 1 && !instance.showing) {
            return;
        }

        instance.showing = false;
        Debug.Log("HideAd");
    }

    private static void ShowInterstitial() {
        if (DataManager.player.profile[0].RemoveAd == 1) {
            return;
        }

        Ad.Show(Ad.Format.INTERSTITIAL);
    }

    public static void ShowVideo() {
        if (DataManager.player.profile[0].RemoveAd == 1) {
            return;
        }

        if (Ad.Ready(Ad.Format.VIDEO)) {
            AudioListener.pause = true;
            Ad.Show(Ad.Format.VIDEO);
        }
    }

    /// <summary>
    /// Audio resumes whatever the finished argument is.
    /// </summary>
    private static void OnVideoFinished(bool finished)
    {
        Debug.Log("OnVideoFinished");
        AudioListener.pause = false;
    }
}
