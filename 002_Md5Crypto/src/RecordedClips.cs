// Game class missing from the shipped scripts, written from its callers: the player's voice
// recordings (one clip per slot, saved by the game as "Recording<slot>.wav" under
// persistentDataPath and read back here) and, per weapon, the slot its shots sound with (-1 = the
// default gun sound; PlayerPrefs "W"<weapon>).
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class RecordedClips
{
    private static RecordedClips recordedClips;

    // One slot per weapon: the older list (RecordManager) records weapon w into slot w and file
    // Recording<w>.wav, the same array and files RecordingScreen fills by slot.
    public int maxRecordings = 25;
    private const int weapons = 25;
    public AudioClip[] audioClips;
    public List<int> weaponClips;

    // RecordManager records one second.
    private int recordingLength = 1;

    public RecordedClips()
    {
        audioClips = new AudioClip[maxRecordings];
        weaponClips = new List<int>();
        for (int i = 0; i < maxRecordings; i++)
            audioClips[i] = LoadWav(FilePath(i));
        for (int i = 0; i < weapons; i++)
            weaponClips.Add(PlayerPrefs.GetInt("W" + i, -1));
    }

    public static RecordedClips Instance
    {
        get
        {
            if (recordedClips == null)
                recordedClips = new RecordedClips();
            return recordedClips;
        }
        set { recordedClips = value; }
    }

    /// <summary>
    /// The slot of the weapon equipped in the weapon shop.
    /// </summary>
    public int getWeaponIndex()
    {
        return WeaponInfo.instance.weapon;
    }

    public void RecordAudio(int index)
    {
        audioClips[index] = AudioManager.instance.Record(recordingLength);
    }

    public AudioClip GetAudioClip(int index)
    {
        return audioClips[index];
    }

    public void DeleteAudio(int index)
    {
        audioClips[index] = null;
        File.Delete(FilePath(index));
    }

    private static string FilePath(int index)
    {
        return Path.Combine(Application.persistentDataPath, "Recording" + index + ".wav");
    }

    /// <summary>
    /// Reads a 16-bit PCM wav file into a clip; null when there is no file.
    /// </summary>
    private static AudioClip LoadWav(string path)
    {
        if (!File.Exists(path))
            return null;

        byte[] bytes = File.ReadAllBytes(path);
        int channels = 1, frequency = 44100;
        int position = 12;
        while (position + 8 <= bytes.Length)
        {
            string chunk = System.Text.Encoding.ASCII.GetString(bytes, position, 4);
            int size = BitConverter.ToInt32(bytes, position + 4);
            if (chunk == "fmt ")
            {
                channels = BitConverter.ToInt16(bytes, position + 10);
                frequency = BitConverter.ToInt32(bytes, position + 12);
            }
            else if (chunk == "data")
            {
                int count = Math.Min(size, bytes.Length - position - 8) / 2;
                float[] samples = new float[count];
                for (int i = 0; i < count; i++)
                    samples[i] = BitConverter.ToInt16(bytes, position + 8 + i * 2) / 32768f;
                AudioClip clip = AudioClip.Create(Path.GetFileNameWithoutExtension(path), count / channels, channels, frequency, false);
                clip.SetData(samples, 0);
                return clip;
            }
            position += 8 + size;
        }
        return null;
    }
}
