/*
 * Holds one serializable animation frame: which sprite of an atlas to show, plus an optional event
 * flag with string, int and float payload fields. A frame is built either from an atlas and a
 * sprite id or by copying another frame, and the copy constructor does its work through CopyFrom.
 */
using UnityEngine;

[System.Serializable]
public class AlriLixAnimationFrame
{
    public AlriLixAnimationFrame(AlriLixAtlasData data = null, int spriteId = 0)
    {
        SpriteAtlas = data;
        SpriteId = spriteId;
    }


    public AlriLixAnimationFrame(AlriLixAnimationFrame source)
    {
        CopyFrom(source);
    }

    public AlriLixAtlasData SpriteAtlas
    {
        get { return m_SpriteAtlas; }
        set { m_SpriteAtlas = value; }
    }

    public int SpriteId
    {
        get { return m_SpriteId; }
        set { m_SpriteId = value; }
    }

    public bool TriggerEvent
    {
        get { return m_TriggerEvent; }
        set { m_TriggerEvent = value; }
    }

    public string EventInfo
    {
        get { return m_EventInfo; }
        set { m_EventInfo = value; }
    }

    public int EventInt
    {
        get { return m_EventInt; }
        set { m_EventInt = value; }
    }

    public float EventFloat
    {
        get { return m_EventFloat; }
        set { m_EventFloat = value; }
    }

    /// <summary>
    /// Copies every serialized value field by field. A null source throws NullReferenceException on
    /// the first read.
    /// </summary>
    public void CopyFrom(AlriLixAnimationFrame source)
    {
        SpriteAtlas = source.SpriteAtlas;
        SpriteId = source.SpriteId;
        TriggerEvent = source.TriggerEvent;
        EventInfo = source.EventInfo;
        EventInt = source.EventInt;
        EventFloat = source.EventFloat;
    }

    [SerializeField]
    private AlriLixAtlasData m_SpriteAtlas;
    [SerializeField]
    private int m_SpriteId;
    [SerializeField]
    private bool m_TriggerEvent;
    /// <summary>
    /// EventInfo starts as an empty string rather than null, but the setter and CopyFrom can still
    /// store null.
    /// </summary>
    [SerializeField]
    private string m_EventInfo = string.Empty;
    [SerializeField]
    private int m_EventInt;
    [SerializeField]
    private float m_EventFloat;
}
