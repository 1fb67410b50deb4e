/*
 * Caches the sibling Animator in Awake; Reset sets its playback speed back to 1.
 */
using UnityEngine;

public class ResetAnimator : MonoBehaviour
{
    private Animator animator;

    void Awake()
    {
        animator = GetComponent<Animator>();
    }

    public void Reset()
    {
        animator.speed = 1f;
    }


}
