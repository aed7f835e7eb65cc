// Stand-ins for the ad SDKs (Chartboost, AppLovin, Google Mobile Ads): no network and no ads, only
// whether an interstitial is ready, and one printed line when one is shown.
using System;

namespace ChartboostSDK
{
	public enum CBLocation { Default }

	public static class Chartboost
	{
		static bool cached;
		public static void cacheInterstitial(CBLocation location) { cached = true; }
		public static bool hasInterstitial(CBLocation location) { return cached; }

		public static void showInterstitial(CBLocation location)
		{
			cached = false;
			Console.WriteLine("Chartboost interstitial shown");
		}
	}
}

// Holds no type that the scripts use; the class only makes the namespace exist.
namespace GoogleMobileAds.Api { class ApiNamespace { } }

public static class AppLovin
{
	static bool preloaded;
	public static void PreloadInterstitial() { preloaded = true; }
	public static bool HasPreloadedInterstitial() { return preloaded; }
	public static void LoadRewardedInterstitial() { }

	public static void ShowInterstitial()
	{
		preloaded = false;
		Console.WriteLine("AppLovin interstitial shown");
	}
}

public class GoogleMobileAdsDemoScript : UnityEngine.MonoBehaviour
{
	public void ShowInterstitial() { Console.WriteLine("AdMob interstitial shown"); }
}
