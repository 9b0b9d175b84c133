// The ad plugin through the stand-in SDKs. QueueURL always points at this machine: a closed port (the request
// fails: built-in queue) or a one-shot local listener that answers a queue.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using AudienceNetwork;
using Dordevel;
using GoogleMobileAds.Api;
using IDCheckerInternalDordevel;
using TapjoyUnity;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// xUnit builds a new instance for each test. The constructor therefore resets the host and every
/// SDK before each test, and Dispose closes whichever listeners that test opened.
/// </summary>
public class AdPluginTests : IDisposable
{
    /// <summary>
    /// Used for reflection on private and static members of the plugin and SDK classes.
    /// </summary>
    const BindingFlags Any = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;
    /// <summary>
    /// Serve and Hold store their listener here so Dispose can close it. A second call in one test
    /// would overwrite the first.
    /// </summary>
    HttpListener http;
    TcpListener hold;

    public AdPluginTests()
    {
        Host.Reset();
        // The base directory without a trailing separator becomes Application.dataPath for the
        // plugin.
        Host.DataPath = AppContext.BaseDirectory.TrimEnd('/', '\\');
        FreshSdks();
        // The test screen's banner flag starts true, so its first ToggleBanned reports "Banner:
        // False".
        typeof(EvvovioAdsController).GetField("_isBannerShown", Any).SetValue(null, true);
    }

    // What the plugin and each SDK keep per process: each test starts as a fresh app.
    internal static void FreshSdks()
    {
        TokenInformation.CurrentInstance = null;
        StandInAd.LoadFails = AdSettings.LoadFails = Vungle.LoadFails = AdColony.Ads.LoadFails = AppLovin.LoadFails = Advertisement.LoadFails = DordevelAds.LoadFails = false;
        RewardBasedVideoAd.Rewarded = Vungle.CompletedView = AppLovin.RewardApproved = true;
        StandInAd.Shown = AdSettings.Shown = Vungle.Shown = AdColony.Ads.Shown = AppLovin.Shown = Tapjoy.Shown = Advertisement.Shown = DordevelAds.Shown = DordevelAds.ButtonClicks = 0;
        BannerView.Showing = AdView.Showing = AppLovin.BannerShowing = false;
        Advertisement.Result = ShowResult.Finished;
        DordevelAds.ButtonText = "Dordevel Ads";
        AdColony.Ads.RewardedZones.Clear();
        DordevelAds.Events.Clear();
        typeof(Tapjoy).GetProperty("IsConnected").SetValue(null, false);
        typeof(Advertisement).GetProperty("isInitialized").SetValue(null, false);
        ((HashSet<string>)typeof(Vungle).GetField("available", Any).GetValue(null)).Clear();
    }

    public void Dispose()
    {
        http?.Close();
        hold?.Stop();
    }

    /// <summary>
    /// Counts every ad shown on any network. ButtonClicks is left out, so an assert of 0 means
    /// nothing at all appeared.
    /// </summary>
    static int AllShown => DordevelAds.Shown + StandInAd.Shown + AdSettings.Shown + Vungle.Shown + AdColony.Ads.Shown + AppLovin.Shown + Tapjoy.Shown + Advertisement.Shown;

    // A port that listens (Hold: the request waits for an answer that never comes, so the caller's Init runs first,
    // as in the game) or no longer does (Closed: the request fails at once).
    static int Listen(out TcpListener l)
    {
        l = new TcpListener(IPAddress.Loopback, 0);
        l.Start();
        return ((IPEndPoint)l.LocalEndpoint).Port;
    }

    /// <summary>
    /// The port is released at once, so a connection to it is refused. That makes the queue request
    /// fail immediately and the plugin fall back to its built-in queues.
    /// </summary>
    static int FreePort()
    {
        var port = Listen(out var l);
        l.Stop();
        return port;
    }

    static string Closed() => "http://127.0.0.1:" + FreePort() + "/adqueue.php";
    string Hold() => "http://127.0.0.1:" + Listen(out hold) + "/adqueue.php";

