/*
 * Shows rewarded video ads from several ad networks, trying them in a fixed rotation and telling
 * the game whether a reward was earned. Load reads which networks the plugin has enabled, starts
 * their first loads and hooks their SDK events. LoadVungleAds does the same for Vungle and depends
 * on the flags Load sets. Show stores the caller's callback, sets IsShowing and walks the network
 * queue from where the last show stopped. Rewards from the other networks are queued by
 * TryEnqueueCallback and delivered only when OnUpdate drains the queue, while Unity Ads invokes
 * the callback directly.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using GoogleMobileAds.Api;
using System.Linq;

namespace Dordevel
{
    /// <summary>
    /// Обертка для загрузки и отображения всех видов рекламы Rewarded
    /// </summary>
    public class DordevelRewardedWrapper
    {
        /// <summary>
        /// Reward callbacks waiting for OnUpdate; SDK event handlers fill it and OnUpdate drains
        /// it, both under a lock on the queue itself.
        /// </summary>
        private Queue<Action> _callbacks = new Queue<Action>();
        /// <summary>
        /// Callback of the latest Show; TryEnqueueCallback and the Unity Ads result callback read
        /// it when the outcome arrives.
        /// </summary>
        private Action<bool> _onComplete = null;

        /// <summary>
        /// Rotation position: it only grows, and Show reads it modulo the queue length, so the next
        /// Show starts after the network used last.
        /// </summary>
        private int _currentNetwork = 0;
        /// <summary>
        /// Networks in the order Show tries them; a network absent from it is never shown, though
        /// IsLoaded still counts it as ready.
        /// </summary>
        private AdNetwork[] _networksQueue;

        /// <summary>
        /// Holds the shared RewardBasedVideoAd.Instance once RequestAdmobRewarded has run; null
        /// until then.
        /// </summary>
        private RewardBasedVideoAd _admobRewarded;
        private const string UNITY_ADS_ZONE1 = "rewardedVideo";
        private const string UNITY_ADS_ZONE2 = "rewardedVideoZone";
        /// <summary>
        /// Set only when AdColony reports a loaded ad for the rewarded zone, and cleared when that
        /// ad closes.
        /// </summary>
        private AdColony.InterstitialAd _adcolonyRewarded;
        /// <summary>
        /// Created only after Tapjoy connects, so it stays null until then.
        /// </summary>
        private TapjoyUnity.TJPlacement _tapjoyRewarded;
        /// <summary>
        /// These flags are copied from the plugin in Load; before Load they are all false, and no
        /// network loads or shows.
        /// </summary>
        private bool _unityAdsEnabled;
        private bool _vungleEnabled;
        private bool _adcolonyEnabled;
        private bool _tapjoyEnabled;
        private bool _applovinEnabled;

		public DordevelRewardedWrapper(AdNetwork[] networksQueue)
		{
            // Builds a log line of the queue such as "Admob,UnityAds," with a trailing comma.
            var names = string.Empty;

            for (var i = 0; i < networksQueue.Length; i++)
            {
                names += networksQueue[i].ToString() + ",";
            }

            Debug.Log("Rewarded queue = " + names);

            // The array reference is kept as given and the rotation restarts at its first entry.
            _networksQueue = networksQueue;
            _currentNetwork = 0;
		}

        /// <summary>
        /// True when any enabled network has an ad ready, whether or not it is in the queue; Unity
        /// Ads counts if either zone is ready.
        /// </summary>
        public bool IsLoaded {
            get {
                var loaded = false;

                // A failed AdMob load is requested again when the game next asks for an ad.
                if (_admobEnabled && _admobLoadFailed)
                    RequestAdmobRewarded(false);
                loaded |= _admobEnabled && _admobRewarded != null && _admobRewarded.IsLoaded();
                loaded |= _unityAdsEnabled && UnityEngine.Advertisements.Advertisement.IsReady(UNITY_ADS_ZONE1);
                loaded |= _unityAdsEnabled && UnityEngine.Advertisements.Advertisement.IsReady(UNITY_ADS_ZONE2);
                loaded |= _vungleEnabled && Vungle.isAdvertAvailable(VungleSettings.Instance.VungleRewardedId);
                loaded |= _adcolonyEnabled && _adcolonyRewarded != null && !_adcolonyRewarded.Expired;
                loaded |= _tapjoyEnabled && _tapjoyRewarded != null && _tapjoyRewarded.IsContentReady();
                loaded |= _applovinEnabled && AppLovin.IsIncentInterstitialReady();

                return loaded;
            }
        }

        public bool IsShowing { get; private set; }

		public void Load()
		{
            // Each call asks the plugin for its enabled networks again; Load must run before Show,
            // IsLoaded or LoadVungleAds can find anything ready.
            _admobEnabled = DordevelLocator.getPlugin().IsNetworkEnabled(AdNetwork.Admob);
            _unityAdsEnabled = DordevelLocator.getPlugin().IsNetworkEnabled(AdNetwork.UnityAds);
            _vungleEnabled = DordevelLocator.getPlugin().IsNetworkEnabled(AdNetwork.Vungle);
            _adcolonyEnabled = DordevelLocator.getPlugin().IsNetworkEnabled(AdNetwork.Adcolony);
            _tapjoyEnabled = DordevelLocator.getPlugin().IsNetworkEnabled(AdNetwork.Tapjoy);
            _applovinEnabled = DordevelLocator.getPlugin().IsNetworkEnabled(AdNetwork.Applovin);

            if (_admobEnabled)
            {
                // The first request subscribes the AdMob handlers; later reloads pass false so
                // none is added twice.
                RequestAdmobRewarded(true);
            }

            if (_adcolonyEnabled)
            {
                // AdColony raises these events for every zone, so each handler first matches the
                // rewarded zone id or the stored ad. These handlers are added again on every call
                // to Load.
                AdColony.Ads.OnRequestInterstitial += adcolonyRewarded =>
				{
                    if (adcolonyRewarded.ZoneId.Equals(AdcolonySettings.Instance.AdcolonyRewardedId))
                    {
                        _adcolonyRewarded = adcolonyRewarded;
                        Debug.Log("Adcolony rewarded loaded");
                    }
				};

                AdColony.Ads.OnRequestInterstitialFailedWithZone += requestFailedZoneId =>
				{
                    if (requestFailedZoneId.Equals(AdcolonySettings.Instance.AdcolonyRewardedId))
                    {
                        Debug.Log("Adcolony rewarded failed to load");
                    }
				};

                // The closed ad is dropped and a new one requested at once, so an ad can be ready
                // for the next Show.
                AdColony.Ads.OnClosed += adcolonyRewarded =>
				{
                    if (adcolonyRewarded == _adcolonyRewarded)
					{
                        IsShowing = false;
                        _adcolonyRewarded = null;
                        AdColony.Ads.RequestInterstitialAd(AdcolonySettings.Instance.AdcolonyRewardedId, null);
					}
				};
                // The reward is queued whatever zone it came from.
                AdColony.Ads.OnRewardGranted += (zoneId, success, name, amount) =>
                {
                    Debug.Log("AdColony reward collected");
                    TryEnqueueCallback();
                };
                AdColony.Ads.RequestInterstitialAd(AdcolonySettings.Instance.AdcolonyRewardedId, null);
                Debug.Log("Adcolony rewarded begin to load...");
            }

            if (_tapjoyEnabled)
            {
                // The Tapjoy placement is built only after the SDK has connected; until then
                // IsLoaded and TryShowNetwork pass Tapjoy over.
                TapjoyUnity.Tapjoy.OnConnectSuccess += () =>
				{
                    Debug.Log("Tapjoy rewarded begin to load...");
                    _tapjoyRewarded = TapjoyUnity.TJPlacement.CreatePlacement(TapjoySettings.Instance.TapjoySettingsRewardedId);
                    _tapjoyRewarded.RequestContent();
				};

                // Any dismissed Tapjoy content is treated as an earned reward, then a new
                // placement is created and requested for the next show.
                TapjoyUnity.TJPlacement.OnContentDismiss += (placement) =>
				{
                    IsShowing = false;
                    Debug.Log("Tapjoy reward collected");
                    TryEnqueueCallback();
                    _tapjoyRewarded = TapjoyUnity.TJPlacement.CreatePlacement(TapjoySettings.Instance.TapjoySettingsRewardedId);
                    _tapjoyRewarded.RequestContent();
				};

                TapjoyUnity.TJPlacement.OnContentReady += (placement) =>
				{
                    Debug.Log("Tapjoy rewarded loaded");
				};
            }

            if (_applovinEnabled)
            {
                AppLovin.LoadRewardedInterstitial();
                Debug.Log("AppLovin rewarded begin to load...");
            }
		}
        	
        /// <summary>
        /// Показать рекламу; результат в колбэке передается через OnUpdate
        /// </summary>
        /// <param name="onComplete">Вызывается с результатом: true нужно дать награду, false - нет</param>
        public void Show(Action<bool> onComplete) {
            // A Show while an ad is open, or with nothing loaded, returns without calling
            // onComplete at all.
            if (IsShowing)
            {
                return;
            }

            if (!IsLoaded)
            {
                return;
            }

            IsShowing = true;

            _onComplete = onComplete;

            // Tries each network at most once, starting at the rotation position. Example: queue
            // [Admob, UnityAds, Vungle] at position 0, with Admob not ready and UnityAds ready:
            // index 0 fails and the position becomes 1, index 1 shows and the position becomes 2,
            // so the next Show starts at Vungle.
            for (var i = 0; i < _networksQueue.Length; i++)
            {
                if (TryShowNetwork(_networksQueue[_currentNetwork % _networksQueue.Length]))
                {
                    _currentNetwork++;
                    return;
                }

                _currentNetwork++;
            }

            // Nothing in the queue showed (a ready network may be outside it): not showing.
            IsShowing = false;
        }

        /// <summary>
        /// Shows the given network only if it is enabled and has an ad ready, returning false
        /// otherwise; the checks match IsLoaded one network at a time.
        /// </summary>
        private bool TryShowNetwork(AdNetwork network)
        {
            Debug.Log("Try show " + network + " rewarded");

            if (network == AdNetwork.Vungle && _vungleEnabled && Vungle.isAdvertAvailable(VungleSettings.Instance.VungleRewardedId))
            {
                Vungle.playAd(VungleSettings.Instance.VungleRewardedId);
                return true;
            }

            if (network == AdNetwork.Admob && _admobEnabled && _admobRewarded != null && _admobRewarded.IsLoaded())
            {
                _admobRewarded.Show();
                return true;
            }

            // Unity Ads tries the first zone, then the second.
            if (network == AdNetwork.UnityAds && _unityAdsEnabled && UnityEngine.Advertisements.Advertisement.IsReady(UNITY_ADS_ZONE1))
            {
                TryShowUnityAds(UNITY_ADS_ZONE1);
                return true;
            }

            if (network == AdNetwork.UnityAds && _unityAdsEnabled && UnityEngine.Advertisements.Advertisement.IsReady(UNITY_ADS_ZONE2))
            {
                TryShowUnityAds(UNITY_ADS_ZONE2);
                return true;
            }

            // An expired AdColony ad is passed over, as in IsLoaded.
            if (network == AdNetwork.Adcolony && _adcolonyEnabled && _adcolonyRewarded != null && !_adcolonyRewarded.Expired)
            {
                AdColony.Ads.ShowAd(_adcolonyRewarded);
                return true;
            }

            if (network == AdNetwork.Tapjoy && _tapjoyEnabled && _tapjoyRewarded != null && _tapjoyRewarded.IsContentReady())
            {
                _tapjoyRewarded.ShowContent();
                return true;
            }

            if (network == AdNetwork.Applovin && _applovinEnabled && AppLovin.IsIncentInterstitialReady())
            {
                AppLovin.ShowRewardedInterstitial();
                return true;
            }
			
            return false;
        }

        // AppLovin events
        public void OnAppLovinEventReceived(string message)
        {
            if (message.Contains("REWARDAPPROVEDINFO"))
                TryEnqueueCallback();
            else if (message.Contains("LOADEDREWARDED"))
                Debug.Log("AppLovin rewarded loaded");
            else if (message.Contains("LOADREWARDEDFAILED"))
                Debug.Log("AppLovin rewarded failed to load");
            else if (message.Contains("HIDDENREWARDED"))
            {
                // Hiding the rewarded ad ends the show and starts loading the next one.
                IsShowing = false;
                AppLovin.LoadRewardedInterstitial();
            }
        }

        #region Vungle
        /// <summary>
        /// Vungle is loaded here rather than in Load and needs _vungleEnabled, which Load sets;
        /// called before Load it does nothing. Each call adds the handlers again.
        /// </summary>
        public void LoadVungleAds()
        {
            if (_vungleEnabled)
            {
                Vungle.loadAd(VungleSettings.Instance.VungleRewardedId);

                Vungle.adPlayableEvent += (placementID, adPlayable) =>
                {
                    if (placementID.Equals(VungleSettings.Instance.VungleRewardedId) && adPlayable)
                    {
                        Debug.Log("Vungle rewarded loaded");
                    }
                };

                // Any finish of the rewarded placement clears IsShowing and loads the next ad, but
                // only a completed view earns the reward.
                Vungle.onAdFinishedEvent += (placementID, args) =>
                {
                    if (placementID.Equals(VungleSettings.Instance.VungleRewardedId))
                    {
                        Debug.Log("Vungle rewarded complete: " + args.IsCompletedView);

                        IsShowing = false;

                        if (args.IsCompletedView)
                        {
                            TryEnqueueCallback();
                        }

                        // Load the next video ad
                        Vungle.loadAd(VungleSettings.Instance.VungleRewardedId);
                    }
                };

                Debug.Log("Vungle rewarded begin to load...");
            }
        }
        #endregion

        #region Unity Ads
        /// <summary>
        /// Unity Ads reports through its own result callback, so onComplete runs here directly
        /// instead of through the queue: true only for Finished, false for Skipped or Failed.
        /// </summary>
        private void TryShowUnityAds(string zoneId)
        {
            IsShowing = true;

            UnityEngine.Advertisements.Advertisement.Show(zoneId, new UnityEngine.Advertisements.ShowOptions
            {
                resultCallback = result =>
                {
                    if (_onComplete != null)
                    {
                        var completed = result == UnityEngine.Advertisements.ShowResult.Finished;
                        _onComplete.Invoke(completed);
                    }

                    IsShowing = false;
                }
            });
        }
        #endregion

        #region Admobs
        bool _admobEnabled;
        bool _admobLoadFailed;
        /// <summary>
        /// Request Rewarded On Completed Event
        /// </summary>
        /// <param name="withHandlers">If set true admob event handlers are subscribed</param>
        private void RequestAdmobRewarded(bool withHandlers = true)
        {
            // Instance is one shared object, so each reload reuses it and the handlers added on
            // the first request stay attached.
            _admobRewarded = RewardBasedVideoAd.Instance;
            
            if (withHandlers)
            {
                _admobRewarded.OnAdLoaded += HandleRewardBasedVideoLoaded;
                _admobRewarded.OnAdFailedToLoad += HandleRewardBasedVideoFailedToLoad;
                _admobRewarded.OnAdRewarded += HandleRewardBasedVideoRewarded;
                _admobRewarded.OnAdClosed += HandleRewardBasedVideoClosed;
            }

            var builder = new AdRequest.Builder();
            // Each configured test device id is added to the request.
            if (DordevelTestDevices.AdmobTestDevices != null)
            {
              for (var i = 0; i < DordevelTestDevices.AdmobTestDevices.Length; i++)
              {
                  builder.AddTestDevice(DordevelTestDevices.AdmobTestDevices[i]);
              }
            }
            var request = builder.Build();
            // Cleared before the load so that only a failure of this request sets it again;
            // IsLoaded then retries.
            _admobLoadFailed = false;

            _admobRewarded.LoadAd(request, IDChecker.DordevelIDChecker.GetTokenByType(IDChecker.TokenType.AdMob_Rewarded));

            Debug.Log("Admob rewarded ads begin to load...");
        }

        /// <summary>
        /// After an AdMob ad closes, the next one is requested without adding the handlers again.
        /// </summary>
        private void HandleRewardBasedVideoClosed(object sender, EventArgs args)
        {
            IsShowing = false;

            RequestAdmobRewarded(false);
        }

        private void HandleRewardBasedVideoRewarded(object sender, Reward args)
        {
            TryEnqueueCallback();
        }

        private void HandleRewardBasedVideoLoaded(object sender, EventArgs args)
        {
            Debug.Log("Admob rewarded ads loaded");
        }

        private void HandleRewardBasedVideoFailedToLoad(object sender, EventArgs args)
        {
            Debug.Log("Admob rewarded ads failed to load");
            _admobLoadFailed = true;
        }
        #endregion

        /// <summary>
        /// Queues onComplete(true) for the next OnUpdate and leaves IsShowing false. IsShowing is
        /// set true to enter the loop and set false inside the lock, so the body runs once unless
        /// an exception is thrown before that point, in which case it runs again.
        /// </summary>
        private void TryEnqueueCallback()
        {
            IsShowing = true;
            while (IsShowing)
            {
                try
                {
                    lock (_callbacks)
                    {
                        // With no onComplete set, the reward is dropped silently. The callback of
                        // the show that earned it is kept, whatever a later Show sets.
                        var onComplete = _onComplete;
                        if (onComplete != null)
                            _callbacks.Enqueue(() =>
                            {
                                onComplete.Invoke(true);
                            });
                        IsShowing = false;
                    }
                }
                catch (Exception)
                {
                }
            }
        }

		/// <summary>
		/// Must be called regularly, such as from a MonoBehaviour's Update, for queued rewards to
		/// reach the game. Callbacks run while the lock is held; if one throws, the exception is
		/// logged and the rest stay queued for the next call.
		/// </summary>
		public void OnUpdate()
		{
	    	try 
			{
				lock (_callbacks)
				{
					if (_callbacks.Count > 0)
					{
						while (_callbacks.Count > 0)
						{
							var action = _callbacks.Dequeue();
							if (action != null)
							{
								action();
							}
						}
					}
				}
			}
			catch (Exception e)
			{
				Debug.LogException(e);
			}
		}
    }
}
