/*
 * A scroll row whose m_SubItems holds the pack GameObjects that StoreScrollData places into it,
 * plus an availability flag.
 */
#region Using Directives

using UnityEngine;

using System.Collections.Generic;

#endregion Using Directives

#region Class Declaration
public class StoreScrollDataItem : ScrollDataItem
{
    #region Fields
    public List<GameObject> m_SubItems;
    private bool m_IsAvailable = false;
    #endregion Fields
    
    #region Properties
    public bool IsAvailable
    {
    	get { return m_IsAvailable; }
    	set { m_IsAvailable = value; }
    }
    #endregion
    
    #region Methods
    private void OnDestroy()
    {
        if(m_SubItems != null)
        {
            // This removes the list's references only; it does not destroy the pack GameObjects
            // themselves.
            m_SubItems.Clear();
            m_SubItems = null;
        }
    }
    #endregion
}
#endregion
