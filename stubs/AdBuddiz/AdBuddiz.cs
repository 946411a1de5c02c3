// Stand-in for the AdBuddiz ad SDK: the interstitial is shown and clicked, the rewarded video watched, at once.
using System;

public static class AdBuddizManager
{
    public static Action didClick;
}

public static class AdBuddizRewardedVideoManager
{
    public static Action didComplete;
    public static Action<string> didFail;
}

public static class AdBuddizBinding
{
    public static void SetAndroidPublisherKey(string key)
    {
    }

    public static void CacheAds()
    {
    }

    public static void ShowAd() => AdBuddizManager.didClick?.Invoke();

    public static class RewardedVideo
    {
        public static void Fetch()
        {
        }

        public static void Show() => AdBuddizRewardedVideoManager.didComplete?.Invoke();
    }
}
