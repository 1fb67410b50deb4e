// Game class missing from the shipped scripts, written from its callers: the weapon carousel's
// state: the list box now at its centre (findDetected, set by ListBox) and, per weapon category,
// the slot order ListPositionCtrl gives the list boxes.
using System.Collections.Generic;
using UnityEngine;

public class weaponActivation : MonoBehaviour
{
    public static weaponActivation instance;

    public GameObject findDetected;

    public List<int> firstCase, secondCase, thirdCase, fourthCase, fifthCase;

    void Awake()
    {
        instance = this;
    }
}
