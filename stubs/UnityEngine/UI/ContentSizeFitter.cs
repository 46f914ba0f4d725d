// Stand-in for UnityEngine.UI.ContentSizeFitter (Unity engine, not available here): layout passes do nothing.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class ContentSizeFitter : UIBehaviour, ILayoutSelfController
    {
        public virtual void SetLayoutHorizontal()
        {
        }

        public virtual void SetLayoutVertical()
        {
        }
    }
}
