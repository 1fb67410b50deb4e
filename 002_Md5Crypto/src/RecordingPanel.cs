/*
 * Holds one recording slot's UI and saves its edited name in PlayerPrefs under Recording plus the
 * slot index.
 */
using UnityEngine;
using UnityEngine.UI;

public class RecordingPanel : MonoBehaviour
{
    public GameObject outline, recordingInfo;
    public Transform progress;
    public InputField audioName;

    [HideInInspector]
    public int index;

    public void OnNameChanged()
    {
        PlayerPrefs.SetString("Recording" + index, audioName.text);
    }
}
