/*
 * Two 2D triangle helpers for the polygon code: a point-in-triangle test and uniform random
 * sampling.
 */
using UnityEngine;

namespace TelraTia.Math
{
	public static class Triangle {

		public static bool IsInside(Vector2 A, Vector2 B, Vector2 C, Vector2 P)
		{
			float ax        = C.x - B.x;
			float ay        = C.y - B.y;
			float bx        = A.x - C.x;
			float by        = A.y - C.y;
			float cx        = B.x - A.x;
			float cy        = B.y - A.y;

			float apx       = P.x - A.x;
			float apy       = P.y - A.y;
			float bpx       = P.x - B.x;
			float bpy       = P.y - B.y;
			float cpx       = P.x - C.x;
			float cpy       = P.y - C.y;

			float aCrossBP  = ax * bpy - ay * bpx;
			float cCrossAP  = cx * apy - cy * apx;
			float bCrossCP  = bx * cpy - by * cpx;

			// All three edge cross products non-negative means P lies inside or on a
			// counter-clockwise triangle; a clockwise triangle rejects interior points.
			return aCrossBP >= 0.0f && bCrossCP >= 0.0f && cCrossAP >= 0.0f;
		}

		public static Vector2 GetRandomPoint(Vector2 A, Vector2 B, Vector2 C)
		{
			Vector2 edgeAB  = new Vector2(B.x - A.x, B.y - A.y);
			Vector2 edgeAC  = new Vector2(C.x - A.x, C.y - A.y);

			float r1        = Random.Range(0.0f, 1.0f);
			float r2        = Random.Range(0.0f, 1.0f);

			// fold the point back inside the triangle
			if(r1 + r2 >= 1.0f)
			{
				// A sum r1+r2 past 1 lies in the mirror half of the AB,AC parallelogram, and
				// flipping both keeps the sample uniform: 0.7 and 0.6 become 0.3 and 0.4.
				r1          = 1.0f - r1;
				r2          = 1.0f - r2;
			}

			return A + r1 * edgeAB + r2 * edgeAC;
		}
	}
}
