// Game class missing from the shipped scripts, written from its callers: reads the pen mission's
// controls each frame: the movement axes for the cow, and the shoot button
// (MissionManager.shooting), which fires the cow's gun at the gun's rate while AmmoUpdate lets it.
using UnityEngine;

public class InputManagerMissionMode
{
    private static InputManagerMissionMode inputManager;

    public float horizontal, vertical;

    // Seconds between two shots while the shoot button is held.
    private float fireInterval = 0.2f;
    private float nextFireTime;
    private EnemyFire playerFire;

    private InputManagerMissionMode() { }

    public static InputManagerMissionMode instance
    {
        get
        {
            if (inputManager == null)
                inputManager = new InputManagerMissionMode();
            return inputManager;
        }
    }

    public void Init()
    {
        horizontal = vertical = 0f;
        nextFireTime = 0f;
        playerFire = PlayerMissionMode.instance.transform.GetComponent<EnemyFire>();
    }

    public void GetInput()
    {
        horizontal = Input.GetAxis("Horizontal");
        vertical = Input.GetAxis("Vertical");

        WeaponControllerMissionMode weapons = WeaponControllerMissionMode.instance;
        if (MissionManager.instance.shooting && playerFire != null && weapons != null && weapons.ControlON && Time.time >= nextFireTime && weapons.AmmoUpdate(true))
        {
            nextFireTime = Time.time + fireInterval;
            playerFire.FireBullet();
        }
    }
}
