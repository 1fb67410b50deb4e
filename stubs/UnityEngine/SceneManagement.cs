// Engine stand-in: scene switching. Scenes hold nothing (no engine scene is written): loading one
// destroys the objects of the scene being left, except those kept by DontDestroyOnLoad, makes it
// the active scene and raises sceneLoaded.
using System;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public class AsyncOperation : YieldInstruction
    {
        internal string sceneName;
        internal bool done;
        internal float progressValue;

        public bool isDone { get { return done; } }
        public float progress { get { return progressValue; } }
        public bool allowSceneActivation { get; set; } = true;

        internal void Complete()
        {
            done = true;
            progressValue = 1f;
        }
    }

    public enum RuntimePlatform { WindowsEditor, OSXEditor, LinuxPlayer, Android, IPhonePlayer }

    public static class Application
    {
        public static bool isShowingSplashScreen { get { return false; } }
        public static bool isLoadingLevel { get { return SceneManager.IsLoading; } }
        public static string loadedLevelName { get { return SceneManager.activeSceneName; } }
        public static string persistentDataPath { get { return EngineHost.DataFolder; } }
        public static string dataPath
        {
            get
            {
                string p = System.IO.Path.Combine(EngineHost.DataFolder, "Data");
                System.IO.Directory.CreateDirectory(p);
                return p;
            }
        }
        /// <summary>The device the game runs on; the host may set EngineHost.Platform.</summary>
        public static RuntimePlatform platform { get { return EngineHost.Platform; } }
        public static int targetFrameRate { get; set; } = -1;

        public static void OpenURL(string url)
        {
            EngineHost.OpenedUrls.Add(url);
            Debug.Log("OpenURL: " + url);
        }

        public static void Quit() { EngineHost.QuitRequested = true; }

        /// <summary>Nothing is rendered: the screenshot is a blank placeholder file.</summary>
        public static void CaptureScreenshot(string filename)
        {
            string path = System.IO.Path.IsPathRooted(filename) ? filename : System.IO.Path.Combine(persistentDataPath, filename);
            System.IO.File.WriteAllBytes(path, new byte[0]);
        }
    }

    /// <summary>The Android Java bridge. There is no Java VM on this host, so, as the engine does
    /// off Android, creating one throws.</summary>
    public class AndroidJavaObject
    {
        public AndroidJavaObject(string className, params object[] args)
        {
            throw new Exception("AndroidJavaObject is not supported on this platform (" + className + ")");
        }

        public T Call<T>(string methodName, params object[] args) { return default(T); }
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public struct Scene
    {
        internal string sceneName;
        public string name { get { return sceneName; } }
    }

    public static class SceneManager
    {
        internal static string activeSceneName = "Startup";
        static string pendingScene;
        static readonly List<AsyncOperation> operations = new List<AsyncOperation>();

        internal static void Reset(string firstScene)
        {
            activeSceneName = firstScene;
            pendingScene = null;
            operations.Clear();
            sceneLoaded = null;
        }

        public static event UnityEngine.Events.UnityAction<Scene, LoadSceneMode> sceneLoaded;

        internal static bool IsLoading { get { return pendingScene != null || operations.Count > 0; } }

        public static Scene GetActiveScene() { return new Scene { sceneName = activeSceneName }; }

        /// <summary>Only the active scene is loaded; others answer as not loaded.</summary>
        public static Scene GetSceneByName(string name) { return new Scene { sceneName = name }; }

        public static void LoadScene(string sceneName) { pendingScene = sceneName; }

        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            AsyncOperation op = new AsyncOperation { sceneName = sceneName };
            operations.Add(op);
            return op;
        }

        /// <summary>A scene asked for by LoadScene becomes active at the start of the next frame.</summary>
        internal static void ActivatePending()
        {
            if (pendingScene == null) return;
            string s = pendingScene;
            pendingScene = null;
            Activate(s);
        }

        /// <summary>Async loads read their (empty) scene in one frame, stop at 0.9 while activation
        /// is held, then activate.</summary>
        internal static void UpdateOperations()
        {
            foreach (AsyncOperation op in operations.ToArray())
            {
                if (op.progressValue < 0.9f)
                {
                    op.progressValue = 0.9f;
                    continue;
                }
                if (!op.allowSceneActivation) continue;
                operations.Remove(op);
                Activate(op.sceneName);
                op.Complete();
            }
        }

        static void Activate(string sceneName)
        {
            EngineHost.UnloadScene();
            activeSceneName = sceneName;
            Debug.Log("Scene '" + sceneName + "' loaded");
            if (sceneLoaded != null) sceneLoaded(GetActiveScene(), LoadSceneMode.Single);
        }
    }
}

namespace UnityEngine.Rendering
{
    // Imported by AppStartup; nothing in it is used.
    internal static class NamespaceMarker { }
}
