// Issue 3: Facebook sign-in (J27), cloud save, leaderboard and version check against the server
// stand-in (J28), save-data encryption and the data folder (J29).
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text.Json;
using System.Threading;
using DG.Tweening;
using Facebook.Unity;
using Md5_Crypto;
using Md5_Exceptions;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Each test calls Build, which starts its own game server and points the web settings at it;
/// Dispose undoes both.
/// </summary>
public class FacebookCloudSaveTests : World
{
    /// <summary>
    /// The value each environment setting had before this test first changed it, null when it was
    /// unset.
    /// </summary>
    readonly Dictionary<string, string> savedSettings = new Dictionary<string, string>();
    GameServer server;
    WebServices web;
    FbLogin fb;
    HomeUIManager home;
    SceneLoader loader;
    Text fbLabel, popupMessage, coinLabel;
    Button ok;

    public override void Dispose()
    {
        try
        {
            // The server is stopped and the settings are put back before base.Dispose, which the
            // finally runs even if one of them throws; a saved null removes the setting again.
            if (server != null) server.Stop();
            foreach (KeyValuePair<string, string> s in savedSettings) Environment.SetEnvironmentVariable(s.Key, s.Value);
        }
        finally { base.Dispose(); }
    }

    void Setting(string name, string value)
    {
        // Only the first change of a name is recorded. When a test later points http_proxy at a
        // closed port, after Build has already pointed it at the server, the value from before the
        // test is still the one restored.
        if (!savedSettings.ContainsKey(name)) savedSettings[name] = Environment.GetEnvironmentVariable(name);
        Environment.SetEnvironmentVariable(name, value);
    }

    /// <summary>The Splash scene's persistent parts (scene loader with its popup, web services with
    /// the Facebook log-in), its "FB" button, and the home screen's sign-in handler; the server
    /// stand-in runs and the web requests go to it. Signed in as the given Facebook user, if any.</summary>
    void Build(string facebookUser)
    {
        EngineHost.Reset("Splash");
        server = new GameServer();
        // Port is read only after Start, so the proxy setting names the port the server actually
        // listens on.
        server.Start(0);
        // WWW builds a new HttpClient whenever http_proxy or WWW_ROOT_CERT differ from the values
        // its current one was made with, so every later request goes through this server and
        // trusts its root.
        Setting("http_proxy", "http://127.0.0.1:" + server.Port);
        string root = Path.Combine(EngineHost.DataFolder, "game-server-root.pem");
        File.WriteAllText(root, GameServer.RootCertificatePem);
        Setting("WWW_ROOT_CERT", root);
        // A null user clears both Facebook settings; with them cleared, the sign-in in the
        // cancelled sign-in test ends in the error popup.
        Setting("FB_USER_ID", facebookUser);
        Setting("FB_USER_NAME", facebookUser == null ? null : "Daisy Farmer");

        GameObject sl = new GameObject("SceneLoader");
        loader = sl.AddComponent<SceneLoader>();
        Transform cover = new GameObject("Cover").transform;
        cover.SetParent(sl.transform);
        cover.gameObject.AddComponent<CanvasGroup>();
        loader.thisAnimation = cover.gameObject.AddComponent<DOTweenAnimation>();
        loader.loaderAnimation = Part<DOTweenAnimation>("Loader", sl.transform);
        loader.loadingRotator = Part<DOTweenAnimation>("Rotator", sl.transform);
        loader.loadingScaler = Part<DOTweenAnimation>("Scaler", sl.transform);
        loader.Popup = Part<DOTweenAnimation>("Popup", sl.transform);
        loader.popupScaleAnimation = loader.Popup;
        loader.PopupMessage = Part<Text>("Message", loader.Popup.transform);
        loader.SingleOption = new GameObject("Single");
        loader.SingleOption.transform.SetParent(loader.Popup.transform);
        ok = Part<Button>("Ok", loader.SingleOption.transform);
        ok.onClick.AddListener(loader.OnOkPressed);
        loader.OkSingleText = Part<Text>("Text", ok.transform);
        loader.DoubleOption = new GameObject("Double");
        loader.DoubleOption.transform.SetParent(loader.Popup.transform);
        // Kept so Popup can wait on the popup's text and PressOk can clear it.
        popupMessage = loader.PopupMessage;

        GameObject fbButton = new GameObject("FB");
        fbLabel = Part<Text>("Label", fbButton.transform);
        GameObject services = new GameObject("WebServices");
        web = services.AddComponent<WebServices>();
        fb = services.AddComponent<FbLogin>();
        fb.FbLoginButton = fbButton;

        // Only the sign-in handler of the home screen runs here (its menu part is another issue's).
        GameObject homeScreen = new GameObject("Home");
        homeScreen.SetActive(false);
        home = homeScreen.AddComponent<HomeUIManager>();
        // Read back after a restore, where the coins from the server must show as "750".
        coinLabel = home.Coin = new GameObject("Coins").AddComponent<Text>();
        // The first test reads web.currentDeviceID right after Build, so by the end of this frame
        // it must already hold the device id.
        EngineHost.Step(0.02f);
    }

