/*
 * Builds a paged gift inbox: Start opens the curtains, shows the loading panels and asks
 * SocialHelper for gifts, and CallbackShowInbox then fills the shared profileImgs list and draws
 * the first page. Each page shows up to MaxIndex entries on the board slots. Update starts
 * GetProfileImage, which replaces the default pictures one gift at a time and redraws the page.
 * The AcceptGift buttons record the gift's index in lastAccept. CallbackAcceptGift then removes
 * that gift and its picture and recomputes the pages. The loading flag blocks paging until the
 * first callback, a cancel or the 30-second timeout clears it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class InboxManager : MonoBehaviour
{
	/// <summary>
	/// Number of board slots per page; profilePic, txtName and board are indexed by i % MaxIndex,
	/// so each needs at least this many entries.
	/// </summary>
	private const int MaxIndex = 10;

	public GameObject panelInbox;
	public GameObject panelBoard;

	public GameObject[] panelLoading;

	public GameObject panelDialog;
	public UILabel textDialog;

	public ShopProfile shopProfile;
	public Texture defaultImg;
	public UITexture[] profilePic;
	public Material[] profileMat;
	public UILabel[] txtName;
	public GameObject[] board;
	public GameObject nextButton;
	public GameObject prevButton;

	public GameObject screenFilter;
	public GameObject leftCurtain;
	public GameObject rightCurtain;
	public float curtainMoveSpeed;
	public GameObject loadingImg;

	private List<Texture> profileImgs = new List<Texture>();
	private int page;
	private int maxPage;
	private bool loadImgs;
	private int lastAccept;
	private bool loading;

	public UIGrid grid;
	public Transform gridTrans;
	public UIDraggablePanel draggablePanel;

	public GameObject emptyUI;

	public GameObject panelTimeout;
	public UILabel timeoutLabel;

	public AudioListener listener;
	public AudioSource sfx;
	public AudioClip loadingSound;

	private bool canBack;

	/// <summary>
	/// The timeout runs alongside the gift request, and whichever finishes first clears loading.
	/// </summary>
	void Start ()
	{
		shopProfile = DataManager.shopProfile;
		StartCoroutine (MoveCurtain (1));
		loading = true;
		SetPanel (false, true);

		StartCoroutine (TimeOutLogIn ());

		SocialHelper.GetGift (new SocialHelper.getGiftCallbackDel (CallbackShowInbox));

		if (SoundManager.soundOn) {
			AudioListener.volume = 1;
		} else {
			AudioListener.volume = 0;
		}

		timeoutLabel.text = TextManager.GetText ("Timeout");
	}

	public void CallbackShowInbox ()
	{
		// Once a timeout or a cancel has cleared loading, a late gift callback is ignored.
		if (loading) {
			int giftCount = SocialHelper.gift.Count;
			//inbox_emptyState
			if (giftCount > 0) {  
				emptyUI.active = false;
				
				SetPanel (true, false);		

				// The page count rounds up: 23 gifts give 23/10 + 1 = 3 pages, 20 gifts give
				// exactly 2.
				if (SocialHelper.gift.Count % MaxIndex == 0)
					maxPage = SocialHelper.gift.Count / MaxIndex;
				else
					maxPage = SocialHelper.gift.Count / MaxIndex + 1;

				// There is one default picture per gift, so profileImgs stays index-aligned with
				// SocialHelper.gift.
				for (int i = 0; i < SocialHelper.gift.Count; i++)
					profileImgs.Add (defaultImg);
				hideInboxProfile ();
				showInboxProfile (page);
				// Update sees this flag on its next frame and starts the picture download.
				loadImgs = true;
			
			} else {
				SetPanel (false, false);
				emptyUI.active = true;
			}
			loading = false;
		}
	}
	
	public void NextPage ()
	{
		if (!loading && page < maxPage - 1) {
			page++;
			hideInboxProfile ();
			showInboxProfile (page);
		}		
	}
	
	public void PreviousPage ()
	{
		if (!loading && page > 0) {
			page--;
			//hide inboxProfile 
			hideInboxProfile (); 
			showInboxProfile (page);
		}		
	}

	public void AcceptGift0 ()
	{
			// A slot button maps to a global gift index, page * MaxIndex + slot; for example, slot
			// 0 on page 2 is gift 20.
			lastAccept = page * MaxIndex;
			SocialHelper.AcceptGift (new PlayBento.Social.SocialSuccessCallback (CallbackAcceptGift), SocialHelper.gift [lastAccept].id);
			ShowDialog ();
		
	}
	
	public void AcceptGift1 ()
	{
			lastAccept = page * MaxIndex + 1;
			SocialHelper.AcceptGift (new PlayBento.Social.SocialSuccessCallback (CallbackAcceptGift), SocialHelper.gift [lastAccept].id);
			ShowDialog ();
	}
	
	public void AcceptGift2 ()
	{
			lastAccept = page * MaxIndex + 2;
			SocialHelper.AcceptGift (new PlayBento.Social.SocialSuccessCallback (CallbackAcceptGift), SocialHelper.gift [lastAccept].id);
			ShowDialog ();
	}

	public void AcceptGift3 ()
	{
		// For example, slot 3 on page 2 is gift 23.
		lastAccept = page * MaxIndex + 3;
		SocialHelper.AcceptGift (new PlayBento.Social.SocialSuccessCallback (CallbackAcceptGift), SocialHelper.gift [lastAccept].id);
		ShowDialog ();
		
	}
	
	public void AcceptGift4 ()
	{
		lastAccept = page * MaxIndex + 4;
		SocialHelper.AcceptGift (new PlayBento.Social.SocialSuccessCallback (CallbackAcceptGift), SocialHelper.gift [lastAccept].id);
		ShowDialog ();
	}
	
	public void AcceptGift5 ()
	{
		lastAccept = page * MaxIndex + 5;
		SocialHelper.AcceptGift (new PlayBento.Social.SocialSuccessCallback (CallbackAcceptGift), SocialHelper.gift [lastAccept].id);
		ShowDialog ();
	}

	public void AcceptGift6 ()
	{
		lastAccept = page * MaxIndex + 6;
		SocialHelper.AcceptGift (new PlayBento.Social.SocialSuccessCallback (CallbackAcceptGift), SocialHelper.gift [lastAccept].id);
		ShowDialog ();
		
	}
	
	public void AcceptGift7 ()
	{
		lastAccept = page * MaxIndex + 7;
		SocialHelper.AcceptGift (new PlayBento.Social.SocialSuccessCallback (CallbackAcceptGift), SocialHelper.gift [lastAccept].id);
		ShowDialog ();
	}
	
	public void AcceptGift8 ()
	{
		lastAccept = page * MaxIndex + 8;
		SocialHelper.AcceptGift (new PlayBento.Social.SocialSuccessCallback (CallbackAcceptGift), SocialHelper.gift [lastAccept].id);
		ShowDialog ();
	}
	
	public void AcceptGift9 ()
	{
		lastAccept = page * MaxIndex + 9;
		SocialHelper.AcceptGift (new PlayBento.Social.SocialSuccessCallback (CallbackAcceptGift), SocialHelper.gift [lastAccept].id);
		ShowDialog ();
		
	}

	public void ShowDialog(){
		textDialog.text=TextManager.GetText("DialogAcceptGift");
		panelDialog.SetActiveRecursively(true);
	}

	public void HideDialog(){
		panelDialog.SetActiveRecursively(false);
	}
	
	public void CallbackAcceptGift (bool succeeded)
	{
		if (succeeded) {
			// lastAccept still holds the index set by the button, and removing it from both lists
			// keeps them aligned.
			SocialHelper.gift.RemoveAt (lastAccept);
			profileImgs.RemoveAt (lastAccept);
			shopProfile.myJewel++;
			DataManager.SaveData ();
			if (SocialHelper.gift.Count % MaxIndex == 0)
				maxPage = SocialHelper.gift.Count / MaxIndex;
			else
				maxPage = SocialHelper.gift.Count / MaxIndex + 1;
			// This pulls the page back when the last page has emptied; 11 gifts on page 1 drop to
			// 10, maxPage becomes 1 and page becomes 0.
			if (page > 0 && page >= maxPage)
				page = maxPage - 1;
			hideInboxProfile ();
			showInboxProfile (page);					
			// Stopping the running download before restarting it means the loop walks the
			// shortened list from index 0.
			StopCoroutine ("GetProfileImage");
			loadImgs = true;
		}
	}
	
	public IEnumerator LoadLeaderboard ()
	{
		// The curtains close fully before the scene changes.
		yield return StartCoroutine (MoveCurtain (0));	
		Application.LoadLevel ("Leaderboard");
	}
	
	void Update ()
	{
		if (loadImgs) {
			loadImgs = false;
			StartCoroutine ("GetProfileImage");	
		}
		

		// Next is shown only below the last page, and Prev only above page 0.
		if (panelInbox.active) {
			if (page < maxPage - 1)
				nextButton.SetActiveRecursively (true);
			else
				nextButton.SetActiveRecursively (false);
		
			if (page > 0)
				prevButton.SetActiveRecursively (true);
			else
				prevButton.SetActiveRecursively (false);		
		}
		
		// PingPong over 20 swings between 0 and 20, so the empty-state art bobs between y = -10
		// and y = 10.
		emptyUI.transform.SetLocalPositionY(-10+Mathf.PingPong(Time.time*15,20));

		if (Input.GetKeyUp (KeyCode.Escape)&&canBack)
			StartCoroutine(LoadLeaderboard());
	}
	
	public IEnumerator GetProfileImage ()
	{
		for (var i=0; i<SocialHelper.gift.Count; i++) {
			
			// The first request asks only for picture metadata, not the image.
			string url = "https://graph.facebook.com/" + SocialHelper.gift [i].sender + "/picture?redirect=false";
			
			WWW www = new WWW (url);
			yield return www;
			
			// check for errors
			if (www.error == null && www.text != null) {
				
				IDictionary result = MiniJSONDecode.Json.Deserialize (www.text) as IDictionary;
				IDictionary data = result ["data"] as IDictionary;
				
				bool isSilhouette = (bool)data ["is_silhouette"];
				
				// The square picture is fetched only for senders whose picture is not a
				// silhouette; otherwise the default image stays.
				if (isSilhouette == false) {
					string _url = "https://graph.facebook.com/" + SocialHelper.gift [i].sender + "/picture?type=square";
					WWW _www = new WWW (_url);
					yield return _www;	
				
					if (_www.error == null)
						profileImgs [i] = _www.texture;
				}				
			}
			
			// The current page is redrawn after each gift, so pictures appear as they arrive.
			showInboxProfile (page);

		}
	}

	public void showInboxProfile (int aPage)
	{	
		int end = 0;
		int size = SocialHelper.gift.Count;
		if (size > 0) {
			emptyUI.active = false;
			// end is the exclusive last index on the page. With 23 gifts, page 2 gives end = 23,
			// and page 0 gives end = 10.
			if ((aPage + 1) * MaxIndex < size)
				end = (aPage + 1) * MaxIndex;
			else
				end = size;

			// On a partial page the unused slots are hidden; with end = 23, slots 3 to 9 go off. A
			// full page (end = 10, 20, ...) hides nothing.
			if (end % MaxIndex != 0 || end == 0) {
				int boardLeft = end % MaxIndex;
				for (int i = boardLeft; i < MaxIndex; i++) {
					board [i].SetActiveRecursively (false);
				}
			}

			for (int i = aPage * MaxIndex; i < end; i++) {

				SetProfileImg (i);
				board [i % MaxIndex].SetActiveRecursively (true);

				// The name is split at its first space into two label lines. "Anna Marie" gives
				// "Anna" / "Marie". A first word longer than 8 characters is cut to 7 plus "..".
				// If the name has 17 or more characters and at least 7 follow the space, the
				// second part is also cut to 7 plus "..". A name without a space stays whole, with
				// an empty second line.
				string name = SocialHelper.gift [i].firstname;
				int lenFullName = name.Length;
				string name1 = name;
				string name2 = "";
				try{
				for (int k = 0; k < lenFullName; k ++) {
					if (name [k].ToString () == " ") {
						if (k <= 8) {
							name1 = name.Substring (0, k);
						} else {
							name1 = name.Substring (0, 7);
							name1 += "..";
						}

						if (lenFullName >= 17 && lenFullName - (k + 1) >= 7) {
							name2 = name.Substring (k + 1, 7);
							name2 += "..";
						} else {
							name2 = name.Substring (k + 1, lenFullName - (k + 1));
						}
						break;
					}
				}
				}catch(System.Exception){

				}
				txtName [i % MaxIndex].text = name1 + "\n" + name2;
			}
			grid.repositionNow = true;
		} else {
			for (int i=0; i<MaxIndex; i++) {
				board[i].SetActiveRecursively (false);
			}
			emptyUI.active=true;
		}

	}

	public void hideInboxProfile ()
	{
		// Resetting scrolls the draggable panel back to its start before a page is redrawn.
		draggablePanel.ResetPosition ();
	}
	
	/// <summary>
	/// The loading argument hides the field of the same name, so only the panels change here.
	/// </summary>
	public void SetPanel (bool boardPanel, bool loading)
	{
		panelInbox.SetActiveRecursively (boardPanel);
		panelBoard.SetActiveRecursively (boardPanel);
		
		panelLoading [0].SetActiveRecursively (loading);
		panelLoading [1].SetActiveRecursively (loading);
		panelLoading [2].SetActiveRecursively (loading);
	}
	
	public void SetProfileImg (int index)
	{
		// A new material is built on each call, so the slot's texture follows the current
		// profileImgs entry.
		Material material = new Material(Shader.Find("Unlit/Transparent Colored (AlphaClip)"));
		material.mainTexture = profileImgs [index];
		profilePic [index % MaxIndex].material = material;
	}
	
	/// <summary>
	/// Passing 0 closes the curtains (to x = ±1.3), plays the loading sound and shows the loading
	/// image. Any other value opens them (to x = ±5) and lifts the screen filter. Escape stays
	/// disabled until the opening finishes.
	/// </summary>
	public IEnumerator MoveCurtain (int slideIn)
	{
		if (slideIn == 0) {
			canBack=false;
			screenFilter.SetActiveRecursively (true);
			TweenPosition.Begin (leftCurtain, curtainMoveSpeed, new Vector3 (1.3f, 0, 0));
			TweenPosition.Begin (rightCurtain, curtainMoveSpeed, new Vector3 (-1.3f, 0, 0));
			
			yield return new WaitForSeconds (curtainMoveSpeed);
			
			SoundManager.PlaySound(sfx,loadingSound,false);
			yield return new WaitForSeconds (0.5f);
			
			loadingImg.SetActiveRecursively (true);
			yield return new WaitForSeconds (0.5f);
			
		} else {
			canBack=false;
			TweenPosition.Begin (leftCurtain, curtainMoveSpeed, new Vector3 (5, 0, 0));
			TweenPosition.Begin (rightCurtain, curtainMoveSpeed, new Vector3 (-5, 0, 0));
			
			yield return new WaitForSeconds (curtainMoveSpeed + 0.5f);
			
			screenFilter.SetActiveRecursively (false);		
			canBack=true;
		}
	}

	public void ClickButton(GameObject button){
		if(button.name=="ButtonOkTimeout"){
			panelTimeout.SetActiveRecursively(false);		
		}
		// Cancelling ends the load as if there were no gifts and clears loading, so a later gift
		// callback is ignored.
		if(button.name=="ButtonCancelLoad"){
			SetPanel (false, false);
			emptyUI.active=true;
			loading=false;
		}
	}

	public IEnumerator TimeOutLogIn(){
		yield return new WaitForSeconds(30);
		// This acts only if no gift callback or cancel has arrived within 30 seconds.
		if(loading){
			panelLoading [0].SetActiveRecursively (false);
			panelLoading [1].SetActiveRecursively (false);
			panelLoading [2].SetActiveRecursively (false);
			loading=false;
			panelTimeout.SetActiveRecursively(true);
		}
	}
	
		
}
