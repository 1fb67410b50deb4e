// Game type missing from the shipped scripts, written from its callers: where the cow starts for a
// pen (an inspector entry of FarmModeManager.playerSpawnPoints).
using UnityEngine;

[System.Serializable]
public class PlayerSpawnPoint
{
    public Vector3 position;
    public Vector3 eulerAngles;
    public Transform zone;
}
