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
        public event Action<AsyncOperation> completed;

        internal void Complete()
        {
            done = true;
            progressValue = 1f;
            if (completed != null) completed(this);
        }
    }

    public static class Application
    {
        public static bool isShowingSplashScreen { get { return false; } }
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
        }

        public static Scene GetActiveScene() { return new Scene { sceneName = activeSceneName }; }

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
        }
    }
}

namespace UnityEngine.Rendering
{
    // Imported by AppStartup; nothing in it is used.
    internal static class NamespaceMarker { }
}
