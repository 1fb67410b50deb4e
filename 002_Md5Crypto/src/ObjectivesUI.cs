// Game class missing from the shipped scripts, written from its callers: opens the farm's
// objectives panel when the cow comes to a pen whose objectives are not met yet.
using UnityEngine;

/// <summary>
/// Lazily created singleton; UIManager hands it the objectives panel in Awake.
/// </summary>
public class ObjectivesUI
{
    private static ObjectivesUI objectivesUI;

    public static ObjectivesUI Instance
    {
        get
        {
            if (objectivesUI == null)
                objectivesUI = new ObjectivesUI();
            return objectivesUI;
        }
    }

    private GameObject objectivesScreen;

    private ObjectivesUI() { }

    public void Init(GameObject objectivesScreen)
    {
        this.objectivesScreen = objectivesScreen;
    }

    /// <summary>
    /// Uses UIManager's own toggle, so the panel opens as from its arrow: time stops and the counts
    /// are refreshed. A panel already open (not parked above the screen) is left as it is.
    /// </summary>
    public void ShowWhenEnteringPen()
    {
        if (objectivesScreen.GetComponent<RectTransform>().anchoredPosition.y > 0)
        {
            UIManager.instance.ToggleObjectiveUI();
        }
    }
}
