// Stand-in for UnityEngine.MeshRenderer (Unity engine, not available here): a Renderer, nothing is drawn.
namespace UnityEngine
{
    public class MeshRenderer : Renderer
    {
    }
}
