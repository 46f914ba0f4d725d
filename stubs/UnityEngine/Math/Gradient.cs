// Stand-in for UnityEngine.Gradient (Unity engine, not available here): colour and alpha keys evaluated in Blend or Fixed mode.
using System;

namespace UnityEngine
{
    [Serializable]
    public class Gradient
    {
        private GradientColorKey[] m_ColorKeys;
        private GradientAlphaKey[] m_AlphaKeys;

        public Gradient()
        {
            m_ColorKeys = new[] { new GradientColorKey(Color.white, 0f), new GradientColorKey(Color.white, 1f) };
            m_AlphaKeys = new[] { new GradientAlphaKey(1f, 0f), new GradientAlphaKey(1f, 1f) };
        }

        public GradientMode mode { get; set; }

        public GradientColorKey[] colorKeys
        {
            get { return (GradientColorKey[])m_ColorKeys.Clone(); }
            // Any number of keys is kept here, while Unity's Gradient holds at most eight colour
            // keys and eight alpha keys.
            set { m_ColorKeys = Sorted(value, k => k.time); }
        }

        public GradientAlphaKey[] alphaKeys
        {
            get { return (GradientAlphaKey[])m_AlphaKeys.Clone(); }
            set { m_AlphaKeys = Sorted(value, k => k.time); }
        }

        public void SetKeys(GradientColorKey[] colorKeys, GradientAlphaKey[] alphaKeys)
        {
            this.colorKeys = colorKeys;
            this.alphaKeys = alphaKeys;
        }

        public Color Evaluate(float time)
        {
            time = Mathf.Clamp01(time);
            Color c = Color.white;
            int n = m_ColorKeys.Length;
            if (n > 0)
            {
                int i = 0;
                while (i < n && m_ColorKeys[i].time < time)
                {
                    i++;
                }
                if (i == 0)
                {
                    c = m_ColorKeys[0].color;
                }
                else if (i == n)
                {
                    c = m_ColorKeys[n - 1].color;
                }
                else if (mode == GradientMode.Fixed)
                {
                    c = m_ColorKeys[i].color;
                }
                else
                {
                    GradientColorKey k0 = m_ColorKeys[i - 1];
                    GradientColorKey k1 = m_ColorKeys[i];
                    float span = k1.time - k0.time;
                    c = Color.Lerp(k0.color, k1.color, span > 0f ? (time - k0.time) / span : 1f);
                }
            }
            float alpha = 1f;
            int m = m_AlphaKeys.Length;
            if (m > 0)
            {
                int i = 0;
                while (i < m && m_AlphaKeys[i].time < time)
                {
                    i++;
                }
                if (i == 0)
                {
                    alpha = m_AlphaKeys[0].alpha;
                }
                else if (i == m)
                {
                    alpha = m_AlphaKeys[m - 1].alpha;
                }
                else if (mode == GradientMode.Fixed)
                {
                    alpha = m_AlphaKeys[i].alpha;
                }
                else
                {
                    GradientAlphaKey k0 = m_AlphaKeys[i - 1];
                    GradientAlphaKey k1 = m_AlphaKeys[i];
                    float span = k1.time - k0.time;
                    alpha = Mathf.Lerp(k0.alpha, k1.alpha, span > 0f ? (time - k0.time) / span : 1f);
                }
            }
            c.a = alpha;
            return c;
        }

        private static T[] Sorted<T>(T[] keys, Func<T, float> time)
        {
            T[] copy = keys == null ? new T[0] : (T[])keys.Clone();
            Array.Sort(copy, (p, q) => time(p).CompareTo(time(q)));
            return copy;
        }
    }

    [Serializable]
    public struct GradientColorKey
    {
        public Color color;
        public float time;

        public GradientColorKey(Color col, float time)
        {
            color = col;
            this.time = time;
        }
    }

    [Serializable]
    public struct GradientAlphaKey
    {
        public float alpha;
        public float time;

        public GradientAlphaKey(float alpha, float time)
        {
            this.alpha = alpha;
            this.time = time;
        }
    }

    public enum GradientMode
    {
        Blend = 0,
        Fixed = 1
    }
}
