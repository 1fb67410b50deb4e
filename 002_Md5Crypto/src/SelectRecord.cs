/*
 * Each recording slot shows whether it holds a recording: a label and a full or empty bar.
 * Clicking a slot tells RecordManager which weapon to target and enables play and delete only when
 * there is a recording.
 */
using UnityEngine;
using UnityEngine.UI;

public class SelectRecord : MonoBehaviour
{
    public Slider bar;
    [HideInInspector]
    public int id;
    public bool isToggle;
    public bool isRecorded;
    // Use this for initialization
    void Start()
    {

    }

    void OnEnable()
    {
        // The id is read again on every enable, so it follows the weapon RecordedClips reports at
        // that moment.
        id = RecordedClips.Instance.getWeaponIndex();
        if (isRecorded)
        {
            transform.GetChild(0).GetComponent<Text>().text = "RECORDED";
            
            // A recorded slot fills the bar to its maximum and an unrecorded one empties it,
            // without any animation.
            bar.value = bar.maxValue;
        }
        else
        {
            transform.GetChild(0).GetComponent<Text>().text = "";

            bar.value = bar.minValue;
        }
    }

    // Update is called once per frame
    void Update()
    {
    }
    public void toggleClick()
    {
        RecordManager.instance.recordingIndex = RecordedClips.Instance.getWeaponIndex();
    }
    public void selectClick()
    {



        // findID is set in both branches; only the interactable state of the buttons depends on
        // isRecorded.
        if (isRecorded)
        {
            FindObjectOfType<RecordManager>().deleteButton.interactable = true;
            FindObjectOfType<RecordManager>().playButton.interactable = true;
            FindObjectOfType<RecordManager>().findID = id;
        }
        else
        {
            FindObjectOfType<RecordManager>().deleteButton.interactable = false;
            FindObjectOfType<RecordManager>().playButton.interactable = false;
            FindObjectOfType<RecordManager>().findID = id;
        }
    }
}
