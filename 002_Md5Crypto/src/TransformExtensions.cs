// Game class missing from the shipped scripts, written from its callers: helpers that set one
// component of a transform's local position, rotation or scale.
using UnityEngine;

public static class TransformExtensions
{
    public static void SetLocalPositionX(this Transform transform, float x)
    {
        Vector3 position = transform.localPosition;
        position.x = x;
        transform.localPosition = position;
    }

    public static void SetLocalPositionY(this Transform transform, float y)
    {
        Vector3 position = transform.localPosition;
        position.y = y;
        transform.localPosition = position;
    }

    public static void SetLocalPositionZ(this Transform transform, float z)
    {
        Vector3 position = transform.localPosition;
        position.z = z;
        transform.localPosition = position;
    }

    /// <summary>
    /// The rotation setters take Euler angles in degrees.
    /// </summary>
    public static void SetLocalRotationX(this Transform transform, float x)
    {
        Vector3 angles = transform.localEulerAngles;
        angles.x = x;
        transform.localEulerAngles = angles;
    }

    public static void SetLocalRotationY(this Transform transform, float y)
    {
        Vector3 angles = transform.localEulerAngles;
        angles.y = y;
        transform.localEulerAngles = angles;
    }

    public static void SetLocalRotationZ(this Transform transform, float z)
    {
        Vector3 angles = transform.localEulerAngles;
        angles.z = z;
        transform.localEulerAngles = angles;
    }

    public static void SetLocalScaleX(this Transform transform, float x)
    {
        Vector3 scale = transform.localScale;
        scale.x = x;
        transform.localScale = scale;
    }
}
