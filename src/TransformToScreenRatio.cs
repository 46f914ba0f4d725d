using UnityEngine;

/// <summary>
/// Gives an object a local position, rotation and scale for each screen ratio family, applied
/// for the ratio of the screen the game runs on.
/// </summary>
public class TransformToScreenRatio : MonoBehaviour
{
	[System.Serializable]
	public class RatioTransform
	{
		public GameEnums.eScreenRatio m_ScreenRatio;
		public Vector3 m_LocalPosition = Vector3.zero;
		public Vector3 m_LocalEulerAngles = Vector3.zero;
		public Vector3 m_LocalScale = Vector3.one;
	}

	public RatioTransform[] m_RatioTransforms = new RatioTransform[0];
	public bool m_ApplyOnAwake = true;

	protected void Awake()
	{
		if (m_ApplyOnAwake)
		{
			ApplyTransform(true, true, true);
		}
	}

	/// <summary>
	/// Applies the chosen parts of the transform given for the current screen ratio; nothing when none is given.
	/// </summary>
	public void ApplyTransform(bool position, bool rotation, bool scale)
	{
		GameEnums.eScreenRatio screenRatio = GenericFunctions.ScreenRatio();
		foreach (RatioTransform ratioTransform in m_RatioTransforms)
		{
			if (ratioTransform.m_ScreenRatio != screenRatio)
			{
				continue;
			}

			if (position)
			{
				transform.localPosition = ratioTransform.m_LocalPosition;
			}
			if (rotation)
			{
				transform.localEulerAngles = ratioTransform.m_LocalEulerAngles;
			}
			if (scale)
			{
				transform.localScale = ratioTransform.m_LocalScale;
			}
			return;
		}
	}

	/// <summary>
	/// Takes the transforms per ratio of another (a cloned tray item gets those of its original).
	/// </summary>
	public void Clone(TransformToScreenRatio other)
	{
		m_ApplyOnAwake = other.m_ApplyOnAwake;
		m_RatioTransforms = new RatioTransform[other.m_RatioTransforms.Length];
		for (int i = 0; i < other.m_RatioTransforms.Length; ++i)
		{
			RatioTransform source = other.m_RatioTransforms[i];
			m_RatioTransforms[i] = new RatioTransform { m_ScreenRatio = source.m_ScreenRatio, m_LocalPosition = source.m_LocalPosition, m_LocalEulerAngles = source.m_LocalEulerAngles, m_LocalScale = source.m_LocalScale };
		}
	}
}
