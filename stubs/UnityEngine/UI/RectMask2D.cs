// Stand-in for UnityEngine.UI.RectMask2D (Unity engine, not available here): nothing is clipped.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class RectMask2D : UIBehaviour
    {
    }
}
