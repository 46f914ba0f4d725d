/*
 * Holds one serializable animation clip: its name, playback rate, frames, loop settings and wrap
 * mode. Of these, the animation behaviours read FPS and ClipFrames.
 */
using System.Collections.Generic;

using UnityEngine;

[System.Serializable]
public class AlriLixAnimationClip
{
	private const float DEFAULT_FPS = 24;

	[SerializeField]
	private string m_ClipName = string.Empty;

	public string ClipName
	{
		get { return m_ClipName; }
		set { m_ClipName = value; }
	}

	[SerializeField]
	private float m_FPS = DEFAULT_FPS;

	public float FPS
	{
		get { return m_FPS; }
		set { m_FPS = value; }
	}
	
	[SerializeField]
	private int m_LoopIndexStart;

	public int LoopIndexStart
	{
		get { return m_LoopIndexStart; }
		set { m_LoopIndexStart = value; }
	}

	[SerializeField]
	private int m_NumberOfFrameToIncrementBy = 1;

	public int NumberOfFrameToIncrementBy
	{
		get { return m_NumberOfFrameToIncrementBy; }
		set { m_NumberOfFrameToIncrementBy = value; }
	}

	[SerializeField]
	private List<AlriLixAnimationFrame> m_ClipFrames = new List<AlriLixAnimationFrame>();

	public List<AlriLixAnimationFrame> ClipFrames
	{
		get { return m_ClipFrames; }
	}

	/// <summary>
	/// Each value's ToString becomes a behaviour's name, for example LOOP for the looping behaviour
	/// and SINGLE for the single-frame one.
	/// </summary>
	public enum eWrapMode
	{
		LOOP,
		ONCE,
		PING_PONG,
		PING_PONG_ONCE,
		SINGLE,
	}

	[SerializeField]
	private eWrapMode m_WrapMode;

	public eWrapMode WrapMode
	{
		get { return m_WrapMode; }
		set { m_WrapMode = value; }
	}
}
