// Game class missing from the shipped scripts, written from its callers: keeps the pen mission's
// camera at its starting offset from the cow (MissionManager moves it each physics step while the
// cow lives), until the mission is over.
using UnityEngine;

public class CameraManagerMissionMode
{
    private static CameraManagerMissionMode cameraManager;

    private Transform cameraTransform;
    private Transform player;
    private Vector3 offset;

    private CameraManagerMissionMode() { }

    public static CameraManagerMissionMode instance
    {
        get
        {
            if (cameraManager == null)
                cameraManager = new CameraManagerMissionMode();
            return cameraManager;
        }
    }

    public void Start()
    {
        cameraTransform = Camera.main.transform;
        player = GameObject.FindWithTag("Player").transform;
    }

    public void Init()
    {
        offset = cameraTransform.position - player.position;
    }

    public void Move()
    {
        // The win sequence takes the camera over once the game is over.
        if (penMode.instance != null && penMode.instance.isGameOver)
            return;
        cameraTransform.position = player.position + offset;
    }
}
