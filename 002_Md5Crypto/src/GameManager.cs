using UnityEngine;

// ------------------------------------------------------------------
// Class
//
// Purpose: Base class encapsulating core functionality for game play.
// ------------------------------------------------------------------
public class GameManager : MonoBehaviour
{

    #region MonBehaviour Variables
    
    /// <summary>
    /// These are shared by game managers. FarmModeManager reads hideOutState every physics step.
    /// </summary>
    public HideOutState                hideOutState;
    public PlayerPrefsManager          playerPrefsManager;
    #endregion
    
}
