/*
 * Flattens 3D points onto one of the axis-aligned planes, keeping the two coordinates of that
 * plane in order.
 */
using UnityEngine;

namespace TelraTia.Math
{
	public static class Plane {

		public static Vector2 ToVector2(Vector3 point, PlaneType plane)
		{
			switch(plane)
			{
				case PlaneType.XZ:
					return new Vector2(point.x, point.z);
				case PlaneType.YZ:
					return new Vector2(point.y, point.z);
				default:
					return new Vector2(point.x, point.y);
			}
		}
	}
}
