/*
 * Builds the store's scrolling list of pack rows and places pack objects into those rows as
 * sub-items. FeedComponentList collects the rows into m_ComponentList and hides rows whose pack is
 * free, or unlocks multiple packs whose children are all bought. SortComponentList and
 * ReOrderSelectedPack then order that list. CreateSubItemList puts the pack that unlocks multiple
 * packs in the first or last row, then fills the other rows left to right and top to bottom: the
 * selected locked pack first, then other locked packs, then unlocked ones. Lock and multi-pack
 * queries go through the StoreFrontUnityIAPUtility singleton, and column offsets depend on the
 * layout type.
 */
using TelraTia.PackDefinitionModule;
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using System;

namespace TelraTia.StoreFront
{
    /// <summary>
    /// Store front scroll data.
    /// </summary>
    public class StoreFrontScrollData : ScrollData
    {
        /// <summary>
        /// Tag passed to Debudge.LogErrorFormat when SortComponentList receives an out-of-range
        /// start index.
        /// </summary>
        private const string DEBUG_TAG = "StoreFront";

        /// <summary>
        /// Width of one column in FIXED_WIDTH layout; GetColumnPosition ignores it in DYNAMIC
        /// layout.
        /// </summary>
        [SerializeField]
        protected float        		m_PackWidth   	= 512;
        /// <summary>
        /// FindFirstEmptySlot treats a row as full once it holds this many sub-items, and both
        /// layouts use it to spread columns across the row.
        /// </summary>
        [SerializeField]
        protected int          		m_NumColumns  	=  1;
        /// <summary>
        /// Selects which formula GetColumnPosition uses to place columns.
        /// </summary>
        [SerializeField]
        protected eLayoutType  		m_CurrentLayout = eLayoutType.FIXED_WIDTH;
        /// <summary>
        /// Candidate packs; within each pass of CreateSubItemList, earlier entries in this list
        /// land in higher rows.
        /// </summary>
        [SerializeField]
        protected List<StorePackController>	m_PackList	= new List<StorePackController>();

        public List<StorePackController> PackList { get { return m_PackList; } set { m_PackList = value; } }

        public enum eLayoutType
        {
            FIXED_WIDTH, // the width of the OTS item is constant, no matter how many columns
            DYNAMIC // the OTS item spans the entire width, as the number of columns increases their width shrinks
        }

        /// <summary>
        /// Row index into m_ComponentList and column index within that row's SubItems, naming where
        /// the next pack goes.
        /// </summary>
        protected struct sSlotPosition
        {
            public int row;
            public int column;

            public sSlotPosition(int crtRow, int crtColumn)
            {
                row    = crtRow;
                column = crtColumn;
            }
        }

        /// <summary>
        /// Rebuilds m_ComponentList from every ScrollDataItem under this object, inactive ones
        /// included because of the true argument.
        /// </summary>
        public override void FeedComponentList()
        {
            m_ComponentList.Clear();

            ScrollDataItem[] items = GetComponentsInChildren<ScrollDataItem>(true);
            foreach (var item in items)
            {
                StorePackController packController = item.GetComponentInChildren<StorePackController>();
                // Rows with no StorePackController among their children are always kept.
                if ((packController != null) && (IsPackFree(packController.ProductID) || (UnlocksMultiplePacks(packController.ProductID) && AreAllChildProductsPurchased(packController.ProductID))))
                {
                    item.gameObject.SetActive(false);
                }
                else
                {
                    m_ComponentList.Add(item);
                }
            }
        }

        /// <summary>
        /// Sorts m_ComponentList from startIndex to the end with StoreScrollItemComparer, so the
        /// first startIndex rows (two by default) keep their places.
        /// </summary>
        public virtual void SortComponentList(int startIndex = 2)
        {
            int sortLength = (m_ComponentList.Count - startIndex);
            // An out-of-range start falls back to index 0 with the length clamped and logs an
            // error. With 5 rows and startIndex 7 the length is -2, clamped to 0, so nothing
            // moves. With startIndex -1 the length is 6, clamped to 5, so every row is sorted.
            if ((startIndex >= m_ComponentList.Count) || (startIndex < 0))
            {
                startIndex = 0;
                sortLength = Mathf.Clamp(sortLength, 0, m_ComponentList.Count);
                Debudge.LogErrorFormat(DEBUG_TAG, "Sort length is invalid ({0}).", sortLength);   
            }
            m_ComponentList.Sort(startIndex, sortLength, new StoreScrollItemComparer());
        }

