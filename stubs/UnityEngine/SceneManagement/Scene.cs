// Stand-in for UnityEngine.SceneManagement.Scene (Unity engine, not available here): a handle to a loaded scene.
using System.Linq;

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        internal int m_Handle;

        internal Scene(int handle)
        {
            m_Handle = handle;
        }

        private SceneManager.SceneData Data
        {
            get { return SceneManager.GetData(m_Handle); }
        }

        public int handle
        {
            get { return m_Handle; }
        }

        public string name
        {
            get { return Data == null ? null : Data.m_Name; }
        }

        public string path
        {
            get { return Data == null ? null : Data.m_Path; }
        }

        public int buildIndex
        {
            get { return Data == null ? -1 : Data.m_BuildIndex; }
        }

        public bool isLoaded
        {
            get { return Data != null && Data.m_IsLoaded; }
        }

        public int rootCount
        {
            get { return GetRootGameObjects().Length; }
        }

        public bool IsValid()
        {
            return Data != null;
        }

        /// <summary>
        /// Unity throws an ArgumentException for a scene that is invalid or not loaded. This stub
        /// checks neither and returns the parentless objects whose scene has this handle.
        /// </summary>
        public GameObject[] GetRootGameObjects()
        {
            int handle = m_Handle;
            return GameObject.s_All.Where(g => g.transform.parent == null && g.scene.m_Handle == handle).ToArray();
        }

        public static bool operator ==(Scene a, Scene b)
        {
            return a.m_Handle == b.m_Handle;
        }

        public static bool operator !=(Scene a, Scene b)
        {
            return a.m_Handle != b.m_Handle;
        }

        public override bool Equals(object other)
        {
            return other is Scene && ((Scene)other).m_Handle == m_Handle;
        }

        public override int GetHashCode()
        {
            return m_Handle;
        }
    }

    public enum LoadSceneMode
    {
        Single = 0,
        Additive = 1
    }
}
