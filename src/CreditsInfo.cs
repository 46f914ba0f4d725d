/*
 * Holds one credits entry: AddText stores a string with its TextType, and AddImage stores an image
 * index and sets the type to Image.
 */
using UnityEngine;

public struct CreditsInfo
{
    public void AddText(string aText, Credits.TextType aTextType)
    {
        m_Text = aText;
        m_TextType = aTextType;
    }

    public void AddImage(int aImageIndex)
    {
        m_ImageIndex = aImageIndex;
        m_TextType = Credits.TextType.Image;
    }
    
    public string		m_Text;
    public int          m_ImageIndex;
    public Vector3      m_ImageScale;
    public Credits.TextType	m_TextType;
}