        /// <summary>
        /// Orders rows so that packs still locked come before unlocked ones, and breaks ties
        /// between rows of the same lock state by GameObject name.
        /// </summary>
        protected class StoreScrollItemComparer : IComparer<ScrollDataItem>
        {
            public int Compare(ScrollDataItem dataItem1, ScrollDataItem dataItem2)
            {
                // Each controller is looked for among the row's children first, then on the row's
                // m_ToBeDisplayed object.
                StorePackController host	= dataItem1.GetComponentInChildren<StorePackController>();
				StorePackController target	= dataItem2.GetComponentInChildren<StorePackController>();

                if (host == null)
                {
                    host = dataItem1.m_ToBeDisplayed.GetComponent<StorePackController>();
                }
                if (target == null)
                {
                    target = dataItem2.m_ToBeDisplayed.GetComponent<StorePackController>();
                }

                // A row with no controller compares as equal to any other row.
                if ((host == null) || (target == null))
                {
                    return 0;
                }

                // A positive result places dataItem1 after dataItem2, so an unlocked host sorts
                // below a locked target.
                if (IsUnlocked(host.ProductID) && !IsUnlocked(target.ProductID))
                {
                    return 1;
                }
                else if (!IsUnlocked(host.ProductID) && IsUnlocked(target.ProductID))
                {
                    return -1;
                }

                // string.CompareTo compares the names culture-sensitively.
                return dataItem1.name.CompareTo(dataItem2.name);
            }
        }

        public virtual void ReOrderSelectedPack(string packName, int insertionIndex = 1)
        {
            // An index below 1 or past the list end falls back to 1, so the row at index 0 is
            // never displaced by this method.
            if ((insertionIndex <= 0) || (insertionIndex > m_ComponentList.Count))
            {
                insertionIndex = 1;
            }

            // Rows are matched with the comparer's lookup, children first and then
            // m_ToBeDisplayed; null rows never match.
            int indexOfItem = m_ComponentList.FindIndex(x => {
                                                            if (x != null)
                                                            {
                                                                StorePackController packController = x.GetComponentInChildren<StorePackController>();
                                                                if (packController == null && x.m_ToBeDisplayed != null)
                                                                {
                                                                    packController = x.m_ToBeDisplayed.GetComponent<StorePackController>();
                                                                }
                                                                if (packController != null)
                                                                {
                                                                    return packController.ProductID == packName;
                                                                }
                                                            }
                                                            return false;
                                                        });
            // Example: rows [A,B,C,D] with D matching and insertionIndex 1 become [A,D,B,C]; with
            // no match the list is unchanged.
            if (indexOfItem != -1)
            {
                ScrollDataItem item = m_ComponentList[indexOfItem];
                m_ComponentList.RemoveAt(indexOfItem);
                m_ComponentList.Insert(insertionIndex, item);
            }
        }

        /// <summary>
        /// Picks the row that hosts the multi-pack item: the last row when that product is unlocked
        /// or all its children are bought, otherwise the first row.
        /// </summary>
        private StoreFrontScrollDataItem GetRowForUnlockAllPack()
        {
            StoreFrontScrollDataItem row = null;

            StorePackController packController = FindAllPacksItem();
            string productID = packController.ProductID;

            if (IsUnlocked(productID) || AreAllChildProductsPurchased(productID))
            {
                row = m_ComponentList.Last() as StoreFrontScrollDataItem;
            }
            else
            {
                row = m_ComponentList.First() as StoreFrontScrollDataItem;
            }

            return row;
        }

        /// <summary>
        /// Call order decides placement, because each AddPackFromTop call takes the topmost row
        /// with room.
        /// </summary>
        protected virtual void CreateSubItemList()
        {
            StorePackController item = FindAllPacksItem();
            StoreFrontScrollDataItem row = GetRowForUnlockAllPack();
            // The multi-pack item becomes sub-item 0 at the row's local origin; afterwards
            // RowHasAllPacks makes FindFirstEmptySlot skip that row.
            AddItemsInSublist(row, Vector3.zero, 0, item);

            StorePackController crtItem = FindSelectedItem();
            // IsAnyItemSelected is tested first, so crtItem is only read when a selected pack
            // exists.
            if ((IsAnyItemSelected()) && (!IsUnlocked(crtItem.ProductID)) && (!crtItem.StorePackDisabled))
            {
                AddPackFromTop(crtItem);
            }

            // iterate from top!
            foreach (var targetItem in m_PackList)
            {
                // Selected, multi-pack and disabled packs are skipped here; the selected one was
                // placed above if it was locked and enabled.
                if (targetItem.StoreItemSelected || UnlocksMultiplePacks(targetItem.ProductID) || targetItem.StorePackDisabled)
                {
                    continue;
                }
                if (!IsUnlocked(targetItem.ProductID))
                {
                    AddPackFromTop(targetItem);
                }
            }
            // iterate from top!
            foreach (var targetItem in m_PackList)
            {
                // The second pass adds unlocked, enabled packs below all locked ones, including a
                // selected pack that is unlocked.
                if (UnlocksMultiplePacks(targetItem.ProductID) || targetItem.StorePackDisabled)
                {
                    continue;
                }
                if (IsUnlocked(targetItem.ProductID))
                {
                    AddPackFromTop(targetItem);
                }
            }
        }

        protected StorePackController FindAllPacksItem()
        {
            return m_PackList.Find(c => UnlocksMultiplePacks(c.ProductID));
        }

