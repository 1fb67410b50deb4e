/*
 * Slows every clip on the hideout animation to 0.2 speed and passes End on to the serialized
 * player's EndHideOutTime.
 */
using UnityEngine;

public class EndHideout : MonoBehaviour {
    [SerializeField]
    private CollisionManagerFarm player;

    private Animation hideout;

    // Use this for initialization
    private void Awake() {
        hideout = GetComponent<Animation>();
        foreach (AnimationState animationState in hideout) {
            animationState.speed = 0.2f;
        }
    }

    public void End() {
        player.EndHideOutTime();
    }
}
