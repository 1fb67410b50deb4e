using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Script to control the visibility and animations of the characters in the farm 
/// (example. Jetcow hideout, hookshot boss, etc.)
/// </summary>
public class FriendlyCharacters : MonoBehaviour {

    #region Non-inspector variables
    public static FriendlyCharacters instance;
    private List<FriendlyCharacterFarmMode> friendlyCharacters;
    #endregion

    #region Unity API

    /// <summary>
    /// Initialise variables
    /// </summary>
    void Awake ()
    {
        // Every child of this object is expected to be a friendly character, with an Animation on
        // the child itself.
        instance                = this;
        Transform t             = transform;
	    friendlyCharacters      = new List<FriendlyCharacterFarmMode>();
        for (int i = 0; i < t.childCount; i++)
        {
            friendlyCharacters.Add(new FriendlyCharacterFarmMode(t.GetChild(i)));
        }
	}

    /// <summary>
    /// Initialise visibilities
    /// </summary>
    void Start()
    {
        Show(PenUnlockingManager.instance.currentPen);
    }

    #endregion

    /// <summary>
    /// Show characters of the current pen only
    /// </summary>
    private void Show(int penLevel)
    {
        for (int i = 0; i < friendlyCharacters.Count; i++)
        {
            // Characters with an index below the current pen are shown; at pen 0 none are.
            friendlyCharacters[i].gameobject.SetActive(i < penLevel ? true : false);
        }
    }

    #region Other Public methods

    /// <summary>
    /// Animate when needed
    /// </summary>
    public void Animate()
    {
        foreach (FriendlyCharacterFarmMode friend in friendlyCharacters)
        {
            // Animations run only while the character is both active and seen by a camera, which
            // saves work off screen.
            if (friend.gameobject.activeInHierarchy && friend.renderer.isVisible)
            {
                if (!friend.animation.isPlaying)
                {
                    friend.animation.Play();
                }
            }
            else
            {
                friend.animation.Stop();
            }
        }
    }
    #endregion
}

/// <summary>
/// Helper class
/// </summary>
struct FriendlyCharacterFarmMode
{
    public Animation animation;
    public GameObject gameobject;
    public SkinnedMeshRenderer renderer;

    public FriendlyCharacterFarmMode(Transform transform)
    {
        animation               = transform.GetComponent<Animation>();
        gameobject              = transform.gameObject;
        // Null when the child has no skinned mesh, and Animate would then throw.
        renderer                = transform.GetComponentInChildren<SkinnedMeshRenderer>();
    }
}
