/*
 * Plays a random voice clip on a repeating timer. Start adds the object's own AudioSource, making
 * it 3D with linear falloff to 30 units when ThreeD is chosen. Each play also picks a random
 * speech-bubble particle half the time.
 */
using UnityEngine;

public class EnemyInteractionAudio: MonoBehaviour
{
    public enum AudioType
    {
        ThreeD,
        TwoD 
    }
    public ParticleSystem[] speechBubbles;
    public AudioClip[] Speakables;
    public float audioInterval=3;
    public AudioSource audioSource;
    public AudioType audioType;
    void Start()
    {
        // The integer overload returns 4 to 11, which replaces any Inspector value.
        audioInterval = Random.Range(4, 12);
        audioSource = gameObject.AddComponent<AudioSource>();
        audioSource.volume = 1;
        if(audioType==AudioType.ThreeD)
        {
            audioSource.spatialBlend = 1;
            audioSource.rolloffMode = AudioRolloffMode.Linear;
            audioSource.maxDistance = 30;
        }
        audioSource.loop = false;
        audioSource.playOnAwake = false;
        InvokeRepeating("PlayRandomAudio", audioInterval, audioInterval);
    }

    void PlayRandomAudio()
    {
        // The sound preference is read before every play, so toggling it takes effect without a
        // restart. The default of 1 means the clip is audible.
        if (PlayerPrefs.GetInt("Sound", 1) == 0)
        {
            audioSource.volume=0;
        }
        else
        {
            audioSource.volume = 1;
        }
        int clipIndex = Random.Range(0, Speakables.Length);

        audioSource.clip = Speakables[clipIndex];
        audioSource.Play();

        // Gives 0 or 1, so about half of the plays also show a bubble.
        int shouldPlayParticle = Random.Range(0,2);
        if(shouldPlayParticle == 0 && speechBubbles != null && speechBubbles.Length>0)
        {
            int bubbleIndex = Random.Range(0, speechBubbles.Length);
            speechBubbles[bubbleIndex].Play();
        }
        

    }
}
