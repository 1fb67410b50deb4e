// Game class missing from the shipped scripts, written from its callers: chooses the farm camera's
// view by posing the camera target that CameraFollower follows.
using UnityEngine;

/// <summary>
/// Lazily created singleton; FarmModeManager calls Start and then Init by hand, after the player's.
/// FarmModeManager.cameraTarget rides with the cow; each view is a CameraState, the target's pose
/// relative to the cow. The back view is the pose the scene gives the target; the top view looks
/// down on the cow while an obstacle hides it; the jetpack view keeps the plane in sight.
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
    private Transform cameraTarget;
    private CameraState backView;
    private CameraState topView = new CameraState { position = new Vector3(0f, 30f, -5f), eulerAngles = new Vector3(80f, 0f, 0f) };
    private CameraState jetpackView = new CameraState { position = new Vector3(0f, 15f, -30f), eulerAngles = new Vector3(20f, 0f, 0f) };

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
        cameraTarget = FarmModeManager.instance.cameraTarget.transform;
        backView = new CameraState { position = cameraTarget.localPosition, eulerAngles = cameraTarget.localEulerAngles };
        follower.target = cameraTarget;
    }

    /// <summary>
    /// Only the line from the cow to the back view is tested, so the choice does not flicker
    /// while the camera is up in the top view.
    /// </summary>
    public void CheckIfPlayerIsHidden()
    {
        Vector3 toCamera = player.TransformPoint(backView.position) - player.position;
        bool isHidden = Physics.Raycast(player.position, toCamera.normalized, toCamera.magnitude, Utility.instance.cameraObstacles);
        SetView(isHidden ? topView : backView);
    }

    public void SwitchToBackView()
    {
        SetView(backView);
    }

    public void SwitchToJetpackView()
    {
        SetView(jetpackView);
    }

    private void SetView(CameraState view)
    {
        cameraTarget.localPosition = view.position;
        cameraTarget.localEulerAngles = view.eulerAngles;
    }
}
