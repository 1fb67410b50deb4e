// Game class missing from the shipped scripts, written from its callers: the scene data the farm's
// intruders need (the heights they walk at and where hideouts send them).
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Sits in the farm scene; it is ready from Awake, before EnemyManagerFarmMode needs it.
/// distractionPoints holds one parent per hideout, in hideout index order ("Field0", "Field1", ...);
/// the children of each parent are the places intruders run to while the cow hides there.
/// </summary>
public class EnemyData : MonoBehaviour
{
    public static EnemyData instance;

    // Heights of the platforms the intruders walk on.
    public List<float> possibleEnemyHeights = new List<float>();
    public Transform[] distractionPoints = new Transform[0];

    [HideInInspector]
    public List<List<Vector3>> distractedDestinations;

    void Awake()
    {
        instance = this;
        distractedDestinations = new List<List<Vector3>>();
        foreach (Transform hideout in distractionPoints)
        {
            List<Vector3> points = new List<Vector3>();
            for (int i = 0; i < hideout.childCount; i++)
            {
                points.Add(hideout.GetChild(i).position);
            }
            distractedDestinations.Add(points);
        }
    }
}
