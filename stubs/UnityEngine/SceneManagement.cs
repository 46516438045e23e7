// Stand-in for UnityEngine.SceneManagement: there are no scene files; the start program registers,
// for each build index, the code that makes that scene's root objects.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public struct Scene
    {
        public int buildIndex { get; internal set; }
        public string name { get; internal set; }
        public bool IsValid() => name != null;
        internal static Scene DontDestroyOnLoadScene => new Scene { buildIndex = -1, name = "DontDestroyOnLoad" };
        public static bool operator ==(Scene a, Scene b) => a.buildIndex == b.buildIndex && a.name == b.name;
        public static bool operator !=(Scene a, Scene b) => !(a == b);
        public override bool Equals(object o) => o is Scene s && s == this;
        public override int GetHashCode() => buildIndex;
    }

    public static class SceneManager
    {
        static Scene active = new Scene { buildIndex = 0, name = "Scene0" };
        static (int index, AsyncOperation op, int frames)? pending;
        /// <summary>Frames an async load takes, its progress rising meanwhile, as a real load is spread over frames.</summary>
        const int AsyncLoadFrames = 5;

        /// <summary>What each scene holds: build index to the code that makes its root objects (set by the start program).</summary>
        public static readonly Dictionary<int, Action> SceneBuilders = new Dictionary<int, Action>();
        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

        public static Scene GetActiveScene() => active;
        internal static bool LoadPending => pending != null;

        public static void LoadScene(int sceneBuildIndex)
        {
            pending = (sceneBuildIndex, new AsyncOperation(), 0);
        }

        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex)
        {
            var op = new AsyncOperation();
            pending = (sceneBuildIndex, op, AsyncLoadFrames);
            return op;
        }

        /// <summary>Makes the boot scene: the first scene, built before the first frame.</summary>
        public static void StartScene(int index)
        {
            active = new Scene { buildIndex = index, name = "Scene" + index };
            Build(index);
        }

        internal static void ProcessPendingLoad()
        {
            if (pending == null) return;
            var (index, op, frames) = pending.Value;
            if (frames > 0)
            {
                pending = (index, op, frames - 1);
                op.progress = 0.9f * (AsyncLoadFrames - frames + 1) / AsyncLoadFrames;
                return;
            }
            pending = null;
            foreach (var root in EngineLoop.RootObjects().ToList())
                if (root.scene.buildIndex != -1) EngineLoop.DestroyNow(root);
            active = new Scene { buildIndex = index, name = "Scene" + index };
            Build(index);
            op.progress = 1f;
            op.isDone = true;
            Debug.Log("[Scene] loaded scene " + index);
            sceneLoaded?.Invoke(active, LoadSceneMode.Single);
        }

        static void Build(int index)
        {
            if (SceneBuilders.TryGetValue(index, out var build)) build();
        }

        internal static void Reset()
        {
            pending = null;
            sceneLoaded = null;
            active = new Scene { buildIndex = 0, name = "Scene0" };
        }
    }
}
