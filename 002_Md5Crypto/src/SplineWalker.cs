/*
 * Moves this object along the spline each frame, taking duration seconds per pass, and either
 * stops at the end, wraps to the start, or bounces back and forth.
 */
using UnityEngine;

public class SplineWalker : MonoBehaviour
{
    public BezierSpline spline;
    public float duration;
    public bool lookForward;
    public SplineWalkerMode mode;

    float progress;
    bool goingForward = true;

    void Update()
    {
        if (goingForward)
        {
            // With duration 4, progress grows by 0.25 per second.
            progress += Time.deltaTime / duration;
            if (progress > 1f)
            {
                if (mode == SplineWalkerMode.Once)
                {
                    progress = 1f;
                }
                else if (mode == SplineWalkerMode.Loop)
                {
                    progress -= 1f;
                }
                else
                {
                    // Overshoot is mirrored: progress 1.1 becomes 0.9 and the walk turns back; on
                    // the way back, -0.05 becomes 0.05.
                    progress = 2f - progress;
                    goingForward = false;
                }
            }
        }
        else
        {
            progress -= Time.deltaTime / duration;
            if (progress < 0f)
            {
                progress = -progress;
                goingForward = true;
            }
        }

        Vector3 point = spline.GetPoint(progress);
        transform.localPosition = point;
        if (lookForward)
        {
            transform.LookAt(point + spline.GetDirection(progress));
        }
    }
}
