using UnityEngine;
using UnityEngine.UI;

public class mapViewContent : MonoBehaviour {
    public Sprite[] LockedPenImages;
    public Sprite[] CurrentPenImages;
    public Sprite[] CompletedPens;
   
    public Image[] penProgressPaths;
    /// <summary>
    /// Set in Awake; the last instance to wake wins.
    /// </summary>
    public static mapViewContent instance;

    void Awake()
    {
        instance = this;
    }
    public Sprite getLockedPenImage(int pImage)
    {
        // Pen numbers are 1-based, so pen 1 reads element 0.
        return LockedPenImages[pImage-1];
    }

    public Sprite getCurrentPenImage(int pImage)
    {
        return CurrentPenImages[pImage-1];
    }
    public Sprite getCompletedPenImage(int pImage)
    {
        return CompletedPens[pImage-1];
    }
    // Use this for initialization
    void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