    /// <summary>
    /// Answers exactly one request: the posted body is recorded in posts and the queue JSON is sent
    /// back. The background task is not awaited, so posts should only be read after Ready has seen
    /// the plugin initialize.
    /// </summary>
    string Serve(string queue, List<string> posts)
    {
        var url = "http://127.0.0.1:" + FreePort() + "/";
        http = new HttpListener();
        http.Prefixes.Add(url);
        http.Start();
        Task.Run(async () =>
        {
            var c = await http.GetContextAsync();
            posts.Add(new StreamReader(c.Request.InputStream).ReadToEnd());
            c.Response.OutputStream.Write(Encoding.UTF8.GetBytes(queue));
            c.Response.Close();
        });
        return url + "adqueue.php";
    }

    // A scene-made plugin (its Awake waits until Build returns, after QueueURL is set).
    static DordevelPlugin Make(string url, string name = "DordevelPlugin", Action<DordevelPlugin> more = null)
    {
        DordevelPlugin p = null;
        Host.Build(() =>
        {
            p = new GameObject(name).AddComponent<DordevelPlugin>();
            typeof(DordevelPlugin).GetField("QueueURL", Any).SetValue(p, url);
            more?.Invoke(p);
        });
        return p;
    }

    /// <summary>
    /// Steps the host every 5 ms until the private _inited flag turns true. It gives up after 10
    /// seconds, and the assert then fails the test instead of letting it hang.
    /// </summary>
    static DordevelPlugin Ready(DordevelPlugin p)
    {
        var inited = typeof(DordevelPlugin).GetField("_inited", Any);
        for (var end = DateTime.Now.AddSeconds(10); !(bool)inited.GetValue(p) && DateTime.Now < end; Thread.Sleep(5))
            Host.Step();
        Assert.True((bool)inited.GetValue(p));
        return p;
    }

    /// <summary>
    /// Any log line starting with "Exception" fails the test.
    /// </summary>
    static void NoExceptions() => Assert.DoesNotContain(Host.Logs, l => l.StartsWith("Exception"));

    [Fact]
    public void Start_ScenePlugin_PostsBundle_AndUsesServerQueue()
    {
        var posts = new List<string>();
        // The server queue maps 1 to Admob and 3 to Vungle, as the logged queues show. The
        // object's name, AdsManager, does not stop the locator from returning this plugin.
        var p = Ready(Make(Serve("{\"interstitials\":[1],\"banners\":[1],\"rewarded\":[3]}", posts), "AdsManager"));
        Assert.Same(p, DordevelLocator.getPlugin());
        // The plugin posts only its bundle id to the queue URL.
        Assert.Equal(new[] { "bundle=com.example.game" }, posts);
        Assert.Contains("Interstitial queue = Admob,", Host.Logs);
        Assert.Contains("Rewarded queue = Vungle,", Host.Logs);
        p.ShowInterstitial();
        // With only AdMob in the interstitial queue, DordevelAds is skipped and AdMob shows its
        // interstitial unit.
        Assert.Equal((0, 1, "admob-interstitial-unit"), (DordevelAds.Shown, StandInAd.Shown, StandInAd.LastShown));
        NoExceptions();
    }

    [Fact]
    public void Start_LocatorMakesPlugin_BuiltInQueueWhenRequestFails()
    {
        DordevelPlugin p = null;
        // Here the locator creates the plugin itself and names its object DordevelPlugin. The
        // refused queue request leads to the built-in queues logged below.
        Host.Build(() =>
        {
            p = (DordevelPlugin)DordevelLocator.getPlugin();
            typeof(DordevelPlugin).GetField("QueueURL", Any).SetValue(p, Closed());
        });
        Ready(p);
        Assert.Equal("DordevelPlugin", p.gameObject.name);
        Assert.Contains("Interstitial queue = DordevelAds,Admob,UnityAds,Facebook,Vungle,Adcolony,Applovin,", Host.Logs);
        Assert.Contains("Banner queue = Admob,Facebook,Applovin,", Host.Logs);
        Assert.Contains("Rewarded queue = UnityAds,Tapjoy,Applovin,Adcolony,Vungle,Admob,", Host.Logs);
        // Both formats report loaded after init with the built-in queues, and the Amplitude key is
        // set during startup.
        Assert.True(p.IsInterstitialLoaded && p.IsRewardedVideoLoaded);
        Assert.Equal("amplitude-api-key", Amplitude.Instance.ApiKey);
        NoExceptions();
    }

