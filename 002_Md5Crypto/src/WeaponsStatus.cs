// Game class missing from the shipped scripts, written from its callers: the player's guns for the
// pen missions: guns bought, the gun equipped in each of the five slots (-1 = empty) and the ammo
// of each of the 25 guns; kept as JSON in PlayerPrefs "WeaponStatus".
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class WeaponsStatus
{
    public static WeaponsStatus Instance;

    public List<int> weaponsBought;
    public int[] weaponsEquipped;
    public int[] currentAmmo;

    /// <summary>
    /// A new player owns gun 0, equipped in slot 0, with 100 rounds.
    /// </summary>
    public WeaponsStatus()
    {
        weaponsBought = new List<int> { 0 };
        weaponsEquipped = new int[] { 0, -1, -1, -1, -1 };
        currentAmmo = new int[25];
        currentAmmo[0] = 100;
    }

    public static WeaponsStatus getInstance()
    {
        if (Instance == null)
            initWeaponStatusClass();
        return Instance;
    }

    /// <summary>
    /// (Re)loads the status saved in PlayerPrefs, or starts a new one.
    /// </summary>
    public static void initWeaponStatusClass()
    {
        string json = PlayerPrefs.GetString("WeaponStatus");
        Instance = string.IsNullOrEmpty(json) ? new WeaponsStatus() : JsonUtility.FromJson<WeaponsStatus>(json);
    }

    /// <summary>
    /// Sets the gun's ammo and saves. An id outside the 25 guns (an empty slot's -1) is ignored.
    /// </summary>
    public void AmmoUpdated(int weaponId, int ammo)
    {
        if (weaponId < 0 || weaponId >= currentAmmo.Length)
            return;
        currentAmmo[weaponId] = ammo;
        PlayerPrefs.SetString("WeaponStatus", JsonUtility.ToJson(this));
    }

    public int GetAmmo(int weaponId)
    {
        return currentAmmo[weaponId];
    }

    public int GetCurrentAmmo(int weaponId)
    {
        return GetAmmo(weaponId);
    }

    /// <summary>
    /// 1 for the guns held two at a time (two models in WeaponControllerMissionMode: ids 0 to 7, 15
    /// and 19), 0 for the others.
    /// </summary>
    public int GetAnimationCategory(int weaponId)
    {
        return (weaponId >= 0 && weaponId <= 7) || weaponId == 15 || weaponId == 19 ? 1 : 0;
    }
}
