// Stand-in for UnityEngine.BoxCollider (Unity engine, not available here): a box (center, size) in the object's local space.
namespace UnityEngine
{
    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; } = Vector3.zero;
        public Vector3 size { get; set; } = Vector3.one;

        internal override bool GetLocalBox(out Bounds localBox)
        {
            localBox = new Bounds(center, new Vector3(System.Math.Abs(size.x), System.Math.Abs(size.y), System.Math.Abs(size.z)));
            return true;
        }
    }
}
