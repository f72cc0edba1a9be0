/*
 * A popup dialog that shows the text for dialogID each time it is enabled, with button handlers
 * that save a profile flag, change scenes, show the purchase panel or start a social login. Most
 * handlers deactivate the object, which runs OnDisable and clears isShowing.
 */
using UnityEngine;

/// <summary>
/// a generic popup dialog the can change it's dialog ID
/// </summary>
public class PopUpManager : MonoBehaviour
{
    // internal variables
    public string dialogID;
    public UILabel dialog;
    /// <summary>
    /// Shared by all popups: any enable sets it and any disable clears it, so it tracks the latest
    /// change, not a count of open popups.
    /// </summary>
    public static bool isShowing=false;

    // Initialize
    public void OnEnable()
    {
        isShowing=true;
        // Looked up on every enable, so TextManager.Init must already have run and dialogID must
        // be a loaded key.
        dialog.text = TextManager.GetText(dialogID);
    }
    public void OnDisable()
    {
        isShowing=false;
    }

    // Button Event
    public void ClickClose()
    {
        gameObject.SetActiveRecursively(false);
    }
    public void ClickCloseLogin()
    {
        DataManager.player.profile[0].ShowCheerLogin=0;
        DataManager.SaveData();

        gameObject.SetActiveRecursively(false);
    }
    public void CancelRateThis()
    {
        DataManager.player.profile[0].ShowRateThis=0;
        DataManager.SaveData();

        gameObject.SetActiveRecursively(false);
    }
    public void GoToRateThis()
    {
        string url= "https://play.google.com/store/apps/details?id=th.co.dralano.bookstoredash";

        // CancelRateThis stores 0 and this stores -1, so the two outcomes stay distinguishable in
        // the saved profile.
        DataManager.player.profile[0].ShowRateThis=-1;
        DataManager.SaveData();

        gameObject.SetActiveRecursively(false);
        Application.OpenURL(url);
    }
    public void GoToShop()
    {
        MenuManager currentMenu = GameObject.Find("UI Root (2D)").GetComponent<MenuManager>();
        currentMenu.LoadScene("Shop");
        gameObject.SetActiveRecursively(false);
    }
    public void GoToInApp()
    {
        ShopManager currentMenu = GameObject.Find("UI Root (2D)").GetComponent<ShopManager>();
        // Only y changes: 0 brings the purchase panel into place and 10000 moves tida out of view,
        // while x and z are kept.
        Vector3 temp=currentMenu.panelInAppPurchase.localPosition;
        temp.y=0;
        currentMenu.panelInAppPurchase.localPosition=temp;

        temp=currentMenu.tida.transform.localPosition;
        temp.y=10000;
        currentMenu.tida.transform.localPosition=temp;

        gameObject.SetActiveRecursively(false);
    }

    public void GoToSocial()
    {
        DataManager.player.profile[0].ShowCheerLogin=-1;
        DataManager.SaveData();

        MenuManager currentMenu = GameObject.Find("UI Root (2D)").GetComponent<MenuManager>();
        currentMenu.LoadScene("Leaderboard");

        // The popup is moved off-screen instead of deactivated, so OnDisable does not run and
        // isShowing stays true.
        Vector3 temp=gameObject.transform.localPosition;
        temp.y=10000;
        gameObject.transform.localPosition=temp;
    }
    public void LoginFacebook()
    {
        LeaderboardManager boardManager=GameObject.Find("BoardManager").GetComponent<LeaderboardManager>();
        boardManager.SetLoading(true);
        boardManager.SetPanel(false,true,true);

        SocialHelper.Login(LoginCallback);
    }
    public void LoginCallback(bool succeeded)
    {
        // On success, GetMeAndFriends fills the friend lists and calls OnGetMeAndFriends before
        // returning, which asks for the top 50 friend scores and hands them on through
        // CallbackGetScore.
        if(succeeded)
        {
            SocialManager.GetMeAndFriends(OnGetMeAndFriends);
            gameObject.SetActiveRecursively(false);
        }
        else
        {
            LeaderboardManager boardManager=GameObject.Find("BoardManager").GetComponent<LeaderboardManager>();
            boardManager.SetLoading(false);
            boardManager.SetPanel(false,false,true);
            gameObject.SetActiveRecursively(false);
        }
    }

    public void OnGetMeAndFriends()
    {
        SocialHelper.GetTopFriend(CallbackGetScore,50);
    }
    public void CallbackGetScore()
    {
        LeaderboardManager boardManager=GameObject.Find("BoardManager").GetComponent<LeaderboardManager>();
        boardManager.CallbackGetScore();
    }
}