    /// <summary>
    /// Makes a named child object under parent and returns the component of type T added to it.
    /// </summary>
    static T Part<T>(string name, Transform parent) where T : Component
    {
        GameObject go = new GameObject(name);
        go.transform.SetParent(parent);
        return go.AddComponent<T>();
    }

    /// <summary>Runs frames until the condition holds, giving the server real time to answer.</summary>
    static bool Until(Func<bool> condition, float seconds = 10f)
    {
        // The condition is checked before the sleep, so no real time is spent once it holds; each
        // failed frame waits 5 ms of wall-clock time for the answer to arrive.
        return EngineHost.RunUntil(() =>
        {
            if (condition()) return true;
            Thread.Sleep(5);
            return false;
        }, seconds);
    }

    string Popup(string message)
    {
        // Waits for an exact match; on a timeout the message gives both the expected text and what
        // the popup shows.
        Assert.True(Until(() => popupMessage.text == message), "popup \"" + message + "\" not shown; shows \"" + popupMessage.text + "\"");
        return message;
    }

    void PressOk()
    {
        // Clearing the text first makes the next Popup call wait for a fresh message, even one
        // equal to the last; the timeout test needs this for its two popups in a row.
        popupMessage.text = "";
        Assert.True(EngineHost.Click(ok));
    }

    /// <summary>The home screen's Facebook button for a new player: local progress goes to the server.</summary>
    void FirstSignIn()
    {
        home.LoginWithFacebook();
        Popup("Successfully logged in..");
        PressOk();
    }

    // ---- J27 ------------------------------------------------------------------------------

    [Fact]
    public void SignInHandsTheUserIdToWebServicesAndFetchesTheProfile()
    {
        Build("1001");
        Assert.Equal(SystemInfo.deviceUniqueIdentifier, web.currentDeviceID);

        // Null until the callback runs, so Until can wait for either outcome before the result is
        // checked.
        bool? signedIn = null;
        fb.Login(success => signedIn = success);
        Assert.True(Until(() => signedIn != null));

        Assert.True(signedIn.Value);
        Assert.True(FB.IsLoggedIn);
        Assert.Equal("1001", web.currentUserID);
        Assert.Equal("Logged In", fbLabel.text);

        List<string> ids = null, names = null;
        fb.SendQuery((i, n) => { ids = i; names = n; });
        Assert.True(Until(() => ids != null));
        Assert.Equal(new[] { "1001" }, ids);
        Assert.Equal(new[] { "Daisy Farmer" }, names);

        // Signed out before the friends are asked for: the failed request still hands on the player.
        ids = null;
        fb.SendQuery((i, n) => ids = i);
        FB.LogOut();
        Assert.True(Until(() => ids != null));
        Assert.Equal(new[] { "1001" }, ids);
    }

    [Fact]
    public void ACancelledSignInLeavesTheGameLoggedOut()
    {
        Build(null);
        // Set beforehand, so the last check shows that a failed sign-in leaves the label as it
        // was.
        fbLabel.text = "FB Login";

        home.LoginWithFacebook();

        Popup("Some error occured while log in!");
        Assert.False(FB.IsLoggedIn);
        Assert.Equal("", web.currentUserID);
        Assert.Equal("FB Login", fbLabel.text);
    }

    // ---- J28 ------------------------------------------------------------------------------

