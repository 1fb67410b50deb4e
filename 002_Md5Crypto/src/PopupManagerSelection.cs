using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

/// <summary>
/// Animated notice and question popups. PopUP is the panel scaled for the notice and PopUP1 for the
/// question; popupToHide records which root to deactivate once the shrink finishes.
/// </summary>
public class PopupManagerSelection : MonoBehaviour
{
    [SerializeField]
    GameObject popup;
    [SerializeField]
    GameObject PopUP;
    [SerializeField]
    GameObject PopUP1;
    [SerializeField]
    Text text;
    public static PopupManagerSelection instance;
    [SerializeField]
    Button okButton;
    [SerializeField]
    GameObject questionPopup;
    [SerializeField]
    Text question;
    [SerializeField]
    Button yesButton;
    GameObject popupToHide;
    private void Awake()
    {
        instance = this;
    }

    public void FollowGPS()
    {
        text.text = "Follow GPS to go to pen.";
        popup.SetActive(true);
        OBJHit();
    }
    public void ShowWithoutHidingView(string value)
    {
        text.text = value;
        popup.SetActive(true);
        OBJHit();
    }
    public void Show(string value, string value1, UnityAction okButtonAction = null)
    {
        // Adds a listener (when an action is given) on every call and never removes it itself;
        // callers must pair this with RemoveListener, or earlier actions fire again on later OK
        // presses.
        if (okButtonAction != null)
            okButton.onClick.AddListener(okButtonAction);
        text.text = value;
        popup.SetActive(true);
        
        // Only the exact text "Okay" shows child 5 and hides children 3 and 4; any other value
        // does the reverse. This depends on the child order of the popup prefab.
        if (value1 == "Okay")
        {
            popup.transform.GetChild(0).gameObject.transform.GetChild(5).gameObject.SetActive(true);
            popup.transform.GetChild(0).gameObject.transform.GetChild(4).gameObject.SetActive(false);
            popup.transform.GetChild(0).gameObject.transform.GetChild(3).gameObject.SetActive(false);
        }
        else
        {
            popup.transform.GetChild(0).gameObject.transform.GetChild(5).gameObject.SetActive(false);
            popup.transform.GetChild(0).gameObject.transform.GetChild(4).gameObject.SetActive(true);
            popup.transform.GetChild(0).gameObject.transform.GetChild(3).gameObject.SetActive(true);
        }
        OBJHit();
        sound.Instance.Play(2);
    }
    public void RemoveListener(UnityAction okButtonAction)
    {
        okButton.onClick.RemoveListener(okButtonAction);
    }
    public void Hide()
    {
        popupToHide = popup;
        ScaleZero();

    }
    public void ShowWithoutPause(string value)
    {
        text.text = value;
        popup.SetActive(true);
        OBJHit();

    }
    public void HideWithoutResume()
    {
        popupToHide = popup;
        ScaleZero();
        PrineRiaLog.Log("yes");

    }
    public void ShowQuestion(string value)
    {
        question.text = value;
        questionPopup.SetActive(true);
        OBJHit2();

    }
    public void HideQuestion()
    {
        // Closing the question lets the player into the pen again; CollisionManagerFarm.instance
        // must exist in the scene.
        StartCoroutine(CollisionManagerFarm.instance.AllowPlayerToEnterPen());
        popupToHide = questionPopup;
        ScaleZero1();

    }



    /// <summary>
    /// A small overshoot to 1.02 and a settle back to 1 over 1.6 s in total. OBJHit1 and resetOBJ
    /// are found by name through iTween's oncomplete on this object.
    /// </summary>
    void OBJHit()
    {

        iTween.ScaleTo(PopUP.gameObject, iTween.Hash(
        "x", 1.02f,
        "y", 1.02f,
         "time", .6f,
         "OnComplete", "OBJHit1",
         "onCompleteTarget", gameObject
     ));
    }
    void OBJHit1()
    {
        iTween.ScaleTo(PopUP.gameObject, iTween.Hash(
       "x", 1f,
       "y", 1f,
        "time", 1f,
         "OnComplete", "resetOBJ",
         "onCompleteTarget", gameObject
    ));
    }

    void OBJHit2()
    {

        iTween.ScaleTo(PopUP1.gameObject, iTween.Hash(
        "x", 1.02f,
        "y", 1.02f,
         "time", .6f,
         "OnComplete", "OBJHit3",
         "onCompleteTarget", gameObject
     ));
    }
    void OBJHit3()
    {
        iTween.ScaleTo(PopUP1.gameObject, iTween.Hash(
        "x", 1f,
        "y", 1f,
         "time", 1f,
         "OnComplete", "resetOBJ",
         "onCompleteTarget", gameObject
    ));
    }

    /// <summary>
    /// Shrinks to 0 in 0.4 s, then resetOBJ1 deactivates popupToHide. The root is turned off only after
    /// the animation, so Hide must set popupToHide first.
    /// </summary>
    void ScaleZero()
    {
        iTween.ScaleTo(PopUP.gameObject, iTween.Hash(
       "x", 0f,
       "y", 0f,
        "time", .4f,
         "OnComplete", "resetOBJ1",
         "onCompleteTarget", gameObject
    ));
    }

    void ScaleZero1()
    {
        iTween.ScaleTo(PopUP1.gameObject, iTween.Hash(
       "x", 0f,
       "y", 0f,
        "time", .4f,
         "OnComplete", "resetOBJ1",
         "onCompleteTarget", gameObject
    ));
    }
    void resetOBJ1()
    {
        popupToHide.SetActive(false);
    }

}
