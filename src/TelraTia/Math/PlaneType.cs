namespace TelraTia.Math
{
	/// <summary>
	/// The axis-aligned plane a 3D point is flattened onto (see Plane.ToVector2).
	/// </summary>
	public enum PlaneType {
		XY,
		XZ,
		YZ
	}
}
