using UnityEngine;

public class tractorTyres : MonoBehaviour
{
    public GameObject leftTyre;
    public GameObject rightTyre;
    public GameObject bLeftTyre;
    public GameObject bRightTyre;
    private float vechRot;
    private float diffF;
    private float currRot;
    private float turF;



    // Update is called once per frame
    void Update()
    {
        // The wheels turn 10 degrees per frame, so spin speed depends on frame rate. The angle
        // wraps to 0 past 360.
        turF += 10;
        if (turF > 360)
        {
            turF = 0;
        }
        currRot = transform.eulerAngles.y;
        // With vechRot at 0, a yaw of 20 steers 10. A yaw of 340 gives 170, which is clamped to
        // 15.
        diffF = Mathf.Clamp((currRot - vechRot)/2, -15, 15);
        leftTyre.transform.localEulerAngles = new Vector3(turF, diffF, 0);
        rightTyre.transform.localEulerAngles = new Vector3(turF, diffF, 0);
        bLeftTyre.transform.localEulerAngles = new Vector3(turF, 0, 0);
        bRightTyre.transform.localEulerAngles = new Vector3(turF, 0, 0);
    }
}
