// Stands in for the social SDK's ads and analytics: they print what they would show or log.
using System.Collections.Generic;
using UnityEngine;

namespace PlayBento
{
	public static class Ad
	{
		public enum Format { INTERSTITIAL, VIDEO }
		public static event System.Action<bool> OnVideoClosed;

		public static bool Ready (Format format)
		{
			return true;
		}

		// A video closes at once, watched to the end.
		public static void Show (Format format)
		{
			Debug.Log ("Ad.Show " + format);
			if (format == Format.VIDEO && OnVideoClosed != null)
				OnVideoClosed (true);
		}
	}

	public static class Analytic
	{
		public static void LogEvent (string eventName, Dictionary<string, string> parameters)
		{
			Debug.Log ("Analytic.LogEvent " + eventName);
		}
	}
}
