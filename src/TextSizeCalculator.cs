using System.Collections;
using UnityEngine;

/// <summary>
///  Helper class used to Calculate the width of a given text.
/// </summary>
public class TextSizeCalculator
{
    private TextMesh m_TextMesh;
    private Renderer m_Renderer;
    private Hashtable m_CharacterDict;

    /// <summary>
    /// Creates an instance of TextSizeCalculator
    /// </summary>
    /// <param name="tm">Text mesh used to calculate the given text width</param>
    public TextSizeCalculator(TextMesh tm)
    {
        m_TextMesh = tm;
        m_Renderer = m_TextMesh.GetComponent<Renderer>();
        m_CharacterDict = new Hashtable();
        getSpace();
    }

    /// <summary>
    /// Returns the width of the text mesh
    /// </summary>
    public float Width
    {
        get
        {
            return GetTextWidth(m_TextMesh.text);
        }
    }

    /// <summary>
    /// Returns the height of the text mesh
    /// </summary>
    public float Height
    {
        get
        {
            return m_Renderer.bounds.size.y;
        }
    }

    /// <summary>
    /// Clears the cached character widths and measures the space again
    /// </summary>
    public void Reset()
    {
        m_CharacterDict.Clear();
        getSpace();
    }

    /// <summary>
    /// Calculate the width for a given text
    /// </summary>
    /// <param name="text">Text to be calculated</param>
    /// <returns>Returns the width of the given text</returns>
    public float GetTextWidth(string text)
    {
        Reset();

        char[] chars = text.ToCharArray();

        // -- Used to store current width of each line in string.
        float maxWidth = 0;
        float tempWidth = 0;

        char character;

        string oldText = m_TextMesh.text;

        // -- Loop through each character in string
        for (int i = 0; i < chars.Length; i++)
        {
            character = chars[i];

            // -- Do we have a line break? Update variables accordingly
            if (character == '\n')
            {
                if (tempWidth > maxWidth)
                {
                    maxWidth = tempWidth;
                }

                tempWidth = 0;
            }
            else
            {
                // -- The width of characters are hashed in a dictionary, if we have already recorded the width of 
                //    character use it here.
                if (m_CharacterDict.ContainsKey(character))
                {
                    tempWidth += (float)m_CharacterDict[character];
                }
                else
                {
                    m_TextMesh.text = "" + character;
                    var cachedParentTransform = m_Renderer.gameObject.transform.parent;

                    // -- If the renderer is inactive in the hierarchy the character width reads as 0, so detach it from its parent
                    //    for the reading and restore the parent afterwards.
                    if (!m_Renderer.gameObject.activeInHierarchy)
                    {
                        if (m_Renderer.bounds.size.x == 0
                            && m_Renderer.bounds.size.y == 0)
                        {
                            m_Renderer.gameObject.transform.parent = null;
                            if (!m_Renderer.gameObject.activeSelf)
                            {
                                Debug.LogWarning("The renderer: " + m_Renderer.gameObject.name + " is deactivated so bounds were unable to be calculated for text width calculations.");
                            }
                        }
                    }

                    float charWidth = m_Renderer.bounds.size.x;
                    m_Renderer.gameObject.transform.parent = cachedParentTransform;

                    if (!m_CharacterDict.ContainsKey(character))
                    {
                        m_CharacterDict.Add(character, charWidth);
                    }

                    tempWidth += charWidth;
                }
            }
        }

        if (tempWidth > maxWidth)
        {
            maxWidth = tempWidth;
        }

        m_TextMesh.text = oldText;

        return maxWidth;
    }

    /// <summary>
    /// Measures the width of a space and of "a" in the referenced font style
    /// </summary>
    private void getSpace()
    {
        // -- Given we don't know if a space is empty, we are going to use ASCII 97 (lower case a).  First, save the text mesh's current text
        //    and change it to don't break the original text.
        string oldText = m_TextMesh.text;
        m_TextMesh.text = "a";

        // -- Multiply bounds of a by 2 and subtract this by number of bounds from "a a".  Result is the width of a space for a specific font.
        float a_Width = m_Renderer.bounds.size.x;

        // -- Now we are going to use ASCII character 32 (single space).
        m_TextMesh.text = "a a";
        float space_Width = m_Renderer.bounds.size.x - (2 * a_Width);
        m_CharacterDict.Add(' ', space_Width);
        m_CharacterDict.Add('a', a_Width);

        m_TextMesh.text = oldText;
    }
}
