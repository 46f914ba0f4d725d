// Stand-in for UnityEngine.LayerMask (Unity engine, not available here): Unity's built-in layers plus the game's "GUI" layer (8).
using System;

namespace UnityEngine
{
    [Serializable]
    public struct LayerMask
    {
        /// <summary>
        /// Layer names are fixed by this table, whereas Unity reads them from the project's tag and
        /// layer settings. Any name that is not listed here gives -1.
        /// </summary>
        private static readonly string[] s_Names =
        {
            "Default", "TransparentFX", "Ignore Raycast", null, "Water", "UI", null, null,
            "GUI", null, null, null, null, null, null, null,
            null, null, null, null, null, null, null, null,
            null, null, null, null, null, null, null, null
        };

        [SerializeField] private int m_Mask;

        public int value { get { return m_Mask; } set { m_Mask = value; } }

        public static implicit operator int(LayerMask mask) { return mask.m_Mask; }

        public static implicit operator LayerMask(int intVal)
        {
            LayerMask mask = new LayerMask();
            mask.m_Mask = intVal;
            return mask;
        }

        public static int NameToLayer(string layerName)
        {
            if (!string.IsNullOrEmpty(layerName))
            {
                for (int i = 0; i < s_Names.Length; i++)
                {
                    if (s_Names[i] == layerName)
                    {
                        return i;
                    }
                }
            }
            return -1;
        }

        public static int GetMask(params string[] layerNames)
        {
            int mask = 0;
            if (layerNames != null)
            {
                foreach (string name in layerNames)
                {
                    int layer = NameToLayer(name);
                    if (layer != -1)
                    {
                        mask |= 1 << layer;
                    }
                }
            }
            return mask;
        }

        internal static bool InMask(int layer, int mask)
        {
            return layer >= 0 && layer < 32 && (mask & (1 << layer)) != 0;
        }
    }
}
