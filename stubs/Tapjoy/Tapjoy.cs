// Stand-in for the Tapjoy Unity SDK (namespace TapjoyUnity). Connect reports OnConnectSuccess on the next frame (the
// SDK connects in the background, and the rewarded wrapper subscribes after Init called Connect); RequestContent
// fills a placement at once (OnContentReady); ShowContent shows it and, with no screen, it is dismissed right after
// (OnContentDismiss). Tapjoy.Shown/LastShown record the placements shown.
using System;
using UnityEngine;

namespace TapjoyUnity
{
    public static class Tapjoy
    {
        public static int Shown;
        public static string LastShown;
        public static bool IsConnected { get; private set; }
        public static event Action OnConnectSuccess;

        public static void Connect(string sdkKey)
        {
            var connection = new GameObject("TapjoyConnection");
            UnityEngine.Object.DontDestroyOnLoad(connection);
            connection.AddComponent<TapjoyConnection>();
        }

        internal static void Connected()
        {
            IsConnected = true;
            if (OnConnectSuccess != null)
                OnConnectSuccess();
        }
    }

    // The background connection: it succeeds on the frame after Connect.
    public class TapjoyConnection : MonoBehaviour
    {
        void Update()
        {
            Destroy(gameObject);
            Tapjoy.Connected();
        }
    }

    public class TJPlacement
    {
        public static event Action<TJPlacement> OnContentReady;
        public static event Action<TJPlacement> OnContentDismiss;
        private string name;
        private bool ready;

        public static TJPlacement CreatePlacement(string placementName)
        {
            return new TJPlacement { name = placementName };
        }

        public string GetName()
        {
            return name;
        }

        public void RequestContent()
        {
            ready = true;
            if (OnContentReady != null)
                OnContentReady(this);
        }

        public bool IsContentReady()
        {
            return ready;
        }

        public void ShowContent()
        {
            if (!ready)
                return;
            ready = false;
            Tapjoy.Shown++;
            Tapjoy.LastShown = name;
            if (OnContentDismiss != null)
                OnContentDismiss(this);
        }
    }
}
