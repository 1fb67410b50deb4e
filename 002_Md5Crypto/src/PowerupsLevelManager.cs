/*
 * Tracks skateboard and jetpack upgrade levels from 0 to 5, loaded from PlayerPrefs and shown as
 * image fill fractions. Each upgrade attempt asks the main screen to spend 10000 coins and passes
 * the matching Upgrade method to it as the callback. Levels and the coin balance are written back
 * when the component is disabled or the app pauses.
 */
using UnityEngine;
using UnityEngine.UI;


public class PowerupsLevelManager : MonoBehaviour
{
    private int skateboardLevel;
    private int jetpackLevel;

    [SerializeField] private Image skateboardUI;
    [SerializeField] private Image jetpackUI;
    [SerializeField] private MainScreenManager mainScreenManager;

    void Awake()
    {
        skateboardLevel = PlayerPrefs.GetInt("SkateLvl", 0);
        jetpackLevel = PlayerPrefs.GetInt("PlaneLvl", 0);

        // Level 3 gives a fill of 3 / 5f = 0.6; the float divisor avoids integer division, which
        // would give 0.
        skateboardUI.fillAmount = skateboardLevel / 5f;
        jetpackUI.fillAmount = jetpackLevel / 5f;
    }

    public void TryToUpgradeSkateboard()
    {
        // 5 is the cap; at the cap no coins are requested.
        if (skateboardLevel < 5)
        {
            mainScreenManager.DecrementCoins(10000, UpgradeSkateboard);
        }
    }

    public void TryToUpgradeJetpack()
    {
        if (jetpackLevel < 5)
        {
            mainScreenManager.DecrementCoins(10000, UpgradeJetpack);
        }
    }

    void UpgradeSkateboard()
    {
        skateboardLevel++;
        skateboardUI.fillAmount = skateboardLevel / 5f;
    }

    void UpgradeJetpack()
    {
        jetpackLevel++;
        jetpackUI.fillAmount = jetpackLevel / 5f;
    }

    void OnDisable()
    {
        Save();
    }

    private void OnApplicationPause(bool pauseStatus)
    {
        if (pauseStatus)
        {
            Save();
        }
    }

    void Save()
    {
        PlayerPrefs.SetInt("SkateLvl", skateboardLevel);
        PlayerPrefs.SetInt("PlaneLvl", jetpackLevel);
        PlayerPrefs.SetInt("Coin", PlayerData.instance.currentData["Coin"]);
    }
}
