/*
 * Declares a serializable two-value enum, ThreeD or TwoD, with no logic.
 */
using UnityEngine;

[System.Serializable]
public enum AudioType
{
    ThreeD,
    TwoD
}
