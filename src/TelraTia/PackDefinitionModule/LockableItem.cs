using UnityEngine;

namespace TelraTia.PackDefinitionModule
{
/// <summary>
/// Lockable item.
/// </summary>
public class LockableItem : MonoBehaviour
{
    #region Public types
    public enum eStates
    {
        UNLOCKED = 0,
        LOCKED,
        DOWNLOADING,
        FAILED_DOWNLOADING,
        RATE_THIS_APP
    };
    #endregion

    #region Private members
    // The scroll data item that this lockables is attached to.
    protected ScrollDataItem m_ScrollDataItem           = null;
    // Flag indicating whether we've initialized the lock or not.
    protected bool m_IsLockInititalized                 = false;
    // The lock icon.
    protected GameObject m_Icon                         = null;
    // The progress bar icon.
    protected GameObject m_ProgressBar                  = null;
    // The name of the item.
    protected string m_ItemName                         = null;
    // The name of the pack that the item is part of.
    protected string m_PackName                         = null;
    #endregion

    #region LockableItem Settings
    // Init the lock automatically when the component is Awake.
    [SerializeField]
    protected bool m_IsLoadedOnAwake                    = true;
    // Scale the lock down.
    [SerializeField]
    protected bool m_ScaleLockDown                      = true;
    // The lock scale factor.
    [SerializeField]
    protected float m_LockScaleFactor                   = 1.0f;
    // Lock icon prefab.
    [SerializeField]
    protected string m_LockPrefabPath                   = "Prefabs/LockIcon";
    // Progress bar prefab.
    [SerializeField]
    protected string m_ProgressBarPrefab                = "Prefabs/ProgressBar";
    // Lock icon transform default scale.
    [SerializeField]
    protected Vector3 m_LockScaleDefault                = new Vector3(0.4f, 0.4f, 0.4f);
    // Offset of the displayed icon -- default to Top-Right.
    [SerializeField]
    protected Vector3 m_Offset                          = new Vector3(38, -21, -4);
    // Scale transform of the icon on small screen devices.
    [SerializeField]
    protected Vector3 m_SmallScreenDeviceScale          = new Vector3(0.8f, 0.8f, 0.8f);
    #endregion

    #region Public methods
    /// <summary>
    /// Isitempackunlocked.
    /// </summary>
    public bool IsItemPackUnlocked { get { return IsPackUnlocked(m_PackName); } }

    public string ItemName { get { return m_ItemName; } }
    #endregion

    #region Unity methods
    /// <summary>
    /// Awake this instance.
    /// </summary>
    protected virtual void Awake()
    {
        if (m_IsLoadedOnAwake && !m_IsLockInititalized)
        {
            InitializeLock();
        }
    }

    /// <summary>
    /// Raises the destroy event.
    /// </summary>
    protected virtual void OnDestroy()
    {
        // Unlisten for changes to purchases.
        if (!Singleton<PackStoreUtility>.IsInstanceNull)
        {
            Singleton<PackStoreUtility>.Instance.PurchaseStatusUpdated -= UpdateLock;
        }

        // Clear references.
        m_Icon = null;
        m_ScrollDataItem = null;
    }
    #endregion

    #region Public methods
    /// <summary>
    /// Ons the pack purchase updated.
    /// </summary>
    public void UpdateLock()
    {
        if (this != null && gameObject != null && !string.IsNullOrEmpty(m_PackName))
        {
            if (IsPackUnlocked(m_PackName))
            {
                SetAsUnlocked();
            }
            else
            {
                SetAsLocked();
            }
        }
    }

    /// <summary>
    /// Gets the state.
    /// </summary>
    /// <returns>The state.</returns>
    public eStates GetState()
    {
        eStates state = eStates.LOCKED;
        
        if (IsPackUnlocked(m_PackName))
        {
            state = eStates.UNLOCKED;
        }

        return state;
    }

    /// <summary>
    /// Sets as progress bar.
    /// </summary>
    public void SetAsProgressBar()
    {
        SetAsIcon(ref m_ProgressBar, m_ProgressBarPrefab, false);
    }

    /// <summary>
    /// Sets as locked.
    /// </summary>
    public virtual void SetAsLocked()
    {
        SetAsIcon(ref m_Icon, m_LockPrefabPath, true);
    }

    /// <summary>
    /// Sets as unlocked.
    /// </summary>
    public virtual void SetAsUnlocked()
    {
        if (m_Icon != null)
        {
            m_Icon.SetActive(false);
        }

        if (m_ProgressBar != null)
        {
            m_ProgressBar.SetActive(false);
        }
    }