    [Fact]
    public void Start_QueueWithoutAllThreeKeys_BuiltInQueue()
    {
        // A reply with banners but no interstitials or rewarded entries is rejected as a whole,
        // and the built-in rewarded queue is used.
        Ready(Make(Serve("{\"banners\":[1]}", new List<string>())));
        Assert.Contains("Rewarded queue = UnityAds,Tapjoy,Applovin,Adcolony,Vungle,Admob,", Host.Logs);
    }

    [Fact]
    public void Interstitial_QueueOrder_ExcludeSkipsOnce_ClosedFromDordevelAndAdmob_ToLateListenersToo()
    {
        var closed = 0;
        var p = Ready(Make(Closed()));
        // Subscribed after Ready, yet it still hears the closes from DordevelAds and AdMob. The
        // Facebook and Vungle closes do not raise this event, which is why the count below is 2.
        p.OnInterstitialAdClosed += () => closed++;
        p.ShowInterstitial();                      // DordevelAds
        p.ShowInterstitial();                      // AdMob
        p.ShowInterstitial(AdNetwork.UnityAds);    // Unity Ads skipped: Facebook
        p.ShowInterstitial();                      // Vungle
        // The counters follow the built-in order: DordevelAds, AdMob, Unity Ads (skipped once by
        // the exclude), then Facebook and Vungle.
        Assert.Equal(new[] { 1, 1, 0, 1, 1 }, new[] { DordevelAds.Shown, StandInAd.Shown, Advertisement.Shown, AdSettings.Shown, Vungle.Shown });
        Assert.Equal(("admob-interstitial-unit", "facebook-interstitial", "vungle-interstitial"), (StandInAd.LastShown, AdSettings.LastShown, Vungle.LastShown));
        Assert.Equal(2, closed);
    }

    [Fact]
    public void Interstitial_OnlyTheExcludedReady_OrNoneReady_ShowsNothing()
    {
        // Only AdMob loads, and excluding it leaves nothing to show.
        DordevelAds.LoadFails = AdSettings.LoadFails = Vungle.LoadFails = AdColony.Ads.LoadFails = AppLovin.LoadFails = Advertisement.LoadFails = true;
        var p = Ready(Make(Closed()));
        p.ShowInterstitial(AdNetwork.Admob);
        Assert.Equal(0, AllShown);
        StandInAd.LoadFails = true;                // AdMob's reload after the next close fails
        p.ShowInterstitial();
        Assert.Equal(1, StandInAd.Shown);
        Assert.False(p.IsInterstitialLoaded);
        // AdMob's reload failed after its close, so no network is ready and the total stays at 1.
        p.ShowInterstitial();
        Assert.Equal(1, AllShown);
        NoExceptions();
    }

    [Fact]
    public void Rewarded_EachNetworkReportsItsResult_QueuedOnesThroughUpdate()
    {
        // A rewarded zone is registered before startup so AdColony gets a rewarded ad to load.
        AdColony.Ads.RewardedZones.Add("adcolony-rewarded");
        var p = Ready(Make(Closed(), "AdsManager"));
        Host.Step();                               // Tapjoy connects in the background
        Assert.True(p.IsRewardedVideoLoaded);
        var got = new List<bool>();
        p.ShowRewardedVideoAd(got.Add);            // Unity Ads: at once
        Assert.Equal(("rewardedVideo", 1), (Advertisement.LastShown, got.Count));
        // Each later network in the built-in rewarded queue shows once, but its result arrives
        // only on the next host step. The plugin is no longer showing once the result has arrived.
        foreach (var shown in new Func<int>[] { () => Tapjoy.Shown, () => AppLovin.Shown, () => AdColony.Ads.Shown, () => Vungle.Shown, () => StandInAd.Shown })
        {
            var n = got.Count;
            p.ShowRewardedVideoAd(got.Add);
            Assert.Equal((1, n), (shown(), got.Count));
            Host.Step();
            Assert.Equal(n + 1, got.Count);
            Assert.False(p.IsRewardedVideoShowing);
        }
        Assert.All(got, Assert.True);
        Assert.Equal(("REWARDED", "vungle-rewarded", "admob-rewarded-unit"), (AppLovin.LastShown, Vungle.LastShown, StandInAd.LastShown));
        NoExceptions();
    }

