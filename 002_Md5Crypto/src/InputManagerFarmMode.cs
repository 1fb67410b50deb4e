// Game class missing from the shipped scripts, written from its callers: turns the player's touch
// into the cow's steering.
using UnityEngine;

/// <summary>
/// Lazily created singleton; FarmModeManager calls Init by hand and GetInput every frame of play.
/// Holding the left half of the screen turns the cow left, the right half turns it right; the first
/// touch counts, or the mouse button in the editor.
/// </summary>
public class InputManagerFarmMode
{
    private static InputManagerFarmMode inputManager;

    public static InputManagerFarmMode instance
    {
        get
        {
            if (inputManager == null)
                inputManager = new InputManagerFarmMode();
            return inputManager;
        }
    }

    /// <summary>
    /// Set by the steering step of the tutorial; that step ends once the player has turned both
    /// ways.
    /// </summary>
    public bool isTutorialActive;

    private PlayerFarmMode player;
    private bool hasTurnedLeft;
    private bool hasTurnedRight;

    private InputManagerFarmMode() { }

    public void Init()
    {
        player = PlayerFarmMode.instance;
        isTutorialActive = hasTurnedLeft = hasTurnedRight = false;
    }

    public void GetInput()
    {
        float direction = 0f;
        if (Input.touchCount > 0)
        {
            direction = Input.GetTouch(0).position.x < Screen.width / 2f ? -1f : 1f;
        }
        else if (Input.GetMouseButton(0))
        {
            direction = Input.mousePosition.x < Screen.width / 2f ? -1f : 1f;
        }
        player.rotationDirection = direction;

        if (isTutorialActive)
        {
            hasTurnedLeft |= direction < 0f;
            hasTurnedRight |= direction > 0f;
            if (hasTurnedLeft && hasTurnedRight)
            {
                isTutorialActive = false;
                TutorialManager.instance.Next();
            }
        }
    }
}
