// Stand-in for UnityEngine.BoxCollider2D (Unity engine, not available here): a rectangle (size around offset) in the object's local space.
using System.Collections.Generic;

namespace UnityEngine
{
    public class BoxCollider2D : Collider2D
    {
        public Vector2 size { get; set; } = Vector2.one;

        internal override List<Vector2[]> WorldPaths()
        {
            float hx = size.x * 0.5f;
            float hy = size.y * 0.5f;
            Vector2[] corners = { new Vector2(-hx, -hy), new Vector2(hx, -hy), new Vector2(hx, hy), new Vector2(-hx, hy) };
            return new List<Vector2[]> { ToWorld(corners) };
        }
    }
}
