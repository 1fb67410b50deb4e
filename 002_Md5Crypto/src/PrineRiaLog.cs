// Game class missing from the shipped scripts, written from its callers: the game's logger; hands
// messages on to the engine's log and error log.
using UnityEngine;

public static class PrineRiaLog
{
    public static void Log(object message, Object context = null)
    {
        Debug.Log(message, context);
    }

    public static void LogError(object message, Object context = null)
    {
        Debug.LogError(message, context);
    }
}
