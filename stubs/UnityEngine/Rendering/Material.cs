// Stand-in for UnityEngine.Material (Unity engine, not available here): a shader reference plus the property
// values set on it (colours, floats, textures, vectors, tiling, keywords), read back by the getters. Shaders
// are placeholders, so every property is taken to exist.
using System;

namespace UnityEngine
{
    public class Material : Object
    {
        private const string MAIN_TEXTURE = "_MainTex";
        private const string MAIN_COLOR = "_Color";

        // Parallel arrays (not a dictionary) so that Object.Instantiate's asset copy gets its own values.
        private string[] m_PropertyNames = new string[0];
        private object[] m_PropertyValues = new object[0];
        private string[] m_Keywords = new string[0];

        // The renderer that owns this material as its own instance (see Renderer.material).
        internal Renderer m_Owner;

        // Set on materials that stand for loaded assets: Renderer.material then works on a copy of them.
        internal bool m_IsAsset;

        public Material(Shader shader)
        {
            this.shader = shader;
            name = shader != null ? shader.name : string.Empty;
        }

        public Material(Material source)
        {
            if (source != null)
            {
                shader = source.shader;
                name = source.name;
                renderQueue = source.renderQueue;
                m_PropertyNames = (string[])source.m_PropertyNames.Clone();
                m_PropertyValues = (object[])source.m_PropertyValues.Clone();
                m_Keywords = (string[])source.m_Keywords.Clone();
            }
        }

        public Shader shader { get; set; }

        public int renderQueue { get; set; } = -1;

        public int passCount
        {
            // Always one here; Unity gives the number of passes in the material's shader.
            get { return 1; }
        }

        public Color color
        {
            get { return GetColor(MAIN_COLOR); }
            set { SetColor(MAIN_COLOR, value); }
        }

        public Texture mainTexture
        {
            get { return GetTexture(MAIN_TEXTURE); }
            set { SetTexture(MAIN_TEXTURE, value); }
        }

        public Vector2 mainTextureScale
        {
            get { return GetTextureScale(MAIN_TEXTURE); }
            set { SetTextureScale(MAIN_TEXTURE, value); }
        }

        public bool HasProperty(string name)
        {
            // Unlike Unity, which answers from the shader's properties, this stub says true for
            // any name, even one never set.
            return true;
        }

        public void SetColor(string name, Color value)
        {
            Set(name, value);
        }

        public Color GetColor(string name)
        {
            object value = Get(name);
            return value is Color ? (Color)value : new Color(1f, 1f, 1f, 1f);
        }

        public void SetFloat(string name, float value)
        {
            Set(name, value);
        }

        public float GetFloat(string name)
        {
            object value = Get(name);
            return value is float || value is int ? Convert.ToSingle(value) : 0f;
        }

        public void SetInt(string name, int value)
        {
            Set(name, value);
        }

        public int GetInt(string name)
        {
            object value = Get(name);
            return value is float || value is int ? (int)Convert.ToSingle(value) : 0;
        }

        public void SetVector(string name, Vector4 value)
        {
            Set(name, value);
        }

        public void SetMatrix(string name, Matrix4x4 value)
        {
            Set(name, value);
        }

        public void SetTexture(string name, Texture value)
        {
            Set(name, value);
        }

        public Texture GetTexture(string name)
        {
            return Get(name) as Texture;
        }

        public void SetTextureScale(string name, Vector2 value)
        {
            Set(name + "#scale", value);
        }

        public Vector2 GetTextureScale(string name)
        {
            object value = Get(name + "#scale");
            return value is Vector2 ? (Vector2)value : new Vector2(1f, 1f);
        }

        public void SetTextureOffset(string name, Vector2 value)
        {
            Set(name + "#offset", value);
        }

        public Vector2 GetTextureOffset(string name)
        {
            object value = Get(name + "#offset");
            return value is Vector2 ? (Vector2)value : new Vector2(0f, 0f);
        }

        public void EnableKeyword(string keyword)
        {
            if (Array.IndexOf(m_Keywords, keyword) < 0)
            {
                Array.Resize(ref m_Keywords, m_Keywords.Length + 1);
                m_Keywords[m_Keywords.Length - 1] = keyword;
            }
        }

        public void DisableKeyword(string keyword)
        {
            m_Keywords = Array.FindAll(m_Keywords, k => k != keyword);
        }

        public bool SetPass(int pass)
        {
            // Nothing is set up for drawing here and the pass number is ignored; Unity activates
            // that shader pass for immediate-mode drawing and can return false.
            return true;
        }

        private void Set(string name, object value)
        {
            int index = Array.IndexOf(m_PropertyNames, name);
            if (index < 0)
            {
                index = m_PropertyNames.Length;
                Array.Resize(ref m_PropertyNames, index + 1);
                Array.Resize(ref m_PropertyValues, index + 1);
                m_PropertyNames[index] = name;
            }
            m_PropertyValues[index] = value;
        }

        private object Get(string name)
        {
            int index = Array.IndexOf(m_PropertyNames, name);
            return index < 0 ? null : m_PropertyValues[index];
        }
    }
}
