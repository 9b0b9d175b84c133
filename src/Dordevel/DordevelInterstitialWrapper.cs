/*
 * Shows one interstitial at a time from several ad networks, taking them in turn from a queue
 * given at construction. Load reads which networks the plugin enables and caches those flags. It
 * then starts a request on each enabled network and wires close or expiry callbacks that request
 * the next ad. Vungle starts separately, through LoadVungleAds, once that SDK reports it is
 * initialized. IsLoaded reports whether any enabled network has an ad ready, and Show walks the
 * queue from a stored position, asking TryShowNetwork about each entry until one plays. Closing a
 * DordevelAds or AdMob ad calls the close callback passed to the constructor.
 */
using System;

using UnityEngine;
using UnityEngine.Advertisements;

using GoogleMobileAds.Api;
using AudienceNetwork;

namespace Dordevel {
    public class DordevelInterstitialWrapper{
		
		/// <summary>
		/// True when at least one enabled network has a ready ad, whatever the queue order. The
		/// enabled flags are set only by Load, so before Load runs every term is false and this
		/// returns false. Unity Ads counts as ready if either of its two zones is.
		/// </summary>
		public bool IsLoaded{
			get{
				bool loaded = false;

                loaded |= _dordevelAdsEnabled && (_dordevelInterstitial != null && _dordevelInterstitial.isAdReady);
                loaded |= _admobEnabled && (_admobInterstitial != null && _admobInterstitial.IsLoaded());
                loaded |= _unityAdsEnabled && Advertisement.IsReady(UNITY_ADS_ZONE0);
                loaded |= _unityAdsEnabled && Advertisement.IsReady(UNITY_ADS_ZONE00);
                loaded |= _vungleEnabled && Vungle.isAdvertAvailable(VungleSettings.Instance.VungleInterstitialId);
                loaded |= _adcolonyEnabled && (_adcolonyInterstitial != null && !_adcolonyInterstitial.Expired);
                loaded |= _facebookEnabled && _facebookInterstitial != null && _facebookInterstitialLoaded;
                loaded |= _applovinEnabled && AppLovin.HasPreloadedInterstitial ();

				return loaded;
			}
		}

        /// <summary>
        /// The queue array is stored as given, and its order sets the order of later shows. The
        /// position starts at the first entry. The names loop only builds a log line: a queue of
        /// Admob and Vungle logs "Admob,Vungle,".
        /// </summary>
        public DordevelInterstitialWrapper(DordevelAds dordevelInterstitial, Action onAdClosed, AdNetwork[] networksQueue){
		    string names = string.Empty;
		    for (int networkIndex = 0; networkIndex < networksQueue.Length; networkIndex++)
            {
                names += networksQueue[networkIndex].ToString () + ",";
            }
		    Debug.Log ("Interstitial queue = " + names);
            _dordevelInterstitial = dordevelInterstitial;
			_onAdClosed = onAdClosed;
            _networksQueue = networksQueue;
            _currentNetwork = 0;
		}
		
