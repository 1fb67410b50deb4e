/*
 * Shows and hides a shared message popup and a yes/no question popup. Most show methods pause
 * through UIManager and the matching hide methods resume, while ShowWithoutPause and
 * HideWithoutResume leave the pause state alone. Opening runs a short iTween pulse on the popup's
 * panel. Hiding shrinks the panel to zero first, and the popup object is deactivated only in that
 * tween's completion callback. popupToHide carries which popup to deactivate from the hide call to
 * that callback.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class PopupManager : MonoBehaviour
{
    public static PopupManager instance;

    [SerializeField]
    private GameObject popup, PopUP, PopUP1;

    [SerializeField]
    private Text text;

    [SerializeField]
    private Button okButton;

    [SerializeField]
    private GameObject questionPopup;

    [SerializeField]
    private Text question;

    [SerializeField]
    private Button yesButton;

    void Awake()
    {
        instance = this;
    }

    public void FollowGPS()
    {
        UIManager.instance.Pause();
        text.text = "Follow GPS to go to pen.";
        popup.SetActive(true);
        OBJHit();
    }

    public void ShowWithoutHidingView(string value)
    {
        UIManager.instance.Pause();
        text.text = value;
        popup.SetActive(true);
        OBJHit();
        AudioController.instance.playSingleAudio(AudioController.instance.Popup, 1);
    }

    public void Show(string value, UnityAction okButtonAction = null)
    {
        if (okButtonAction != null)
        {
            // Each non-null action adds one more listener to the OK button; pass the same action
            // to RemoveListener afterwards or it runs again on later OK presses.
            okButton.onClick.AddListener(okButtonAction); ;
        }
        UIManager.instance.Pause();
        text.text = value;
        popup.SetActive(true);
        OBJHit();
        AudioController.instance.playSingleAudio(AudioController.instance.Popup, 1);
    }

    public void RemoveListener(UnityAction okButtonAction)
    {
        if (okButtonAction != null)
        {
            okButton.onClick.RemoveListener(okButtonAction);
        }
    }

    /// <summary>
    /// Set by each hide before its shrink tween starts and read by resetOBJ1 when the tween
    /// completes; a later hide overwrites it.
    /// </summary>
    GameObject popupToHide;
    public void Hide()
    {
        UIManager.instance.Resume();
        popupToHide = popup;
        ScaleZero();
        AudioController.instance.playSingleAudio(AudioController.instance.ButtonClick, 1);
    }

    public void ShowWithoutPause(string value)
    {
        text.text = value;
        popup.SetActive(true);
        OBJHit();
        AudioController.instance.playSingleAudio(AudioController.instance.Popup, 1);
    }

    public void HideWithoutResume()
    {
        popupToHide = popup;
        ScaleZero();
        AudioController.instance.playSingleAudio(AudioController.instance.ButtonClick, 1);
    }


    public void ShowQuestion(string value)
    {
        UIManager.instance.Pause();
        question.text = value;
        questionPopup.SetActive(true);
        OBJHit2();
        AudioController.instance.playSingleAudio(AudioController.instance.Popup, 1);
    }

    public void HideQuestion()
    {
        // The pen-entry coroutine runs on this component, so it stops if this object is
        // deactivated or destroyed.
        StartCoroutine(CollisionManagerFarm.instance.AllowPlayerToEnterPen());
        UIManager.instance.Resume();
        popupToHide = questionPopup;
        ScaleZero1();
        AudioController.instance.playSingleAudio(AudioController.instance.ButtonClick, 1);
    }

    void OBJHit()
    {
        // Pulse: grows the panel to 1.02 over 0.6 s, then OBJHit1 returns it to 1 over 1 s.
        iTween.ScaleTo(PopUP.gameObject, iTween.Hash("x", 1.02f, "y", 1.02f, "time", 0.6f, "OnComplete", "OBJHit1", "onCompleteTarget", gameObject));
    }

    void OBJHit1()
    {
        iTween.ScaleTo(PopUP.gameObject, iTween.Hash("x", 1f, "y", 1f, "time", 1f, "OnComplete", "resetOBJ", "onCompleteTarget", gameObject));
    }

    void OBJHit2()
    {
        iTween.ScaleTo(PopUP1.gameObject, iTween.Hash("x", 1.02f, "y", 1.02f, "time", 0.6f, "OnComplete", "OBJHit3", "onCompleteTarget", gameObject));
    }

    void OBJHit3()
    {
        iTween.ScaleTo(PopUP1.gameObject, iTween.Hash("x", 1f, "y", 1f, "time", 1f, "OnComplete", "resetOBJ", "onCompleteTarget", gameObject));
    }

    void ScaleZero()
    {
        // Shrinks the panel to zero over 0.4 s, and only then does resetOBJ1 deactivate the popup,
        // so the popup stays active during the shrink.
        iTween.ScaleTo(PopUP.gameObject, iTween.Hash("x", 0f, "y", 0f, "time", 0.4f, "OnComplete", "resetOBJ1", "onCompleteTarget", gameObject));
    }

    void ScaleZero1()
    {
        iTween.ScaleTo(PopUP1.gameObject, iTween.Hash("x", 0f, "y", 0f, "time", 0.4f, "OnComplete", "resetOBJ1", "onCompleteTarget", gameObject));
    }

    void resetOBJ1()
    {
        popupToHide.SetActive(false);
    }
}
