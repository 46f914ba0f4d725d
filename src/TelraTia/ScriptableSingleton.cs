/*
 * Gives each ScriptableObject type T one shared instance, loaded from Resources at the path named
 * by a ResourcePathAttribute on T. The instance is cached in a static field, which C# keeps
 * separately for each closed T, and is loaded again on the next access after OnDestroy clears it.
 */
using UnityEngine;

namespace TelraTia
{
  public abstract class ScriptableSingleton<T> : ScriptableObject where T : ScriptableObject
  {
    private const string BASE_RESOURCE_ASSETS_PATH = "Assets/Resources";

    private static T m_Instance = null;

    protected ScriptableSingleton()
    {
    }

    public static T Instance
    {
      get
      {
        return GetInstance();
      }
    }

    public static bool IsInstanceNull
    {
      get{ return null == m_Instance; }
    }

    void OnDestroy()
    {
      m_Instance = null;
    }

    private static T GetInstance()
    {
      if (null == m_Instance)
      {
        string resourcePath = GetResourcePath();
        // Resources.Load returns null when no asset of type T is at the path, so the next access
        // tries again.
        m_Instance = Resources.Load<T>(resourcePath);
      }

      return m_Instance;
    }

    private static string GetResourcePath()
    {
      var type = typeof(T);
      // Inherited attributes are included and the first ResourcePathAttribute found is used; if
      // there is none, the path stays null.
      var attributes = type.GetCustomAttributes(true);
      var attributesArray = attributes;

      string resourcePath = null;

      foreach (var tempAttribute in attributesArray)
      {
        if (tempAttribute is ResourcePathAttribute)
        {
          var resourceAttribute = tempAttribute as ResourcePathAttribute;
          resourcePath = resourceAttribute.Path;
          return resourcePath;
        }
      }
      return resourcePath;
    }

    // Called when the Unity Player first starts up.
    // Loads the asset into the singleton.
    [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.BeforeSceneLoad)]
    private static void OnApplicationLaunch()
    {
      m_Instance = GetInstance();
    }
  }
}
