/*
 * Places this object at the viewport point (x, y) of uiCamera, taking each axis from its own
 * ViewportToWorldPoint conversion and keeping the object's z.
 */
using UnityEngine;

public class FixUIPosition : MonoBehaviour
{
    [SerializeField]
    private Camera uiCamera;
    [SerializeField]
    private float y;
    [SerializeField]
    private float x;

    void Awake()
    {
        Vector3 pos = Vector3.zero;
        pos.y       = y;
        pos.x       = x;
        Vector3 worldPos = uiCamera.ViewportToWorldPoint(pos);
        pos.y       = worldPos.y;
        Vector3 worldPosX = uiCamera.ViewportToWorldPoint(pos);
        pos.x       = worldPosX.x;
        pos.z       = transform.position.z;

        transform.position = pos;
    }
}
