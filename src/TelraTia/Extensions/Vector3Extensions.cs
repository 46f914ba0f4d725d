using UnityEngine;

namespace TelraTia.Extensions
{
    public static class Vector3Extensions
    {
        /// <summary>
        /// Component-wise product: (a.x * b.x, a.y * b.y, a.z * b.z).
        /// </summary>
        public static Vector3 Mul(this Vector3 self, Vector3 other)
        {
            return new Vector3(self.x * other.x, self.y * other.y, self.z * other.z);
        }
    }
}
