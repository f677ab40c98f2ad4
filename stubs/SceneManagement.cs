// Stand-in for Unity's scene loading (UnityEngine.SceneManagement): LoadScene(name) ends the frame,
// destroys every object not kept by DontDestroyOnLoad and builds the named scene through the builder
// that the host registered for it.
using System;
using System.Collections.Generic;
using StandIn;

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
        static string pending;

        /// <summary>Names a scene and the code that builds it, as Unity's build settings list scenes.</summary>
        public static void Register(string name, Action builder) => builders[name] = builder;

        public static void LoadScene(string sceneName)
        {
            if (!builders.ContainsKey(sceneName)) throw new ArgumentException("Scene '" + sceneName + "' is not in the build settings.");
            pending = sceneName;
        }

        /// <summary>Loads the scene asked for during the last frame.</summary>
        internal static void LoadPending()
        {
            if (pending == null) return;
            string name = pending;
            pending = null;
            Engine.Unload();
            Engine.Build(builders[name]);
        }

        internal static void Forget() => pending = null;
    }
}
