/*
 * Holds the token set as a ScriptableObject so JsonUtility can write it out and read it back, then
 * turns it into TokenInformation. WriteToLocalTokenStorage writes the JSON under
 * Application.dataPath/Resources. ReadFromLocalStorage loads it by name through Resources.Load, so
 * it finds only a file that is among the running player's Resources. Deserialize copies the fields
 * into TokenInformation.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace IDCheckerInternalDordevel
{
    // The token set as JsonUtility stores it: the local token storage is the text asset Resources/STORAGE_NAME.json.
    public class SerializationWrap : ScriptableObject
    {
        /// <summary>
        /// There is no extension, because Resources.Load takes the asset path without one. The
        /// writer adds ".json".
        /// </summary>
        public const string STORAGE_NAME = "DordevelTokens";

        public SerializationWrapID _id;
        public bool isCompleted;
        public string applicationName;
        public string amplitudeId;
        public List<SerializationWrapData> data;

        public void WriteToLocalTokenStorage()
        {
            var folder = Path.Combine(Application.dataPath, "Resources");
            Directory.CreateDirectory(folder);
            // The JSON is pretty-printed and replaces any file already there.
            File.WriteAllText(Path.Combine(folder, STORAGE_NAME + ".json"), JsonUtility.ToJson(this, true));
        }

        public static SerializationWrap ReadFromLocalStorage()
        {
            var asset = Resources.Load<TextAsset>(STORAGE_NAME);
            // Without the asset the result is null, and callers must handle that.
            if (asset == null)
                return null;

            // A ScriptableObject has to come from CreateInstance and be filled with
            // FromJsonOverwrite. Fields missing from the text keep their defaults.
            var wrap = CreateInstance<SerializationWrap>();
            JsonUtility.FromJsonOverwrite(asset.text, wrap);
            return wrap;
        }

        // Each platform entry goes through TokenData as the server's answer does, so it is read by the same rules.
        public TokenInformation Deserialize()
        {
            var info = new TokenInformation();
            info.Id = _id.oid;
            info.IsCompleted = isCompleted;
            info.ApplicationName = applicationName;
            info.AmplitudeID = amplitudeId;
            info.Data = new List<TokenData>();
            foreach (var item in data)
            {
                // admobUnits becomes a List<object>, the shape Json.Deserialize gives an array, so
                // TokenData sees the same types from either source.
                info.Data.Add(new TokenData(new Dictionary<string, object> {
                    { "bundle", item.bundle },
                    { "platformName", item.platformName },
                    { "wazzappAdsToken", item.wazzappAdsToken },
                    { "flurryId", item.flurryId },
                    { "unityAdsUnits", item.unityAdsUnits },
                    { "admobUnits", new List<object>(item.admobUnits) }
                }));
            }
            return info;
        }
    }
}
