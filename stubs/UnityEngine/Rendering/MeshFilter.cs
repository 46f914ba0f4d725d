// Stand-in for UnityEngine.MeshFilter (Unity engine, not available here): holds the mesh a renderer shows.
namespace UnityEngine
{
    public sealed class MeshFilter : Component
    {
        public Mesh sharedMesh { get; set; }

        public Mesh mesh
        {
            get
            {
                if (sharedMesh == null)
                {
                    sharedMesh = new Mesh();
                }
                return sharedMesh;
            }
            set { sharedMesh = value; }
        }
    }
}
