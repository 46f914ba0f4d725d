// Stand-in for UnityEngine.Event (Unity engine, not available here): no IMGUI events arrive, so current is one idle Layout event.
namespace UnityEngine
{
    public sealed class Event
    {
        private static readonly Event s_Current = new Event();

        public Event()
        {
            type = EventType.Layout;
            keyCode = KeyCode.None;
            mousePosition = Vector2.zero;
        }

        public static Event current
        {
            get { return s_Current; }
        }

        public EventType type { get; set; }

        public KeyCode keyCode { get; set; }

        public Vector2 mousePosition { get; set; }
    }
}
