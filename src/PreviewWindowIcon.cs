/*
 * Holds scene references for one preview icon: checkmark, AlriLix sprite, icon category and item
 * ID.
 */
using UnityEngine;

public class PreviewWindowIcon : MonoBehaviour 
{
    public enum eIconType
    {
        CHARACTER,
        PATTERN,
        POLISH,
        STICKER
    }

    public GameObject m_CheckmarkIcon;
    public AlriLix m_Icon;
    public eIconType m_IconType;
    public string m_ItemID = string.Empty;
}
