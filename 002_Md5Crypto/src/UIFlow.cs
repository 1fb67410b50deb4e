/*
 * Steps through the serialized TutorialScreen entries, activating each screen and its extra
 * objects and saving progress through PlayerPrefsManager. Start first replays the earlier screens
 * without saving, so their destroyed screens and HUD triggers are reapplied. It then shows the
 * next screen and saves. The public indices mark steps that get special handling.
 */
using UnityEngine.UI;
using UnityEngine;
using DG.Tweening;
using System.Collections.Generic;

public class UIFlow : MonoBehaviour
{
    [SerializeField]
    private float maxGapBetweenScreens;
    [SerializeField]
    private TutorialScreen[] allScreens;
    private TutorialScreen currentScreen;
    public int currentScreenIndex = 0, leftTapIndex, rightTapIndex, specialItemIndex,
        coinsIndex, checkIfCoinsRequiredIndex, goToPenIndex, topHUDStartAnimationIndex,
        topHUDEndAnimationIndex;

    [SerializeField]
    private Animator topHUDAnimator;

    private PlayerPrefsManager playerPrefsManager;

    [SerializeField]
	private GameObject specialItemsParent;
    [SerializeField]
    private GameObject coinsParent;

    [SerializeField]
    private GameObject back, gPSText;

    void Start()
    {
        playerPrefsManager = PlayerPrefsManager.instance;
        // For example, a saved state of 4 gives dest 3. Indices 0 to 2 replay and index 3 is
        // shown, which leaves both the counter and the saved state at 4 (ignoring the coin skip).
        int dest = playerPrefsManager.tutorialState - 1;
        while (currentScreenIndex < dest)
            NextScreen(true);
        NextScreen(false);
    }

    public void ActivateGPS(Image image)
    {
        image.color = Color.white;
        gPSText.SetActive(false);
        back.SetActive(true);
    }

    #region <<<<                     TUTORIAL                >>>>>
    public void NextScreen(bool isRecursiveCall = false)
    {
        // Both panels are hidden on every step and turned back on only at their own index.
        specialItemsParent.SetActive(false);
        coinsParent.SetActive(false);

        // Destroys the previous screen and this one, then jumps two ahead so the screen after them
        // is shown. This index must be at least 1.
        if (currentScreenIndex == checkIfCoinsRequiredIndex)
        {
            Destroy(allScreens[currentScreenIndex - 1].screen);
            Destroy(allScreens[currentScreenIndex].screen);
            currentScreenIndex += 2;
        }

        if (currentScreenIndex < allScreens.Length)
        {
            currentScreen = allScreens[currentScreenIndex];

            if (currentScreen.extraObjects.Count > 0)
                foreach (GameObject g in currentScreen.extraObjects)
                    g.SetActive(true);

            if (currentScreen.screen != null)
                currentScreen.screen.SetActive(true);

            if (currentScreen.shouldDestroyPrevious && currentScreenIndex > 0)
                Destroy(allScreens[currentScreenIndex - 1].screen);

            // Screens in the HUD range fire the triggers Play0, Play1 and so on, counted from
            // topHUDStartAnimationIndex. The first screen after the range destroys the range's
            // first screen and fires Skip.
            if (currentScreenIndex >= topHUDStartAnimationIndex && currentScreenIndex <= topHUDEndAnimationIndex)
                topHUDAnimator.SetTrigger("Play" + (currentScreenIndex - topHUDStartAnimationIndex));
            else if (currentScreenIndex == specialItemIndex) {
                coinsParent.SetActive(false);
                specialItemsParent.SetActive(true);
            }
            else if (currentScreenIndex == goToPenIndex) {
            }
            else if (currentScreenIndex == coinsIndex) {
                coinsParent.SetActive(true);
                specialItemsParent.SetActive(false);
            }

            if (currentScreenIndex == topHUDEndAnimationIndex + 1)
            { 
                Destroy(allScreens[topHUDStartAnimationIndex].screen);
                topHUDAnimator.SetTrigger("Skip");
            }

            currentScreenIndex++;

            // Only calls that are not replays save tutorialState, which then holds the index of
            // the next screen to show.
            if (!isRecursiveCall)
                playerPrefsManager.UpdateTutorialState(currentScreenIndex);
        }
    }

    public void SetPreviousScreen(bool value)
    {
        // currentScreenIndex already points past the screen shown last, so index - 1 is that
        // screen.
        allScreens[currentScreenIndex - 1].screen.SetActive(value);
    }
    #endregion
}

[System.Serializable]
public class TutorialScreen
{
    public GameObject screen;
    public List<GameObject> extraObjects;
    public bool shouldDestroyPrevious;
    public bool shouldDeactivatePrevious;
}
