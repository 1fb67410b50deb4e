// Game class missing from the shipped scripts, written from its callers: the shield list, indexed
// by shield number (ShieldManager marks its boxes).
using UnityEngine;

public class ListBoxControlShield : MonoBehaviour
{
    public ListBoxShield[] listBoxes;
}
