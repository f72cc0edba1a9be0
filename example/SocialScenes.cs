// The host's part of the scenes: Leaderboard Inbox.
using System.Collections.Generic;
using UnityEngine;

public static partial class Scenes
{
	/// <summary>
	/// Each of these row fields gets ten placeholders, one per row of a page.
	/// </summary>
	static readonly string[] rows = { "profilePic", "txtIndex", "txtName", "txtScore", "txtTime", "board", "nameObj", "scoreObj", "giftButton", "diamond", "diamondArrow" };

	// The ten rows of a page and the three loading panels.
	static Dictionary<string, int> Rows()
	{
		// A new dictionary each call, so Leaderboard and Inbox each Fill from their own.
		Dictionary<string, int> lengths = new Dictionary<string, int> { { "panelLoading", 3 } };
		foreach (string name in rows) lengths[name] = 10;
		return lengths;
	}

	static void Leaderboard()
	{
		Persistent();
		GameObject root = new GameObject("UI Root (2D)");
		Tutorial(root, "Social", "ButtonNextSocial1", "FrameSocial2", "ButtonNextSocial3", "ButtonNextSocial4", "ButtonNextSocial5", "ButtonNextSocial6");
		LeaderboardManager board = Child(root, "BoardManager").AddComponent<LeaderboardManager>();
		// Reads the filer placeholder Tutorial created, so Tutorial has to run first; Fill then
		// keeps filter as set.
		board.filter = root.GetComponent<TutorialManager>().filer;
		board.curtainMoveSpeed = 1;
		Fill(board, Rows());
		With<UILabel>(board, "txtTime", "labelConnection");
		// panelLoading has three placeholders from Rows, so index 0 exists.
		Child(board.panelLoading[0], "ButtonCancelLoad");
		Child(board.panelTimeout, "ButtonOkTimeout");
		foreach (string name in new[] { "ButtonFacebook", "ButtonFacebookShare", "ButtonTwitter", "ButtonTwitterShare" }) Child(board.panelShare, name);
		Hide(board, "panelLeaderboard", "panelBoard", "panelLoading", "panelTimeout", "dialogPanel", "inboxSign", "loadingImg", "labelConnection");
		// Unlike the PopUp helper, this login pop-up is left active.
		PopUpManager popUp = Child(root, "PopUpLogin").AddComponent<PopUpManager>();
		popUp.dialogID = "CheerLogin";
		Fill(popUp, null);
	}

	static void Inbox()
	{
		Persistent();
		// The InboxManager sits on the root itself, and this scene has no tutorial.
		InboxManager inbox = new GameObject("UI Root (2D)").AddComponent<InboxManager>();
		inbox.curtainMoveSpeed = 1;
		Fill(inbox, Rows());
		Child(inbox.panelLoading[0], "ButtonCancelLoad");
		Child(inbox.panelTimeout, "ButtonOkTimeout");
		Hide(inbox, "panelTimeout", "panelDialog", "emptyUI", "loadingImg");
	}
}
