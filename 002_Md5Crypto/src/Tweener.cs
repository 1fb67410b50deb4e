/*
 * Once shouldStartMovement is set, pulls this object toward the player's Rigidbody at 75 units per
 * second (3 × 25 × deltaTime per frame). Within 5 units it snaps onto the player and runs action.
 * It then either destroys the whole object or deactivates it and removes only this component.
 */
using UnityEngine;
using System;
public class Tweener : MonoBehaviour {

    public Rigidbody player;

    public Action action;

    public bool shouldDestroyObject;

    public bool shouldStartMovement;

    private float movementInOneFrame = 3f;

    private float movementOffset = 5f;

    private Transform tween;

    void Awake ()
    {
        tween = transform;
    }

    void Update ()
    {
        if (shouldStartMovement)
        {
            if (Vector3.Distance(tween.position, player.position) > movementOffset)
            {
                tween.position = Vector3.MoveTowards(tween.position, player.position, movementInOneFrame*Time.deltaTime*25);
            } else
            {
                tween.position = player.position;
                if (shouldDestroyObject)
                {
                    action.Invoke(); 
                    Destroy(gameObject);
                }
                else
                {
                    gameObject.SetActive(false);
                    action.Invoke();
                    Destroy(this);
                }
            }
               
        }
    }
}