    [Fact]
    public void ANewPlayersProgressIsSavedAndComesBackAfterAReinstall()
    {
        Build("1001");
        // Local progress made before the first sign-in; FirstSignIn uploads it, and each of these
        // values is checked again after the reinstall.
        PlayerPrefs.SetInt("Coin", 750);
        PlayerPrefs.SetInt("SkateLvl", 2);
        PlayerPrefs.SetInt("BestScore1", 38);
        PlayerPrefs.SetInt("BestScore20", 95);
        PenUnlockingManager.instance.penLevel = 3;
        FirstSignIn();
        Assert.True(server.Tunnels > 0, "the requests went over TLS");

        // The same player on a reinstalled game: nothing is kept on the phone.
        fb.LogOut();
        // PlayerPrefs are wiped and the pen and weapon data set up afresh, as a new install would
        // have them.
        PlayerPrefs.DeleteAll();
        PenUnlockingManager.instance.Init();
        WeaponsStatus.initWeaponStatusClass();
        // The server's version is one ahead of the game's, so this sign-in ends in the update
        // popup instead of the success one; the checks after that popup see the restored data.
        web.currentVersionNumber = 7;
        server.VersionNumber = 8;

        home.LoginWithFacebook();
        Popup("New update available! Please Update");

        Assert.Equal(750, PlayerPrefs.GetInt("Coin"));
        Assert.Equal("750", coinLabel.text);
        Assert.Equal(2, PlayerPrefs.GetInt("SkateLvl"));
        Assert.Equal(38, PlayerPrefs.GetInt("BestScore1"));
        Assert.Equal(95, PlayerPrefs.GetInt("BestScore20"));
        Assert.Equal(3, PenUnlockingManager.instance.penLevel);
        Assert.Equal(2, PenUnlockingManager.instance.maxUnlockedPen);
        Assert.Equal(12, PlayerPrefs.GetInt("TutorialState"));
        // The friend list is filled by a later request, so it is waited for rather than read at
        // once.
        Assert.True(Until(() => fb.friendName.Count == 1));
        Assert.Equal("Daisy Farmer", fb.friendName[0]);

        PressOk();
        Assert.Contains(EngineHost.OpenedUrls, url => url.StartsWith("https://play.google.com/store/apps/details"));
    }

    [Fact]
    public void TheLeaderboardRanksTheBestTimesASceneChangeUploads()
    {
        Build("1001");
        FirstSignIn();
        string device = web.GetDeviceidentifier();
        // The friend's times are 30 for pen 1 and 0 for pen 2; a 0 is left off the board, so pen 2
        // lists only this player.
        GameData friend = new GameData { penTime = new List<float> { 30f, 0f } };
        string saved = null;
        WebServices.PostServerData("2002", "friends-phone", friend, answer => saved = answer);
        Assert.True(Until(() => saved != null));

        PlayerPrefs.SetInt("BestScore1", 38);
        PlayerPrefs.SetInt("BestScore2", 41);
        // Loading Map starts web.loadSilentDataRoutine. Waiting for it to start and then to end
        // makes sure BestScore1 = 38 and BestScore2 = 41 are saved before the board is asked for.
        SceneManager.LoadScene("Map");
        Assert.True(Until(() => web.loadSilentDataRoutine != null));
        Assert.True(Until(() => web.loadSilentDataRoutine == null));

        string[] Board(int pen)
        {
            string answer = null;
            web.GetLedearboardScore("1001", device, new List<string> { "1001", "2002" }, pen, a => answer = a);
            Assert.True(Until(() => answer != null));
            // The answer is read twice: JsonUtility for its error code, which must be 0, and
            // JsonDocument for the rows in the order the server sent them.
            Assert.Equal(0, JsonUtility.FromJson<LeaderboardData>(answer).error);
            List<string> rows = new List<string>();
            foreach (JsonElement row in JsonDocument.Parse(answer).RootElement.GetProperty("data").EnumerateArray())
                rows.Add(row.GetProperty("facebookId").GetString() + ":" + row.GetProperty("penTime").GetDouble());
            return rows.ToArray();
        }
        // Pen 1 ranks the lower time first: the friend's 30 ahead of this player's 38.
        Assert.Equal(new[] { "2002:30", "1001:38" }, Board(1));
        Assert.Equal(new[] { "1001:41" }, Board(2));
    }

    [Fact]
    public void ASaveFromAPhoneTheAccountHasMovedFromLogsItOutAndClearsIt()
    {
        Build("1001");
        FirstSignIn();
        PlayerPrefs.SetInt("BestScore1", 38);

        string elsewhere = null;
        // The same Facebook id signs in from "another-phone"; the Map load below then saves from
        // this phone's device id.
        WebServices.ServerLogin("1001", "another-phone", answer => elsewhere = answer);
        Assert.True(Until(() => elsewhere != null));

        SceneManager.LoadScene("Map");
        Popup("You have been logged out from facebook!");
        Assert.False(FB.IsLoggedIn);

        PressOk();
        Assert.False(PlayerPrefs.HasKey("BestScore1"));
        Assert.Equal(12, PlayerPrefs.GetInt("TutorialState"));
        Assert.True(EngineHost.RunUntil(() => SceneManager.GetActiveScene().name == "Splash", 5f));
    }

