/*
 * Points on Bezier curves at a ratio t in [0, 1]: the quadratic curve for the canvas strokes and
 * the cubic one for BezierPath.
 */
using UnityEngine;

namespace TelraTia.Math
{
	public static class Bezier {

		public static Vector2 Quadratic(float t, Vector2 start, Vector2 control, Vector2 end)
		{
			float u         = 1.0f - t;
			return u * u * start + 2.0f * u * t * control + t * t * end;
		}

		public static Vector3 Cubic(float t, Vector3 start, Vector3 control1, Vector3 control2, Vector3 end)
		{
			float u         = 1.0f - t;
			return u * u * u * start + 3.0f * u * u * t * control1 + 3.0f * u * t * t * control2 + t * t * t * end;
		}
	}
}
