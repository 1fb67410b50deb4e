/*
 * Pressing plays the attached DOTween animation forward and releasing plays it backward, so the
 * press effect reverses on release.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class PenButton : MonoBehaviour {

    public Image locked, completed, current;

    public void OnButtonDown()
    {
        GetComponent<DOTweenAnimation>().DOPlayForward();
    }

    public void OnButtonUp()
    {
        GetComponent<DOTweenAnimation>().DOPlayBackwards();
    }

}
