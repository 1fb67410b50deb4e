// Service stand-in: the Vungle ad SDK (6.x shape). No network: after init the registered
// placements have an ad ready, the initialize event comes on the next frame, and playing an ad
// fires the started and finished events at once, as a view watched to the end (or, when the host
// says so with EngineHost.CloseNextAdEarly, as a view the player closed before its end).
using System;
using System.Collections.Generic;
using UnityEngine;

public class AdFinishedEventArgs : EventArgs
{
    public bool IsCompletedView { get; set; }
    public double TimeWatched { get; set; }
    public bool WasCallToActionClicked { get; set; }
}

public static class Vungle
{
    /// <summary>The length, in seconds, of the stand-in's ad.</summary>
    const double AdLength = 15;

    static readonly List<string> placements = new List<string>();
    static bool initialized, initPending;
    internal static bool closeNextEarly;

    public static event Action onInitializeEvent;
    public static event Action<string> onAdStartedEvent;
    public static event Action<string, AdFinishedEventArgs> onAdFinishedEvent;

    static Vungle()
    {
        EngineHost.FrameUpdate += () =>
        {
            if (!initPending) return;
            initPending = false;
            if (onInitializeEvent != null) onInitializeEvent();
        };
        EngineHost.Cleared += () =>
        {
            placements.Clear();
            initialized = initPending = closeNextEarly = false;
            onInitializeEvent = null;
            onAdStartedEvent = null;
            onAdFinishedEvent = null;
        };
    }

    public static void init(string appId, string[] placementIds)
    {
        placements.Clear();
        placements.AddRange(placementIds);
        initialized = true;
        initPending = true;
    }

    public static bool isAdvertAvailable(string placementID)
    {
        return initialized && placements.Contains(placementID);
    }

    public static void playAd(string placementID)
    {
        if (!isAdvertAvailable(placementID)) return;
        if (onAdStartedEvent != null) onAdStartedEvent(placementID);
        bool completed = !closeNextEarly;
        closeNextEarly = false;
        AdFinishedEventArgs args = new AdFinishedEventArgs { IsCompletedView = completed, TimeWatched = completed ? AdLength : AdLength / 3, WasCallToActionClicked = false };
        if (onAdFinishedEvent != null) onAdFinishedEvent(placementID, args);
    }
}

namespace UnityEngine
{
    public static partial class EngineHost
    {
        /// <summary>Host side, not the SDK's API: the player closes the next Vungle ad before its end.</summary>
        public static void CloseNextAdEarly() { Vungle.closeNextEarly = true; }
    }
}
