/*
 * Clears the player's power-up first, then asks the UI to reposition the player after the screen
 * flash.
 */
using UnityEngine;

public class FlashScreen : MonoBehaviour {

    #region Non-Inspector Variables
    #endregion

    #region Other Public methods

    /// <summary>
    /// AnimationProperty
    /// </summary>
    public void RepositionPlayer()
    {
        PlayerFarmMode.instance.ChangePowerupState(PowerupState.NoPowerup);
        UIManager.instance.RepositionAfterFlashingScreen();        
    }

    #endregion
}
