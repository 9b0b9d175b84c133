/*
 * Holds one platform's bundle id and ad tokens, parsed from a dictionary built from JSON, and
 * classifies the platform from its short name. The parsing constructor fills Tokens and then calls
 * DeterminePlatform, which sets PlatformType; IsCurrentPlatform and PlatformNameFull both read
 * that result.
 */
using System.Collections.Generic;
using System.Linq;

namespace IDCheckerInternalDordevel
{
    public class TokenData
    {
        public string Bundle;
        public string PlatformName;

        public enum Platform
        {
            Unknown,
            GooglePlay,
            AppStore,
            Amazon
        }
        public Dictionary<Dordevel.IDChecker.TokenType, string> Tokens = new Dictionary<Dordevel.IDChecker.TokenType, string>();
        /// <summary>
        /// Three AdMob unit slots in the order banner, interstitial, rewarded, matching the Tokens
        /// entries added below.
        /// </summary>
        public string[] AdMob = new string[3];

        public TokenData (object data)
        {
            // Every key read here must be present; a missing key throws.
            var values = data as Dictionary<string, object>;
            // Trim(' ') strips spaces only, not tabs or newlines.
            Bundle = values ["bundle"].ToString().Trim(' ');
            PlatformName = values ["platformName"].ToString().Trim(' ');
            // Non-string items are dropped before indexing. Example: ["b1", "i1"] gives banner b1,
            // interstitial i1 and an empty rewarded slot; items past the third are ignored.
            var admobUnits = ((List<object>)values ["admobUnits"]).OfType<string> ().ToArray ();

            for (int i = 0; i < AdMob.Length; i++)
            {
                AdMob[i] = string.Empty;
            }

            if (admobUnits.Length >= 1)
                AdMob [0] = admobUnits [0];
            if (admobUnits.Length >= 2)
                AdMob [1] = admobUnits [1];
            if (admobUnits.Length >= 3)
                AdMob [2] = admobUnits [2];

            Tokens.Add (Dordevel.IDChecker.TokenType.DordeVel, values ["wazzappAdsToken"].ToString().Trim(' '));
            Tokens.Add (Dordevel.IDChecker.TokenType.Flurry, values ["flurryId"].ToString().Trim(' '));
            Tokens.Add (Dordevel.IDChecker.TokenType.Unity, values ["unityAdsUnits"].ToString().Trim(' '));
            Tokens.Add (Dordevel.IDChecker.TokenType.AdMob_Banner, AdMob [0].Trim (' '));
            Tokens.Add (Dordevel.IDChecker.TokenType.AdMob_Interstitial, AdMob [1].Trim (' '));
            Tokens.Add (Dordevel.IDChecker.TokenType.AdMob_Rewarded, AdMob [2].Trim (' '));

            DeterminePlatform ();
        }

        /// <summary>
        /// Leaves Tokens empty and PlatformType at Unknown, its default, until fields are set and
        /// DeterminePlatform is called.
        /// </summary>
        public TokenData ()
        {
        }

        public Platform PlatformType {
            get;
            private set;
        }

        public void DeterminePlatform ()
        {
            // Matching is exact and case-sensitive; any other name, null included, gives Unknown.
            switch (PlatformName)
            {
            case "gp":
                {
                    PlatformType = Platform.GooglePlay;
                    break;
                }
            case "ios":
                {
                    PlatformType = Platform.AppStore;
                    break;
                }
            case "amaz":
                {
                    PlatformType = Platform.Amazon;
                    break;
                }
            default:
                PlatformType = Platform.Unknown;
                break;
            }
        }

        /// <summary>
        /// Only Google Play entries count as current, whatever device is running.
        /// </summary>
        public bool IsCurrentPlatform {
            get {
                var current = false;

                if (PlatformType == Platform.GooglePlay)
                    current = true;

                return current;
            }
        }

        public string PlatformNameFull {
            get {
                return PlatformType.ToString ();
            }
        }
    }
}
