/*
 * Holds the text, link and optional image for one social post. The strings default to empty and
 * ImageName defaults to "MyImage", so a caller gets a usable name even if it never sets one.
 */
using UnityEngine;
using System;

[Serializable]
public class SocialData
{
	private Texture2D m_Image = null;
	
	private string m_Text = string.Empty;
	private string m_Url = string.Empty;
	private string m_ImageName = "MyImage";
	
	public string Text
	{
		get
		{
			return m_Text;
		}
		
		set
		{
			m_Text = value;
		}
	}
	
	public string Url
	{
		get
		{
			return m_Url;
		}
		
		set
		{
			m_Url = value;
		}
	}
	
	public Texture2D Image
	{
		get
		{
			return m_Image;
		}
		
		set
		{
			m_Image = value;
		}
	}
	
	public string ImageName
	{
		get
		{
			return m_ImageName;
		}
		
		set
		{
			m_ImageName = value;
		}
	}
}
