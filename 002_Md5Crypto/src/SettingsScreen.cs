/*
 * Keeps a settings panel's sound and music switches in step with PlayerPrefs, where 1 means on, 0
 * means off and a missing key counts as on. The active state of the two off-marker objects is the
 * live setting. Awake loads it, the toggle methods flip it, and Save writes it back, also when the
 * panel is disabled or the app pauses. Depending on the scene or mode manager present, it pauses
 * or resumes music and scene sounds through AudioController. It can also open a mail composer for
 * feedback.
 */
using UnityEngine;

public class SettingsScreen : MonoBehaviour {
	[SerializeField]
	GameObject soundOff;
	[SerializeField]
	GameObject musicOff;
    // Use this for initialization
    void Awake()
    {
        print("sound" + PlayerPrefs.GetInt("Sound"));
        // An active marker means the setting is off, and the default of 1 leaves sound on when no
        // value has been stored yet.
        soundOff.SetActive(PlayerPrefs.GetInt("Sound", 1) != 0 ? false : true);
        musicOff.SetActive(PlayerPrefs.GetInt("Music", 1) != 0 ? false : true);
        if (Application.loadedLevelName == "Farm")
        {
            if (soundOff.activeSelf)
            {
                AudioController.instance.DisableTrainAudio();
                AudioController.instance.PauseDarmWaterAudioSource(true);
                AudioController.instance.PauseVehicleAudioSource(true);
            }
            else
            {
                AudioController.instance.EnableTrainAudio();
                AudioController.instance.PauseDarmWaterAudioSource(false);
                AudioController.instance.PauseVehicleAudioSource(false);
            }
        }
    }

    public void ToggleSound()
    {
        // Only the Farm scene's train, water and vehicle audio follow the new state, along with
        // each "Element"-tagged object in scenes whose name contains "pen". Each such object must
        // carry a CustomAudioSource, otherwise GetComponent returns null and the call fails.
        soundOff.SetActive(! soundOff.activeSelf);
        if (Application.loadedLevelName == "Farm")
        {
            if (soundOff.activeSelf)
            {
                AudioController.instance.DisableTrainAudio();
                AudioController.instance.PauseDarmWaterAudioSource(true);
                AudioController.instance.PauseVehicleAudioSource(true);
            }
            else
            {
                AudioController.instance.EnableTrainAudio();
                AudioController.instance.PauseDarmWaterAudioSource(false);
                AudioController.instance.PauseVehicleAudioSource(false);
            }
        }
        else if (Application.loadedLevelName.ToLower().Contains("pen"))
        {
            GameObject[] elements = GameObject.FindGameObjectsWithTag("Element");
            foreach (GameObject element in elements)
            {
                element.GetComponent<CustomAudioSource>().ConfigureAudioSource(!soundOff.activeSelf);
            }
        }
        Save();
    }
	
	public void ToggleMusic()
	{
		musicOff.SetActive(! musicOff.activeSelf);
		Save();
		if (HomeUIManager.instance != null)
		{
			HomeUIManager.instance.PlayMusic();
		}
        if (FarmModeManager.instance != null)
        {
            // In farm mode all music follows the marker directly, so turning music off pauses it
            // and turning it on resumes it.
            if (musicOff.activeSelf)
                AudioController.instance.PauseAllMusic();
            else
                AudioController.instance.UnPauseAllMusic();
        }
			AudioController.instance.playSingleAudio(AudioController.instance.ButtonClick, 1f);
	}
	
	void OnEnable()
	{
		// Music is paused while the panel is open and restored again in OnDisable.
		if (penMode.instance != null)
		{
			penMode.instance.PauseMusic();
		}

        if (FarmModeManager.instance != null)
        {
            AudioController.instance.PauseMusic(AudioController.instance.FarmClip);
        }
	}
	
	void OnDisable()
	{
		Save();
		if (penMode.instance != null)
		{
			penMode.instance.CheckMusicOnStart();
		}

        if (FarmModeManager.instance != null)
        {
            AudioController.instance.UnPauseMusic(AudioController.instance.FarmClip);
        }
	}
	
	void OnApplicationPause(bool pauseStatus)
	{
		if (pauseStatus)
		{
			Save();
		}
	}
	
	void Save()
	{
		PlayerPrefs.SetInt("Sound", soundOff.activeSelf ? 0 : 1);
		PlayerPrefs.SetInt("Music", musicOff.activeSelf ? 0 : 1);
	}
	
	public void SendEmail()
	{
		string email = "contact@gamestudio.example";
		string subject = MyEscapeURL("Feedback");
		string body = MyEscapeURL("");
		Application.OpenURL("mailto:" + email + "?subject=" + subject + "&body=" + body);
	}
	
	string MyEscapeURL (string url)
	{
		// EscapeURL turns spaces into "+", which a mailto link would keep as a literal plus, so
		// they are rewritten; "Feedback form" becomes "Feedback%20form".
		return WWW.EscapeURL(url).Replace("+","%20");
	}
}
