/*
 * Holds a camera's saved position and rotation as Euler angles.
 */
using UnityEngine;
using UnityEngine.UI;
using Facebook.Unity;
public class CameraState
{
    public Vector3 position;
    public Vector3 eulerAngles;
}
