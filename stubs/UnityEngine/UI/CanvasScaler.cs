// Stand-in for UnityEngine.UI.CanvasScaler (Unity engine, not available here): nothing is scaled.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class CanvasScaler : UIBehaviour
    {
    }
}
