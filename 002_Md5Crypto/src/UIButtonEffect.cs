/*
 * Plays the required DOTweenAnimation forward on press and backward on release, which gives
 * visible press feedback. It also plays the button-click sound on every click.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

[RequireComponent(typeof(DG.Tweening.DOTweenAnimation))]
public class UIButtonEffect : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerClickHandler {
    private DG.Tweening.DOTweenAnimation currAnimation;
    private GameObject m_Target;
    private string m_MethodName;

    // Use this for initialization
    void Start () {
        currAnimation = GetComponent<DG.Tweening.DOTweenAnimation>();
    }	
    public void OnPointerDown(PointerEventData eventData)
    {
        // currAnimation is set in Start, so a press that arrives before Start finds it null and is
        // ignored.
        if (currAnimation == null) {
            return;
        }
        currAnimation.DOPlayForward();
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        if (currAnimation == null)
        {
            return;
        }
        currAnimation.DOPlayBackwards();
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        AudioController.instance.playSingleAudio (AudioController.instance.ButtonClick, 1f);
    }
}
