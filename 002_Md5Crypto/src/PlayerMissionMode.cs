// Game class missing from the shipped scripts, written from its callers: the cow in a pen mission,
// made like PlayerFarmMode: one instance around the scene's "Player" object. It runs by the
// movement axes, turns toward where it runs unless the gun is aiming, spends a round per gun shot
// (EnemyFire.onFire, which nothing else sets), and dies with the "Cow Die" clip and the lose screen.
using UnityEngine;

public class PlayerMissionMode : Player
{
    private static PlayerMissionMode player;

    public bool die;
    public bool hit;
    public bool isAmmoFinished;

    private Animation animation;
    private InputManagerMissionMode inputManager;

    private PlayerMissionMode() { }

    public static PlayerMissionMode instance
    {
        get
        {
            if (player == null)
                player = new PlayerMissionMode();
            return player;
        }
    }

    /// <summary>
    /// The cow turns while a rotation button is held (bat hits count only then).
    /// </summary>
    public bool isCowRotating
    {
        get { return MissionManager.instance != null && (MissionManager.instance.LeftRot || MissionManager.instance.RightRot); }
    }

    /// <summary>
    /// Each mission starts with a living cow.
    /// </summary>
    public void Init()
    {
        die = false;
        hit = false;
        isAmmoFinished = false;
        animation = transform.GetComponent<Animation>();
        inputManager = InputManagerMissionMode.instance;
        // Each shot of a gun (not the bazooka, which spends its own round) spends one round before
        // FireBullet plays the muzzle flash.
        transform.GetComponent<EnemyFire>().onFire = () => WeaponControllerMissionMode.instance.AmmoUpdate();
    }

    public override void Move()
    {
        if (die)
            return;

        Vector3 direction = new Vector3(inputManager.horizontal, 0f, inputManager.vertical);
        if (direction.sqrMagnitude > 1f)
            direction = direction.normalized;
        rigidbody.velocity = new Vector3(direction.x * movementSpeed, rigidbody.velocity.y, direction.z * movementSpeed);

        if (direction.sqrMagnitude > 0.01f && (WeaponControllerMissionMode.instance == null || !WeaponControllerMissionMode.instance.AutoAim))
            rigidbody.MoveRotation(Quaternion.LookRotation(direction));
    }

    public void CowDie()
    {
        rigidbody.velocity = Vector3.zero;
        if (animation != null)
            animation.Play("Cow Die");
        penMode.instance.GameOverUI_Lose();
    }
}
