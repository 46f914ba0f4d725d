/// <summary>
/// Active item manager.
/// </summary>
public class ActiveItemManager
{
    // ActiveItemManager is a singleton object and this is its instance.
    private static ActiveItemManager m_Instance = null;
    // Configuration object set up to provide data indicating items that are active and inactive.
    private TelraTia.PackDefinitionModule.ActiveItemManagerConfiguration m_Configuration = null;

    #region Public methods
    /// <summary>
    /// Gets a value indicating whether this instance is null for the singleton instance.
    /// </summary>
    /// <value><c>true</c> if this singleton instance instance is null; otherwise, <c>false</c>.
    /// <c>false</c> implies that there is a valid instance of this class.</value>
    public static bool IsInstanceNull
    {
        get { return (m_Instance == null); }
    }

    /// <summary>
    /// Gets the instance, creating it if none exists yet.
    /// </summary>
    /// <value>The instance.</value>
    public static ActiveItemManager Instance
    {
        get
        {
            if (m_Instance == null)
            {
                m_Instance = new ActiveItemManager();
            }

            return m_Instance;
        }
    }
       
    /// <summary>
    /// Initializes this instance.
    /// </summary>
    public void Initialize()
    {
        // Is the config not initialized?
        if (null == m_Configuration)
        {
            // Initialize the configuration object.
            m_Configuration = TelraTia.Configurations.DynamicConfiguration.Create<TelraTia.PackDefinitionModule.ActiveItemManagerConfiguration>();

            // Load the configuration data asset.
            m_Configuration.Load();
        }
    }

    /// <summary>
    /// Returns a flag indicating whether the item corresponding to the passed
    /// string <see name="itemName" /> is an inactive item or not.
    /// </summary>
    /// <returns><c>true</c>, if inactive, <c>false</c> otherwise.</returns>
    /// <param name="itemName">Item name.</param>
    public bool IsInactive(string itemName)
    {
        bool isInactive = false;

        if (null != m_Configuration)
        {
            isInactive = m_Configuration.InactiveItems.Contains(itemName);
        }

        return isInactive;
    }
    #endregion
}
