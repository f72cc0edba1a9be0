// Stands in for the ads SDK's more-apps page: prints that it would open.
using UnityEngine;

namespace ChartboostSDK
{
	public class CBLocation
	{
		public static readonly CBLocation Default = new CBLocation ("Default");
		readonly string name;

		CBLocation (string name)
		{
			this.name = name;
		}

		public override string ToString ()
		{
			return name;
		}
	}

	public static class Chartboost
	{
		public static void showMoreApps (CBLocation location)
		{
			Debug.Log ("Chartboost.showMoreApps " + location);
		}
	}
}
