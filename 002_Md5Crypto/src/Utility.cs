// Game class missing from the shipped scripts, written from its callers: the shared tuning values,
// waits and layer masks of the farm and the pens, plus two angle helpers.
using UnityEngine;

/// <summary>
/// Lazily created singleton, like PlayerData. The tuning values below are plain defaults: no
/// caller or scene gives them.
/// </summary>
public class Utility
{
    private static Utility utility;

    public static Utility instance
    {
        get
        {
            if (utility == null)
                utility = new Utility();
            return utility;
        }
    }

    // Layer masks handed over by FarmModeManager and MissionManager.
    public int cameraObstacles;
    public int playerObstacles;
    public int objectsThatCanStopFrontHit;

    // Intruders, throwers, vehicles and power-ups appear or jump only this far from the cow, just
    // out of the camera's view.
    public float cameraBounds = 50f;
    // Clouds move this much per physics step while the plane hovers.
    public float cloudsMovementSpeed = 0.5f;
    // Health runs from 0 to 1000.
    public int medPackBaseValue = 200;

    public float playerMovementSpeed = 10f;
    // Degrees per physics step; the hideout turn never goes slower.
    public float minRotationSpeed = 2f;
    public float runAnimationSpeed = 2f;
    public float idleAnimationSpeed = 1f;
    public float hitAnimationSpeed = 1f;
    public float dieAnimationSpeed = 1f;

    // Power-up time is base seconds times factor; the factor turns seconds into the units the cow
    // counts per physics step at 50 steps a second (0.8 per step for the plane, 0.1 for the
    // skateboard). Each upgrade level adds the base time again.
    public float jetpackBaseValue = 10f;
    public float jetpackFactor = 40f;
    public float skateboardBaseValue = 10f;
    public float skateboardFactor = 5f;

    // Seconds.
    public float cowDungTime = 10f;
    public float intruderHoldTime = 3f;

    public string sceneToBeLoaded = "Main";
    public bool shouldLoadPenAfterWeaponSelection;

    public WaitForSeconds penEntryWaitTime;
    public WaitForSeconds dieTime;
    public WaitForSeconds enemySpawningCallGap;
    public WaitForSeconds minShootingTime;
    public WaitForSeconds enemyRespawnTime;

    // Seconds for the waits above.
    private float penEntrySeconds = 3f;
    private float dieSeconds = 1.5f;
    private float enemySpawningGapSeconds = 2f;
    private float minShootingSeconds = 2f;
    private float enemyRespawnSeconds = 5f;

    private Utility()
    {
        penEntryWaitTime = new WaitForSeconds(penEntrySeconds);
        dieTime = new WaitForSeconds(dieSeconds);
        enemySpawningCallGap = new WaitForSeconds(enemySpawningGapSeconds);
        minShootingTime = new WaitForSeconds(minShootingSeconds);
        enemyRespawnTime = new WaitForSeconds(enemyRespawnSeconds);
    }

    /// <summary>
    /// The pens pass only the camera mask. No script reads the enemy layer.
    /// </summary>
    public void Init(int cameraObstacles, int playerObstacles = 0, int enemyLayer = 0, int frontHitStopPlayer = 0)
    {
        this.cameraObstacles = cameraObstacles;
        this.playerObstacles = playerObstacles;
        objectsThatCanStopFrontHit = frontHitStopPlayer;
    }

    /// <summary>
    /// Folds an angle into -180..180, the short way round: 270 becomes -90.
    /// </summary>
    public float Acute(float angle)
    {
        angle %= 360f;
        if (angle > 180f)
            angle -= 360f;
        else if (angle < -180f)
            angle += 360f;
        return angle;
    }

    /// <summary>
    /// Maps an angle into 0..360, the range of eulerAngles: -90 becomes 270.
    /// </summary>
    public float ValueInPositiveCoordinates(float angle)
    {
        angle %= 360f;
        if (angle < 0f)
            angle += 360f;
        return angle;
    }
}
