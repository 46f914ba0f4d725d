/// <summary>
/// Lazily creates one T per closed type through its parameterless constructor and calls Initialize
/// once on each creation. Clear drops the static reference, so the next Instance access builds and
/// initialises a fresh object.
/// </summary>
public abstract class Singleton<T> where T : Singleton<T>, new()
{
	private static T m_Instance;

	public static T Instance
	{
		get
		{
            if (false == IsInstanceNull)
			{
				return m_Instance;
			}

            m_Instance = new T();
            m_Instance.Initialize();
			return m_Instance;
		}
	}

	public static bool IsInstanceNull 
	{ 
		get { return (null == m_Instance); } 
	}

	public virtual void Clear()
	{
		m_Instance = null;
	}

    /// <summary>
    /// Utility function that creates the singleton (without reinitializing if already created)
    /// </summary>
    public static void PrewarmInstance()
    {
        if(IsInstanceNull)
            CreateInstance();
    }

    
    protected virtual void Initialize() {}

    private static void CreateInstance()
    {
        if (IsInstanceNull)
        {
            m_Instance = new T();
            m_Instance.Initialize();
        }
    }
}
