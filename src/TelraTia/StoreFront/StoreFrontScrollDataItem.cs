/*
 * A scroll row that holds the pack GameObjects laid out in it; the list is assigned from outside
 * and is cleared and dropped when the row is destroyed.
 */
using System.Collections.Generic;
using UnityEngine;

namespace TelraTia.StoreFront
{
    /// <summary>
    /// Store front scroll data item.
    /// </summary>
    public class StoreFrontScrollDataItem : ScrollDataItem
    {
        List<GameObject> m_SubItems;

        public List<GameObject> SubItems { get { return m_SubItems; } set { m_SubItems = value; } }

        void OnDestroy()
        {
            if(null != m_SubItems)
            {
                m_SubItems.Clear();
                m_SubItems = null;
            }
        }
    }
}
