/*
 * Runs a revive countdown and sends its outcome to penMode or UIManager, depending on whether the
 * loaded scene is Farm. The timer running out, an explicit discard and a failed ad all discard the
 * revive, while a successful ad revives. Every outcome destroys this object and sets the time
 * scale back to 1.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using UnityEngine.Events;

public class RevivePlayer : MonoBehaviour {

    public enum RevivePosition
    {
        FARM,
        PEN
    }

    private RevivePosition currentRevivePosition;

    private Coroutine timerCoroutine;

    public Image TimerImage;

    public float ReviveTime = 10f;

    void Start()
    {
        // Any scene other than Farm counts as the pen.
        if (Application.loadedLevelName == "Farm")
        {
            currentRevivePosition = RevivePosition.FARM;
        }
        else {
            currentRevivePosition = RevivePosition.PEN;
        }

        timerCoroutine = StartCoroutine(StartTimer());
    }

    IEnumerator StartTimer()
    {
        // Unscaled time keeps the countdown going while the time scale is 0. The image fills from
        // 0 to 1 over ReviveTime, for example half full after 5 of 10 s.
        float mTime = 0;
        while (mTime < ReviveTime)
        {
            mTime += Time.unscaledDeltaTime;
            
            TimerImage.fillAmount = mTime / ReviveTime;
            yield return null;
        }
        if (currentRevivePosition == RevivePosition.PEN)
        {
            penMode.instance.DiscardRevive();
        }
        else {
            UIManager.instance.DiscardRevive();
        }
        Destroy(gameObject);
        // Destroy takes effect at the end of the frame, so this line still runs.
        Time.timeScale = 1f;
    }

    
    public void DiscardRevive()
    {
        if (currentRevivePosition == RevivePosition.PEN)
        {
            penMode.instance.DiscardRevive();
        }
        else {
            UIManager.instance.DiscardRevive();
        }
        Destroy(gameObject);
        Time.timeScale = 1f;
    }

    public void OnWatchAdsPressed()
    {
        if (timerCoroutine != null)
        {
            // Stopping the timer keeps it from discarding the revive while the ad plays.
            StopCoroutine(timerCoroutine);
        }

        AdManagerPrineRia.instance.PlayVideoAd(delegate (bool success) {
            if (success)
            {
                PrineRiaLog.LogError("Ad watched successfully");
                if (currentRevivePosition == RevivePosition.PEN)
                {
                    penMode.instance.revivePlayer();
                }
                else {
                    UIManager.instance.RevivePlayer();
                }
            }
            else {
                PrineRiaLog.LogError("Ad watched unsuccessfully");
                if (currentRevivePosition == RevivePosition.PEN)
                {
                    penMode.instance.DiscardRevive();
                }
                else {
                    UIManager.instance.DiscardRevive();
                }
            }
            Destroy(gameObject);
            Time.timeScale = 1f;
        });
    }


}
