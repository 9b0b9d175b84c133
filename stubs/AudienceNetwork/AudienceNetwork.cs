// Stand-in for Facebook's Audience Network Unity SDK (namespace AudienceNetwork): interstitial and banner ads.
// LoadAd loads at once (InterstitialAdDidLoad / AdViewDidLoad, or the ...DidFailWithError callback when
// AdSettings.LoadFails is set); Show shows when asked and, with no screen, an interstitial closes right after
// (InterstitialAdDidClose). AdSettings.Shown/LastShown record interstitials shown, AdView.Showing a banner on screen.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace AudienceNetwork
{
    public static class AdSettings
    {
        public static bool LoadFails;
        public static int Shown;
        public static string LastShown;
        public static List<string> TestDevices = new List<string>();

        /// <summary>
        /// Only recorded here; the SDK sends test ads to listed devices.
        /// </summary>
        public static void AddTestDevice(string deviceIdHash)
        {
            TestDevices.Add(deviceIdHash);
        }
    }

    public enum AdSize { BANNER_HEIGHT_50, BANNER_HEIGHT_90, RECTANGLE_HEIGHT_250 }

    public enum AdPosition { CUSTOM, TOP, BOTTOM }

    public class InterstitialAd
    {
        public Action InterstitialAdDidLoad;
        public Action<string> InterstitialAdDidFailWithError;
        public Action InterstitialAdDidClose;
        private string placementId;
        private bool loaded;

        public InterstitialAd(string placementId)
        {
            this.placementId = placementId;
        }

        public void Register(GameObject gameObject)
        {
        }

        public void LoadAd()
        {
            loaded = !AdSettings.LoadFails;
            if (loaded && InterstitialAdDidLoad != null)
                InterstitialAdDidLoad();
            if (!loaded && InterstitialAdDidFailWithError != null)
                InterstitialAdDidFailWithError("No fill");
        }

        public bool Show()
        {
            if (!loaded)
                return false;
            loaded = false;
            AdSettings.Shown++;
            AdSettings.LastShown = placementId;
            if (InterstitialAdDidClose != null)
                InterstitialAdDidClose();
            return true;
        }
    }

    public class AdView
    {
        public static bool Showing;
        public Action AdViewDidLoad;
        public Action<string> AdViewDidFailWithError;
        private bool loaded;

        /// <summary>
        /// The placement id and size are ignored in this stub; the SDK loads that placement at that
        /// size.
        /// </summary>
        public AdView(string placementId, AdSize size)
        {
        }

        public void Register(GameObject gameObject)
        {
        }

        public void LoadAd()
        {
            loaded = !AdSettings.LoadFails;
            if (loaded && AdViewDidLoad != null)
                AdViewDidLoad();
            if (!loaded && AdViewDidFailWithError != null)
                AdViewDidFailWithError("No fill");
        }

        /// <summary>
        /// The position is ignored here; the SDK puts the banner there.
        /// </summary>
        public bool Show(AdPosition position)
        {
            Showing = loaded;
            return loaded;
        }

        public void Dispose()
        {
            loaded = false;
            Showing = false;
        }
    }
}
