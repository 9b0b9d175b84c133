// Stand-in for the Vungle Unity SDK (global class Vungle): init raises onInitializeEvent at once; loadAd loads a
// placement at once (adPlayableEvent with true, or false when LoadFails is set); playAd shows it and, with no screen,
// the ad finishes right after: onAdFinishedEvent with IsCompletedView = CompletedView (a test may set false for a
// skipped view). Shown/LastShown record the ads played (placement id).
using System;
using System.Collections.Generic;

public class AdFinishedEventArgs : EventArgs
{
    public bool IsCompletedView;
}

public static class Vungle
{
    public static bool LoadFails;
    public static bool CompletedView = true;
    public static int Shown;
    public static string LastShown;
    public static event Action onInitializeEvent;
    public static event Action<string, bool> adPlayableEvent;
    public static event Action<string, AdFinishedEventArgs> onAdFinishedEvent;
    private static HashSet<string> available = new HashSet<string>();

    public static void init(string appId, params string[] placements)
    {
        if (onInitializeEvent != null)
            onInitializeEvent();
    }

    public static void loadAd(string placementId)
    {
        if (!LoadFails)
            available.Add(placementId);
        if (adPlayableEvent != null)
            adPlayableEvent(placementId, !LoadFails);
    }

    public static bool isAdvertAvailable(string placementId)
    {
        return available.Contains(placementId);
    }

    public static void playAd(string placementId)
    {
        if (!available.Remove(placementId))
            return;
        Shown++;
        LastShown = placementId;
        if (onAdFinishedEvent != null)
            onAdFinishedEvent(placementId, new AdFinishedEventArgs { IsCompletedView = CompletedView });
    }

    public static void onPause()
    {
    }

    public static void onResume()
    {
    }
}
