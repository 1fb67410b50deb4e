// Game class missing from the shipped scripts, written from its callers: the player's saved tutorial
// step, and the save of the values play changes.
using UnityEngine;

/// <summary>
/// Lazily created singleton, so it is never null. tutorialState is PlayerPrefs "TutorialState"
/// itself: other scripts write that key directly, and both sides must see the same step.
/// </summary>
public class PlayerPrefsManager
{
    private static PlayerPrefsManager playerPrefsManager;

    public static PlayerPrefsManager instance
    {
        get
        {
            if (playerPrefsManager == null)
                playerPrefsManager = new PlayerPrefsManager();
            return playerPrefsManager;
        }
    }

    private PlayerPrefsManager() { }

    public int tutorialState
    {
        get { return PlayerPrefs.GetInt("TutorialState"); }
        set { PlayerPrefs.SetInt("TutorialState", value); }
    }

    /// <summary>
    /// Runs first in the farm's Start. tutorialState needs no loading; what does is PlayerData,
    /// which takes its coins from PlayerPrefs and must know the farm's UI before any value
    /// changes, and which nothing else initialises.
    /// </summary>
    public void Init()
    {
        PlayerData.instance.Init();
    }

    /// <summary>
    /// Coins collected in play live in PlayerData until this writes them to "Coin"; the main screen
    /// reads that key back (HomeUIManager.UpdateCoins).
    /// </summary>
    public void SavePlayerPrefs()
    {
        PlayerPrefs.SetInt("Coin", PlayerData.instance.currentData["Coin"]);
        PlayerPrefs.Save();
    }

    public void UpdateTutorialState(int state)
    {
        tutorialState = state;
        PlayerPrefs.Save();
    }
}
