/*
 * Drives a leaderboard scene that shows friend or world score rankings ten rows per page, loads
 * profile pictures and sends diamond gifts. On start the curtains open; if a saved connection flag
 * exists and the network is reachable, it fetches the player and friends, then the friend score
 * list. All score fetches end in CallbackGetScore, which computes the page count, seeds every
 * entry with a default picture, draws the current page and flags Update to start the picture
 * download. The loading and canBack fields are shared guards: they are set when a request starts
 * and cleared by the score callback, the cancel button, a failed login or the 30-second timeout.
 * While they are set, paging, tab switches and scene exits are blocked.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using PlayBento;
using MiniJSONDecode;
public class LeaderboardManager : MonoBehaviour
{
    /// <summary>
    /// Rows per page. Every per-row array (profilePic, txtIndex, board, giftButton, diamond,
    /// diamondArrow, txtTime and so on) is indexed by rank modulo this and must hold at least this
    /// many elements.
    /// </summary>
    private readonly int MaxIndex = 10;
	public GameObject panelLeaderboard;
    public GameObject panelBoard;
	/// <summary>
	/// Three loading panels that SetPanel, the cancel button and the timeout always toggle
	/// together; ShowSocialBoard and HideSocialBoard touch only the first.
	/// </summary>
	public GameObject[] panelLoading;
	public GameObject panelLogin;
    public GameObject panelShare;
    private AchievementManager acheivement;
    private ShopProfile shopProfile;
    /// <summary>
    /// One texture per entry of currentTopList, indexed by absolute rank; rebuilt with defaultImg
    /// by CallbackGetScore and overwritten as downloads finish.
    /// </summary>
    private List<Texture> profileImgs = new List<Texture>();
	public Texture defaultImg;
	public Texture derekImg;
	public UITexture[] profilePic;
    public Material[] profileMat;
    public UILabel[] txtIndex;
	public UILabel[] txtName;	
    public UILabel[] txtScore;
    public GameObject[] txtTime;
    public GameObject[] board;
	public GameObject[] nameObj;
	public GameObject[] scoreObj;	
	public GameObject[] giftButton;
	public Transform[] diamond;
	public GameObject[] diamondArrow;
	public GameObject nextButton;
	public GameObject prevButton;
	public UITexture[] bookBoard;
	public Material[] bookMat;
	public Material[] bookTopMat;	
	public UIGrid grid;
	public UIDraggablePanel draggablePanel;
	public Transform gridTrans;
	public GameObject inboxSign;
	public GameObject screenFilter;
	public GameObject leftCurtain;
	public GameObject rightCurtain;
	public float curtainMoveSpeed;
	public GameObject loadingImg;
	public Transform arrow;
	private Vector3 arrowOrigin;
	public UISprite topPlayerTab;
	public UISprite topFriendsTab;
	public UILabel dialogText;
	public GameObject dialogPanel;
    public GameObject dialogButton;
    public GameObject panelTimeout;
    public UILabel timeoutLabel;
	/// <summary>
	/// Zero-based page shown; maxPage is the page count and drives the next and previous buttons in
	/// Update.
	/// </summary>
	private int page;
	private int maxPage;
	/// <summary>
	/// Lets Escape leave the scene; cleared while a request or a curtain animation runs.
	/// </summary>
	private bool canBack = true;
	/// <summary>
	/// Set by CallbackGetScore and consumed once in Update, which then starts GetProfileImage.
	/// </summary>
	private bool loadImgs;
	/// <summary>
	/// Absolute rank of the latest gift target; the reply finds its row through it modulo MaxIndex.
	/// ActiveSendGift sets it back to each gift's own rank before that gift's reply.
	/// </summary>
	private int lastGiftIndex;
	/// <summary>
	/// Row whose diamond is held still instead of wobbling; -1 means none.
	/// </summary>
	private int diamondSelected = -1;
	/// <summary>
	/// Points at the shared friend or world list being shown; it is swapped before each fetch, after
	/// stopping the picture loop, so CallbackGetScore and the picture loop read the matching list.
	/// </summary>
	private List<UserData> currentTopList;
	private bool loading;
	/// <summary>
	/// Counts the tab switches' fetches; a login timeout acts only if none started since it did.
	/// </summary>
	private int tabFetches;
	/// <summary>
	/// True on the world tab, where gift buttons are hidden and the diamonds don't wobble.
	/// </summary>
	private bool isGlobal;	
	public GameObject labelConnection;
	public UILabel askLabel;
	public UILabel shareLabel;
	public AudioListener listener;
	public AudioSource sfx;
	public AudioClip slideSound;
	public AudioClip loadingSound;
	private bool haveGiftItem;
    public GameObject filter;
    void Start()
	{
        acheivement = GameObject.Find("AchievementListener").GetComponent<AchievementManager>();
        shopProfile = DataManager.shopProfile;

        currentTopList = SocialHelper.topFriend;
        // May already start a fetch and a login timeout before the opening curtain animation
        // finishes.
        ResumeNetwork();
		StartCoroutine(StartScene());
		arrowOrigin = arrow.localPosition;

        if (SoundManager.soundOn)
        {
            AudioListener.volume = 1.0f;
        }
        else
        {
            AudioListener.volume = 0.0f;
        }
        askLabel.text = TextManager.GetText("ExitTutorial");
        shareLabel.text = TextManager.GetText("TextShare");
        timeoutLabel.text = TextManager.GetText("Timeout");
        dialogText.text = TextManager.GetText("DialogSendGift");
	}
	void FixedUpdate()
	{
		if (inboxSign.active)
		{
			// PingPong(Time.time / 15, 0.05) runs 0 to 0.05 and back, so the sign bobs between y
			// -0.78 and -0.73, one full cycle every 1.5 seconds.
			inboxSign.transform.SetPositionY(-0.78f + Mathf.PingPong(Time.time / 15, 0.05f));
		}
	}
	void Update()
	{
		if (loadImgs)
		{
			loadImgs = false;
			StartCoroutine("GetProfileImage");
        }
        if (panelLeaderboard.active)
        {
            // With maxPage 3, next shows on pages 0 and 1 and previous on pages 1 and 2; with
            // maxPage 0 both stay hidden.
            if (page < maxPage - 1)
                nextButton.SetActiveRecursively(true);
            else
                nextButton.SetActiveRecursively(false);

            if (page > 0)
                prevButton.SetActiveRecursively(true);
            else
                prevButton.SetActiveRecursively(false);
        }
		if (isGlobal)
		{
			topPlayerTab.spriteName = "world_button_pash";
			topFriendsTab.spriteName = "friend_button";
		
		}
		else
		{		
			topPlayerTab.spriteName = "world_button";
			topFriendsTab.spriteName = "friend_button_push";
			for (int i = 0; i < MaxIndex; i++)
			{
				if (i != diamondSelected)
				{
					// PingPong(Time.time * 20, 10) runs 0 to 10, so unselected diamonds swing
					// between -5 and +5 degrees, a full swing each second.
					diamond[i].SetLocalEulerAnglesZ(-5 + Mathf.PingPong(Time.time * 20, 10));
				}
				else
				{
					diamond[i].SetLocalEulerAnglesZ(0);
				}
			}
		}
		// Both axes use the same offset, so the arrow moves diagonally up to 10 units from its
		// starting position and back.
		arrow.SetLocalPositionX(arrowOrigin.x + Mathf.PingPong(Time.time * 15, 10));
		arrow.SetLocalPositionY(arrowOrigin.y + Mathf.PingPong(Time.time * 15, 10));
        if (Input.GetKeyUp(KeyCode.Escape) && canBack && !TutorialManager.isShowTutorial)
        {
            StartCoroutine(LoadMenu());
        }
        // Any mouse or touch release clears the selection, so a diamond stays still only while its
        // gift button is held.
        if (Input.GetMouseButtonUp(0))
        {
            OutDiamondButton();
        }

	}
	/// <summary>
	/// Matches the pressed object against the gift buttons; an unknown object leaves the selection
	/// unchanged.
	/// </summary>
	public void OnDiamondButton(GameObject button)
	{
		for (int i = 0; i < MaxIndex; i++)
		{
			if (button == giftButton[i])
			{
				diamondSelected = i;
			}
		}
	}
	public void OutDiamondButton()
	{
		diamondSelected = -1;
	}
    /// <summary>
    /// Opens the curtains first and only then resets the tutorial flags to social mode.
    /// </summary>
    public IEnumerator StartScene()
    {
		yield return StartCoroutine(MoveCurtain(1));
        TutorialManager.isShowTutorial = false;
        TutorialManager.mode = TutorialManager.TutorialMode.Social;
    }
	public void SetLoading(bool flag)
	{
		loading = flag;
	}
	/// <summary>
	/// Does nothing while offline or busy. The login callback and the 30-second timeout then race,
	/// and only the one that still finds loading true acts.
	/// </summary>
	public void RequestLoginFacebook()
	{
		if(!loading)
		{
            if (Application.internetReachability != NetworkReachability.NotReachable)
            {
                loading = true;
                canBack = false;
                SetPanel(false, true, true);
                SocialHelper.Login(LoginCallback);
                StartCoroutine(TimeOutLogIn());
            }
		}
	}
	/// <summary>
	/// Acts only when switching away from the friends tab; pressing the active tab is ignored.
	/// Fifty entries are requested, and page resets to 0 so the new list starts at rank 1.
	/// </summary>
	public void RequestTopPlayer()
	{
		if(!loading)
		{
			if(!isGlobal)
			{
				loading = true;
				canBack = false;
				isGlobal = true;
				SetPanel(true,true,false);
				page = 0;
				tabFetches++;
				StopCoroutine("GetProfileImage");
				currentTopList = SocialHelper.topWorld;
				SocialHelper.GetTopWorld(CallbackGetScore,50);
			}
		}
	}
	/// <summary>
	/// Mirror of RequestTopPlayer for the friends tab; it acts only when the world tab is shown.
	/// </summary>
	public void RequestTopFriends()
	{
		if(!loading)
		{
			if(isGlobal)
			{
				loading = true;
				canBack = false;
				isGlobal = false;
				SetPanel(true,true,false);
				page = 0;
				tabFetches++;
				StopCoroutine("GetProfileImage");
				currentTopList = SocialHelper.topFriend;
				SocialHelper.GetTopFriend(CallbackGetScore,50);
			}
		}
	}

   
	/// <summary>
	/// Slides the share panel to the origin over one second and shows the first loading panel
	/// behind it.
	/// </summary>
	public void ShowSocialBoard()
	{
          SoundManager.PlaySound(sfx, slideSound, false);
        panelLoading[0].SetActiveRecursively(true);
        TweenPosition s_Tween = TweenPosition.Begin(panelShare, 1f, new Vector3(0,0,0));
		s_Tween.method = UITweener.Method.EaseOut;
      
	}
	/// <summary>
	/// Slides the share panel off to x -6000 and removes the backdrop after 0.5 seconds, halfway
	/// through the slide.
	/// </summary>
	public IEnumerator HideSocialBoard()
	{
        TweenPosition s_Tween = TweenPosition.Begin(panelShare, 1f, new Vector3(-6000, 0, 0));
		s_Tween.method = UITweener.Method.EaseIn;
	    yield return new WaitForSeconds(0.5f);
        panelLoading[0].SetActiveRecursively(false);
	}
    /// <summary>
    /// Dispatches by object reference for the dialog and by object name for the other buttons.
    /// </summary>
    public void ClickButton(GameObject button)
    {
        if( button ==  dialogButton)
        {
            dialogPanel.SetActiveRecursively(false);
       }

        if(button.name ==  "ButtonOkTimeout")
        {
            panelTimeout.SetActiveRecursively(false);
        }

		// Cancel clears the guards but leaves the pending request running; a late CallbackGetScore
		// then finds loading false and changes nothing.
		if(button.name ==  "ButtonCancelLoad")
        {
			panelLoading[0].SetActiveRecursively(false);
			panelLoading[1].SetActiveRecursively(false);
			panelLoading[2].SetActiveRecursively(false);
			loading = false;
            canBack = true;
		}
    }
	public void ClickShare(GameObject button)
	{
		if(button.name == "ButtonFacebook")
		{
			Application.OpenURL("http://play.studio.example/fb-redirect");
		}
		if(button.name == "ButtonFacebookShare")
		{
			// With the saved connection flag the in-app SDK feed dialog is used; otherwise
			// RedirectShareFacebook opens the web feed dialog in the browser.
			if(PlayerPrefs.HasKey("FacebookConnected"))
			{
                    var parameters = new Dictionary<string, string>();
                    parameters["link"] = "http://www.facebook.com/examplestudio.play/";
                    parameters["name"] = TextManager.GetText("FB_LinkName");
                    parameters["picture"] = "http://app.studio.example/bookstoredash/icon/icon-256.jpg";
                    parameters["caption"] = TextManager.GetText("FB_Caption");
                    parameters["description"] = TextManager.GetText("FB_Description");
                    FB.Feed(
                        toId: "",
                        link: parameters["link"],
                        linkName: parameters["name"],
                        linkCaption: parameters["caption"],
                        linkDescription: parameters["description"],
                        picture: parameters["picture"],
                        mediaSource: "",
                        actionName: "",
                        actionLink: "",
                        reference: "",
                        properties: null,
                        callback: null);
			}
			else
			{
                RedirectShareFacebook();
			}
		}
		if(button.name == "ButtonTwitter")
		{
			Application.OpenURL("http://www.twitter.com/examplestudioplay");
		}
		if(button.name == "ButtonTwitterShare")
		{
			// Builds the share query by plain concatenation with the localized text and a fixed
			// hashtag.
			string st = "https://twitter.com/share";
			st += "?text="+ TextManager.GetText("Twitter_Share") + "";
			st += "&hashtags=BookstoreDash";
			Application.OpenURL(st);
		}
	}
	/// <summary>
	/// Assembles the web feed dialog address from fixed parts and three localized fields, then
	/// opens it in the browser.
	/// </summary>
	public void RedirectShareFacebook()
	{
		  string st = string.Empty;
            st += "https://www.facebook.com/dialog/feed?";
            st += "app_id=YOUR_FACEBOOK_APP_ID&";
            st += "link=https://www.facebook.com/examplestudio.play&";
            st += "picture=http://app.studio.example/bookstoredash/icon/icon-256.jpg&";
            st += "name=" + TextManager.GetText("FB_LinkName") + "&";
            st += "caption=" + TextManager.GetText("FB_Caption") + "&";
            st += "description=" + TextManager.GetText("FB_Description") + "&";
            st += "redirect_uri=https://www.facebook.com";
            
            Application.OpenURL(st);

	}
	/// <summary>
	/// Resets the scroll position before drawing the new page. With 23 entries, page 2 is the last
	/// and shows ranks 21 to 23.
	/// </summary>
	public void NextPage()
	{
		if(!loading)
		{
			if(page < maxPage -1 && !TutorialManager.isShowTutorial)
			{
				page++;
				hideLeaderboardProfile();
				showLeaderboardProfile(page);
			}
		}
	}
	public void PreviousPage()
	{
		if(!loading)
		{
			if(page > 0 && !TutorialManager.isShowTutorial)
			{
				page--;
				hideLeaderboardProfile();
				showLeaderboardProfile(page);
			}
		}
	}
	/// <summary>
	/// Each SendGiftN handles row N. It hides the button, slides the arrow to x 1000 over 0.3
	/// seconds and shows "waiting". It then records rank page * MaxIndex + N (page 1, row 3 gives
	/// 13) and sends a gift to that friend-list entry. Gift buttons are only enabled on the friends
	/// tab.
	/// </summary>
	public void SendGift0()
	{
		giftButton[0].SetActiveRecursively(false);
		TweenPosition s_Tween = TweenPosition.Begin(diamondArrow[0],0.3f,new Vector3(1000,-5,-29));
		s_Tween.method = UITweener.Method.EaseIn;
		txtTime[0].active = true;
		txtTime[0].GetComponent<UILabel>().text = "waiting";
		lastGiftIndex = page * MaxIndex;
		ActiveSendGift(SocialHelper.topFriend[lastGiftIndex].id);
	}
	public void SendGift1()
	{
		giftButton[1].SetActiveRecursively(false);
		TweenPosition s_Tween = TweenPosition.Begin(diamondArrow[1],0.3f,new Vector3(1000,-5,-29));
		s_Tween.method = UITweener.Method.EaseIn;
		txtTime[1].active = true;
		txtTime[1].GetComponent<UILabel>().text = "waiting";
		lastGiftIndex = page * MaxIndex + 1;
		ActiveSendGift(SocialHelper.topFriend[lastGiftIndex].id);
	}
	public void SendGift2()
	{
		giftButton[2].SetActiveRecursively(false);
		TweenPosition s_Tween = TweenPosition.Begin(diamondArrow[2],0.3f,new Vector3(1000,-5,-29));
		s_Tween.method = UITweener.Method.EaseIn;
		txtTime[2].active = true;
		txtTime[2].GetComponent<UILabel>().text = "waiting";
		lastGiftIndex = page * MaxIndex + 2;
		ActiveSendGift(SocialHelper.topFriend[lastGiftIndex].id);
	}
	public void SendGift3()
	{
		giftButton[3].SetActiveRecursively(false);
		TweenPosition s_Tween = TweenPosition.Begin(diamondArrow[3],0.3f,new Vector3(1000,-5,-29));
		s_Tween.method = UITweener.Method.EaseIn;
		txtTime[3].active = true;
		txtTime[3].GetComponent<UILabel>().text = "waiting";
		lastGiftIndex = page * MaxIndex + 3;
		ActiveSendGift(SocialHelper.topFriend[lastGiftIndex].id);
	}
	public void SendGift4()
	{
		giftButton[4].SetActiveRecursively(false);
		TweenPosition s_Tween = TweenPosition.Begin(diamondArrow[4],0.3f,new Vector3(1000,-5,-29));
		s_Tween.method = UITweener.Method.EaseIn;
		txtTime[4].active = true;
		txtTime[4].GetComponent<UILabel>().text = "waiting";
		lastGiftIndex = page * MaxIndex + 4;
		ActiveSendGift(SocialHelper.topFriend[lastGiftIndex].id);
	}
	public void SendGift5()
	{
		giftButton[5].SetActiveRecursively(false);
		TweenPosition s_Tween = TweenPosition.Begin(diamondArrow[5],0.3f,new Vector3(1000,-5,-29));
		s_Tween.method = UITweener.Method.EaseIn;
		txtTime[5].active = true;
		txtTime[5].GetComponent<UILabel>().text = "waiting";
		lastGiftIndex = page * MaxIndex + 5;
		ActiveSendGift(SocialHelper.topFriend[lastGiftIndex].id);
	}
	public void SendGift6()
	{
		giftButton[6].SetActiveRecursively(false);
		TweenPosition s_Tween = TweenPosition.Begin(diamondArrow[6],0.3f,new Vector3(1000,-5,-29));
		s_Tween.method = UITweener.Method.EaseIn;
		txtTime[6].active = true;
		txtTime[6].GetComponent<UILabel>().text = "waiting";
		lastGiftIndex = page * MaxIndex + 6;
		ActiveSendGift(SocialHelper.topFriend[lastGiftIndex].id);
	}
	public void SendGift7()
	{
		giftButton[7].SetActiveRecursively(false);
		TweenPosition s_Tween = TweenPosition.Begin(diamondArrow[7],0.3f,new Vector3(1000,-5,-29));
		s_Tween.method = UITweener.Method.EaseIn;
		txtTime[7].active = true;
		txtTime[7].GetComponent<UILabel>().text = "waiting";
		lastGiftIndex = page * MaxIndex + 7;
		ActiveSendGift(SocialHelper.topFriend[lastGiftIndex].id);
	}
	public void SendGift8()
	{
		giftButton[8].SetActiveRecursively(false);
		TweenPosition s_Tween = TweenPosition.Begin(diamondArrow[8],0.3f,new Vector3(1000,-5,-29));
		s_Tween.method = UITweener.Method.EaseIn;
		txtTime[8].active = true;
		txtTime[8].GetComponent<UILabel>().text = "waiting";
		lastGiftIndex = page * MaxIndex + 8;
		ActiveSendGift(SocialHelper.topFriend[lastGiftIndex].id);
	}
	/// <summary>
	/// Same steps as SendGift0 for the last row on the page, rank page * MaxIndex + 9.
	/// </summary>
	public void SendGift9()
	{
		giftButton[9].SetActiveRecursively(false);
		TweenPosition s_Tween = TweenPosition.Begin(diamondArrow[9],0.3f,new Vector3(1000,-5,-29));
		s_Tween.method = UITweener.Method.EaseIn;
		txtTime[9].active = true;
		txtTime[9].GetComponent<UILabel>().text = "waiting";
		lastGiftIndex = page * MaxIndex + 9;
		ActiveSendGift(SocialHelper.topFriend[lastGiftIndex].id);
	}

	public void InviteFriends()
	{
		if(!loading && !TutorialManager.isShowTutorial)
		{
            Debug.Log("Inviting");
			SocialManager.Invite();
		}
	}
	/// <summary>
	/// Closes the curtains before switching scenes; while busy or in the tutorial the coroutine
	/// ends at once with no effect.
	/// </summary>
	public IEnumerator LoadInbox()
	{
		if(!loading && !TutorialManager.isShowTutorial)
		{
			yield return StartCoroutine(MoveCurtain(0));
			Application.LoadLevel("Inbox");
		}
	}
	/// <summary>
	/// Started by Escape from Update; it is guarded the same way as LoadInbox.
	/// </summary>
	public IEnumerator LoadMenu()
	{
		if(!loading && !TutorialManager.isShowTutorial)
		{
			yield return StartCoroutine(MoveCurtain(0));
			Application.LoadLevel("NewMenu");
		}
	}
	public void ActiveSendGift(string friend)
	{
        int index = lastGiftIndex;
        SocialHelper.SendGift((succeeded, delay) => {
            lastGiftIndex = index;
            SendGiftCallback(succeeded, delay);
        }, friend);
	}
	/// <summary>
	/// On success the row shows "sent", 50 is added to the shop money and the dialog opens. On
	/// failure, delay is seconds left, shown as mm:ss for two seconds: 125 gives m 2, s 5, "02:05".
	/// Both paths hide the row's arrow and clear the selected diamond.
	/// </summary>
	public void SendGiftCallback(bool succeeded,int delay)
	{
        Debug.Log("SendGiftCallback: " + succeeded + " " + delay);
		if(succeeded)
		{
			txtTime[lastGiftIndex % MaxIndex].GetComponent<UILabel>().text = "sent";
			shopProfile.myMoney += 50;
			dialogPanel.SetActiveRecursively(true);
		}
		else
		{
			txtTime[lastGiftIndex % MaxIndex].active = true;
			UILabel temp = txtTime[lastGiftIndex % MaxIndex].GetComponent<UILabel>();
			int m = delay / 60;
			int s = delay % 60;
			temp.text = m.ToString("D2") + ":" + s.ToString("D2"); 
			StartCoroutine(WaitAndHideDelay(lastGiftIndex % MaxIndex));
		}
		diamondSelected = -1;
		diamondArrow[lastGiftIndex % MaxIndex].active = false;
	}
	/// <summary>
	/// Hides the timer of the row given when the wait started, even if another gift started
	/// meanwhile.
	/// </summary>
	public IEnumerator WaitAndHideDelay(int row)
	{
		yield return new WaitForSeconds(2);
		txtTime[row].active = false;
	}
	/// <summary>
	/// On success loading stays true through the friend and score fetches until CallbackGetScore
	/// clears it. The connection achievement is reported only when online and not yet unlocked. On
	/// failure only the login panel is shown again.
	/// </summary>
	public void LoginCallback(bool succeeded)
	{
		if(succeeded)
		{
            Debug.Log("Login Success");
            SocialManager.GetMeAndFriends(OnGetMeAndFriends);
            if(Application.internetReachability != NetworkReachability.NotReachable && !acheivement.isAchievementUnlock("th.co.dralano.bookstoredash.connected")){
                acheivement.ReportAchievement("th.co.dralano.bookstoredash.connected",100);
            }
		}
		else
		{	
			loading = false;
			canBack = true;
			SetPanel(false,false,true);
		}
	}
	/// <summary>
	/// Continues the chain of player and friends, then the friend score list, then
	/// CallbackGetScore.
	/// </summary>
	public void OnGetMeAndFriends()
	{
		StopCoroutine("GetProfileImage");
        currentTopList = SocialHelper.topFriend;
		SocialHelper.GetTopFriend(CallbackGetScore,50);
	}
	/// <summary>
	/// Does nothing unless loading is still set, so replies that arrive after a cancel or timeout
	/// are dropped.
	/// </summary>
	public void CallbackGetScore()
	{
		if(loading)
		{
			SetPanel(true,false,false);
			profileImgs.Clear();
			// Page count rounds up: 23 entries give 3 pages, 20 give 2 and an empty list gives 0.
			if(currentTopList.Count % MaxIndex == 0)
				maxPage = currentTopList.Count / MaxIndex;
			else
				maxPage = (currentTopList.Count / MaxIndex) + 1;
			// Every rank gets the default picture first, so SetProfileImg can index any rank
			// before downloads finish.
			for(int i = 0;i < currentTopList.Count; i++)
			{
				profileImgs.Add(defaultImg);
			}
			hideLeaderboardProfile();
			showLeaderboardProfile(page);
			loadImgs = true;
			loading = false;
			canBack = true;
			CheckInbox();
		}
	}
	/// <summary>
	/// Handles entries one at a time. It first asks the Graph API for picture metadata without a
	/// redirect and reads data.is_silhouette. Only when that is false does it download the square
	/// picture into profileImgs. After each entry, including failed requests, it reapplies pictures
	/// for the current page, so visible rows fill in as downloads arrive.
	/// </summary>
	public IEnumerator GetProfileImage()
	{
		int maxIndex = currentTopList.Count;
		for(int i = 0; i < maxIndex; ++i)
		{
			string url = "https://graph.facebook.com/"+ currentTopList[i].id +"/picture?redirect=false";
			
			
			WWW www = new WWW(url);
			yield return www;
			if(www.error == null)
			{
				
				
				if(www.text != null)
				{
					
					
					IDictionary result = Json.Deserialize(www.text) as IDictionary;
					
									
					
					
					IDictionary data = result["data"] as IDictionary;
					
					// A silhouette keeps the default image.
					bool isSilhouette = bool.Parse(data["is_silhouette"].ToString());
					if(!isSilhouette)
					{
						string _url =  "https://graph.facebook.com/"+ currentTopList[i].id +"/picture?type=square" ;
						WWW _www = new WWW(_url);
						yield return _www;
						if(_www.error == null)
							profileImgs[i] = _www.texture;
					}
					

				}
				
				
			}
				SetLeaderboardProfileImage(page);
			
		}
	}
	
	/// <summary>
	/// Clamps the page end to the list size: page 2 of 23 entries covers ranks 20 to 22.
	/// </summary>
	public void SetLeaderboardProfileImage(int aPage)
	{
		int maxRankIndex;
		
		if((aPage+1) * MaxIndex < currentTopList.Count)
		{
			maxRankIndex = ((aPage+1) * MaxIndex);
		}
		else
		{
			maxRankIndex = currentTopList.Count;
		}
		for(int i = (aPage * MaxIndex);i < maxRankIndex;++i)
		{
			SetProfileImg(i);
		}
	}
	/// <summary>
	/// Uses the same clamping as SetLeaderboardProfileImage, then fills each row's rank, name,
	/// score, gift button and picture.
	/// </summary>
	public void showLeaderboardProfile(int aPage)
	{
		int maxRankIndex;
		if((aPage+1) * MaxIndex < currentTopList.Count)
		{
			maxRankIndex = ((aPage+1) * MaxIndex);
		}
		else
		{
			maxRankIndex = currentTopList.Count;
			
		}
		// Hides unused rows on a partial page: with 23 entries, page 2 ends at 23, 23 % 10 is 3,
		// so boards 3 to 9 are hidden. An empty list hides all ten, and a full page hides none.
		if(((maxRankIndex % MaxIndex) != 0) || (maxRankIndex == 0))
		{
			int boardLeft = maxRankIndex % MaxIndex;
			for(int i = boardLeft; i < MaxIndex;i++)
			{
				board[i].SetActiveRecursively(false);
			}
		}
		for(int i = (aPage * MaxIndex);i < maxRankIndex;++i)
		{
			int boardIndex = i % MaxIndex;
			board[boardIndex].SetActiveRecursively(true);
			nameObj[boardIndex].active = true;
			scoreObj[boardIndex].active = true;

			// Gifts are offered only to other players on the friends tab. The arrow returns to x
			// 245 because SendGiftN slid it away.
			if(currentTopList[i].id != SocialManager.meId && !isGlobal)
			{
				giftButton[boardIndex].SetActiveRecursively(true);
				diamondArrow[boardIndex].transform.SetLocalPositionX(245);
			}
			else
			{
				giftButton[boardIndex].SetActiveRecursively(false);
				diamondArrow[boardIndex].active = false;
			}
			txtTime[boardIndex].active = false;
			
			
			//IMAGE
			SetProfileImg(i);
			// Ranks are shown one-based.
			txtIndex[boardIndex].text = "" + (i + 1);
			txtName[boardIndex].text = currentTopList[i].firstName + " " + currentTopList[i].lastName;
			txtScore[boardIndex].text = currentTopList[i].score;
			
			
		}
        grid.repositionNow = true;
	}
	/// <summary>
	/// Only resets the scroll position; row visibility is handled by showLeaderboardProfile.
	/// </summary>
	public void hideLeaderboardProfile()
	{
		draggablePanel.ResetPosition();
	}
	/// <summary>
	/// Every call hides all gift buttons, arrows and timers, which showLeaderboardProfile
	/// re-enables row by row. The loading parameter only toggles the loading panels; the loading
	/// field is not touched here.
	/// </summary>
	public void SetPanel(bool boardPanel,bool loading,bool loginPanel)
	{
		panelLeaderboard.SetActiveRecursively(boardPanel);
		panelBoard.SetActiveRecursively(boardPanel);
		for(int i = 0;i < MaxIndex;i++)
		{
			giftButton[i].SetActiveRecursively(false);
			diamondArrow[i].active = false;
			txtTime[i].active = false;
		}
		panelLoading[0].SetActiveRecursively(loading);
		panelLoading[1].SetActiveRecursively(loading);
		panelLoading[2].SetActiveRecursively(loading);
		panelLogin.SetActiveRecursively(loginPanel);
	}
	/// <summary>
	/// Builds a new material on each call. The rank index picks the image, and the rank modulo
	/// MaxIndex picks the row slot. The index must be below profileImgs.Count.
	/// </summary>
	public void SetProfileImg(int index)
	{

        Material tempMat;
            tempMat = new Material(Shader.Find("Unlit/Transparent Colored (AlphaClip)"));
            tempMat.mainTexture = profileImgs[index];
            profilePic[index % MaxIndex].material = tempMat;
	}
    /// <summary>
    /// After 30 seconds, if loading is still set and no tab switch started a fetch meanwhile, the
    /// wait is abandoned. The loading panels hide and the timeout panel shows, and the tutorial flag
    /// is cleared. The saved connection flag is deleted and the player logged out, so ResumeNetwork
    /// no longer reconnects automatically. If the request has finished, nothing happens.
    /// </summary>
    public IEnumerator TimeOutLogIn()
    {
        int fetches = tabFetches;
        yield return new WaitForSeconds(30.0f);
        if (loading && fetches == tabFetches)
        {
            panelLoading[0].SetActiveRecursively(false);
            panelLoading[1].SetActiveRecursively(false);
            panelLoading[2].SetActiveRecursively(false);
            loading = false;
            canBack = true;
            inboxSign.active = false;
            panelTimeout.SetActiveRecursively(true);
            filter.SetActiveRecursively(false);
			TutorialManager.isShowTutorial = false;
			PlayerPrefs.DeleteKey("FacebookConnected");
            SocialManager.Logout();
        }
    }
	/// <summary>
	/// Argument 0 closes the curtains to ±1.3, plays the loading sound and shows the loading image,
	/// taking curtainMoveSpeed plus one second and leaving canBack false for the scene change. Any
	/// other value opens them to ±5 and restores canBack after curtainMoveSpeed plus 0.5 seconds.
	/// </summary>
	public IEnumerator MoveCurtain(int slideIn)
	{
		if(slideIn == 0)
		{
			canBack = false;
			screenFilter.SetActiveRecursively(true);
			TweenPosition.Begin(leftCurtain,curtainMoveSpeed,new Vector3(1.3f,0,0));	
			TweenPosition.Begin(rightCurtain,curtainMoveSpeed,new Vector3(-1.3f,0,0));
			yield return new WaitForSeconds(curtainMoveSpeed);
			SoundManager.PlaySound(sfx,loadingSound,false);
			yield return new WaitForSeconds(0.5f);
			loadingImg.SetActiveRecursively(true);
			yield return new WaitForSeconds(0.5f);
		}
		else
		{
		  
			canBack = false;
			TweenPosition.Begin(leftCurtain,curtainMoveSpeed,new Vector3(5f,0,0));	
			TweenPosition.Begin(rightCurtain,curtainMoveSpeed,new Vector3(-5f,0,0));
			yield return new WaitForSeconds(curtainMoveSpeed+0.5f);
			screenFilter.SetActiveRecursively(false);
			canBack = true;
		}
	}
	/// <summary>
	/// Acts only when the saved connection flag exists. Online, it refetches the friends tab from its
	/// first page and starts a timeout. Offline, it hides every panel and shows the not-connected label.
	/// </summary>
	public void ResumeNetwork()
    {
		if(PlayerPrefs.HasKey("FacebookConnected"))
		{
			inboxSign.active = false;
			if(Application.internetReachability != NetworkReachability.NotReachable)
			{
				
				labelConnection.SetActiveRecursively(false);
				loading = true;
				canBack = false;		
				SetPanel(false,true,true);
				isGlobal = false;
				page = 0;
				SocialManager.GetMeAndFriends(OnGetMeAndFriends);
                Debug.Log("Re GetMeAndFriend");    
                StartCoroutine(TimeOutLogIn());
            }
            else
            {
                SetPanel(false, false, false);
                labelConnection.GetComponent<UILabel>().text = TextManager.GetText("NotConnectNetwork");
                labelConnection.SetActiveRecursively(true);
            }
        }
    }

    /// <summary>
    /// Runs on every resume and may start another fetch and timeout while one is already pending.
    /// </summary>
    public void OnApplicationPause(bool pause)
    {
        if (pause == false)
        {
            ResumeNetwork();
        }
    }
    public void CheckInbox()
    {
       SocialHelper.GetGift(GetGiftCallback);
    }
    /// <summary>
    /// Shows the inbox sign only while at least one gift is waiting; haveGiftItem mirrors the sign.
    /// </summary>
    public void GetGiftCallback()
    {
		if(SocialHelper.gift.Count > 0)
        {
            haveGiftItem = true;
            inboxSign.active = true;
        }
        else
        {     
            haveGiftItem = false;
            inboxSign.active = false;
        }
		
    }
}