    [Fact]
    public void AnUnreachableServerGivesTheLogoutNetworkAnswerAndLogsOut()
    {
        Build("1001");
        // A listener opened and stopped at once leaves a loopback port with nothing listening, so
        // every request through that proxy fails to connect.
        TcpListener closed = new TcpListener(IPAddress.Loopback, 0);
        closed.Start();
        Setting("http_proxy", "http://127.0.0.1:" + ((IPEndPoint)closed.LocalEndpoint).Port);
        closed.Stop();

        List<string> answers = new List<string>();
        web.GetCurrentVersion(answers.Add);
        WebServices.PostServerData("1001", "phone", new GameData(), answers.Add, true);
        Assert.True(Until(() => answers.Count == 2));
        Assert.All(answers, a => Assert.Equal("{\"error\":\"logoutnetwork\"}", a));

        home.LoginWithFacebook();
        Popup("Logged out due to no connectivity!");
        Assert.False(FB.IsLoggedIn);
        PressOk();
        Assert.Equal("yes", PlayerPrefs.GetString("WeaponTutorial"));
    }

    [Fact]
    public void AServerThatDoesNotAnswerIn20SecondsLogsThePlayerOut()
    {
        Build("1001");
        // This listener stays open but never answers, so a request connects and then waits; only
        // the game's own 20-second limit ends it.
        TcpListener silent = new TcpListener(IPAddress.Loopback, 0);
        silent.Start();
        try
        {
            Setting("http_proxy", "http://127.0.0.1:" + ((IPEndPoint)silent.LocalEndpoint).Port);
            home.LoginWithFacebook();
            Assert.True(Until(() => FB.IsLoggedIn));
            // 19 seconds of game time is not yet enough for the time-out popup; the Popup call
            // then runs frames past 20 seconds.
            EngineHost.Advance(19f);
            Assert.True(string.IsNullOrEmpty(popupMessage.text));

            Popup("Operation Timed Out!");
            PressOk();
            Assert.False(FB.IsLoggedIn);
            Popup("You have been logged out from facebook due to network timeout!");
            EngineHost.Advance(2f);
            PressOk();
            Assert.True(Until(() => PlayerPrefs.GetInt("TutorialState") == 12));
        }
        finally { silent.Stop(); }
    }

    // ---- J29 ------------------------------------------------------------------------------

    [Theory]
    [InlineData(true, "ABC")]
    [InlineData(false, "0123456789abcdefABCDEFGH")]
    public void EncryptThenDecryptWithTheSameKeyGivesTheTextBack(bool useHashing, string key)
    {
        string text = "{\"Coin\":750,\"BestScore1\":38}";
        // Without hashing, the key is used as it stands: the 24-character key here works, while
        // "ABC" unhashed fails in the next test; with hashing, the short key works.
        string cipher = MD5Crypt.Encrypt(text, key, useHashing);
        Assert.NotEqual(text, cipher);
        Assert.Equal(text, MD5Crypt.Decrypt(cipher, key, useHashing));
    }

    [Fact]
    public void AnUnusableKeyOrCipherTextThrowsEncryptionExceptionWithItsCode()
    {
        string cipher = MD5Crypt.Encrypt("{\"Coin\":750}", "ABC", true);

        Assert.StartsWith("EncryptionFailure", Assert.Throws<EncryptionException>(() => MD5Crypt.Encrypt("{}", "ABC", false)).Message);
        Assert.StartsWith("DecryptionFailure", Assert.Throws<EncryptionException>(() => MD5Crypt.Decrypt(cipher, "XYZ", true)).Message);
        // Dropping the first four characters damages the cipher text, which fails the same way as
        // a wrong key.
        Assert.StartsWith("DecryptionFailure", Assert.Throws<EncryptionException>(() => MD5Crypt.Decrypt(cipher.Substring(4), "ABC", true)).Message);
    }

    [Fact]
    public void ScreenshotsGoToTheDataFolderUnderTheDataPath()
    {
        // The platform is set before Build, so the data folder is made under persistentDataPath as
        // on an Android phone.
        EngineHost.Platform = RuntimePlatform.Android;
        Build(null);
        string folder = Path.Combine(Application.persistentDataPath, "PrineRia_Data");
        Assert.True(Directory.Exists(folder));

        web.scrnCast.TakeScreenShot();
        Assert.True(File.Exists(Path.Combine(folder, "Screenshot_1.png")));
    }
}
