// Stand-in for UnityEngine.UI.GraphicRaycaster (Unity engine, not available here): no raycasting, input reaches the UI through the host.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class GraphicRaycaster : BaseRaycaster
    {
    }
}
