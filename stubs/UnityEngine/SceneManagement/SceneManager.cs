// Stand-in for UnityEngine.SceneManagement.SceneManager (Unity engine, not available here): keeps the loaded
// scenes and the active one, loads by name or build index (single or additive) and unloads at the next frame,
// as Unity does, and raises its events. The scenes themselves are empty: the host or a test may register a builder
// that fills a scene when it loads (StandInEngine.SceneBuilders).
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
    /// <summary>
    /// Loads and unloads asked for during a frame are applied together by LoadPending, unloads
    /// first, and every async operation of that batch finishes at once, where Unity spreads async
    /// loads over several frames and honors allowSceneActivation.
    /// </summary>
    public static class SceneManager
    {
        internal sealed class SceneData
        {
            internal int m_Handle;
            internal string m_Name;
            internal string m_Path;
            internal int m_BuildIndex;
            internal bool m_IsLoaded;
        }

        private static readonly List<SceneData> s_Scenes = new List<SceneData>();
        private static readonly List<KeyValuePair<SceneData, LoadSceneMode>> s_Pending = new List<KeyValuePair<SceneData, LoadSceneMode>>();
        private static readonly List<AsyncOperation> s_PendingOperations = new List<AsyncOperation>();
        private static readonly List<KeyValuePair<SceneData, AsyncOperation>> s_PendingUnloads = new List<KeyValuePair<SceneData, AsyncOperation>>();
        private static int s_NextHandle = 1;
        private static int s_ActiveHandle;
        private static SceneData s_DontDestroyOnLoad;

        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;
        public static event UnityAction<Scene> sceneUnloaded;
        public static event UnityAction<Scene, Scene> activeSceneChanged;

        internal static SceneData GetData(int handle)
        {
            if (s_DontDestroyOnLoad != null && handle == s_DontDestroyOnLoad.m_Handle)
            {
                return s_DontDestroyOnLoad;
            }
            return s_Scenes.FirstOrDefault(s => s.m_Handle == handle);
        }

        internal static Scene DontDestroyOnLoadScene
        {
            get
            {
                if (s_DontDestroyOnLoad == null)
                {
                    s_DontDestroyOnLoad = new SceneData { m_Handle = s_NextHandle++, m_Name = "DontDestroyOnLoad", m_Path = "", m_BuildIndex = -1, m_IsLoaded = true };
                }
                return new Scene(s_DontDestroyOnLoad.m_Handle);
            }
        }

        public static int sceneCount
        {
            get { return s_Scenes.Count; }
        }

        public static int sceneCountInBuildSettings
        {
            get { return StandInEngine.BuildScenes.Count; }
        }

        public static Scene GetActiveScene()
        {
            return new Scene(s_ActiveHandle);
        }

        public static bool SetActiveScene(Scene scene)
        {
            if (!scene.isLoaded)
            {
                return false;
            }
            Scene previous = GetActiveScene();
            s_ActiveHandle = scene.m_Handle;
            if (activeSceneChanged != null)
            {
                activeSceneChanged(previous, scene);
            }
            return true;
        }

        public static Scene GetSceneAt(int index)
        {
            return new Scene(s_Scenes[index].m_Handle);
        }

        public static Scene GetSceneByName(string name)
        {
            SceneData data = s_Scenes.FirstOrDefault(s => s.m_Name == name || s.m_Path == name);
            return new Scene(data == null ? 0 : data.m_Handle);
        }

        public static Scene GetSceneByBuildIndex(int buildIndex)
        {
            SceneData data = s_Scenes.FirstOrDefault(s => s.m_BuildIndex == buildIndex);
            return new Scene(data == null ? 0 : data.m_Handle);
        }

        public static void LoadScene(string sceneName)
        {
            LoadScene(sceneName, LoadSceneMode.Single);
        }

        public static void LoadScene(string sceneName, LoadSceneMode mode)
        {
            // An unknown name is still loaded here, as an empty scene with build index -1, where
            // Unity logs an error and loads nothing.
            Queue(Describe(sceneName), mode);
        }

        public static void LoadScene(int sceneBuildIndex)
        {
            LoadScene(sceneBuildIndex, LoadSceneMode.Single);
        }

        public static void LoadScene(int sceneBuildIndex, LoadSceneMode mode)
        {
            if (sceneBuildIndex < 0 || sceneBuildIndex >= StandInEngine.BuildScenes.Count)
            {
                Debug.LogError("Scene with build index " + sceneBuildIndex + " couldn't be loaded because it has not been added to the build settings");
                return;
            }
            Queue(Describe(StandInEngine.BuildScenes[sceneBuildIndex]), mode);
        }

        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            return LoadSceneAsync(sceneName, LoadSceneMode.Single);
        }

        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
        {
            LoadScene(sceneName, mode);
            return QueueOperation();
        }

        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex)
        {
            return LoadSceneAsync(sceneBuildIndex, LoadSceneMode.Single);
        }

        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex, LoadSceneMode mode)
        {
            LoadScene(sceneBuildIndex, mode);
            return QueueOperation();
        }

        public static AsyncOperation UnloadSceneAsync(string sceneName)
        {
            return UnloadSceneAsync(GetSceneByName(sceneName));
        }

        public static AsyncOperation UnloadSceneAsync(int sceneBuildIndex)
        {
            return UnloadSceneAsync(GetSceneByBuildIndex(sceneBuildIndex));
        }

        public static AsyncOperation UnloadSceneAsync(Scene scene)
        {
            // An operation is always returned, and the only loaded scene is unloaded like any
            // other; Unity refuses to unload the last loaded scene and returns null for a scene it
            // cannot unload.
            AsyncOperation operation = new AsyncOperation();
            s_PendingUnloads.Add(new KeyValuePair<SceneData, AsyncOperation>(GetData(scene.m_Handle), operation));
            return operation;
        }

        private static AsyncOperation QueueOperation()
        {
            AsyncOperation operation = new AsyncOperation();
            s_PendingOperations.Add(operation);
            return operation;
        }

        private static SceneData Describe(string sceneName)
        {
            string shortName = sceneName.Substring(sceneName.LastIndexOf('/') + 1);
            int buildIndex = StandInEngine.BuildScenes.FindIndex(s => s == sceneName || s.Substring(s.LastIndexOf('/') + 1) == shortName);
            string path = buildIndex >= 0 ? StandInEngine.BuildScenes[buildIndex] : sceneName;
            return new SceneData { m_Name = shortName, m_Path = "Assets/" + path + ".unity", m_BuildIndex = buildIndex };
        }

        private static void Queue(SceneData data, LoadSceneMode mode)
        {
            s_Pending.Add(new KeyValuePair<SceneData, LoadSceneMode>(data, mode));
        }

        // Called by the frame loop (and by the boot for the first scene).
        internal static void LoadPending()
        {
            KeyValuePair<SceneData, AsyncOperation>[] unloads = s_PendingUnloads.ToArray();
            s_PendingUnloads.Clear();
            foreach (KeyValuePair<SceneData, AsyncOperation> unload in unloads)
            {
                Unload(unload.Key);
                unload.Value.SetDone();
            }
            KeyValuePair<SceneData, LoadSceneMode>[] pending = s_Pending.ToArray();
            AsyncOperation[] operations = s_PendingOperations.ToArray();
            s_Pending.Clear();
            s_PendingOperations.Clear();
            foreach (KeyValuePair<SceneData, LoadSceneMode> load in pending)
            {
                Load(load.Key, load.Value);
            }
            foreach (AsyncOperation operation in operations)
            {
                operation.SetDone();
            }
        }

        internal static Scene Load(SceneData data, LoadSceneMode mode)
        {
            if (mode == LoadSceneMode.Single)
            {
                foreach (SceneData loaded in s_Scenes.ToArray())
                {
                    Unload(loaded);
                }
            }
            data.m_Handle = s_NextHandle++;
            data.m_IsLoaded = true;
            s_Scenes.Add(data);
            Scene scene = new Scene(data.m_Handle);
            Scene previous = GetActiveScene();
            if (mode == LoadSceneMode.Single || s_ActiveHandle == 0)
            {
                s_ActiveHandle = data.m_Handle;
            }
            Action<Scene> builder;
            if (StandInEngine.SceneBuilders.TryGetValue(data.m_Name, out builder))
            {
                Scene active = GetActiveScene();
                s_ActiveHandle = data.m_Handle;
                builder(scene);
                s_ActiveHandle = active.m_Handle;
            }
            if (sceneLoaded != null)
            {
                sceneLoaded(scene, mode);
            }
            if (previous != GetActiveScene() && activeSceneChanged != null)
            {
                activeSceneChanged(previous, GetActiveScene());
            }
            return scene;
        }

        private static void Unload(SceneData data)
        {
            if (data == null || !s_Scenes.Contains(data))
            {
                return;
            }
            Scene scene = new Scene(data.m_Handle);
            foreach (GameObject root in scene.GetRootGameObjects())
            {
                root.DestroyNow();
            }
            data.m_IsLoaded = false;
            s_Scenes.Remove(data);
            if (s_ActiveHandle == data.m_Handle)
            {
                s_ActiveHandle = s_Scenes.Count > 0 ? s_Scenes[0].m_Handle : 0;
            }
            if (sceneUnloaded != null)
            {
                sceneUnloaded(scene);
            }
        }

        internal static void LoadFirst(string sceneName)
        {
            Load(Describe(sceneName), LoadSceneMode.Single);
        }
    }
}
