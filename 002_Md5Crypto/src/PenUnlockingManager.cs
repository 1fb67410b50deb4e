// Game class missing from the shipped scripts, written from its callers: progress through the 20
// pens, kept in PlayerPrefs so it holds across scenes and restarts. currentPen (also reached as
// Pen) is the pen being played; penLevel is the next pen to complete (pens below it are completed);
// maxUnlockedPen is the highest pen whose gate is open (its objectives met, bought or skipped).
using UnityEngine;

public class PenUnlockingManager
{
    private static PenUnlockingManager manager;

    private int pen, level, unlocked;

    private PenUnlockingManager()
    {
        Init();
    }

    public static PenUnlockingManager instance
    {
        get
        {
            if (manager == null)
                manager = new PenUnlockingManager();
            return manager;
        }
    }

    public int currentPen
    {
        get { return pen; }
        set { pen = value; PlayerPrefs.SetInt("PenValue", value); }
    }

    public int Pen
    {
        get { return currentPen; }
        set { currentPen = value; }
    }

    public int penLevel
    {
        get { return level; }
        set { level = value; PlayerPrefs.SetInt("PenLevel", value); }
    }

    public int maxUnlockedPen
    {
        get { return unlocked; }
        set { unlocked = value; PlayerPrefs.SetInt("UnlockedPen", value); }
    }

    /// <summary>
    /// The current pen's gate is still closed: its objectives are to be met.
    /// </summary>
    public bool IsPenAvailableForUnlocking
    {
        get { return currentPen > maxUnlockedPen; }
    }

    /// <summary>
    /// Reads the saved progress (a new player starts at pen 0 with no gate open).
    /// </summary>
    public void Init()
    {
        pen = PlayerPrefs.GetInt("PenValue", 0);
        level = PlayerPrefs.GetInt("PenLevel", 0);
        unlocked = PlayerPrefs.GetInt("UnlockedPen", -1);
    }

    /// <summary>
    /// A pen may be played from the map once the pens before it are completed.
    /// </summary>
    public bool IsUnlocked(int pen)
    {
        return pen <= penLevel;
    }

    /// <summary>
    /// True while the pen has not been completed yet (its first win earns the reward).
    /// </summary>
    public bool CheckPenStatus(int pen)
    {
        return pen >= penLevel;
    }

    public void OnPenCompletion(int pen)
    {
        if (pen >= penLevel)
            penLevel = pen + 1;
    }

    /// <summary>
    /// The current pen's objectives are met: its gate opens.
    /// </summary>
    public void OnPenUnlocked()
    {
        UnlockPenExplicitly();
    }

    /// <summary>
    /// Opens the current pen's gate without its objectives.
    /// </summary>
    public void UnlockPenExplicitly()
    {
        if (IsPenAvailableForUnlocking)
            maxUnlockedPen = currentPen;
    }

    /// <summary>
    /// A bought "clear objectives" for a pen opens its gate when it is the pen being played.
    /// </summary>
    public void CheckForUnlock(int pen)
    {
        if (pen == currentPen)
            UnlockPenExplicitly();
    }
}
