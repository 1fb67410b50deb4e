/*
 * Scrolls a texture to suggest forward motion and moves a cow between two lane markers on mouse
 * clicks, tilting it toward the new lane and then turning it back.
 */
using UnityEngine;

public class BonusLevelController : MonoBehaviour {

    public float scrollSpeed;

    public float rotateAngle;

    public Renderer rend;

    public GameObject Cow;

    public GameObject left;

    public GameObject right;

    private bool onRightLane;

    /// <summary>
    /// The cow starts on the left lane, so a left click is ignored until a right click has moved
    /// it.
    /// </summary>
    private bool onLeftLane = true;

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
        float offset = Time.time * scrollSpeed;
        // The offset is elapsed time multiplied by speed, so changing scrollSpeed makes the
        // texture jump instead of easing.
        rend.material.SetTextureOffset("_MainTex", new Vector2(0, offset));

        if (Input.GetMouseButtonDown(0) && !onLeftLane)
        {
            onRightLane = false;
            onLeftLane = true;
            Left();
        }

        if (Input.GetMouseButtonDown(1) && !onRightLane)
        {
            onRightLane = true;
            onLeftLane = false;
            Right();
        }
    }

    public void Right()
    {
        iTween.MoveTo(Cow.gameObject, iTween.Hash("x", right.transform.position.x, "time", 1.5f));
        // The 0.2 s tilt ends well before the 1.5 s move; resetCow then turns the cow back by the
        // same angle in 0.05 s.
        iTween.RotateTo(Cow.gameObject, iTween.Hash("y", (Cow.gameObject.transform.eulerAngles.y + rotateAngle), "time", 0.2f,"OnComplete","resetCow",
            "onCompleteTarget",this.gameObject));
    }

    public void Left()
    {
        iTween.MoveTo(Cow.gameObject, iTween.Hash("x", left.transform.position.x, "time", 1.5f));
        iTween.RotateTo(Cow.gameObject, iTween.Hash("y", (Cow.gameObject.transform.eulerAngles.y - rotateAngle), "time", 0.2f, "OnComplete", "resetCow1",
           "onCompleteTarget", this.gameObject));
    }

    void resetCow()
    {
        iTween.RotateTo(Cow.gameObject, iTween.Hash("y", (Cow.gameObject.transform.eulerAngles.y - rotateAngle), "time", 0.05f));

    }

    void resetCow1()
    {
        iTween.RotateTo(Cow.gameObject, iTween.Hash("y", (Cow.gameObject.transform.eulerAngles.y + rotateAngle), "time", 0.05f));

    }
}
