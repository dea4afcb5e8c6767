// Stand-in for Unity's scene loading (UnityEngine.SceneManagement). Scene files are not read: on
// sceneLoaded the host builds the scene's objects, which wake once the handlers return. A plain
// replacement; not Unity's code.
using System;
using System.Linq;

namespace UnityEngine
{
    public class AsyncOperation
    {
        internal int sceneBuildIndex;
        public float progress;
        public bool isDone;
        public bool allowSceneActivation = true;
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public struct Scene
    {
        public int buildIndex;
        public string name => buildIndex < SceneManager.scenesInBuild.Length ? SceneManager.scenesInBuild[buildIndex] : string.Empty;
    }

    public static class SceneManager
    {
        /// <summary>The names of the scenes by build index, as the build settings list them.</summary>
        public static string[] scenesInBuild = new string[0];
        public static event Action<Scene, LoadSceneMode> sceneLoaded;
        static Scene active;
        static AsyncOperation pending;

        public static Scene GetActiveScene() => active;

        /// <summary>Loads over a few frames; progress waits at 0.9 while activation is not allowed.</summary>
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex) =>
            pending = new AsyncOperation { sceneBuildIndex = sceneBuildIndex };

        /// <summary>Unloads what DontDestroyOnLoad did not keep, then builds and wakes the scene now.</summary>
        public static void LoadScene(int sceneBuildIndex)
        {
            foreach (var root in Host.objects.Where(g => g.transform.parent == null && !g.kept).ToList())
                Object.Destroy(root);
            active = new Scene { buildIndex = sceneBuildIndex };
            int first = Host.objects.Count;
            Host.loading = true;
            try { sceneLoaded?.Invoke(active, LoadSceneMode.Single); }
            finally { Host.loading = false; }
            foreach (var root in Host.objects.Skip(first).Where(g => g.transform.parent == null && g.activeSelf).ToList())
                root.Changed(true);
        }

        internal static void Tick()
        {
            var op = pending;
            if (op == null) return;
            if (op.progress < 0.9f) op.progress = Math.Min(0.9f, op.progress + 0.3f);
            else if (op.allowSceneActivation)
            {
                pending = null;
                LoadScene(op.sceneBuildIndex);
                op.progress = 1;
                op.isDone = true;
            }
        }

        internal static void Clear()
        {
            sceneLoaded = null;
            pending = null;
            active = default;
        }
    }
}
