// Game class missing from the shipped scripts, written from its callers: chooses the farm camera's
// view by setting what CameraFollower follows.
using UnityEngine;

/// <summary>
/// Lazily created singleton; FarmModeManager calls Start and then Init by hand, after the player's.
/// The usual view is FarmModeManager.cameraTarget, a pose behind the cow. Its children "TopView"
/// (above the cow, used while an obstacle hides the cow) and "JetpackView" (for the plane) are the
/// other two views.
/// </summary>
public class CameraManagerFarmMode
{
    private static CameraManagerFarmMode cameraManager;

    public static CameraManagerFarmMode instance
    {
        get
        {
            if (cameraManager == null)
                cameraManager = new CameraManagerFarmMode();
            return cameraManager;
        }
    }

    private CameraFollower follower;
    private Transform player;
    private Transform backView;
    private Transform topView;
    private Transform jetpackView;

    private CameraManagerFarmMode() { }

    /// <summary>
    /// Runs in FarmModeManager's Awake, perhaps before the camera's own Awake, so the camera is
    /// looked up rather than read from CameraFollower.instance.
    /// </summary>
    public void Start()
    {
        follower = Object.FindObjectOfType<CameraFollower>();
        player = PlayerFarmMode.instance.transform;
    }

    public void Init()
    {
        backView = FarmModeManager.instance.cameraTarget.transform;
        topView = backView.Find("TopView");
        jetpackView = backView.Find("JetpackView");
        follower.target = backView;
    }

    /// <summary>
    /// Only the line from the cow to the back view is tested, so the choice does not flicker
    /// while the camera is up in the top view.
    /// </summary>
    public void CheckIfPlayerIsHidden()
    {
        Vector3 toCamera = backView.position - player.position;
        bool isHidden = Physics.Raycast(player.position, toCamera.normalized, toCamera.magnitude, Utility.instance.cameraObstacles);
        follower.target = isHidden ? topView : backView;
    }

    public void SwitchToBackView()
    {
        follower.target = backView;
    }

    public void SwitchToJetpackView()
    {
        follower.target = jetpackView;
    }
}
