// J14: voice recordings for weapons. RecordingScreen records into slots saved as WAV files,
// RecordingPanel keeps a slot's name, WeaponClipsManager picks a slot for the weapon shown, and the
// older list (RecordManager, SelectRecord) records one clip for the equipped weapon.
using System.IO;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class J14VoiceRecordingTests : World
{
    const int AudioLength = 3;

    static GameObject Child(GameObject parent, string name)
    {
        GameObject go = new GameObject(name);
        go.transform.SetParent(parent.transform, false);
        return go;
    }

    /// <summary>
    /// The path where a slot's recording is expected, under the platform's persistent data folder;
    /// slot 2 maps to "Recording2.wav".
    /// </summary>
    static string Wav(int slot) { return Path.Combine(Application.persistentDataPath, "Recording" + slot + ".wav"); }

    /// <summary>
    /// Handles to the objects a screen was built with, so tests can click its buttons and inspect
    /// its audio source and list afterwards.
    /// </summary>
    class Rig
    {
        public GameObject root;
        public Transform content;
        public Button record, play, delete, up, down;
        public AudioSource source;
    }

    /// <summary>A screen as the scene holds it: an inactive panel whose fields the scene's author set,
    /// its slot prefab (outline, info, progress bar, name field), buttons wired to its handlers.</summary>
    static Rig BuildScreen<T>(bool recordingScreen) where T : UIScreen
    {
        Rig s = new Rig();
        s.root = new GameObject(typeof(T).Name);
        // The root stays inactive while components are added, so the screen does not wake up
        // before its fields are filled; activation in OpenRecordingScreen or the test then starts
        // it fully wired.
        s.root.SetActive(false);
        s.content = Child(s.root, "Content").transform;
        s.source = Child(s.root, "Source").AddComponent<AudioSource>();
        s.up = Child(s.root, "Up").AddComponent<Button>();
        s.down = Child(s.root, "Down").AddComponent<Button>();

        GameObject prefab = EngineHost.CreatePrefab("Slot");
        GameObject outline = Child(prefab, "Outline"), info = Child(prefab, "Info");
        Transform progress = Child(prefab, "Progress").transform;
        // The recording screen's panel edits its name through an InputField, while the weapon
        // panel only shows the name in a Text.
        if (recordingScreen)
        {
            RecordingPanel p = prefab.AddComponent<RecordingPanel>();
            p.outline = outline; p.recordingInfo = info; p.progress = progress;
            p.audioName = Child(info, "Name").AddComponent<InputField>();
        }
        else
        {
            WeaponRecordingPanel p = prefab.AddComponent<WeaponRecordingPanel>();
            p.outline = outline; p.recordingInfo = info; p.progress = progress;
            p.audioName = Child(info, "Name").AddComponent<Text>();
        }
        // Outline and info start hidden; the tests expect the screen to show them for the selected
        // slot and for slots holding a recording.
        outline.SetActive(false);
        info.SetActive(false);

        T screen = s.root.AddComponent<T>();
        Set(screen, "content", s.content);
        Set(screen, "recordingPrefab", prefab);
        Set(screen, "emptyRecordingPrefab", EngineHost.CreatePrefab("Empty"));
        Set(screen, "scale", Vector3.one);
        // The screen's recording and playback length; the tests time each recording by it and
        // expect the progress bar's x scale to reach it.
        Set(screen, "audioLength", AudioLength);
        Set(screen, "audioSource", s.source);
        Set(screen, "upButton", s.up);
        Set(screen, "downButton", s.down);
        return s;
    }

    static Rig OpenRecordingScreen()
    {
        Rig s = BuildScreen<RecordingScreen>(true);
        RecordingScreen screen = s.root.GetComponent<RecordingScreen>();
        s.record = Child(s.root, "Record").AddComponent<Button>();
        // Each button is wired to the screen handler it calls in the scene, so EngineHost.Click
        // exercises the same path a player's tap would.
        s.record.onClick.AddListener(screen.RecordAudio);
        s.play = Child(s.root, "Play").AddComponent<Button>();
        s.play.onClick.AddListener(screen.PlayAudio);
        s.delete = Child(s.root, "Delete").AddComponent<Button>();
        s.delete.onClick.AddListener(screen.DeleteAudio);
        s.root.SetActive(true);
        return s;
    }

    static RecordingPanel Panel(Rig s, int slot)
    {
        // The list holds one extra child before the slots, so slot n is child n + 1; for example,
        // slot 2 is child 3.
        return s.content.GetChild(slot + 1).GetComponent<RecordingPanel>();
    }

    /// <summary>A recording left by an earlier session: a WAV file in the slot's place.</summary>
    static void SavedRecording(int slot, float seconds)
    {
        // A silent mono clip at 44100 Hz, so its length in seconds equals the seconds argument; 2f
        // gives 88200 samples.
        AudioClip clip = AudioClip.Create("Saved", (int)(seconds * 44100), 1, 44100, false);
        SavWav.Instance.Save(Wav(slot), clip);
    }

    /// <summary>What a restart does: the clips are read again from the data folder.</summary>
    static void Restart()
    {
        EngineHost.Reset("Startup");
        // Clearing the shared instance means the next access builds it anew from the saved files
        // instead of keeping clips in memory.
        RecordedClips.Instance = null;
    }

    [Fact]
    public void RecordsSelectedSlotToWavPlaysItBackAndDeletesIt()
    {
        Rig s = OpenRecordingScreen();
        RecordingScreen screen = s.root.GetComponent<RecordingScreen>();
        int slots = RecordedClips.Instance.maxRecordings;
        // One entry at each end of the list carries no RecordingPanel, giving maxRecordings + 2
        // children.
        Assert.Equal(slots + 2, s.content.childCount);
        Assert.Null(s.content.GetChild(0).GetComponent<RecordingPanel>());
        Assert.Null(s.content.GetChild(slots + 1).GetComponent<RecordingPanel>());

        screen.OnScrollValueChanged(2);
        Assert.True(EngineHost.Click(s.record));
        // At 2.5 s the 3 s recording is still running, so no file exists yet, although the slot
        // already shows its info.
        EngineHost.Advance(AudioLength - 0.5f, 0.1f);
        Assert.False(File.Exists(Wav(2)));
        Assert.True(Panel(s, 2).recordingInfo.activeSelf);

        EngineHost.Advance(1f, 0.1f);
        byte[] wav = File.ReadAllBytes(Wav(2));
        Assert.Equal("RIFF", System.Text.Encoding.ASCII.GetString(wav, 0, 4));
        // A 44-byte header plus two bytes for each of 44100 samples per second: 44 + 3 × 88200 =
        // 264644 bytes.
        Assert.Equal(44 + AudioLength * 44100 * 2, wav.Length);
        // The last argument is the number of decimal places compared, here three.
        Assert.Equal(AudioLength, RecordedClips.Instance.audioClips[2].length, 3);
        Assert.Null(RecordedClips.Instance.audioClips[1]);

        Assert.True(EngineHost.Click(s.play));
        Assert.Same(RecordedClips.Instance.audioClips[2], s.source.clip);
        Assert.True(s.source.isPlaying);
        // Playback ends by itself once the clip's length has passed.
        EngineHost.Advance(AudioLength + 0.2f, 0.1f);
        Assert.False(s.source.isPlaying);

        Assert.True(EngineHost.Click(s.delete));
        Assert.False(File.Exists(Wav(2)));
        Assert.Null(RecordedClips.Instance.audioClips[2]);
        Assert.False(Panel(s, 2).recordingInfo.activeSelf);
    }

    [Fact]
    public void SlotKeepsItsRecordingAndNameAcrossARestart()
    {
        SavedRecording(4, 1f);
        Rig s = OpenRecordingScreen();
        RecordingScreen screen = s.root.GetComponent<RecordingScreen>();
        // A slot with a file but no stored name shows "Recording" followed by its slot number.
        Assert.Equal("Recording4", Panel(s, 4).audioName.text);
        Assert.True(Panel(s, 4).recordingInfo.activeSelf);

        screen.OnScrollValueChanged(1);
        EngineHost.Click(s.record);
        EngineHost.Advance(AudioLength + 0.2f, 0.1f);
        Panel(s, 1).audioName.text = "Moo";
        // No listener is wired to the name field here, so the handler is called by hand after the
        // text changes.
        Panel(s, 1).OnNameChanged();

        Restart();
        s = OpenRecordingScreen();
        Assert.Equal("Moo", Panel(s, 1).audioName.text);
        Assert.True(Panel(s, 1).recordingInfo.activeSelf);
        Assert.Equal(AudioLength, RecordedClips.Instance.audioClips[1].length, 3);
        Assert.Equal("Recording4", Panel(s, 4).audioName.text);
        // An untouched slot shows no info and an empty name even after other slots were saved.
        Assert.False(Panel(s, 0).recordingInfo.activeSelf);
        Assert.Equal("", Panel(s, 0).audioName.text);
    }

    [Fact]
    public void RecordingAndPlaybackExcludeEachOtherAndLockScrolling()
    {
        SavedRecording(0, 1f);
        Rig s = OpenRecordingScreen();
        RecordingScreen screen = s.root.GetComponent<RecordingScreen>();
        // Before any scrolling, slot 0 is the selected one and carries the outline.
        Assert.True(Panel(s, 0).outline.activeSelf);
        screen.OnScrollValueChanged(3);
        Assert.False(Panel(s, 0).outline.activeSelf);
        Assert.True(Panel(s, 3).outline.activeSelf);
        // Both buttons are forced interactable first, so their disabling by a recording can be
        // observed.
        s.up.interactable = s.down.interactable = true;

        // Recording into 3: playback and a second recording are refused, scrolling is locked.
        EngineHost.Click(s.record);
        AudioClip recording = RecordedClips.Instance.audioClips[3];
        Assert.False(s.up.interactable || s.down.interactable);
        EngineHost.Click(s.record);
        // A second record click while recording leaves the same clip in place, so no new recording
        // was started.
        Assert.Same(recording, RecordedClips.Instance.audioClips[3]);
        EngineHost.Click(s.play);
        Assert.False(s.source.isPlaying);
        EngineHost.Advance(AudioLength / 2f, 0.1f);
        // Progress scale tracks the elapsed seconds: after 1.5 s of stepping in 0.1 s ticks, x
        // must lie between 1.35 and 1.55.
        Assert.InRange(Panel(s, 3).progress.localScale.x, AudioLength / 2f - 0.15f, AudioLength / 2f + 0.05f);
        EngineHost.Advance(AudioLength / 2f + 0.1f, 0.1f);
        Assert.True(s.up.interactable && s.down.interactable);

        // Playing 3: recording and deleting are refused until audioLength seconds have passed.
        EngineHost.Click(s.play);
        Assert.False(s.up.interactable || s.down.interactable);
        EngineHost.Click(s.record);
        EngineHost.Click(s.delete);
        Assert.Same(recording, RecordedClips.Instance.audioClips[3]);
        Assert.True(File.Exists(Wav(3)));
        EngineHost.Advance(AudioLength + 0.1f, 0.1f);
        Assert.True(s.up.interactable && s.down.interactable);
        // After a full play of 3 s plus a tick, the progress bar stands near audioLength.
        Assert.InRange(Panel(s, 3).progress.localScale.x, AudioLength - 0.15f, AudioLength + 0.15f);

        // An empty slot has nothing to play or delete.
        screen.OnScrollValueChanged(5);
        EngineHost.Click(s.play);
        Assert.False(s.source.isPlaying);
        // Pressing play on an empty slot does not lock scrolling.
        Assert.True(s.up.interactable);
    }

    [Fact]
    public void RecordingRunsOnRealTimeAndIsSavedWhenTheScreenClosesEarly()
    {
        Rig s = OpenRecordingScreen();
        RecordingScreen screen = s.root.GetComponent<RecordingScreen>();
        // With game time frozen the recording still finishes and saves, so its timing must not
        // depend on scaled time.
        Time.timeScale = 0f;
        screen.OnScrollValueChanged(6);
        EngineHost.Click(s.record);
        EngineHost.Advance(AudioLength + 0.2f, 0.1f);
        Assert.True(File.Exists(Wav(6)));
        // Time scale is restored so the rest of the test runs at normal speed.
        Time.timeScale = 1f;

        screen.OnScrollValueChanged(7);
        EngineHost.Click(s.record);
        EngineHost.Advance(1f, 0.1f);
        // Closing the screen one second into a recording still writes the file and stops the
        // default microphone.
        s.root.SetActive(false);
        Assert.True(File.Exists(Wav(7)));
        Assert.False(Microphone.IsRecording(null));
    }

    [Fact]
    public void WeaponClipsManagerGivesTheWeaponShownTheSlotScrolledToAndKeepsIt()
    {
        SavedRecording(1, 1f);
        SavedRecording(3, 2f);
        // A stored name under the slot's key replaces the default name, as the assertion on slot 3
        // shows.
        PlayerPrefs.SetString("Recording3", "Bang");
        Rig s = BuildScreen<WeaponClipsManager>(false);
        WeaponClipsManager clips = s.root.GetComponent<WeaponClipsManager>();
        GameObject weaponsPanel = new GameObject("WeaponScreen");
        // The weapon screen is never activated; it only supplies currentWeaponIndex to the clips
        // manager.
        weaponsPanel.SetActive(false);
        WeaponScreen weaponScreen = weaponsPanel.AddComponent<WeaponScreen>();
        weaponScreen.currentWeaponIndex = 7;  // what scrolling the weapon shop to weapon 7 leaves
        Set(clips, "weaponScreen", weaponScreen);
        s.root.SetActive(true);

        WeaponRecordingPanel slot3 = s.content.GetChild(4).GetComponent<WeaponRecordingPanel>();
        Assert.Equal("Bang", slot3.audioName.text);
        Assert.Equal("Recording1", s.content.GetChild(2).GetComponent<WeaponRecordingPanel>().audioName.text);
        Assert.False(s.content.GetChild(1).GetComponent<WeaponRecordingPanel>().recordingInfo.activeSelf);
        // Minus one marks a weapon with no slot chosen yet.
        Assert.Equal(-1, RecordedClips.Instance.weaponClips[7]);

        clips.OnScrollValueChanged(3);
        clips.Play();
        Assert.Same(RecordedClips.Instance.audioClips[3], s.source.clip);
        Assert.True(s.source.isPlaying);
        clips.Play();
        EngineHost.Advance(AudioLength + 0.1f, 0.1f);
        Assert.InRange(slot3.progress.localScale.x, AudioLength - 0.15f, AudioLength + 0.15f);
        // Closing the manager is what records slot 3 as weapon 7's clip.
        s.root.SetActive(false);
        Assert.Equal(3, RecordedClips.Instance.weaponClips[7]);

        Restart();
        Assert.Equal(3, RecordedClips.Instance.weaponClips[7]);
        Assert.Equal(-1, RecordedClips.Instance.weaponClips[6]);
        // The reload reads slot 3's saved two-second file back with its length intact.
        Assert.Equal(2f, RecordedClips.Instance.audioClips[3].length, 3);
    }

    [Fact]
    public void OlderListRecordsPlaysAndDeletesTheEquippedWeaponsClip()
    {
        // The equipped weapon decides which of the 25 list items is shown.
        WeaponInfo.instance.weapon = 24;
        GameObject root = new GameObject("RecordPanel");
        root.SetActive(false);
        RecordManager manager = root.AddComponent<RecordManager>();
        manager.recordingList = new GameObject[25];
        // Each item's children come in the order text, bar, toggle, info; the test later reads the
        // text as child 0 and the slider as child 1.
        for (int i = 0; i < 25; i++)
        {
            GameObject item = Child(root, "Item" + i);
            Child(item, "Text").AddComponent<Text>();
            Slider bar = Child(item, "Bar").AddComponent<Slider>();
            Child(item, "Toggle");
            Child(item, "Info");
            SelectRecord select = item.AddComponent<SelectRecord>();
            select.bar = bar;
            manager.recordingList[i] = item;
            // One recorded flag per item, all starting false, so the list begins with nothing
            // recorded.
            manager.recordings.Add(false);
        }
        manager.playButton = Child(root, "Play").AddComponent<Button>();
        manager.deleteButton = Child(root, "Delete").AddComponent<Button>();
        manager.recordingButton = Child(root, "Record").AddComponent<Button>();
        manager.recordingButton.onClick.AddListener(manager.pressRecord);
        manager.playButton.onClick.AddListener(manager.pressPlay);
        manager.deleteButton.onClick.AddListener(manager.pressDelete);
        manager.source = Child(root, "Source").AddComponent<AudioSource>();
        root.SetActive(true);

        manager.onClickAudioButton();
        GameObject item24 = manager.recordingList[24];
        Assert.True(item24.activeSelf);
        Assert.False(manager.recordingList[0].activeSelf);
        // Play starts disabled because the equipped weapon has no recording yet.
        Assert.False(manager.playButton.interactable);
        Text label = item24.transform.GetChild(0).GetComponent<Text>();
        Slider slider = item24.transform.GetChild(1).GetComponent<Slider>();

        EngineHost.Click(manager.recordingButton);
        EngineHost.Advance(0.5f, 0.1f);
        Assert.Equal("RECORDING..", label.text);
        EngineHost.Advance(0.7f, 0.1f);
        // The older list records for about one second: still recording at 0.5 s, done by 1.2 s,
        // with the bar full.
        Assert.Equal("RECORDED", label.text);
        Assert.Equal(1f, slider.value);
        Assert.True(item24.GetComponent<SelectRecord>().isRecorded);
        // One second of audio gives 44 + 44100 × 2 = 88244 bytes.
        Assert.Equal(44 + 44100 * 2, new FileInfo(Wav(24)).Length);

        // Selecting the item sets findID to the weapon's index, which play and delete then use.
        item24.GetComponent<SelectRecord>().selectClick();
        Assert.Equal(24, manager.findID);
        Assert.True(EngineHost.Click(manager.playButton));
        Assert.Same(RecordedClips.Instance.audioClips[24], RecordedClips.Instance.GetAudioClip(24));
        Assert.True(manager.source.isPlaying);
        EngineHost.Advance(0.5f, 0.1f);
        Assert.Equal("PLAYING..", label.text);
        EngineHost.Advance(0.7f, 0.1f);
        Assert.Equal("RECORDED", label.text);
        Assert.False(manager.source.isPlaying);

        Assert.True(EngineHost.Click(manager.deleteButton));
        Assert.False(File.Exists(Wav(24)));
        Assert.Null(RecordedClips.Instance.audioClips[24]);
        // Deleting empties the label and the bar, and once the item is selected again play stays
        // disabled.
        Assert.Equal("", label.text);
        Assert.Equal(0f, slider.value);
        item24.GetComponent<SelectRecord>().selectClick();
        Assert.False(manager.playButton.interactable);
    }
}
