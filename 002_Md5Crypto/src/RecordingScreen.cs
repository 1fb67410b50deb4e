/*
 * Lists a fixed number of recording slots and lets the user record into, play and delete the
 * selected slot. Clips are kept in RecordedClips, and each is saved as a WAV file in persistent
 * storage. Recording and playing exclude each other through isRecording and isPlaying, and each
 * ends after audioLength real seconds by coroutine. The selected slot's progress bar grows during
 * either, and slot selection comes through OnScrollValueChanged.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.IO;

public class RecordingScreen : UIScreen
{
    [SerializeField]
    private Transform content;

    [SerializeField]
    private GameObject recordingPrefab, emptyRecordingPrefab;

    [SerializeField]
    private Vector3 scale;

    [SerializeField]
    private int audioLength;

    [SerializeField]
    private AudioSource audioSource;

    private List<RecordingPanel> recordingPanel;

    private int currentAudio;

    private bool isRecording, isPlaying;

    private float progressStartTime;

    private AudioManager audioManager;
    private RecordedClips recordedClips;

    public static RecordingScreen instance;

    void Awake()
    {
        instance = this;

        recordedClips = RecordedClips.Instance;

        int i = 0;
        recordingPanel = new List<RecordingPanel>();
        GameObject panel = null;
        // One empty panel is placed before the slot panels and one after them, so the content list
        // starts and ends with an empty panel.
        EmptyPanel();
        for (; i < recordedClips.maxRecordings; i++)
        {
            panel = Instantiate(recordingPrefab, content);
            panel.transform.localScale = scale;
            panel.transform.SetLocalPositionZ(0);
            recordingPanel.Add(panel.GetComponent<RecordingPanel>());
            recordingPanel[i].index = i;
            // Slots that already hold a clip show their info and saved name, which defaults to
            // Recording plus the index.
            if (recordedClips.audioClips[i] != null)
            {
                recordingPanel[i].audioName.text = PlayerPrefs.GetString("Recording" + i, "Recording" + i);
                recordingPanel[i].recordingInfo.SetActive(true);
            }
        }
        EmptyPanel();

        audioManager = AudioManager.instance;

        // currentAudio starts at 0, so this only outlines the first slot.
        OnScrollValueChanged(0);
    }

    void OnEnable()
    {
        foreach (RecordingPanel panel in recordingPanel)
        {
            panel.progress.SetLocalScaleX(0);
        }

        isRecording = isPlaying = false;
        ResetScrollButtons();
    }

    void OnDisable()
    {
        // A recording still running when the screen is disabled is stopped and saved to its slot's
        // WAV file.
        if (isRecording)
        {
            audioManager.Stop();

            SavWav.Instance.Save(Path.Combine(Application.persistentDataPath, "Recording" + currentAudio + ".wav"), recordedClips.audioClips[currentAudio]);
        }
    }

    private void EmptyPanel()
    {
        GameObject emptyPanel = Instantiate(emptyRecordingPrefab, content);
        emptyPanel.transform.localScale = scale;
        emptyPanel.transform.SetLocalPositionZ(0);
    }

    public override void OnScrollValueChanged(int newValue)
    {
        recordingPanel[currentAudio].outline.SetActive(false);
        currentAudio = newValue;
        recordingPanel[currentAudio].outline.SetActive(true);
    }

    public void RecordAudio()
    {
        if (!isRecording && !isPlaying)
        {
            SetScrollButtons();
            progressStartTime = Time.time;
            isRecording = true;
            StartCoroutine(StopRecording());

            recordingPanel[currentAudio].recordingInfo.SetActive(true);

            // The clip is stored at once so that StopRecording and OnDisable can save it.
            recordedClips.audioClips[currentAudio] = audioManager.Record(audioLength);
        }
    }

    IEnumerator StopRecording()
    {
        // A realtime wait, so a time scale of zero does not delay the stop.
        yield return new WaitForSecondsRealtime(audioLength);

        audioManager.Stop();

        SavWav.Instance.Save(Path.Combine(Application.persistentDataPath, "Recording" + currentAudio + ".wav"), recordedClips.audioClips[currentAudio]);

        isRecording = false;
        ResetScrollButtons();
    }

    public void PlayAudio()
    {
        if (!isRecording && !isPlaying && recordedClips.audioClips[currentAudio] != null)
        {
            SetScrollButtons();

            audioSource.clip = recordedClips.audioClips[currentAudio];
            audioSource.Play();
            progressStartTime = Time.time;
            isPlaying = true;
            StartCoroutine(StopPlaying());
        }
    }

    IEnumerator StopPlaying()
    {
        yield return new WaitForSecondsRealtime(audioLength);

        isPlaying = false;
        ResetScrollButtons();
    }

    public void DeleteAudio()
    {
        if (!isRecording && !isPlaying && recordedClips.audioClips[currentAudio] != null)
        {
            recordingPanel[currentAudio].recordingInfo.SetActive(false);
            recordedClips.audioClips[currentAudio] = null;
            // File.Delete does not throw when the file is absent.
            File.Delete(Path.Combine(Application.persistentDataPath, "Recording" + currentAudio + ".wav"));
        }
    }

    void Update()
    {
        if (isRecording || isPlaying)
        {
            // The x scale equals the seconds elapsed, for example 2.5 after 2.5 s, so it reaches
            // audioLength when the coroutine ends.
            recordingPanel[currentAudio].progress.SetLocalScaleX(Time.time - progressStartTime);
        }
    }
}
