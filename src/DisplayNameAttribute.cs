/*
 * Unity property attribute carrying a display name string fixed at construction.
 */
using UnityEngine;

public class DisplayNameAttribute : PropertyAttribute
{
	private readonly string m_DisplayName;

	public string DisplayName => m_DisplayName;

	public DisplayNameAttribute(string displayName)
	{
		m_DisplayName = displayName;
	}
}
