// Game class missing from the shipped scripts, written from its callers: the shields bought and
// whether one is equipped, kept as JSON in PlayerPrefs "ShieldStatus" (penMode drops it after each
// mission). Instance holds the loaded status in shieldStatus.
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class ShieldStatus
{
    private static ShieldStatus instance;

    public List<int> ShieldBought = new List<int>();
    public bool ShieldEquipped;

    // Only set on Instance.
    [NonSerialized]
    public ShieldStatus shieldStatus;

    public static ShieldStatus Instance
    {
        get
        {
            if (instance == null)
                instance = new ShieldStatus();
            return instance;
        }
    }

    public bool isSheildEquipped
    {
        get { return shieldStatus != null && shieldStatus.ShieldEquipped; }
    }

    /// <summary>
    /// The saved status, or null when none is saved.
    /// </summary>
    public ShieldStatus GetShieldStatus()
    {
        string json = PlayerPrefs.GetString("ShieldStatus");
        return string.IsNullOrEmpty(json) ? null : JsonUtility.FromJson<ShieldStatus>(json);
    }

    public void OnShieldBought(int armerNumber)
    {
        if (!shieldStatus.ShieldBought.Contains(armerNumber))
            shieldStatus.ShieldBought.Add(armerNumber);
        Save();
    }

    /// <summary>
    /// The equipped shield moves to the front of ShieldBought, where ShieldManager looks for it.
    /// </summary>
    public void OnShieldEquipped(int armerNumber)
    {
        shieldStatus.ShieldBought.Remove(armerNumber);
        shieldStatus.ShieldBought.Insert(0, armerNumber);
        shieldStatus.ShieldEquipped = true;
        Save();
    }

    private void Save()
    {
        PlayerPrefs.SetString("ShieldStatus", JsonUtility.ToJson(shieldStatus));
    }
}
