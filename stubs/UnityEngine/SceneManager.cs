// Stand-in for UnityEngine.SceneManagement (SceneManager, Scene, LoadSceneMode) (Unity engine): loads the scenes the host registered with StandIn.Engine.RegisterScene, at the start of the next frame, as Unity does.
using System;
using System.Collections.Generic;
using StandIn;
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        /// <summary>
        /// Only Single is defined in this stub; Unity also has Additive.
        /// </summary>
        Single
    }

    public struct Scene
    {
        internal Scene(string name, int buildIndex)
        {
            this.name = name;
            this.buildIndex = buildIndex;
        }

        public string name { get; }
        public int buildIndex { get; }
    }

    public class SceneManager
    {
        static Scene active = new Scene("", -1);
        static readonly List<AsyncOperation> loads = new List<AsyncOperation>();

        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

        public static Scene GetActiveScene() => active;

        public static void LoadScene(string sceneName) => LoadSceneAsync(sceneName);

        public static void LoadScene(int sceneBuildIndex) => LoadSceneAsync(Engine.SceneName(sceneBuildIndex));

        public static AsyncOperation LoadSceneAsync(string sceneName) => LoadSceneAsync(sceneName, LoadSceneMode.Single);

        /// <summary>
        /// mode is ignored in this stub: every load unloads the current scene first, as Single does
        /// in Unity.
        /// </summary>
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
        {
            if (sceneName == null || !Engine.HasScene(sceneName))
            {
                Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings");
                return null;
            }
            var op = new AsyncOperation(sceneName);
            loads.Add(op);
            return op;
        }

        // Called at the start of each frame: the loads asked for before it reach 0.9, and load in order
        // once their activation is allowed.
        internal static void Advance()
        {
            int asked = loads.Count;
            for (int i = 0; i < asked && loads.Count > 0; i++)
            {
                AsyncOperation op = loads[0];
                op.progress = 0.9f;
                if (!op.allowSceneActivation) return;
                loads.RemoveAt(0);
                Engine.UnloadScene();
                active = new Scene(op.sceneName, Engine.SceneIndex(op.sceneName));
                Engine.BuildScene(op.sceneName);
                op.progress = 1f;
                op.isDone = true;
                if (sceneLoaded != null)
                    foreach (UnityAction<Scene, LoadSceneMode> handler in sceneLoaded.GetInvocationList())
                        Engine.Guard(() => handler(active, LoadSceneMode.Single));
            }
        }

        internal static void Reset()
        {
            active = new Scene("", -1);
            loads.Clear();
            sceneLoaded = null;
        }
    }
}
