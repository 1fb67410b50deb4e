/*
 * Acts as the farm-mode HUD singleton that other systems call to update coins, health and anger,
 * toggle powerup, hideout and objective panels, and send game-over, revive, restart and scene
 * loads through SceneLoader. Awake collects the tutorial screens and shows the current pen's buy
 * button. Start waits for level loading, then runs a camera fly-through once per install, guarded
 * by a PlayerPrefs key. It then starts a self-repeating loop that slides the friend and enemy
 * panels in. Time.timeScale is shared state: the objective screen, revive panel and info popup set
 * it to 0, and closing them sets it back to 1.
 */
using System;
using System.Collections;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

using UnityEngine.Video;
using UnityEngine.Purchasing;

public class UIManager : MonoBehaviour
{
    /// <summary>
    /// Assigned in Awake. Other scripts and this class's own callbacks reach the manager through
    /// it, and the last Awake to run replaces any earlier value.
    /// </summary>
    public static UIManager instance;

    [SerializeField]
    private Text coinsText;
    [SerializeField]
    private Image health;
    [SerializeField]
    private Image angerLevel;

    /// <summary>
    /// Awake sets this to false when the "farmviewtutorial" key already exists. Start runs the
    /// fly-through only while it is true, then writes that key so later sessions skip the intro.
    /// </summary>
    [HideInInspector]
    public bool canLoadFarmviewTutorial = true;

    public bool isLoadingOnStart = true;

    [SerializeField]
    private GameObject gameOver;
    [SerializeField]
    private GameObject gameOverWater;
    private FarmModeManager gameManager;
    private PlayerFarmMode player;
    [SerializeField]
    private GameObject powerupUIObject;
    [SerializeField]
    private Image powerupUI;
    [SerializeField]
    private float minValue;
    [SerializeField]
    private float maxValue;
    [SerializeField]
    private GameObject hideoutUIObject;
    [SerializeField]
    private Image hideoutUI;
    [SerializeField]
    private Sprite skateboard;
    [SerializeField]
    private Sprite jetpack;
    [SerializeField]
    private Image powerupImage;
    /// <summary>
    /// Both bars use these two colors in opposite directions: health lerps from minColor to
    /// maxColor as it fills, and anger lerps from maxColor to minColor.
    /// </summary>
    [SerializeField]
    private Color maxColor;
    [SerializeField]
    private Color minColor;
    [SerializeField]
    private GameObject pauseButton;
    [SerializeField]
    private Color gPSOn;
    [SerializeField]
    private Color gPSOff;
    [SerializeField]
    private GameObject gPSObject;
    [SerializeField]
    private GameObject cowParticleEffect;
    [SerializeField]
    private GameObject flashScreen;

    /// <summary>
    /// Set only at the very end of Start, after the camera has been handed back to CameraFollower.
    /// </summary>
    [HideInInspector]
    public bool isStartVideoFinished;

    /// <summary>
    /// RepositionAfterFlashingScreen moves the player here. Nothing in this class assigns it.
    /// </summary>
    public Vector3 positionAfterFlashingScreen;
    [SerializeField]
    private Transform playerCamera;
    [SerializeField]
    private Text time;
    [SerializeField]
    private Slider slider;
    [SerializeField]
    private BoxCollider hit;
    [SerializeField]
    private GameObject cancelSkateboard;
    [SerializeField]
    private GameObject cancelJetpack;
    private Vector3 tempHit;
    [SerializeField]
    private GameObject[] penGateEffects;
    [SerializeField]
    private GameObject cowHeart;
    [SerializeField]
    private GameObject clouds;
    [SerializeField]
    private GameObject farm;
    [SerializeField]
    public GameObject fog;
    /// <summary>
    /// Local Y targets for the fog: SetPlane and MoveFogUp use 200, BringFogInView uses 18 and
    /// MoveFogDown uses -200.
    /// </summary>
    private float fogMaxHeight = 200;
    private float fogVisibleHeight = 18;
    private float fogMinHeight = -200;
    /// <summary>
    /// Captured in Awake, before SetPlane can detach the clouds. ActivateFarm reapplies both as
    /// local values after parenting the clouds to the player.
    /// </summary>
    private Vector3 cloudsInitialPosition;
    private Vector3 cloudsInitialRotation;
    [SerializeField]
    private ObjectiveUI objectiveUI;

