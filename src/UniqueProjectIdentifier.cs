/*
 * ScriptableObject holding a serialized identifier string, read either from one instance or from
 * the asset loaded by GlobalIdentifier.
 */
using UnityEngine;

/// <summary>
/// Script with a single string variable to identify project revision.
/// </summary>
public class UniqueProjectIdentifier : ScriptableObject
{
  [SerializeField]
  private string m_UniqueIdentifier;

  public string Identifier
  {
    get
    {
      if (string.IsNullOrEmpty(m_UniqueIdentifier))
      {
        return string.Empty;
      }

      return m_UniqueIdentifier;
    }
  }

  public static string GlobalIdentifier
  {
    get
    {
      // Loads the asset on every access; a missing asset, or one of another type, yields an empty
      // string.
      UniqueProjectIdentifier uniqueIdentifier = Resources.Load("ProjectNaming/UniqueProjectIdentifier") as UniqueProjectIdentifier;
      if (uniqueIdentifier != null)
      {
        return uniqueIdentifier.Identifier;
      }
      
      return string.Empty;
    }
  }
}
