/*
 * Fills the spline with copies of the items, cycling through them frequency times, at evenly
 * spaced spline parameters.
 */
using UnityEngine;

public class SplineDecorator : MonoBehaviour
{
    public BezierSpline spline;
    public int frequency;
    public bool lookForward;
    public Transform[] items;

    void Awake()
    {
        if (frequency <= 0 || items == null || items.Length == 0)
        {
            return;
        }

        // With frequency 2 and 3 items there are 6 copies; a looped spline uses step 1/6, so the
        // last copy sits at 5/6 clear of the first, while an open one uses 1/5 so the last lands
        // at 1.
        float step = frequency * items.Length;
        if (spline.Loop || step == 1)
        {
            step = 1f / step;
        }
        else
        {
            step = 1f / (step - 1);
        }

        int placed = 0;
        for (int round = 0; round < frequency; round++)
        {
            for (int itemIndex = 0; itemIndex < items.Length; itemIndex++, placed++)
            {
                Transform copy = Instantiate(items[itemIndex]);
                Vector3 point = spline.GetPoint(placed * step);
                copy.transform.localPosition = point;
                if (lookForward)
                {
                    copy.transform.LookAt(point + spline.GetDirection(placed * step));
                }
                copy.transform.parent = transform;
            }
        }
    }
}
