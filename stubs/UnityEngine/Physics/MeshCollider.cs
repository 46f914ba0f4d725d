// Stand-in for UnityEngine.MeshCollider (Unity engine, not available here): treated as the box of its shared mesh's bounds.
namespace UnityEngine
{
    public class MeshCollider : Collider
    {
        public Mesh sharedMesh { get; set; }
        public bool convex { get; set; }

        internal override bool GetLocalBox(out Bounds localBox)
        {
            if (sharedMesh == null)
            {
                localBox = new Bounds(Vector3.zero, Vector3.zero);
                return false;
            }
            localBox = sharedMesh.bounds;
            return true;
        }
    }
}
