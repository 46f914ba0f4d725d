// Stand-in for UnityEngine.KeyCode (Unity engine, not available here): the keys src reads, plus Escape (Android back).
namespace UnityEngine
{
    public enum KeyCode
    {
        None = 0,
        Backspace = 8,
        Return = 13,
        Escape = 27,
        KeypadEnter = 271
    }
}
