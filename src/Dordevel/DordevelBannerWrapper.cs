/*
 * Each enabled network's banner is loaded, then Show walks the queue and shows the first one
 * ready. It records that network in _shown so Hide knows which one to take down. A Show that finds
 * nothing loaded stays pending, and OnUpdate calls Show again until one appears or Hide cancels
 * the request. Load must come before Show: until then every enabled flag is false and nothing is
 * shown.
 */
using GoogleMobileAds.Api;

using UnityEngine;

namespace Dordevel
{
    // Shows one banner from the first network in queue order that has one loaded (AdMob, Facebook, AppLovin); the
    // enabled flags are read from the plugin in Load, as the interstitial wrapper does.
    public class DordevelBannerWrapper
    {
        public DordevelBannerWrapper(AdNetwork[] networksQueue)
        {
            // The logged list ends with a comma, for example "Admob,Facebook,".
            string names = string.Empty;
            for (int networkIndex = 0; networkIndex < networksQueue.Length; networkIndex++)
            {
                names += networksQueue[networkIndex].ToString() + ",";
            }
            Debug.Log("Banner queue = " + names);
            _networksQueue = networksQueue;
        }

        public void Load()
        {
            _admobEnabled = DordevelLocator.getPlugin().IsNetworkEnabled(AdNetwork.Admob);
            _facebookEnabled = DordevelLocator.getPlugin().IsNetworkEnabled(AdNetwork.Facebook);
            _applovinEnabled = DordevelLocator.getPlugin().IsNetworkEnabled(AdNetwork.Applovin);
            if (_admobEnabled)
            {
                _admobBanner = new BannerView(IDChecker.DordevelIDChecker.GetTokenByType(IDChecker.TokenType.AdMob_Banner), AdSize.Banner, AdPosition.Bottom);
                _admobBanner.OnAdLoaded += (sender, args) => Debug.Log("Admob banner loaded");
                // The request names the simulator and each listed test device as test devices.
                AdRequest.Builder requestBuilder = new AdRequest.Builder().AddTestDevice(AdRequest.TestDeviceSimulator);
                for (int i = 0; i < DordevelTestDevices.AdmobTestDevices.Length; i++)
                {
                    requestBuilder.AddTestDevice(DordevelTestDevices.AdmobTestDevices[i]);
                }
                _admobBanner.LoadAd(requestBuilder.Build());
            }
            if (_facebookEnabled)
            {
                LoadFacebookBanner();
            }
        }

        // Shows the first loaded banner in queue order; when none is loaded, OnUpdate retries.
        public void Show()
        {
            _showRequested = true;
            // The loop also stops once a network is showing. A Show while a banner is already up
            // only sets the request flag.
            for (int i = 0; i < _networksQueue.Length && _shown == AdNetwork.None; i++)
            {
                if (TryShowNetwork(_networksQueue[i]))
                {
                    _shown = _networksQueue[i];
                }
            }
        }

        public void Hide()
        {
            _showRequested = false;
            if (_shown == AdNetwork.Admob)
            {
                _admobBanner.Hide();
            }
            if (_shown == AdNetwork.Facebook)
            {
                // An Audience Network banner can't be hidden, only disposed; a new one is loaded for the next Show.
                _facebookBanner.Dispose();
                LoadFacebookBanner();
            }
            if (_shown == AdNetwork.Applovin)
            {
                AppLovin.HideAd();
            }
            // Cleared so a later Show can pick a network again and OnUpdate waits for a new
            // request.
            _shown = AdNetwork.None;
        }

        // A banner asked for while none was loaded is tried again every RETRY_SECONDS.
        public void OnUpdate(float deltaTime)
        {
            // The timer only runs while a requested banner has not appeared yet.
            if (!_showRequested || _shown != AdNetwork.None)
                return;

            _retryTimer += deltaTime;
            // With frames of 1 second the timer reaches 5 on the fifth update, Show runs, and the
            // timer restarts from zero.
            if (_retryTimer >= RETRY_SECONDS)
            {
                _retryTimer = 0;
                Show();
            }
        }

        private bool TryShowNetwork(AdNetwork network)
        {
            if (network == AdNetwork.Admob && _admobEnabled && _admobBanner.IsLoaded())
            {
                _admobBanner.Show();
                return true;
            }
            if (network == AdNetwork.Facebook && _facebookEnabled && _facebookBannerLoaded)
            {
                // Facebook counts as shown only when its own Show returns true. Otherwise the loop
                // goes on to the next network.
                return _facebookBanner.Show(AudienceNetwork.AdPosition.BOTTOM);
            }
            // AppLovin counts as shown whenever it is enabled. No loaded state is checked for it.
            if (network == AdNetwork.Applovin && _applovinEnabled)
            {
                AppLovin.ShowAd();
                return true;
            }
            return false;
        }

        private void LoadFacebookBanner()
        {
            // The flag is cleared before the new view is made, so Show skips Facebook until this
            // view's AdViewDidLoad callback sets it.
            _facebookBannerLoaded = false;
            _facebookBanner = new AudienceNetwork.AdView(FacebookSettings.Instance.FacebookBannerId, AudienceNetwork.AdSize.BANNER_HEIGHT_50);
            _facebookBanner.Register(DordevelLocator.getPlugin().GetGameObject());
            _facebookBanner.AdViewDidLoad = delegate() {
                _facebookBannerLoaded = true;
            };
            _facebookBanner.LoadAd();
        }

        private const float RETRY_SECONDS = 5f;
        private AdNetwork[] _networksQueue;
        private AdNetwork _shown = AdNetwork.None;
        private bool _showRequested;
        private float _retryTimer;
        private BannerView _admobBanner;
        private AudienceNetwork.AdView _facebookBanner;
        private bool _facebookBannerLoaded;
        private bool _admobEnabled;
        private bool _facebookEnabled;
        private bool _applovinEnabled;
    }
}
