namespace Dordevel
{
    // The ad network ids the game ships (placeholders: the maker's ids are not part of the project), read by the
    // plugin and the wrappers through each class's Instance.
    public class VungleSettings
    {
        public static readonly VungleSettings Instance = new VungleSettings();
        public string VungleAppId = "vungle-app-id";
        public string VungleInterstitialId = "vungle-interstitial";
        public string VungleRewardedId = "vungle-rewarded";
    }

    public class AdcolonySettings
    {
        public static readonly AdcolonySettings Instance = new AdcolonySettings();
        public string AdcolonyAppId = "adcolony-app-id";
        public string AdcolonyInterstitialId = "adcolony-interstitial";
        public string AdcolonyRewardedId = "adcolony-rewarded";
    }

    public class FacebookSettings
    {
        public static readonly FacebookSettings Instance = new FacebookSettings();
        public string FacebookInterstitialId = "facebook-interstitial";
        public string FacebookBannerId = "facebook-banner";
    }

    public class TapjoySettings
    {
        public static readonly TapjoySettings Instance = new TapjoySettings();
        public string TapjoySettingsAppId = "tapjoy-sdk-key";
        public string TapjoySettingsRewardedId = "tapjoy-rewarded";
    }

    public static class DordevelTestDevices
    {
        public static string[] AdmobTestDevices = new string[0];
    }
}
