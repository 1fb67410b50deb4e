// Game class missing from the shipped scripts, written from its callers: the main menu's coin
// purse, used by its shops (weapons, ammo, shields, accessories, power-ups).
using System;
using UnityEngine;

public class MainScreenManager : MonoBehaviour
{
    /// <summary>
    /// As PowerupInventoryManager.DecrementCoins: with enough coins they are deducted and saved, then
    /// onSuccess runs and the menu's coin label is refreshed; otherwise nothing changes and a
    /// popup says so.
    /// </summary>
    public void DecrementCoins(int amount, Action onSuccess)
    {
        if (PlayerData.instance.currentData["Coin"] >= amount)
        {
            PlayerData.instance.currentData["Coin"] -= amount;
            // Saved before UpdateCoins, which reloads the balance from PlayerPrefs.
            PlayerPrefs.SetInt("Coin", PlayerData.instance.currentData["Coin"]);
            onSuccess();
            if (HomeUIManager.instance != null)
                HomeUIManager.instance.UpdateCoins();
        }
        else
        {
            PrineRiaLog.Log("Dont have enough coins");
            SceneLoader.instance.ShowPopupWithSingleOption("You don't have enough coins!");
        }
    }
}
