using System;
using UnityEngine;

/// <summary>
/// Pack definition item attribute.
/// </summary>
[AttributeUsage(AttributeTargets.Field, Inherited = true)]
public class PackDefinitionItemAttribute : PropertyAttribute
{
    #region Public types
    /// <summary>
    /// The types of attribute we have.
    /// </summary>
    public enum eAttributeType
    {
        PACK_NAME = 0,
        VARIABLE_NAME = 1
    };
    #endregion

    #region Private members
    // The type of the attribute.
    private readonly eAttributeType m_AttributeType;
    // The pack name.
    private readonly string m_Pack;
    #endregion

    #region Class lifecycle
    public PackDefinitionItemAttribute(string pack, eAttributeType attributeType = eAttributeType.PACK_NAME)
    {
        m_Pack = pack;
        m_AttributeType = attributeType;
    }
    #endregion

    #region Getters
    /// <summary>
    /// The pack name.
    /// </summary>
    public string Pack
    {
        get { return m_Pack; }
    }

    /// <summary>
    /// The type of the attribute.
    /// </summary>
    public eAttributeType AttributeType
    {
        get { return m_AttributeType; }
    }
    #endregion
}

/// <summary>
/// Pack definition pack attribute.
/// </summary>
[AttributeUsage(AttributeTargets.Field, Inherited = true)]
public class PackDefinitionPackAttribute : PropertyAttribute
{
    #region Class lifecycle
    public PackDefinitionPackAttribute()
    {
    }
    #endregion
}
