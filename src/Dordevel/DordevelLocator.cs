using System;

using UnityEngine;

using AudienceNetwork;
using GoogleMobileAds.Api;

namespace Dordevel
{
    /// <summary>
    /// Finds or lazily creates the single plugin object that the wrappers use.
    /// </summary>
    public class DordevelLocator
    {
        public static IDordevel getPlugin()
        {
            if (_instance == null)
			{
                // Prefers a plugin already in the scene so its serialized settings are used.
                _instance = UnityEngine.Object.FindObjectOfType<DordevelPlugin>();
			}
	
			if (_instance == null)
			{
				GameObject go = new GameObject ("DordevelPlugin");
                // A newly created plugin gets default serialized settings; its Awake also adds a
                // second DordevelAds component.
                go.AddComponent<DordevelAds>();
                _instance = go.AddComponent<DordevelPlugin> ();
			}
	
			return _instance;
        }

        private static DordevelPlugin _instance = null;
    }
}
