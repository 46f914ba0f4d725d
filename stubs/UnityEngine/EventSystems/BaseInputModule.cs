// Stand-in for UnityEngine.EventSystems.BaseInputModule (Unity engine, not available here): input is fed to the UI by the host, so it processes nothing.
namespace UnityEngine.EventSystems
{
    public abstract class BaseInputModule : UIBehaviour
    {
    }
}