		public void Load(){
            // The enabled flags are read once here and cached. IsLoaded, Show and LoadVungleAds
            // see a later change to the plugin's settings only if Load runs again.
            _dordevelAdsEnabled = DordevelLocator.getPlugin().IsNetworkEnabled (AdNetwork.DordevelAds);
            _admobEnabled = DordevelLocator.getPlugin().IsNetworkEnabled (AdNetwork.Admob);
            _unityAdsEnabled = DordevelLocator.getPlugin().IsNetworkEnabled (AdNetwork.UnityAds);
            _vungleEnabled = DordevelLocator.getPlugin().IsNetworkEnabled (AdNetwork.Vungle);
            _adcolonyEnabled = DordevelLocator.getPlugin().IsNetworkEnabled (AdNetwork.Adcolony);
            _facebookEnabled = DordevelLocator.getPlugin().IsNetworkEnabled (AdNetwork.Facebook);
            _applovinEnabled = DordevelLocator.getPlugin().IsNetworkEnabled (AdNetwork.Applovin);
            if (_dordevelAdsEnabled) {
                RequestDordevelInterstitial ();
			}
			if (_admobEnabled){
				RequestAdmobInterstitial();
			}
			if (_adcolonyEnabled){
				// AdColony reports results through static events, so each handler filters, either
				// by the configured interstitial zone or by comparing against the held ad.
				AdColony.Ads.OnRequestInterstitial += (ad)=>{
					if (ad.ZoneId.Equals(AdcolonySettings.Instance.AdcolonyInterstitialId)){
						_adcolonyInterstitial = ad;
						Debug.Log("Adcolony interstitial loaded");
					}
				};
				AdColony.Ads.OnRequestInterstitialFailedWithZone += (zoneId)=>{
					if (zoneId.Equals(AdcolonySettings.Instance.AdcolonyInterstitialId)){
						Debug.Log("Adcolony interstitial failed to load");
					}
				};
				// Once the held ad closes it is dropped and a replacement is requested, so this
				// network is not ready until OnRequestInterstitial delivers the new ad.
				AdColony.Ads.OnClosed += (ad)=>{
					if (ad == _adcolonyInterstitial){
						_adcolonyInterstitial = null;
						AdColony.Ads.RequestInterstitialAd(AdcolonySettings.Instance.AdcolonyInterstitialId);
					}
				};
				// An expiring ad stays held while its replacement is requested. IsLoaded and
				// TryShowNetwork stop counting it once Expired is true.
				AdColony.Ads.OnExpiring += (ad)=>{
					if (ad == _adcolonyInterstitial){
						AdColony.Ads.RequestInterstitialAd(ad.ZoneId);
					}
				};
				AdColony.Ads.RequestInterstitialAd(AdcolonySettings.Instance.AdcolonyInterstitialId);
                Debug.Log("Adcolony interstitial begin to load...");
			}
			if (_facebookEnabled){
				AudienceNetwork.AdSettings.AddTestDevice("66bc7a73130800571fd7562830371b86");
				// IsLoaded and TryShowNetwork check this flag for Facebook. InterstitialAdDidLoad
				// sets it, and TryShowNetwork clears it just before showing.
				_facebookInterstitialLoaded = false;
                _facebookInterstitial = new AudienceNetwork.InterstitialAd(FacebookSettings.Instance.FacebookInterstitialId);
                _facebookInterstitial.Register(DordevelLocator.getPlugin().GetGameObject());
				_facebookInterstitial.InterstitialAdDidLoad = delegate() {
					_facebookInterstitialLoaded = true;
					Debug.Log("Facebook interstitial loaded");
				};
				_facebookInterstitial.InterstitialAdDidFailWithError = delegate(string error) {
					Debug.Log("Facebook interstitial failed to load");
				};
				// Closing reloads the same ad object, so the next InterstitialAdDidLoad marks it
				// ready again.
				_facebookInterstitial.InterstitialAdDidClose = delegate() {
					_facebookInterstitial.LoadAd();
				};
				_facebookInterstitial.LoadAd();
                Debug.Log("Facebook interstitial begin to load...");
			}
			if (_applovinEnabled){
				// After an AppLovin interstitial is hidden, the next preload is started by
				// OnAppLovinEventReceived.
				AppLovin.PreloadInterstitial ();
                Debug.Log("AppLovin interstitial begin to load...");
			}
		}
		
		/// <summary>
		/// Makes at most one pass over the queue, starting at the stored position modulo the queue
		/// length. The position moves past every entry tried, including the one shown and any
		/// excluded one. Example: with the queue Admob, UnityAds, Vungle and position 4, the first
		/// entry tried is 4 % 3 = 1, UnityAds. If that shows, the position becomes 5 and the next
		/// call starts at 5 % 3 = 2, Vungle. When nothing is ready anywhere, the early return
		/// leaves the position unchanged.
		/// </summary>
		public void Show(AdNetwork exclude = AdNetwork.None){
            if (IsLoaded == false)
                return;

            for (int tryIndex = 0; tryIndex < _networksQueue.Length; tryIndex++)
            {
				AdNetwork network = _networksQueue[_currentNetwork % _networksQueue.Length];
                if (exclude != network && TryShowNetwork(network))
                {
					_currentNetwork++;
					break;
                }
                else
                {
					_currentNetwork++;
					continue;
				}
            }
		}
		
        /// <summary>
        /// Returns true only when the given network is enabled and has an ad ready, after starting
        /// that ad. Unity Ads tries its first zone, then its second. Any other value, including
        /// None, falls through to false.
        /// </summary>
        private bool TryShowNetwork (AdNetwork network)
        {
            Debug.Log("Try show " + network + " interstitial");
            if (network == AdNetwork.Vungle && _vungleEnabled && Vungle.isAdvertAvailable (VungleSettings.Instance.VungleInterstitialId))
            {
                Vungle.playAd(VungleSettings.Instance.VungleInterstitialId);
                return true;
            }
            if (network == AdNetwork.DordevelAds && _dordevelAdsEnabled && _dordevelInterstitial != null && _dordevelInterstitial.isAdReady)
            {
                _dordevelInterstitial.ShowAd();
                return true;
            }
            if (network == AdNetwork.Admob && _admobEnabled && _admobInterstitial != null && _admobInterstitial.IsLoaded())
            {
                _admobInterstitial.Show();
                return true;
            }
            if (network == AdNetwork.UnityAds && _unityAdsEnabled && Advertisement.IsReady (UNITY_ADS_ZONE0))
            {
                Advertisement.Show(UNITY_ADS_ZONE0);
                return true;
            }
            if (network == AdNetwork.UnityAds && _unityAdsEnabled && Advertisement.IsReady (UNITY_ADS_ZONE00))
            {
                Advertisement.Show(UNITY_ADS_ZONE00);
                return true;
            }
            if (network == AdNetwork.Adcolony && _adcolonyEnabled && _adcolonyInterstitial != null && !_adcolonyInterstitial.Expired)
            {
                AdColony.Ads.ShowAd(_adcolonyInterstitial);
                return true;
            }
            if (network == AdNetwork.Facebook && _facebookEnabled && _facebookInterstitial != null && _facebookInterstitialLoaded)
            {
                // Cleared before Show so this ad is not counted as ready again until it reloads
                // after closing.
                _facebookInterstitialLoaded = false;
                _facebookInterstitial.Show();
                return true;
            }
            if (network == AdNetwork.Applovin && _applovinEnabled && AppLovin.HasPreloadedInterstitial ())
            {
                AppLovin.ShowInterstitial();
                return true;
            }

            return false;
        }
		
