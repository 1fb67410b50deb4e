/*
 * Plain class wrapping one haystack's Rigidbody and MeshRenderer. Move, called repeatedly, kicks
 * the haystack once when it comes into view and re-arms the kick after it has been out of view
 * long enough.
 */
using UnityEngine;

class Haystack
{
    #region Non-inspector vars

    private Rigidbody rigidbody;
    private MeshRenderer renderer;
    private bool shouldMove;
    private int activationCounter;
    private float minForce;
    private float maxForce;
    private Rigidbody player;
    #endregion

    // ############################## PUBLIC METHODS ############################## //

    /// <summary>
    /// Initialisation function
    /// </summary>
    /// <param name="haystack">haystack transform object to intialise with</param>
    public Haystack(Transform haystack, Rigidbody player)
    {
        this.player             = player;
        rigidbody               = haystack.GetComponent<Rigidbody>();
        renderer                = haystack.GetComponent<MeshRenderer>();
        shouldMove              = false;
        activationCounter       = 0;
        minForce                = 70f;
        maxForce                = 120f;
    }

    /// <summary>
    /// Move the haystack when it becomes visible
    /// </summary>
    public void Move()
    {
        if (!shouldMove && renderer.isVisible)
        {
            // VelocityChange ignores mass, so x and z each gain a random 70 to 120 units per
            // second.
            rigidbody.AddForce(new Vector3(Random.Range(minForce, maxForce), 0, Random.Range(minForce, maxForce)), ForceMode.VelocityChange);
            shouldMove  = true;
            activationCounter = 0;
        }

        if(shouldMove && !renderer.isVisible)
        {
            activationCounter ++;
            // Re-arms on the 121st out-of-view call; brief visibility does not reset the count,
            // only a new kick does.
            if(activationCounter > 120)
            {
                shouldMove = false;
            }
        }
    }
}
