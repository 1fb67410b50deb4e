/*
 * Holds enemy spawning settings (gap, cap, prefabs, parent, data, player body, camera bounds),
 * hidden in the Inspector, and has no behaviour of its own.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using DG.Tweening;
public class EnemyManager : MonoBehaviour
{

    [HideInInspector]
    public float enemySpawnGap;
    [HideInInspector]
    public int maxEnemies;
    [HideInInspector]
    public GameObject[] enemyPrefabs;
    [HideInInspector]
    public Transform enemiesParent;
    [HideInInspector]
    public EnemyData enemyData;
    [HideInInspector]
    public Rigidbody player;
    [HideInInspector]
    public float cameraBounds;



}
