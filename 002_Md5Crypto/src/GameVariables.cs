/*
 * Asset holding tunable player movement, rotation, animation and camera-switch speeds, created
 * from the Game Variables menu.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "GameVariables", menuName = "Game Variables", order = 1)]
public class GameVariables : ScriptableObject
{
    public float playerMovementSpeed = 0.5f;
    public float playerRotationSpeed = 2f;
    public float runAnimationSpeed = 2.0f;
    public float idleAnimationSpeed = 1.0f;
    public float switchCameraViewSpeed = 3f;
}
