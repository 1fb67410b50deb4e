/*
 * Boots and drives the farm mode scene. Awake initialises the dependent singletons in a fixed
 * order and hides every pen marker except the current pen's. Start then waits for the
 * tutorial-loading flag to clear before setting up pens, GPS, objectives, player spawn, sound and
 * an optional tutorial pause. FixedUpdate advances the player, camera, vehicles, GPS, power-ups
 * and windmills only while gameState is Running. ChangeState keeps enemies stopped or resumed in
 * step with that state. The current pen index from PenUnlockingManager picks the marker, spawn
 * point and objective button throughout.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

// ------------------------------------------------------------------
// Class
//
// Purpose: Manager of the farm mode.
// ------------------------------------------------------------------
public class FarmModeManager : GameManager
{
    #region Unity Variables

    [SerializeField]
    private LayerMask                     cameraObstacles;
    [SerializeField]
    private LayerMask                     playerObstacles;
    [SerializeField]
    private LayerMask                     enemyLayer;
    [SerializeField]
    private LayerMask                     frontHitStopPlayer;
    [SerializeField]
    private CollisionManagerFarm          collisionManager;

    /// <summary>
    /// Indexed by the current pen index in Start, so it needs an entry for every reachable pen.
    /// </summary>
    public List<PlayerSpawnPoint>         playerSpawnPoints;
    public PlayerFarmMode                 player;
    /// <summary>
    /// Indexed by the current pen; Awake touches all 20 slots, so every slot must be filled and
    /// currentPen must stay within 0..19.
    /// </summary>
    public GameObject[]                   Marker = new GameObject[20];
    #endregion

    #region Non-inspector variables

    public static FarmModeManager instance;
    public GameState            gameState;
    InputManagerFarmMode        inputManager;
    public CameraManagerFarmMode        cameraManager;
    GPSManager                  gpsManager;
    public GameObject					Plane;
    [HideInInspector]
    public int hideoutIndex;
    public bool isTutorialActive = false;
    public AnimationCurve coinUp , coinFwd;

    #endregion
    public GameObject cameraTarget;
    public Transform jetCowSpine;

    /// <summary>
    /// Get the game state.
    /// </summary>
    /// <value> game state.</value>
    public GameState State
    {
        get { return gameState; }
    }

    /// <summary>
    /// Counts running physics ticks; FixedUpdate wraps it back to 0 every 300 ticks and uses it to
    /// space out anger reduction and power-up repositioning.
    /// </summary>
    int fixedUpdateCount;

    #region Public Members
    public Texture2D pinkPenGate;
    public GameObject BulletparticleHit;
    public GameObject WaterSplashParticle;


    #endregion


    // ############################## PUBLIC METHODS ############################## //

    #region Unity API

    /// <summary>
    /// Init this instance.
    /// </summary>
    void Awake()
    {

       
        // Init all the script dependent on load order (resources etc. )
        WindmillRotator.Instance.Init();
        CoinSpawner.instance.Init();
        DynamicObjectsSpawner.instance.Init();

		 
		
        // Init singletons. Singletons are initialized here to avoid order of execution issues
        instance = this;
        // The layer masks are passed as their raw int bit values.
        Utility.instance.Init(cameraObstacles.value, playerObstacles.value, enemyLayer.value, frontHitStopPlayer.value);
        player = PlayerFarmMode.instance;
        // The player's Start is called directly, before Init, so it runs inside this Awake.
        player.Start();
        player.Init();
        inputManager = InputManagerFarmMode.instance;
        inputManager.Init();
        cameraManager = CameraManagerFarmMode.instance;
        cameraManager.Start();
        cameraManager.Init();
        VehicleManager.Instance.Init();

        // Creates the audio controller if none exists yet, so the Clear below has an instance to
        // work on.
        if (AudioController.instance == null)
            AudioController.VerifyAudioInstance();

        AudioController.instance.AS.Clear();

        // Hides all 20 markers, then shows only the current pen's; Start shows it again after
        // PenUnlockingManager.Init, which may change currentPen.
        for (int i = 0; i < 20; i++)
        {
            instance.Marker[i].SetActive(false);
        }
        instance.Marker[PenUnlockingManager.instance.currentPen].SetActive(true);
        // -1 marks no pen cleared yet; with currentPen at 0 or above, Start then takes the
        // objectives Init path (-1 >= 0 is false).
        if (!PlayerPrefs.HasKey("PenClear"))
        {
            PlayerPrefs.SetInt("PenClear", -1);
        }
        PlayMusic();
    }

    /// <summary >
    /// First query call.
    /// </ summary >
    IEnumerator Start()
    {
        // playerPrefsManager is set only here, so the save calls in OnApplicationPause and
        // OnDisable are skipped while it is still null.
        playerPrefsManager = PlayerPrefsManager.instance;
        playerPrefsManager.Init();

        // Polls once per frame until the UI clears its tutorial-loading flag; no pen setup happens
        // before then.
        while (UIManager.instance.canLoadFarmviewTutorial)
        {
            yield return null;
        }

        PenUnlockingManager.instance.Init();
        instance.Marker[PenUnlockingManager.instance.currentPen].SetActive(true);

        gpsManager = GPSManager.instance;
        gpsManager.Init();

        PrineRiaLog.LogError(PlayerPrefs.GetInt("PenClear") + " " + PenUnlockingManager.instance.currentPen);

        // A cleared pen (PenClear at or above currentPen, e.g. 3 >= 2) gets the pink gate texture
        // on the first material of each marker renderer and only a pre-objective update; otherwise
        // objectives start from Init.
        if (PlayerPrefs.GetInt("PenClear") >= PenUnlockingManager.instance.currentPen)
        {
            MeshRenderer[] rends = instance.Marker[PenUnlockingManager.instance.currentPen].GetComponentsInChildren<MeshRenderer>();

            foreach (MeshRenderer rend in rends)
            {
                rend.materials[0].mainTexture = pinkPenGate;
            }

            ObjectivesManager.Instance.UpdatePreObjective();
        }
        else
        {
            ObjectivesManager.Instance.Init();
        }

        // Initialise the position of the player
        collisionManager.initalZone = playerSpawnPoints[PenUnlockingManager.instance.currentPen].zone;
        // Uses the same spawn point entry whose zone was just handed to the collision manager.
        player.LateInit(playerSpawnPoints[PenUnlockingManager.instance.currentPen]);
        WindmillSpawner.instance.Init();
        StartCoroutine(UpdateList());

        // Any value other than 1, including a missing key that reads as 0, turns train, dam water
        // and vehicle audio off.
        if (PlayerPrefs.GetInt("Sound") == 1)
        {
            AudioController.instance.EnableTrainAudio();
            AudioController.instance.PauseDarmWaterAudioSource(false);
            AudioController.instance.PauseVehicleAudioSource(false);
        }
        else
        {
            AudioController.instance.DisableTrainAudio();
            AudioController.instance.PauseDarmWaterAudioSource(true);
            AudioController.instance.PauseVehicleAudioSource(true);
        }

        // The tutorial runs only while its saved step is below the number of tutorial objects.
        if (playerPrefsManager.tutorialState < UIManager.instance.tutorialObjects.Length)
        {
            UIManager.instance.BuyObjectiveButtons[PenUnlockingManager.instance.currentPen].SetActive(false);
            UIManager.instance.iBtn.SetActive(false);

            if (PenUnlockingManager.instance.IsPenAvailableForUnlocking)
                instance.Marker[PenUnlockingManager.instance.currentPen].SetActive(false);

            PlayerFarmMode.instance.PlayAnimation("Idle");

            // Pauses by writing gameState directly, so ChangeState's enemy Stop is not called;
            // enemies are instead held by disabling EnemyManagerFarmMode after the 2.5 second
            // wait.
            instance.gameState = GameState.Paused;
            PrineRiaLog.LogError("Pause Called....");
            yield return new WaitForSeconds(2.5f);

            TutorialFadeInAnimator.DOPlayForward();

            isTutorialActive = true;
            EnemyManagerFarmMode.instance.enabled = false;
            UIManager.instance.SetPauseButton(true);

			// Steps 6 and 4 are replayed from one step earlier, e.g. a saved 6 shows step 5.
			if(playerPrefsManager.tutorialState == 6 || playerPrefsManager.tutorialState == 4)
			{
				playerPrefsManager.tutorialState = playerPrefsManager.tutorialState - 1;
			} 

            TutorialManager.instance.Show(playerPrefsManager.tutorialState);
        }

        // Runs on both paths, after the tutorial wait when there is one.
        PlayerFarmMode.instance.rotationDirection = 0;
    }
    #endregion 
    public DG.Tweening.DOTweenAnimation TutorialFadeInAnimator;

    public void PlayMusic()
    {
        AudioController.instance.StopCoroutine("PlayIntervalSounds");
        // Plays the farm clip with rooster, hen and moo sounds at the given interval times; the call
        // replaces the old interval coroutine, so two loops never run at once.
        AudioController.instance.PlayAudioWithIntervalAudios(AudioController.instance.FarmClip, new float[] { 0.1f, 45f, 35f, 41f, 41f, 8f },
            new AudioClip[] { AudioController.instance.Rooster, AudioController.instance.FarmHen, AudioController.instance.CowMoo }, 1f);
        // The ambient loop starts whatever the Music setting is; when Music is 0 only FarmClip is
        // paused.
        AudioController.instance.playLoopAudio(AudioController.instance.FarmAmbient, true, 1f);
        if (PlayerPrefs.GetInt("Music") == 0)
        {
            AudioController.instance.PauseMusic(AudioController.instance.FarmClip);
        }
    }

    /// <summary>
    /// Must be run through StartCoroutine; after 0.1 seconds it turns on GPS, shows the objectives
    /// UI and initialises objectives again.
    /// </summary>
    public IEnumerator SetObjectivesExplicitly()
    {
        yield return new WaitForSeconds(0.1f);

        GPSManager.instance.EnableGPSExplicitly();

        UIManager.instance.SetObjectives(true);
        ObjectivesManager.Instance.Init();
    }

    /// <summary>
    /// Started near the end of Start; after 0.5 seconds it turns on GPS if the UI asked for that.
    /// </summary>
    IEnumerator UpdateList()
    {
        yield return new WaitForSeconds(0.5f);
        PrineRiaLog.Log(PenUnlockingManager.instance.IsPenAvailableForUnlocking);

        if (UIManager.instance.shouldEnableGPSExplicitly)
        {
            gpsManager.EnableGPSExplicitly();
        }
    }

    #region Unity API

    /// <summary>
    /// Per frame after input have been handled.
    /// Movement and camera movement are handled here.
    /// </summary>
    void Update()
    {
        // Input is read only while running, so the Paused and Over states ignore it.
        if (gameState == GameState.Running)
        {
            inputManager.GetInput();
        }
    }

    public void StartHideoutMovement()
    {
    }

    public void StopHideoutMovement()
    {
    }

    void FixedUpdate()
    {
        // Skips all physics-step work until the tutorial has loaded and the start video has
        // finished, whatever the game state.
        if (UIManager.instance.canLoadFarmviewTutorial || 
            !UIManager.instance.isStartVideoFinished)
            return;

        if (gameState == GameState.Running)
        {
            // Jetpack movement returns early, so camera, vehicles, GPS, power-ups, windmills and
            // the tick counter all wait while it lasts.
            if (player.powerupState == PowerupState.Jetpack)
            {
                player.JetpackMovement();
                return;
            }

            if (hideOutState == HideOutState.OnGoingCowGoingToHideOutPosition)
            {
                player.Hideout();
            }
            else
            {
                // Do not move if cow is idle
                if (hideOutState != HideOutState.OnGoingCowIdle)
                {
                    player.Move();
                    // With the counter at 0, 30, 60 and so on, anger drops on every 30th moving
                    // tick.
                    if (fixedUpdateCount % 30 == 0 && player.isAngry)
                    {
                        player.ReduceAnger();
                    }
                }
            }

            cameraManager.CheckIfPlayerIsHidden();
            VehicleManager.Instance.AI();
            gpsManager.UpdateGPSDirection();

            // The first running tick has a count of 0, so power-ups are repositioned at once and
            // then every 300 ticks.
            if (fixedUpdateCount % 300 == 0)
            {
                fixedUpdateCount = 0;
                PowerupsManager.Instance.PositionAtNearestAvailablePosition();
            }

            WindmillRotator.Instance.Rotate();
            fixedUpdateCount ++;
        }
    }
    #endregion
	public void ChangeState(GameState state)
	{
		gameState = state;
		// Running resumes enemies, while Paused and Over stop them; any other state only changes
		// gameState.
		if (state == GameState.Running)
		{
            EnemyManagerFarmMode.instance.Resume();
		}
		else if (state == GameState.Paused)
		{
            EnemyManagerFarmMode.instance.Stop();
        }
        else if (state == GameState.Over)
        {
            EnemyManagerFarmMode.instance.Stop();
        }

        // After any state change, an angry player replays the Anger1 animation.
        if (player.isAngry) {
            player.PlayAnimation("Anger1");
        }
    }

	void OnApplicationPause(bool pauseStatus)
	{
		// Saves only when the app goes to the background, not when it resumes.
		if (pauseStatus)
			if (playerPrefsManager != null)
				playerPrefsManager.SavePlayerPrefs();
    }
	void OnDisable()
	{
        // Saves again when this manager is disabled, which includes the scene unloading.
        if (playerPrefsManager != null)
            playerPrefsManager.SavePlayerPrefs();
    }
}
