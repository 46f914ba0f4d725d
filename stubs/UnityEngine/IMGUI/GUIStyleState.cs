// Stand-in for UnityEngine.GUIStyleState (Unity engine, not available here).
namespace UnityEngine
{
    public class GUIStyleState
    {
        public Color textColor { get; set; } = Color.black;
    }
}
