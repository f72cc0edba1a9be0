/*
 * Wraps social login and feed posting behind static methods and caches the player's ID, name and
 * friend lists in static fields. Connect stores the success and failure callbacks and HandleLogin
 * picks between them; a successful login also refreshes the cached friends and records the
 * connection in PlayerPrefs. The posting methods fill the static message and iconURL fields before
 * PostToWall reads them, so these must be set first.
 */
using UnityEngine;
using PlayBento;

public class SocialManager : MonoBehaviour 
{
	#region constant
    // facebook link on FB Page
    private static string LINK="https://www.facebook.com/dralano.play";
    private static string LINKNAME="Bookstore Dash | Game on iOS/Android";
    private static string CAPTION="Dash to catch all things in the busiest bookstore!";
    #endregion

    #region public variables
    [HideInInspector]
    public static string meId;
    [HideInInspector]
    public static string meName;

    [HideInInspector]
    public static System.Collections.ArrayList friendIds;
    [HideInInspector]
    public static System.Collections.ArrayList friendNames;

    [HideInInspector]
    public static bool meAndFriendReady = false; // true once getMeAndFriend Action is done
    #endregion

    #region private variables
    private static string message;
    private static string iconURL;
    private static PlayBento.Social.SocialSuccessCallback callBackSucceeded;
    private static PlayBento.Social.SocialSuccessCallback callBackFailed;
	#endregion
	
	#region callback

    /// post to wall
	private static void PostToWall()
	{
	    FB.Feed(string.Empty, LINK, LINKNAME, CAPTION, message, iconURL, "","", "", string.Empty);
	}
    private static void HandleLogin(bool succeeded)
    {
        if (succeeded == true)
        {
            // Passes null, so no follow-up callback runs, but the cached ID, name and friend lists
            // are still refreshed.
            SocialManager.GetMeAndFriends(null);
            // Stored as 1 to note that a login has succeeded; nothing in this class clears it,
            // including Logout.
            PlayerPrefs.SetInt("FacebookConnected",1);

            callBackSucceeded(succeeded);
        }
        else
        {
            callBackFailed(succeeded);
        }
    }
    #endregion

    #region singleton
    private static SocialManager instance;
	private void Awake()
	{	
		// A second instance, such as one in a reloaded scene, disables itself and keeps the first;
		// only the first creates the friend lists, so GetMeAndFriends needs one SocialManager to
		// have awoken.
		if(instance != null)
		{
			enabled = false;
			return;
		}
		GameObject.DontDestroyOnLoad(gameObject);
		instance = this;
        friendIds = new System.Collections.ArrayList();
        friendNames = new System.Collections.ArrayList();
	}
    #endregion

	#region public function
    public static void Connect(PlayBento.Social.SocialSuccessCallback succeeded, PlayBento.Social.SocialSuccessCallback failed)
    {
        // Only the latest pair is kept, so a later Connect replaces the callbacks of an earlier
        // pending login.
        callBackSucceeded=succeeded;
        callBackFailed=failed;
        PlayBento.Social.Login(HandleLogin);
    }
    public static bool IsLoggedIn()
    {
        return PlayBento.Social.IsLoggedIn;
    }
    public static void Invite()
    {
        PlayBento.Social.Invite(null);
    }
	public static void Logout()
	{
        PlayBento.Social.Logout();
	}
    public static void GetMeAndFriends(PlayBento.Social.SocialCallback callback)
    {
        meId=PlayBento.Social.UserID;
        // The display name joins first and last names with one space; friend names below are built
        // the same way.
        meName=PlayBento.Social.FirstName+" "+PlayBento.Social.LastName;


        // Clearing first keeps repeated calls from piling up duplicate friends.
        friendIds.Clear();
        friendNames.Clear();

        DataManager.fbId=meId;

        foreach (UserInfo friend in PlayBento.Social.FriendList) 
        {
            friendIds.Add(friend.id);
            friendNames.Add(friend.firstName + " " + friend.lastName);
        }
        
        // The callback runs before meAndFriendReady is set, so code it triggers sees the flag as
        // false on the first call.
        if (callback != null)
        {
            callback();
        }

        meAndFriendReady = true;
    }
    #endregion

    #region social media

    public static void PostStartGame()
    {
        // The PlayerPrefs key makes this post happen at most once while the saved preferences
        // persist.
        if(!PlayerPrefs.HasKey("HavePlayedOnce"))
        {
            message="I have started playing Bookstore Dash on iOS/Android. "+
                    "Why don't you come and join us!";
            iconURL="http://app.example/bookstoredash/icon/icon-256.jpg";
            PostToWall();
            PlayerPrefs.SetInt("HavePlayedOnce",1);
        }
    }
    public static bool PostAchievement(string achievementID)
    {
        string msgStart=string.Empty;
        string iconName=string.Empty;
        // Each case pairs a message opening with an icon name that is built into the icon URL
        // below, so firstitem becomes icon-firstitem.jpg.
        switch (achievementID)
        {
            case "th.co.dralano.bookstoredash.firstday":
                msgStart="I have started my first day in Bookstore Dash";
                iconName="firstday";
                break;
            case "th.co.dralano.bookstoredash.firstitem":
                msgStart="I have learned how to spend money in Bookstore Dash";
                iconName="firstitem";
                break;
            case "th.co.dralano.bookstoredash.perfectday":
                msgStart="I have made a perfect day with no customer stomp out in Bookstore Dash";
                iconName="perfectday";
                break;
            case "th.co.dralano.bookstoredash.connected":
                msgStart="I have made connections with all players in Bookstore Dash";
                iconName="connected";
                break;
            case "th.co.dralano.bookstoredash.beginner":
                msgStart="With 1000 hearts, I have been a Dash beginner";
                iconName="beginner";
                break;
            case "th.co.dralano.bookstoredash.master":
                msgStart="With 5000 hearts, I have been a Dash Master";
                iconName="master";
                break;
            case "th.co.dralano.bookstoredash.legend":
                msgStart="With 10000 hearts, I have been a Dash Legend";
                iconName="legend";
                break;
        }
        message=msgStart + ". Come and see could you achieve this as well!";
        iconURL="http://app.example/bookstoredash/icon/icon-"+iconName+".jpg";
        PostToWall();
        return true;
    }
    #endregion

}
