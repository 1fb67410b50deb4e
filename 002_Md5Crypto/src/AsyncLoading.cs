/*
 * Loads the scene named by Utility.instance.sceneToBeLoaded in the background while animating
 * loading dots. Start launches both coroutines together, and they share no state.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using UnityEngine.SceneManagement;

public class AsyncLoading : MonoBehaviour {

    int visibleDots;

    [SerializeField] Text loadingDots;

    AsyncOperation asyncLoading;

    WaitForSeconds waitForOneSecond;

    private void Start() {
        waitForOneSecond = new WaitForSeconds(1);
        StartCoroutine(LoadAsyncScene());
        StartCoroutine(LoadingDots());
    }

    IEnumerator LoadAsyncScene() {
        asyncLoading = SceneManager.LoadSceneAsync(Utility.instance.sceneToBeLoaded);
        // Unity activates the scene when it is ready, because allowSceneActivation keeps its
        // default. This wait adds nothing after the scene loads.
        yield return new WaitUntil(() => asyncLoading.isDone);
    }

    /// <summary>
    /// Each tick waits one second, moves visibleDots through 1, 2, 3 and then 0, and starts itself
    /// again. After "..." the next tick clears the text, and the cycle runs until the object is
    /// destroyed.
    /// </summary>
    IEnumerator LoadingDots() {
        yield return waitForOneSecond;
        visibleDots++;
        if(visibleDots == 4) {
            visibleDots = 0;
        }

        switch(visibleDots) {
        case 0: {
            loadingDots.text = string.Empty;
            break;
        }
        case 1: {
            loadingDots.text = ".";
            break;
        }
        case 2: {
            loadingDots.text = "..";
            break;
        }
        case 3: {
            loadingDots.text = "...";
            break;
        }
        }
        StartCoroutine(LoadingDots());
    }
}
