// Stand-in for the AppLovin Unity plugin (global class AppLovin). Its events reach the object named by
// SetUnityAdListener as SendMessage("onAppLovinEventReceived", text). Ads load at once (LOADEDINTER / LOADEDREWARDED,
// or LOADINTERFAILED / LOADREWARDEDFAILED when LoadFails is set); a shown ad, with no screen, is hidden right after
// (HIDDENINTER; a rewarded one sends REWARDAPPROVEDINFO first when RewardApproved is set, then HIDDENREWARDED).
// Shown/LastShown ("INTER" or "REWARDED") record the ads shown, BannerShowing the banner.
using UnityEngine;

public static class AppLovin
{
    public static bool LoadFails;
    public static bool RewardApproved = true;
    public static int Shown;
    public static string LastShown;
    public static bool BannerShowing;
    private static string listener;
    private static bool interstitialReady, rewardedReady;

    public static void InitializeSdk()
    {
    }

    public static void SetUnityAdListener(string gameObjectName)
    {
        listener = gameObjectName;
    }

    private static void Send(string message)
    {
        var listenerObject = listener == null ? null : GameObject.Find(listener);
        if (listenerObject != null)
            listenerObject.SendMessage("onAppLovinEventReceived", message);
    }

    public static void PreloadInterstitial()
    {
        interstitialReady = !LoadFails;
        Send(LoadFails ? "LOADINTERFAILED" : "LOADEDINTER");
    }

    public static bool HasPreloadedInterstitial()
    {
        return interstitialReady;
    }

    public static void ShowInterstitial()
    {
        if (!interstitialReady)
            return;
        interstitialReady = false;
        Shown++;
        LastShown = "INTER";
        Send("HIDDENINTER");
    }

    public static void LoadRewardedInterstitial()
    {
        rewardedReady = !LoadFails;
        Send(LoadFails ? "LOADREWARDEDFAILED" : "LOADEDREWARDED");
    }

    public static bool IsIncentInterstitialReady()
    {
        return rewardedReady;
    }

    public static void ShowRewardedInterstitial()
    {
        if (!rewardedReady)
            return;
        rewardedReady = false;
        Shown++;
        LastShown = "REWARDED";
        if (RewardApproved)
            Send("REWARDAPPROVEDINFO");
        Send("HIDDENREWARDED");
    }

    public static void ShowAd()
    {
        BannerShowing = true;
    }

    public static void HideAd()
    {
        BannerShowing = false;
    }
}
