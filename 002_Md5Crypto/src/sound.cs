// Game class missing from the shipped scripts, written from its callers: the weapon-selection
// screen's button sounds, played by index when sound is on.
using UnityEngine;

public class sound : MonoBehaviour
{
    public static sound Instance;

    public AudioClip[] clips;

    private AudioSource source;

    void Awake()
    {
        Instance = this;
        source = GetComponent<AudioSource>();
        if (source == null)
            source = gameObject.AddComponent<AudioSource>();
    }

    public void Play(int clipIndex)
    {
        // "Sound" 1 means on, as for the other game sounds.
        if (PlayerPrefs.GetInt("Sound") == 1 && clips != null && clipIndex < clips.Length && clips[clipIndex] != null)
            source.PlayOneShot(clips[clipIndex]);
    }
}
