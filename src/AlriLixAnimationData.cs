/*
 * A component that stores a sprite's animation clips, hidden from the default inspector.
 */
using System.Collections.Generic;

using UnityEngine;

public class AlriLixAnimationData : MonoBehaviour
{
	[SerializeField]
	[HideInInspector]
	private List<AlriLixAnimationClip> m_AnimationClips = new List<AlriLixAnimationClip>();

	public List<AlriLixAnimationClip> AnimationClips
	{
		get { return m_AnimationClips; }
	}

	/// <summary>
	/// Searches in order and returns the first clip with an exactly matching name, or -1 if none
	/// matches.
	/// </summary>
	public int GetClipIdByName( string name )
	{
		for (var i = 0; i < m_AnimationClips.Count; ++i)
		{
			if (m_AnimationClips[i].ClipName == name)
				return i;
		}

		return -1;
	}
}
