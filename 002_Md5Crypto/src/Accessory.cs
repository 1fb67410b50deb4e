/*
 * Serializable record for one accessory: its shop name and cost text, its preview mesh and pose,
 * and how it changes the player.
 */
using UnityEngine;
[System.Serializable]
public class Accessory {
    public string name;
    public string cost;
    public Mesh mesh;
    public Material[] materials;
    public Vector3 eulerAngles;
    public Vector3 scale;
    public AccessoryType type;
    public GameObject accessory;
    public Texture playerTexture;
}
