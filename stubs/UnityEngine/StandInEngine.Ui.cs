// Stand-in host API for the UI module (no Unity counterpart): lets the host or tests run what Unity does before rendering a canvas.
using UnityEngine.UI;

namespace UnityEngine
{
    public static partial class StandInEngine
    {
        public static void PerformCanvasUpdate()
        {
            CanvasUpdateRegistry.PerformUpdate();
        }
    }
}
