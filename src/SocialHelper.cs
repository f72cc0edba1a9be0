/*
 * Wraps the social service behind static methods that work through one persistent instance and
 * four static lists, all created in Awake, so Awake must run before any other call. Each fetch
 * clears its list, refills it with plain records built from the service's results, then calls the
 * caller's callback. Login keeps its callback on the instance, and both the already-signed-in path
 * and the connect result end in the success or failure handler. Sending and accepting gifts pass
 * straight to the service.
 */
using System.Collections.Generic;
using PlayBento;
using PlayBento.Cloud;
using UnityEngine;
using Social = PlayBento.Social;

/// <summary>
/// Plain record for one leaderboard entry; the score is kept as text.
/// </summary>
public class UserData
{
	public string id;
	public string firstName;
	public string lastName;
	public string score;
}

/// <summary>
/// Plain record for one received gift request.
/// </summary>
public class RequestData
{
	public string id;
	public string sender;
	public string firstname; //sender's firstname
}

public class SocialHelper : MonoBehaviour
{
	public delegate void loginCallbackDel (bool b);
	public delegate void getMeAndFriendCallbackDel ();
	public delegate void getGiftCallbackDel ();
	public delegate void inviteCallbackDel ();

	[HideInInspector]
	public static List<UserData> topWorld;
	[HideInInspector]
	public static List<UserData> topFriend;
	[HideInInspector]
	public static List<UserData> invite;
	[HideInInspector]
	public static List<RequestData> gift;

	private loginCallbackDel loginCallback;
	private getMeAndFriendCallbackDel getMeAndFriendCallback;
	private getGiftCallbackDel getGiftCallback;
	private inviteCallbackDel inviteCallback;
	private string inviteReceiver;
	static SocialHelper instance;

	/////////////////////////////////  UTILITY  ///////////////////////////////////////////////////
	void Awake ()
	{
		// A later copy disables itself and returns early, so the first instance and its lists stay
		// in use across scenes.
		if (instance != null) {
			this.enabled = false;
			return;
		}
		DontDestroyOnLoad (gameObject);
		instance = this;
		//initialize lists
		topWorld = new List<UserData> ();
		topFriend = new List<UserData> ();
		invite = new List<UserData> ();
		gift = new List<RequestData> ();
	}

	public static void Login (loginCallbackDel callback)
	{
		// Stored on the instance so the handlers can reach it; a second Login before the first
		// finishes replaces it.
		instance.loginCallback = callback;
		if (SocialManager.IsLoggedIn ()) {
			instance.LoginSucceededHandler (true);
		} else {
			SocialManager.Connect (instance.LoginSucceededHandler, instance.LoginFailedHandler);
		}
	}

	public static void GetGift (getGiftCallbackDel callback)
	{
		//delegate handling when gift successfully returned
		//see PlayBento API
		Social.GetGift (() => {
			// Cleared first so repeated fetches replace entries rather than adding duplicates.
			gift.Clear ();
			foreach (RequestInfo req in Social.Gifts) {
				RequestData requestData = new RequestData ();
				requestData.id = req.requestId;
				requestData.sender = req.senderId;
				requestData.firstname = req.firstName;
				gift.Add (requestData);
			}
			callback ();
		});
	}

	public static void SendGift (CloudRequestCallback callback, string receiver)
	{
		// The lambda only forwards the success flag and delay unchanged.
		Social.SendGift (receiver, string.Empty, (success, delay) => {
			callback (success, delay);
		});
	}

	public static void AcceptGift (Social.SocialSuccessCallback callback, string giftId)
	{
		Social.AcceptGift (giftId, callback);
	}

	public static void GetInvite (inviteCallbackDel callback)
	{
		// Calls back at once without fetching anything, so the invite list stays as it was.
		callback ();
	}

	public static void SendInvite (CloudRequestCallback callback, string receiver)
	{
		// Sends nothing and always reports failure with a zero delay.
		callback (false, 0);
	}

	public static void GetTopWorld (getMeAndFriendCallbackDel callback, int limit)
	{

		//delegate handling when get top result successfully returned
		//see PlayBento API
		Social.GetTopWorld (limit, () => {
			topWorld.Clear ();
			foreach (UserInfo us in Social.TopWorlds) {
				UserData userData = new UserData ();
				userData.id = us.id;
				userData.firstName = us.firstName;
				userData.lastName = us.lastName;
				// Converted to a string to fit UserData.
				userData.score = us.score.ToString ();
				topWorld.Add (userData);
			}
			callback ();
		});
	}

	public static void GetTopFriend (getMeAndFriendCallbackDel callback, int limit)
	{

		//delegate handling when get top result successfully returned
		//see PlayBento API
		Social.GetTopFriend (limit, () => {
			// Same clear-then-refill pattern as the world list, drawn from the friends results.
			topFriend.Clear ();
			foreach (UserInfo us in Social.TopFriends) {
				UserData userData = new UserData ();
				userData.id = us.id;
				userData.firstName = us.firstName;
				userData.lastName = us.lastName;
				userData.score = us.score.ToString ();
				topFriend.Add (userData);
			}
			callback ();
		});
	}
	////////////////////////////  SUCCEESS HANDLING  /////////////////////////////////////////////

	void LoginSucceededHandler (bool b)
	{
		// Starts loading the player's own and friends' data with no callback, then reports success
		// without waiting for it.
		SocialManager.GetMeAndFriends (null);
		loginCallback (true);
	}

	/////////////////////////////  FAILED HANDLING  //////////////////////////////////////////////
	void LoginFailedHandler (bool b)
	{
		// Ignores the flag and always reports failure.
		loginCallback (false);
	}
}
