/*
 * A MonoBehaviour singleton that persists across scenes, gets a per-app network order from a
 * server, then starts the enabled ad SDKs and builds interstitial, banner and rewarded wrappers
 * from that order. Awake keeps the first instance. When InitAtAwake is set, Awake runs GetQueue,
 * which posts the application identifier and then calls Init whether or not the request succeeded.
 * Init runs once and follows the inspector toggles, which IsNetworkEnabled also exposes to the
 * wrappers. The public show, banner and status members forward to the wrappers after null and
 * readiness checks. Update drives rewarded and banner work every frame.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.Advertisements;

using GoogleMobileAds.Api;
using AudienceNetwork;
using TapjoyUnity;

namespace Dordevel
{
    public class DordevelPlugin: MonoBehaviour, IDordevel
    {
		public bool IsInterstitialLoaded { 
            get { 
                return _interstitial != null && _interstitial.IsLoaded;
            }
        }

		public bool IsRewardedVideoLoaded { 
			get { 
				return _rewarded != null && _rewarded.IsLoaded;
			}
		}
		
	    public bool IsRewardedVideoShowing {
			get{
				return _rewarded != null && _rewarded.IsShowing;
			}
        }

        /// <summary>
        /// Starts with an empty delegate so it is never null. It is raised when the interstitial
        /// wrapper reports a closed DordevelAds or AdMob ad.
        /// </summary>
        public event Action OnInterstitialAdClosed = delegate{};

        /// <summary>
        /// GetQueue posts to this endpoint, and it can be changed in the inspector.
        /// </summary>
        [SerializeField] private string QueueURL = "http://adqueue.example/adqueue.php";
		
		public GameObject GetGameObject(){
			return this.gameObject;
		}
		
		/// <summary>
		/// The wrappers use this to read the toggles below. Any value not listed, such as None,
		/// reports false.
		/// </summary>
		public bool IsNetworkEnabled(AdNetwork network){
			switch (network){
				case AdNetwork.DordevelAds:
                    return EnableDordevelAds;
				case AdNetwork.Admob:
					return EnableAdmob;
				case AdNetwork.UnityAds:
					return EnableUnityAds;
				case AdNetwork.Vungle:
					return EnableVungle;
				case AdNetwork.Adcolony:
					return EnableAdcolony;
				case AdNetwork.Tapjoy:
					return EnableTapjoy;
				case AdNetwork.Facebook:
					return EnableFacebook;
				case AdNetwork.Applovin:
					return EnableApplovin;
				default:
					return false;
			}
		}

        void Awake()
        {
            // A later plugin object, such as one from reloading a scene that contains it, destroys
            // itself before it adds components or starts init.
            if (_instance == null) {
                _instance = this;
            } else if (_instance != this) {
            	Destroy(gameObject);
                return;
            }
			
			DontDestroyOnLoad(gameObject);
			// The surviving plugin adds its own DordevelAds component, and that instance is the
			// one handed to the interstitial wrapper.
			_dordevelAds = gameObject.AddComponent<DordevelAds>();

            if (InitAtAwake){
                // With InitAtAwake off the game must call Init itself. Until it does, every
                // wrapper is null and the show calls do nothing.
                StartCoroutine(this.GetQueue(Init));
            }
        }

        /// <summary>
        /// Sends the bundle identifier as the form field "bundle" and waits for the reply. The
        /// reply replaces the default queue only if it parses as a JSON object whose interstitials,
        /// banners and rewarded entries are all lists. A reply holding only interstitials, for
        /// example, is ignored as a whole.
        /// </summary>
        IEnumerator GetQueue(Action onComplete){
            
            WWWForm form = new WWWForm();
            form.AddField("bundle", Application.identifier);
            
            var www = new WWW(QueueURL, form);
            
            Debug.Log("Begin load queue");
            yield return www;
            
            // An empty or failed response, or one without the three queues, keeps the built-in
            // default queue JSON.
            if(string.IsNullOrEmpty(www.error) && www.text != null){
                var result = www.text;
                var queues = Ads.Json.Deserialize(result) as Dictionary<string, object>;
                if (!string.IsNullOrEmpty(result) && queues != null && Array.TrueForAll(new[]{"interstitials", "banners", "rewarded"}, key => queues.ContainsKey(key) && queues[key] is List<object>)){
                    _queueJson = result;
                }
            }
            
            // Runs on every outcome, so Init always gets either the server queue or the built-in
            // one.
            onComplete();
        }

        /// <summary>
        /// Guarded by _inited, so only the first completed call does anything. SDKs start before
        /// the wrappers that request ads from them. The Vungle handler is attached before
        /// Vungle.init so the initialize event finds it.
        /// </summary>
        public void Init()
        {
            if (!_inited)
            {
				// Unity Ads initializes only when its token is non-empty.
				if (EnableUnityAds && !string.IsNullOrEmpty(IDChecker.DordevelIDChecker.GetTokenByType(IDChecker.TokenType.Unity))){
                    Advertisement.Initialize(IDChecker.DordevelIDChecker.GetTokenByType(IDChecker.TokenType.Unity));
					Debug.Log("UnityAds begin to load...");
				}
				
				if (EnableTapjoy){
                    Debug.Log("Tapjoy begin to load...");
					// A Tapjoy connect error is logged and swallowed so the networks after it
					// still initialize.
					try{
						if (!TapjoyUnity.Tapjoy.IsConnected){
							TapjoyUnity.Tapjoy.Connect(TapjoySettings.Instance.TapjoySettingsAppId);
						}
					}catch (Exception e){
						Debug.LogError("Tapjoy error: " + e.Message);
					}
				}
				
				if (EnableAdcolony){
                    Debug.Log("Adcolony begin to load...");
                    AdColony.Ads.Configure(AdcolonySettings.Instance.AdcolonyAppId, null, AdcolonySettings.Instance.AdcolonyInterstitialId, AdcolonySettings.Instance.AdcolonyRewardedId);
				}

	            if (EnableApplovin){
                    Debug.Log("AppLovin begin to load...");
					AppLovin.InitializeSdk ();
	                // Registers this object's name as the receiver for AppLovin SDK messages.
	                AppLovin.SetUnityAdListener (gameObject.name);
	            }
				
				if (EnableInterstitials){
                    // Each queue entry is turned into a string, parsed as an int and cast to
                    // AdNetwork. An entry that fails to parse becomes 0. With the default queue,
                    // the interstitial array holds seven values in the order 0,1,2,6,3,4,7.
                    Dictionary<string, object> dict = Ads.Json.Deserialize(_queueJson) as Dictionary<string, object>;
                    List<object> interstitialQueue = dict["interstitials"] as List<object>;
                    AdNetwork[] interstitialQueueList = new AdNetwork[interstitialQueue.Count];
                    for (int index = 0; index < interstitialQueue.Count; index++)
                    {
                        int network = 0;
                        int.TryParse(interstitialQueue[index].ToString(), out network);
                        interstitialQueueList[index] = (AdNetwork)network;
                    }

					// The lambda reads OnInterstitialAdClosed when it fires, so subscribers added
					// after Init are still notified.
					_interstitial = new DordevelInterstitialWrapper (_dordevelAds, () => OnInterstitialAdClosed?.Invoke(), interstitialQueueList);
					_interstitial.Load ();
				}
                
                if (EnableBanners)
                {
                    Dictionary<string, object> dict = Ads.Json.Deserialize(_queueJson) as Dictionary<string, object>;
                    List<object> bannerQueue = dict["banners"] as List<object>;
                    AdNetwork[] bannerQueueList = new AdNetwork[bannerQueue.Count];
                    for (int index = 0; index < bannerQueue.Count; index++)
                    {
                        int network = 0;
                        int.TryParse(bannerQueue[index].ToString(), out network);
                        bannerQueueList[index] = (AdNetwork)network;
                    }
                    _banner = new DordevelBannerWrapper (bannerQueueList);
                    _banner.Load ();
                }
				
                if (EnableRewardedVideoAds){
                    Dictionary<string, object> dict = Ads.Json.Deserialize(_queueJson) as Dictionary<string, object>;
                    List<object> rewardedQueue = dict["rewarded"] as List<object>;
                    AdNetwork[] rewardedQueueList = new AdNetwork[rewardedQueue.Count];
                    for (int index = 0; index < rewardedQueue.Count; index++)
                    {
                        int network = 0;
                        int.TryParse(rewardedQueue[index].ToString(), out network);
                        rewardedQueueList[index] = (AdNetwork)network;
                    }
                    _rewarded = new DordevelRewardedWrapper (rewardedQueueList);
                    _rewarded.Load ();
                }
                
                if (EnableVungle){
					// Vungle ads are loaded only after its initialize event. By then the wrappers
					// exist, because they are built above.
					Vungle.onInitializeEvent += ()=>{
			            Debug.Log("Vungle initialized");
						if (EnableInterstitials && _interstitial != null){
							_interstitial.LoadVungleAds();
						}
						if (EnableRewardedVideoAds && _rewarded != null){
							_rewarded.LoadVungleAds();
						}
					};
                    Vungle.init (VungleSettings.Instance.VungleAppId, VungleSettings.Instance.VungleInterstitialId, VungleSettings.Instance.VungleRewardedId);
				}
				
				if (InitAmplitude && !string.IsNullOrEmpty(IDChecker.DordevelIDChecker.GetTokenByType (IDChecker.TokenType.Amplitude))) {
					Amplitude.Instance.logging = false;
					Amplitude.Instance.init (IDChecker.DordevelIDChecker.GetTokenByType (IDChecker.TokenType.Amplitude));
					Debug.Log ("Init amplitude");
				}

                // Set only at the end, so if anything above throws, the flag stays false and a
                // later Init starts over.
                _inited = true;
            }
        }

        /// <summary>
        /// Dropping the wrappers makes every show call do nothing and the loaded and showing
        /// properties return false. The banner is hidden before its reference is cleared. Clearing
        /// the placement toggles also keeps a pending Init from building the wrappers.
        /// </summary>
        public void DisableAds(){
			_rewarded = null;
			_interstitial = null;
            if(_banner != null){
				_banner.Hide();
			}
			_banner = null;
            EnableInterstitials = false;
            EnableRewardedVideoAds = false;
            EnableBanners = false;
        }
		
		/// <summary>
		/// Sends each message to both wrappers, since each one handles its own AppLovin events.
		/// </summary>
		public void onAppLovinEventReceived(string message){
            if(_rewarded != null){
				_rewarded.OnAppLovinEventReceived(message);
			}
			if(_interstitial != null){
				_interstitial.OnAppLovinEventReceived(message);
			}
		}

        public void ShowBanner()
        {
            // Needs a completed Init as well as a banner.
            if (_inited && _banner != null){
                _banner.Show();
            }
        }
		
		public void HideBanner()
        {
            if (_banner != null){
                _banner.Hide();
            }
        }

        public void ShowInterstitial()
        {
            if (_interstitial != null && _interstitial.IsLoaded){
                _interstitial.Show();
            }
        }

        public void ShowInterstitial(AdNetwork exclude)
        {
            if (_interstitial != null && _interstitial.IsLoaded){
				_interstitial.Show(exclude);
            }
        }

		public void ShowInterstitialVideoAd(){
			if (_rewarded != null && _rewarded.IsLoaded){
				_rewarded.Show(null);
			}
		}

		public void ShowRewardedVideoAd(Action<bool> callback){
			if (_rewarded != null && _rewarded.IsLoaded){
				_rewarded.Show(callback);
			}
		}
		
		public void LoadButton(Action<DordevelButton> onButtonLoadedCallback){
			_dordevelAds.LoadButton(onButtonLoadedCallback);
		}

		public void SendEvent (string p1) {
			_dordevelAds.SendEvent(p1);
		}
		public void SendEvent (string p1, string p2){
			_dordevelAds.SendEvent(p1, p2);
		}
		public void SendEvent (string p1, string p2, string p3){
			_dordevelAds.SendEvent(p1, p2, p3);
		}
		public void SendEvent (string p1, string p2, string p3, string p4){
			_dordevelAds.SendEvent(p1, p2, p3, p4);
		}
		public void SendEvent (string p1, string p2, string p3, string p4, string p5){
			_dordevelAds.SendEvent(p1, p2, p3, p4, p5);
		}

        /// <summary>
        /// Each frame, gives the rewarded wrapper its per-frame call on the main thread and gives
        /// the banner wrapper the frame's elapsed time.
        /// </summary>
        void Update()
        {
			if (_rewarded != null){
				_rewarded.OnUpdate();
			}
			if (_banner != null){
                _banner.OnUpdate(Time.deltaTime);
            }
        }

        /// <summary>
        /// Vungle is paused and resumed with the app whether or not EnableVungle is set.
        /// </summary>
        void OnApplicationPause(bool pauseStatus)
        {
            if(pauseStatus)
            {
                Vungle.onPause();
            }
            else
            {
                Vungle.onResume();
            }
        }
		
		private DordevelInterstitialWrapper _interstitial;
        private DordevelBannerWrapper _banner;
		private DordevelRewardedWrapper _rewarded;
		private DordevelAds _dordevelAds;
        private bool _inited;

        /// <summary>
        /// The queue used when the server reply is missing or rejected. Entries are AdNetwork
        /// values written as integers.
        /// </summary>
        private string _queueJson = "{\"interstitials\":[0,1,2,6,3,4,7], \"banners\":[1,6,7], \"rewarded\":[2,5,7,4,3,1]}";

        [SerializeField] private bool ShowDordevelAdsWithoutDelay;
        [SerializeField] private bool InitAtAwake = true;
        [SerializeField] private bool InitAmplitude = true;

        [Header("Placements")]
        [SerializeField] private bool EnableInterstitials = true;
        [SerializeField] private bool EnableBanners = true;
        [SerializeField] private bool EnableRewardedVideoAds = true;

        [Header("Dordevel Ads")]
        [SerializeField] private bool EnableDordevelAds = true;

        [Header("Networks")]
		[SerializeField] private bool EnableAdmob = true;
        [SerializeField] private bool EnableUnityAds = true;
		[SerializeField] private bool EnableVungle = true;
		[SerializeField] private bool EnableAdcolony = true;
		[SerializeField] private bool EnableTapjoy = true;
		[SerializeField] private bool EnableFacebook = true;
        [SerializeField] private bool EnableApplovin = true;
        /// <summary>
        /// Set by the first Awake and kept apart from the instance cached in DordevelLocator.
        /// </summary>
        private static DordevelPlugin _instance;
    }
}
