using UnityEngine;

public class tractorTyres : MonoBehaviour
{
    public GameObject leftTyre;
    public GameObject rightTyre;
    public GameObject bLeftTyre;
    public GameObject bRightTyre;
    private float prevRot;
    private float steerAngle;
    private float currRot;
    private float spinAngle;



    // Update is called once per frame
    void Update()
    {
        // The wheels turn 10 degrees per frame, so spin speed depends on frame rate. The angle
        // wraps to 0 past 360.
        spinAngle += 10;
        if (spinAngle > 360)
        {
            spinAngle = 0;
        }
        currRot = transform.eulerAngles.y;
        // The front wheels steer by half the turn since the last frame, the short way round: a
        // turn from 350 to 10 steers 10, and any steer is capped at 15 either way.
        steerAngle = Mathf.Clamp(Utility.instance.Acute(currRot - prevRot)/2, -15, 15);
        prevRot = currRot;
        leftTyre.transform.localEulerAngles = new Vector3(spinAngle, steerAngle, 0);
        rightTyre.transform.localEulerAngles = new Vector3(spinAngle, steerAngle, 0);
        bLeftTyre.transform.localEulerAngles = new Vector3(spinAngle, 0, 0);
        bRightTyre.transform.localEulerAngles = new Vector3(spinAngle, 0, 0);
    }
}
