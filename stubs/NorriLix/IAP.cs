// Stands in for the billing SDK: no store here, so every purchase and restore answers unpaid.
using System;
using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo ("Tests")]

namespace NorriLix
{
	public static class IAP
	{
		// Only the tests may set it, to reach the paid branch.
		internal static bool paid;

		public static void QueryInventory ()
		{
		}

		public static void Purchase (string productId, Action<bool, string> callback)
		{
			if (paid)
				callback (true, productId);
			else
				callback (false, "Purchase failed: no store on this machine (" + productId + ")");
		}

		public static void Restore (Action<bool> callback)
		{
			callback (paid);
		}
	}
}
