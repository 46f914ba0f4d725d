// Stand-in for UnityEngine.EventSystems.StandaloneInputModule (Unity engine, not available here): input is fed by the host, so it processes nothing.
namespace UnityEngine.EventSystems
{
    public class StandaloneInputModule : BaseInputModule
    {
    }
}