    [SerializeField]
    private Animation objectivesBG;
    [SerializeField]
    private Image objectivesBGImage;
    [SerializeField]
    private Button arrowObjectives;
    [SerializeField]
    private GameObject objectivesScreen;
    /// <summary>
    /// Rebuilt in Awake from the children of the object tagged "TutorialScreens". UpdateUI uses its
    /// length as the upper bound for a valid tutorial state.
    /// </summary>
    public GameObject[] tutorialObjects;
    /// <summary>
    /// When true, the next ToggleObjectiveUI clears it and advances the tutorial by one step before
    /// opening or closing the screen.
    /// </summary>
    public bool isTutorialActiveForObjectives;

    [SerializeField]
    private DOTweenAnimation PowerupParent;
    [SerializeField]
    private DOTweenAnimation PowerupPanel;

    [SerializeField]
    private RectTransform HudParent;
    [SerializeField]
    private RectTransform TutParent;

    /// <summary>
    /// Played one after another in the first-run intro. Each path gets 3.5 s of play plus a 0.5 s
    /// overlay fade.
    /// </summary>
    [SerializeField]
    private DOTweenPath[] AnimatedPaths;

    [SerializeField]
    public DOTweenAnimation Overlay;

    [SerializeField]
    public DOTweenAnimation OverlayJetPack;

    public DOTweenAnimation Healthpanel;

    /// <summary>
    /// Maps the normalized time 0..1 of the intro's two-second camera turn to a slerp fraction.
    /// </summary>
    public AnimationCurve mlinearCurve;

    public VideoClip videoToPlay;

    private VideoPlayer videoPlayer;
    private VideoSource videoSource;

    /// <summary>
    /// Hides every per-pen buy button and the info button. Awake calls this and then re-enables
    /// only the current pen's button, and ByPassObjectives calls it once the objectives are
    /// cleared.
    /// </summary>
    public void DisableAllObjectivesBtn()
    {

        for (int i = 0; i < BuyObjectiveButtons.Length; i++)
        {

            BuyObjectiveButtons[i].SetActive(false);
        }
        iBtn.SetActive(false);
    }

    public GameObject iBtn;
    public GameObject[] BuyObjectiveButtons;
    public DOTweenAnimation friendAnim;
    public DOTweenAnimation enemyAnim;

    public GameObject saveMeObject;
    public GameObject clearObjObject;

    /// <summary>
    /// Throws unless the "TutorialScreens" object, ObjectivesUI.Instance and
    /// PenUnlockingManager.instance all exist and BuyObjectiveButtons has an entry for the current
    /// pen index.
    /// </summary>
    private void Awake()
    {
        int i = 0;
        Transform tutorialScreens = GameObject.FindGameObjectWithTag("TutorialScreens").transform;
        tutorialObjects = new GameObject[tutorialScreens.childCount];
        for (; i < tutorialScreens.childCount; i++)
        {
            tutorialObjects[i] = tutorialScreens.GetChild(i).gameObject;
        }
        cloudsInitialPosition = clouds.transform.localPosition;
        cloudsInitialRotation = clouds.transform.localEulerAngles;
        instance = this;

        ObjectivesUI.Instance.Init(objectivesScreen);


        int currentPen = PenUnlockingManager.instance.Pen;
        DisableAllObjectivesBtn();
        // The array is indexed directly by pen number, so pen 2 shows BuyObjectiveButtons[2].
        BuyObjectiveButtons[currentPen].SetActive(true);


        iBtn.SetActive(true);

        if (PlayerPrefs.HasKey("farmviewtutorial"))
        {
            canLoadFarmviewTutorial = false;
        }

    }

    /// <summary>
    /// Flips on every pass of BuyObjectiveButtons' companion loop, BringCharactersInFront. It
    /// starts false, so the enemy panel is shown first.
    /// </summary>
    bool isFriend = false;

