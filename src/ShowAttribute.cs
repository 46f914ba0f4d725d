using UnityEngine;
using System;

/// <summary>
/// Indicates if the variable should be hidden based on the set of bool criteria.
/// </summary>
[AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct | AttributeTargets.Property | AttributeTargets.Field, Inherited = true, AllowMultiple = false)]
public class ConditionalHide : PropertyAttribute
{
    public string m_ConditionalSourceField = string.Empty;
    public bool m_HideInInspector = true;

    public ConditionalHide(string conditionSourceField)
    {
        this.m_ConditionalSourceField = conditionSourceField;
        this.m_HideInInspector = true;
    }

    public ConditionalHide(string conditionSourceField, bool hideInInspector)
    {
        this.m_ConditionalSourceField = conditionSourceField;
        this.m_HideInInspector = hideInInspector;
    }
}

/// <summary>
/// Indicates if the variable should be shown based on the set of bool criteria.
/// </summary>
[AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct | AttributeTargets.Property | AttributeTargets.Field, Inherited = true, AllowMultiple = false)]
public class ConditionalShow : PropertyAttribute
{
    public string m_ConditionalSourceField = string.Empty;
    public bool m_HideInInspector = true;

    public ConditionalShow(string conditionSourceField)
    {
        this.m_ConditionalSourceField = conditionSourceField;
        this.m_HideInInspector = true;
    }

    public ConditionalShow(string conditionSourceField, bool hideInInspector)
    {
        this.m_ConditionalSourceField = conditionSourceField;
        this.m_HideInInspector = hideInInspector;
    }
}
