/*
 * Runs the splash. Awake shows the first screen, defaults the Music and Sound preferences to 1 and
 * enables the camera's AudioListener only when Music is 1. After the first screen, the next one
 * follows after maxGapBetweenScreens unless NextScreen ran first. SwitchScreen drives the
 * ScreensAnimations chain and hides each swap behind the Overlay tween. Both chains finish by
 * asking SceneLoader to load Home.
 */
using UnityEngine;
using DG.Tweening;
using System.Collections;

/// <summary>
/// NextScreen steps through allScreens by currentScreenIndex; the overlay sequence steps through
/// ScreensAnimations by its own currentAnimationIndex.
/// </summary>
public class SplashFlow : MonoBehaviour {
    [SerializeField]
    private float maxGapBetweenScreens;
    [SerializeField]
    private GameObject[] allScreens;
    private int currentScreenIndex = 0;
    private int currentAnimationIndex = 0;

    public GameObject SecondAudio;
    public GameObject Camera;
    public GameObject Home;
    public GameObject[] ScreensAnimations;
    public DOTweenAnimation Overlay;
    public GameObject CinemaHolder;
    /// <summary>
    /// Makes StartSequence run only on the first SwitchScreen call, because currentAnimationIndex
    /// stays 0 until ContinueSequence moves it on.
    /// </summary>
    bool isloaded;
    void Awake()
    {
        NextScreen();
        if (!PlayerPrefs.HasKey("Music"))
            PlayerPrefs.SetInt("Music", 1);
        if (!PlayerPrefs.HasKey("Sound"))
            PlayerPrefs.SetInt("Sound", 1);
        if (PlayerPrefs.GetInt("Music") == 1)
            Camera.GetComponent<AudioListener>().enabled = true;
        else
            Camera.GetComponent<AudioListener>().enabled = false;
        StartCoroutine(CowSound());
    }
    public void SwitchScreen()
    {
        if(currentAnimationIndex == 0 && !isloaded)
        {
            StartCoroutine(StartSequence());
            isloaded = true;
        }
        else if(currentAnimationIndex < ScreensAnimations.Length - 1)
        {
            // With n animations, the sequence continues while the index is below n - 1. Once it
            // reaches n - 1, the next call ends the sequence instead.
            StartCoroutine(ContinueSequence());
            
        }
        else
        {
            StartCoroutine(EndSequence());
        }
    }
    private IEnumerator StartSequence()
    {
        Overlay.DOPlayForward();
        // Waiting for the overlay's duration lets the swap happen while the overlay covers the
        // view.
        yield return new WaitForSeconds(Overlay.duration);
        ScreensAnimations[currentAnimationIndex].SetActive(true);
        CinemaHolder.SetActive(true);
        Overlay.DOPlayBackwards();
    }
    private IEnumerator ContinueSequence()
    {
        PrineRiaLog.Log("continuing...." + currentScreenIndex, null);
        Overlay.DOPlayForward();
        yield return new WaitForSeconds(Overlay.duration);
        ScreensAnimations[currentAnimationIndex].SetActive(false);
        ScreensAnimations[++currentAnimationIndex].SetActive(true);
        Overlay.DOPlayBackwards();
    }
    private IEnumerator EndSequence()
    {
        Overlay.DOPlayForward();
        yield return new WaitForSeconds(Overlay.duration);
        ScreensAnimations[currentAnimationIndex].SetActive(false);
        if (SceneLoader.instance != null)
        {
            SceneLoader.instance.LoadObject(Home, HomeViewController.instance.Splash, null, false);
        }
    }
    private IEnumerator NextScreenAfterGap(int index)
    {
        yield return new WaitForSeconds(maxGapBetweenScreens);
        // The index was captured when the wait began. If NextScreen has run since then, the
        // counter has moved on and this automatic advance is dropped.
        if (index == currentScreenIndex)
        {
            NextScreen();
        }
    }
    public void NextScreen()
    {
        AudioController.instance.playSingleAudio(AudioController.instance.ButtonClick, 1f);
        // currentScreenIndex counts the screens already shown, so the call after the last screen
        // loads Home.
        if (currentScreenIndex < allScreens.Length)
        {
            allScreens[currentScreenIndex].SetActive(true);
            if (currentScreenIndex > 0)
            {
                Destroy(allScreens[currentScreenIndex - 1]); // to free up memory
            }
            currentScreenIndex++;
            PrineRiaLog.Log(currentScreenIndex, null);
            // Only the first screen gets a timed advance. After index 0 is shown the counter is 1,
            // and the coroutine checks that it is still 1.
            if (currentScreenIndex == 1)
            {
                StartCoroutine(NextScreenAfterGap(currentScreenIndex));
            }
        }
        else
        {
            PrineRiaLog.Log(currentScreenIndex, null);
            if (SceneLoader.instance != null)
            {
                SceneLoader.instance.LoadObject(Home, HomeViewController.instance.Splash, null, false);
            }
        }
    }
    private IEnumerator CowSound()
    {
        // Plays this object's AudioSource two seconds in, then stops SecondAudio four seconds
        // later.
        yield return new WaitForSeconds(2f);
        gameObject.GetComponent<AudioSource>().Play();
        yield return new WaitForSeconds(4f);
        SecondAudio.GetComponent<AudioSource>().Stop();

    }
}
