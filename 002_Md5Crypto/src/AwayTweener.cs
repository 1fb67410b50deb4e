/*
 * Moves its object toward target at 75 units per second (3 × 25). Within 1 unit, it passes the
 * object to action and removes only this component.
 */
using UnityEngine;
using System;

public class AwayTweener : MonoBehaviour {
    Transform tween;
    public Vector3 target;
    float movementInOneFrame = 3f;

    public Action<GameObject> action;
    void Awake() {
        tween = transform;
    }

    void Update() {
        if(Vector3.Distance(tween.position, target) > 1) {
            tween.position = Vector3.MoveTowards(tween.position, target, movementInOneFrame * Time.deltaTime * 25);
        } else {
            action(gameObject);
            Destroy(this);
        }
    }
}
