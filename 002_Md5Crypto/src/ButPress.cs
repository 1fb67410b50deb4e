// Game class missing from the shipped scripts, written from its callers: holds the panel that,
// while shown, stops the map from scrolling (scrollNew).
using UnityEngine;

public class ButPress : MonoBehaviour
{
    public static ButPress Instance;

    public GameObject Panel;

    void Awake()
    {
        Instance = this;
    }
}
