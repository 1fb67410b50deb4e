/*
 * Spawns barrel throwers at child anchor objects of this manager, choosing the free anchor nearest
 * the player that lies beyond the camera bounds, and moves an existing thrower to such an anchor
 * on request. Spawning waits for the tutorial to reach its last state, then ticks every 0.5 s
 * until the maximum count is reached. Occupied anchors are tracked in
 * currentBarrelThrowerPositions, and each thrower keeps its own anchor; SortListAccToDis rebuilds
 * the free list from these after every change.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class BarrelThrowerManager : MonoBehaviour
{
    public GameObject BarrelThrower;
    public List<GameObject> availablePositions = new List<GameObject>();
    public int MaxBarrelThrowerCount = 5;
    public int CurrentCount = 0;
    GameObject player;
    public static BarrelThrowerManager instance;
    List<GameObject> allPositions = new List<GameObject>();
    bool repositioningEnabled = false;
    public List<GameObject> currentBarrelThrowerPositions = new List<GameObject>();
    private void Awake()
    {
        instance = this;
    }
    /// <summary>
    /// Unity runs this Start as a coroutine: it polls each frame until the tutorial state reaches
    /// the last tutorial object index, then waits 0.5 s more.
    /// </summary>
    private IEnumerator Start()
    {
        while (PlayerPrefsManager.instance.tutorialState < UIManager.instance.tutorialObjects.Length - 1)
        {
            yield return null;
        }
        yield return new WaitForSeconds(0.5f);

        BarrelThrower = Resources.Load("Prefabs/BarrelThrower") as GameObject;
        player = GameObject.FindWithTag("Player");
        // Every direct child of this manager is a spawn anchor.
        for (int i=0; i<transform.childCount; i++)
        {
            availablePositions.Add(transform.GetChild(i).gameObject);
            allPositions.Add(transform.GetChild(i).gameObject);
        }
        SortListAccToDis();
        InvokeRepeating("SpawnEnemy", 0.5f, 0.5f);
    }
    void SpawnEnemy()
    {
        // Once the maximum is reached, spawning stops, but the 0.5 s tick keeps running and only
        // sets repositioningEnabled.
        if (CurrentCount > MaxBarrelThrowerCount - 1)
        {
            repositioningEnabled = true;
            return;
        }
        // Index 0 is the nearest free anchor outside the camera bounds after sorting. While the
        // filter has emptied the list, the tick spawns nothing.
        if (availablePositions.Count == 0)
            return;
        GameObject barrelThrower = Instantiate(BarrelThrower, availablePositions[0].transform.position, Quaternion.identity);
        currentBarrelThrowerPositions.Add(availablePositions[0]);
        barrelThrower.GetComponent<EnemyBarrelThrower>().currentAnchor = availablePositions[0];
        barrelThrower.transform.parent = availablePositions[0].transform;
        PrineRiaLog.LogError("Barrel thrower spawned");
        availablePositions.RemoveAt(0);
        CurrentCount++;
        SortListAccToDis();
    }
    public void RepositionBarrelthrower(GameObject _barrelThrower)
    {
        // The thrower's old anchor goes back into the free pool before sorting. It is left out
        // while within camera bounds, and it can also be chosen again as the new spot.
        GameObject oldAnchor = _barrelThrower.GetComponent<EnemyBarrelThrower>().currentAnchor;
        currentBarrelThrowerPositions.Remove(oldAnchor);
        availablePositions.Add(oldAnchor);
        SortListAccToDis();
        // If no anchor qualifies, the thrower stays put with its old currentAnchor, although that
        // anchor is no longer counted as occupied.
        if (availablePositions.Count > 0 && availablePositions[0] != null)
        {
            _barrelThrower.transform.position = availablePositions[0].transform.position;
            _barrelThrower.GetComponent<EnemyBarrelThrower>().currentAnchor = availablePositions[0];
            _barrelThrower.transform.parent = availablePositions[0].transform;
            currentBarrelThrowerPositions.Add(availablePositions[0]);
            availablePositions.RemoveAt(0);
        }

    }
    /// <summary>
    /// Lists the anchors no thrower holds, nearest first, leaving out those within cameraBounds of
    /// the player for now.
    /// </summary>
    void SortListAccToDis()
    {
        // Rebuilt from the children, not from the old list, so an anchor returns to it once it is
        // freed and far enough away.
        availablePositions = transform.Cast<Transform>().Select(t => t.gameObject).Except(currentBarrelThrowerPositions).
            OrderBy(x => (Vector3.Distance(player.transform.position, x.transform.position))).ToList().
            Where(x => ((Vector3.Distance(player.transform.position, x.transform.position)) > Utility.instance.cameraBounds)).ToList();

        // allPositions is filtered in place, so an anchor dropped while near the player stays out
        // of it.
        allPositions = allPositions.
            OrderBy(x => (Vector3.Distance(player.transform.position, x.transform.position))).ToList()
            .Where(x => ((Vector3.Distance(player.transform.position, x.transform.position)) > Utility.instance.cameraBounds)).ToList();
    }
}
public static class Extensions
{
    public static void ActiveDelayed(this GameObject obj, int seconds)
    {
        obj.SetActive(false);
    }
}