    /// <summary>
    /// After the wait, slides one panel forward, schedules its retreat six seconds later and flips
    /// isFriend. Each run starts exactly one successor with a random 18–30 s delay, so the loop
    /// lasts until this behaviour stops its coroutines. Before showing the friend panel,
    /// saveMeObject is shown when no pen is available to unlock, and clearObjObject otherwise.
    /// </summary>
    IEnumerator BringCharactersInFront(float waitTime)
    {
        Debug.Log("waitTime for characters = = " + waitTime);
        yield return new WaitForSeconds(waitTime);

        if (isFriend)
        {
            if (!PenUnlockingManager.instance.IsPenAvailableForUnlocking)
            {
                saveMeObject.SetActive(true);
                clearObjObject.SetActive(false);
            }
            else
            {
                saveMeObject.SetActive(false);
                clearObjObject.SetActive(true);

            }
            friendAnim.DOPlayForward();
            StartCoroutine(StopFriendAnim());
            isFriend = false;
        }
        else
        {
            enemyAnim.DOPlayForward();
            StartCoroutine(StopEnemyAnim());
            isFriend = true;
        }
        float timerForComingBack = UnityEngine.Random.Range(18f, 30f);
        StartCoroutine(BringCharactersInFront(timerForComingBack));
    }

    /// <summary>
    /// Uses scaled time, so while timeScale is 0 the panel stays out until play resumes.
    /// </summary>
    IEnumerator StopFriendAnim()
    {
        yield return new WaitForSeconds(6f);
        friendAnim.DOPlayBackwards();
    }

    IEnumerator StopEnemyAnim()
    {
        yield return new WaitForSeconds(6f);
        enemyAnim.DOPlayBackwards();
    }

    public Image friendImage;

    public Image enemyImage;

    /// <summary>
    /// Waits for level loading to end plus one second before reading currentPen. The friend sprite
    /// uses pen+1 and the enemy sprite uses the pen itself, so pen 0 loads Panel/Friend/1 and
    /// Panel/Enemy/0.
    /// </summary>
    private IEnumerator Start()
    {
        Debug.Log("PenClear = " + PlayerPrefs.GetInt("PenClear"));
        Debug.Log("UnlockedPen = " + PlayerPrefs.GetInt("UnlockedPen"));
        Debug.Log("PenLevel = " + PlayerPrefs.GetInt("PenLevel"));
        Debug.Log("PenValue = " + PlayerPrefs.GetInt("PenValue"));
        fog.SetActive(false);
        while (Application.isLoadingLevel)
        {
            yield return null;
        }
        yield return new WaitForSeconds(1);
        Debug.Log("current pen = " + PenUnlockingManager.instance.currentPen);

        friendImage.sprite = UnityEngine.Resources.Load<Sprite>("Panel/Friend/" + (PenUnlockingManager.instance.currentPen + 1));
        Debug.Log("friendImage.sprite" + friendImage.sprite);
        enemyImage.sprite = UnityEngine.Resources.Load<Sprite>("Panel/Enemy/" + PenUnlockingManager.instance.currentPen);
        bool hasLoadedfromVideoMode = false;

        // First-run intro: the main camera is disabled and the game paused while each path plays
        // between overlay fades. With three paths this takes 3 × 4 s + 2.5 s = 14.5 s before the
        // follower camera is re-enabled.
        if (canLoadFarmviewTutorial)
        {
            DisableAllObjectivesBtn();
            Camera.main.enabled = false;
            FarmModeManager.instance.gameState = GameState.Paused;
            PrineRiaLog.LogError("Pause Called....");
            CameraFollower.instance.movementSmoothness = 1;
            for (int i = 0; i < AnimatedPaths.Length; i++)
            {
                Overlay.DOPlayForward();
                AnimatedPaths[i].gameObject.SetActive(true);
                AnimatedPaths[i].DOPlay();
                yield return new WaitForSeconds(3.5f);
                Overlay.DOPlayBackwards();
                yield return new WaitForSeconds(0.5f);
                AnimatedPaths[i].gameObject.SetActive(false);
            }
            yield return new WaitForSeconds(2.5f);
            CameraFollower.instance.GetComponent<Camera>().enabled = true;
            Overlay.DOPlayForward();
            canLoadFarmviewTutorial = false;
            hasLoadedfromVideoMode = true;
            // Persisting the key is what makes Awake's HasKey check skip the intro on later runs.
            PlayerPrefs.SetInt("farmviewtutorial", 1);
            Application.targetFrameRate = 60;
        }
        else
        {
            // Without the intro, the camera snaps straight to its target instead of flying in.
            CameraFollower.instance.transform.position = CameraFollower.instance.target.position;
            canLoadFarmviewTutorial = false;
            Overlay.DOPlayForward();

        }

        float timerForComingBack = UnityEngine.Random.Range(15f, 25f);
        StartCoroutine(BringCharactersInFront(timerForComingBack));

        // Outside the tutorial the objectives screen is shown. In the tutorial the powerup panel
        // is hidden and the objectives screen is left as it was.
        if (!FarmModeManager.instance.isTutorialActive)
        {
            gameManager = FarmModeManager.instance;
            this.SetObjectives(true);
            player = PlayerFarmMode.instance;
            while (Application.isLoadingLevel)
            {
                yield return null;
            }
        }
        else
        {
            gameManager = FarmModeManager.instance;
            PowerupParent.gameObject.SetActive(false);
            player = PlayerFarmMode.instance;
            yield return null;
        }

        UpdateUI("Coin", PlayerData.instance.currentData["Coin"]);
        // After the intro, DOTween moves the camera to its target over 2 s while the loop slerps
        // its rotation by mlinearCurve over the same 2 s. Two seconds after that, the game is set
        // to Paused.
        if (hasLoadedfromVideoMode)
        {
            yield return new WaitForSeconds(0.5f);
            CameraFollower.instance.transform.DOMove(CameraFollower.instance.target.position, 2).SetEase(Ease.InOutSine);
            float mTime = 0.0f;
            Quaternion mStart = CameraFollower.instance.transform.rotation;
            while (mTime < 2)
            {
                CameraFollower.instance.transform.rotation = Quaternion.Slerp(mStart, CameraFollower.instance.target.rotation, instance.mlinearCurve.Evaluate(mTime / 2));
                mTime += Time.deltaTime;
                yield return null;
            }
            yield return new WaitForSeconds(2f);
            FarmModeManager.instance.ChangeState(GameState.Paused);
            PrineRiaLog.LogError("Pause Called....");
        }
        else
        {
            yield return new WaitForSeconds(0.5f);
        }
        // Both branches end here. Following is enabled with smoothness 5, replacing the value of 1
        // that the intro used.
        CameraFollower.instance.CanFollow = true;
        CameraFollower.instance.movementSmoothness = 5;
        isStartVideoFinished = true;
    }


