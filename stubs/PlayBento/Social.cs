// Stands in for the social SDK's sign-in and game server: one run's state, loaded by the host from JSON.
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using UnityEngine;

namespace PlayBento.Cloud
{
	public delegate void CloudRequestCallback (bool success, int delay);
}

namespace PlayBento
{
	public class UserInfo
	{
		public string id;
		public string firstName;
		public string lastName;
		public int score;
	}

	public class RequestInfo
	{
		public string requestId;
		public string senderId;
		public string firstName;
	}

	public static class Social
	{
		public delegate void SocialSuccessCallback (bool succeeded);
		public delegate void SocialCallback ();

		// JSON: {"player":{id,firstName,lastName,score}, "friends":[...], "others":[...],
		// "gifts":[{requestId,senderId,firstName}], "noReply":true (the server never answers: timeouts)}
		class State
		{
			public UserInfo player = null;
			public List<UserInfo> friends = new List<UserInfo> ();
			public List<UserInfo> others = new List<UserInfo> ();
			public List<RequestInfo> gifts = new List<RequestInfo> ();
			public bool noReply = false;
		}

		const int GiftWait = 3600;
		static State state;
		static Dictionary<string, float> giftSent = new Dictionary<string, float> ();

		public static bool IsLoggedIn { get; private set; }
		public static List<UserInfo> TopFriends = new List<UserInfo> ();
		public static List<UserInfo> TopWorlds = new List<UserInfo> ();
		public static List<RequestInfo> Gifts = new List<RequestInfo> ();

		// The host's part: the state for this run (null: none, so login fails); signs out and forgets sent gifts.
		public static void LoadState (string json)
		{
			state = json == null ? null : JsonSerializer.Deserialize<State> (json, new JsonSerializerOptions { IncludeFields = true, PropertyNameCaseInsensitive = true });
			IsLoggedIn = false;
			giftSent.Clear ();
			TopFriends.Clear ();
			TopWorlds.Clear ();
			Gifts.Clear ();
		}

		static bool Answers { get { return state == null || !state.noReply; } }
		static UserInfo Player { get { return state == null ? null : state.player; } }
		public static string UserID { get { return Player == null ? null : Player.id; } }
		public static string FirstName { get { return Player == null ? null : Player.firstName; } }
		public static string LastName { get { return Player == null ? null : Player.lastName; } }
		public static List<UserInfo> FriendList { get { return state == null ? new List<UserInfo> () : state.friends.ToList (); } }

		public static void Login (SocialSuccessCallback callback)
		{
			if (!Answers)
				return;
			IsLoggedIn = Player != null;
			callback (IsLoggedIn);
		}

		public static void Logout ()
		{
			IsLoggedIn = false;
		}

		public static void Invite (SocialSuccessCallback callback)
		{
			if (IsLoggedIn)
				Debug.Log ("Social.Invite from " + UserID);
			if (callback != null && Answers)
				callback (IsLoggedIn);
		}

		public static void SubmitScore (int score)
		{
			if (Player != null)
				Player.score = score;
		}

		static List<UserInfo> Top (IEnumerable<UserInfo> users, int limit)
		{
			if (Player != null)
				users = users.Prepend (Player);
			return users.OrderByDescending (u => u.score).Take (limit).ToList ();
		}

		public static void GetTopFriend (int limit, SocialCallback callback)
		{
			if (!Answers)
				return;
			TopFriends = state == null ? new List<UserInfo> () : Top (state.friends, limit);
			callback ();
		}

		public static void GetTopWorld (int limit, SocialCallback callback)
		{
			if (!Answers)
				return;
			TopWorlds = state == null ? new List<UserInfo> () : Top (state.friends.Concat (state.others), limit);
			callback ();
		}

		public static void GetGift (SocialCallback callback)
		{
			if (!Answers)
				return;
			Gifts = state == null ? new List<RequestInfo> () : state.gifts.ToList ();
			callback ();
		}

		public static void AcceptGift (string requestId, SocialSuccessCallback callback)
		{
			if (!Answers)
				return;
			callback (state != null && state.gifts.RemoveAll (g => g.requestId == requestId) > 0);
		}

		// A second gift to the same friend within an hour of the engine clock fails with the seconds left.
		public static void SendGift (string receiver, string message, PlayBento.Cloud.CloudRequestCallback callback)
		{
			if (!Answers)
				return;
			if (Player == null || receiver == null) {
				callback (false, 0);
				return;
			}
			float now = Time.realtimeSinceStartup, sent;
			if (giftSent.TryGetValue (receiver, out sent) && now - sent < GiftWait) {
				callback (false, (int)System.Math.Ceiling (GiftWait - (now - sent)));
				return;
			}
			giftSent [receiver] = now;
			Debug.Log ("Social.SendGift " + UserID + " -> " + receiver);
			callback (true, 0);
		}
	}
}