    [Fact]
    public void Rewarded_SkippedOrIncompleteGivesNoReward_AndNothingShownIsNotShowing()
    {
        // The rewarded queue [2,3,4,7] runs Unity Ads, Vungle, AdColony and then AppLovin, as the
        // calls below step through it.
        var p = Ready(Make(Serve("{\"interstitials\":[0],\"banners\":[1],\"rewarded\":[2,3,4,7]}", new List<string>())));
        var got = new List<bool>();
        Advertisement.Result = ShowResult.Skipped;
        p.ShowRewardedVideoAd(got.Add);            // Unity Ads, skipped: false at once
        Vungle.CompletedView = AppLovin.RewardApproved = false;
        Vungle.LoadFails = AdColony.Ads.LoadFails = AppLovin.LoadFails = true;
        p.ShowRewardedVideoAd(got.Add);            // Vungle, closed early: no callback; its reload fails
        p.ShowRewardedVideoAd(got.Add);            // AdColony and AppLovin, closed without a reward: the same
        p.ShowRewardedVideoAd(got.Add);
        Host.Step();
        // Only the skipped Unity Ads show reports a result (false). The closed-early and
        // unrewarded shows report nothing at all.
        Assert.Equal(new[] { false }, got);
        Assert.Equal((1, 1, 1, 1), (Advertisement.Shown, Vungle.Shown, AdColony.Ads.Shown, AppLovin.Shown));
        Assert.False(p.IsRewardedVideoShowing);
        Advertisement.LoadFails = true;            // no queued network ready, though AdMob (not queued) is
        // IsRewardedVideoLoaded is true because AdMob is ready, yet Show walks only the queue, so
        // nothing is shown and the total stays at 4.
        Assert.True(p.IsRewardedVideoLoaded);
        p.ShowRewardedVideoAd(got.Add);
        Assert.Equal(4, AllShown);
        Assert.False(p.IsRewardedVideoShowing);
    }

    [Fact]
    public void Banner_ShowAndHide()
    {
        var p = Ready(Make(Closed()));
        p.ShowBanner();
        Assert.True(BannerView.Showing);
        p.HideBanner();
        Assert.False(BannerView.Showing);
    }

    [Fact]
    public void Banner_AdmobNotLoaded_FacebookInQueueOrder_ReloadedAfterHide()
    {
        // When AdMob's banner fails to load, the next banner network in the queue, Facebook
        // (AdView), shows.
        StandInAd.LoadFails = true;
        var p = Ready(Make(Closed()));
        p.ShowBanner();
        Assert.Equal((false, true), (BannerView.Showing, AdView.Showing));
        p.HideBanner();
        Assert.False(AdView.Showing);
        // The second show uses Facebook again: its banner was reloaded after the hide, so AppLovin
        // is never reached.
        p.ShowBanner();
        Assert.Equal((true, false), (AdView.Showing, AppLovin.BannerShowing));
    }

    [Fact]
    public void ButtonAndEvents_ReachTheDordevelClient()
    {
        DordevelAds.ButtonText = "Play Drone 2";
        // No Ready here. Buttons and events go to the Dordevel client without waiting for init.
        var p = Make(Closed());
        DordevelButton button = null;
        p.LoadButton(b => button = b);
        button.Action();
        Assert.Equal(("Play Drone 2", 1), (button.Text, DordevelAds.ButtonClicks));
        p.SendEvent("a");
        p.SendEvent("a", "b");
        p.SendEvent("a", "b", "c");
        p.SendEvent("a", "b", "c", "d");
        p.SendEvent("a", "b", "c", "d", "e");
        // Each SendEvent call records its 1 to 5 arguments as one event, in the order given.
        Assert.Equal(new[] { "a", "a b", "a b c", "a b c d", "a b c d e" }, DordevelAds.Events.Select(e => string.Join(" ", e)));
    }

