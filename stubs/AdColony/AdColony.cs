// Stand-in for the AdColony Unity SDK (namespace AdColony): RequestInterstitialAd fills the zone at once
// (OnRequestInterstitial, or OnRequestInterstitialFailedWithZone when Ads.LoadFails is set); ShowAd shows a
// not-expired ad and, with no screen, it ends right after: OnRewardGranted when its zone is in Ads.RewardedZones
// (a zone's reward is set on AdColony's dashboard, so the host lists the rewarded zones), then OnClosed.
// Ads.Expire(ad) expires an ad (OnExpiring). Ads.Shown/LastShown record the ads shown (zone id).
using System;
using System.Collections.Generic;

namespace AdColony
{
    public class AppOptions
    {
    }

    public class AdOptions
    {
    }

    public class InterstitialAd
    {
        public string ZoneId;
        public bool Expired;
    }

    public static class Ads
    {
        public static bool LoadFails;
        public static List<string> RewardedZones = new List<string>();
        public static int Shown;
        public static string LastShown;
        public static event Action<InterstitialAd> OnRequestInterstitial;
        public static event Action<string> OnRequestInterstitialFailedWithZone;
        public static event Action<InterstitialAd> OnClosed;
        public static event Action<InterstitialAd> OnExpiring;
        public static event Action<string, bool, string, int> OnRewardGranted;

        public static void Configure(string appId, AppOptions appOptions, params string[] zoneIds)
        {
        }

        public static void RequestInterstitialAd(string zoneId, AdOptions adOptions = null)
        {
            if (LoadFails && OnRequestInterstitialFailedWithZone != null)
                OnRequestInterstitialFailedWithZone(zoneId);
            if (!LoadFails && OnRequestInterstitial != null)
                OnRequestInterstitial(new InterstitialAd { ZoneId = zoneId });
        }

        public static void ShowAd(InterstitialAd ad)
        {
            if (ad.Expired)
                return;
            Shown++;
            LastShown = ad.ZoneId;
            if (RewardedZones.Contains(ad.ZoneId) && OnRewardGranted != null)
                OnRewardGranted(ad.ZoneId, true, string.Empty, 1);
            if (OnClosed != null)
                OnClosed(ad);
        }

        public static void Expire(InterstitialAd ad)
        {
            ad.Expired = true;
            if (OnExpiring != null)
                OnExpiring(ad);
        }
    }
}
