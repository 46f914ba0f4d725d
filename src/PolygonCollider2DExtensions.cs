/*
 * Both colliders are turned into world-space vertex arrays. Every edge of one is tested against
 * every edge of the other. Only when no pair meets does a containment test run on one vertex of
 * each. Each outline closes by wrapping from its last vertex to its first.
 */
using UnityEngine;

/// <summary>
/// Global, so that it serves callers with or without TelraTia.Extensions.
/// </summary>
public static class PolygonCollider2DExtensions
{
	/// <summary>
	/// True when the two polygons (their first path, in world space, z ignored) overlap: two edges
	/// cross, or one polygon has a corner inside the other (which covers one holding the other).
	/// </summary>
	public static bool IsCollidingWithPolygon(this PolygonCollider2D self, PolygonCollider2D other)
	{
		if (self == null || other == null)
		{
			return false;
		}

		Vector2[] polygonA = GetWorldPoints(self);
		Vector2[] polygonB = GetWorldPoints(other);

		if (polygonA.Length == 0 || polygonB.Length == 0)
		{
			return false;
		}

		for (int i = 0; i < polygonA.Length; ++i)
		{
			Vector2 a1 = polygonA[i];
			Vector2 a2 = polygonA[(i + 1) % polygonA.Length];

			for (int j = 0; j < polygonB.Length; ++j)
			{
				if (SegmentsIntersect(a1, a2, polygonB[j], polygonB[(j + 1) % polygonB.Length]))
				{
					return true;
				}
			}
		}

		return IsPointInPolygon(polygonA[0], polygonB) || IsPointInPolygon(polygonB[0], polygonA);
	}

	private static Vector2[] GetWorldPoints(PolygonCollider2D collider)
	{
		Vector2[] localPoints = collider.points;
		if (localPoints == null)
		{
			return new Vector2[0];
		}

		Vector2[] worldPoints = new Vector2[localPoints.Length];
		for (int i = 0; i < localPoints.Length; ++i)
		{
			// The offset is local, so it is added before TransformPoint applies position, rotation
			// and scale.
			worldPoints[i] = collider.transform.TransformPoint(localPoints[i] + collider.offset);
		}

		return worldPoints;
	}

	private static float Cross(Vector2 origin, Vector2 a, Vector2 b)
	{
		// The sign gives the side of b from the line origin to a: origin (0,0), a (1,0) and b
		// (0,1) give 1*1 - 0*0 = 1, so b lies on the left.
		return (a.x - origin.x) * (b.y - origin.y) - (a.y - origin.y) * (b.x - origin.x);
	}

	private static bool IsOnSegment(Vector2 start, Vector2 end, Vector2 point)
	{
		// A bounding-box check is enough here because callers reach it only after a zero cross
		// product has shown the point is collinear.
		return Mathf.Min(start.x, end.x) <= point.x && point.x <= Mathf.Max(start.x, end.x)
			&& Mathf.Min(start.y, end.y) <= point.y && point.y <= Mathf.Max(start.y, end.y);
	}

	private static bool SegmentsIntersect(Vector2 a1, Vector2 a2, Vector2 b1, Vector2 b2)
	{
		float d1 = Cross(b1, b2, a1);
		float d2 = Cross(b1, b2, a2);
		float d3 = Cross(a1, a2, b1);
		float d4 = Cross(a1, a2, b2);

		// Opposite signs on both pairs mean each segment's ends lie on opposite sides of the
		// other, which is a proper crossing.
		if (((d1 > 0.0f && d2 < 0.0f) || (d1 < 0.0f && d2 > 0.0f)) && ((d3 > 0.0f && d4 < 0.0f) || (d3 < 0.0f && d4 > 0.0f)))
		{
			return true;
		}

		// Touching or collinear overlapping segments also count as intersecting.
		return (d1 == 0.0f && IsOnSegment(b1, b2, a1))
			|| (d2 == 0.0f && IsOnSegment(b1, b2, a2))
			|| (d3 == 0.0f && IsOnSegment(a1, a2, b1))
			|| (d4 == 0.0f && IsOnSegment(a1, a2, b2));
	}

	private static bool IsPointInPolygon(Vector2 point, Vector2[] polygon)
	{
		bool isInside = false;
		for (int i = 0, j = polygon.Length - 1; i < polygon.Length; j = i++)
		{
			// The straddle test skips horizontal edges, so this never divides by zero. For the
			// square (0,0),(2,0),(2,2),(0,2) and the point (1,1), only the right edge crosses
			// right of the point (x = 2 > 1), so one toggle means inside.
			if ((polygon[i].y > point.y) != (polygon[j].y > point.y)
				&& point.x < (polygon[j].x - polygon[i].x) * (point.y - polygon[i].y) / (polygon[j].y - polygon[i].y) + polygon[i].x)
			{
				isInside = !isInside;
			}
		}

		return isInside;
	}
}
