// Stand-in for UnityEngine.Physics2D (Unity engine, not available here): point queries against the enabled 2D colliders of active objects.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Physics2D
    {
        public const int IgnoreRaycastLayer = 1 << 2;
        public const int DefaultRaycastLayers = ~IgnoreRaycastLayer;
        public const int AllLayers = ~0;

        public static Collider2D[] OverlapPointAll(Vector2 point, int layerMask = DefaultRaycastLayers)
        {
            List<Collider2D> found = new List<Collider2D>();
            foreach (Collider2D collider in Object.FindObjectsOfType<Collider2D>())
            {
                if (collider != null && collider.IsLive() && LayerMask.InMask(collider.gameObject.layer, layerMask) && collider.ContainsWorldPoint(point))
                {
                    found.Add(collider);
                }
            }
            return found.ToArray();
        }
    }
}
