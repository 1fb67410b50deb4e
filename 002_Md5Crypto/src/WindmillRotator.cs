// Game class missing from the shipped scripts, written from its callers: turns the farm's windmill
// rotors.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Lazily created singleton. Init runs in FarmModeManager's Awake and empties the list;
/// WindmillSpawner adds the rotors it places; Rotate runs every physics step of play.
/// </summary>
public class WindmillRotator
{
    private static WindmillRotator rotator;

    public static WindmillRotator Instance
    {
        get
        {
            if (rotator == null)
                rotator = new WindmillRotator();
            return rotator;
        }
    }

    private List<Transform> rotors = new List<Transform>();
    // Degrees a rotor turns about its own forward axis per physics step.
    private float rotationSpeed = 2f;

    private WindmillRotator() { }

    public void Init()
    {
        rotors.Clear();
    }

    public void Add(Transform rotor)
    {
        rotors.Add(rotor);
    }

    public void Rotate()
    {
        foreach (Transform rotor in rotors)
        {
            rotor.Rotate(0f, 0f, rotationSpeed);
        }
    }
}
