// Game class missing from the shipped scripts, written from its callers: the accessory the player
// has equipped (index into AccessoriesScreen's list, 0 = none), kept in PlayerPrefs.
using UnityEngine;

public class AccessoryInfo
{
    private static AccessoryInfo accessoryInfo;

    public int accessory;

    private AccessoryInfo()
    {
        accessory = PlayerPrefs.GetInt("EquippedAccessory", 0);
    }

    public static AccessoryInfo instance
    {
        get
        {
            if (accessoryInfo == null)
                accessoryInfo = new AccessoryInfo();
            return accessoryInfo;
        }
    }

    public void Save()
    {
        PlayerPrefs.SetInt("EquippedAccessory", accessory);
    }
}
