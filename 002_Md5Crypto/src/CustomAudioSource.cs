/*
 * Adds a looping, full-volume AudioSource at start, either fully 3D with linear rolloff to 30
 * units or 2D. It then plays or pauses it according to the Sound preference, which defaults to on.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class CustomAudioSource : MonoBehaviour {
    public AudioClip clip;

    public AudioSource audioSource;

    public AudioType audioType;

    private void Start() {
        audioSource = gameObject.AddComponent<AudioSource>();
        audioSource.volume = 1;
        if (audioType == AudioType.ThreeD) {
            audioSource.spatialBlend = 1;
            audioSource.rolloffMode = AudioRolloffMode.Linear;
            audioSource.maxDistance = 30;
        }

        audioSource.loop = true;
        audioSource.clip = clip;

        PlayAudioSource();
    }

    public void PlayAudioSource() {
        if (PlayerPrefs.GetInt("Sound", 1) == 0) {
            Debug.Log("Pauseddddddddd");
            audioSource.Pause();
        }
        else {
            Debug.Log("Playeeddd");
            audioSource.Play();
        }
    }

    /// <summary>
    /// Unlike PlayAudioSource, this ignores the Sound preference. It needs audioSource, which only
    /// exists after Start has run.
    /// </summary>
    public void ConfigureAudioSource(bool enable) {
        if (enable == false) {
            audioSource.Pause();
            Debug.Log("Pauseddddddddd");
        }
        else {
            audioSource.Play();
            Debug.Log("Playeeddd");
        }
    }

    public enum AudioType {
        ThreeD,
        TwoD
    }
}
