using UnityEngine;

/// <summary>
/// Global, so that it serves callers with or without TelraTia.Extensions.
/// </summary>
public static class TransformExtensions
{
	/// <summary>
	/// Sets localScale so that the world scale becomes scale, dividing by the parent's world scale
	/// axis by axis (rotations between the two are not taken into account). An axis on which the
	/// parent is flat keeps its local scale.
	/// </summary>
	public static void SetLossyScale(this Transform self, Vector3 scale)
	{
		if (self.parent == null)
		{
			self.localScale = scale;
			return;
		}

		Vector3 parentScale = self.parent.lossyScale;
		Vector3 localScale = self.localScale;

		if (parentScale.x != 0.0f) { localScale.x = scale.x / parentScale.x; }
		if (parentScale.y != 0.0f) { localScale.y = scale.y / parentScale.y; }
		if (parentScale.z != 0.0f) { localScale.z = scale.z / parentScale.z; }

		self.localScale = localScale;
	}
}
