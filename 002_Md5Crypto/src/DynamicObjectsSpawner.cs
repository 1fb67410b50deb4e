// Game class missing from the shipped scripts, written from its caller: places the farm's loose
// physics objects (the carts, barrels and boxes the cow knocks over or breaks).
using UnityEngine;

/// <summary>
/// Lazily created singleton; FarmModeManager calls Init first thing on every farm load. Each child
/// of the object tagged "DynamicObjectsParent" is a spot that gets one of the prefabs under
/// Resources "Prefabs/DynamicObjects", picked at random.
/// </summary>
public class DynamicObjectsSpawner
{
    private static DynamicObjectsSpawner spawner;

    public static DynamicObjectsSpawner instance
    {
        get
        {
            if (spawner == null)
                spawner = new DynamicObjectsSpawner();
            return spawner;
        }
    }

    private DynamicObjectsSpawner() { }

    public void Init()
    {
        GameObject[] prefabs = Resources.LoadAll<GameObject>("Prefabs/DynamicObjects");
        if (prefabs.Length == 0)
            return;

        Transform spots = GameObject.FindWithTag("DynamicObjectsParent").transform;
        for (int i = 0; i < spots.childCount; i++)
        {
            Transform spot = spots.GetChild(i);
            Object.Instantiate(prefabs[Random.Range(0, prefabs.Length)], spot.position, spot.rotation, spot);
        }
    }
}
