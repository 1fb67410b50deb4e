/*
 * Handles the farm-mode physics contacts and triggers of the object this component sits on,
 * branching on the other object's tag. Start caches the scene singletons and waits while
 * UIManager.instance.canLoadFarmviewTutorial is true, then Init reads the tutorial flags and
 * registers the starting zone. Contacts lead to zone tracking, obstacle smashing, enemy knockouts
 * while skateboarding or angry, pickups that hand off to Tweener callbacks, a water game over,
 * pen-gate prompts and field hideouts. First-time tutorials defer their action to a popup callback
 * that removes itself before acting. Two shared fields pace repeated physics callbacks:
 * canEnterPen stops pen prompts from repeating, and fieldCollidersParent marks the hideout in
 * progress.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The unity collision and trigger callbacks below are virtual, as are the four pickup callbacks,
/// so a subclass can replace any of these branches.
/// </summary>
public class CollisionManagerFarm : MonoBehaviour
{

    /// <summary>
    /// Zones are identified by their sibling index, so reordering this transform's siblings changes
    /// the number that Init registers.
    /// </summary>
    public Transform initalZone;
    private ZoneManager zoneManager;
    private FarmModeManager gameManager;
    public PlayerData playerData;
    /// <summary>
    /// The field whose hideout is in progress. Null means none is running. OnTriggerStay sets it,
    /// StopHideout clears it, and OnTriggerExit compares the exiting collider's transform against
    /// it.
    /// </summary>
    private Transform fieldCollidersParent;
    private PlayerFarmMode player;
    private UIManager uiManager;
    public CameraManagerFarmMode cameraManager;
    protected GameObject collectibleEffect;
    /// <summary>
    /// Each of these five flags is true only while its PlayerPrefs key is still 0 or missing.
    /// Showing the tutorial writes 1 to the key and clears the flag, so each tutorial appears at
    /// most once per saved profile.
    /// </summary>
    private bool shouldShowFieldTutorial;
    private bool shouldShowObstacleTutorial;
    private bool shouldShowSkateboardTutorial;
    private bool shouldShowJetpackTutorial;
    private bool shouldShowFrontHitTutorial;
    [SerializeField]
    private Animator poopButton;
    private Vector3 newPositionAfterJetpackLanding;
    [SerializeField]
    protected List<GameObject> playerObjects;
    /// <summary>
    /// Gates the pen-entry prompt. OnCollisionStay clears it after one prompt, so the popup is not
    /// repeated every physics step. OnCollisionExit or AllowPlayerToEnterPen sets it again.
    /// </summary>
    private bool canEnterPen;
    /// <summary>
    /// Assigned in Start, not Awake, so code that reads it before this component's first Start gets
    /// whatever value it held before.
    /// </summary>
    public static CollisionManagerFarm instance;
    private int elementsBetweenPlayerAndEnemy;
    /// <summary>
    /// Holds only the most recently created Tweener; each pickup overwrites it.
    /// </summary>
    protected Tweener tweener;
    /// <summary>
    /// Remembers the enemy that started the front-hit tutorial, so HitEnemy can strike it once the
    /// popup is dismissed.
    /// </summary>
    private Transform hitEnemy;
    public GameObject BulletHitParticleEffect;
    private GameObject ObjectHitParticle;
    private GameObject WaterSplashParticle;
    [HideInInspector]
    public GameObject ObjectHitBarrelthrower;
    public bool canRevive = true;

    /// <summary>
    /// Runs as a coroutine. The singleton lookups happen at once, but Init waits until the farmview
    /// tutorial flag turns false. Until Init runs, uiManager and the tutorial flags are unset.
    /// </summary>
    IEnumerator Start()
    {
        instance = this;
        canEnterPen = true;
        // Resources.Load paths are relative to a Resources folder and return null if the prefab is
        // absent; later Instantiate calls rely on these being found.
        collectibleEffect = Resources.Load<GameObject>("Prefabs/CollectibleEffect");
        ObjectHitParticle = Resources.Load<GameObject>("Prefabs/ObjectHitEffect");
        WaterSplashParticle = Resources.Load<GameObject>("Prefabs/WaterSplash");
        ObjectHitBarrelthrower = Resources.Load<GameObject>("Prefabs/ObjectHitEffectBT");
        cameraManager = CameraManagerFarmMode.instance;
        playerData = PlayerData.instance;
        player = PlayerFarmMode.instance;
        gameManager = FarmModeManager.instance;
        zoneManager = ZoneManager.instance;

        // Yields one frame per pass, polling the flag each frame rather than waiting for an event.
        while (UIManager.instance.canLoadFarmviewTutorial)
        {
            yield return null;
        }

        Init();
    }

    /// <summary>
    /// A PlayerPrefs key that is missing reads as the default 0, which sets its flag to true, so on
    /// a fresh profile every tutorial is pending.
    /// </summary>
    protected virtual void Init()
    {
        shouldShowFieldTutorial = PlayerPrefs.GetInt("HIDEOUTTUTORIAL", 0) == 0;
        shouldShowObstacleTutorial = PlayerPrefs.GetInt("OBSTACLE", 0) == 0;
        shouldShowSkateboardTutorial = PlayerPrefs.GetInt("SKATEBOARDTUTORIAL", 0) == 0;
        shouldShowJetpackTutorial = PlayerPrefs.GetInt("JETPACKTUTORIAL", 0) == 0;
        shouldShowFrontHitTutorial = PlayerPrefs.GetInt("FRONTHITTUTORIAL", 0) == 0;
        // Clearing the field reference lets a new hideout start after a restart of the mode.
        fieldCollidersParent = null;
        // zoneManager.Init runs before Add, so the starting zone is registered into a freshly
        // prepared manager.
        zoneManager.Init();
        zoneManager.Add(initalZone.GetSiblingIndex());
        uiManager = UIManager.instance;

    }

    /// <summary>
    /// Sets the pen-loading flag on Utility before asking UIManager to load the Main scene, then
    /// enables the WOF controller.
    /// </summary>
    public void SelectWeaponForPen()
    {
        Utility.instance.shouldLoadPenAfterWeaponSelection = true;
        uiManager.LoadScene("Main");
        WOFController.instance.EnableWOF();
    }

    /// <summary>
    /// Must be started with StartCoroutine. It yields whatever Utility.instance.penEntryWaitTime
    /// holds, then allows pen prompts again.
    /// </summary>
    public IEnumerator AllowPlayerToEnterPen()
    {
        yield return Utility.instance.penEntryWaitTime;
        canEnterPen = true;
    }

    protected virtual void OnCollisionEnter(Collision collision)
    {
        // While the tutorial flag is still set, every contact is ignored. This also keeps the
        // method from reaching uiManager before Init has assigned it.
        if(UIManager.instance.canLoadFarmviewTutorial)
        {
            return;
        }

        // When the jetpack may end and the contact is on layer 9, the pause button is restored and
        // the powerup is cleared. The tag switch below still runs for the same contact.
        if(player.CanEndJetPack && collision.gameObject.layer == 9)
        {
            uiManager.SetPauseButton(true);
            player.ChangePowerupState(PowerupState.NoPowerup);
            PowerupsManager.Instance.OnPowerupFinished();
        }
        switch (collision.gameObject.tag)
        {

            case "OutOfBoundsCollider":
                {
                    // Only acts while the game is Running. It stores the spawn point of the
                    // current pen as the place to return to, then starts the flash; the move
                    // itself is left to UIManager.
                    if (gameManager.gameState == GameState.Running)
                    {
                        uiManager.positionAfterFlashingScreen = gameManager.playerSpawnPoints[PenUnlockingManager.instance.currentPen].position;
                        PowerupsManager.Instance.OnPowerupFinished();
                        uiManager.Flash(true);


                    }
                    break;

                }

            case "Zone":
                {
                    // Zone contacts register the zone by sibling index, the same scheme used for
                    // initalZone.
                    zoneManager.Add(collision.transform.GetSiblingIndex());
                    break;
                }
            case "MovingObstacle":
                {
            
                    // The hit effect is destroyed after 0.7 seconds, and the obstacle is knocked
                    // away but not broken.
                    GameObject hitEffect = Instantiate<GameObject>(ObjectHitParticle, collision.transform.position, Quaternion.identity);
                    Destroy(hitEffect, 0.7f);
                        // The impulse direction is a random blend of the player's forward and up,
                        // normalised and scaled to 2500. For example, weights 0.5 and 0.5 give a
                        // 45-degree up-forward push of magnitude 2500. The collided object is
                        // expected to carry a Rigidbody.
                        collision.gameObject.GetComponent<Rigidbody>().AddForce((player.transform.forward*Random.Range(0,1f)+player.transform.up * Random.Range(0, 1f)).normalized * 2500, ForceMode.Impulse);
                        AudioController.instance.playSingleAudio3D(AudioController.instance.ObjectHit, collision.transform.position);
                    break;
                }
            case "ExplodingObstacle":
                {


                    // On the first smashable hit the obstacle tutorial popup shows once, and the
                    // smash still goes ahead in the same call.
                    if (shouldShowObstacleTutorial)
                    {
                        PlayerPrefs.SetInt("OBSTACLE", 1);
                        shouldShowObstacleTutorial = false;
                        PopupManager.instance.Show("Breaking Obstacles fetches you coins.");
                    }
                    GameObject hitEffect = Instantiate<GameObject>(ObjectHitParticle, collision.transform.position, Quaternion.identity);
                    Destroy(hitEffect, 0.7f);

                        // A piece smashes only if it has no Rigidbody or gravity is off. Explode
                        // turns gravity on for every child of the parent, so hitting the scattered
                        // pieces again does not smash the obstacle a second time.
                        if (collision.gameObject.GetComponent<Rigidbody>() == null || !collision.gameObject.GetComponent<Rigidbody>().useGravity)
                        {

                            Explode(collision.transform.parent);
                            // Anger rises by 1 per smash until it reaches
                            // hitsForCompletingAngerLevel. For example, with a threshold of 10, a
                            // level of 9 becomes 10 and a level of 10 stays 10.
                            if (playerData.currentData["AngerLevel"] < playerData.hitsForCompletingAngerLevel)
                            {
                                playerData.ChangeValue("AngerLevel", 1);
                            }
                            // The sound is picked by a case-insensitive match on the parent's
                            // name, testing cart, then barrel, then box. A name matching none
                            // plays no sound.
                            if (collision.transform.parent.name.ToLower().Contains("cart"))
                            {
                                AudioController.instance.playSingleAudio3D(AudioController.instance.CartHit, collision.transform.position);
                            }

                            else if (collision.transform.parent.name.ToLower().Contains("barrel"))
                            {
                                AudioController.instance.playSingleAudio3D(AudioController.instance.BarrelHit, collision.transform.position);
                            }
                            else if (collision.transform.parent.name.ToLower().Contains("box"))
                            {
                                AudioController.instance.playSingleAudio3D(AudioController.instance.BoxHit, collision.transform.position);
                            }
                        }
                    

                break;
                }			               
            case "Enemy":
                {
                    // While skateboarding, the enemy whose transform is the collider's parent is
                    // found in the manager's list and killed without the hit sequence. List.Find
                    // returns null if no entry matches.
                    if (player.powerupState == PowerupState.Skateboard)
                    {
                        EnemyManagerFarmMode.instance.DieWithoutHit(EnemyManagerFarmMode.instance.enemies.Find((EnemyFarmMode enemy) =>
                        {
                            return enemy.transform == collision.transform.parent;
                        }));
                        AudioController.instance.playSingleAudio(AudioController.instance.HeadHits, 1f);
                    }
                    
                    break;

                }

            case "EnemyGang":
                {
                    // Gang enemies are resolved through the EnemyGang component on the collider's
                    // parent rather than through a list search.
                    if (player.powerupState == PowerupState.Skateboard)
                    {
                        PrineRiaLog.Log("Enemyhittttt");
                        EnemyGangController.instance.Die(collision.transform.parent.GetComponent<EnemyGang>());
                        AudioController.instance.playSingleAudio(AudioController.instance.HeadHits, 1f);
                    }
                    break;
                }

            case "EnemyBarrel":
                {
                    

                    if (player.powerupState == PowerupState.Skateboard)
                    {
                        // A barrel thrower with life 1 dies. Otherwise it plays the hit animation
                        // and loses one life, so one that starts at life 3 falls on the third
                        // skateboard hit.
                        if (collision.transform.parent.GetComponent<EnemyBarrelThrower>().life == 1)
                            EnemyManagerFarmMode.instance.DieBarrelThrower(collision.gameObject);
                        else
                        {
                            collision.transform.parent.GetComponent<EnemyBarrelThrower>().PlayAnimationWithDelay("barrelhit", 0.1f);
                            collision.transform.parent.GetComponent<EnemyBarrelThrower>().life--;
                        }
                        AudioController.instance.playSingleAudio(AudioController.instance.HeadHits, 1f);
                        
                    }

                    break;
                }
        }

    }



    /// <summary>
    /// Adds one to both object-hit counters, refreshes objectives and spawns a coin at the
    /// obstacle. It then turns each direct child into a dynamic body and pushes it away. Only
    /// direct children are handled; deeper descendants keep their state.
    /// </summary>
    private void Explode(Transform obstacle)
    {
        playerData.ChangeValueWithoutUI("ObjectHits", 1);
        playerData.ChangeValueWithoutUI("ObjectHitsObjectives", 1);
        ObjectivesManager.Instance.UpdateObjective();
        CoinSpawner.instance.SpawnCoin(obstacle.position);

        for (int i = 0; i < obstacle.childCount; i++)
        {
            Rigidbody tempRb = null;
            tempRb = obstacle.GetChild(i).gameObject.GetComponent<Rigidbody>();
            if (tempRb == null)
            {

                // Children without a body get a new one. Continuous detection keeps fast debris
                // from passing through thin colliders, and interpolation smooths its rendered
                // motion.
                tempRb = obstacle.GetChild(i).gameObject.AddComponent<Rigidbody>();
                tempRb.collisionDetectionMode = CollisionDetectionMode.Continuous;
                tempRb.interpolation = RigidbodyInterpolation.Interpolate;
            }
            else
            {

                // Existing bodies are switched from kinematic or gravity-free to fully simulated,
                // which is what makes the check in OnCollisionEnter skip them afterwards.
                tempRb.isKinematic = false;
                tempRb.useGravity = true;
                tempRb.interpolation = RigidbodyInterpolation.Interpolate;
            }



            // The push follows the player's facing, so debris flies in the direction the player
            // was moving, with an impulse of 50 per child.
            tempRb.AddForce(player.transform.forward * 50f, ForceMode.Impulse);
        }
    }


    protected virtual void OnCollisionExit(Collision collision)
    {
        switch (collision.gameObject.tag)
        {
            // The gate object's name must parse as an integer pen index; int.Parse throws
            // otherwise.
            case "PenGate":
                {
                    // When a pen is open for unlocking and the player leaves the current pen's
                    // gate after a prompt, its marker is hidden and objective highlighting stops.
                    // The pen object is looked up by the name "Pen" plus the index.
                    if (PenUnlockingManager.instance.IsPenAvailableForUnlocking)
                    {
                        if (!canEnterPen && int.Parse(collision.gameObject.name) == PenUnlockingManager.instance.currentPen)
                        {
                            canEnterPen = true;
                            if (GameObject.Find("Pen" + PenUnlockingManager.instance.currentPen).GetComponent<PenMission>().marker != null)
                                GameObject.Find("Pen" + PenUnlockingManager.instance.currentPen).GetComponent<PenMission>().marker.SetActive(false);
                            uiManager.StopHighlightingObjectives();
                        }
                    }
                    // Leaving any pen gate sets the prompt flag again, so the next contact can
                    // prompt once more.
                    if (!canEnterPen)
                    {
                        canEnterPen = true;

                    }
                    break;
                }



        }
    }

    /// <summary>
    /// Runs every physics step while contact lasts, and only while the game is Running.
    /// </summary>
    protected virtual void OnCollisionStay(Collision collision)
    {
        if (gameManager.State == GameState.Running)
        {
            switch (collision.gameObject.tag)
            {

                case "PenGate":
                    {
                        if (!PenUnlockingManager.instance.IsPenAvailableForUnlocking)
                        {
                            // The prompt needs no hit in progress, an armed flag and a gate name
                            // equal to the current pen. Clearing the flag right away limits it to
                            // one prompt per contact. The text adds 1, so gate "0" asks about pen
                            // 1.
                            if (!player.isHitInProgress && canEnterPen && int.Parse(collision.gameObject.name) == PenUnlockingManager.instance.currentPen)
                            {
                                canEnterPen = false;
                                
                                PopupManager.instance.ShowQuestion("Do you want to enter pen " + (int.Parse(collision.gameObject.name) + 1) + "?");
                            }
                        }
                    else
                        {


                            if (!player.isHitInProgress && canEnterPen && int.Parse(collision.gameObject.name) == PenUnlockingManager.instance.currentPen)
                            {
                                canEnterPen = false;
                                
                                // PenClear defaults to 0. The pen is offered when PenClear is at
                                // least the current pen index: with PenClear 2, pen index 2 is
                                // offered while index 3 shows the objectives instead.
                                if (PlayerPrefs.GetInt("PenClear") >= PenUnlockingManager.instance.currentPen )
                                {
                                    PopupManager.instance.ShowQuestion("Do you want to enter pen " + (int.Parse(collision.gameObject.name) + 1) + "?");
                                }
                                else
                                {
                                    uiManager.HighlightObjectives();
                                    SceneLoader.instance.ShowPopupWithSingleOptionIgnoringTimescale("You still have not completed the objectives!", null, string.Empty);
                                    ObjectivesUI.Instance.ShowWhenEnteringPen();
                                }

                            }
                        
                        }
                        break;
                    }
                case "Vehicle":
                    {
                        // This repeats on every physics step while the vehicle stays in contact,
                        // so the health lost grows with how long the contact lasts.
                        playerData.ChangeValue("Health", -1);
                        AudioController.instance.playSingleAudio3D(AudioController.instance.VehicleHit, collision.transform.position);
                        break;
                    }

            }
        }
    }

    protected virtual void OnTriggerEnter(Collider collider)
    {
        if (gameManager.State == GameState.Running)
        {
            switch (collider.tag)
            {
                case "ExplodingObstacle":
                    {
                        // While angry, trigger contact smashes obstacles under the same Rigidbody
                        // rule as collisions, always with the barrel sound and without touching
                        // anger or the tutorial.
                        if (player.isAngry)
                        {
                            if (collider.gameObject.GetComponent<Rigidbody>() == null || !collider.gameObject.GetComponent<Rigidbody>().useGravity)
                            { 
                                Explode(collider.transform.parent);
                                AudioController.instance.playSingleAudio3D(AudioController.instance.BarrelHit, collider.transform.position);
                            }
                        }

                break;
                    }

                case "JetpackCollider":
                    {
                        if(player.CanEndJetPack)
                        {
                            // The landing point is the child named PositionAfterJetpack under the
                            // collider's parent. Transform.Find returns null if it is absent.
                            uiManager.positionAfterFlashingScreen = collider.transform.parent.Find("PositionAfterJetpack").position;
                            player.ChangePowerupState(PowerupState.NoPowerup);
                            PowerupsManager.Instance.OnPowerupFinished();
                            uiManager.Flash(true);
                        }
                        break;
                    }


                case "Water":
                    {
                        // The splash appears at the point on the water collider nearest this
                        // object and is destroyed after 1.5 seconds.
                        GameObject WaterSplash = Instantiate<GameObject>(WaterSplashParticle, collider.ClosestPoint(transform.position), Quaternion.identity);
                        Destroy(WaterSplash, 1.5f);
                        if (player.CanEndJetPack)
                        {
                            player.ChangePowerupState(PowerupState.NoPowerup);
                        }

                        AudioController.instance.playSingleAudio(AudioController.instance.WaterSplash, 1f);
                        // Clearing the follower's target first stops the camera from tracking the
                        // player as the game over state, UI and hidden player objects follow.
                        CameraFollower.instance.target = null;
                        gameManager.ChangeState(GameState.Over);
                        playerData.GameOver();
                        uiManager.GameOverWater();
                        foreach (GameObject playerObject in playerObjects)
                        {
                            playerObject.SetActive(false);
                        }
                        #region gameFlow
                        PrineRiaLog.LogError("CurrentLives " + LifeManager.instance.currentPlayerLives);
                        // Lives drop once per water entry, logged before and after.
                        LifeManager.instance.DecreaseLife();
                            PrineRiaLog.LogError("CurrentLives " + LifeManager.instance.currentPlayerLives);

                        #endregion

                        break;
                    }

                case "Coin":
                    {
                        // Nothing is credited here. The Tweener gets the player's Rigidbody and
                        // CoinCollected as its action, so crediting happens in that callback. Only
                        // coins are marked to have their object destroyed.
                        tweener = collider.gameObject.AddComponent<Tweener>();
                        tweener.player = PlayerFarmMode.instance.rigidbody;
                        tweener.action = CoinCollected;
                        tweener.shouldDestroyObject = true;
                        tweener.shouldStartMovement = true;
                        AudioController.instance.playSingleAudio(AudioController.instance.Coin, 1f);
                        PrineRiaLog.LogError("playing coi sound");
                        break;
                    }
                case "Jetpack":
                    {
                        tweener = collider.gameObject.AddComponent<Tweener>();
                        tweener.player = PlayerFarmMode.instance.rigidbody;
                        tweener.action = JetpackCollected;
                        tweener.shouldDestroyObject = false;
                        tweener.shouldStartMovement = true;
                        AudioController.instance.playSingleAudio(AudioController.instance.PowerupCollect, 1f);
                        // The Plane loop starts as soon as the pickup is touched, before
                        // JetpackCollected changes the powerup state.
                        AudioController.instance.playLoopAudio(AudioController.instance.Plane, true, 1f);
                        break;
                    }
                case "Skateboard":
                    {
                        tweener = collider.gameObject.AddComponent<Tweener>();
                        tweener.player = PlayerFarmMode.instance.rigidbody;
                        tweener.action = SkateboardCollected;
                        tweener.shouldDestroyObject = false;
                        tweener.shouldStartMovement = true;
                        AudioController.instance.playSingleAudio(AudioController.instance.PowerupCollect, 1f);
                        AudioController.instance.playLoopAudio(AudioController.instance.Skate, true, 1f);
                        // Every audio source playing the farm clip is lowered to 0.3 while the
                        // skateboard loop plays. Nothing here restores the volume.
                        GameObject[] sounds= AudioController.instance.getAudioSourceFromClip(AudioController.instance.FarmClip);
                        foreach (GameObject sound in sounds)
                        {
                            sound.GetComponent<AudioSource>().volume = 0.3f;
                        }
                        break;
                    }
                case "Medpack":
                    {
                        tweener = collider.gameObject.AddComponent<Tweener>();
                        tweener.player = PlayerFarmMode.instance.rigidbody;
                        tweener.action = MedpackCollected;
                        tweener.shouldDestroyObject = false;
                        tweener.shouldStartMovement = true;
                        AudioController.instance.playSingleAudio(AudioController.instance.PowerupCollect, 1f);
                        break;
                    }


                case "Enemy":
                    {
                        // While angry, trigger contact kills regular enemies with the same list
                        // search used for skateboard collisions.
                        if (player.isAngry)
                        {
                            AudioController.instance.playSingleAudio3D(AudioController.instance.HeadHits, collider.transform.position);
                            EnemyManagerFarmMode.instance.DieWithoutHit(EnemyManagerFarmMode.instance.enemies.Find((EnemyFarmMode enemy) =>
                            {
                                return enemy.transform == collider.transform.parent;
                            }));
                        }
                        break;
                    }
                case "EnemyGang":
                    {
                        if (player.powerupState == PowerupState.Skateboard)
                        {
                            PrineRiaLog.Log("Enemyhittttt");
                            EnemyGangController.instance.Die(collider.transform.parent.GetComponent<EnemyGang>());
                            AudioController.instance.playSingleAudio(AudioController.instance.HeadHits, 1f);
                        }
                        break;
                    }
                case "EnemyBarrel":
                    {
                        // Unlike the collision branch, a trigger hit on a barrel thrower also
                        // counts while angry, with the same life countdown.
                        if (player.powerupState == PowerupState.Skateboard || player.isAngry)
                        {
                            if (collider.transform.parent.GetComponent<EnemyBarrelThrower>().life == 1)
                                EnemyManagerFarmMode.instance.DieBarrelThrower(collider.gameObject);
                            else
                            {
                                collider.transform.parent.GetComponent<EnemyBarrelThrower>().PlayAnimationWithDelay("barrelhit", 0.1f);
                                collider.transform.parent.GetComponent<EnemyBarrelThrower>().life--;
                            }
                            AudioController.instance.playSingleAudio(AudioController.instance.HeadHits, 1f);
                        }
                        break;
                    }
            }
        }
    }
    /// <summary>
    /// Removes itself from the popup listeners before firing, so one popup dismissal triggers the
    /// End animation only once.
    /// </summary>
    private void EndPoopAnimation()
    {
        PopupManager.instance.RemoveListener(EndPoopAnimation);
        poopButton.SetTrigger("End");
    }
    private void OnGUI1()
    {
        if (GUI.Button(new Rect(0, 0, 100, 100), "JP"))
        {
            JetpackCollected();
        }
    }
    /// <summary>
    /// Callback for the first jetpack pickup's popup. It removes itself before acting, then does
    /// what JetpackCollected does directly on later pickups, starting UIManager's coroutine by its
    /// string name.
    /// </summary>
    private void JetpackTriggered()
    {
        PopupManager.instance.RemoveListener(JetpackTriggered);
        player.ChangePowerupState(PowerupState.Jetpack);
        PrineRiaLog.Log("Overlay Animation called......:::::::::");
        UIManager.instance.StartCoroutine("AnimateOverlayForJetPack");
        PowerupsManager.Instance.OnPowerupActivated();
    }

    /// <summary>
    /// Callback for the first skateboard popup, removing itself before activating the powerup.
    /// </summary>
    private void SkateboardTriggered()
    {
        PopupManager.instance.RemoveListener(SkateboardTriggered);
        player.ChangePowerupState(PowerupState.Skateboard);
        PowerupsManager.Instance.OnPowerupActivated();
    }

    protected virtual void OnTriggerStay(Collider collider)
    {
        // Hideouts and front hits apply only when the player is not angry, the game is Running, no
        // powerup is active and no tutorial is active.
        if (!player.isAngry)
        {
            if (gameManager.State == GameState.Running && player.powerupState == PowerupState.NoPowerup && !gameManager.isTutorialActive)
            {
                switch (collider.tag)
                {
                    case "Field":
                        {
                            // A hideout starts only when none is running, no field is held and no
                            // hit is in progress, and only if ShouldStartHideOut approves the
                            // field's position.
                            if (gameManager.hideOutState == HideOutState.NoHideOut && fieldCollidersParent == null && !PlayerFarmMode.instance.isHitInProgress)
                            {
                                if (player.ShouldStartHideOut(collider.transform.parent.position))
                                {
                                    // The field is stored before the tutorial branch, because
                                    // HideoutTriggered reads it later. A stored field also blocks
                                    // further starts from stay events.
                                    fieldCollidersParent = collider.transform.parent;
                                    if (shouldShowFieldTutorial)
                                    {
                                        PlayerPrefs.SetInt("HIDEOUTTUTORIAL", 1);
                                        shouldShowFieldTutorial = false;
                                        PopupManager.instance.Show("Congrats! You have triggered hideout by entering field. You are safe from enemies here for 5s.", HideoutTriggered);
                                    }
                                    else
                                    {
                                        player.StartHideout(fieldCollidersParent.position);
                                        // The field name loses its first five characters and the
                                        // rest is parsed, so a name of five letters followed by 12
                                        // gives hideout index 12. A non-numeric remainder throws.
                                        EnemyManagerFarmMode.instance.hideoutIndex = int.Parse(fieldCollidersParent.name.Remove(0, 5));
                                        EnemyManagerFarmMode.instance.DistractEnemies();
                                    }
                                }
                            }
                            break;
                        }
                    case "Enemy":
                        {
                            // On the first front hit the target is remembered and the hit waits
                            // for the popup. Later stays hit at once, on every physics step the
                            // enemy stays inside.
                            if (shouldShowFrontHitTutorial)
                            {
                                PlayerPrefs.SetInt("FRONTHITTUTORIAL", 1);
                                shouldShowFrontHitTutorial = false;
                                hitEnemy = collider.transform.parent;
                                PopupManager.instance.Show("Congrats! You have triggered front hit. This will happen automatically when you are close to an intruder.", HitEnemy);
                            }
                            else
                            {
                                PlayerFarmMode.instance.Hit(EnemyManagerFarmMode.instance.enemies.Find((EnemyFarmMode enemy) =>
                                {
                                    return enemy.transform == collider.transform.parent;
                                }));
                            }
                            break;
                        }


                    case "EnemyBarrel":
                        {
                            if (shouldShowFrontHitTutorial)
                            {
                                PlayerPrefs.SetInt("FRONTHITTUTORIAL", 1);
                                shouldShowFrontHitTutorial = false;
                                hitEnemy = collider.transform.parent;
                                PopupManager.instance.Show("Congrats! You have triggered front hit. This will happen automatically when you are close to an intruder.", HitEnemy);
                            }
                            else
                            {
                                // The second argument is true only when this hit is the barrel
                                // thrower's last life.
                                if (collider.transform.parent.GetComponent<EnemyBarrelThrower>().life == 1)
                                    PlayerFarmMode.instance.HitBarrelThrower(collider.gameObject,true);
                                else                                
                                    PlayerFarmMode.instance.HitBarrelThrower(collider.gameObject,false);

                                

                            }
                            break;
                        }

                    case "EnemyGang":
                        {
                            if (shouldShowFrontHitTutorial)
                            {
                                PlayerPrefs.SetInt("FRONTHITTUTORIAL", 1);
                                shouldShowFrontHitTutorial = false;
                                hitEnemy = collider.transform.parent;
                                PopupManager.instance.Show("Congrats! You have triggered front hit. This will happen automatically when you are close to an intruder.", HitEnemy);
                            }
                            else
                            {
                                // Gang enemies go straight to HitGangEnemy through the parent's
                                // EnemyGang component.
                                PlayerFarmMode.instance.HitGangEnemy(collider.transform.parent.GetComponent<EnemyGang>());

                            }
                            break;
                        }
                }
            }
        }
    }

    /// <summary>
    /// Finds the stored tutorial enemy in the manager's list; List.Find yields null if it is no
    /// longer listed.
    /// </summary>
    private void HitEnemy()
    {
        PopupManager.instance.RemoveListener(HitEnemy);
        PlayerFarmMode.instance.Hit(EnemyManagerFarmMode.instance.enemies.Find((EnemyFarmMode enemy) =>
        {
            return enemy.transform == hitEnemy;
        }));
    }

    /// <summary>
    /// Starts the hideout that the first-time popup put on hold, using the field stored in
    /// OnTriggerStay.
    /// </summary>
    private void HideoutTriggered()
    {
        PopupManager.instance.RemoveListener(HideoutTriggered);
        player.StartHideout(fieldCollidersParent.position);
        EnemyManagerFarmMode.instance.hideoutIndex = int.Parse(fieldCollidersParent.name.Remove(0, 5));
        EnemyManagerFarmMode.instance.DistractEnemies();
    }

    protected virtual void OnTriggerExit(Collider collider)
    {
        if (gameManager.State == GameState.Running)
        {
            // The hideout ends only when the collider being left is tagged FieldExit and is itself
            // the stored field parent, while cows are still moving and no tutorial is active.
            if (!gameManager.isTutorialActive && collider.tag == "FieldExit" && gameManager.hideOutState == HideOutState.OnGoingCowMoving && fieldCollidersParent == collider.transform)
            {
                StopHideout();
            }

        }
    }

    /// <summary>
    /// Ends the distraction, restores the particle effect and pause button, and resets the state.
    /// Clearing the field lets OnTriggerStay start another hideout.
    /// </summary>
    public void StopHideout()
    {
        EnemyManagerFarmMode.instance.StopDistraction();
        uiManager.ParticleEffect(true);
        gameManager.hideOutState = HideOutState.NoHideOut;
        uiManager.SetPauseButton(true);
        fieldCollidersParent = null;
    }


    public void EndHideOutTime()
    {
        player.RestartCow();
    }

    /// <summary>
    /// Clears the powerup just as the jetpack contact branch does, but leaves the pause button
    /// unchanged.
    /// </summary>
    public void EndPowerup()
    {
        player.ChangePowerupState(PowerupState.NoPowerup);
        PowerupsManager.Instance.OnPowerupFinished();
    }

    public void StopJetpack()
    {
        player.StopJetpack();
    }

    /// <summary>
    /// One coin goes to the displayed total and one to the objective counter without UI; the log
    /// then prints the three objective counters.
    /// </summary>
    public virtual void CoinCollected()
    {
        playerData.ChangeValue("Coin", 1);
        playerData.ChangeValueWithoutUI("CoinObjectives", 1);
        PrineRiaLog.Log("After Adding " + PlayerData.instance.currentData["CoinObjectives"] + " " + PlayerData.instance.currentData["EnemyHitsObjectives"] + " " + PlayerData.instance.currentData["ObjectHitsObjectives"]);
    }

    /// <summary>
    /// Angry mode is ended first: the shockwave collider is disabled and the anger music stopped,
    /// so the two states never overlap.
    /// </summary>
    public virtual void JetpackCollected()
    {
        if (player.isAngry)
        {
            player.DisableShockWaveCollider();
            player.isAngry = false;
            AudioController.instance.StopMusic(AudioController.instance.CowAngry);
        }
        // The first pickup defers activation to JetpackTriggered through the popup; later pickups
        // activate at once.
        if (shouldShowJetpackTutorial)
        {
            PlayerPrefs.SetInt("JETPACKTUTORIAL", 1);
            shouldShowJetpackTutorial = false;
            PopupManager.instance.Show("Congrats! You have triggered plane. Now, you can fly till fuel runs out. You can also upgrade your plane in main screen.", JetpackTriggered);
        }
        else
        {
            player.ChangePowerupState(PowerupState.Jetpack);
            PrineRiaLog.Log("Overlay Animation called......:::::::::");
            UIManager.instance.StartCoroutine("AnimateOverlayForJetPack");
            PowerupsManager.Instance.OnPowerupActivated();
        }
    }

    public virtual void SkateboardCollected()
    {
        if (player.isAngry)
        {
            player.DisableShockWaveCollider();
            player.isAngry = false;            
            AudioController.instance.StopMusic(AudioController.instance.CowAngry);

        }
        // The first pickup defers activation to SkateboardTriggered through the popup; later
        // pickups activate at once.
        if (shouldShowSkateboardTutorial)
        {
            PlayerPrefs.SetInt("SKATEBOARDTUTORIAL", 1);
            shouldShowSkateboardTutorial = false;
            PopupManager.instance.Show("Congrats! You have triggered skateboard. Now, you can knock out enemies till time runs out. You can also upgrade your skateboard time in main screen.", SkateboardTriggered);
        }
        else
        {
            player.ChangePowerupState(PowerupState.Skateboard);
            PowerupsManager.Instance.OnPowerupActivated();
        }
    }

    public virtual void MedpackCollected()
    {
        // Health rises by Utility.instance.medPackBaseValue, and PowerupsManager is told a powerup
        // activated although the powerup state is not changed.
        playerData.ChangeValue("Health", Utility.instance.medPackBaseValue);
        PowerupsManager.Instance.OnPowerupActivated();
    }
}
