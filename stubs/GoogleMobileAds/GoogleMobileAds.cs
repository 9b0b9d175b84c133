// Stand-in for the Google Mobile Ads (AdMob) Unity SDK, namespace GoogleMobileAds.Api: the ad classes the wrappers call.
// An ad loads at once when LoadAd is called (OnAdLoaded, or OnAdFailedToLoad when StandInAd.LoadFails is set) and
// shows when asked; with no screen, a shown full-screen ad closes right after (OnAdClosed; a rewarded video raises
// OnAdRewarded first when RewardBasedVideoAd.Rewarded is set). StandInAd.Shown/LastShown record the full-screen ads
// shown (unit id), BannerView.Showing whether a banner is on screen.
using System;
using System.Collections.Generic;

namespace GoogleMobileAds.Api
{
    public class AdRequest
    {
        public const string TestDeviceSimulator = "SIMULATOR";
        public List<string> TestDevices = new List<string>();

        public class Builder
        {
            private AdRequest request = new AdRequest();

            public Builder AddTestDevice(string deviceId)
            {
                request.TestDevices.Add(deviceId);
                return this;
            }

            public AdRequest Build()
            {
                return request;
            }
        }
    }

    public class AdFailedToLoadEventArgs : EventArgs
    {
        public string Message;
    }

    public class Reward : EventArgs
    {
        public string Type;
        public double Amount;
    }

    public enum AdPosition { Top, Bottom, TopLeft, TopRight, BottomLeft, BottomRight, Center }

    public class AdSize
    {
        public static readonly AdSize Banner = new AdSize(320, 50);
        public int Width, Height;

        public AdSize(int width, int height)
        {
            Width = width;
            Height = height;
        }
    }

    // What the stand-in's ad classes share: loading, the close event and the record of shows.
    public abstract class StandInAd
    {
        public static bool LoadFails;
        public static int Shown;
        public static string LastShown;
        public event EventHandler<EventArgs> OnAdLoaded;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
        public event EventHandler<EventArgs> OnAdClosed;
        protected string unitId;
        protected bool loaded;

        public bool IsLoaded()
        {
            return loaded;
        }

        protected void Load()
        {
            loaded = !LoadFails;
            if (loaded && OnAdLoaded != null)
                OnAdLoaded(this, EventArgs.Empty);
            if (!loaded && OnAdFailedToLoad != null)
                OnAdFailedToLoad(this, new AdFailedToLoadEventArgs { Message = "No fill" });
        }

        protected bool Open()
        {
            if (!loaded)
                return false;
            loaded = false;
            Shown++;
            LastShown = unitId;
            return true;
        }

        protected void Close()
        {
            if (OnAdClosed != null)
                OnAdClosed(this, EventArgs.Empty);
        }
    }

    public class InterstitialAd : StandInAd
    {
        public InterstitialAd(string adUnitId)
        {
            unitId = adUnitId;
        }

        public void LoadAd(AdRequest request)
        {
            Load();
        }

        public void Show()
        {
            if (Open())
                Close();
        }

        public void Destroy()
        {
            loaded = false;
        }
    }

    public class RewardBasedVideoAd : StandInAd
    {
        public static bool Rewarded = true;
        public static RewardBasedVideoAd Instance { get; } = new RewardBasedVideoAd();
        public event EventHandler<Reward> OnAdRewarded;

        public void LoadAd(AdRequest request, string adUnitId)
        {
            unitId = adUnitId;
            Load();
        }

        public void Show()
        {
            if (!Open())
                return;
            if (Rewarded && OnAdRewarded != null)
                OnAdRewarded(this, new Reward { Type = string.Empty, Amount = 1 });
            Close();
        }
    }

    public class BannerView : StandInAd
    {
        public static bool Showing;

        public BannerView(string adUnitId, AdSize adSize, AdPosition position)
        {
            unitId = adUnitId;
        }

        public void LoadAd(AdRequest request)
        {
            Load();
        }

        public void Show()
        {
            Showing = true;
        }

        public void Hide()
        {
            Showing = false;
        }

        public void Destroy()
        {
            Showing = false;
        }
    }
}
