using UnityEngine;

/// <summary>
/// Holds the inspector colours for arrows pointing up, pointing down and at the same height; other
/// scripts reach them through the static instance.
/// </summary>
public class GPSArrowColors : MonoBehaviour {

    #region Unity Variables

    /// <summary>
    /// Arrow colors for GPS
    /// </summary>
    public Color arrowUpColor;
    public Color arrowDownColor;
    public Color arrowSameHeightColor;
    #endregion

    #region Non-inspector Variables

    /// <summary>
    /// Public instance to use GPSArrowColors class as a singleton
    /// </summary>
    public static GPSArrowColors instance;

    #endregion

    #region Unity API

    /// <summary>
    /// Initialisation of singleton
    /// </summary>
    void Awake()
    {
        instance                = this;
    }
    #endregion
}
