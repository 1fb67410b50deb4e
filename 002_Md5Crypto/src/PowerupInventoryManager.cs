/*
 * Manages two five-level upgrades, skateboard and jetpack, whose levels are stored in PlayerPrefs
 * under SkateLvl and PlaneLvl and default to 1. Each level sets a fill bar and a price label. An
 * upgrade reads its cost back from that label and spends coins through DecrementCoins; on success
 * it raises, saves and redisplays the level. A button becomes non-interactable once its level
 * reaches 5.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class PowerupInventoryManager : MonoBehaviour
{
    public Image skateFillBar, jetSkillBar;
    public Text CurrentSkatePrice, CurrentJetPrice;
    public GameObject PopUp;

    public Button Jetpack, SkateBoard;

    public int skateLevel = 1, jetLevel = 1;



    void Start()
    {
        if (PlayerPrefs.HasKey("SkateLvl"))
        {
            skateLevel = PlayerPrefs.GetInt("SkateLvl");
        }

        if (PlayerPrefs.HasKey("PlaneLvl"))
        {
            jetLevel = PlayerPrefs.GetInt("PlaneLvl");
        }

        UpdateBars();
        DisableButtons();
        UpdatePricing();
    }
    /// <summary>
    /// Levels are written with each purchase, and again when the object is disabled.
    /// </summary>
    void OnDisable()
    {
        PlayerPrefs.SetInt("SkateLvl", skateLevel);
        PlayerPrefs.SetInt("PlaneLvl", jetLevel);
    }

    void UpdateBars()
    {
        // Each level fills a fifth of the bar: level 1 shows 0.2 and level 5 shows a full bar.
        skateFillBar.fillAmount = skateLevel * 0.2f;
        jetSkillBar.fillAmount = jetLevel * 0.2f;
    }

    void UpdatePricing()
    {
        var skateInt = skateLevel;

        // Levels outside 1 to 5 match no case and leave the label's previous text.
        switch (skateInt)
        {
            case 1:
                CurrentSkatePrice.text = "10000";
                break;
            case 2:
                CurrentSkatePrice.text = "20000";
                break;
            case 3:
                CurrentSkatePrice.text = "30000";
                break;
            case 4:
                CurrentSkatePrice.text = "50000";
                break;
            case 5:
                CurrentSkatePrice.text = "Max";
                break;
        }


        var jetInt = jetLevel;

        switch (jetInt)
        {
            case 1:
                CurrentJetPrice.text = "10000";
                break;
            case 2:
                CurrentJetPrice.text = "20000";
                break;
            case 3:
                CurrentJetPrice.text = "30000";
                break;
            case 4:
                CurrentJetPrice.text = "50000";
                break;
            case 5:
                CurrentJetPrice.text = "Max";
                break;
        }
    }

    public void UpgradeJet()
    {
        if (jetLevel < 5)
        {

            var price = 0;

            // The label text is the price source. For example, level 2 reads 20000; after a
            // successful purchase the level is 3, the label shows 30000 and the bar is at 0.6.
            int.TryParse(CurrentJetPrice.text, out price);

            if (price != 0)
            {
                DecrementCoins(price, () => {
                    jetLevel++;
                    PlayerPrefs.SetInt("PlaneLvl", jetLevel);
                    UpdatePricing();
                    UpdateBars();
                });


            }
            else
            {
                // Reached when the label does not parse to a nonzero number.
                PrineRiaLog.LogError("Some Error occured");
            }
        }

        // DecrementCoins runs its callback before returning, so a purchase that reaches level 5
        // disables the button here.
        DisableButtons();
    }

    public void UpgradeSkate()
    {
        if (skateLevel < 5)
        {
            var price = 0;

            int.TryParse(CurrentSkatePrice.text, out price);


            if (price != 0)
            {
                DecrementCoins(price, () => {
                    skateLevel++;
                    PlayerPrefs.SetInt("SkateLvl", skateLevel);
                    UpdatePricing();
                    UpdateBars();
                });


            }
            else
            {
                PrineRiaLog.LogError("Some Error occured");
            }
        }

        DisableButtons();
    }

    public void DisableButtons()
    {
        if (jetLevel == 5)
        {
            Jetpack.interactable = false;
        }

        if (skateLevel == 5)
        {
            SkateBoard.interactable = false;
        }
    }

    public void DecrementCoins(int value, Action success)
    {
        // An equal balance is enough; the callback runs before the coin display and the saved Coin
        // value are updated.
        if (PlayerData.instance.currentData["Coin"] >= value)
        {
            PlayerData.instance.currentData["Coin"] -= value;
            success();
            UIManager.instance.UpdateUI("Coin", PlayerData.instance.currentData["Coin"]);
            PlayerPrefs.SetInt("Coin", PlayerData.instance.currentData["Coin"]);
        }
        else
        {
            PrineRiaLog.Log("Dont have enough coins");
            // With too few coins nothing is spent and the assigned popup is shown.
            PopUp.SetActive(true);
        }
    }
}
