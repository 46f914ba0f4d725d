/*
 * A component that stores an atlas name and its list of sprite entries.
 */
using System.Collections.Generic;

using UnityEngine;

public class AlriLixAtlasData : MonoBehaviour
{
	[SerializeField]
	protected string m_AtlasName;

	public string AtlasName
	{
		get { return m_AtlasName; }
		set { m_AtlasName = value; }
	}

	[SerializeField]
	protected List<SpriteData> m_SpriteDataList = new List<SpriteData>();

	/// <summary>
	/// Returns a read-only wrapper, so outside callers change the list through AddSpriteData and
	/// ClearData.
	/// </summary>
	public IList<SpriteData> SpriteDataList
	{
		get { return m_SpriteDataList.AsReadOnly(); }
	}

	public int SpriteCount
	{
		get { return m_SpriteDataList.Count; }
	}

	public void ClearData()
	{
		m_SpriteDataList.Clear();
	}

	public void AddSpriteData( SpriteData data )
	{
		m_SpriteDataList.Add( data );
	}
}
