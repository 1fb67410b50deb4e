/*
 * Animates a field: its child crops sway back and forth, and its rabbits and birds can be started,
 * stepped forward and sent back. Awake records the transform of every child MeshRenderer as a
 * crop, plus each animal's start position and Animation. Outside callers drive Rotation,
 * StartMovement, Movement and StopMovement. StopMovement relies on the start positions captured in
 * Awake.
 */
using UnityEngine;
using System.Collections.Generic;

public class FieldMovement : MonoBehaviour
{
    #region Inspector variables

    /// <summary>
    /// Animal references
    /// </summary>
    [SerializeField]
    private Transform[] rabbits;
    [SerializeField]
    private Transform[] birds;

    #endregion

    #region Non-inspector variables

    /// <summary>
    /// Renderers of the crops
    /// </summary>
    private MeshRenderer[] renderers;

    /// <summary>
    /// Transforms of the crops
    /// </summary>
    private List<Transform> crops;

    /// <summary>
    /// Animal references
    /// </summary>
    private List<Animation> animations;
    /// <summary>
    /// Parallel to the rabbits and birds arrays by index, so that StopMovement can restore each
    /// animal.
    /// </summary>
    private List<Vector3> startingPositionsRabbits;
    private List<Vector3> startingPositionsBirds;

    /// <summary>
    /// Speed of rabbits
    /// </summary>
    private float rabbitSpeed           = 0.4f;

    /// <summary>
    /// Rotation speed and count
    /// </summary>
    private float rotationInOneFrame;
    private int animationFrames         = 30;
    private int count;
    private float maxRotation           = 10f;

    /// <summary>
    /// Speed of birds
    /// </summary>
    private float birdSpeed             = 0.6f;
    #endregion

    #region Unity API

    /// <summary>
    /// Initialize variables
    /// </summary>
    void Awake()
    {
        renderers       = GetComponentsInChildren<MeshRenderer>();
        crops           = new List<Transform>();
        for (int i = 0; i < renderers.Length; i++)
        {
            crops.Add(renderers[i].transform);
        }

        animations = new List<Animation>();
        startingPositionsRabbits = new List<Vector3>();
        startingPositionsBirds = new List<Vector3>();

        for (int i = 0; i < rabbits.Length; i++)
        {
            startingPositionsRabbits.Add(rabbits[i].position);
            // Every rabbit and bird needs an Animation component, because StartMovement and
            // StopMovement call into each entry of this list.
            animations.Add(rabbits[i].GetComponent<Animation>());
        }
        for (int i = 0; i < birds.Length; i++)
        {
            startingPositionsBirds.Add(birds[i].position);
            animations.Add(birds[i].GetComponent<Animation>());
        }

        count               = 0;
        // 10 / 30 gives about 0.33 degrees per Rotation call.
        rotationInOneFrame  = maxRotation / animationFrames;
    }

    public void Rotation()
    {
        count++;

        // count cycles through 0..119, so one full sway takes 120 calls.
        if (count == 4 * animationFrames)
        {
            count = 0;
        }

        // Values 0..30 tilt forward (31 steps, about +10.3 degrees), 31..90 tilt back (60 steps)
        // and 91..119 tilt forward again (29 steps), so the net change over a cycle is zero.
        if (count <= animationFrames)
        {
            foreach (Transform crop in crops)
                crop.SetLocalRotationX(crop.localEulerAngles.x + rotationInOneFrame);
        }
        else if (count <= 3 * animationFrames)
        {
            foreach (Transform crop in crops)
                crop.SetLocalRotationX(crop.localEulerAngles.x - rotationInOneFrame);
        }
        else if (count <= 4 * animationFrames)
        {
            foreach (Transform crop in crops)
                crop.SetLocalRotationX(crop.localEulerAngles.x + rotationInOneFrame);
        }
    }

    #endregion

    #region Other Public methods

    public void StartMovement()
    {
        foreach (Transform rabbit in rabbits)
        {
            // Resets local Y to 0 before the animations start.
            rabbit.SetLocalPositionY(0);
        }
        foreach (Transform bird in birds)
        {
            bird.SetLocalPositionY(0);
        }
        foreach (Animation anim in animations)
        {
            anim.Play();
        }
    }

    public void Movement()
    {
        foreach (Transform rabbit in rabbits)
        {
            // The forward vector is in world space, so the move is too.
            rabbit.Translate(rabbit.forward * rabbitSpeed, Space.World);
        }
        foreach (Transform bird in birds)
        {
            // Birds climb and advance together; with unit axes, each step is 0.6 times the square
            // root of 2, about 0.85.
            bird.Translate((bird.forward + bird.up) * birdSpeed, Space.World);
        }
    }

    public void StopMovement()
    {
        foreach (Animation anim in animations)
        {
            anim.Stop();
        }

        // i pairs each animal with the start position captured in Awake in the same order.
        int i = 0;
        foreach (Transform rabbit in rabbits)
        {
            rabbit.position = startingPositionsRabbits[i];
            i++;
        }
        i = 0;
        foreach (Transform bird in birds)
        {
            bird.position = startingPositionsBirds[i];
            i++;
        }
    }
    #endregion

}
