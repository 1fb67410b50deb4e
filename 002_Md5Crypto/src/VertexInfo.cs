using UnityEngine;

/// <summary>
    /// Just for check Mid Point info
    /// </summary>
public class VertexInfo : MonoBehaviour 
{
    /// <summary>
    /// Links a vertex to its midpoint and its opposite-side point.
    /// </summary>
    public GameObject ConnectedMidPoint;
    public GameObject OtherSidePoint;
}
