/*
 * Builds and spins a prize wheel. UpdateValues fills currentSlotTypes with one ammo slot per
 * equipped gun, coin slots up to five, then coin-and-life, life and jackpot. It shuffles them,
 * picks targetSlot and its stop angle, and paints the slot images. StartRotation launches the
 * rotate coroutine, which chains DOTween turns ending at targetAngleToStop, and OpenResult then
 * shows the target slot's prize. OnClaimPressed grants that prize through CalculateResult. Because
 * the result and the claim both read currentSlotTypes at targetSlot, UpdateValues has to run
 * before a spin.
 */
using DG.Tweening;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class SampleRotation : MonoBehaviour {
    private enum SlotTypes
    {
        COIN300,
        COIN500,
        COIN700,
        COIN1000,
        COINANDLIFE,
        JACKPOT,
        AMMO1,
        AMMO2,
        AMMO3,
        AMMO4,
        AMMO5,
        LIFE,
    }

    private int[] resultAngles = { 135, 180, 225, 270, 315, 360 };
    public int numberOfRotations;

    /// <summary>
    /// Turns counted so far. numberOfRotations is the total, including the final partial turn to
    /// the stop angle.
    /// </summary>
    private int currentRotationCount = 0;
    public Ease StartEase;
    public Ease EndEase;
    public float startSpan;
    public float middleSpan;
    public float deacclerationValue;
    /// <summary>
    /// True while a rotation tween runs. The coroutine starts the next tween only once it is false,
    /// and StartRotation refuses to start while it is true.
    /// </summary>
    private bool isRotating = false;
    /// <summary>
    /// Set by the first turn's completion or by Stop, and never set back to false in this class.
    /// Middle and final turns only count toward numberOfRotations while it is true.
    /// </summary>
    private bool stopWheel = false;
    /// <summary>
    /// Indexed in step with currentSlotTypes: Slots[i] shows the prize at index i, so it needs at
    /// least as many entries as that list.
    /// </summary>
    public Graphic[] Slots;
    public int targetSlot;
    public Sprite Coin300;
    public Sprite Coin500, Coin700, Coin1000, CoinAndLife,Cat1Gun,Cat2Gun,Cat3Gun,Cat4Gun,Cat5Gun,Life,Jackpot;
    List<Sprite> coinSprites = new List<Sprite>();
    List<Sprite> ammoSprites = new List<Sprite>();
    /// <summary>
    /// When true, UpdateValues moves the jackpot onto targetSlot; when false, it moves it off.
    /// </summary>
    bool isJackpotTime = false;
    /// <summary>
    /// Prize for each wheel slot by index; targetSlot picks the winning entry from it.
    /// </summary>
    List<SlotTypes> currentSlotTypes = new List<SlotTypes>();
    int targetAngleToStop = 360;
    public Animator mAnim;
    public DOTweenAnimation ResultPanel, ResultImage;

    public void UpdateValues()
    {
        // Resets the wheel to zero so the slot images and the absolute stop angle line up from the
        // same starting point.
        transform.rotation = Quaternion.identity;
        currentSlotTypes.Clear();
        var guns = getGunsIndeces();
        PrineRiaLog.Log("Present Guns Count " + guns.Length);

        for (int i = 0; i < guns.Length; i++)
        {
            // Five gun indices share a category, e.g. index 7 gives 7/5+1 = 2, so AMMO2. A
            // category outside 1–5 adds no slot.
            int category = (guns[i]/5)+1;
            print ("Category found "+category);
            switch (category)
            {
                case 1:
                    currentSlotTypes.Add(SlotTypes.AMMO1);
                    break;
                case 2:
                    currentSlotTypes.Add(SlotTypes.AMMO2);
                    break;
                case 3:
                    currentSlotTypes.Add(SlotTypes.AMMO3);
                    break;
                case 4:
                    currentSlotTypes.Add(SlotTypes.AMMO4);
                    break;
                case 5:
                    currentSlotTypes.Add(SlotTypes.AMMO5);
                    break;
                default:


                    break;
            }
        }
       // Coin slots fill what the guns leave, lowest value first; a fifth starts again at 300.
       int coinCount = 5 - guns.Length;
        PrineRiaLog.Log("Total Coin Slots " + coinCount);
        for (int i = 0; i < coinCount; i++)
        {
            switch (i % 4)
            {
                case 0:
                    currentSlotTypes.Add(SlotTypes.COIN300);

                    break;
                case 1:
                    currentSlotTypes.Add(SlotTypes.COIN500);

                    break;
                case 2:
                    currentSlotTypes.Add(SlotTypes.COIN700);

                    break;
                case 3:
                    currentSlotTypes.Add(SlotTypes.COIN1000);

                    break;
            }
        }

      
        // These three are added every time, so with up to five guns in categories 1–5 the list
        // holds 8 entries, one per 45° of the wheel.
        currentSlotTypes.Add(SlotTypes.COINANDLIFE);
        currentSlotTypes.Add(SlotTypes.LIFE);
        currentSlotTypes.Add(SlotTypes.JACKPOT);

        // Sorting by a fresh random Guid per entry shuffles the order.
        currentSlotTypes = currentSlotTypes.OrderBy(x => Guid.NewGuid()).ToList();
        // The integer Range excludes its maximum, so targetSlot is 2–7. targetAngleToStop is then
        // (targetSlot−2)×45, e.g. slot 5 gives 135°.
        targetSlot = UnityEngine.Random.Range(2, 8);
        targetAngleToStop = ((targetSlot - 2) * 45);
        var jackpotIndex = currentSlotTypes.FindIndex(x => x == SlotTypes.JACKPOT);
        if (isJackpotTime)
        {
            // Jackpot time: the jackpot trades places with whatever the shuffle put on the target
            // slot.
            if (jackpotIndex != targetSlot)
            {
                var swap = currentSlotTypes[targetSlot];

                currentSlotTypes[targetSlot] = currentSlotTypes[jackpotIndex];
                currentSlotTypes[jackpotIndex] = swap;
            }
        }
        else
        {
            // Otherwise a jackpot that landed on the target moves to index 0, which is never a
            // target because targetSlot is at least 2. For example, jackpot and target both at 4
            // swap with entry 0.
            if (jackpotIndex == targetSlot)
            {
                var swap = currentSlotTypes[0];
                currentSlotTypes[0] = currentSlotTypes[jackpotIndex];
                currentSlotTypes[jackpotIndex] = swap;
            }
        }

        // Each Slots entry must carry an Image component for the sprite to be set.
        for(int i=0;i<currentSlotTypes.Count;i++)
        {
            switch(currentSlotTypes[i])
            {
                case SlotTypes.AMMO1:
                    Slots[i].GetComponent<Image>().sprite = Cat1Gun;

                    break;
                case SlotTypes.AMMO2:
                    Slots[i].GetComponent<Image>().sprite = Cat2Gun;

                    break;
                case SlotTypes.AMMO3:
                    Slots[i].GetComponent<Image>().sprite = Cat3Gun;

                    break;
                case SlotTypes.AMMO4:
                    Slots[i].GetComponent<Image>().sprite = Cat4Gun;

                    break;
                case SlotTypes.AMMO5:
                    Slots[i].GetComponent<Image>().sprite = Cat5Gun;

                    break;
                case SlotTypes.COIN300:
                    Slots[i].GetComponent<Image>().sprite = Coin300;

                    break;
                case SlotTypes.COIN500:
                    Slots[i].GetComponent<Image>().sprite = Coin500;

                    break;
                case SlotTypes.COIN700:
                    Slots[i].GetComponent<Image>().sprite = Coin700;

                    break;
                case SlotTypes.COIN1000:
                    Slots[i].GetComponent<Image>().sprite = Coin1000;

                    break;
                case SlotTypes.COINANDLIFE:
                    Slots[i].GetComponent<Image>().sprite = CoinAndLife;

                    break;
                case SlotTypes.LIFE:
                    Slots[i].GetComponent<Image>().sprite = Life;

                    break;
                case SlotTypes.JACKPOT:
                    Slots[i].GetComponent<Image>().sprite = Jackpot;

                    break;
            }

        }

        PrineRiaLog.Log("targetAngle " + targetAngleToStop+" with target slot "+targetSlot);
    }

    public void StartRotation()
    {
        // Blocks a second spin while a tween is still running.
        if (isRotating) {

            SceneLoader.instance.ShowPopupWithSingleOption("Already rotating!", null, string.Empty);
            return;
        }
        // An availability value of 0 refuses the spin with a message.
        if(WOFController.instance.isWofAvailable == 0)
        {

            SceneLoader.instance.ShowPopupWithSingleOption("Please come back tomorrow!", null, string.Empty);
            return;
        }
        AudioController.instance.playSingleAudio(AudioController.instance.WheelRotate, 1);
        // Restarts the turn count so a repeat spin runs the full numberOfRotations again.
        currentRotationCount = 0;

        StartCoroutine(rotate());
        // The timers are reset and the button greyed as soon as the spin starts, not when it ends.
        WOFController.instance.ResetWOFTimer();
        HomeUIManager.instance.ResetTimer();
        HomeUIManager.instance.WOFButton.color = Color.gray;

    }
    /// <summary>
    /// Polls once per frame and starts a tween only when none is running. Turn 0 uses startSpan and
    /// StartEase, the last turn ends at targetAngleToStop with EndEase, and the ones between are
    /// linear. With numberOfRotations 3 the order is start, middle, final; with 1, only the first
    /// turn runs and OpenResult is not reached.
    /// </summary>
    IEnumerator rotate()
    {
        
        while (currentRotationCount<numberOfRotations)
        {
            if (!isRotating)
            {
                if (currentRotationCount == 0)
                {
                    isRotating = true;
                    transform.DOLocalRotate(new Vector3(0, 0, 360), startSpan, RotateMode.FastBeyond360).SetEase(StartEase).OnComplete(() =>
                    {
                        currentRotationCount++;
                        isRotating = false;
                        stopWheel = true;
                    });
                }
                else if(currentRotationCount == numberOfRotations-1)
                {
                    isRotating = true;
                    // If stopWheel is false the count does not advance, so the loop repeats this
                    // final tween on a later frame.
                    transform.DOLocalRotate(new Vector3(0, 0, targetAngleToStop), middleSpan, RotateMode.FastBeyond360).SetEase(EndEase).OnComplete(() =>
                    {
                        if (stopWheel)
                         {
                            currentRotationCount++;
                        }
                        
                        isRotating = false;
                        // Runs once the wheel rests at the stop angle, so the panel always follows
                        // the last tween.
                        OpenResult();
                    });
                }
                else
                {
                    isRotating = true;
                    transform.DOLocalRotate(new Vector3(0, 0, 360), middleSpan, RotateMode.FastBeyond360).SetEase(Ease.Linear).OnComplete(() =>
                    {
                        if (stopWheel)
                        {
                            currentRotationCount++;
                            // Each counted middle turn lengthens the next one by
                            // count×deacclerationValue, so the wheel appears to slow. For example,
                            // with span 1 and value 0.1 the span becomes 1.1 after turn 1 and 1.3
                            // after turn 2.
                            middleSpan += (currentRotationCount * deacclerationValue);
                        }
                        
                        isRotating = false;
                    });
                }
            }
            // Yielding null waits one frame before checking isRotating again.
            yield return null;
        }

    }

    public void PlayAnimation()
    {
        mAnim.SetBool("isComplete",true);
    }

    void OpenResult()
    {
        // The panel catches input while shown; OnClaimPressed turns this off again.
        ResultPanel.GetComponent<CanvasGroup>().blocksRaycasts = true;
        ResultPanel.DOPlayForward();
        ResultImage.DOPlayForward();

        // Shows the prize at targetSlot, the same entry CalculateResult pays out.
        switch(currentSlotTypes[targetSlot])
        {
            case SlotTypes.AMMO1:
                ResultImage.GetComponent<Image>().sprite = Cat1Gun;

                break;
            case SlotTypes.AMMO2:
                ResultImage.GetComponent<Image>().sprite = Cat2Gun;


                break;
            case SlotTypes.AMMO3:
                ResultImage.GetComponent<Image>().sprite = Cat3Gun;


                break;
            case SlotTypes.AMMO4:
                ResultImage.GetComponent<Image>().sprite = Cat4Gun;


                break;
            case SlotTypes.AMMO5:
                ResultImage.GetComponent<Image>().sprite = Cat5Gun;


                break;
            case SlotTypes.COIN300:
                ResultImage.GetComponent<Image>().sprite = Coin300;


                break;
            case SlotTypes.COIN500:
                ResultImage.GetComponent<Image>().sprite = Coin500;


                break;
            case SlotTypes.COIN700:
                ResultImage.GetComponent<Image>().sprite = Coin700;


                break;
            case SlotTypes.COIN1000:
                ResultImage.GetComponent<Image>().sprite = Coin1000;


                break;
            case SlotTypes.COINANDLIFE:
                ResultImage.GetComponent<Image>().sprite = CoinAndLife;


                break;
            case SlotTypes.LIFE:
                ResultImage.GetComponent<Image>().sprite = Life;


                break;
            case SlotTypes.JACKPOT:
                ResultImage.GetComponent<Image>().sprite = Jackpot;


                break;
        }

        ResultImage.GetComponent<Image>().preserveAspect=true;
    }
    public void OnClaimPressed()
    {
        // The reward is granted before the panel animates away and the wheel view closes.
        CalculateResult();
        ResultImage.DOPlayBackwards();
        ResultPanel.DOPlayBackwards();
        ResultPanel.GetComponent<CanvasGroup>().blocksRaycasts = false;
        HomeUIManager.instance.CloseWOF();
    }

    void CalculateResult()
    {

        // Pays out the entry under targetSlot, the slot the wheel stopped on.
        var targetSelectedType = currentSlotTypes[targetSlot];

        switch (targetSelectedType)
        {
            case SlotTypes.AMMO1:
                // Ammo prizes go to weaponsEquipped[0] to [4] by category, with amounts falling
                // from 80 for AMMO1 to 20 for AMMO5.
                WeaponsStatus.getInstance().AmmoUpdated(WeaponsStatus.getInstance().weaponsEquipped[0],80);

                break;
            case SlotTypes.AMMO2:
                WeaponsStatus.getInstance().AmmoUpdated(WeaponsStatus.getInstance().weaponsEquipped[1], 70);

                break;
            case SlotTypes.AMMO3:
                WeaponsStatus.getInstance().AmmoUpdated(WeaponsStatus.getInstance().weaponsEquipped[2], 40);

                break;
            case SlotTypes.AMMO4:
                WeaponsStatus.getInstance().AmmoUpdated(WeaponsStatus.getInstance().weaponsEquipped[3], 30);

                break;
            case SlotTypes.AMMO5:
                WeaponsStatus.getInstance().AmmoUpdated(WeaponsStatus.getInstance().weaponsEquipped[4], 20);

                break;
            case SlotTypes.COIN300:
                PlayerData.instance.currentData["Coin"] += 300;

                break;
            case SlotTypes.COIN500:
                PlayerData.instance.currentData["Coin"] += 500;

                break;
            case SlotTypes.COIN700:
                PlayerData.instance.currentData["Coin"] += 700;

                break;
            case SlotTypes.COIN1000:
                PlayerData.instance.currentData["Coin"] += 1000;

                break;
            // Coin-and-life gives 500 coins and one life; the jackpot below gives 1000 coins and
            // one life.
            case SlotTypes.COINANDLIFE:
                PlayerData.instance.currentData["Coin"] += 500;
                LifeManager.instance.IncreaseLife();

                break;
            case SlotTypes.LIFE:
                LifeManager.instance.IncreaseLife();

                break;
            case SlotTypes.JACKPOT:
                LifeManager.instance.IncreaseLife();
                PlayerData.instance.currentData["Coin"] += 1000;

                break;
        }

        // The coin total is written to PlayerPrefs under "Coin" after every claim, including ammo
        // and life ones, then the display is refreshed.
        PlayerPrefs.SetInt("Coin", PlayerData.instance.currentData["Coin"]);
        HomeUIManager.instance.UpdateCoins();
    }
    public void Stop()
    {
        // Only lets the middle and final turns count; it does not stop a tween already running.
        stopWheel = true;
    }
    // Update is called once per frame
    void Update () {
		
	}

    private int[] getGunsIndeces()
    {
        // Empty entries hold -1; the rest keep their order, and the result's length is the number
        // of equipped guns.
        int[] equipped = WeaponsStatus.getInstance().weaponsEquipped;

        return equipped.Where(x => x != -1).ToArray();
    }
}
