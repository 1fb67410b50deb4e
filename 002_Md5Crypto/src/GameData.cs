// Game class missing from the shipped scripts, written from its callers: the player's progress as
// saved on the game server (JsonUtility; HomeUIManager, SceneLoader and penMode fill it,
// HomeUIManager restores from it).
using System;
using System.Collections.Generic;

[Serializable]
public class GameData
{
    public List<int> weaponsPurchased;
    public int[] weaponsEquipped;
    public int[] currentAmmo;
    public int totalCoins;
    public List<int> accessories;
    // [0] skateboard level, [1] jetpack level, [2] unused.
    public int[] powerUpLevel;
    // [0] the pen level (PenUnlockingManager.penLevel).
    public List<int> penUnlock;
    // Best time of each of the 20 pens.
    public List<float> penTime;
}
