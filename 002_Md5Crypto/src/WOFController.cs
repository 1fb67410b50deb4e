// Game class missing from the shipped scripts, written from its callers: the wheel of fortune's
// availability. After a spin the wheel comes back when wofGenerationTime seconds have passed,
// counted like LifeManager's life timer (also while the game is closed); entering a pen makes it
// available at once. Kept across scenes.
using System;
using UnityEngine;

public class WOFController : MonoBehaviour
{
    public static WOFController instance;
    static bool isCreated = false;

    // 0 = not yet, 1 = available.
    public int isWofAvailable;
    public float wofGenerationTime = 3600f;

    float mTime;

    void Awake()
    {
        if (!isCreated)
        {
            DontDestroyOnLoad(this.gameObject);
            isCreated = true;
        }
        else
        {
            Destroy(this.gameObject);
            return;
        }
        instance = this;

        // A missing save time defaults to now, which adds no offline time.
        DateTime lastTime = Convert.ToDateTime(PlayerPrefs.GetString("wofsavetime", DateTime.Now.ToString()));
        mTime = PlayerPrefs.GetFloat("wofElapseTime", 0f) + (float)DateTime.Now.Subtract(lastTime).TotalSeconds;
        isWofAvailable = PlayerPrefs.GetInt("isWofAvailable", 0);
    }

    void Update()
    {
        if (isWofAvailable == 0)
        {
            // Unscaled, so the timer runs while a popup holds timeScale at 0.
            mTime += Time.unscaledDeltaTime;
            if (mTime >= wofGenerationTime)
                EnableWOF();
        }
    }

    public void EnableWOF()
    {
        isWofAvailable = 1;
        mTime = 0f;
        Save();
    }

    public void ResetWOFTimer()
    {
        isWofAvailable = 0;
        mTime = 0f;
        Save();
    }

    /// <summary>
    /// Time until the wheel comes back, as "hh:mm:ss".
    /// </summary>
    public string getRemainingTime()
    {
        int remaining = Mathf.Max(0, Mathf.CeilToInt(wofGenerationTime - mTime));
        return (remaining / 3600).ToString("00") + ":" + (remaining / 60 % 60).ToString("00") + ":" + (remaining % 60).ToString("00");
    }

    void Save()
    {
        PlayerPrefs.SetString("wofsavetime", DateTime.Now.ToString());
        PlayerPrefs.SetFloat("wofElapseTime", mTime);
        PlayerPrefs.SetInt("isWofAvailable", isWofAvailable);
    }

    void OnApplicationQuit()
    {
        Save();
    }

    void OnApplicationPause(bool status)
    {
        if (status)
            Save();
    }
}
