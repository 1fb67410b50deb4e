using DG.Tweening;
using System.Collections;
using UnityEngine;

/// <summary>
/// Manager of camera movement.
/// </summary>
public class FollowCamera : MonoBehaviour
{

    #region Inspector Variables

    /// <summary>
    /// Target of the camera (character).
    /// </summary>
    public GameObject target;
    #endregion

    #region Non-inspector Members

    /// <summary>
    /// Damping of the camera rotation.
    /// </summary>
    public float damping = 1f;

    /// <summary>
    /// Camera position with respect to the character.
    /// </summary>
    private Vector3 offset;
    public DOTweenPath[] AnimatedPaths;
    private Vector3 savedPosition;
    private Vector3 savedEulerAngles;
    public bool hasPen20CinematicsFinished = false;
    #endregion
    // ############################## PUBLIC METHODS ############################## //

    #region Private Methods

    #endregion


    // ############################## COROUTINES ############################## //

    #region Coroutines

    /// <summary>
    /// Intialisation of non-dependent objects or game data.
    /// </summary>
    IEnumerator Start()
    {
        // Only Pen_Mission20 plays the intro along the first animated path. The camera is parented
        // to that path and later gets back its saved pose.
        if (UnityEngine.SceneManagement.SceneManager.GetActiveScene().name.Equals("Pen_Mission20")) {
            
            savedPosition = transform.position;
            savedEulerAngles = transform.eulerAngles;
            transform.parent = AnimatedPaths[0].transform;
            transform.localPosition = Vector3.zero;
            transform.localEulerAngles = Vector3.zero;

            AnimatedPaths[0].DOPlay();

            // The overlay starts 0.25 seconds before the path ends, so the pose change happens
            // hidden under it.
            yield return new WaitForSeconds(AnimatedPaths[0].duration - 0.25f);

            penMode.instance.Overlay.DOPlayForward();
            yield return new WaitForSeconds(penMode.instance.Overlay.duration);

            transform.parent = null;
            transform.position = savedPosition;
            transform.eulerAngles = savedEulerAngles;

            penMode.instance.Overlay.DOPlayBackwards();
            hasPen20CinematicsFinished = true;
        } else {
            yield return null;
        }


        target = GameObject.FindGameObjectWithTag("Player");
        // The offset is fixed once, after the cinematic, from wherever the camera is at that
        // moment.
        offset = target.transform.position - transform.position;
    }
    #endregion

    #region Unity API

    /// <summary>
    /// Per frame after everything is handled.
    /// Handles camera movement.
    /// </summary>
    void LateUpdate()
    {
        if (target == null)
            return;

        float currentAngle      = transform.eulerAngles.y;
        float desiredAngle      = target.transform.eulerAngles.y;
        // The angle and rotation are computed but never applied; only the position follows the
        // target.
        float angle             = Mathf.LerpAngle(currentAngle, desiredAngle, Time.deltaTime * damping);

        Quaternion rotation     = Quaternion.Euler(0, angle, 0);
        // A lerp factor of 10 is clamped to 1, so the camera snaps to target minus offset every
        // frame.
        transform.position      = Vector3.Lerp(transform.position, target.transform.position - (offset), 10.0f);
    }
    #endregion
}
