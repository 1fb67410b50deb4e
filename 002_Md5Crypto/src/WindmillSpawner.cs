// Game class missing from the shipped scripts, written from its caller: puts a rotor on each
// windmill of the farm.
using UnityEngine;

/// <summary>
/// Lazily created singleton; FarmModeManager calls Init once the cow is placed. Each child of the
/// object tagged "Windmills" is the hub of a windmill tower; it gets the Resources
/// "Prefabs/Windmill" rotor, which WindmillRotator then turns.
/// </summary>
public class WindmillSpawner
{
    private static WindmillSpawner spawner;

    public static WindmillSpawner instance
    {
        get
        {
            if (spawner == null)
                spawner = new WindmillSpawner();
            return spawner;
        }
    }

    private WindmillSpawner() { }

    public void Init()
    {
        GameObject rotor = Resources.Load<GameObject>("Prefabs/Windmill");
        Transform hubs = GameObject.FindWithTag("Windmills").transform;
        for (int i = 0; i < hubs.childCount; i++)
        {
            Transform hub = hubs.GetChild(i);
            WindmillRotator.Instance.Add(Object.Instantiate(rotor, hub.position, hub.rotation, hub).transform);
        }
    }
}
