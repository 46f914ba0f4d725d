// Stand-in for UnityEngine.Shader (Unity engine, not available here): there are no shaders, so Find hands back a
// named placeholder, the same one for the same name.
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Shader : Object
    {
        private static readonly Dictionary<string, Shader> s_Placeholders = new Dictionary<string, Shader>();

        internal Shader(string shaderName)
        {
            name = shaderName;
        }

        public static Shader Find(string name)
        {
            string key = name ?? string.Empty;
            Shader shader;
            if (!s_Placeholders.TryGetValue(key, out shader) || shader == null)
            {
                shader = new Shader(key);
                s_Placeholders[key] = shader;
            }
            return shader;
        }
    }
}
