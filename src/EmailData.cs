/*
 * Holds the settings for one outgoing e-mail as plain properties, with every string starting empty
 * rather than null. Setting ImageAttachment also updates HasImageAttachment, which has no setter
 * of its own. The attachment fields are meant to be passed with HasImageAttachment into
 * SharingWorker SendEmail.
 */
using UnityEngine;
using System;

[Serializable]
public class EmailData
{
	private Texture2D m_ImageAttachment;
	private bool m_IsHtml;
	private bool m_HasImageAttachment;
	
	private string m_Receivers = string.Empty;
	private string m_Subject = string.Empty;
	private string m_Body = string.Empty;
	private string m_AttachmentPath = string.Empty;
	private string m_AttachmentName = string.Empty;
	private string m_AttachmentMimeType = string.Empty;
	
	public string Receivers
	{
		get
		{
			return m_Receivers;
		}
		
		set
		{
			m_Receivers = value;
		}
	}
	
	public string Subject
	{
		get
		{
			return m_Subject;
		}
		
		set
		{
			m_Subject = value;
		}
	}
	
	public string Body
	{
		get
		{
			return m_Body;
		}
		
		set
		{
			m_Body = value;
		}
	}
	
	public Texture2D ImageAttachment
	{
		get
		{
			return m_ImageAttachment;
		}
		
		set
		{
			m_ImageAttachment = value;
			
			// Unity's overloaded == also treats a destroyed texture as null, so assigning one
			// clears the flag.
			if(m_ImageAttachment == null)
			{
				m_HasImageAttachment = false;
			}
			else
			{
				m_HasImageAttachment = true;
			}
		}
	}
	
	public string AttachmentPath
	{
		get
		{
			return m_AttachmentPath;
		}
		
		set
		{
			m_AttachmentPath = value;
		}
	}
	
	public string AttachmentName
	{
		get
		{
			return m_AttachmentName;
		}
		
		set
		{
			m_AttachmentName = value;
		}
	}
	
	public string AttachmentMimeType
	{
		get
		{
			return m_AttachmentMimeType;
		}
		
		set
		{
			m_AttachmentMimeType = value;
		}
	}
	
	public bool IsHtml
	{
		get
		{
			return m_IsHtml;
		}
		
		set
		{
			m_IsHtml = value;
		}
	}
	
	/// <summary>
	/// Read-only, and changed only by the ImageAttachment setter, so a caller cannot mark an
	/// attachment present without assigning a texture.
	/// </summary>
	public bool HasImageAttachment
	{
		get
		{
			return m_HasImageAttachment;
		}
	}
}