    [Fact]
    public void DisableAds_NoAdShowsAfter()
    {
        var p = Ready(Make(Closed()));
        // DisableAds hides a banner already showing, blocks every later show, and reports neither
        // format loaded. The rewarded callback must never run.
        p.ShowBanner();
        p.DisableAds();
        p.ShowInterstitial();
        p.ShowInterstitial(AdNetwork.None);
        p.ShowInterstitialVideoAd();
        p.ShowRewardedVideoAd(r => Assert.Fail("rewarded after DisableAds"));
        p.ShowBanner();
        Host.Step();
        Assert.Equal((0, false, false, false), (AllShown, BannerView.Showing, p.IsInterstitialLoaded, p.IsRewardedVideoLoaded));
    }

    [Fact]
    public void DisableAds_BeforeInit_NoWrappersAreBuilt()
    {
        // Hold keeps the queue request unanswered, so DisableAds and the explicit Init run before
        // the request settles.
        var p = Make(Hold());
        p.DisableAds();
        p.Init();
        Host.Step();
        p.ShowInterstitial();
        p.ShowRewardedVideoAd(r => Assert.Fail("rewarded after DisableAds"));
        p.ShowBanner();
        Assert.Equal((0, false, false), (AllShown, BannerView.Showing, p.IsRewardedVideoLoaded));
        // The SDKs still initialize even though no ad is ever shown.
        Assert.Contains("Vungle initialized", Host.Logs);
        NoExceptions();
    }

    [Fact]
    public void RewardedAds_AdmobWhenUnitGiven_ElseUnityAds_RewardThroughOnUpdate()
    {
        var got = new List<bool>();
        var admob = new DordevelRewardedAds();
        // The first AdMob load fails and is retried, so the ad is loaded by the time IsLoaded is
        // asked.
        StandInAd.LoadFails = true;                // a failed load is asked again
        admob.Init("admob-unit-7", "unity-7", "tester");
        StandInAd.LoadFails = false;
        Assert.True(admob.IsLoaded());
        admob.ShowRewardedVideoAd(got.Add);
        Assert.Empty(got);
        // AdMob's reward reaches the callback only through OnUpdate, and Unity Ads is never
        // initialized when an AdMob unit is given.
        admob.OnUpdate();
        Assert.Equal(new[] { true }, got);
        Assert.Equal(("admob-unit-7", false, false), (StandInAd.LastShown, Advertisement.isInitialized, admob.IsRewardedVideoShowing()));
        var unity = new DordevelRewardedAds();
        // With a null AdMob unit, Unity Ads is used and the callback runs at once, inside
        // ShowRewardedVideoAd.
        unity.Init(null, "unity-7", null);
        unity.ShowRewardedVideoAd(got.Add);
        Assert.Equal(new[] { true, true }, got);
        Assert.Equal(("rewardedVideo", 1), (Advertisement.LastShown, Advertisement.Shown));
    }

    [Fact]
    public void RewardedAds_SkippedOrNotRewarded_NoReward_AndCanShowAgain()
    {
        var got = new List<bool>();
        Advertisement.Result = ShowResult.Skipped;
        RewardBasedVideoAd.Rewarded = false;
        var unity = new DordevelRewardedAds();
        // An empty AdMob unit also selects Unity Ads. A skipped Unity Ads show and an unrewarded
        // AdMob show both report false and clear the showing flag, so AdMob can show again and
        // report true.
        unity.Init("", "unity-7", null);
        unity.ShowRewardedVideoAd(got.Add);
        var admob = new DordevelRewardedAds();
        admob.Init("admob-unit-7", "", "tester");
        admob.ShowRewardedVideoAd(got.Add);
        admob.OnUpdate();
        Assert.Equal(new[] { false, false }, got);
        Assert.False(unity.IsRewardedVideoShowing() || admob.IsRewardedVideoShowing());
        RewardBasedVideoAd.Rewarded = true;
        admob.ShowRewardedVideoAd(got.Add);
        admob.OnUpdate();
        Assert.Equal(new[] { false, false, true }, got);
    }

