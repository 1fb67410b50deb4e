/*
 * Gives farm mode the same popup calls as PopupManager but without tweens or sounds, so every show
 * or hide changes the popup's active state at once. Show methods other than ShowWithoutPause pause
 * through UIManager, and Hide and HideQuestion resume it. Each pausing show must therefore be
 * paired with a resuming hide.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class PopupManagerFarmMode : MonoBehaviour
{
    public static PopupManagerFarmMode instance;

    [SerializeField]
    private GameObject popup;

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
    }

    public void ShowWithoutHidingView(string value)
    {
        UIManager.instance.Pause();
        text.text = value;
        popup.SetActive(true);
    }

    public void Show(string value, UnityAction okButtonAction = null)
    {
        if (okButtonAction != null)
        {
            // Listeners accumulate with each call; RemoveListener must receive the same delegate
            // to detach it.
            okButton.onClick.AddListener(okButtonAction);
        }
        UIManager.instance.Pause();
        text.text = value;
        popup.SetActive(true);
    }

    public void RemoveListener(UnityAction okButtonAction)
    {
        okButton.onClick.RemoveListener(okButtonAction);
    }

    public void Hide()
    {
        UIManager.instance.Resume();
        popup.SetActive(false);
    }

    public void ShowWithoutPause(string value)
    {
        text.text = value;
        popup.SetActive(true);
    }

    public void HideWithoutResume()
    {
        popup.SetActive(false);
    }



    public void ShowQuestion(string value)
    {
        UIManager.instance.Pause();
        question.text = value;
        questionPopup.SetActive(true);
    }

    public void HideQuestion()
    {
        // Starts the pen-entry coroutine on this component before resuming and closing the
        // question popup.
        StartCoroutine(CollisionManagerFarm.instance.AllowPlayerToEnterPen());
        UIManager.instance.Resume();
        questionPopup.SetActive(false);
    }
}
