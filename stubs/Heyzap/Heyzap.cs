// Stand-in for the Heyzap ad network SDK, a service that is not rebuilt: a fetched ad becomes
// available, and showing one prints that it was shown and uses it up.

using UnityEngine;

namespace Heyzap
{
	public static class HeyzapAds
	{
		public const int FLAG_NO_OPTIONS = 0;

		public static void Start (string publisherId, int flags)
		{
			HZInterstitialAd.available = false;
			HZIncentivizedAd.available = false;
			Engine.Print ("Heyzap: started");
		}
	}

	public static class HZInterstitialAd
	{
		internal static bool available;

		public static void Fetch ()
		{
			available = true;
		}

		public static bool IsAvailable ()
		{
			return available;
		}

		public static void Show ()
		{
			if (available)
				Engine.Print ("Heyzap: interstitial ad shown");
			available = false;
		}
	}

	public static class HZIncentivizedAd
	{
		internal static bool available;

		public static void Fetch ()
		{
			available = true;
		}

		public static bool IsAvailable ()
		{
			return available;
		}

		public static void Show ()
		{
			if (available)
				Engine.Print ("Heyzap: rewarded ad shown");
			available = false;
		}
	}
}
