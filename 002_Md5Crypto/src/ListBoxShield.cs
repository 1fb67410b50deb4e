// Game class missing from the shipped scripts, written from its callers: one shield of the shield
// list (ShieldManager reads and marks it).
using UnityEngine;

public class ListBoxShield : MonoBehaviour
{
    public int armerNumber;
    public bool isBuy;
    public bool isEquip;
}
