/*
 * Holds a named set of items with free and disabled flags. A Pack is built either from a raw list
 * of item names read from configuration, or as a copy of another pack with new flags. The name and
 * flags never change after construction, but the item list can still be changed through Items.
 */
using System.Collections;
using System.Collections.Generic;

namespace TelraTia.PackDefinitionModule
{
    public sealed class Pack
    {
        private const string DEFAULT_PACK_NAME = "DEFAULT_PACK";

        private const string TO_STRING_FORMAT = "[Pack Name={0}]";

        private readonly string m_Name;

        private readonly bool m_IsDisabled;

        private readonly bool m_IsFree;

        private readonly IList<PackItem> m_Items = new List<PackItem>();

        #region Constructor
        /// <summary>
        /// A null list gives an empty pack. Entries that are not strings, and empty strings, are
        /// skipped, so every PackItem has a non-empty name.
        /// </summary>
        public Pack(string name, ArrayList itemList, bool isFree, bool isDisabled)
        {
            m_Name       = name;
            m_IsFree     = isFree;
            m_IsDisabled = isDisabled;

            if (null != itemList)
            {
                for (int i = 0; i < itemList.Count; ++i)
                {
                    var isString = itemList[i] as string;
                    if (!string.IsNullOrEmpty(isString))
                    {
                        var item = new PackItem(isString);
                        m_Items.Add(item);
                    }
                }
            }
        }
        /// <summary>
        /// The new pack shares the item list of the old one by reference, so items added or removed
        /// earlier stay in place, and later edits through either pack show in both.
        /// </summary>
        public Pack(Pack pack, bool isFree, bool isDisabled)
        {
            m_Name       = pack.Name;
            m_Items      = pack.Items;
            m_IsFree     = isFree;
            m_IsDisabled = isDisabled;
        }
        #endregion

        #region Properties
        public bool IsDisabled
        {
            get { return m_IsDisabled; }
        }

        public bool IsFree
        {
            get { return m_IsFree; }
        }

        public IList<PackItem> Items
        {
            get { return m_Items; }
        }

        public string Name
        {
            get { return m_Name; }
        }

        /// <summary>
        /// An exact, case-sensitive match on the name "DEFAULT_PACK".
        /// </summary>
        public bool IsDefaultPack
        {
            get { return m_Name.Equals(DEFAULT_PACK_NAME); }
        }
        #endregion

        #region Public Methods
        public bool Contains(string itemName)
        {
            return (null != GetItem(itemName));
        }
        /// <summary>
        /// Scans the whole list without stopping early, so when names repeat the last match is
        /// returned. Returns null when no item matches.
        /// </summary>
        public PackItem GetItem(string itemName)
        {
             PackItem item = null;

            for (int i = 0; i < m_Items.Count; ++i)
            {
                var next = m_Items[i];
                if (next.Name.Equals(itemName))
                {
                    item = next;
                }
            }
            
            return item;
        }
        #endregion

        #region Overrides
        public override string ToString()
        {
            return string.Format(TO_STRING_FORMAT, Name);
        }
        #endregion

    }
}
