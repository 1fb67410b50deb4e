/*
 * Scrolls the vertical main-texture offset of the assigned material and jumps back to minValue on
 * reaching maxValue; every renderer sharing the material scrolls together.
 */
using UnityEngine;

public class WaterFlow : MonoBehaviour
{
    [SerializeField] private Material waterFlowMaterial = null;
    [SerializeField] private float minValue;
    [SerializeField] private float maxValue;
    [SerializeField] private float speed;

    private float currentValue;
    private Vector3 textureOffset;

    private void Awake()
    {
        currentValue = minValue;
    }

    private void Update()
    {
        // The step is per frame, not per second, so the scroll rate follows the frame rate.
        currentValue += speed;

        if (currentValue >= maxValue)
        {
            currentValue = minValue;
        }

        textureOffset = waterFlowMaterial.mainTextureOffset;
        textureOffset.y = currentValue;
        waterFlowMaterial.mainTextureOffset = textureOffset;
    }
}
