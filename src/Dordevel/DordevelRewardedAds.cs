/*
 * Serves rewarded video either through AdMob's reward-based video or, when no AdMob unit id is
 * given, through Unity Ads zones. Init picks the path once. IsLoaded, ShowRewardedVideoAd and the
 * AdMob handlers share _isRewardedVideoShowing to tell a reward apart from an early close. AdMob
 * handlers put results on a locked queue, which OnUpdate drains, so the owner must call OnUpdate
 * regularly. On the Unity Ads path, the show result calls the callback directly.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.Advertisements;

using GoogleMobileAds.Api;

namespace Dordevel{
    public class DordevelRewardedAds {
        private const string UNITY_ADS_ZONE0 = "defaultZone";
        private const string UNITY_ADS_ZONE1 = "rewardedVideo";
        private const string UNITY_ADS_ZONE2 = "rewardedVideoZone";
        private RewardBasedVideoAd _rewardBasedVideo;
        private AdRequest _request;
        private bool _isAdmobMediationEnabled;
        private bool _isRewardedVideoShowing;
        private string _admobUnitId;
        private string _unityUnitId;
        private string _testerId;

        private Action<bool> _callback;
        private bool _loadFailed;
        /// <summary>
        /// Results queued by the AdMob handlers. Every access takes the lock so that adding and
        /// OnUpdate's draining never overlap.
        /// </summary>
        private Queue<Action> _callbacks = new Queue<Action>();

        public DordevelRewardedAds(){
        }

        /// <summary>
        /// AdMob is used when both ids are set. With neither set, nothing starts here and IsLoaded
        /// checks the Unity Ads zones.
        /// </summary>
        public void Init(string admobUnitId, string unityUnitId, string testerId) {
            _admobUnitId = admobUnitId;
            _unityUnitId = unityUnitId;
            _testerId = testerId;
            _isRewardedVideoShowing = false;
            _isAdmobMediationEnabled = false;

            if (!string.IsNullOrEmpty (_admobUnitId)) {
                _isAdmobMediationEnabled = true;
				Debug.Log("Init Admob rewarded ads " + _admobUnitId);
                RequestRewardBasedVideo (true);
            } else if(!string.IsNullOrEmpty (_unityUnitId)) {
				Debug.Log("Init UnityAds " + _unityUnitId);
                Advertisement.Initialize (_unityUnitId);
                Advertisement.debugMode = false;
            }
        }

        public bool IsLoaded() {
			if (_isAdmobMediationEnabled) {
                Debug.Log("_isAdmobMediationEnabled");
                // A failed load is requested again when the game next asks for an ad.
                if(_loadFailed){
                    RequestRewardBasedVideo (false);
                }
                if(_rewardBasedVideo != null){
                    return _rewardBasedVideo.IsLoaded ();
                }
            } else {
				Debug.Log("_isAdmobMediationNotEnabled");
                return Advertisement.IsReady (UNITY_ADS_ZONE1) || Advertisement.IsReady (UNITY_ADS_ZONE2);
			}
            return false;
        }

        public bool IsRewardedVideoShowing(){
            return _isRewardedVideoShowing;
        }

        /// <summary>
        /// Only the first request passes true. Reloads pass false so the shared RewardBasedVideoAd
        /// instance does not collect repeated handlers.
        /// </summary>
        void RequestRewardBasedVideo(bool withHandlers = true) {
            _rewardBasedVideo = RewardBasedVideoAd.Instance;
            if (withHandlers) {
                _rewardBasedVideo.OnAdLoaded += HandleRewardBasedVideoLoaded;
                _rewardBasedVideo.OnAdFailedToLoad += HandleRewardBasedVideoFailedToLoad;
                _rewardBasedVideo.OnAdRewarded += HandleRewardBasedVideoRewarded;
                _rewardBasedVideo.OnAdClosed += HandleRewardBasedVideoClosed;
            }

            // _testerId is always added as a test device, along with the shared list.
            AdRequest.Builder requestBuilder = new AdRequest.Builder ().AddTestDevice (_testerId);
            if (DordevelTestDevices.AdmobTestDevices != null) {
                for (int i = 0; i < DordevelTestDevices.AdmobTestDevices.Length; i++) {
                    requestBuilder.AddTestDevice (DordevelTestDevices.AdmobTestDevices [i]);
                }
            }
			_request = requestBuilder.Build ();
            // Cleared before each load. HandleRewardBasedVideoFailedToLoad sets it again on
            // failure, and IsLoaded then retries.
            _loadFailed = false;

            _rewardBasedVideo.LoadAd (_request, _admobUnitId);
        }
		
		/// <summary>
		/// Plays the default zone with no callback, so no result is reported.
		/// </summary>
		public void ShowInterstitialVideoAd(){
            TryShowUnityAds(UNITY_ADS_ZONE0, null);
		}

        /// <summary>
        /// Ignored while a video is showing. On the AdMob path nothing happens unless an ad is
        /// loaded. The Unity Ads path tries the first rewarded zone, then the second.
        /// </summary>
        public void ShowRewardedVideoAd(Action<bool> callback) {
            if(IsRewardedVideoShowing())
                return;

            if (_isAdmobMediationEnabled) {
                if (_rewardBasedVideo != null && _rewardBasedVideo.IsLoaded ()) {
                    _isRewardedVideoShowing = true;
					_callback = callback;
                    _rewardBasedVideo.Show ();
                }
			}else {
				_callback = callback;
				if (!TryShowUnityAds (UNITY_ADS_ZONE1, callback))
					TryShowUnityAds (UNITY_ADS_ZONE2, callback);
			}
        }

		private bool TryShowUnityAds(string zoneId, Action<bool> callback){
			if (Advertisement.IsReady (zoneId)){
				_isRewardedVideoShowing = true;
				_callback = callback;
				ShowOptions options = new ShowOptions();
				// Only Finished counts as success, so a skipped or failed show passes false. This
				// runs from the Unity Ads result directly, not through OnUpdate.
				options.resultCallback = (result) => {
					if (_callback != null) {
						bool success = (result == UnityEngine.Advertisements.ShowResult.Finished);
						_callback (success);
					}
					_isRewardedVideoShowing = false;
				};
				Advertisement.Show (zoneId, options);
				return true;
			}
			return false;
		}

        void HandleRewardBasedVideoClosed (object sender, EventArgs args) {
            // Still showing means no reward came: the caller hears false through OnUpdate.
            var callback = _callback;
            if (_isRewardedVideoShowing && callback != null) {
                lock(_callbacks){
                    _callbacks.Enqueue(() => callback(false));
                }
            }
            _isRewardedVideoShowing = false;
            // Reloads without adding handlers, ready for the next show.
            RequestRewardBasedVideo (false);
        }

        /// <summary>
        /// Queues a true result and clears the showing flag, so the close that follows sees the
        /// flag off and queues nothing more.
        /// </summary>
        void HandleRewardBasedVideoRewarded (object sender, Reward args) {
            while (_isRewardedVideoShowing) {
                try{
                    lock(_callbacks){
	                    var callback = _callback;
	                    if (callback != null) {
	                        _callbacks.Enqueue(() => {
                                    callback(true);
	                            });
	                    }

	                    _isRewardedVideoShowing = false;
                    }
                }catch(Exception){}
            }
        }

        void HandleRewardBasedVideoLoaded (object sender, EventArgs args)  {
			Debug.Log ("Admob rewarded ads loaded");
        }

        void HandleRewardBasedVideoFailedToLoad (object sender, EventArgs args)  {
            Debug.Log ("Admob rewarded ads failed to load");
            _loadFailed = true;
        }

        /// <summary>
        /// Drains the whole queue under the lock on each call. If a callback throws, the error is
        /// logged and the callbacks still queued wait for the next call.
        /// </summary>
        public void OnUpdate() {
            try{
	            lock(_callbacks){
	                if (_callbacks.Count > 0) {
	                    while(_callbacks.Count > 0){
	                        Action callback = _callbacks.Dequeue();
	                        if (callback != null){
	                            callback();
	                        }
	                    }
	                }
                }
            }catch(Exception e){
                Debug.LogException(e);
            }
        }
    }
}