    /// <summary>
    /// Offers a revive only when the life system allows it and a video ad can load. The revive
    /// panel is instantiated under HudParent from Resources "RevivePanel" and time is frozen.
    /// Otherwise, or if any step throws, the water or normal game-over panel is shown according to
    /// waterGameover, so the round always ends visibly.
    /// </summary>
    public void checkRevive()
    {
        try
        {
            if (LifeManager.instance.canRevive && AdManagerPrineRia.instance.canLoadVideoAd())
            {
                GameObject revivePanel = Instantiate(Resources.Load("RevivePanel") as GameObject, HudParent.transform);

                Time.timeScale = 0;
            }
            else
            {
                if (waterGameover)
                    gameOverWater.SetActive(true);
                else
                    gameOver.SetActive(true);
            }
        }
        catch (Exception)
        {
            if (waterGameover)
                gameOverWater.SetActive(true);
            else
                gameOver.SetActive(true);
        }
    }


    /// <summary>
    /// Adds one life capped at 5 (4 becomes 5, 5 stays 5) and reloads "Farm". It then clears
    /// canRevive so checkRevive won't offer the panel while that flag stays false.
    /// </summary>
    public void RevivePlayer()
    {
        if (LifeManager.instance.currentPlayerLives < 5)
            LifeManager.instance.currentPlayerLives++;

        SceneLoader.instance.LoadScene("Farm");
        LifeManager.instance.canRevive = false;

    }

    /// <summary>
    /// Declining the revive shows the same game-over panel that checkRevive falls back to and also
    /// clears canRevive.
    /// </summary>
    public void DiscardRevive()
    {
        if (waterGameover)
            gameOverWater.SetActive(true);
        else
            gameOver.SetActive(true);
        LifeManager.instance.canRevive = false;
    }

    public void OnPlayPressed()
    {

        PowerupParent.DOPlayBackwards();
        PowerupPanel.DOPlayBackwards();
        StartCoroutine(DisablePowerupPanel());

    }
    IEnumerator DisablePowerupPanel()
    {
        // Real time is needed because timeScale may be 0 while the powerup panel is open, and a
        // scaled wait would then never finish.
        yield return new WaitForSecondsRealtime(PowerupPanel.duration);
        PowerupParent.gameObject.SetActive(false);
        Time.timeScale = 1;
    }

    /// <summary>
    /// Only shows or hides the screen. The int overload below fills in its texts.
    /// </summary>
    public void SetObjectives(bool value)
    {
        objectivesScreen.SetActive(value);
    }

