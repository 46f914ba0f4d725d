// The stand-in engine's host-only API (not part of Unity; nothing in src calls it): boot, the frame loop,
// the folders it reads and writes, the build's scene list, and the exceptions the engine logged.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static partial class StandInEngine
    {
        private static string s_DataFolder;
        private static readonly List<KeyValuePair<Object, float>> s_Destroys = new List<KeyValuePair<Object, float>>();

        // The scenes of the build, by index (names or paths such as "Scenes/MainMenu").
        public static readonly List<string> BuildScenes = new List<string> { "Initialization" };

        // Fills a scene when it loads, by scene name (scenes are not written: a host or test may build one).
        public static readonly Dictionary<string, Action<Scene>> SceneBuilders = new Dictionary<string, Action<Scene>>();

        // Every exception that the engine caught from game code (and logged, as Unity does).
        public static readonly List<Exception> LoggedExceptions = new List<Exception>();

        // How much time one frame advances.
        public static float FrameTime = 1f / 60f;

        public static string DataFolder
        {
            get
            {
                if (s_DataFolder == null)
                {
                    string folder = Environment.GetEnvironmentVariable("NAILSALON_DATA");
                    s_DataFolder = Path.GetFullPath(string.IsNullOrEmpty(folder) ? "data" : folder);
                }
                Directory.CreateDirectory(s_DataFolder);
                return s_DataFolder;
            }
            set { s_DataFolder = value == null ? null : Path.GetFullPath(value); }
        }

        public static string AssetRoot { get; set; } = Path.Combine(AppContext.BaseDirectory, "Resources");

        // Boot as the player does: the BeforeSceneLoad methods, then the first scene of the build.
        public static void Boot()
        {
            RunInitializeOnLoadMethods(RuntimeInitializeLoadType.BeforeSceneLoad);
            SceneManager.LoadFirst(BuildScenes[0]);
        }

        public static void RunInitializeOnLoadMethods(RuntimeInitializeLoadType loadType)
        {
            foreach (MethodInfo method in FindInitializeOnLoadMethods(loadType))
            {
                Messages.Call(null, method);
            }
        }

        private static IEnumerable<MethodInfo> FindInitializeOnLoadMethods(RuntimeInitializeLoadType loadType)
        {
            Assembly engine = typeof(Object).Assembly;
            foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                if (assembly != engine && !assembly.GetReferencedAssemblies().Any(a => a.Name == engine.GetName().Name))
                {
                    continue;
                }
                foreach (Type type in assembly.GetTypes().Where(t => !t.ContainsGenericParameters))
                {
                    foreach (MethodInfo method in type.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        RuntimeInitializeOnLoadMethodAttribute attribute = method.GetCustomAttribute<RuntimeInitializeOnLoadMethodAttribute>();
                        if (attribute != null && attribute.loadType == loadType && method.GetParameters().Length == 0)
                        {
                            yield return method;
                        }
                    }
                }
            }
        }

        // One frame: scene loads, native plugins' messages, Start, Update, Invoke, coroutines, LateUpdate, end-of-frame coroutines, Destroy.
        public static void Step()
        {
            float unscaled = FrameTime;
            Time.frameCount++;
            Time.unscaledDeltaTime = unscaled;
            Time.unscaledTime += unscaled;
            Time.realtimeSinceStartup += unscaled;
            Time.deltaTime = unscaled * Time.timeScale;
            Time.time += Time.deltaTime;
            Time.timeSinceLevelLoad += Time.deltaTime;

            SceneManager.LoadPending();
            AndroidPlugin.DeliverMessages();
            Lifecycle.RunStarts();
            Lifecycle.RunMessage("Update");
            foreach (MonoBehaviour behaviour in Lifecycle.s_Behaviours.ToArray())
            {
                behaviour.RunDueInvokes();
            }
            RunCoroutines(false);
            Lifecycle.RunMessage("LateUpdate");
            RunCoroutines(true);
            RunDestroys();
            InputFrameEnd();
        }

        public static void RunFrames(int count)
        {
            for (int i = 0; i < count; i++)
            {
                Step();
            }
        }

        // Runs frames until the condition holds (true) or the frame count runs out (false).
        public static bool RunUntil(Func<bool> condition, int maxFrames)
        {
            for (int i = 0; i < maxFrames && !condition(); i++)
            {
                Step();
            }
            return condition();
        }

        public static void SendApplicationPause(bool paused)
        {
            Lifecycle.Broadcast("OnApplicationPause", paused);
        }

        public static void SendApplicationFocus(bool focused)
        {
            Lifecycle.Broadcast("OnApplicationFocus", focused);
        }

        public static void SendApplicationQuit()
        {
            Lifecycle.Broadcast("OnApplicationQuit", null);
        }

        private static void RunCoroutines(bool endOfFrame)
        {
            foreach (MonoBehaviour behaviour in Lifecycle.s_Behaviours.ToArray())
            {
                foreach (Coroutine coroutine in behaviour.m_RunningCoroutines.ToArray())
                {
                    if (coroutine.m_Done || coroutine.WaitsForEndOfFrame != endOfFrame || (!endOfFrame && coroutine.m_StepFrame == Time.frameCount))
                    {
                        continue;
                    }
                    if (coroutine.IsReady())
                    {
                        coroutine.Step();
                    }
                }
            }
        }

        internal static void ScheduleDestroy(Object obj, float when)
        {
            s_Destroys.Add(new KeyValuePair<Object, float>(obj, when));
        }

        private static void RunDestroys()
        {
            foreach (KeyValuePair<Object, float> pending in s_Destroys.ToArray())
            {
                if (pending.Value <= Time.time)
                {
                    s_Destroys.Remove(pending);
                    if (!Object.IsNull(pending.Key))
                    {
                        pending.Key.DestroyNow();
                    }
                }
            }
        }

        internal static void ReportException(Exception exception)
        {
            LoggedExceptions.Add(exception);
            Debug.LogException(exception);
        }
    }
}
