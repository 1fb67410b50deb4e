/*
 * Drives a per-weapon recording panel. recordingList holds one entry per weapon, and
 * RecordedClips.Instance.getWeaponIndex() picks the entry that is shown and acted on. In each
 * entry, child 0 holds a status Text and child 1 a progress Slider; child 3 is shown and hidden
 * with them. The entry's SelectRecord.isRecorded flag decides whether Play and Delete are
 * interactable. Recording and playback each fill the slider over about a second, and a recording
 * is saved as a WAV file after one second.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.IO;

public class RecordManager : MonoBehaviour {

	/// <summary>
	/// Set in Awake, so the last RecordManager to wake is the one reached through it.
	/// </summary>
	public static RecordManager instance;
	public GameObject[] recordingList;
	public Button playButton;
	public Button deleteButton;
	public Button recordingButton;
	public int findID;
	/// <summary>
	/// Read in OnEnable index for index with recordingList, so it needs at least as many entries.
	/// </summary>
	public List<bool> recordings;
	public int recordingIndex;
	RecordedClips recordClips;
	AudioClip playbackClip;
	public AudioSource source;


	// Use this for initialization
	public void Awake() {
		instance = this;

		// Creates the shared RecordedClips only if none exists yet, so every later
		// RecordedClips.Instance call reaches the same object.
		if (RecordedClips.Instance != null) {
			recordClips = RecordedClips.Instance;
		} 
		else {
			RecordedClips.Instance = new RecordedClips();
			recordClips = RecordedClips.Instance;
		}
	}


	public void OnEnable ()
	{
		for (int i = 0; i < recordingList.Length; i++) {
			recordingList [i].GetComponent<SelectRecord>().isRecorded = recordings[i];
		}
	}


	public void onClickAudioButton() {
		recordingList[RecordedClips.Instance.getWeaponIndex()].SetActive(true);
		checkEnableAudio();
	}

	/// <summary>
	/// Shows only the selected entry and hides the others; Play, Delete and children 0, 1 and 3
	/// follow that entry's isRecorded flag.
	/// </summary>
	void checkEnableAudio() {
		for (int i = 0; i < recordingList.Length; i++) {
			
			if (i == RecordedClips.Instance.getWeaponIndex()) {
				recordingList [i].SetActive (true);

				if (recordingList [i].GetComponent<SelectRecord> ().isRecorded) {
					
					playButton.interactable = true;
					deleteButton.interactable = true;

					recordingList [i].transform.GetChild(0).gameObject.SetActive(true);
					recordingList [i].transform.GetChild(1).gameObject.SetActive(true);
					recordingList [i].transform.GetChild(3).gameObject.SetActive(true);
				} else {
					playButton.interactable = false;
					deleteButton.interactable = false;

					recordingList [i].transform.GetChild (0).gameObject.SetActive(false);
					recordingList [i].transform.GetChild (1).gameObject.SetActive(false);
					recordingList [i].transform.GetChild (3).gameObject.SetActive(false);
				}

			} else {
				recordingList [i].SetActive (false);
			}
		}
	}


	public void pressDelete() {
		for (int i = 0; i < recordingList.Length; i++) {
			recordingList[RecordedClips.Instance.getWeaponIndex()].transform.GetChild(1).GetComponent<Slider>().value = 0;
			recordingList [RecordedClips.Instance.getWeaponIndex ()].transform.GetChild (0).GetComponent<Text> ().text = string.Empty;
			recordingList [RecordedClips.Instance.getWeaponIndex ()].GetComponent<SelectRecord> ().isRecorded = false;
			// Drops the stored clip for the selected index after its slider, label and flag are
			// reset.
			RecordedClips.Instance.DeleteAudio (RecordedClips.Instance.getWeaponIndex ());
		}
	}

	public void pressRecord() {
		recordingList[RecordedClips.Instance.getWeaponIndex ()].transform.GetChild(0).gameObject.SetActive(true);
		recordingList [RecordedClips.Instance.getWeaponIndex ()].transform.GetChild(1).gameObject.SetActive(true);
		recordingList [RecordedClips.Instance.getWeaponIndex ()].transform.GetChild(3).gameObject.SetActive(true);

		StartCoroutine(recordBar());
		print("id"+RecordedClips.Instance.getWeaponIndex());
		RecordedClips.Instance.RecordAudio (RecordedClips.Instance.getWeaponIndex());
		// Scheduled alongside recordBar, so the capture is stopped after the same second the bar
		// takes to fill.
		StartCoroutine(StopRecording());
	}

	IEnumerator StopRecording() {
		yield return new WaitForSeconds (1.0f);
		if (AudioManager.instance != null) {
			AudioManager.instance.Stop();
			// Saves under Application.persistentDataPath by index, e.g. Recording2.wav for index
			// 2; nothing is stopped or saved while AudioManager.instance is null.
			SavWav.Instance.Save(Path.Combine(Application.persistentDataPath, "Recording"+RecordedClips.Instance.getWeaponIndex() + ".wav"), RecordedClips.Instance.audioClips[RecordedClips.Instance.getWeaponIndex()]);

		}
	}

	public void pressPlay() {
		for (int i = 0; i < recordingList.Length; i++) {
			// Resets the selected slider so the playback bar fills from zero.
			recordingList[RecordedClips.Instance.getWeaponIndex()].transform.GetChild(1).GetComponent<Slider>().value = 0f;
		}
		StartCoroutine(increaseBar());
		playbackClip = RecordedClips.Instance.GetAudioClip(RecordedClips.Instance.getWeaponIndex());
		source.PlayOneShot(playbackClip);
		print ("id" + RecordedClips.Instance.getWeaponIndex ());

	}

	IEnumerator recordBar() {
		float counter = recordingList[RecordedClips.Instance.getWeaponIndex()].transform.GetChild(1).GetComponent<Slider>().minValue;
		float counterMax = recordingList[RecordedClips.Instance.getWeaponIndex()].transform.GetChild(1).GetComponent<Slider>().maxValue;
		// Starting at the slider's minValue, the counter adds each frame's deltaTime until it
		// reaches 1; from minValue 0 at 60 frames per second, that takes about 60 frames.
		while (counter < 1)
		{
			if (counter < counterMax)
			{
				recordingList[RecordedClips.Instance.getWeaponIndex()].transform.GetChild(0).GetComponent<Text>().text = "RECORDING..";
				counter += Time.deltaTime;
			}
			yield return null;
			// Written after the yield, so the last value can pass 1 slightly; the Slider clamps it
			// to its range.
			recordingList[RecordedClips.Instance.getWeaponIndex()].transform.GetChild(1).GetComponent<Slider>().value = counter;
		}
		// The entry becomes RECORDED only if the counter reached maxValue; with maxValue 1 this
		// holds once the loop ends.
		if (counter >= counterMax)
		{
			recordingList [RecordedClips.Instance.getWeaponIndex ()].transform.GetChild (0).GetComponent<Text> ().text = "RECORDED";
			recordingList [RecordedClips.Instance.getWeaponIndex ()].GetComponent<SelectRecord> ().isRecorded = true;
			playButton.interactable = true;
			deleteButton.interactable = true;

		}

	}

	/// <summary>
	/// Same one-second fill as recordBar, labelled PLAYING.. and reset to RECORDED at the end.
	/// getWeaponIndex() is read every frame, so changing the selection mid-way moves the updates to
	/// the new entry.
	/// </summary>
	IEnumerator increaseBar() {
		float counter = recordingList[RecordedClips.Instance.getWeaponIndex()].transform.GetChild(1).GetComponent<Slider>().minValue;
		float counterMax = recordingList[RecordedClips.Instance.getWeaponIndex()].transform.GetChild(1).GetComponent<Slider>().maxValue;
		while (counter < 1)
		{
			if (counter < 1)
			{
				counter += Time.deltaTime;
			}
			yield return null;
			recordingList[RecordedClips.Instance.getWeaponIndex()].transform.GetChild(1).GetComponent<Slider>().value = counter;
			recordingList[RecordedClips.Instance.getWeaponIndex()].transform.GetChild(0).GetComponent<Text>().text = "PLAYING..";
		}
		if (counter >= counterMax)
		{
			recordingList [RecordedClips.Instance.getWeaponIndex ()].transform.GetChild (0).GetComponent<Text> ().text = "RECORDED";
			recordingList [RecordedClips.Instance.getWeaponIndex ()].GetComponent<SelectRecord> ().isRecorded = true;

		}
	}
}