		/// <summary>
		/// Hidden and loaded events are matched by substring, while the failure message must match
		/// exactly. A hidden interstitial triggers the next preload.
		/// </summary>
		public void OnAppLovinEventReceived(string message){
			if (message.Contains("HIDDENINTER")){
				AppLovin.PreloadInterstitial ();
            }else if (message.Contains("LOADEDINTER")){
				Debug.Log ("AppLovin interstitial loaded");
            }else if (string.Equals(message, "LOADINTERFAILED")){
				Debug.Log ("AppLovin interstitial failed to load");
			}
		}
		
		/// <summary>
		/// The plugin calls this from Vungle's initialize event. It requests the interstitial
		/// placement, and after each finished ad on that placement it requests another.
		/// </summary>
		public void LoadVungleAds(){
			if (_vungleEnabled){
                Vungle.loadAd(VungleSettings.Instance.VungleInterstitialId);
				Vungle.adPlayableEvent += (placementID, adPlayable)=>{
					if (placementID.Equals(VungleSettings.Instance.VungleInterstitialId) && adPlayable){
						Debug.Log ("Vungle interstitial loaded");
					}
				};
				Vungle.onAdFinishedEvent += (placementID, args)=>{
					if (placementID.Equals(VungleSettings.Instance.VungleInterstitialId)){
                        Vungle.loadAd(VungleSettings.Instance.VungleInterstitialId);
					}
				};
                Debug.Log("Vungle interstitial begin to load...");
			}
		}
		
		
		private void RequestDordevelInterstitial(){
            // Routes the DordevelAds close event to the same callback that AdMob closes use.
            _dordevelInterstitial.OnAdClosed += HanldeAdClosedDelegate;
            _dordevelInterstitial.Init();
            Debug.Log("DordevelAds begin to load...");
		}

		private void RequestAdmobInterstitial(){
			// The AdMob interstitial object is created once and reused on every reload. Each
			// request always registers the simulator as a test device, plus any devices listed in
			// DordevelTestDevices.
			if (_admobInterstitial == null){
				_admobInterstitial = new GoogleMobileAds.Api.InterstitialAd(IDChecker.DordevelIDChecker.GetTokenByType(IDChecker.TokenType.AdMob_Interstitial));
			}
			AdRequest.Builder requestBuilder = new AdRequest.Builder ().AddTestDevice (AdRequest.TestDeviceSimulator);
			if (DordevelTestDevices.AdmobTestDevices != null) {
				for (int i = 0; i < DordevelTestDevices.AdmobTestDevices.Length; i++) {
					requestBuilder.AddTestDevice (DordevelTestDevices.AdmobTestDevices [i]);
				}
			}
                AdRequest request = requestBuilder.Build ();
			_admobInterstitial.LoadAd(request);
			// HandleAdmobAdClosed removes this handler before its reload adds it back.
			_admobInterstitial.OnAdClosed += HandleAdmobAdClosed;
			Debug.Log ("Admob interstitial ads begin to load...");
		}
		
		/// <summary>
		/// Unsubscribes first so the reload does not stack a second handler on the same object. It
		/// then requests the next ad and notifies the caller.
		/// </summary>
		private void HandleAdmobAdClosed (object sender, EventArgs args){
			_admobInterstitial.OnAdClosed -= HandleAdmobAdClosed;
			RequestAdmobInterstitial ();
			HanldeAdClosedDelegate ();
		}
		
		/// <summary>
		/// The close callback may be null, so it is checked before being invoked.
		/// </summary>
		private void HanldeAdClosedDelegate(){
			if (_onAdClosed != null){
				_onAdClosed ();
			}
		}

        private Action _onAdClosed;
        private DordevelAds _dordevelInterstitial;
		private GoogleMobileAds.Api.InterstitialAd _admobInterstitial;
		private const string UNITY_ADS_ZONE0 = "defaultZone";
		private const string UNITY_ADS_ZONE00 = "video";
		private AdColony.InterstitialAd _adcolonyInterstitial;
		private AudienceNetwork.InterstitialAd _facebookInterstitial;
		private bool _facebookInterstitialLoaded;
        private bool _dordevelAdsEnabled;
        private bool _admobEnabled;
        private bool _unityAdsEnabled;
        private bool _vungleEnabled;
        private bool _adcolonyEnabled;
        private bool _facebookEnabled;
        private bool _applovinEnabled;
        /// <summary>
        /// Goes up by one for each entry Show tries and is only ever used modulo the queue length.
        /// </summary>
        private int _currentNetwork;
        private AdNetwork[] _networksQueue;
	}
}