    [Fact]
    public void TestScreen_ButtonsSetTheirTexts_BackReturnsToFirstScene()
    {
        EvvovioAdsController c = null;
        var url = Hold();
        // Builds the test screen's scene with a plugin whose queue request never answers, plus the
        // controller and its text and image targets.
        Host.RegisterScene("DordevelAdsTestScene", () =>
        {
            var p = new GameObject("DordevelPlugin").AddComponent<DordevelPlugin>();
            typeof(DordevelPlugin).GetField("QueueURL", Any).SetValue(p, url);
            c = new GameObject("Canvas").AddComponent<EvvovioAdsController>();
            c.textField = new GameObject("Text").AddComponent<Text>();
            c.buttonText = new GameObject("ButtonText").AddComponent<Text>();
            c.image = new GameObject("Image").AddComponent<Image>();
        });
        Host.RegisterScene("DordevelAdsTestScene2", () => new GameObject("Back").AddComponent<BackPressed>());
        Host.LoadScene("DordevelAdsTestScene");
        Host.Step();
        var t = c.textField;
        c.ShowAd();
        Assert.Equal(("AdClosed", 1), (t.text, DordevelAds.Shown));
        c.ToggleBanned();
        Assert.Equal(("Banner: False", false), (t.text, BannerView.Showing));
        c.ToggleBanned();
        Assert.Equal(("Banner: True", true), (t.text, BannerView.Showing));
        // The first LoadButton loads the button and shows its text and 64-pixel-wide image without
        // clicking it. The second call is what registers one click.
        c.LoadButton();
        Assert.Equal(("Dordevel Ads", "Run", 0, 64), (t.text, c.buttonText.text, DordevelAds.ButtonClicks, c.image.sprite.texture.width));
        c.LoadButton();
        Assert.Equal(1, DordevelAds.ButtonClicks);
        c.ShowUnity();
        Assert.Equal("Rewarded: True", t.text);
        c.SendEvent();
        Assert.Equal(("Events sent", 5), (t.text, DordevelAds.Events.Count));
        c.LoadScene();
        Host.Step();
        Assert.Equal("DordevelAdsTestScene2", SceneManager.GetActiveScene().name);
        // Escape on the second scene leads back to the first. After the return, only one
        // DordevelPlugin exists.
        Host.PressKey(KeyCode.Escape);
        Host.Step();
        Host.Step();
        Assert.Equal("DordevelAdsTestScene", SceneManager.GetActiveScene().name);
        Assert.Single(UnityEngine.Object.FindObjectsOfType<DordevelPlugin>());
        NoExceptions();
    }

    [Fact]
    public void MissionFail_VideoButtonFollowsRewardedLoaded_KeptWhilePaused()
    {
        GameObject button = null;
        // The hidden video button is created in the same build as the plugin, under a
        // MissionFailController.
        var p = Ready(Make(Closed(), more: _ =>
        {
            button = new GameObject("VideoButton");
            button.SetActive(false);
            new GameObject("MissionFail").AddComponent<MissionFailController>().showVideoButton = button;
        }));
        // The button is shown within 0.6 s once a rewarded ad is loaded. While timeScale is 0 it
        // keeps its state even after DisableAds, and it hides within 0.6 s of time resuming.
        Host.Run(0.6f);
        Assert.True(button.activeSelf);
        Time.timeScale = 0;
        p.DisableAds();
        Host.Run(1);
        Assert.True(button.activeSelf);
        Time.timeScale = 1;
        Host.Run(0.6f);
        Assert.False(button.activeSelf);
    }
}
