/*
 * UI references for one recording panel, filled in by WeaponClipsManager.
 */
using UnityEngine;
using UnityEngine.UI;

public class WeaponRecordingPanel : MonoBehaviour
{
    public GameObject outline;
    public GameObject recordingInfo;
    public Transform progress;
    public Text audioName;
}
