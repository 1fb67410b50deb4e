/*
 * Describes one sound and creates its AudioSource. AddSource adds a source to the given object, 3D
 * with linear rolloff up to 30 units when audioType is ThreeD. PlayAudioSource plays the sound
 * unless the Sound preference is 0, in which case it pauses instead. The preference defaults to 1.
 */
using UnityEngine;
[System.Serializable]
public class AudioFX {
    public enum AudioType {
        ThreeD,
        TwoD
    }
    public AudioClip clip;
    public AudioSource audioSource;
    public AudioType audioType;
    public bool isLoopable;

    public void AddSource(GameObject g) {
        audioSource = g.AddComponent<AudioSource>();
        audioSource.volume = 1;
        if(audioType == AudioType.ThreeD) {
            audioSource.spatialBlend = 1;
            audioSource.rolloffMode = AudioRolloffMode.Linear;
            audioSource.maxDistance = 30;
        }

        audioSource.loop = isLoopable;
        audioSource.clip = clip;
    }

    public void PlayAudioSource() {
        if(PlayerPrefs.GetInt("Sound", 1) == 0) {
            Debug.Log("Pauseddddddddd");
            audioSource.Pause();
        } else {
            Debug.Log("Playeeddd");

            audioSource.Play();
        }
    }
}
