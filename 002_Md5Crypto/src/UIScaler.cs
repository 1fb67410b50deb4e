/*
 * Rescales its own transform once in Awake against a 1920x1080 reference aspect, using
 * (width/height)/(1920/1080). A 2160x1080 screen gives 1.125, so each selected axis is divided by
 * it and a scale of 1 becomes about 0.889.
 */
using UnityEngine;

public class UIScaler : MonoBehaviour
{

    [SerializeField]
    private bool shouldScaleX;
    [SerializeField]
    private bool shouldScaleY;
    [SerializeField]
    private bool shouldScaleZ;

    private void Awake()
    {
        float originalAspectRatio = (float)Screen.width * 1080 / ((float)Screen.height * 1920);
        Vector3 localScale = GetComponent<Transform>().localScale;
        if (shouldScaleX)
        {
            localScale.x = localScale.x / originalAspectRatio;
        }
        if (shouldScaleY)
        {
            localScale.y = localScale.y / originalAspectRatio;
        }
        if (shouldScaleZ)
        {
            localScale.z = localScale.z / originalAspectRatio;
        }
        GetComponent<Transform>().localScale = localScale;
    }

}
