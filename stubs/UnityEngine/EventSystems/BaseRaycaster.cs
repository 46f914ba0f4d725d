// Stand-in for UnityEngine.EventSystems.BaseRaycaster (Unity engine, not available here): no raycasting, input reaches the UI through the host.
namespace UnityEngine.EventSystems
{
    public abstract class BaseRaycaster : UIBehaviour
    {
    }
}
