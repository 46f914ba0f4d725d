using System;
using System.IO;
using UnityEngine;
#if UNITY_EDITOR
using UnityEditor;
#endif

[Serializable]
public class AlriLixAtlasBuilderTextureInfo
{
    // Private members
    [SerializeField] private string m_TexturePath;

    [SerializeField] private string m_Name;

    [SerializeField] private eSpriteAnchor m_Anchor = eSpriteAnchor.MIDDLE_CENTER;

    [SerializeField] private float m_CustomAnchorX;

    [SerializeField] private float m_CustomAnchorY;

    [SerializeField] private bool m_OverlapVertices;

    // Properties
    public string Name
    {
        get { return m_Name; }
        protected set { m_Name = value; }
    }

    public string TexturePath
    {
        get { return m_TexturePath; }

        set
        {
            m_TexturePath = value;
            FileInfo texFile = new FileInfo(m_TexturePath);
            Name = texFile.Name.Replace(texFile.Extension, string.Empty);
        }
    }

    public eSpriteAnchor Anchor
    {
        get { return m_Anchor; }
        set { m_Anchor = value; }
    }

    public float CustomAnchorX
    {
        get { return m_CustomAnchorX; }
        set { m_CustomAnchorX = value; }
    }

    public float CustomAnchorY
    {
        get { return m_CustomAnchorY; }
        set { m_CustomAnchorY = value; }
    }

    public bool OverlapVertices
    {
        get { return m_OverlapVertices; }
        set { m_OverlapVertices = value; }
    }




    public AlriLixAtlasBuilderTextureInfo(string texturePath)
    {
        TexturePath = texturePath;
    }


    public enum eSpriteAnchor
    {
        TOP_LEFT,
        TOP_CENTER,
        TOP_RIGHT,
        MIDDLE_LEFT,
        MIDDLE_CENTER,
        MIDDLE_RIGHT,
        BOTTOM_LEFT,
        BOTTOM_CENTER,
        BOTTOM_RIGHT,
        CUSTOM
    };
}
