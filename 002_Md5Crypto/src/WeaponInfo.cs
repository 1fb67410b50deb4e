// Game class missing from the shipped scripts, written from its callers: the weapon the player has
// equipped in the weapon shop (WeaponScreen's index: category * 5 + position), kept in PlayerPrefs.
using UnityEngine;

public class WeaponInfo
{
    private static WeaponInfo weaponInfo;

    public int weapon;

    private WeaponInfo()
    {
        weapon = PlayerPrefs.GetInt("EquippedWeapon", 0);
    }

    public static WeaponInfo instance
    {
        get
        {
            if (weaponInfo == null)
                weaponInfo = new WeaponInfo();
            return weaponInfo;
        }
    }

    public void Save()
    {
        PlayerPrefs.SetInt("EquippedWeapon", weapon);
    }
}
