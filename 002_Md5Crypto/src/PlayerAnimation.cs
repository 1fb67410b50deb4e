/*
 * Handles the farm player's animation callbacks, passing hits on to PlayerFarmMode and PlayerData
 * and playing effects and sound. Two counters alternate running and tail animations: after 20 run
 * completions shouldMoveTail is set, and after 5 tail completions it is cleared, with each switch
 * zeroing both counters.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.Events;

public class PlayerAnimation : MonoBehaviour {

    private UIManager uiManager;
    private PlayerFarmMode player;

    private int tailAnimationFrequency = 20;
    private int tailAnimationMaxCount = 5;
    private int runAnimationCount;
    private int tailAnimationCount;

    [SerializeField]
    private ParticleSystem shockWave;

    [SerializeField]
    private ParticleSystem CowSoul;

    void Start()
    {
        runAnimationCount = 0;
        uiManager = UIManager.instance;
        player = PlayerFarmMode.instance;

    }

    void GameOver()
    {
        CowSoul.Play();

        // The 3.35 s delay lets the soul effect play before the game-over popup opens; the string
        // must match OpenUiPopUP's name exactly.
        Invoke("OpenUiPopUP", 3.35f);
    }

    void OpenUiPopUP()
    {
            uiManager.GameOver();
    }

    void OnHitCompleted()
    {
        player.OnHitCompleted();
    }

    void OnHit()
    {
        // Adds one anger per hit only while below the completion threshold, so the level stops at
        // that value.
        if (PlayerData.instance.currentData["AngerLevel"] < PlayerData.instance.hitsForCompletingAngerLevel) { PlayerData.instance.ChangeValue("AngerLevel", 1); }
        player.OnHit();
        
    }

    void OnRunAnimationCompletion()
    {
        runAnimationCount++;
        if (runAnimationCount % tailAnimationFrequency == 0)
        {
            player.shouldMoveTail = true;
            runAnimationCount = 0;
            tailAnimationCount = 0;
        }
    }

    void OnTailAnimationCompletion()
    {
        tailAnimationCount++;
        if (tailAnimationCount % tailAnimationMaxCount == 0)
        {
            player.shouldMoveTail = false;
            runAnimationCount = 0;
            tailAnimationCount = 0;
        }
    }

    void ShockWave()
    {
        shockWave.Play();
        // Shakes the main camera's parent for 0.3 s at strength 1 with vibrato 20.
        Camera.main.transform.parent.DOShakePosition(0.3f,1f,20);
    }

    public void PlayAudio()
    {
        if (PlayerPrefs.GetInt("Sound") == 1 && FarmModeManager.instance.gameState == GameState.Running)
        {
            GetComponent<AudioSource>().Play();
        }
    }
}
