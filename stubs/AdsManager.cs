// Stand-in for the ad service (AdsManager), not a real one: no ad is fetched or shown. There is no banner, and a
// rewarded ad counts as watched to its end, so the reward is given.
using System;
using UnityEngine;

public static class AdsManager
{
	public static Vector2 GetBannerViewSizeInPixels()
	{
		return Vector2.zero;
	}

	public static void ShowRewardedAd(Action onRewarded)
	{
		Console.WriteLine("ad: a rewarded ad was shown and watched to its end");
		onRewarded();
	}
}
