// The start: creates the first scene's object (AppStartup with the Image of its bar), runs the
// player loop until the "Splash" scene is active, printing the log, and exits 0.
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Program
{
    const float FrameTime = 0.1f;

    public static int Main()
    {
        EngineHost.Reset("Startup");
        GameObject startup = new GameObject("AppStartup");
        GameObject bar = new GameObject("Bar");
        bar.transform.SetParent(startup.transform);
        Image fill = bar.AddComponent<Image>();
        fill.fillAmount = 0f;
        startup.AddComponent<AppStartup>().t = fill;

        while (SceneManager.GetActiveScene().name != "Splash")
        {
            if (Time.unscaledTime > 60f)
            {
                Console.WriteLine("The Splash scene did not load.");
                return 1;
            }
            if (Time.frameCount % 10 == 0 && fill != null)
                Console.WriteLine("bar " + fill.fillAmount.ToString("0.00") + " at " + Time.time.ToString("0.0") + " s");
            EngineHost.Step(FrameTime);
        }
        Console.WriteLine("Active scene: " + SceneManager.GetActiveScene().name);
        return 0;
    }
}
