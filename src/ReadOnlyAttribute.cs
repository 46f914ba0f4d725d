using UnityEngine;

/// <summary>
/// To make variables visible but unmodifiable in Inspector window, declare them with the "ReadOnly" attribute.
/// </summary>
public class ReadOnlyAttribute : PropertyAttribute
{
}
