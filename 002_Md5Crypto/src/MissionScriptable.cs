/*
 * Asset describing one mission: its number, coin and gem unlock costs, and time thresholds for one
 * to three stars.
 */
using UnityEngine;


[CreateAssetMenu(fileName = "Data", menuName = "Mission/New Mission", order = 1)]
public class MissionScriptable : ScriptableObject {


    public int missionNumber = 1;
    public int coinsToUnlock = 100;

    public int gemsToUnlock = 10;

    public float oneStarTime = 180;
    public float twoStarTime = 120;
    public float threeStarTime = 60;

    
}
