// Game class missing from the shipped scripts, written from its callers: one weapon of the weapon
// shop (WeaponScreen's inspector lists), like Accessory.
using System;
using UnityEngine;

[Serializable]
public class Weapon
{
    public string name;
    public string cost;
    // Both are shown as fill amounts, so 0..1.
    public float damage;
    public float range;
    // The weapon's model on the shop's cow, shown while the weapon is selected.
    public GameObject weapon;
    public bool twoHanded;

    /// <summary>
    /// Shows the model and plays the cow's matching idle through the given callbacks.
    /// </summary>
    public void Set(Action oneHanded, Action twoHandedAnimation)
    {
        if (weapon != null)
            weapon.SetActive(true);

        if (twoHanded)
            twoHandedAnimation();
        else
            oneHanded();
    }

    public void Reset()
    {
        if (weapon != null)
            weapon.SetActive(false);
    }
}
