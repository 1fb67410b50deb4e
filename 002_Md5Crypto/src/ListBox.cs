// Game class missing from the shipped scripts, written from its callers: one gun box of the
// circular weapon list that ListPositionCtrl moves (after LanKuDot's "Circular Scrolling List"
// ListBox), holding the gun's ammo-shop data. The box at the list's centre reports itself as
// weaponActivation.findDetected.
using System;
using System.Collections;
using UnityEngine;

public class ListBox : MonoBehaviour
{
    // Position in the list, counted from the top (left); ListPositionCtrl sets it per category.
    public int listBoxID;
    // The gun in this box, as the ammo shop numbers it.
    public int gunNumber;
    // Coins per extra round.
    public int incrementFactor;
    public int totalBullets;
    // The gun is owned.
    public bool isBuy;
    [HideInInspector]
    public bool keepSliding = false;

    private Vector2 canvasMaxPos, unitPos, lowerBoundPos, upperBoundPos;
    private Vector3 originalLocalScale;
    private Vector3 slidingDistance, slidingDistanceLeft;
    private int slidingFramesLeft;

    private bool Vertical
    {
        get { return ListPositionCtrl.Instance.direction == ListPositionCtrl.Direction.VERTICAL; }
    }

    IEnumerator Start()
    {
        originalLocalScale = transform.localScale;
        // ListPositionCtrl measures the canvas in its own Start.
        yield return null;
        resetObj();
    }

    /// <summary>
    /// Takes the list's measures again and puts the box at the place of its listBoxID.
    /// </summary>
    public void resetObj()
    {
        ListPositionCtrl ctrl = ListPositionCtrl.Instance;
        canvasMaxPos = ctrl.canvasMaxPos_L;
        unitPos = ctrl.unitPos_L;
        lowerBoundPos = ctrl.lowerBoundPos_L;
        upperBoundPos = ctrl.upperBoundPos_L;
        keepSliding = false;

        int numOfBoxes = ctrl.listBoxes.Length;
        // With an even number of boxes they sit on half units.
        float place = numOfBoxes / 2 - listBoxID - ((numOfBoxes & 1) == 0 ? 0.5f : 0f);
        if (Vertical)
            transform.localPosition = new Vector3(0f, unitPos.y * place, 0f);
        else
            transform.localPosition = new Vector3(-unitPos.x * place, 0f, 0f);
        updatePosition(Vector3.zero);
    }

    public void setSlidingDistance(Vector3 distance, int frames)
    {
        keepSliding = true;
        slidingFramesLeft = frames;
        slidingDistanceLeft = distance;
        slidingDistance = Vector3.Lerp(Vector3.zero, distance, ListPositionCtrl.Instance.slidingFactor);
    }

    public void unitMove(int units, bool up)
    {
        Vector2 delta = unitPos * units * (up ? 1f : -1f);
        setSlidingDistance(Vertical ? new Vector3(0f, delta.y, 0f) : new Vector3(delta.x, 0f, 0f), ListPositionCtrl.Instance.slidingFrames);
    }

    /// <summary>
    /// Moves the box by delta over the given seconds along the list's transition curve, then calls
    /// onDone.
    /// </summary>
    public IEnumerator updatePositionExplicitly(Vector3 delta, float seconds, Action onDone)
    {
        AnimationCurve curve = ListPositionCtrl.Instance.transitionCurve;
        Vector3 moved = Vector3.zero;
        float time = 0f;
        while (time < seconds)
        {
            time += Time.deltaTime;
            float t = Mathf.Clamp01(time / seconds);
            Vector3 target = delta * (curve == null ? t : curve.Evaluate(t));
            updatePosition(target - moved);
            moved = target;
            yield return null;
        }
        // Whatever the curve ends on, the box arrives at the full delta.
        updatePosition(delta - moved);
        if (onDone != null)
            onDone();
    }

    void Update()
    {
        if (!keepSliding)
            return;

        ListPositionCtrl ctrl = ListPositionCtrl.Instance;
        if (--slidingFramesLeft <= 0)
        {
            keepSliding = false;
            updatePosition(slidingDistanceLeft);
            // The middle box asks the list to centre the nearest box once the slide is over.
            if (listBoxID == ctrl.listBoxes.Length / 2 && ctrl.needToAlignToCenter)
                ctrl.alignToCenterSlide();
            return;
        }
        updatePosition(slidingDistance);
        slidingDistanceLeft -= slidingDistance;
        slidingDistance = Vector3.Lerp(Vector3.zero, slidingDistanceLeft, ctrl.slidingFactor);
    }

    /// <summary>
    /// Moves along the list, wraps past either end to the other one, bends the box off the axis and
    /// scales it by its distance from the centre, and reports it when it is at the centre.
    /// </summary>
    private void updatePosition(Vector3 delta)
    {
        ListPositionCtrl ctrl = ListPositionCtrl.Instance;
        Vector3 position = transform.localPosition;
        float along, unit, lower, upper, maxCross;
        if (Vertical)
        {
            along = position.y + delta.y; unit = unitPos.y; lower = lowerBoundPos.y; upper = upperBoundPos.y; maxCross = canvasMaxPos.x;
        }
        else
        {
            along = position.x + delta.x; unit = unitPos.x; lower = lowerBoundPos.x; upper = upperBoundPos.x; maxCross = canvasMaxPos.y;
        }

        if (along < lower)
            along = upper - unit + (along - lower);
        else if (along > upper)
            along = lower + unit + (along - upper);

        float cross = upper == 0f ? 0f : maxCross * ctrl.angularity * Mathf.Cos(along / upper * Mathf.PI / 2f);
        transform.localPosition = Vertical ? new Vector3(cross, along, position.z) : new Vector3(along, cross, position.z);
        transform.localScale = originalLocalScale * (1f + ctrl.scaleFactor * (upper == 0f ? 0f : Mathf.Clamp01(1f - Mathf.Abs(along) / upper)));

        if (Mathf.Abs(along) <= Mathf.Abs(unit) / 2f && weaponActivation.instance != null)
            weaponActivation.instance.findDetected = gameObject;
    }
}
