/*
 * Moves a vehicle along the spline in the physics step, with the same once, loop and
 * back-and-forth handling as a plain spline walker. It switches the wheel animators each time the
 * direction flips and knocks tagged obstacles away on contact.
 */
using UnityEngine;

public class SplineWalker1 : MonoBehaviour
{
    public BezierSpline spline;
    public float duration;
    public bool lookForward;
    public GameObject temp;
    public GameObject FrontWheel, BackWheel;
    public SplineWalkerMode mode;

    float progress;
    bool goingForward = true;

    /// <summary>
    /// Inside FixedUpdate, Time.deltaTime returns the fixed timestep, so progress grows by that
    /// step divided by duration on each physics tick.
    /// </summary>
    void FixedUpdate()
    {
        if (goingForward)
        {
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
                    progress = 2f - progress;
                    goingForward = false;
                    // Only FrontWheel is null-checked, so when it is set, BackWheel must be set
                    // too. Back is 0 while returning and 1 once moving forward again, and it
                    // changes only in the mode that is neither Once nor Loop.
                    if (FrontWheel != null)
                    {
                        FrontWheel.GetComponent<Animator>().SetInteger("Back", 0);
                        BackWheel.GetComponent<Animator>().SetInteger("Back", 0);
                    }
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
                if (FrontWheel != null)
                {
                    FrontWheel.GetComponent<Animator>().SetInteger("Back", 1);
                    BackWheel.GetComponent<Animator>().SetInteger("Back", 1);
                }
            }
        }

        Vector3 point = spline.GetPoint(progress);
        transform.localPosition = point;
        if (lookForward)
        {
            transform.LookAt(point + spline.GetDirection(progress));
        }
        Quaternion.Slerp(transform.rotation, Quaternion.Euler(0f, transform.rotation.y, 360f), Time.deltaTime * 30f);
    }

    void OnCollisionEnter(Collision collision)
    {
        // The hit object must carry a Rigidbody, which receives impulses of 20 and 18.
        if (collision.gameObject.CompareTag("Obstacle"))
        {
            // The push is along this object's up and forward, in world space.
            collision.gameObject.GetComponent<Rigidbody>().AddForce(transform.up * 20f, ForceMode.Impulse);
            collision.gameObject.GetComponent<Rigidbody>().AddForce(transform.forward * 18f, ForceMode.Impulse);
        }
    }
}
