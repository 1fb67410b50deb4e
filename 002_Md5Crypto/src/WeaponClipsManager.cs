/*
 * Shows recorded audio clips as a column of panels, so one can be picked and previewed for the
 * weapon selected on WeaponScreen. Awake builds the column once from RecordedClips. Each enable
 * refreshes names and visibility, and the scroll callback moves the highlight and sets
 * currentAudio. Play, a timer coroutine and Update share isPlaying to preview a clip with a
 * growing progress bar. When the screen is disabled or the app pauses, currentAudio is stored for
 * the current weapon index in PlayerPrefs and in RecordedClips.weaponClips.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class WeaponClipsManager : UIScreen
{
    private RecordedClips recordedClips;
    private List<WeaponRecordingPanel> recordingPanel;

    [SerializeField] private GameObject recordingPrefab = null;
    [SerializeField] private GameObject emptyRecordingPrefab = null;
    [SerializeField] private Transform content = null;
    [SerializeField] private Vector3 scale = Vector3.zero;

    [SerializeField] private AudioSource audioSource = null;
    [SerializeField] private int audioLength;
    [SerializeField] private WeaponScreen weaponScreen = null;
    private int currentAudio;

    private bool isPlaying;
    private float progressStartTime;

    private void Awake()
    {
        recordedClips = RecordedClips.Instance;

        recordingPanel = new List<WeaponRecordingPanel>();

        // One empty panel goes before the recording panels and one after, so content holds
        // maxRecordings + 2 children while recordingPanel indexes only the recordings.
        EmptyPanel();

        for (int i = 0; i < recordedClips.maxRecordings; i++)
        {
            GameObject panel = Instantiate(recordingPrefab, content);
            panel.transform.localScale = scale;

            panel.transform.SetLocalPositionZ(0f);

            recordingPanel.Add(panel.GetComponent<WeaponRecordingPanel>());
        }

        EmptyPanel();
        // currentAudio is still 0 here, so this only highlights the first panel.
        OnScrollValueChanged(0);
    }

    private void OnEnable()
    {
        isPlaying = false;

        for (int i = 0; i < recordingPanel.Count; i++)
        {
            recordingPanel[i].progress.SetLocalScaleX(0f);
            // A slot without a clip shows no name; a filled slot shows its saved name, or falls
            // back to "Recording" plus the index. audioClips needs an entry for every panel.
            if (recordedClips.audioClips[i] != null)
            {
                recordingPanel[i].audioName.text = PlayerPrefs.GetString("Recording" + i, "Recording" + i);
                recordingPanel[i].recordingInfo.SetActive(true);
            }
            else
            {
                recordingPanel[i].audioName.text = string.Empty;
                recordingPanel[i].recordingInfo.SetActive(false);
            }
        }
    }

    private void OnDisable()
    {
        // The key joins "W" with the weapon index, for example W13 for weapon 13.
        PlayerPrefs.SetInt("W" + weaponScreen.currentWeaponIndex, currentAudio);
        recordedClips.weaponClips[weaponScreen.currentWeaponIndex] = currentAudio;
    }

    private void OnApplicationPause(bool pauseStatus)
    {
        if (pauseStatus)
        {
            PlayerPrefs.SetInt("W" + weaponScreen.currentWeaponIndex, currentAudio);
            recordedClips.weaponClips[weaponScreen.currentWeaponIndex] = currentAudio;
        }
    }

    public void Play()
    {
        // Does nothing while a preview is running or when the selected slot has no clip.
        if (!isPlaying && recordedClips.audioClips[currentAudio] != null)
        {
            audioSource.clip = recordedClips.audioClips[currentAudio];
            audioSource.Play();
            progressStartTime = Time.time;
            isPlaying = true;
            StartCoroutine(StopPlaying());
        }
    }

    private IEnumerator StopPlaying()
    {
        // isPlaying clears after audioLength real seconds, whatever the clip's own length.
        yield return new WaitForSecondsRealtime(audioLength);
        isPlaying = false;
    }

    private void EmptyPanel()
    {
        GameObject emptyPanel = Instantiate(emptyRecordingPrefab, content);
        emptyPanel.transform.localScale = scale;

        emptyPanel.transform.SetLocalPositionZ(0f);
    }

    private void Update()
    {
        if (isPlaying)
        {
            // The bar's X scale equals the seconds elapsed, for example 0.5 half a second after
            // Play.
            recordingPanel[currentAudio].progress.SetLocalScaleX(Time.time - progressStartTime);
        }
    }

    public override void OnScrollValueChanged(int newValue)
    {
        // Turns off the old outline before the index changes, so only one panel stays highlighted.
        recordingPanel[currentAudio].outline.SetActive(false);
        currentAudio = newValue;
        recordingPanel[currentAudio].outline.SetActive(true);
    }
}
