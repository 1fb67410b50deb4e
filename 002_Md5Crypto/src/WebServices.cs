/*
 * Persistent singleton that posts form data to the backend and hands the response text to
 * callbacks. The static wrappers create a host object if none exists. The private methods build a
 * key/value dictionary that call turns into a WWWForm posted to BaseURL plus a tag. Foreground
 * requests show the loader and are watched by the 20-second timeout in Update, while silent
 * requests run one at a time. Failures reach callbacks as a JSON object whose error field is
 * logoutnetwork, so callers parse one format for both outcomes.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System;
using System.Collections.Generic;
using System.Linq;
using Facebook;
using UnityEngine.Networking;

public class WebServices : MonoBehaviour {
    /// <summary>
    /// Static flag that keeps only the first instance. That instance survives scene loads, and any
    /// later copy destroys its own GameObject in Awake.
    /// </summary>
    static bool isLoaded;
    public static WebServices instance;
    public GameData gameData;
    public UploadData upload;
    public FetchData fetch;
    public ScreenCast scrnCast;
    public DeviceIdentification DvcID;
    public ServerLog m_login;

    public string currentUserID;
    public string currentDeviceID;
    public string deviceUniqueIdentifier;
    public const string BaseURL = "https://api.example/prineria_api/index.php?tag=";
    public int currentVersionNumber;

    /// <summary>
    /// Holds the running silent request so it can be stopped. LoadDataSilent clears it once a
    /// response arrives.
    /// </summary>
    public IEnumerator loadSilentDataRoutine;
    /// <summary>
    /// Timeout state. LoadData sets it, and Update advances it with unscaled time, so a timeScale
    /// of 0 doesn't stop the clock.
    /// </summary>
    bool startServerCall;
    float mTime;

    /// <summary>
    /// Counts silent requests. It is used only in log lines.
    /// </summary>
    int calledApi;
    Text DisplayTxt;

    void Awake() {
        if (!isLoaded) {
            DontDestroyOnLoad(gameObject);
            isLoaded = true;
            instance = this;
        } else {
            Destroy(gameObject);
        }
    }

    public string GetDeviceidentifier() {
        return SystemInfo.deviceUniqueIdentifier;
    }

    void Start() {

        currentUserID = string.Empty;
        instance.gameData = new GameData();
        instance.fetch = new FetchData();
        instance.upload = new UploadData();
        instance.scrnCast = new ScreenCast();
        instance.DvcID = new DeviceIdentification();
        instance.m_login = new ServerLog();
    }
    static void ReloadObject() {
        // The static wrappers use this when instance is null. The new component's Awake runs
        // inside AddComponent, before instance is assigned here.
        GameObject go = new GameObject("WebServices");
        instance = go.AddComponent<WebServices>();
    }

    /// <summary>
    /// Must be run with StartCoroutine. It shows the loader during a plain GET and reports false on
    /// any error, true otherwise.
    /// </summary>
    public IEnumerator checkInternetConnection(Action<bool> action) {
        WWW www = new WWW("http://google.com");
        SceneLoader.instance.SetLoader(true);
        yield return www;
        SceneLoader.instance.SetLoader(false);
        if(www.error != null) {
            action(false);
        } else {
            action(true);
        }
    }

    public void StopLoadSilentData() {
        if(loadSilentDataRoutine != null) {
            StopCoroutine(loadSilentDataRoutine);
        }
    }

    /// <summary>
    /// Copies every dictionary pair into a form field. Keys and Values enumerate in the same order,
    /// so ElementAt(i) pairs them correctly. Starting a silent call stops any silent call already
    /// running.
    /// </summary>
    void call(string apiUrl, Dictionary<string, string> mData, Action<string> Callback, bool isSilent) {

        WWWForm mForm = new WWWForm();
        for(int i = 0; i < mData.Count; i++) {
            PrineRiaLog.LogError("{" + mData.Keys.ElementAt(i) + "," + mData.Values.ElementAt(i) + "}");
            mForm.AddField(mData.Keys.ElementAt(i), mData.Values.ElementAt(i));
        }

        if(!isSilent)
            StartCoroutine(LoadData(BaseURL + apiUrl, mForm, Callback));
        else {
            StopLoadSilentData();
            loadSilentDataRoutine = LoadDataSilent(BaseURL + apiUrl, mForm, Callback);
            StartCoroutine(loadSilentDataRoutine);
        }
    }

    void Update() {

        // Example: LoadData arms the clock at 0. If 20 unscaled seconds pass with no response,
        // StopAllCoroutines ends every request, including silent ones and connection checks, and
        // hides the loader.
        if(startServerCall) {
            mTime += Time.unscaledDeltaTime;
            if(mTime > 20) {
                StopAllCoroutines();
                SceneLoader.instance.SetLoader(false);
                startServerCall = false;
                mTime = 0;
                SceneLoader.instance.ShowPopupWithSingleOption("Operation Timed Out!", () => {
                    FbLogin.instance.LogOut();
                    FbLogin.instance.friendID.Clear();
                    FbLogin.instance.friendName.Clear();

                    // timeScale is reset before the second popup. After it is dismissed, the code
                    // reloads Splash unless Splash is already loaded and writes fixed values to
                    // the tutorial preferences.
                    Time.timeScale = 1;
                    SceneLoader.instance.ShowPopupWithSingleOptionIgnoringTimescale("You have been logged out from facebook due to network timeout!", () => {
                        if(Application.loadedLevelName != "Splash") {
                            SceneLoader.instance.LoadScene("Splash", true);
                        }
                        PlayerPrefs.SetInt("TutorialState", 12);
                        PlayerPrefs.SetInt("farmviewtutorial", 1);
                        PlayerPrefs.SetString("WeaponTutorial", "yes");
                        PlayerPrefs.SetInt("PenTutorial", 1);
                        PlayerPrefs.SetInt("HIDEOUTTUTORIAL", 1);
                        PlayerPrefs.SetInt("FRONTHITTUTORIAL", 1);
                        Time.timeScale = 1;
                    });
                });
            }
        }
    }

    /// <summary>
    /// The timeout clock is reset and armed before the yield and disarmed after it, so only a
    /// stalled request trips Update.
    /// </summary>
    IEnumerator LoadData(string mUrl, WWWForm mForm, Action<string> Callback) {

        WWW www = new WWW(mUrl, mForm);
        mTime = 0;
        startServerCall = true;
        SceneLoader.instance.SetLoader(true);
        Handheld.StartActivityIndicator();

        yield return www;

        SceneLoader.instance.SetLoader(false);
        startServerCall = false;
        mTime = 0;

        Handheld.StopActivityIndicator();
        if(www.error != null) {
            PrineRiaLog.Log(" WWW Error : " + www.error);
            if(Callback != null) {
                Callback(getErrorField());
            }
        } else {

            if(Callback != null) {
                Callback(www.text);
            }
        }
    }

    /// <summary>
    /// Plain GET with no loader, no activity indicator and no timeout.
    /// </summary>
    IEnumerator LoadDataWithoutForm(string mUrl, Action<string> Callback) {

        WWW www = new WWW(mUrl);

        yield return www;
        if(www.error != null) {
            PrineRiaLog.Log(" WWW Error : " + www.error);
            if(Callback != null) {
                Callback(getErrorField());
            }
        } else {

            if(Callback != null) {
                Callback(www.text);
            }
        }
    }

    /// <summary>
    /// Builds the error payload that every request method returns on failure.
    /// </summary>
    string getErrorField() {
        JSONObject data = new JSONObject();
        data.AddField("error", "logoutnetwork");
        return data.ToString();
    }

    /// <summary>
    /// Runs without the loader or the timeout, so a stalled silent request waits until it is
    /// stopped.
    /// </summary>
    IEnumerator LoadDataSilent(string mUrl, WWWForm mForm, Action<string> Callback) {
        WWW www = new WWW(mUrl, mForm);
        calledApi++;
        Debug.Log("calledapi asked = " + calledApi);

        yield return www;
        // Cleared before the callbacks, so a later StopLoadSilentData won't stop a finished
        // routine.
        loadSilentDataRoutine = null;

        Handheld.StopActivityIndicator();
        if(www.error != null) {
            PrineRiaLog.Log(" WWW Error : " + www.error + "index = " + calledApi);
            if(Callback != null) {
                Callback(getErrorField());
            }
        } else {
            if(Callback != null) {
                PrineRiaLog.Log(" no Error : " + www.text + "index = " + calledApi);
                Callback(www.text);
            }
        }
    }

    public void GetCurrentVersion(Action<string> Callback = null) {
        StartCoroutine(LoadDataWithoutForm(BaseURL + "dogetGameVersion", Callback));
    }

    /// <summary>
    /// Friend ids are joined with commas; for example, ["a","b","c"] becomes "a,b,c" and an empty
    /// list becomes "".
    /// </summary>
    public void GetLedearboardScore(string userId, string deviceId, List<string> friendIds, int penNo, Action<string> Callback = null) {
        UserData data = new UserData(friendIds.Count);
        data.friendIds = friendIds;
        string friendIdsJson = JsonUtility.ToJson(data);
        friendIdsJson = friendIdsJson.Substring(13);
        friendIdsJson = "{" + friendIdsJson;

        string friends = string.Empty;
        for(int i = 0; i < friendIds.Count; i++) {
            if(i < friendIds.Count - 1) {
                friends += friendIds[i] + ",";
            } else {
                friends += friendIds[i];
            }
        }

        Dictionary<string, string> mData = new Dictionary<string, string>();
        mData.Add("userId", userId);
        mData.Add("deviceId", deviceId);
        mData.Add("friendsIds", friends);
        // The server receives penNo - 1; for example, pen 3 is sent as "2".
        mData.Add("penNumber", (penNo - 1).ToString());

        foreach(string key in mData.Keys) {
            PrineRiaLog.Log("Keys are : " + key);
        }
        foreach(string value in mData.Values) {
            PrineRiaLog.Log("value is : " + value);
        }
        call("leaderBoard", mData, Callback, false);
    }

    void postServerData(string userId, string deviceId, GameData gData, Action<string> Callback, bool isSilent) {
        UserData user = new UserData(1);

        // The whole GameData is serialized with JsonUtility and sent as the token field.
        string token = JsonUtility.ToJson(gData);
        Dictionary<string, string> mData = new Dictionary<string, string>();
        mData.Add("facebookId", userId);
        mData.Add("deviceId", deviceId);
        mData.Add("token", token);
        instance.mDebbuger("postServerData Executed.. \n userId : " + userId + "\n token : " + token);
        foreach(string key in mData.Keys) {
            PrineRiaLog.Log("Keys are : " + key);
        }
        foreach(string value in mData.Values) {
            PrineRiaLog.Log("value is : " + value);
        }
        call("played_game_record_insert&", mData, Callback, isSilent);

    }

    void getServerData(List<string> frndId, string userId, string deviceId, GameData gData, Action<string> Callback) {
        UserData data = new UserData(frndId.Count);
        data.friendIds = frndId;
        string friendIdsJson = JsonUtility.ToJson(data);
        PrineRiaLog.Log("User data : " + friendIdsJson);
        Dictionary<string, string> mData = new Dictionary<string, string>();
        // The friend list, serialized as UserData JSON, goes under the userId key, and the
        // player's own id goes under facebookId.
        mData.Add("userId", friendIdsJson);
        mData.Add("facebookId", userId);
        mData.Add("deviceId", deviceId);
        call("played_game_record_display&", mData, Callback, false);
    }

    void serverlogin(string fbId, string deviceId, Action<string> Callback) {
        Dictionary<string, string> mData = new Dictionary<string, string>();
        mData.Add("facebookId", fbId);
        mData.Add("deviceId", deviceId);
        call("facebook_login&", mData, Callback, false);
    }

    /// <summary>
    /// Each static entry point recreates the host object if it is missing and then forwards to the
    /// instance method.
    /// </summary>
    public static void PostServerData(string userId, string deviceId, GameData gData, Action<string> Callback, bool isSilent = false) {
        if(instance == null) {
            ReloadObject();
        }
        instance.postServerData(userId, deviceId, gData, Callback, isSilent);
    }

    public static void GetServerData(List<string> frndId, string userId, string deviceId, GameData gData, Action<string> Callback) {

        if(instance == null) {
            ReloadObject();
        }
        instance.getServerData(frndId, userId, deviceId, gData, Callback);
    }

    public static void ServerLogin(string FbID, string DeviceID, Action<string> Callback) {
        if(instance == null) {
            ReloadObject();
        }
        instance.serverlogin(FbID, DeviceID, Callback);
    }

    public void mDebbuger(string Str) {
    }


    /// <summary>
    /// Shallow copy: the new array holds the same element references. LINQ throws
    /// ArgumentNullException if sourceArray is null.
    /// </summary>
    public static void CopyArray<T>(T[] sourceArray, out T[] targetArray) {
        targetArray = sourceArray.Select(x => x).ToArray();
    }

    public static void CopyList<T>(List<T> sourceArray, out List<T> targetArray) {
        targetArray = sourceArray.Select(x => x).ToList();
    }

}
