/*
 * Keeps one persistent audio manager across scene loads and plays clips through it. Looping music
 * plays on spawned GameObjects tracked in the AS list, so later calls can find them by clip to
 * pause, resume, stop or mute them. One-shot 2D and 3D effects get their own short-lived objects
 * that are not tracked. The PlayerPrefs keys "Music" and "Sound" gate playback. A sceneLoaded
 * handler stops the random interval sounds and, in the Farm scene, rebinds the train, water and
 * vehicle sources.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;

public class AudioController : MonoBehaviour
{
    /// <summary>
    /// Objects spawned by playLoopAudio, each holding one AudioSource; the clip lookups and the
    /// pause and resume loops work only over this list.
    /// </summary>
    public List<GameObject> AS = new List<GameObject>();
    private AudioSource[] SoundAudioSources;
    private AudioSource[] MusicAudioSources;
    [Header("Generic Sounds")]
    public AudioClip ButtonClick;

    public AudioClip Error;
    public AudioClip Coin;
    public AudioClip HeartRevive;
    [Header("Splash Sounds")]
    public AudioClip CompanySplash;

    public AudioClip ComicIntro1;
    public AudioClip ComicIntro2;
    public AudioClip ComicIntro3;
    [Header("Home Sounds")]
    public AudioClip MainAmbient;

    public AudioClip ButtonSound;
    public AudioClip WeaponChange;
    public AudioClip CowMoo;
    public AudioClip WheelRotate;
    [Header("Home Shop Sounds")]
    public AudioClip CoinPurchase;

    public AudioClip SwipeNext;
    [Header("Home Settings Sounds")]
    public AudioClip InputSound;

    [Header("Map Sounds")]
    public AudioClip EnvironmentSound;

    public AudioClip SwipeUpAndDown;
    public AudioClip ClickPen;
    public AudioClip Popup;
    [Header("Farm Sounds")]
    public AudioClip FarmClip;

    public AudioClip FarmAmbient, Rooster, FarmHen, FarmCowMoo, BirdsChirping, CowRunning, HeadHits, HumanShout,
        Gunfire, FlyAfterHit, CoinswithPitchAscending,
        ObjectHit, WaterSplash, BarrelHit, BoxHit, CartHit, VehicleHit, PowerupCollect, CowAngry, Plane, Skate, Throw1, Throw2, Throw3;

    [Header("WeaponSelection Sounds")]
    public AudioClip PalletShuffle;

    public AudioClip Empty;
    public AudioClip MG, MG2, MiniGun, Rifle, Rifle2, ShotGun, SMG, SMG2, WeaponSelectionBackground;
    [Header("Pen Sounds")]
    public AudioClip ComicIntroPen;

    public AudioClip PenClip;
    public AudioClip EnemyFire, CowFire, EnemyBossEntry, BossDie, PenWin, PenLose;
    public AudioClip Cat1Gun, Cat2Gun, Cat3Gun, Cat4Gun, Cat5Gun;
    public AudioClip RhinoLaughEntry;
    public AudioClip PenBg2;
    public AudioClip HomeClip;
    public AudioSource TrainAudio;
    public GameObject[] WaterAmbientAudio;
    public GameObject[] VehiclesAudio;

    /// <summary>
    /// Shared by every instance: the first Awake sets it and becomes the instance, and any later
    /// AudioController destroys its own GameObject.
    /// </summary>
    static bool isLoaded;
    /// <summary>
    /// Checked by PlayIntervalSounds after the last interval; while it is false the interval
    /// sequence repeats.
    /// </summary>
    public bool stopIntervalAudios;
    /// <summary>
    /// Handle of the running interval coroutine, kept so a new call or a scene change can stop it
    /// before another starts.
    /// </summary>
    Coroutine intervalSoundsRoutine;
    public static AudioController instance;

    // Use this for initialization
    void Awake()
    {
        if (!isLoaded)
        {
            instance = this;
            DontDestroyOnLoad(this.gameObject);
            isLoaded = true;
        }
        else
        {
            Destroy(this.gameObject);
        }

        // PlayerPrefs.GetInt returns 0 for a missing key, so the UI camera's listener is switched
        // off unless Music was stored as 1; this also runs on a duplicate that is being destroyed.
        if (PlayerPrefs.GetInt("Music") == 0)
        {
            GameObject.Find("UI Camera").GetComponent<AudioListener>().enabled = false;
        }
    }

    void Start()
    {
        // Subscribed once here, so OnSceneChanged runs after every later scene load for the
        // surviving instance.
        SceneManager.sceneLoaded += OnSceneChanged;
    }

    public GameObject[] getAudioSourceFromClip(AudioClip ac)
    {
        // Walks backwards so RemoveAt does not shift entries not yet checked; Unity reports
        // destroyed objects as null, so sources destroyed elsewhere are dropped here.
        for (int i = AS.Count - 1; i >= 0; i--)
        {
            if (AS[i] == null)
            {
                AS.RemoveAt(i);
            }
        }
        // Matches on the AudioSource's current clip, so every object playing the same clip is
        // returned.
        return AS.Where(a => a.GetComponent<AudioSource>().clip == ac).ToArray();
    }

    public void playLoopAudio(AudioClip mClip, bool isSettingsDependent = true, float volume = 1)
    {
        VerifyAudioInstance();

        GameObject loopAudioObject = null;

        GameObject[] foundAudios = getAudioSourceFromClip(mClip);
        // An existing source for the clip is restarted instead of creating a second one; the
        // volume argument applies only to a newly created source.
        if (foundAudios.Length > 0)
        {
            foundAudios[0].GetComponent<AudioSource>().Play();
            loopAudioObject = foundAudios[0];
        }
        else
        {
            GameObject audioGameObject = new GameObject("Aud");
            AudioSource newAS = audioGameObject.AddComponent<AudioSource>();

            AS.Add(audioGameObject);

            newAS.loop = true;
            newAS.clip = mClip;
            newAS.volume = volume;
            newAS.Play();

            loopAudioObject = audioGameObject;
        }

        // With Music off, a settings-dependent loop is paused right after it starts, so it stays
        // in AS and UnPauseMusic can resume it later; passing false keeps it playing regardless.
        if (PlayerPrefs.GetInt("Music") == 0)
        {
            if (isSettingsDependent)
            {
                loopAudioObject.GetComponent<AudioSource>().Pause();
            }
        }
    }

    public void playSingleAudio(AudioClip mClip, float volume = 1)
    {
        VerifyAudioInstance();
        if (mClip == null)
        {
            return;
        }
        // Sound must be stored as exactly 1; a missing key reads as 0 and the clip is skipped.
        if (PlayerPrefs.GetInt("Sound") == 1)
        {
            GameObject audioGameObject = new GameObject("Aud");
            AudioSource newAS = audioGameObject.AddComponent<AudioSource>();

            newAS.spatialBlend = 0f;
            newAS.loop = false;
            newAS.clip = mClip;
            newAS.volume = volume;
            newAS.Play();

            // One-shot objects are not added to AS and remove themselves once the clip's length in
            // seconds has passed.
            Destroy(audioGameObject, mClip.length);
        }
    }

    public void playSingleAudio3D(AudioClip mClip, Vector3 position)
    {
        VerifyAudioInstance();
        if (mClip == null)
        {
            return;
        }
        if (PlayerPrefs.GetInt("Sound") == 1)
        {
            GameObject audioGameObject = new GameObject("Aud");
            AudioSource newAS = audioGameObject.AddComponent<AudioSource>();

            newAS.loop = false;
            newAS.clip = mClip;
            // Full 3D blend with linear rolloff to 100 units, so the effect fades to silence at
            // that distance from the listener.
            newAS.spatialBlend = 1f;

            newAS.Play();
            newAS.transform.position = position;
            newAS.maxDistance = 100.0f;
            newAS.rolloffMode = AudioRolloffMode.Linear;
            Destroy(audioGameObject, mClip.length);
        }
    }

    public void StopMusic(AudioClip ac)
    {
        VerifyAudioInstance();

        GameObject[] audiosToStop = getAudioSourceFromClip(ac);
        for (int i = 0; i < audiosToStop.Length; i++)
        {
            // Removed from AS before being destroyed, so later lookups have no entry to prune.
            AS.Remove(audiosToStop[i]);
            Destroy(audiosToStop[i]);
        }
    }

    public void PauseAllMusic(AudioClip ac)
    {
        VerifyAudioInstance();
        for (int i = 0; i < AS.Count; i++)
        {
            // Mutes by volume rather than pausing, so playback continues silently; ResumeAllMusic
            // sets every volume back to 1, replacing any custom volume given to playLoopAudio.
            AS[i].GetComponent<AudioSource>().volume = 0f;
        }
    }

    public void ResumeAllMusic(AudioClip ac)
    {
        VerifyAudioInstance();
        for (int i = 0; i < AS.Count; i++)
        {
            AS[i].GetComponent<AudioSource>().volume = 1f;
        }
    }

    public void PauseMusic(AudioClip ac)
    {
        VerifyAudioInstance();

        GameObject[] audiosToPause = getAudioSourceFromClip(ac);
        foreach (GameObject go in audiosToPause)
        {
            go.GetComponent<AudioSource>().Pause();
        }

    }

    public void PauseAllMusic()
    {
        VerifyAudioInstance();
        for (int i = 0; i < AS.Count; i++)
        {
            AS[i].GetComponent<AudioSource>().Pause();
        }
    }
    public void UnPauseAllMusic()
    {
        VerifyAudioInstance();
        for (int i = 0; i < AS.Count; i++)
        {
            AS[i].GetComponent<AudioSource>().Play();
        }
    }

    public void UnPauseMusic(AudioClip ac)
    {
        // Resumes only while Music is 1, so loops paused by the settings check in playLoopAudio
        // stay paused while music is off.
        if (PlayerPrefs.GetInt("Music") == 1)
        {
            GameObject[] audiosToResume = getAudioSourceFromClip(ac);
            foreach (GameObject go in audiosToResume)
            {
                go.GetComponent<AudioSource>().UnPause();
            }
        }
    }

    public void PlayAudioWithIntervalAudios(AudioClip loopableSound, float[] intervals,
        AudioClip[] intervalSounds, float volume = 1)
    {
        // The background loop ignores the Music setting, and any earlier interval routine is
        // stopped so only one runs at a time.
        playLoopAudio(loopableSound, false, volume);
        if (intervalSoundsRoutine != null) StopCoroutine(intervalSoundsRoutine);
        intervalSoundsRoutine = StartCoroutine(PlayIntervalSounds(intervals, intervalSounds));
    }

    public IEnumerator PlayIntervalSounds(float[] intervals, AudioClip[] intervalSounds)
    {
        stopIntervalAudios = false;
        for (int i = 0; i < intervals.Length; i++)
        {
            // Integer Random.Range excludes its upper bound, giving an index from 0 to Length - 1;
            // the clip is picked before the wait and played at half volume.
            int soundIndex = UnityEngine.Random.Range(0, intervalSounds.Length);
            yield return new WaitForSeconds(intervals[i]);
            playSingleAudio(intervalSounds[soundIndex], 0.5f);

            // Resetting i at the last interval keeps the sequence repeating until
            // stopIntervalAudios is set.
            if (i == intervals.Length - 1 && !stopIntervalAudios)
            {
                i = 0;
            }
        }
    }

    /// <summary>
    /// Creates a GameObject with a new AudioController when no instance is assigned; callers run
    /// this before touching instance state.
    /// </summary>
    public static void VerifyAudioInstance()
    {
        if (instance == null)
        {
            GameObject loader = new GameObject("AudioController");
            instance = loader.AddComponent<AudioController>();
        }
    }

    /// <summary>
    /// Static entry point that plays a clip as a settings-dependent loop through instance, creating
    /// a holder object first if none exists.
    /// </summary>
    public static void PlayAudio(AudioClip mClip)
    {
        if (instance == null)
        {
            GameObject soundSource = new GameObject("SoundSource");
            instance = soundSource.AddComponent<AudioController>();
        }

        instance.playLoopAudio(mClip);
    }

    public void DisableTrainAudio()
    {
        if (TrainAudio != null)
        {
            // Mutes the train by volume only, so the source keeps playing and EnableTrainAudio
            // restores full volume.
            TrainAudio.volume = 0.0f;
        }
    }

    public void EnableTrainAudio()
    {
        if (TrainAudio != null)
        {
            TrainAudio.volume = 1.0f;
        }
    }

    public void OnSceneChanged(Scene scene, LoadSceneMode mode)
    {
        // Resets the global listener volume to full at each scene load and stops any interval
        // routine started in the previous scene.
        AudioListener.volume = 1;
        PrineRiaLog.LogError("Stopping interval sounds....", null);
        stopIntervalAudios = true;
        if (intervalSoundsRoutine != null) StopCoroutine(intervalSoundsRoutine);

        // Only the Farm scene rebinds these references; GameObject.Find needs an active object
        // named Train with an AudioSource, and the tag searches return only active objects.
        if (scene.name == "Farm")
        {
            TrainAudio = GameObject.Find("Train").GetComponent<AudioSource>();
            WaterAmbientAudio = GameObject.FindGameObjectsWithTag("WaterAudio");
            VehiclesAudio = GameObject.FindGameObjectsWithTag("Vehicle");
        }
    }

    public void ClearAudioSources()
    {
        // Forgets every tracked loop without stopping or destroying it, so StopMusic and the pause
        // helpers no longer reach those objects.
        AS.Clear();
    }

    public void PauseDarmWaterAudioSource(bool status)
    {
        // True pauses each water ambient source and false calls Play on it; the array comes from
        // the inspector or from the Farm scene lookup.
        if (status)
        {
            for (int i = 0; i < WaterAmbientAudio.Length; i++)
            {
                WaterAmbientAudio[i].GetComponent<AudioSource>().Pause();
            }
        }
        else
        {
            for (int i = 0; i < WaterAmbientAudio.Length; i++)
            {
                WaterAmbientAudio[i].GetComponent<AudioSource>().Play();
            }
        }
    }

    public void PauseVehicleAudioSource(bool status)
    {
        // Same pattern for the vehicle sources found by the Vehicle tag.
        if (status)
        {
            for (int i = 0; i < VehiclesAudio.Length; i++)
            {
                VehiclesAudio[i].GetComponent<AudioSource>().Pause();
            }
        }
        else
        {
            for (int i = 0; i < VehiclesAudio.Length; i++)
            {
                VehiclesAudio[i].GetComponent<AudioSource>().Play();
            }
        }
    }
}
