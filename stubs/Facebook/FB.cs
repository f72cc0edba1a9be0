// Stands in for the feed SDK: prints the wall post it would make (all three called forms of Feed).
using System.Collections.Generic;
using UnityEngine;

public static class FB
{
	public static void Feed (string toId = "", string link = "", string linkName = "", string linkCaption = "", string linkDescription = "", string picture = "", string mediaSource = "", string actionName = "", string actionLink = "", string reference = "", Dictionary<string, string[]> properties = null, System.Action callback = null, string message = "", string caption = "", string description = "")
	{
		Debug.Log ("FB.Feed link=" + link + " name=" + linkName + " caption=" + linkCaption + caption + " description=" + linkDescription + description + " picture=" + picture + (string.IsNullOrEmpty (message) ? "" : " message=" + message));
		if (callback != null)
			callback ();
	}
}
