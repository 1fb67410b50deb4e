/*
 * Stores references to the left and right points it links.
 */
using UnityEngine;

public class MidPointInfo : MonoBehaviour 
{
    public GameObject ConnectedLeftPoint;
    public GameObject ConnectedRightPoint;
}
