/*
 * Declares the ad-network choices and the contract an ad and tracking service gives game code:
 * readiness flags, banner, interstitial and rewarded-video display calls, a closed-interstitial
 * event, a button loader and event tracking with one to five string arguments. Implementations
 * also expose their Unity GameObject.
 */
using UnityEngine;

namespace Dordevel
{
    public enum AdNetwork
    {
        /// <summary>
        /// Members take default values from 0 in declared order, so inserting or reordering entries
        /// changes any stored integer values.
        /// </summary>
        DordevelAds,
        Admob,
        UnityAds,
        Vungle,
        Adcolony,
        Tapjoy,
        Facebook,
        Applovin,
        None
    }

    public interface IDordevel
    {
        GameObject GetGameObject();

        bool IsNetworkEnabled(AdNetwork network);

        bool IsInterstitialLoaded { get; }

        bool IsRewardedVideoLoaded { get; }

        bool IsRewardedVideoShowing { get; }

        event System.Action OnInterstitialAdClosed;

        void Init();

        // No ads are going to show up if this has been called
        void DisableAds();

        void ShowBanner();

        void HideBanner();

        void ShowInterstitial(AdNetwork exclude);

        void ShowInterstitial();

        void ShowInterstitialVideoAd();

        void ShowRewardedVideoAd(System.Action <bool> callback);

        void LoadButton(System.Action<DordevelButton> onButtonLoadedCallback);

        // Tracking
        void SendEvent(string p1);
        void SendEvent(string p1, string p2);
        void SendEvent(string p1, string p2, string p3);
        void SendEvent(string p1, string p2, string p3, string p4);
        void SendEvent(string p1, string p2, string p3, string p4, string p5);
    }
}
