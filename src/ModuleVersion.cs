/*
 * Compares dotted version strings numerically and lets ModuleVersion objects be compared with each
 * other or with plain strings through operators that all lead to CompareVersion. Each string
 * overload wraps the string in a new ModuleVersion, and each ModuleVersion operator passes
 * ToString() back to CompareVersion, so every comparison works on the raw version text.
 */
using UnityEngine;

public static class ModuleUtility
{
  public static int CompareVersion(string versionA, string versionB)
  {
    if (versionA == versionB)
    {
      return 0;
    }

    // Both '.' and '_' separate elements, so "1_2" and "1.2" split into the same parts.
    var versionsArrayA = versionA.Split('.', '_');
    var versionsArrayB = versionB.Split('.', '_');

    var maxLength = Mathf.Max(versionsArrayA.Length, versionsArrayB.Length);
    for (var i = 0; i < maxLength; ++i)
    {
      int currentVersionA = 0;
      int currentVersionB = 0;

      // A missing element counts as "0", so "1.2" against "1.2.0" compares 1 with 1, 2 with 2 and
      // 0 with 0, and returns 0. The flags are true whenever an element fails to parse, not only
      // when it lies past the end.
      bool firstOutOfBound  = !int.TryParse((i < versionsArrayA.Length? versionsArrayA[i] : "0"), out currentVersionA);
      bool secondOutOfBound = !int.TryParse((i < versionsArrayB.Length? versionsArrayB[i] : "0"), out currentVersionB);

      // Elements are compared as numbers only when both parse; otherwise the result is decided at
      // once, and if both fail to parse the first version counts as smaller.
      if (!firstOutOfBound && !secondOutOfBound)
      {

        // First is smaller than second.
        if (currentVersionA < currentVersionB)
        {
          // Elements compare as integers, not as text: "1.10" against "1.9" gives 10 > 9, so the
          // result is 1.
          return -1;
        }

        // First is bigger than second.
        if (currentVersionA > currentVersionB)
        {
          return 1;
        }

      }
      else
      {
        // If one parsing fails, the version whose element parsed is considered bigger.
        if (!firstOutOfBound)
          return 1;
        else
          return -1;
      }
    }
    
    // Every element compared equal, so the versions are the same.
    return 0;
  }
}

public class ModuleVersion
{
    private string m_Version;

    public ModuleVersion(string version)
    {
      m_Version = version;
    }

    public override string ToString()
    {
      return m_Version;
    }

    public override bool Equals(object obj)
    {
      return base.Equals(obj);
    }

    public override int GetHashCode()
    {
      return base.GetHashCode();
    }

    public static bool operator==(ModuleVersion moduleA, ModuleVersion moduleB)
    {
      return ModuleUtility.CompareVersion(moduleA.ToString(), moduleB.ToString()) == 0;
    }

    public static bool operator!=(ModuleVersion moduleA, ModuleVersion moduleB)
    {
      return !(moduleA == moduleB);
    }

    public static bool operator>(ModuleVersion moduleA, ModuleVersion moduleB)
    {
      return ModuleUtility.CompareVersion(moduleA.ToString(), moduleB.ToString()) > 0;
    }

    public static bool operator<(ModuleVersion moduleA, ModuleVersion moduleB)
    {
      return ModuleUtility.CompareVersion(moduleA.ToString(), moduleB.ToString()) < 0;
    }

    public static bool operator==(ModuleVersion moduleA, string moduleB)
    {
      return moduleA == new ModuleVersion(moduleB);
    }

    public static bool operator!=(ModuleVersion moduleA, string moduleB)
    {
      return !(moduleA == moduleB);
    }

    public static bool operator>(ModuleVersion moduleA, string moduleB)
    {
      return moduleA > new ModuleVersion(moduleB);
    }

    public static bool operator<(ModuleVersion moduleA, string moduleB)
    {
      return moduleA < new ModuleVersion(moduleB);
    }

    public static bool operator==(string moduleA, ModuleVersion moduleB)
    {
      return (new ModuleVersion(moduleA)) == moduleB;
    }

    public static bool operator!=(string moduleA, ModuleVersion moduleB)
    {
      return !(moduleA == moduleB);
    }

    public static bool operator>(string moduleA, ModuleVersion moduleB)
    {
      return (new ModuleVersion(moduleA)) > moduleB;
    }

    public static bool operator<(string moduleA, ModuleVersion moduleB)
    {
      return (new ModuleVersion(moduleA)) < moduleB;
    }
}