        /// <summary>
        /// The item is added only if the row does not already hold it, so repeat calls are
        /// harmless. Once added, it is parented under row.m_ToBeDisplayed at pos in local space.
        /// From AddPackFromTop, subItemIndex equals the row's sub-item count before the add, so it
        /// indexes the new entry.
        /// </summary>
        protected void AddItemsInSublist(StoreFrontScrollDataItem row, Vector3 pos, int subItemIndex, StorePackController item)
        {
            if (!row.SubItems.Contains(item.gameObject))
            {
                row.SubItems.Add(item.gameObject);
                if (row.SubItems[subItemIndex] != null)
                {
                    row.SubItems.Last().transform.parent = row.m_ToBeDisplayed.transform;
                    row.SubItems.Last().transform.localPosition = pos;
                }
            }
        }

        protected bool IsAnyItemSelected()
        {
            return m_PackList.Any(c => c.StoreItemSelected);
        }

        protected StorePackController FindSelectedItem()
        {
            return m_PackList.Find(c => c.StoreItemSelected);
        }

        protected void AddPackFromTop(StorePackController pack)
        {
            sSlotPosition pos = FindFirstEmptySlot();
            AddItemsInSublist(m_ComponentList[pos.row] as StoreFrontScrollDataItem, GetColumnPosition(pos.column), pos.column, pack);
        }

        protected sSlotPosition FindFirstEmptySlot() //All_Pack item needs to be first
        {
            // we're not interested in rows which already have the max number of packs
            sSlotPosition retVal = new sSlotPosition(-1, -1);

            // Rows are scanned top to bottom; the first row with no multi-pack item and fewer than
            // m_NumColumns sub-items wins, and its current count is the column. Example: with 3
            // columns, row 0 holding the multi-pack item and row 1 holding 2 packs, the result is
            // row 1, column 2.
            var item = m_ComponentList.Find(x => ((!RowHasAllPacks((StoreFrontScrollDataItem)x)) && (((StoreFrontScrollDataItem)x).SubItems.Count < m_NumColumns)));
            retVal.row = m_ComponentList.IndexOf(item);
            retVal.column = ((StoreFrontScrollDataItem)item).SubItems.Count;

            return retVal;
        }

        protected bool RowHasAllPacks(StoreFrontScrollDataItem row)
        {
            // Each sub-item is expected to carry a StorePackController.
            return row.SubItems.Any(c => UnlocksMultiplePacks(c.GetComponent<StorePackController>().ProductID));
        }

        /// <summary>
        /// Returns a local position centred on the row: x is the column's centre, y is 0 and z is
        /// -0.1.
        /// </summary>
        protected Vector3 GetColumnPosition(int columnIndex)
        {
            Vector3 retVal = Vector3.zero;

            switch (m_CurrentLayout)
            {
                case eLayoutType.FIXED_WIDTH:
                    // Example: width 512 and 3 columns give -768 + 256 = -512 for column 0, 0 for
                    // column 1 and 512 for column 2.
                    float columnX = -(m_PackWidth * m_NumColumns / 2) + (m_PackWidth * (0.5f + columnIndex));
                    retVal.Set(columnX, 0, -0.1f);
                    break;
                
                case eLayoutType.DYNAMIC:
                    // An orthographic camera's size is half its visible height, so size times
                    // aspect times 2 is the full visible width. Example: size 5 and aspect 1.6
                    // give width 16; 2 columns are each 8 wide, with centres at -4 and 4.
                    float layoutWidth = CameraManager.Instance.GUICamera.orthographicSize * CameraManager.Instance.GUICamera.aspect * 2;
                    float itemWidth = layoutWidth / m_NumColumns;
                    float columnDynX = -(layoutWidth / 2) + (itemWidth * (0.5f + columnIndex));
                    retVal.Set(columnDynX, 0, -0.1f);
                    break;
            }

            return retVal;
        }

        /// <summary>
        /// A pack counts as free when its definition is marked free or default; a name with no
        /// definition is not free.
        /// </summary>
        protected virtual bool IsPackFree(string packName)
        {
            bool isFree = false;

            Pack pack = PackDefinition.Instance.GetPackForItem(packName, false);
            if (pack != null)
            {
                isFree = pack.IsFree || pack.IsDefaultPack;
            }

            return isFree;
        }

        /// <summary>
        /// These static wrappers forward to the StoreFrontUnityIAPUtility singleton, so the nested
        /// comparer and the lambdas can call them without an instance.
        /// </summary>
        static bool AreAllChildProductsPurchased(string productID)
        {
            return StoreFrontUnityIAPUtility.Instance.AreAllChildProductsPurchased(productID);
        }

        static bool IsUnlocked(string productID)
        {
            return StoreFrontUnityIAPUtility.Instance.IsUnlocked(productID);
        }

        static bool UnlocksMultiplePacks(string productID)
        {
            return StoreFrontUnityIAPUtility.Instance.UnlocksMultiplePacks(productID);
        }
        
        static int NumberOfChildProductsLocked(string productID)
        {
            return StoreFrontUnityIAPUtility.Instance.NumberOfChildProductsLocked(productID);
        }
    }
}
