// Engine stand-in: audio. Plays no sound; an AudioSource is playing for its clip's length of game
// time (or until stopped when looping), clips hold real sample data, and the microphone records
// silence of the asked length.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum AudioRolloffMode { Logarithmic, Linear, Custom }

    public class AudioClip : Object
    {
        float[] data;
        int sampleCount, channelCount, sampleRate;

        public int samples { get { return sampleCount; } }
        public int channels { get { return channelCount; } }
        public int frequency { get { return sampleRate; } }
        public float length { get { return sampleRate <= 0 ? 0f : (float)sampleCount / sampleRate; } }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            // This stub ignores the stream flag, so the clip always holds its whole sample buffer;
            // in Unity a streamed clip gets its data on the fly from a PCM reader callback.
            AudioClip c = new AudioClip { name = name, sampleCount = lengthSamples, channelCount = channels, sampleRate = frequency };
            c.data = new float[lengthSamples * channels];
            return c;
        }

        /// <summary>Reads interleaved samples from offsetSamples on, wrapping round the end.</summary>
        public bool GetData(float[] buffer, int offsetSamples)
        {
            if (data == null || data.Length == 0) return false;
            for (int i = 0; i < buffer.Length; i++) buffer[i] = data[(offsetSamples * channelCount + i) % data.Length];
            return true;
        }

        public bool SetData(float[] buffer, int offsetSamples)
        {
            if (data == null || data.Length == 0) return false;
            for (int i = 0; i < buffer.Length; i++) data[(offsetSamples * channelCount + i) % data.Length] = buffer[i];
            return true;
        }
    }

    public class AudioSource : Behaviour
    {
        AudioClip sourceClip;
        float sourceVolume = 1f;
        [NonSerialized] bool playing, paused;
        [NonSerialized] float clock;
        [NonSerialized] List<float> oneShots = new List<float>();

        public bool loop { get; set; }
        public bool playOnAwake { get; set; } = true;
        public float spatialBlend { get; set; }
        public float maxDistance { get; set; } = 500f;
        public AudioRolloffMode rolloffMode { get; set; }

        public float volume
        {
            get { return sourceVolume; }
            set { sourceVolume = Mathf.Clamp01(value); }
        }

        /// <summary>Changing the clip stops what was playing.</summary>
        public AudioClip clip
        {
            get { return sourceClip; }
            set
            {
                if (!ReferenceEquals(value, sourceClip)) { playing = paused = false; clock = 0f; }
                sourceClip = value;
            }
        }

        public bool isPlaying
        {
            get
            {
                if (!isActiveAndEnabled) return false;
                return (playing || oneShots.Count > 0) && !paused;
            }
        }

        public void Play()
        {
            // Here a missing clip or an inactive or disabled source makes Play return silently,
            // whereas Unity logs a warning when asked to play a disabled audio source.
            if (sourceClip == null || !isActiveAndEnabled) return;
            playing = true;
            paused = false;
            clock = 0f;
        }

        public void Stop()
        {
            playing = paused = false;
            clock = 0f;
            oneShots.Clear();
        }

        public void Pause() { paused = true; }

        public void UnPause() { paused = false; }

        public void PlayOneShot(AudioClip oneShot)
        {
            if (oneShot == null || !isActiveAndEnabled) return;
            oneShots.Add(oneShot.length);
        }

        internal void Advance(float dt)
        {
            if (!enabled || paused) return;
            for (int i = oneShots.Count - 1; i >= 0; i--)
            {
                oneShots[i] -= dt;
                if (oneShots[i] <= 0f) oneShots.RemoveAt(i);
            }
            if (!playing) return;
            clock += dt;
            float len = sourceClip == null ? 0f : sourceClip.length;
            if (clock < len) return;
            if (loop && len > 0f) clock %= len;
            else { playing = false; clock = 0f; }
        }
    }

    public class AudioListener : Behaviour
    {
        static float masterVolume = 1f;

        public static float volume { get { return masterVolume; } set { masterVolume = value; } }

        internal static void Reset() { masterVolume = 1f; }
    }

    /// <summary>One device that records silence in real time into a clip of the asked length.</summary>
    public static class Microphone
    {
        const string Device = "Microphone";
        static AudioClip recording;
        static bool looping;
        static float startedAt;

        /// <summary>
        /// This stub lists one fixed device whatever hardware is present, unlike Unity, which lists
        /// the machine's actual microphones.
        /// </summary>
        public static string[] devices { get { return new[] { Device }; } }

        public static AudioClip Start(string deviceName, bool loop, int lengthSec, int frequency)
        {
            if (!string.IsNullOrEmpty(deviceName) && deviceName != Device)
            {
                Debug.Log("Starting microphone failed: no device named " + deviceName);
                return null;
            }
            // The clip stays all zeros, so it records silence, whereas Unity fills it with
            // captured input.
            recording = AudioClip.Create("Microphone", lengthSec * frequency, 1, frequency, false);
            looping = loop;
            startedAt = Time.realtimeSinceStartup;
            return recording;
        }

        public static void End(string deviceName) { recording = null; }

        public static bool IsRecording(string deviceName)
        {
            return recording != null && (looping || Time.realtimeSinceStartup - startedAt < recording.length);
        }

        internal static void Reset() { recording = null; }
    }
}
