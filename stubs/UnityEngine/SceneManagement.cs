// Stand-in for UnityEngine.SceneManagement and AsyncOperation (the Unity engine is not here). Scene
// files are not here either: a load asks the host's scene builder (UnityStandIn.Engine.SceneBuilder)
// for the scene's root objects. A load takes effect at the end of the frame, as in Unity.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;

namespace UnityEngine
{
    public class AsyncOperation : YieldInstruction
    {
        internal bool done;
        internal AsyncOperation(bool done) { this.done = done; }
        public AsyncOperation() { }
        public bool isDone { get { return done; } }
        public float progress { get { return done ? 1f : 0.9f; } }
        public event Action<AsyncOperation> completed;
        internal void Complete() { done = true; completed?.Invoke(this); }
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single = 0, Additive = 1 }

    public struct Scene
    {
        readonly string sceneName;
        internal Scene(string name) { sceneName = name; }
        public string name { get { return sceneName; } }
        /// <summary>A scene is valid while it is loaded or loading, as in Unity; an unloaded one is not.</summary>
        public bool IsValid() { string n = sceneName; return n != null && (SceneManager.loaded.Contains(n) || SceneManager.queued.Any(q => q.name == n)); }
        public bool isLoaded { get { return sceneName != null && SceneManager.loaded.Contains(sceneName); } }
        /// <summary>
        /// Always built from the name under Assets/Scenes here, whatever the scene is; Unity gives
        /// the scene asset's real path.
        /// </summary>
        public string path { get { return "Assets/Scenes/" + sceneName + ".unity"; } }
        public void GetRootGameObjects(List<GameObject> rootGameObjects) { rootGameObjects.Clear(); rootGameObjects.AddRange(GetRootGameObjects()); }
        public GameObject[] GetRootGameObjects()
        {
            string n = sceneName;
            return UnityStandIn.Engine.Roots().Where(g => g.scene.name == n || (!g.dontDestroy && n == SceneManager.GetActiveScene().name)).ToArray();
        }
        public static bool operator ==(Scene a, Scene b) { return a.sceneName == b.sceneName; }
        public static bool operator !=(Scene a, Scene b) { return a.sceneName != b.sceneName; }
        public override bool Equals(object o) { return o is Scene s && s == this; }
        public override int GetHashCode() { return sceneName?.GetHashCode() ?? 0; }
    }

    public static class SceneManager
    {
        internal static readonly List<string> loaded = new List<string>();
        internal static readonly List<(string name, LoadSceneMode mode, AsyncOperation op)> queued = new List<(string, LoadSceneMode, AsyncOperation)>();
        static string active = "";

        public static event UnityAction<Scene> sceneUnloaded;
        public static event UnityAction<Scene, Scene> activeSceneChanged;

        public static int sceneCount { get { return loaded.Count; } }

        public static Scene GetActiveScene() { return new Scene(active); }

        public static Scene GetSceneAt(int index) { return new Scene(loaded[index]); }

        public static Scene GetSceneByName(string name) { return loaded.Contains(name) ? new Scene(name) : default(Scene); }

        public static bool SetActiveScene(Scene scene)
        {
            if (!loaded.Contains(scene.name)) return false;
            Scene old = GetActiveScene();
            active = scene.name;
            activeSceneChanged?.Invoke(old, scene);
            return true;
        }

        public static void LoadScene(string name) { LoadScene(name, LoadSceneMode.Single); }

        public static void LoadScene(string name, LoadSceneMode mode) { queued.Add((name, mode, new AsyncOperation())); }

        public static AsyncOperation LoadSceneAsync(string name) { return LoadSceneAsync(name, LoadSceneMode.Single); }

        public static AsyncOperation LoadSceneAsync(string name, LoadSceneMode mode)
        {
            var op = new AsyncOperation();
            queued.Add((name, mode, op));
            return op;
        }

        public static AsyncOperation UnloadSceneAsync(string name)
        {
            var op = new AsyncOperation();
            // The scene is unloaded and the operation completed before it is returned, so
            // completed handlers added afterwards never run here; in Unity unloading finishes over
            // later frames, and a handler added after completion is still called.
            Unload(name);
            op.Complete();
            return op;
        }

        public static AsyncOperation UnloadSceneAsync(Scene scene) { return UnloadSceneAsync(scene.name); }

        public static bool UnloadScene(string name) { bool was = loaded.Contains(name); Unload(name); return was; }

        static void Unload(string name)
        {
            if (!loaded.Remove(name)) return;
            foreach (var g in UnityStandIn.Engine.Roots().Where(g => g.sceneName == name && !g.dontDestroy).ToList()) UnityStandIn.Engine.DestroyNow(g);
            sceneUnloaded?.Invoke(new Scene(name));
        }

        /// <summary>Loads a scene now: the host's start, and the end of a frame in which a load was asked.</summary>
        public static void LoadNow(string name, LoadSceneMode mode)
        {
            Console.Out.WriteLine("[scene] " + name + (mode == LoadSceneMode.Additive ? " (additive)" : ""));
            if (mode == LoadSceneMode.Single)
            {
                foreach (var s in loaded.ToList()) sceneUnloaded?.Invoke(new Scene(s));
                loaded.Clear();
                UnityStandIn.Engine.UnloadSceneObjects();
                Time.levelLoadTime = Time.time;
            }
            loaded.Add(name);
            Scene old = GetActiveScene();
            if (mode == LoadSceneMode.Single) active = name;
            string previous = GameObject.loadingScene;
            GameObject.loadingScene = name;
            try { UnityStandIn.Engine.BuildScene(name); }
            finally { GameObject.loadingScene = previous; }
            if (mode == LoadSceneMode.Single) activeSceneChanged?.Invoke(old, GetActiveScene());
        }

        internal static void FinishLoads()
        {
            while (queued.Count > 0)
            {
                var q = queued[0];
                queued.RemoveAt(0);
                LoadNow(q.name, q.mode);
                q.op.Complete();
            }
        }
    }
}
