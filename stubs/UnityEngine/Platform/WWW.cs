// Stand-in for UnityEngine.WWW (Unity engine, not available here): only the URL escaping src calls.
using System.Text;

namespace UnityEngine
{
    public class WWW
    {
        public static string EscapeURL(string s)
        {
            if (s == null)
            {
                return null;
            }
            if (s.Length == 0)
            {
                return string.Empty;
            }
            StringBuilder builder = new StringBuilder();
            foreach (byte b in Encoding.UTF8.GetBytes(s))
            {
                char c = (char)b;
                if ((c >= 'a' && c <= 'z') || (c >= 'A' && c <= 'Z') || (c >= '0' && c <= '9') || c == '-' || c == '_' || c == '.' || c == '*')
                {
                    builder.Append(c);
                }
                else if (c == ' ')
                {
                    builder.Append('+');
                }
                else
                {
                    builder.Append('%').Append(b.ToString("x2"));
                }
            }
            return builder.ToString();
        }
    }
}
