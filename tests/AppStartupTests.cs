/*
 * Checks that AppStartup, given the Image in its field t, fills it from 0 by about a tenth per
 * second (about 0.5 at 5 s, at most 0.89 at 8.8 s), keeps the Startup scene until the fill passes
 * 0.89, then loads Splash near 9 s and its own object is destroyed.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class AppStartupTests : World
{
    [Fact]
    public void BarFillsForNineSecondsBeforeSplashActivates()
    {
        GameObject startup = new GameObject("AppStartup");
        Image bar = new GameObject("Bar").AddComponent<Image>();
        bar.fillAmount = 0f;
        startup.AddComponent<AppStartup>().t = bar;

        EngineHost.Advance(5f, 0.1f);
        Assert.InRange(bar.fillAmount, 0.49f, 0.51f);
        Assert.Equal("Startup", SceneManager.GetActiveScene().name);

        EngineHost.Advance(3.8f, 0.1f);
        Assert.True(bar.fillAmount <= 0.89f);
        Assert.Equal("Startup", SceneManager.GetActiveScene().name);

        Assert.True(EngineHost.RunUntil(() => SceneManager.GetActiveScene().name == "Splash", 1f, 0.1f));
        Assert.True(bar.fillAmount > 0.89f);
        Assert.InRange(Time.time, 8.9f, 9.3f);
        Assert.True(startup == null);
    }
}
