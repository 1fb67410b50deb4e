/*
 * Controls the player cow in farm mode: grounded running and steering, the jetpack and skateboard
 * powerups, walking to a hideout, and the short charge that knocks down an enemy. Init caches
 * child objects, managers and powerup durations, and LateInit places the cow at a spawn point and
 * fetches uiManager, which the powerup, hideout and out-of-bounds code use. Move is the per-step
 * entry point and branches on powerupState, while JetpackMovement drives flight. The Hit methods
 * set isHitInProgress and isHitMovementInProgress and precompute a nine-step charge that Move
 * plays out, and the animation events OnHit and OnHitCompleted clear those flags.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;

public class PlayerFarmMode : Player {
    private FarmModeManager gameManager;
    /// <summary>
    /// Height where the jetpack ascent stops and hovering with the timer begins.
    /// </summary>
    private float jetpackHeight = 425f;
    /// <summary>
    /// During the ascent, once above this height the fog moves down and the farm is deactivated.
    /// </summary>
    private float farmDeactivationHeight = 200f;
    /// <summary>
    /// During the descent the farm is reactivated once the cow drops below this height.
    /// </summary>
    private float cloudsDeactivationHeight = 300f;
    /// <summary>
    /// rotateAnglez is added to or subtracted from the z argument when Init builds Plane's left and
    /// right tilt targets.
    /// </summary>
    private float rotateAnglez=30f,rotateAngley=1;
    [HideInInspector]
    public float rotSpeed=1;
    private float rotationTime;
    private Utility utility;
    /// <summary>
    /// Backing field for the instance property.
    /// </summary>
    private static PlayerFarmMode player;
    private int playerObstacles;
    /// <summary>
    /// Filled in Init from the children of RaycastPoints. raycastPoints holds every child and
    /// serves both the ground check and the hideout line-of-sight check.
    /// </summary>
    private List<Transform> raycastPoints, frontRaycastPoints;
    private int index;
    public PowerupState powerupState;
    private float rotationSpeedHideout;
    /// <summary>
    /// currentJetpackTime counts up by 0.8 per hover step until it reaches jetpackTime.
    /// </summary>
    private float jetpackTime, currentJetpackTime;
    /// <summary>
    /// currentSkateboardTime counts up by 0.1 per Move call while riding.
    /// </summary>
    private float currentSkateboardTime, skateboardTime;
    private GameObject skateboard, playerObject, jetpack, Plane;
    private Animation animation, skateboardAnimation;
    private ZoneManager zoneManager;
    private Vector3 upVector = Vector3.up;
    public bool canEndJetpack;
    private UIManager uiManager;
    public Vector3 initialPosition;
    private Transform hitPoint;
    private NavMeshObstacle obstacle;
    public bool shouldMoveTail;
    public bool isAngry;
    private GameObject shockWaveCollider;
    /// <summary>
    /// Plane's rest rotation, plus the tilt targets it is lerped toward while steering left or
    /// right.
    /// </summary>
    private Quaternion DefaultRot, TargetRotationL, TargetRotationR;
    private Transform jetCowSpine;
    public bool shouldEndJetpack;
    private RaycastHit hit;
    private PlayerFarmMode () {}
    /// <summary>
    /// True only while the descent flag is set and the jetpack is still the active powerup. Once
    /// ChangePowerupState leaves Jetpack this reads false even if canEndJetpack is still true.
    /// </summary>
    public bool CanEndJetPack{
        get{
            if(canEndJetpack && powerupState==PowerupState.Jetpack){
                return true;
            }
            else
             return false;
        }
    }
    public void Init()
    {
        powerupState = PowerupState.NoPowerup;
        canEndJetpack = false;
        // Every child of RaycastPoints is a ray origin, and children named Front are also
        // collected in frontRaycastPoints. The loop reuses the index field as its counter.
        Transform raycastGroup = transform.Find("RaycastPoints");
        Transform point = null;
        raycastPoints = new List<Transform>();
        frontRaycastPoints = new List<Transform>();
        for(index = 0;index < raycastGroup.childCount;index++){
            point = raycastGroup.GetChild(index);
            if(point.name == "Front"){
                frontRaycastPoints.Add(point);
            }
            raycastPoints.Add(point);
        }
        utility = Utility.instance;
        playerObstacles = utility.playerObstacles;
        playerObject = transform.Find("Player").gameObject;
        playerCollider = playerObject.GetComponent<BoxCollider>();
        objectsThatCanStopFrontHit = utility.objectsThatCanStopFrontHit;
        jetpack = transform.Find("PlayerWithJetpack").gameObject;
        skateboard = transform.Find("PlayerWithSkateboard").gameObject;
        skateboardAnimation = skateboard.GetComponent<Animation>();
        animation = playerObject.GetComponent<Animation>();
        // Sets playback speed by clip name from Utility's tuning values; clips not listed keep
        // their own speed.
        foreach(AnimationState state in animation)
        {
            switch(state.name)
            {
                case "Left":
                case "Right":
                case "Run":
                case "Left Tail":
                case "Right Tail":
                case "Run Tail":
                    state.speed = utility.runAnimationSpeed;
                    break;
                case "Idle":
                    state.speed = utility.idleAnimationSpeed;
                    break;
                case "Hit":
                    state.speed = utility.hitAnimationSpeed;
                    break;
                case "Die":
                    state.speed = utility.dieAnimationSpeed;
                    break;
                case "Anger1":
                case "Anger2":
                    state.speed=2;
                    break;
            }
        }
        movementSpeed = utility.playerMovementSpeed;
        rotationSpeed = utility.minRotationSpeed;
        gameManager = FarmModeManager.instance;
        jetCowSpine=gameManager.jetCowSpine;
        zoneManager = ZoneManager.instance;
        // Durations scale linearly with the saved upgrade level, with level 0 giving the base. For
        // example, a base of 10, factor 1 and PlaneLvl 2 give 10*1*3 = 30, which at 0.8 per hover
        // step lasts 38 steps. The skateboard time works the same way with SkateLvl and 0.1 per
        // Move call.
        jetpackTime = utility.jetpackBaseValue * utility.jetpackFactor * (1 + PlayerPrefs.GetInt("PlaneLvl"));
        skateboardTime = utility.skateboardBaseValue * utility.skateboardFactor * (1 + PlayerPrefs.GetInt("SkateLvl"));
        // initialPosition records the rigidbody position at Init, before LateInit moves the cow to
        // a spawn point.
        initialPosition = rigidbody.position;
        hitPoint = transform.Find("RayStartPoint");
        isHitInProgress = isHitMovementInProgress = false;
        obstacle = transform.GetComponent<NavMeshObstacle>();
        // The first SphereCollider found under the player is taken as the shock wave collider, and
        // it starts disabled.
        shockWaveCollider = transform.GetComponentInChildren<SphereCollider>().gameObject;
        DisableShockWaveCollider();
        isAngry=false;
        Plane=gameManager.Plane;
        // DefaultRot is captured before any tilting, so Rotate and RotateTransform have a rest
        // pose to return Plane to.
        DefaultRot=Plane.transform.localRotation;
        TargetRotationL = Quaternion.Euler(Plane.transform.localRotation.x,Plane.transform.localRotation.y,Plane.transform.localRotation.z+rotateAnglez);
        TargetRotationR = Quaternion.Euler(Plane.transform.localRotation.x,Plane.transform.localRotation.y,Plane.transform.localRotation.z-rotateAnglez);
        PrineRiaLog.LogError("Animation speed "+animation["Run"].speed);
        // The Run speed set by the switch above is logged and then replaced by a fixed 6.
        animation["Run"].speed=6;
    }

    public void LateInit(PlayerSpawnPoint spawnPoint)
    {
        Vector3 newPos = spawnPoint.position;
        // The spawn position and rotation are written to both the rigidbody and the transform;
        // setting only the rigidbody would leave the transform stale until the next physics step.
        rigidbody.position = newPos;
        transform.position = newPos;
        rigidbody.rotation = Quaternion.Euler(spawnPoint.eulerAngles);
        transform.eulerAngles = spawnPoint.eulerAngles;
        // uiManager is only assigned here, so StartHideout, JetpackMovement, ChangePowerupState
        // and the skateboard branch of Move need LateInit to have run first.
        uiManager = UIManager.instance;
        PowerupsManager.Instance.Init(transform);
    }

    /// <summary>
    /// Gets the only allowed instance of a player.
    /// </summary>
    /// <value>The instance of the player.</value>
    public static PlayerFarmMode instance {
        // Creates the object with the private constructor on first access and returns that same
        // object afterward.
        get {
            if (player==null)
                player = new PlayerFarmMode();
            return player;
        }
    }
    /// <summary>
    /// Disables the shock wave collider.
    /// </summary>
    public void DisableShockWaveCollider() {
        // Hides the shock wave collider and stops the angry-cow music; the music call is skipped
        // when AudioController.instance is null.
        shockWaveCollider.SetActive(false);
        PrineRiaLog.LogError("Stopping Music");
        if(AudioController.instance != null)
        {
            AudioController.instance.StopMusic(AudioController.instance.CowAngry);
        }
        
    }

    

    #region Hideout

    /// <summary>
    /// Moves the player towards the hideout.
    /// </summary>
    public void Hideout() {
        // Called repeatedly while hiding out: movement on every call, plus turning until
        // HideOutRotation reaches the final heading.
        HideOutMovement();
        if(shouldCowRotate)
            HideOutRotation();
    }
    /// <summary>
    /// Checks if cow is not at destination and moves it based on distance.
    /// </summary>
    private void HideOutMovement() {
        // Within 2 units of the target the cow stops and idles. Otherwise it keeps the
        // straight-line direction fixed in StartHideout, which is not re-aimed while walking.
        if(Vector3.Distance(rigidbody.position, hideOutFinalPosition)>2) {
            PlayAnimation(shouldMoveTail ? "Run Tail" : "Run");
            rigidbody.velocity=hideOutMovementDirection*movementSpeed;
        }
        else
            StopCowAtHideout();
    }
    /// <summary>
    /// Hideout path set up by StartHideout: a fixed direction and target, a final yaw, and the sign
    /// of the turn toward that yaw.
    /// </summary>
    private Vector3 hideOutMovementDirection, hideOutFinalPosition, hideOutFinalRotation, hideOutRotationDirection;
    /// <summary>
    /// shouldCowRotate stays true until HideOutRotation snaps to the final yaw.
    /// </summary>
    private bool shouldCowRotate,shouldGoUp;

    /// <summary>
    /// Starts the hideout process.
    /// </summary>
    /// <param name="hideout">The position of the closest house.</param>
    public void StartHideout(Vector3 hideout) {
        hideOutFinalPosition = hideout;
        // The direction is computed once here, so the cow walks a straight line from where it
        // stood when hiding began.
        hideOutMovementDirection = (hideOutFinalPosition - rigidbody.position).normalized;
        Vector3 forwardPoint = rigidbody.position + transform.forward;
        // angle is the cow's heading minus the heading to the hideout, both taken with Atan2 in
        // the x-z plane. Facing +z with the house on +x gives 90 - 0 = 90, which is added to the
        // yaw so the cow turns toward +x.
        float angle = Mathf.Rad2Deg * Mathf.Atan2(forwardPoint.z - rigidbody.position.z, forwardPoint.x - rigidbody.position.x) - Mathf.Rad2Deg * Mathf.Atan2(hideout.z - rigidbody.position.z, hideout.x - rigidbody.position.x);
        angle = utility.Acute(angle);
        hideOutFinalRotation = transform.eulerAngles;
        hideOutFinalRotation.y += angle;
        // The sign of the adjusted angle picks the turn direction used on each HideOutRotation
        // step.
        hideOutRotationDirection = angle > 0 ? new Vector3(0, 1, 0) : new Vector3(0, -1, 0);
        // Turn speed grows with the angle and shrinks with distance, then is divided by 6 and
        // floored at minRotationSpeed. For a 90-degree turn with movementSpeed 10 and a house 30
        // units away: 90*10/30 = 30, and 30/6 = 5 degrees per step.
        float turnSpeed = Mathf.Abs(angle) * movementSpeed/Vector3.Distance(hideOutFinalPosition, rigidbody.position);
        rotationSpeedHideout = Mathf.Max(turnSpeed / 6, utility.minRotationSpeed);
        shouldCowRotate = true;
        // Marks the cow as walking to the hideout and switches the UI to hideout mode, with the
        // pause button and particle effect hidden.
        gameManager.hideOutState = HideOutState.OnGoingCowGoingToHideOutPosition;
        
        uiManager.ParticleEffect(false);
        uiManager.SetPauseButton(false);
        uiManager.SetHideoutUI(true);

        
        
    }
    /// <summary>
    /// Stops the player cow when it is near to the hideout position.
    /// </summary>
    private void StopCowAtHideout() {
        // Only the velocity is zeroed here; the rotation is left to HideOutRotation.
        rigidbody.velocity = Vector3.zero;
        gameManager.hideOutState = HideOutState.OnGoingCowIdle;
        PlayAnimation("Idle");
    }

    #region called from UI
    /// <summary>
    /// Restarts the player cow when the suer clicks on the restart button.
    /// </summary>
    public void RestartCow() {
        // Leaves hiding by marking the cow as moving, hiding the hideout UI and letting the game
        // manager stop the hideout movement.
        gameManager.hideOutState = HideOutState.OnGoingCowMoving;
        uiManager.SetHideoutUI(false);
        gameManager.StopHideoutMovement();
    }
    #endregion
    public bool ShouldStartHideOut(Vector3 position) {
        // The hideout counts as reachable only if no ray from any raycast point, aimed at the
        // target over the rigidbody-to-target distance, hits a playerObstacles layer. With no
        // raycast points this returns true. All rays share one direction taken from the rigidbody
        // position, not from each point.
        foreach(Transform raycastPoint in raycastPoints) {
            if(Physics.Raycast(raycastPoint.position, (position - rigidbody.position).normalized, Vector3.Distance(rigidbody.position, position), playerObstacles)) {
                return false;
            }
        }
        return true;
    }
    private bool CheckIfPlayerOutOfBounds()
    {
        // Bounds checked while riding the skateboard: x outside -380..390 or z outside -412..413
        // is out of bounds, and the edge values count as inside.
        if(rigidbody.position.x > 390f)
            return true;
        if(rigidbody.position.x < -380f)
            return true;
        if(rigidbody.position.z > 413f)
            return true;
        if(rigidbody.position.z < -412f)
            return true;
        return false;
    }
    #endregion
    public override void Rotate() {
        // Steering applies only with input and no charge under way; during a charge
        // HitMovementAndRotation owns the rotation.
        if(rotationDirection!=0f && !isHitMovementInProgress) {
            // The yaw step is rotationDirection*rotationSpeed*rotSpeed degrees through
            // MoveRotation. rigidbody.rotation is then also lerped a fixedDeltaTime fraction
            // toward one unscaled step further.
            rigidbody.MoveRotation(rigidbody.rotation * Quaternion.Euler(new Vector3(0, rotationDirection * rotationSpeed * rotSpeed, 0)));
            Vector3 rotation = new Vector3(0, rotationSpeed * rotationDirection, 0);
            rigidbody.rotation =Quaternion.Lerp(rigidbody.rotation, rigidbody.rotation * Quaternion.Euler(rotation), Time.fixedDeltaTime);
            // On the jetpack the spine rolls opposite to the turn and is kept near upright.
            if(powerupState==PowerupState.Jetpack)
            {             
                Vector3 spinRotation = new Vector3(0, 0, -rotationSpeed * rotationDirection);
                
                // localEulerAngles.z lies in 0..360, so a value under 16 or over 345 means within
                // about 15 degrees of upright either way. Outside that band the spine is not
                // rolled further.
                if( Mathf.Abs(jetCowSpine.transform.localEulerAngles.z) < 16 || Mathf.Abs(jetCowSpine.transform.localEulerAngles.z)>345)
                {
                    jetCowSpine.localRotation=Quaternion.Lerp(jetCowSpine.localRotation,jetCowSpine.localRotation * Quaternion.Euler(spinRotation), Time.fixedDeltaTime*12);

                    // After the lerp, a roll that passed 16 (up to 25) is pulled back to 15.9, and
                    // one between 300 and 345 is set to 345.5. This keeps it inside the band
                    // tested above, so later steps can still move it.
                    if(jetCowSpine.transform.localEulerAngles.z > 16 && jetCowSpine.transform.localEulerAngles.z < 25)
                    {
                         jetCowSpine.transform.localEulerAngles = new Vector3(0,0,15.9f);
                    }
                    else if(jetCowSpine.transform.localEulerAngles.z < 345)
                    {
                        if(jetCowSpine.transform.localEulerAngles.z > 300)
                        {
                            jetCowSpine.transform.localEulerAngles = new Vector3(0,0,345.5f);
                        }
                    }
                }
            }
            else
            {
                // Without the jetpack the spine is kept level.
                jetCowSpine.transform.localEulerAngles = new Vector3(0,0,0);
            }
            
            // A rotationDirection of exactly -1 tilts Plane toward TargetRotationL; any other
            // nonzero value tilts it toward TargetRotationR.
            if(rotationDirection == -1f)
            {
                Plane.transform.localRotation=Quaternion.Lerp(Plane.transform.localRotation,TargetRotationL,(Time.deltaTime)*5);
            }
            else{
                Plane.transform.localRotation=Quaternion.Lerp(Plane.transform.localRotation,TargetRotationR,(Time.deltaTime)*5);
            }
        }
        else
        {
            // With no steering input, or during a charge, Plane eases back to its rest rotation
            // and the spine is levelled.
            Plane.transform.localRotation=Quaternion.Lerp(Plane.transform.localRotation,DefaultRot,(Time.deltaTime)*3);
            jetCowSpine.transform.localEulerAngles = new Vector3(0,0,0);
        }
    }
    public void RotateTransform() {
        // Moves the visible transform toward one steering step ahead of the rigidbody, lerping by
        // deltaTime*20. With no input, Plane returns to rest more slowly than in Rotate.
        if(rotationDirection!=0f &&!isHitMovementInProgress) 
        {
            Vector3 rotation = new Vector3(0, rotationSpeed * rotationDirection, 0);
            transform.rotation =Quaternion.Lerp(rigidbody.rotation, rigidbody.rotation * Quaternion.Euler(rotation), Time.deltaTime*20);
        }
        else
        {
            Plane.transform.localRotation=Quaternion.Lerp(Plane.transform.localRotation,DefaultRot,(Time.deltaTime)*0.5f);
             
        }
    }
    /// <summary>
    /// Controlling the movement of the player during jetpack...
    /// </summary>
    public void JetpackMovement() {
        // Descent phase, entered after StopJetpack: a steady downward velocity of eight times
        // movementSpeed, the back camera, and Plane eased back to rest. The farm is reactivated
        // once the cow is below cloudsDeactivationHeight.
        if(canEndJetpack) {
            rotSpeed=1;
            Plane.transform.localRotation=Quaternion.Lerp(Plane.transform.localRotation,DefaultRot,(Time.deltaTime)*3);
            uiManager.SetPauseButton(false);
            CameraManagerFarmMode.instance.SwitchToBackView();
            uiManager.BringFogInView();
            if(rigidbody.position.y < cloudsDeactivationHeight) {
                uiManager.ActivateFarm();
            }
            rigidbody.velocity=-transform.up*movementSpeed*8;
            
           
        }
        else {
             // Ascent and hover phase, with steering slowed to a quarter.
             rotSpeed=0.25f;
            // Below jetpackHeight the cow climbs along its up axis at eight times movementSpeed;
            // gravity stays off because ChangePowerupState disabled it.
            if(rigidbody.position.y < jetpackHeight) {
                uiManager.SetPauseButton(false);
                CameraManagerFarmMode.instance.SwitchToJetpackView();
                rigidbody.velocity=transform.up*movementSpeed*8;
                uiManager.BringFogInView();
                if(rigidbody.position.y > farmDeactivationHeight) {
                    uiManager.MoveFogDown();
                    uiManager.DeactivateFarm();
                }
            }
            else if(currentJetpackTime < jetpackTime) {
                
                // At height the cow hovers with zero velocity and can steer. Each call advances
                // the timer by 0.8 regardless of frame time.
                uiManager.SetPauseButton(true);
                this.Rotate();
                uiManager.MoveFogDown();
                rigidbody.velocity=Vector3.zero;
                uiManager.MoveClouds();
                currentJetpackTime += 0.8F;
            }
            else {
                // When the timer runs out, StopJetpack makes the next call take the descent
                // branch.
                StopJetpack();
            }
            // Remaining time and total go to the powerup UI; after StopJetpack the remaining time
            // reads zero.
            uiManager.UpdatePowerupUI(jetpackTime - currentJetpackTime, jetpackTime);
        }
    }
    #region Player movement
    public override void Move() {
        // No movement at all while the farm view tutorial is due or the start video has not
        // finished.
        if(UIManager.instance.canLoadFarmviewTutorial || !UIManager.instance.isStartVideoFinished)
            return;
        if(powerupState == PowerupState.NoPowerup) {
             UIManager.instance.MoveFogUp();
            // While angry, no running or turning clip is chosen here, and the cow only runs
            // forward when grounded.
            if(!isAngry)
            {
            if(rotationDirection==0f) {
                if(!isHitInProgress)
                    PlayAnimation(shouldMoveTail?"Run Tail":"Run");
            }
            else if(rotationDirection>0f)
                PlayAnimation(shouldMoveTail?"Right Tail":"Right");
            else
                PlayAnimation(shouldMoveTail?"Left Tail":"Left");
            }

            // When grounded, a charge under way replaces the normal forward velocity. When no ray
            // finds ground, the cow is pushed down along its up axis at movementSpeed.
            if(ShouldMove()) {

                if(!isAngry)
                    {
                        ShouldHit();
                        if(isHitMovementInProgress) {
                            HitMovementAndRotation();
                        }
                        else {
                            rigidbody.velocity=transform.forward*movementSpeed;
                        }
                    }
                    else{
                        rigidbody.velocity=transform.forward*movementSpeed;
                    } 
                
            }
            else {
                rigidbody.velocity=-transform.up*movementSpeed;
            }

            this.Rotate();
        }
        else {
            // Any state other than NoPowerup takes this branch, which picks the skateboard clip
            // from the steering direction.
            if(rotationDirection==0f) {
                PlaySkateboardAnimation("SkateboardIdle");
            }
            else if(rotationDirection>0f)
                PlaySkateboardAnimation("SkateboardRight");
            else
                PlaySkateboardAnimation("SkateboardLeft");
            // Leaving the bounds ends the powerup and, after a screen flash, sends the cow to the
            // spawn point of the current pen.
            if(CheckIfPlayerOutOfBounds())
            {
                uiManager.positionAfterFlashingScreen = gameManager.playerSpawnPoints[PenUnlockingManager.instance.currentPen].position;
                PowerupsManager.Instance.OnPowerupFinished();
                uiManager.Flash(true);
            }
            // The skateboard runs at twice the normal speed, but only while grounded; otherwise
            // the velocity is left unchanged.
            if(ShouldMove())
            {
                rigidbody.velocity=transform.forward*movementSpeed*2;

            }
            // The timer advances 0.1 per call. With skateboardTime 5 the powerup ends on about the
            // 51st call, because the check below is strictly greater.
            currentSkateboardTime += 0.1f;
            uiManager.UpdatePowerupUI(skateboardTime-currentSkateboardTime, skateboardTime);
            // On expiry the plain cow returns, the skate music stops, and every audio source
            // playing the farm clip is set back to full volume.
            if(currentSkateboardTime > skateboardTime) {
                ChangePowerupState(PowerupState.NoPowerup);
                PowerupsManager.Instance.OnPowerupFinished();
                AudioController.instance.StopMusic(AudioController.instance.Skate);
                GameObject[] farmMusicSources = AudioController.instance.getAudioSourceFromClip(AudioController.instance.FarmClip);
                foreach(GameObject go in farmMusicSources)
                {
                   go.GetComponent<AudioSource>().volume=1;
                }
            }
            

            this.Rotate();
        }
    }

    private bool ShouldMove() {
        // Ground check: the cow is grounded when any raycast point finds a playerObstacles layer
        // within 3 units along the cow's down axis. With no points it is never grounded.
        foreach(Transform raycastPoint in raycastPoints) {
            if(Physics.Raycast(raycastPoint.position, -transform.up, 3, playerObstacles)) {
                return true;
            }
        }
        return false;
    }
    #endregion
    #region Powerup functions
    public void ChangePowerupState(PowerupState newPowerupState) {
        // Requesting the current state does nothing, so a repeated request does not reset a
        // running timer.
        if(newPowerupState!=powerupState) {
            if(newPowerupState == PowerupState.NoPowerup) {
                // Back to normal: cancel buttons and powerup UI hidden, navmesh obstacle and
                // discrete collision restored, and only the plain cow model shown.
                uiManager.SetJetpackCancelUI(false);
                uiManager.SetSkateboardCancelUI(false);
                obstacle.enabled = true;
                uiManager.SkateboardColliders(false);
                uiManager.SetPowerupUI(false);
                rigidbody.collisionDetectionMode = CollisionDetectionMode.Discrete;
                playerObject.SetActive(true);
                skateboard.SetActive(false);
                jetpack.SetActive(false);
                powerupState = newPowerupState;
            }
            else if(newPowerupState == PowerupState.Jetpack) {
                // Starting a powerup first ends any hideout and cancels a charge in progress,
                // sparing the targeted enemy through DontKill.
                if(gameManager.hideOutState!=HideOutState.NotInHideout) {
                    CollisionManagerFarm.instance.StopHideout();
                }
                uiManager.SetJetpackCancelUI(true);
                if(isHitMovementInProgress) {
                    isHitInProgress = isHitMovementInProgress = false;
                    if(enemy!=null) {
                        enemy.DontKill();
                    }
                }
                isHitInProgress = isHitMovementInProgress = false;
                // Gravity is turned off for flight and collision detection is made continuous.
                // canEndJetpack and the timer start fresh.
                rigidbody.useGravity = false;
                rigidbody.collisionDetectionMode = CollisionDetectionMode.Continuous;
                canEndJetpack = false;
                currentJetpackTime = 0;
                jetpack.SetActive(true);
                playerObject.SetActive(false);
                skateboard.SetActive(false);
                powerupState = newPowerupState;
                uiManager.SetPowerupUI(true);
            }
            else if(newPowerupState == PowerupState.Skateboard) {
                if(gameManager.hideOutState!=HideOutState.NotInHideout) {
                    CollisionManagerFarm.instance.StopHideout();
                }
                uiManager.SetSkateboardCancelUI(true);
                // The skateboard also uses continuous collision, and the navmesh obstacle is
                // disabled while riding.
                rigidbody.collisionDetectionMode = CollisionDetectionMode.Continuous;
                obstacle.enabled = false;
                if(isHitMovementInProgress) {
                    isHitInProgress = isHitMovementInProgress = false;
                    if(enemy!=null) {
                        enemy.DontKill();
                    }
                }
                isHitInProgress = isHitMovementInProgress = false;
                uiManager.SkateboardColliders(true);
                currentSkateboardTime = 0;
                skateboard.SetActive(true);
                jetpack.SetActive(false);
                playerObject.SetActive(false);
                powerupState = newPowerupState;
                uiManager.SetPowerupUI(true);
            }
        }
    }
    #endregion

    #region Animations
    public void PlaySkateboardAnimation(string animationClip) {
        // CrossFade runs only when the clip is not already playing, so calling this every step
        // does not restart it.
        if(!skateboardAnimation.IsPlaying(animationClip)) {
            skateboardAnimation.CrossFade(animationClip, 0.1f);
        }
    }
    /// <summary>
    /// Plays the Hit animation on the player.
    /// </summary>
    public void PlayHitAnimation() {
        // A new hit while Hit is still playing is cancelled: both flags are cleared and the enemy
        // is spared. Hit assigns the new enemy before calling this, so that new enemy gets
        // DontKill.
        if(animation.IsPlaying("Hit")) {
            isHitInProgress = isHitMovementInProgress = false;
            if(enemy!=null) {
                enemy.DontKill();
            }
            return;
        }
        animation.CrossFade("Hit", 0.1f);
        PrineRiaLog.Log("Hit");
        AudioController.instance.playSingleAudio(AudioController.instance.HeadHits,1.0f);
    }
     public void PlayHitAnimationBarrel(GameObject barrelEnemy) {
        if(animation.IsPlaying("Hit")) {
            isHitInProgress = isHitMovementInProgress = false;
            if(enemy!=null) {
                enemy.DontKill();
            }
            return;
        }
        animation.CrossFade("Hit", 0.1f);
        PrineRiaLog.Log("Hit");
        // The barrel thrower on the parent object loses one life and plays its hit reaction after
        // 0.3 seconds, only when the hit animation actually starts.
        barrelEnemy.transform.parent.GetComponent<EnemyBarrelThrower>().life--;
        barrelEnemy.transform.parent.GetComponent<EnemyBarrelThrower>().PlayAnimationWithDelay("barrelhit",0.3f);
        AudioController.instance.playSingleAudio(AudioController.instance.HeadHits,1.0f);
    }
    /// <summary>
    /// Plays the Die animation on the player.
    /// </summary>

    
    public void PlayDieAnimation() {
        // Dying cancels any charge, sparing its target, before crossfading to Die.
        if(isHitMovementInProgress) {
            isHitInProgress = isHitMovementInProgress = false;
            if(enemy!=null) {
                enemy.DontKill();
            }
        }
        isHitInProgress = isHitMovementInProgress = false;
        animation.CrossFade("Die", 0.1f);
    }
    /// <summary>
    /// Plays the animation specified if the player is not dying.
    /// </summary>
    /// <param name="animationClip">Animation to be played.</param>
    public void PlayAnimation(string animationClip) {
        // No clip changes after game over, and none during a charge, so Hit is not cut off.
        if(gameManager.gameState == GameState.Over) {
            return;
        }
        if(isHitMovementInProgress) {
            return;
        }
        // Once the charge movement has ended, a new clip request also ends the hit state.
        if(isHitInProgress) {
            isHitInProgress = isHitMovementInProgress = false;
        }
        if(!animation.IsPlaying(animationClip)) {
            animation.CrossFade(animationClip, 0.1f);
        }
    }
    public void ReduceAnger()
    {
      // Lowers the stored AngerLevel by one through PlayerData.
      PlayerData.instance.ChangeValue("AngerLevel",-1);
    }
    #endregion
    #region Rotation and Movement during hide out
    /// <summary>
    /// Rotates the player to it,s hideout rotation state.
    /// </summary>
    private void HideOutRotation() {
        // Turns by rotationSpeedHideout per step while more than one step from the target yaw
        // (passed through ValueInPositiveCoordinates). It then snaps exactly to
        // hideOutFinalRotation and stops turning.
        if(Mathf.Abs(transform.eulerAngles.y - utility.ValueInPositiveCoordinates(hideOutFinalRotation.y)) > rotationSpeedHideout) {
            rigidbody.MoveRotation(rigidbody.rotation * Quaternion.Euler(hideOutRotationDirection * rotationSpeedHideout));
        }
        else {
            shouldCowRotate = false;
            rigidbody.MoveRotation(Quaternion.Euler(hideOutFinalRotation));
        }
    }
    #endregion
    #region functions for hit transition
    public void ShouldHit() {
       
    }
    /// <summary>
    /// Only one enemy hit happens at a time.
    /// </summary>
    private EnemyFarmMode enemy;
    public void Hit(EnemyFarmMode enemy) {
        // Only a walking enemy can be charged, and only when no hit is running and the box cast
        // along the charge path is clear.
        if(!isHitInProgress && enemy.state==EnemyState.Walk) {
            movementTarget = enemy.hitPoint.position;
            if(CalculateHitRotation()) {
                isHitInProgress = isHitMovementInProgress = true;
                // The enemy is marked Dead at once so it cannot be targeted again, with its
                // previous state kept. wasRespawnable records whether it was in the respawn list
                // before removal.
                enemy.previousState = enemy.state;
                enemy.state = EnemyState.Dead;
                enemy.wasRespawnable = EnemyManagerFarmMode.instance.respawnEnemies.Remove(enemy);
                enemy.navmesh.isStopped = true;
                enemy.transform.LookAt(transform);
                this.enemy=enemy;
                PlayHitAnimation();
            }
        }
    }
    private EnemyGang enemyGang;

    private EnemyFarmMode tempEnemy;

    private GameObject enemyBarrel;
    /// <summary>
    /// Charges a barrel thrower. With showHit false the hit still plays and costs the thrower a
    /// life, but enemyBarrel is not stored, so OnHit does not call DieBarrelThrower.
    /// </summary>
    public void HitBarrelThrower(GameObject barrelEnemy,bool showHit = true) {
        
        if(!isHitInProgress) {
            
            movementTarget = barrelEnemy.transform.position;


            if(CalculateHitRotation()) {
                isHitInProgress = isHitMovementInProgress = true;

                PlayHitAnimationBarrel(barrelEnemy);
                if(showHit)
                    enemyBarrel=barrelEnemy;

            }
        }
    }
    /// <summary>
    /// Charges a gang enemy without the walking-state check that Hit applies to regular enemies;
    /// the enemy turns to face the cow.
    /// </summary>
    public void HitGangEnemy(EnemyGang enemy)
    {
        if(!isHitInProgress) {
            
            movementTarget = enemy.transform.position;


            if(CalculateHitRotation()) {
                isHitInProgress = isHitMovementInProgress = true;
                
                enemy.transform.LookAt(transform);
                enemyGang=enemy;

                PlayHitAnimation();

            }
        }
    }
    /// <summary>
    /// Called by the animation event, this method stops player movement and starts dying function of the enemy.
    /// </summary>
    public void OnHit() {
        // At the impact frame the charge movement ends and one target dies: the regular enemy
        // first, else the gang enemy, else the barrel thrower. All three references are cleared
        // afterward, so no target carries over to the next hit.
        isHitMovementInProgress = false;
        if(enemy != null) {
            EnemyManagerFarmMode.instance.Die(enemy);
            
        }
        else if(enemyGang!=null) {
            EnemyGangController.instance.Die(enemyGang);
        }
        else if(enemyBarrel !=null)
        {
            EnemyManagerFarmMode.instance.DieBarrelThrower(enemyBarrel);
        }
        enemy = null;
        enemyGang=null;
        enemyBarrel = null;
    }
    /// <summary>
    /// Called by the animation event, this method is called to play the run animation if the animation ends.
    /// </summary>
    public void OnHitCompleted() {
        // Both flags are cleared before PlayAnimation, which refuses clip changes while the charge
        // is still marked as moving.
        isHitInProgress = isHitMovementInProgress = false;
        PlayAnimation(shouldMoveTail?"Run Tail":"Run");
    }
    private BoxCollider playerCollider;
    private LayerMask objectsThatCanStopFrontHit;
    /// <summary>
    /// Calculates the rotation required on the player to hit the enemy.
    /// </summary>
    /// <returns><c>true</c>, if boxcast is false along the hit movement path, <c>false</c> otherwise.</returns>
    private bool CalculateHitRotation() {
        // Same heading-difference calculation as in StartHideout, aimed at movementTarget.
        Vector3 forwardPoint = rigidbody.position + transform.forward;
        float angle = Mathf.Rad2Deg * Mathf.Atan2(forwardPoint.z - rigidbody.position.z, forwardPoint.x - rigidbody.position.x) - Mathf.Rad2Deg * Mathf.Atan2(movementTarget.z - rigidbody.position.z, movementTarget.x - rigidbody.position.x);
        angle = utility.Acute(angle);
        rotationTarget = transform.eulerAngles;
        rotationTarget.y += angle;
        // The charge is split into nine equal steps, so a 45-degree turn gives 5 degrees per step.
        rotationInOneFrame = angle / 9;
        rotationValue = upVector * rotationInOneFrame;
        //Setting the hit point shifted backwards so the the player intersects the enemy at the end of hit
        movementTarget.z -= hitPoint.localPosition.z * Mathf.Cos(Mathf.Deg2Rad * rotationTarget.y);
        movementTarget.x -= hitPoint.localPosition.z * Mathf.Sin(Mathf.Deg2Rad * rotationTarget.y);
        // The target keeps the cow's own height, so the charge moves only horizontally.
        movementTarget.y = rigidbody.position.y;
        // movementValue is one ninth of the offset, added on each HitMovementAndRotation step.
        movementValue = (movementTarget - rigidbody.position) / 9;
        // The box cast uses half extents of the player collider size times 23 divided by 2,
        // oriented to the final yaw and run over the full charge distance. Any hit on
        // objectsThatCanStopFrontHit returns false, which cancels the charge.
        return !Physics.BoxCast(transform.position + playerCollider.center, playerCollider.size * 23 / 2, (movementTarget - rigidbody.position).normalized, Quaternion.Euler(rotationTarget), Vector3.Distance(movementTarget, rigidbody.position), objectsThatCanStopFrontHit);
    }
    private float rotationInOneFrame;
    private Vector3 rotationTarget, rotationValue;
    private Vector3 movementTarget, movementValue;
    public bool isHitInProgress;
    private bool isHitMovementInProgress;
    /// <summary>
    /// Moves player forward and rotates it slowly based on the total rotation calculated.
    /// </summary>
    private void HitMovementAndRotation() {
        // Position advances one ninth per step. Rotation steps until within one step of the target
        // yaw and then snaps, which ends the movement phase; isHitInProgress stays set until the
        // animation events clear it.
        rigidbody.MovePosition(rigidbody.position + movementValue);
        if(Mathf.Abs(transform.eulerAngles.y - utility.ValueInPositiveCoordinates(rotationTarget.y)) > Mathf.Abs(rotationInOneFrame)) {
            rigidbody.MoveRotation(rigidbody.rotation * Quaternion.Euler(rotationValue));
        }
        else {
            isHitMovementInProgress = false;
            rigidbody.MoveRotation(Quaternion.Euler(rotationTarget));
        }
    }

    #endregion

    #region jetpack
    /// <summary>
    /// Stops the jetpack powerup.
    /// </summary>
    public void StopJetpack() {
        // Timer forced to the total so the UI shows zero, and canEndJetpack set so JetpackMovement
        // descends. Gravity is restored and an initial downward push of four times movementSpeed
        // is applied.
        uiManager.SetPauseButton(true);
        UIManager.instance.StartCoroutine("AnimateOverlayForJetPack");
        CameraManagerFarmMode.instance.SwitchToBackView();
        currentJetpackTime = jetpackTime;
        canEndJetpack = true;
        rigidbody.useGravity = true;
        rigidbody.velocity = -transform.up * movementSpeed * 4;
        AudioController.instance.StopMusic(AudioController.instance.Plane);
    }
    #endregion
}
