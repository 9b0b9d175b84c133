/*
 * Holds an application's ad token set, parses it from the server's JSON and keeps it in local
 * storage through SerializationWrap. ParseJSON builds the object with one TokenData per platform
 * and writes it to storage at once, and Read rebuilds it from storage. CurrentInstance is a
 * process-wide slot that GetBundleData and GetTokenByName read to find the current platform's
 * entry and its tokens.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace IDCheckerInternalDordevel
{
    public class TokenInformation
    {
        public string Id;
        public bool IsCompleted;
        public string ApplicationName;
        public string AmplitudeID;
        public List<TokenData> Data;

        public TokenInformation()
        {

        }

        /// <summary>
        /// Keeps the raw JSON; the other fields stay unset until ParseJSON fills them.
        /// </summary>
        public TokenInformation(string _json)
        {
            _jsonDump = _json;
        }

        /// <summary>
        /// Shared across the process through CurrentInstance.
        /// </summary>
        static TokenInformation instance = null;

        public static TokenInformation CurrentInstance {
            get {
                return instance;
            }
            set {
                instance = value;
            }
        }

        string _jsonDump = null;

        public void Write ()
        {
            Serialize().WriteToLocalTokenStorage();
        }

        /// <summary>
        /// Returns null, after logging an error, when local storage gives nothing back.
        /// </summary>
        public static TokenInformation Read ()
        {
            var localToken = SerializationWrap.ReadFromLocalStorage();

            if (localToken == null)
            {
                Debug.LogError("Local Token values could not be deserilized. Ad values can't be initialized");
                return null;
            }

            return localToken.Deserialize();
        }

        public static TokenInformation ParseJSON (string json)
        {
            // A response with an error key yields null, and nothing is written.
            var values = Dordevel.Ads.Json.Deserialize (json) as Dictionary<string, object>;

            if (values.ContainsKey ("error")) {
                return null;
            }

            var info = new TokenInformation (json);
            info.Id = ((Dictionary<string, object>)values ["_id"]) ["$oid"] as string;
            info.ApplicationName = (string)values ["applicationName"];
            info.IsCompleted = (bool)values ["isCompleted"];
            // A missing key throws here rather than leaving a field empty.
            info.AmplitudeID = ((string)values ["amplitudeId"]).Trim(' ');
            var jsonItems = values ["data"] as List<object>;
            info.Data = new List<TokenData> ();

            foreach (var jsonItem in jsonItems)
            {
                info.Data.Add (new TokenData (jsonItem));
            }

            // Parsing also saves the result to local storage before returning it.
            info.Write ();

            return info;
        }

        public string ToJSON()
        {
            return UnityEngine.JsonUtility.ToJson(Serialize());
        }

        public SerializationWrap Serialize()
        {
            // The wrapper is made with ScriptableObject.CreateInstance by type name, as Unity
            // creates ScriptableObject types.
            var retVal = ScriptableObject.CreateInstance("SerializationWrap") as SerializationWrap;
            retVal._id = new SerializationWrapID() { oid = this.Id };
            retVal.isCompleted = this.IsCompleted;
            retVal.applicationName = this.ApplicationName;
            retVal.amplitudeId = this.AmplitudeID;

            retVal.data = new List<SerializationWrapData>();
            foreach (var item in this.Data)
            {

                var admobTokens = default(string[]);

                // A short AdMob array is copied into three slots with the rewarded slot empty; a
                // three-slot array is stored as it is.
                if (item.AdMob.Length <= 2)
                {
                    admobTokens = new string[3];
                    admobTokens[0] = item.AdMob[0];
                    admobTokens[1] = item.AdMob[1];
                    admobTokens[2] = string.Empty;
                }

                retVal.data.Add(new SerializationWrapData()
                {
                    bundle = item.Bundle,
                    platformName = item.PlatformName,
                    wazzappAdsToken = item.Tokens[Dordevel.IDChecker.TokenType.DordeVel],
                    flurryId = item.Tokens[Dordevel.IDChecker.TokenType.Flurry],
                    unityAdsUnits = item.Tokens[Dordevel.IDChecker.TokenType.Unity],
                    admobUnits = admobTokens == null ? item.AdMob : admobTokens
                });
            }

            return retVal;
        }

        public static string GetTokenByName(string name)
        {
            // The name must match a TokenType member exactly, case included; anything else gives
            // an empty string.
            if (System.Enum.IsDefined(typeof(Dordevel.IDChecker.TokenType), name) == false)
                return string.Empty;

            var type = (Dordevel.IDChecker.TokenType)System.Enum.Parse(typeof(Dordevel.IDChecker.TokenType), name);
            return GetTokenByName(type);
        }

        public static string GetTokenByName(Dordevel.IDChecker.TokenType type)
        {
            var data = GetBundleData();
            Debug.LogFormat("tokenData = {0}", data);
            Debug.LogFormat("tokenData.Tokens = {0}", data?.Tokens);

            // AmplitudeID is not a per-platform token, so it falls back to the application-level
            // value, also when the set has no entry for this platform.
            if (data != null && data.Tokens.ContainsKey(type))
            {
                return data.Tokens[type];
            }
            if (type == Dordevel.IDChecker.TokenType.Amplitude)
            {
                return CurrentInstance.AmplitudeID;
            }

            return string.Empty;
        }

        /// <summary>
        /// Returns the first entry for the current platform, or null when there is none;
        /// GetTokenByName then gives only the AmplitudeID.
        /// </summary>
        public static TokenData GetBundleData()
        {
            // With nothing loaded yet, IDChecker is asked to set up local token storage before the
            // list is read.
            if (CurrentInstance == null)
            {
                Dordevel.IDChecker.DordevelIDChecker.InitializeLocalTokenStorage();
            }

            // The first matching entry wins; with several Google Play entries, the later ones are
            // never returned.
            foreach (var item in CurrentInstance.Data)
            {
                if (item.IsCurrentPlatform)
                {
                    return item;
                }
            }

            return null;
        }
    }
}
