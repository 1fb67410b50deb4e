/*
 * Lookup of pen sprites for the map. Awake publishes the latest instance, and each getter takes a
 * 1-based pen number, so pen 1 reads index 0.
 */
using UnityEngine;
using UnityEngine.UI;

public class mapViewContent : MonoBehaviour {
    public Sprite[] LockedPenImages;
    public Sprite[] CurrentPenImages;
    public Sprite[] CompletedPens;
   
    public Image[] penProgressPaths;
    public static mapViewContent instance;

    void Awake()
    {
        // Any later instance's Awake replaces this reference.
        instance = this;
    }
    public Sprite getLockedPenImage(int penNumber)
    {
        return LockedPenImages[penNumber-1];
    }

    public Sprite getCurrentPenImage(int penNumber)
    {
        return CurrentPenImages[penNumber-1];
    }
    public Sprite getCompletedPenImage(int penNumber)
    {
        return CompletedPens[penNumber-1];
    }
    // Use this for initialization
    void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