    public void HighlightObjectives()
    {
        if (objectivesBG != null)
            objectivesBG.Play();

        if (arrowObjectives != null)
            arrowObjectives.interactable = false;
    }

    public void Next()
    {
        TutorialManager.instance.Next();
        AudioController.instance.playSingleAudio(AudioController.instance.ButtonClick, 1);
    }

    /// <summary>
    /// The background image is reset to white because stopping the animation leaves its last
    /// sampled color on the image.
    /// </summary>
    public void StopHighlightingObjectives()
    {
        objectivesBG.Stop();
        objectivesBGImage.color = Color.white;
        if (arrowObjectives != null)
            arrowObjectives.interactable = true;
    }

    public void ShowPenGateEffect(int value)
    {


    }

    public void HidePenGateEffect()
    {
        foreach (GameObject pen in penGateEffects)
        {
            pen.SetActive(false);
        }
    }

    public void UpdateTime(string value)
    {
        time.text = value;
    }

    /// <summary>
    /// The screen's anchored Y picks the direction: above 0 is treated as closed, so the screen
    /// tweens in, the game pauses and objectives refresh. Otherwise it tweens out and timeScale
    /// returns to 1. Any pending tutorial step is advanced first.
    /// </summary>
    public void ToggleObjectiveUI()
    {
        if (isTutorialActiveForObjectives)
        {
            isTutorialActiveForObjectives = false;
            TutorialManager.instance.Next();
        }
        if (objectivesScreen.GetComponent<RectTransform>().anchoredPosition.y > 0)
        {
            Time.timeScale = 0;
            objectivesScreen.GetComponent<DOTweenAnimation>().DOPlayForward();
            objectiveArrow.DOPlayForward();
            ObjectivesManager.Instance.UpdateObjective();
        }
        else
        {
            Time.timeScale = 1;
            objectivesScreen.GetComponent<DOTweenAnimation>().DOPlayBackwards();
            objectiveArrow.DOPlayBackwards();
        }
    }

    public void Flash(bool value)
    {
        flashScreen.SetActive(value);
    }
    /// <summary>
    /// MovePosition takes effect on the next physics step, and the flash overlay is hidden at once.
    /// </summary>
    public void RepositionAfterFlashingScreen()
    {
        player.rigidbody.MovePosition(positionAfterFlashingScreen);
        flashScreen.SetActive(false);
    }

    /// <summary>
    /// isCompleted selects ObjectiveUI's completed wording instead of the progress wording for the
    /// same three counts.
    /// </summary>
    public void SetObjectives(int coins, int enemyHits, int objectHits, bool isCompleted = false)
    {
        if (!isCompleted)
        {
            objectiveUI.SetText(coins, enemyHits, objectHits);
        }
        else
        {
            objectiveUI.SetCompletedText(coins, enemyHits, objectHits);
        }
    }

