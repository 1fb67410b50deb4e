// Game class missing from the shipped scripts, written from its callers: drops the coins that
// knocked-out intruders and broken obstacles leave behind.
using UnityEngine;

/// <summary>
/// Lazily created singleton; FarmModeManager calls Init on every farm load. The coins are the farm's
/// collectible coin (the same prefab and parent PlayerData uses), picked up by the cow's "Coin"
/// trigger.
/// </summary>
public class CoinSpawner
{
    private static CoinSpawner coinSpawner;

    public static CoinSpawner instance
    {
        get
        {
            if (coinSpawner == null)
                coinSpawner = new CoinSpawner();
            return coinSpawner;
        }
    }

    private GameObject coinPrefab;
    private Transform coinsParent;
    // Units from the drop point to the ring a burst of coins lands on.
    private float burstRadius = 5f;

    private CoinSpawner() { }

    public void Init()
    {
        coinPrefab = Resources.Load<GameObject>("Prefabs/Collectibles/Coin");
        coinsParent = GameObject.FindWithTag("CoinsParent").transform;
    }

    /// <summary>
    /// One coin lands on the point; several are spread evenly on a ring around it.
    /// </summary>
    public void SpawnCoins(Vector3 position, int count = 1)
    {
        for (int i = 0; i < count; i++)
        {
            Vector3 offset = Vector3.zero;
            if (count > 1)
            {
                offset = Quaternion.Euler(0f, i * 360f / count, 0f) * Vector3.forward * burstRadius;
            }
            Object.Instantiate(coinPrefab, position + offset, Quaternion.Euler(0f, Random.Range(0f, 360f), 0f), coinsParent);
        }
    }

    public void SpawnCoin(Vector3 position)
    {
        SpawnCoins(position, 1);
    }
}
