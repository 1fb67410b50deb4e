// Game class missing from the shipped scripts, written from its callers: the farm camera, which
// glides after the pose it is given.
using UnityEngine;

/// <summary>
/// Sits on the farm camera. While CanFollow is set it eases its position and rotation toward the
/// target each frame; a higher movementSmoothness catches up faster. A null target (the cow has
/// drowned) leaves the camera where it is.
/// </summary>
public class CameraFollower : MonoBehaviour
{
    public static CameraFollower instance;

    public Transform target;
    public bool CanFollow;
    public float movementSmoothness = 5f;

    void Awake()
    {
        instance = this;
    }

    void LateUpdate()
    {
        if (!CanFollow || target == null)
            return;

        float step = movementSmoothness * Time.deltaTime;
        transform.position = Vector3.Lerp(transform.position, target.position, step);
        transform.rotation = Quaternion.Slerp(transform.rotation, target.rotation, step);
    }
}
