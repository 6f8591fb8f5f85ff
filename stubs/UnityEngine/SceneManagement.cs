// Stand-in for the Unity engine's scene loading: a load happens at the end of the frame, through the host's builder.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    public enum LoadSceneMode
    {
        Single,
        Additive
    }

    public static class SceneManager
    {
        private static Scene _active;
        private static AsyncOperation _pending;

        public static event Action<Scene, LoadSceneMode> sceneLoaded;

        public static Scene GetActiveScene() => _active;

        public static void LoadScene(string sceneName) => LoadSceneAsync(sceneName);

        public static AsyncOperation LoadSceneAsync(string sceneName) => _pending = new AsyncOperation { sceneName = sceneName };

        // All but the DontDestroyOnLoad objects go, and OnDestroy runs on them; the builder makes the new ones; Awake runs; sceneLoaded is raised.
        internal static void Flush()
        {
            AsyncOperation load = _pending;
            if (load == null || !load.allowSceneActivation) return;
            _pending = null;
            List<GameObject> gone = GameObject.all.FindAll(g => !g.transform.root.gameObject.keep);
            GameObject.all.RemoveAll(gone.Contains);
            Engine.Unload(gone);
            if (Engine.scenes.TryGetValue(load.sceneName, out Action build)) build();
            Engine.Awake();
            load.isDone = true;
            _active = new Scene { name = load.sceneName };
            sceneLoaded?.Invoke(_active, LoadSceneMode.Single);
        }

        internal static void Reset()
        {
            _pending = null;
            _active = default;
            sceneLoaded = null;
        }
    }
}
