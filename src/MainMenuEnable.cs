/*
 * Requests a cached Chartboost interstitial each time this object is enabled, unless RemoveAds is
 * 1.
 */
using UnityEngine;
using ChartboostSDK;

public class MainMenuEnable : MonoBehaviour
{
	void OnEnable()
	{
		if (PlayerPrefs.GetInt("RemoveAds") == 0)
		{
			Chartboost.cacheInterstitial(CBLocation.Default);
		}
	}
}
