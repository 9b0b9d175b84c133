// Stand-in for the Unity Ads SDK (namespace UnityEngine.Advertisements): after Initialize every placement is ready
// (none when LoadFails is set); Show shows a ready placement and, with no screen, it ends right after, handing
// ShowOptions.resultCallback the static Result (Finished unless a test sets Skipped or Failed), or Failed when the
// placement was not ready. Shown/LastShown record the placements shown.
using System;

namespace UnityEngine.Advertisements
{
    public enum ShowResult { Failed, Skipped, Finished }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback { get; set; }
    }

    public static class Advertisement
    {
        public static bool LoadFails;
        public static ShowResult Result = ShowResult.Finished;
        public static int Shown;
        public static string LastShown;
        public static bool debugMode { get; set; }
        public static bool isInitialized { get; private set; }

        public static void Initialize(string gameId)
        {
            isInitialized = true;
        }

        public static bool IsReady(string placementId)
        {
            return isInitialized && !LoadFails;
        }

        public static void Show(string placementId)
        {
            Show(placementId, null);
        }

        public static void Show(string placementId, ShowOptions showOptions)
        {
            var ready = IsReady(placementId);
            if (ready)
            {
                Shown++;
                LastShown = placementId;
            }
            if (showOptions != null && showOptions.resultCallback != null)
                showOptions.resultCallback(ready ? Result : ShowResult.Failed);
        }
    }
}
