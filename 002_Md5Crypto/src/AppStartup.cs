/*
 * Waits for the splash screen to end, then loads the Splash scene in the background with
 * activation held back. Meanwhile Update fills image t and lets the scene activate once the fill
 * passes 0.89.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class AppStartup : MonoBehaviour {
    public Image t;
    private AsyncOperation sceneLoad;

	IEnumerator Start () 
    {

        while (Application.isShowingSplashScreen)
        {
            yield return null;
        }


        sceneLoad = SceneManager.LoadSceneAsync("Splash");
        sceneLoad.allowSceneActivation = false;


	}
    private void Update()
    {
        if (sceneLoad != null)
        {
            Debug.Log(sceneLoad.progress);

            if (t.fillAmount > 0.89f)
            {
                // Unity holds progress at 0.9 while activation is off, so this check passes once
                // loading is done.
                if (sceneLoad.progress > 0.89)
                {
                    t.fillAmount = sceneLoad.progress;
                }

                sceneLoad.allowSceneActivation = true;
            }
            else
            {
                // At 0.1 per second, an empty bar takes about 8.9 s to pass 0.89.
                t.fillAmount += Time.deltaTime*0.1f;
            }
        }
        
    }
}
