/*
 * Runs the home screen: it shows the coin total, gates the armory on the weapon tutorial, drives
 * the wheel button and its countdown, and routes buttons and the back key to panels, popups and
 * scene loads. Start and OnEnable share the armory and coin refresh, and OnEnable also checks the
 * server version. Two coroutines poll WOFController until the wheel becomes available.
 * LoginWithFacebook chains three callbacks: the Facebook login, the server login, and then either
 * an upload of local progress for a new user or a replacement of local progress with the server
 * copy for a returning user.
 */
using Facebook.Unity;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class HomeUIManager : MonoBehaviour
{
    /// <summary>
    /// Assigned in Start, so other objects can reach this screen (for example to call ResetTimer)
    /// only after Start has run.
    /// </summary>
    public static HomeUIManager instance;
    public GameObject Setting;
    public GameObject Share;
    public GameObject Shop;
    public Text Coin;
    /// <summary>
    /// Static, so it survives the load of the "Main" scene; this class sets it to true and never
    /// clears it.
    /// </summary>
    public static bool isWeaponsLoadedFromHomeScreen = false;

    public Button armoryButton;

    public GameObject WOF;
    public GameObject Cow;
    public SampleRotation WOFRotationController;
    public Text wofTime;

    public RawImage WOFButton;

    /// <summary>
    /// Static and false only for the first Start of the session, so the first visit to this screen
    /// skips the interstitial and every later Start shows one.
    /// </summary>
    static bool shouldLoadAd = false;

    public GameObject CreditsPanel;
    void Start()
    {
        instance = this;
        // The audio sources are cleared before PlayMusic so this screen starts its own sounds on
        // an empty list.
        AudioController.instance.AS.Clear();
        PlayMusic();
        UpdateCoins();
        PrineRiaLog.Log(PlayerPrefs.GetString("WeaponStatus"));

        string weaponTutorial = PlayerPrefs.GetString("WeaponTutorial");

        PrineRiaLog.LogError(weaponTutorial + " Weapon tut");
        // Any value other than exactly "yes", including the empty string GetString returns for a
        // missing key, leaves the armory locked.
        if (weaponTutorial != "yes")
        {
            armoryButton.interactable = false;
            // Fades the button label to half alpha over 0.1 s; the final true makes the fade
            // ignore the time scale.
            armoryButton.GetComponentInChildren<Text>().CrossFadeAlpha(0.5f, 0.1f, true);
        }

        // Both coroutines end once the wheel becomes available, so ResetTimer must start them
        // again for the next countdown.
        StartCoroutine(updateTimer());
        StartCoroutine(CheckWOFButton());

        // Sets the starting tint immediately; CheckWOFButton only ever turns it white, so gray has
        // to be set here.
        if (WOFController.instance.isWofAvailable == 0)
        {
            WOFButton.color = Color.gray;
        }
        else
        {
            WOFButton.color = Color.white;
        }

        if (shouldLoadAd)
        {
            AdManagerPrineRia.instance.ShowInterstitialAd();
        }
        shouldLoadAd = true;
    }

    /// <summary>
    /// Repeats the armory and coin refresh from Start, because OnEnable runs whenever the object is
    /// re-enabled, while Start runs only once per instance.
    /// </summary>
    void OnEnable()
    {
        string weaponTutorial = PlayerPrefs.GetString("WeaponTutorial");

        PrineRiaLog.LogError(weaponTutorial + " Weapon tut");
        if (weaponTutorial != "yes")
        {
            armoryButton.interactable = false;
            armoryButton.GetComponentInChildren<Text>().CrossFadeAlpha(0.5f, 0.1f, true);
        }
        PrineRiaLog.LogError("coins updated");
        UpdateCoins();

        // Relies on a scene object named "FB" that has a Text child.
        if (FB.IsLoggedIn)
            GameObject.Find("FB").GetComponentInChildren<Text>().text = "Logged In";
        else
            GameObject.Find("FB").GetComponentInChildren<Text>().text = "FB Login";

        WebServices.instance.GetCurrentVersion((result) =>
        {
            PrineRiaLog.LogError(result);
            JSONObject server_Response = new JSONObject(result);
            // Contains on the serialized field matches both "logout" and "logoutnetwork", so
            // either error ends the check silently.
            if (server_Response.GetField("error").ToString().Contains("logout"))
            {
                return;
            }
            string version_no = server_Response.GetField("msg").GetField("version_no").str;
            // The version arrives as a string and is parsed as an integer; an update prompt
            // appears only when the installed number is strictly lower, so equal numbers show
            // nothing.
            int newVersionNumber = int.Parse(version_no);

            if (WebServices.instance.currentVersionNumber < newVersionNumber)
            {
                SceneLoader.instance.ShowPopupWithSingleOption("New update available! Please Update", () =>
                {
                    Application.OpenURL("https://play.google.com/store/apps/details?id=com.ralnelor.prineria");
                }, string.Empty);
            }
        });
    }

    /// <summary>
    /// Checks every frame rather than on the one-second tick of updateTimer, so the button turns
    /// white on the first frame the wheel is available.
    /// </summary>
    IEnumerator CheckWOFButton()
    {
        while (WOFController.instance.isWofAvailable == 0)
        {
            yield return null;
        }

        WOFButton.color = Color.white;
    }

    /// <summary>
    /// Refreshes the countdown text once per real-time second, which keeps it ticking while the
    /// game is paused; the loop ends as soon as isWofAvailable is no longer 0.
    /// </summary>
    IEnumerator updateTimer()
    {
        while (WOFController.instance.isWofAvailable == 0)
        {
            yield return new WaitForSecondsRealtime(1);
            wofTime.text =  WOFController.instance.getRemainingTime();
        }
    }

    /// <summary>
    /// Starts both wheel coroutines again; they are not stopped first, so a call while earlier ones
    /// are still looping leaves two of each running.
    /// </summary>
    public void ResetTimer()
    {
        StartCoroutine(updateTimer());
        StartCoroutine(CheckWOFButton());
    }

    public void OpenCreditsPanel()
    {
        Cow.SetActive(false);
        CreditsPanel.SetActive(true);
    }
    public void ReturnCreditsPanel()
    {
        Cow.SetActive(true);
        CreditsPanel.SetActive(false);
    }
    public void OnSettingsPressed()
    {
        Setting.SetActive(true);
    }

    public void OnShopPressed()
    {
        Shop.SetActive(true);
    }

    /// <summary>
    /// Opens only when isWofAvailable is exactly 1; a value of 0 makes the button do nothing.
    /// </summary>
    public void OpenWOF()
    {
        if (WOFController.instance.isWofAvailable == 1)
        {
            SceneLoader.instance.LoadInternalObject(WOF, true);
            Cow.SetActive(false);
            WOFRotationController.UpdateValues();
        }
    }

    /// <summary>
    /// Closes without checking availability, and shows the Cow again that OpenWOF hid.
    /// </summary>
    public void CloseWOF()
    {
        SceneLoader.instance.LoadInternalObject(WOF, false);
        Cow.SetActive(true);
    }

    /// <summary>
    /// The back key closes one panel per press, checked in the order Setting, Share, Shop; only
    /// when none is open does it offer to quit.
    /// </summary>
    private void Update()
    {
        if (Input.GetKeyDown("escape"))
        {
            if (Setting.activeInHierarchy)
            {
                Setting.SetActive(false);
            }
            else if (Share.activeInHierarchy)
            {
                Share.SetActive(false);
            }
            else if (Shop.activeInHierarchy)
            {
                Shop.SetActive(false);
            }
            else
            {
                OnExit();
            }
        }
    }

    public void OnExit()
    {
        SceneLoader.instance.ShowPopupWithTwoOption("Do you really want to quit?", () =>
        {
            Application.Quit();
        }, "Yes", "No");
    }

    public void OnNewsPressed()
    {
        SceneLoader.instance.ShowPopupWithSingleOption("For more information, visit www.prineria.example", null, string.Empty);
    }

    public void PlayMusic()
    {
        // PlayAudioWithIntervalAudios replaces the running interval coroutine, so returning to this
        // screen does not stack a second set of rooster, hen and moo sounds.
        AudioController.instance.StopCoroutine("PlayIntervalSounds");
        // Plays FarmClip with the given interval table and the three clips, at a final argument of
        // 1.
        AudioController.instance.
        PlayAudioWithIntervalAudios(AudioController.instance.FarmClip,
        new float[]
        {
            0.1f,
            45,
            35,
            41,
            41,
            8
        },
        new AudioClip[]
        {
            AudioController.instance.Rooster,
            AudioController.instance.FarmHen,
            AudioController.instance.CowMoo
        }, 1f);

        // GetInt returns 0 for a missing key, so the farm music starts paused until the Music pref
        // is stored with a nonzero value.
        if (PlayerPrefs.GetInt("Music") == 0)
        {
            AudioController.instance.PauseMusic(AudioController.instance.FarmClip);
        }
    }
    /// <summary>
    /// The Coin pref falls back to 300 when it is missing, and the same value is copied into
    /// PlayerData so the label and the data agree.
    /// </summary>
    public void UpdateCoins()
    {
        Coin.text = "" + PlayerPrefs.GetInt("Coin", 300);
        PlayerData.instance.currentData["Coin"] = PlayerPrefs.GetInt("Coin", 300);
    }

    public void OnPlayPressed()
    {
        // Zero or negative lives block the farm scene and show a popup instead.
        if (LifeManager.instance.currentPlayerLives < 1)
        {
            SceneLoader.instance.ShowPopupWithSingleOption("You are out of lives!",null,string.Empty);
            return;
        }
        // Copies penLevel into Pen before the load so that the farm scene opens at the player's
        // pen level.
        PenUnlockingManager.instance.Pen = PenUnlockingManager.instance.penLevel;
        SceneLoader.instance.LoadScene("Farm", false);

    }

    public void OnWeaponSelectionPressed()
    {
       isWeaponsLoadedFromHomeScreen=true;
       SceneLoader.instance.LoadScene("Main", false);
    }

    public void LoginWithFacebook()
    {
        // The callback receives only a success flag; a failed login falls through to the else
        // branch at the end of this method.
        FbLogin.instance.Login((success) =>
        {
            if (success)
            {
                //get data from app server
                PrineRiaLog.Log("Logging to server... " + WebServices.instance.GetDeviceidentifier());
                WebServices.ServerLogin(WebServices.instance.currentUserID, WebServices.instance.GetDeviceidentifier(), (result) =>
                {
                    PrineRiaLog.Log(result);
                    JSONObject server_Response = new JSONObject(result);
                    // An exact "logout" error signs out of Facebook, clears the cached friend
                    // lists, and on dismissal loads Splash unless it is already the active scene.
                    if (server_Response.GetField("error").str == "logout")
                    {
                        FbLogin.instance.LogOut();
                        FbLogin.instance.friendID.Clear();
                        FbLogin.instance.friendName.Clear();
                        SceneLoader.instance.ShowPopupWithSingleOption("You have been logged out from facebook!", () =>
                        {
                            if (Application.loadedLevelName != "Splash")
                                SceneLoader.instance.LoadScene("Splash", true);

                            // Marks every tutorial as finished (TutorialState 12 and the other
                            // flags) so the player is not taken through them again after being
                            // logged out.
                            PlayerPrefs.SetInt("TutorialState", 12);
                            PlayerPrefs.SetInt("farmviewtutorial", 1);
                            PlayerPrefs.SetString("WeaponTutorial", "yes");
                            PlayerPrefs.SetInt("PenTutorial", 1);
                            PlayerPrefs.SetInt("HIDEOUTTUTORIAL", 1);
                            PlayerPrefs.SetInt("FRONTHITTUTORIAL", 1);
                        }, string.Empty);
                    }
                    else if (server_Response.GetField("error").str == "logoutnetwork")
                    {
                        FbLogin.instance.LogOut();
                        FbLogin.instance.friendID.Clear();
                        FbLogin.instance.friendName.Clear();
                        SceneLoader.instance.ShowPopupWithSingleOption("Logged out due to no connectivity!", () =>
                        {
                            if (Application.loadedLevelName != "Splash")
                                SceneLoader.instance.LoadScene("Splash", true);

                            PlayerPrefs.SetInt("TutorialState", 12);
                            PlayerPrefs.SetInt("farmviewtutorial", 1);
                            PlayerPrefs.SetString("WeaponTutorial", "yes");
                            PlayerPrefs.SetInt("PenTutorial", 1);
                            PlayerPrefs.SetInt("HIDEOUTTUTORIAL", 1);
                            PlayerPrefs.SetInt("FRONTHITTUTORIAL", 1);
                        }, string.Empty);
                    }
                    else
                    {
                        // IsFirstUser must be the string "true" or "false"; bool.Parse throws on
                        // anything else.
                        bool isNewUser = bool.Parse(server_Response.GetField("IsFirstUser").str);

                        if (isNewUser) //New User
                        {
                            WeaponsStatus currentStatus = WeaponsStatus.getInstance();
                            GameData newGameDataFromLocal = new GameData();

                            // Builds the upload entirely from local state: weapons, coins (300
                            // when the pref is missing), accessories, power-up levels and pen
                            // data.
                            newGameDataFromLocal.weaponsPurchased = currentStatus.weaponsBought;
                            newGameDataFromLocal.weaponsEquipped = currentStatus.weaponsEquipped;
                            newGameDataFromLocal.currentAmmo = currentStatus.currentAmmo;
                            newGameDataFromLocal.totalCoins = PlayerPrefs.GetInt("Coin", 300);
                            newGameDataFromLocal.accessories = AccessoryStatusManager.Instance.accessoryStatus;
                            // Three power-up slots: skate level, plane level and a fixed 0; the
                            // restore branch reads only the first two.
                            newGameDataFromLocal.powerUpLevel = new int[]
                            {
                                PlayerPrefs.GetInt("SkateLvl"),
                                PlayerPrefs.GetInt("PlaneLvl"),
                                0
                            };
                            // Only the current pen level is sent, as a one-element list; the
                            // restore branch reads index 0 from it.
                            newGameDataFromLocal.penUnlock = new List<int> { PenUnlockingManager.instance.penLevel };

                            List<float> penTimers = new List<float>();
                            // Pen times are sent as 20 entries, BestScore1 to BestScore20, read
                            // with GetInt even though the list holds floats; the restore branch
                            // writes them back with SetInt.
                            for (int i = 0; i < 20; i++)
                            {
                                penTimers.Add(PlayerPrefs.GetInt("BestScore" + (i + 1)));
                            }

                            newGameDataFromLocal.penTime = penTimers;

                            PrineRiaLog.Log("New user detected. Saving local data to server..");

                            //now post it to the server for beter user experience
                            string id = WebServices.instance.currentUserID;
                            string device_id = WebServices.instance.GetDeviceidentifier();
                            GameData gameDataFinl = newGameDataFromLocal;
                            // The same two logout errors are handled here as for the server login;
                            // any other response is reported as a successful login.
                            WebServices.PostServerData(id, device_id, gameDataFinl, (m_Result) =>
                            {
                                PrineRiaLog.Log(m_Result);
                                JSONObject postServer_Response = new JSONObject(m_Result);
                                if (postServer_Response.GetField("error").str == "logout")
                                {
                                    FbLogin.instance.LogOut();
                                    FbLogin.instance.friendID.Clear();
                                    FbLogin.instance.friendName.Clear();

                                    SceneLoader.instance.ShowPopupWithSingleOption("You have been logged out from facebook!", () =>
                                    {
                                        if (Application.loadedLevelName != "Splash")
                                            SceneLoader.instance.LoadScene("Splash", true);

                                        PlayerPrefs.SetInt("TutorialState", 12);
                                        PlayerPrefs.SetInt("farmviewtutorial", 1);
                                        PlayerPrefs.SetString("WeaponTutorial", "yes");
                                        PlayerPrefs.SetInt("PenTutorial", 1);
                                        PlayerPrefs.SetInt("HIDEOUTTUTORIAL", 1);
                                        PlayerPrefs.SetInt("FRONTHITTUTORIAL", 1);
                                    }, string.Empty);
                                }
                                else if (postServer_Response.GetField("error").str == "logoutnetwork")
                                {
                                    FbLogin.instance.LogOut();
                                    FbLogin.instance.friendID.Clear();
                                    FbLogin.instance.friendName.Clear();

                                    SceneLoader.instance.ShowPopupWithSingleOption("Logged out due to no connectivity!", () =>
                                    {
                                        if (Application.loadedLevelName != "Splash")
                                            SceneLoader.instance.LoadScene("Splash", true);

                                        PlayerPrefs.SetInt("TutorialState", 12);
                                        PlayerPrefs.SetInt("farmviewtutorial", 1);
                                        PlayerPrefs.SetString("WeaponTutorial", "yes");
                                        PlayerPrefs.SetInt("PenTutorial", 1);
                                        PlayerPrefs.SetInt("HIDEOUTTUTORIAL", 1);
                                        PlayerPrefs.SetInt("FRONTHITTUTORIAL", 1);
                                    }, string.Empty);
                                }
                                else
                                    SceneLoader.instance.ShowPopupWithSingleOption("Successfully logged in..", null, string.Empty);
                            }, false);
                        }
                        else //for existing users
                        {
                            PrineRiaLog.Log("Returning user detected. Getting server data.. " + WebServices.instance.GetDeviceidentifier());

                            List<string> userIDS = new List<string>();
                            userIDS.Add(WebServices.instance.currentUserID);
                            // Requests data for a list that holds only the current user's ID; the
                            // reply is keyed by that ID.
                            WebServices.GetServerData(userIDS, WebServices.instance.currentUserID, WebServices.instance.GetDeviceidentifier(),null, (m_result) =>
                            {
                                PrineRiaLog.Log("Received data!");
                                PrineRiaLog.Log(m_result);

                                JSONObject getServer_Response = new JSONObject(m_result);
                                if (getServer_Response.GetField("error").str == "logout")
                                {
                                    FbLogin.instance.LogOut();
                                    FbLogin.instance.friendID.Clear();
                                    FbLogin.instance.friendName.Clear();

                                    SceneLoader.instance.ShowPopupWithSingleOption("You have been logged out from facebook!", () =>
                                    {
                                        if (Application.loadedLevelName != "Splash")
                                            SceneLoader.instance.LoadScene("Splash", true);

                                        PlayerPrefs.SetInt("TutorialState", 12);
                                        PlayerPrefs.SetInt("farmviewtutorial", 1);
                                        PlayerPrefs.SetString("WeaponTutorial", "yes");
                                        PlayerPrefs.SetInt("PenTutorial", 1);
                                        PlayerPrefs.SetInt("HIDEOUTTUTORIAL", 1);
                                        PlayerPrefs.SetInt("FRONTHITTUTORIAL", 1);
                                    }, string.Empty);
                                }
                                else if (getServer_Response.GetField("error").str == "logoutnetwork")
                                {
                                    FbLogin.instance.LogOut();
                                    FbLogin.instance.friendID.Clear();
                                    FbLogin.instance.friendName.Clear();
                                    SceneLoader.instance.ShowPopupWithSingleOption("Logged out due to no connectivity!", () =>
                                    {
                                        if (Application.loadedLevelName != "Splash")
                                            SceneLoader.instance.LoadScene("Splash", true);

                                        PlayerPrefs.SetInt("TutorialState", 12);
                                        PlayerPrefs.SetInt("farmviewtutorial", 1);
                                        PlayerPrefs.SetString("WeaponTutorial", "yes");
                                        PlayerPrefs.SetInt("PenTutorial", 1);
                                        PlayerPrefs.SetInt("HIDEOUTTUTORIAL", 1);
                                        PlayerPrefs.SetInt("FRONTHITTUTORIAL", 1);
                                    }, string.Empty);
                                }
                                else
                                {
                                    // DeleteAll wipes every local pref, so the uid is read
                                    // beforehand and written back straight away.
                                    string uid = PlayerPrefs.GetString("uid");
                                    PlayerPrefs.DeleteAll();
                                    PlayerPrefs.SetString("uid", uid);
                                    PlayerPrefs.SetInt("TutorialState", 12);
                                    PlayerPrefs.SetInt("farmviewtutorial", 1);
                                    PlayerPrefs.SetString("WeaponTutorial", "yes");
                                    PlayerPrefs.SetInt("PenTutorial", 1);
                                    PlayerPrefs.SetInt("HIDEOUTTUTORIAL", 1);
                                    PlayerPrefs.SetInt("FRONTHITTUTORIAL", 1);
                                    // Calls OnEnable again to refresh the armory button, the coin
                                    // label and the FB label from the cleared prefs, which also
                                    // repeats the version check.
                                    OnEnable();
                                    PlayerPrefsManager.instance.tutorialState = 12;

                                    JSONObject response = new JSONObject(m_result);
                                    // The user's entry is a JSON string with escaped characters,
                                    // so Regex.Unescape is applied before JsonUtility parses it
                                    // into GameData.
                                    PrineRiaLog.LogError(System.Text.RegularExpressions.Regex.Unescape(response.GetField(WebServices.instance.currentUserID).str));

                                    GameData current_UserData = JsonUtility.FromJson<GameData>(System.Text.RegularExpressions.Regex.Unescape(response.GetField(WebServices.instance.currentUserID).str));

                                    // A fresh WeaponsStatus is filled from the server lists, saved
                                    // as the WeaponStatus pref, and then initWeaponStatusClass
                                    // runs so the shared instance reloads from that pref.
                                    WeaponsStatus localWeaponStatus = new WeaponsStatus();

                                    WebServices.CopyList(current_UserData.weaponsPurchased, out localWeaponStatus.weaponsBought);
                                    WebServices.CopyArray(current_UserData.weaponsEquipped, out localWeaponStatus.weaponsEquipped);
                                    WebServices.CopyArray(current_UserData.currentAmmo, out localWeaponStatus.currentAmmo);
                                    PlayerData.instance.currentData["Coin"] = current_UserData.totalCoins;

                                    PlayerPrefs.SetString("WeaponStatus", JsonUtility.ToJson(localWeaponStatus));
                                    WeaponsStatus.initWeaponStatusClass();

                                    WebServices.CopyList(current_UserData.accessories, out AccessoryStatusManager.Instance.accessoryStatus);
                                    // Needs at least two powerUpLevel entries, and the loop below
                                    // needs at least twenty penTime entries; shorter arrays throw
                                    // here.
                                    PlayerPrefs.SetInt("SkateLvl", current_UserData.powerUpLevel[0]);
                                    PlayerPrefs.SetInt("PlaneLvl", current_UserData.powerUpLevel[1]);

                                    for (int i = 0; i < 20; i++)
                                    {
                                        // Each float pen time is cast to int, dropping the
                                        // fraction, before it is stored as BestScore1 to
                                        // BestScore20.
                                        PlayerPrefs.SetInt("BestScore" + (i + 1), (int)current_UserData.penTime[i]);
                                    }

                                    // penUnlock[0] becomes the pen level and the current pen, and
                                    // one less becomes the highest unlocked pen; for example 5
                                    // gives penLevel 5, currentPen 5 and maxUnlockedPen 4.
                                    PenUnlockingManager.instance.penLevel = current_UserData.penUnlock[0];
                                    PenUnlockingManager.instance.currentPen = current_UserData.penUnlock[0];
                                    PenUnlockingManager.instance.maxUnlockedPen = current_UserData.penUnlock[0] - 1;

                                    PrineRiaLog.Log(PenUnlockingManager.instance.penLevel + " ::::: " + PenUnlockingManager.instance.maxUnlockedPen);

                                    PlayerPrefsManager.instance.SavePlayerPrefs();
                                    // UpdateCoins reads the Coin pref and rewrites
                                    // currentData["Coin"] from it, so it runs after
                                    // SavePlayerPrefs.
                                    UpdateCoins();
                                    PlayerPrefs.SetInt("PenClear", PenUnlockingManager.instance.currentPen);
                                    PrineRiaLog.Log("Fetching user friends..");
                                    // The friend query runs last, once the local state has been
                                    // rebuilt.
                                    FbLogin.instance.SendQuery(null);
                                }
                            });
                        }
                    }
                });
            }

            else
            {
                // A failed Facebook login still calls LogOut; the FB label is reset only when the
                // active scene is Splash.
                SceneLoader.instance.ShowPopupWithSingleOption("Some error occured while log in!", null, string.Empty);
                FbLogin.instance.LogOut();
                if (Application.loadedLevelName == "Splash")
                GameObject.Find("FB").GetComponentInChildren<Text>().text = "FB Login";
            }
        });
    }
}
