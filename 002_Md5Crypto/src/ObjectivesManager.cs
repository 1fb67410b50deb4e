/*
 * Lazily created singleton that sets three unlock targets for each pen (coins, enemy hits, object
 * hits), shows them in the UI, and unlocks the current pen once the player's tracked counters
 * reach all three. Init derives the targets from the pen index and should run before
 * UpdateObjective or UpdatePreObjective, since both read the stored targets. While the game is
 * loading on start, an unlock is applied at once by setting marker visibility and pausing.
 * Otherwise LoadAnimation plays a camera fly-to-marker sequence on FarmModeManager's coroutine
 * runner and unlocks the pen in its callback.
 */
using System;
using UnityEngine;
using DG.Tweening;
using System.Collections;

public class ObjectivesManager
{
    private ObjectivesManager()
    {
    }

    /// <summary>
    /// Created on first access to Instance and kept in this static field afterwards.
    /// </summary>
    private static ObjectivesManager instance;

    public static ObjectivesManager Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new ObjectivesManager();
            }
            return instance;
        }
    }


    int coins;
    int enemyHits;
    int objectHits;

    bool isShowingAnimations;

    public void Init()
    {
        int pen = PenUnlockingManager.instance.Pen;
        PrineRiaLog.LogError("Updating objectives for " + pen);

        // For pen 2 the targets are coins 100 + 400 = 500, enemy hits 30 and object hits 15; pen 0
        // gives 100, 10 and 5.
        coins = 100 + (pen * 200);
        enemyHits = 10 * (pen + 1);
        objectHits = 5 * (pen + 1);

        UIManager.instance.SetObjectives(coins, enemyHits, objectHits);
        UIManager.instance.DisableAllObjectivesBtn();
        // All objective buttons are disabled first, then only the buy button for this pen index is
        // turned back on.
        UIManager.instance.BuyObjectiveButtons[pen].SetActive(true);
        UIManager.instance.iBtn.SetActive(true);
        UpdateObjective();
        // Cleared only after UpdateObjective, so that call still sees loading-on-start and takes
        // the immediate-unlock path without animation.
        UIManager.instance.isLoadingOnStart = false;
        PrineRiaLog.Log("toggled isloading on start to false");
    }

    public void UpdateObjective()
    {
        if (PenUnlockingManager.instance.IsPenAvailableForUnlocking)
        {
            PrineRiaLog.LogError("following pen " + PenUnlockingManager.instance.currentPen);
            UIManager.instance.SetObjectives(coins, enemyHits, objectHits);

            // Any counter below its target leaves the pen locked; the UI has already been
            // refreshed above.
            if (PlayerData.instance.currentData["CoinObjectives"] < coins)
            {
                return;
            }

            if (PlayerData.instance.currentData["EnemyHitsObjectives"] < enemyHits)
            {
                return;
            }
            if (PlayerData.instance.currentData["ObjectHitsObjectives"] < objectHits)
            {
                return;
            }

            // Blocks a second unlock while the camera sequence from an earlier call is still
            // running.
            if (isShowingAnimations)
            {
                return;
            }

            if (UIManager.instance.isLoadingOnStart)
            {
                PenUnlockingManager.instance.OnPenUnlocked();
                // Among indices 0 to 19, shows and pink-tints only the marker of currentPen as
                // read after OnPenUnlocked, and hides the rest.
                for (int i = 0; i < 20; i++)
                {
                    if (i == PenUnlockingManager.instance.currentPen)
                    {
                        FarmModeManager.instance.Marker[i].SetActive(true);
                        MeshRenderer[] markerRenderers = FarmModeManager.instance.Marker[PenUnlockingManager.instance.currentPen].GetComponentsInChildren<MeshRenderer>();
                        foreach (MeshRenderer markerRenderer in markerRenderers)
                        {
                            markerRenderer.materials[0].mainTexture = FarmModeManager.instance.pinkPenGate;
                        }
                    }
                    else
                    {
                        Debug.Log("marker made false = " + i);
                        FarmModeManager.instance.Marker[i].SetActive(false);
                    }

                }

                FarmModeManager.instance.ChangeState(GameState.Paused);
                PrineRiaLog.LogError("Pause Called....");
            }
            else
            {
                isShowingAnimations = true;
                // The coroutine is started on FarmModeManager because this class is not a
                // MonoBehaviour and cannot start one itself.
                FarmModeManager.instance.StartCoroutine(instance.LoadAnimation(delegate
                {
                    PenUnlockingManager.instance.OnPenUnlocked();
                    isShowingAnimations = false;

                }));
            }
            UIManager.instance.DisableAllObjectivesBtn();
        }
    }

    /// <summary>
    /// Pauses play, stops camera following and reverses the overlay, then places the camera at the
    /// marker offset by (50, 50, 0) looking at it. After 3 seconds it moves and rotates the camera
    /// back to the follow target over 2 seconds, then resumes play and runs Callback.
    /// </summary>
    IEnumerator LoadAnimation(Action Callback = null)
    {
        PlayerFarmMode.instance.PlayAnimation("Idle");
        FarmModeManager.instance.gameState = GameState.Paused;
        PrineRiaLog.LogError("Pause Called....");
        CameraFollower.instance.CanFollow = false;

        UIManager.instance.Overlay.DOPlayBackwards();

        FarmModeManager.instance.Marker[PenUnlockingManager.instance.currentPen].SetActive(true);
        MeshRenderer[] markerRenderers = FarmModeManager.instance.Marker[PenUnlockingManager.instance.currentPen].GetComponentsInChildren<MeshRenderer>();
        foreach (MeshRenderer markerRenderer in markerRenderers)
        {
            markerRenderer.materials[0].mainTexture = FarmModeManager.instance.pinkPenGate;
        }

        yield return new WaitForSeconds(UIManager.instance.Overlay.duration);

        CameraFollower.instance.transform.position = FarmModeManager.instance.Marker[PenUnlockingManager.instance.currentPen].transform.position + new Vector3(50, 50, 0);
        CameraFollower.instance.transform.LookAt(FarmModeManager.instance.Marker[PenUnlockingManager.instance.currentPen].transform);

        UIManager.instance.Overlay.DOPlayForward();

        yield return new WaitForSeconds(3f);

        CameraFollower.instance.transform.DOMove(CameraFollower.instance.target.position, 2f).SetEase(Ease.InOutSine);

        float mTime = 0f;
        Quaternion mStart = CameraFollower.instance.transform.rotation;
        while (mTime < 2f)
        {
            // mTime / 2 maps the 2-second span onto 0 to 1 for the curve; at 1 s the curve is
            // sampled at 0.5.
            CameraFollower.instance.transform.rotation = Quaternion.Slerp(mStart, CameraFollower.instance.target.rotation, UIManager.instance.mlinearCurve.Evaluate(mTime / 2));
            mTime += Time.deltaTime;
            yield return null;
        }


        yield return new WaitForSeconds(0.5f);
        FarmModeManager.instance.gameState = GameState.OnGoing;
        CameraFollower.instance.CanFollow = true;


        if (Callback != null)
            Callback();
    }

    /// <summary>
    /// Unlike UpdateObjective, unlocks the pen without checking any counter, passing true to
    /// SetObjectives.
    /// </summary>
    public void UpdatePreObjective()
    {
        if (PenUnlockingManager.instance.IsPenAvailableForUnlocking)
        {
            PrineRiaLog.LogError("following pen " + PenUnlockingManager.instance.currentPen);
            UIManager.instance.SetObjectives(coins, enemyHits, objectHits, true) ;
            PrineRiaLog.LogError("Checked pre objectives completion...");
            UIManager.instance.DisableAllObjectivesBtn();
            PenUnlockingManager.instance.UnlockPenExplicitly();
        }
    }

    /// <summary>
    /// These getters return the targets set by the last Init; before Init they are 0.
    /// </summary>
    public int GetTargetCoins()
    {
        return coins;
    }
    public int GetTargetEnemyHits()
    {
        return enemyHits;
    }
    public int GetTargetObjectHits()
    {
        return objectHits;
    }
}