    /// <summary>
    /// Saves prefs before branching so that both paths keep progress. With 0 or fewer lives, a
    /// popup is shown whose callback loads "Splash" and no reload happens. Otherwise the active
    /// scene is reloaded by name.
    /// </summary>
    public void Restart()
    {

        PlayerPrefsManager.instance.SavePlayerPrefs();
        if (LifeManager.instance.currentPlayerLives <= 0)
        {
            SceneLoader.instance.ShowPopupWithTwoOption("You are out of lives! Come back after sometime.", () =>
            {
                SceneLoader.instance.LoadScene("Splash");
            });
            return;
        }
        else
        {
            AudioController.instance.playSingleAudio(AudioController.instance.ButtonClick, 1);
            SceneLoader.instance.LoadScene(UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
        }
    }
    public void LoadScene(string value)
    {
        PlayerPrefsManager.instance.SavePlayerPrefs();
        SceneLoader.instance.LoadScene(value);
        AudioController.instance.playSingleAudio(AudioController.instance.ButtonClick, 1);
    }
    /// <summary>
    /// Polls once per frame until the Overlay tween stops. It then shows the mission popup, whose
    /// callback hides the loader and popup and opens the objectives screen.
    /// </summary>
    private IEnumerator WaitForOverlay()
    {
        while (Overlay.tween.IsPlaying())
            yield return 0;

        SceneLoader.instance.ShowPopupWithSingleOption("Congratulations! A new mission is available!", () =>
        {
            SceneLoader.instance.gameObject.SetActive(false);
            SceneLoader.instance.Popup.gameObject.SetActive(false);
            instance.ToggleObjectiveUI();

        });
    }

    public void WaitForOverlayFcn()
    {
        StartCoroutine(WaitForOverlay());
    }

    /// <summary>
    /// Unknown keys are ignored. Image.fillAmount clamps to 0..1, so health 750 gives 0.75, and an
    /// anger count past the target still reads exactly 1, which triggers the health-panel pulse
    /// and, while tutorialState indexes a tutorial screen, shows that tutorial with TutParent moved
    /// to sibling index 0.
    /// </summary>
    public void UpdateUI(string key, int value)
    {
        switch (key)
        {
            case "Coin":
                coinsText.text = string.Empty + value;
                break;

            case "Health":
                {
                    health.fillAmount = value / 1000f;
                    health.color = Color.Lerp(minColor, maxColor, health.fillAmount);
                    break;
                }
            case "AngerLevel":
                {
                    // The float cast avoids integer division: 5 hits of a 10-hit target gives 0.5,
                    // not 0.
                    angerLevel.fillAmount = ((float)value / PlayerData.instance.hitsForCompletingAngerLevel);
                    angerLevel.color = Color.Lerp(maxColor, minColor, angerLevel.fillAmount);
                    if (angerLevel.fillAmount == 1)
                    {
                        Healthpanel.DOPlayForward();
                        Debug.Log("Angry tutorial state " + PlayerPrefsManager.instance.tutorialState);
                        if (PlayerPrefsManager.instance.tutorialState < instance.tutorialObjects.Length)
                        {
                            TutParent.SetSiblingIndex(0);
                            TutorialManager.instance.ShowExplicitTut(PlayerPrefsManager.instance.tutorialState);
                        }
                    }
                    break;
                }
        }
    }

    /// <summary>
    /// Set by GameOverWater. It decides which game-over panel checkRevive and DiscardRevive show.
    /// </summary>
    private bool waterGameover;
    public void GameOver()
    {
        checkRevive();
    }
    public void GameOverWater()
    {
        waterGameover = true;
        checkRevive();
    }
    public void Skateboard()
    {
        player.ChangePowerupState(PowerupState.Skateboard);
    }
    public void Jetpack()
    {
        player.ChangePowerupState(PowerupState.Jetpack);
        PrineRiaLog.Log("Overlay Animation called......:::::::::");
        // Starting the coroutine by name works because AnimateOverlayForJetPack is a method of
        // this behaviour.
        instance.StartCoroutine("AnimateOverlayForJetPack");

    }


    /// <summary>
    /// Clears the powerup, stops plane and skate music, and sets every farm-music source back to
    /// full volume.
    /// </summary>
    public void EndPowerup()
    {
        player.ChangePowerupState(PowerupState.NoPowerup);

        AudioController.instance.StopMusic(AudioController.instance.Plane);
        AudioController.instance.StopMusic(AudioController.instance.Skate);

        GameObject[] farmMusicObjects = AudioController.instance.getAudioSourceFromClip(AudioController.instance.FarmClip);
        foreach (GameObject farmMusic in farmMusicObjects)
        {
            farmMusic.GetComponent<AudioSource>().volume = 1;
        }


    }
    /// <summary>
    /// When showing the panel, any state other than Skateboard is treated as jetpack and calls
    /// SetPlane first. Hiding the panel changes no sprite.
    /// </summary>
    public void SetPowerupUI(bool value)
    {
        if (value)
        {
            if (player.powerupState == PowerupState.Skateboard)
            {
                powerupImage.sprite = skateboard;

            }

            else
            {
                SetPlane();
                powerupImage.sprite = jetpack;
            }
        }
        powerupUIObject.SetActive(value);
    }
    /// <summary>
    /// The clouds are detached while keeping their world pose, so the Y of 300 becomes a world
    /// height. The fog is then sent to its top height.
    /// </summary>
    public void SetPlane()
    {
        clouds.transform.SetParent(null, true);
        clouds.transform.SetLocalPositionY(300);
        fog.transform.SetLocalPositionY(fogMaxHeight);
    }


    private void DeactivateFog()
    {

    }
    /// <summary>
    /// The activeSelf guards make repeated calls do nothing. ActivateFarm re-parents the clouds to
    /// the player and restores their Awake pose.
    /// </summary>
    public void DeactivateFarm()
    {
        if (farm.activeSelf)
        {
            farm.SetActive(false);
            clouds.SetActive(true);
        }
    }
    public void ActivateFarm()
    {
        if (!farm.activeSelf)
        {
            clouds.SetActive(false);
            clouds.transform.SetParent(player.transform);
            clouds.transform.localPosition = cloudsInitialPosition;
            clouds.transform.localEulerAngles = cloudsInitialRotation;
            farm.SetActive(true);
        }
    }

    /// <summary>
    /// Each call covers 4 × fixedDeltaTime of the remaining distance. With a 0.02 s step that is
    /// 8%, so fog at 200 moving toward 18 reaches 185.44 after one call.
    /// </summary>
    public void BringFogInView()
    {
        fog.transform.SetLocalPositionY(Mathf.Lerp(fog.transform.localPosition.y, fogVisibleHeight, Time.fixedDeltaTime * 4));
    }

    public void MoveFogDown()
    {
        fog.transform.SetLocalPositionY(Mathf.Lerp(fog.transform.localPosition.y, fogMinHeight, Time.fixedDeltaTime * 4));
    }

    public void MoveFogUp()
    {
        fog.transform.SetLocalPositionY(Mathf.Lerp(fog.transform.localPosition.y, fogMaxHeight, Time.fixedDeltaTime * 4));
    }

    /// <summary>
    /// Shifts the clouds against the player's forward direction by cloudsMovementSpeed per call.
    /// For example, speed 2 with forward (0,0,1) lowers local z by 2.
    /// </summary>
    public void MoveClouds()
    {
        clouds.transform.SetLocalPositionX(clouds.transform.localPosition.x - Utility.instance.cloudsMovementSpeed * player.transform.forward.x);
        clouds.transform.SetLocalPositionY(clouds.transform.localPosition.y - Utility.instance.cloudsMovementSpeed * player.transform.forward.y);
        clouds.transform.SetLocalPositionZ(clouds.transform.localPosition.z - Utility.instance.cloudsMovementSpeed * player.transform.forward.z);
    }

    /// <summary>
    /// Scales the heart to 1.2 over 0.2 s. iTween then calls resetPlayer by name on this object,
    /// which scales it back to 1 over 0.1 s, so renaming resetPlayer stops that second step.
    /// </summary>
    public void playerHit()
    {
        iTween.ScaleTo(this.cowHeart.gameObject, iTween.Hash("x", 1.2f, "y", 1.2f, "time", 0.2f, "OnComplete", "resetPlayer", "onCompleteTarget", this.gameObject));
    }

    void resetPlayer()
    {
        iTween.ScaleTo(this.cowHeart.gameObject, iTween.Hash("x", 1f, "y", 1f, "time", 0.1f));
    }

    public void UpdatePowerupUI(float value, float maxValue)
    {
        // Maps the ratio into 0.2..1 so the bar never looks empty: 0 gives 0.2, half gives 0.6 and
        // full gives 1.
        powerupUI.fillAmount = 0.8f * (value / maxValue) + 0.2f;
    }

    public void SetHideoutUI(bool value)
    {
        hideoutUIObject.SetActive(value);
    }

    public void Pressed(Transform button)
    {
        button.localScale = new Vector3(0.7f, 0.7f, 0.7f);
    }
    public void Released(Transform button)
    {
        button.localScale = Vector3.one;
    }
    /// <summary>
    /// gameManager is fetched here when Start hasn't assigned it yet.
    /// </summary>
    public void Pause()
    {
        if (gameManager == null)
        {
            gameManager = FarmModeManager.instance;
        }
        gameManager.ChangeState(GameState.Paused);
        PrineRiaLog.LogError("Pause Called....");
    }
    public void Resume()
    {
        gameManager.ChangeState(GameState.OnGoing);
        AudioController.instance.playSingleAudio(AudioController.instance.ButtonClick, 1);
    }
    public void Music()
    {

    }

    public void Sound()
    {
    }
    public void SetPauseButton(bool value)
    {
        pauseButton.SetActive(value);
    }
    public void ParticleEffect(bool value)
    {
        cowParticleEffect.SetActive(value);
    }

    [SerializeField]
    private GameObject skateboardColliders;

    public void SkateboardColliders(bool value)
    {
        skateboardColliders.SetActive(value);
    }

    public void EndJetpack()
    {
        PlayerFarmMode.instance.shouldEndJetpack = true;
        StartCoroutine(AnimateOverlayForJetPack());
    }

    public void SetJetpackCancelUI(bool value)
    {
        cancelJetpack.SetActive(value);
    }

    public void SetSkateboardCancelUI(bool value)
    {
        cancelSkateboard.SetActive(value);
    }

    public bool shouldEnableGPSExplicitly = false;

    /// <summary>
    /// Stops the health-panel pulse and restores its scale. At tutorial state 8, it moves TutParent
    /// to sibling index 1 and advances the tutorial. Anger starts only with no powerup, PlayerData
    /// reporting angry and the player outside the hideout.
    /// </summary>
    public void StartAnger()
    {
        Healthpanel.DOPause();
        Healthpanel.transform.localScale = Vector3.one;
        Debug.Log("Angry tutorial state " + PlayerPrefsManager.instance.tutorialState);
        if (PlayerPrefsManager.instance.tutorialState == 8)
        {
            TutParent.SetSiblingIndex(1);
            TutorialManager.instance.Next();
        }
        if (player.powerupState == PowerupState.NoPowerup && PlayerData.instance.IsAngry() && gameManager.hideOutState == HideOutState.Outside)
        {

            player.isAngry = true;
            AudioController.instance.playLoopAudio(AudioController.instance.CowAngry, true, 1);
            player.PlayAnimation("Anger1");
        }
    }
    public DOTweenAnimation objectiveArrow;

    public IEnumerator AnimateOverlayForJetPack()
    {
        OverlayJetPack.DOPlayForward();
        yield return new WaitForSeconds(3f);
        OverlayJetPack.DOPlayBackwards();
    }

    public bool isBuyBtnClick = false;

    /// <summary>
    /// Set here. ByPassObjectives and PurchaseFailed act only while it is true.
    /// </summary>
    public void BuyBtnClicked()
    {
        isBuyBtnClick = true;
    }

    /// <summary>
    /// Uses the popup variant that ignores time scale. Its callback leaves the game paused at
    /// timeScale 0.
    /// </summary>
    public void InfoForBuyBtn()
    {
        SceneLoader.instance.ShowPopupWithSingleOptionIgnoringTimescale("Allows you to clear objectives of the pen and doubles the coins collected in the current mission", () =>
        {
            SceneLoader.instance.gameObject.SetActive(false);
            SceneLoader.instance.Popup.gameObject.SetActive(false);
            Time.timeScale = 0;
        });

    }

    /// <summary>
    /// Adds twice the current coin-objective progress, so Coin 100 with CoinObjectives 30 becomes
    /// 160. It then sets all three objective counters to their targets so they read complete,
    /// refreshes the objectives, hides the buy buttons and toggles the objectives screen.
    /// </summary>
    public void ByPassObjectives()
    {
        if (isBuyBtnClick)
        {
            Debug.Log("PlayerData.instance.currentData [\"Coin\"] = " + PlayerData.instance.currentData["CoinObjectives"]);
            var currentScore = PlayerData.instance.currentData;
            currentScore["Coin"] += 2 * PlayerData.instance.currentData["CoinObjectives"];

            UpdateUI("Coin", PlayerData.instance.currentData["Coin"]);
            Debug.Log("later = " + PlayerData.instance.currentData["Coin"]);

            PlayerData.instance.currentData["CoinObjectives"] = ObjectivesManager.Instance.GetTargetCoins();
            PlayerData.instance.currentData["EnemyHitsObjectives"] = ObjectivesManager.Instance.GetTargetEnemyHits();
            PlayerData.instance.currentData["ObjectHitsObjectives"] = ObjectivesManager.Instance.GetTargetObjectHits();
            ObjectivesManager.Instance.UpdateObjective();
            DisableAllObjectivesBtn();
            ToggleObjectiveUI();

        }
    }


    public void PurchaseFailed()
    {
        if (isBuyBtnClick)
        {
            SceneLoader.instance.ShowPopupWithSingleOption("Purchase Failed!");
        }
    }


    /// <summary>
    /// Acts only for the product id whose numeric suffix is currentPen + 1, so pen 0 matches suffix
    /// 1. Any other product is ignored.
    /// </summary>
    public void OnPenUnlocked(Product purchasedProduct)
    {


        Debug.Log("purchasedProduct.definition.id = " + purchasedProduct.definition.id);
        if (purchasedProduct.definition.id.Equals("com.prineria.objectivesclear" + (PenUnlockingManager.instance.currentPen + 1)))
        {
            ByPassObjectives();

        }

    }

}