    /// <summary>
    /// Determines whether this instance is lock initialized.
    /// </summary>
    /// <returns><c>true</c> if this instance is lock initialized; otherwise, <c>false</c>.</returns>
    public bool IsLockInitialized()
    {
        return m_IsLockInititalized;
    }

    /// <summary>
    /// Initializes the lock.
    /// </summary>
    public virtual void InitializeLock()
    {
        Singleton<PackStoreUtility>.Instance.PurchaseStatusUpdated += this.UpdateLock;

        m_ScrollDataItem = GetComponentInChildren<ScrollDataItem>();

        if (m_ScrollDataItem == null)
        {
            m_ScrollDataItem = gameObject.GetComponentInParent<ScrollDataItem>();
        }

        if (m_ScrollDataItem == null)
        {
            m_ScrollDataItem = gameObject.GetComponent<ScrollDataItem>();
        }

        // Do not bother if the scroll data item has no item id.
        if (m_ScrollDataItem != null && string.IsNullOrEmpty(m_ScrollDataItem.ItemId))
        {
            return;
        }


        if (m_ScrollDataItem != null)
        {
            InstantiateLockIcon(m_ScrollDataItem.m_ToBeDisplayed.transform, m_ScrollDataItem.m_ToBeDisplayed.layer);

            Pack pack = Singleton<PackDefinition>.Instance.GetPackForItem(m_ScrollDataItem.ItemId, false);
            if (pack != null)
            {
                m_PackName = pack.Name;
            }

            m_ItemName = m_ScrollDataItem.ItemId;

            UpdateLock();

            m_IsLockInititalized = true;
        }
    }

    public static bool IsItemUnlocked(string itemId)
    {
        if (string.IsNullOrEmpty(itemId))
        {
            return true;
        }

        Pack pack = Singleton<PackDefinition>.Instance.GetPackForItem(itemId, false);
        string packName = string.Empty;

        if (pack != null)
        {
            packName = pack.Name;
        }

        bool isUnlocked = false;

        if (!string.IsNullOrEmpty(packName) && IsPackUnlocked(packName))
        {
            isUnlocked = true;
        }

        return isUnlocked;
    }

    public static bool IsPackUnlocked(string packName, bool checkChildren = true)
    {
		bool isFree = false;
		Pack p = Singleton<PackDefinition>.Instance.GetPack(packName);

		if (p != null) 
		{
			isFree = p.IsFree;
		}

        if (isFree)
        {
            return isFree;
        }

        return checkChildren ? PackStoreUtility.AreAllChildProductsPurchased(packName)
                             : PackStoreUtility.IsProductPurchased(packName);
    }
    #endregion

    #region Protected methods
    /// <summary>
    /// Instantiates the lock icon.
    /// </summary>
    /// <param name="parent">Parent.</param>
    /// <param name="layer">Layer.</param>
    protected void InstantiateLockIcon(Transform parent, int layer)
    {
        GameObject lockPrefab = Resources.Load(m_LockPrefabPath) as GameObject;

        if (lockPrefab == null)
        {
            Debug.LogWarning(string.Format("LockIcon prefab is null ({0}).", m_LockPrefabPath), gameObject);
            return;
        }

        m_Icon = Instantiate(lockPrefab);
        m_Icon.transform.parent = parent;
        m_Icon.transform.localPosition = m_Offset;
        m_Icon.gameObject.layer = layer;
    }

    /// <summary>
    /// Sets as icon.
    /// </summary>
    /// <param name="prefabPath">Prefab path.</param>
    /// <param name="instance">Instance.</param>
    /// <param name="scale">If set to <c>true</c> scale.</param>
    protected virtual void SetAsIcon(ref GameObject instance, string prefabPath, bool scale = false)
    {
        // Ensure any icon is deactivated before switching to a new icon state.
        SetAsUnlocked();

        // Create and configure the icon if it hasn't been created, otherwise activate it.
        if (instance == null)
        {
            Object prefab = Resources.Load(prefabPath);

            if (prefab == null)
            {
                return;
            }

            instance = Instantiate(prefab) as GameObject;

            if (m_ScrollDataItem != null)
            {
                instance.transform.parent = m_ScrollDataItem.m_ToBeDisplayed.transform;
                instance.gameObject.layer = m_ScrollDataItem.gameObject.layer;
                instance.transform.localPosition = m_Offset;
                instance.transform.localScale = scale ? m_LockScaleFactor * instance.transform.localScale : Vector3.one;
            }
            else
            {
                instance.transform.parent = this.transform;
                instance.gameObject.layer = gameObject.layer;
                instance.transform.localPosition = Vector3.zero;
                instance.transform.localScale = scale ? m_LockScaleFactor * instance.transform.localScale : Vector3.one;
            }

            prefab = null;
        }
        else
        {
            instance.SetActive(true);
        }
    }
    #endregion
}
}
