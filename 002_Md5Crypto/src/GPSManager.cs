// Game class missing from the shipped scripts, written from its callers: the GPS arrow over the cow
// that points the way to the current pen.
using UnityEngine;

/// <summary>
/// Lazily created singleton; FarmModeManager calls Init once the pens are set up and
/// UpdateGPSDirection every physics step of play. The arrow is the cow's child "GPSArrow". It shows
/// while the current pen's gate is open, however it was opened (objectives met, bought, cleared
/// before), or once EnableGPSExplicitly is called; it turns toward the current pen's marker and takes
/// a GPSArrowColors colour telling whether the pen lies above, below or level with the cow.
/// </summary>
public class GPSManager
{
    private static GPSManager gpsManager;

    public static GPSManager instance
    {
        get
        {
            if (gpsManager == null)
                gpsManager = new GPSManager();
            return gpsManager;
        }
    }

    private Transform player;
    private Transform arrow;
    private Renderer arrowRenderer;
    private Transform pen;
    private bool isEnabledExplicitly;
    // Height difference, in units, within which the pen counts as level with the cow; the farm's
    // platforms lie about 18 units apart.
    private float levelHeight = 5f;

    private GPSManager() { }

    public void Init()
    {
        player = PlayerFarmMode.instance.transform;
        arrow = player.Find("GPSArrow");
        arrowRenderer = arrow.GetComponent<Renderer>();
        pen = FarmModeManager.instance.Marker[PenUnlockingManager.instance.currentPen].transform;
        isEnabledExplicitly = false;
        arrow.gameObject.SetActive(!PenUnlockingManager.instance.IsPenAvailableForUnlocking);
    }

    public void EnableGPSExplicitly()
    {
        isEnabledExplicitly = true;
        arrow.gameObject.SetActive(true);
    }

    public void UpdateGPSDirection()
    {
        arrow.gameObject.SetActive(isEnabledExplicitly || !PenUnlockingManager.instance.IsPenAvailableForUnlocking);
        if (!arrow.gameObject.activeSelf)
            return;

        arrow.LookAt(new Vector3(pen.position.x, arrow.position.y, pen.position.z));

        float height = pen.position.y - player.position.y;
        GPSArrowColors colors = GPSArrowColors.instance;
        if (height > levelHeight)
            arrowRenderer.material.color = colors.arrowUpColor;
        else if (height < -levelHeight)
            arrowRenderer.material.color = colors.arrowDownColor;
        else
            arrowRenderer.material.color = colors.arrowSameHeightColor;
    }
}
