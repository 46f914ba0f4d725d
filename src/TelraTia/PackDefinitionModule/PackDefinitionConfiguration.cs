/*
 * Builds the pack tables from a JSON config, then lets Swrve user resources move items between
 * packs and reset pack flags. LoadFromJsonFile clears both tables and reads the DISABLED_PACKS and
 * FREE_PACKS name lists. It then builds one Pack for each PACKS entry, plus an index from each
 * item name to the packs that list it, and finally calls UpdateFromSwrveResources. That second
 * pass reaches packs through the PackDefinition singleton while it edits this object's own tables.
 * Packs and ItemToPackNameMap expose the live dictionaries.
 */
using System.Collections;
using System.Collections.Generic;

using TelraTia.Extensions;

using JSONFile = TelraTia.JsonUtilities.JSONFile;

namespace TelraTia.PackDefinitionModule
{
    public class PackDefinitionConfiguration : TelraTia.Configurations.SwrveDynamicConfiguration
    {
        #region Constructor
        public PackDefinitionConfiguration() { }
        #endregion

        #region Properties
        /// <summary>
        /// The value "PackDefinition" names the config and is also the Swrve resource id looked up
        /// later.
        /// </summary>
        protected override string Key
        {
            get { return CONFIG_FILENAME; }
        }

        public IDictionary<string, Pack> Packs
        {
            get { return m_Packs; }
        }

        public IDictionary<string, List<string>> ItemToPackNameMap
        {
            get { return m_ItemToPackNameMap; }
        }
        #endregion

        #region Protected
        protected override void LoadFromJsonFile(JSONFile jsonFile)
        {
            // Both tables are rebuilt from scratch on each load, so nothing from an earlier load
            // survives.
            m_Packs.Clear();
            m_ItemToPackNameMap.Clear();

            //  DISABLED_PACKS
            var disabledPackNames = new List<string>();
            if (jsonFile.ContainsKey(Keys.DISABLED_PACKS))
            {
                // A missing key, or a value that is not a list, leaves the list empty, so no pack
                // is disabled.
                var disabledPacks = jsonFile.GetObjectValue(Keys.DISABLED_PACKS) as ArrayList;
                if (null != disabledPacks)
                {
                    disabledPackNames.AddRange(disabledPacks.ToList<string>());
                }
            }

            //  FREE_PACKS
            var freePackNames = new List<string>();
            if (jsonFile.ContainsKey(Keys.FREE_PACKS))
            {
                var freePacks = jsonFile.GetObjectValue(Keys.FREE_PACKS) as ArrayList;
                if (null != freePacks)
                {
                    freePackNames.AddRange(freePacks.ToList<string>());
                }
            }

            //  PACKS
            if (jsonFile.ContainsKey(Keys.PACKS))
            {
                var packsHash = jsonFile.GetObjectValue(Keys.PACKS) as Hashtable;
                foreach (DictionaryEntry entry in packsHash)
                {
                    var packName = entry.Key as string;

                    // A name already in m_Packs is logged and skipped, so the first entry is kept.
                    if (m_Packs.ContainsKey(packName))
                    {
                        Log(string.Format(PACK_ALREADY_EXISTS_FORMAT, packName));
                        continue;
                    }

                    // The flags come from exact membership of the pack name in the two lists read
                    // above.
                    var isDisabled = disabledPackNames.Contains(packName);
                    var isFree     = freePackNames.Contains(packName);

                    var pack = new Pack(packName, entry.Value as ArrayList, isFree, isDisabled);
                    m_Packs[packName] = pack;

                    // Reads the same list again, and every entry, turned into text, is indexed. An
                    // item listed by two packs maps to both names, in the order the packs were
                    // read.
                    var items = entry.Value as ArrayList;
                    if (null != items)
                    {
                        for(int i = 0; i < items.Count; ++i)
                        {
                            var next = items[i].ToString();
                            if(!m_ItemToPackNameMap.ContainsKey(next))
                            {
                                m_ItemToPackNameMap[next] = new List<string>();
                            }
                            m_ItemToPackNameMap[next].Add(packName);
                        }
                    }
                }
            }

            // The Swrve pass runs last, so its moves and flag changes win over the JSON values.
            UpdateFromSwrveResources();
        }
        #endregion

        #region Private - Swrve
        private void UpdateFromSwrveResources()
        {
            // Returns without changes until the SDK is initialised, leaving the JSON result as it
            // stands.
            if (!SwrveComponent.Instance.SDK.Initialised)
            {
                return;
            }

            var resourceManager = SwrveComponent.Instance.SDK.ResourceManager;
            if (null != resourceManager)
            {
                var resources = resourceManager.UserResources;
                if (null != resources)
                {
                    var packResource = resourceManager.GetResource(Key);
                    if (null != packResource)
                    {
                        var newPacks = new List<string>();
                        var newDisabledPacks = new List<string>();
                        var newFreePacks = new List<string>();

                        //  fetch the Pack resource and go through every attribute
                        //  - each attribute (most likely an "item_class") will be
                        //      the name of an item that needs to be moved to the new
                        //      pack specified in the attribute's value.
                        foreach (var attribute in packResource.Attributes)
                        {
                            // For a move, the attribute value is the item name and the attribute
                            // key gives the destination pack.
                            var itemName = attribute.Value;

                            // Example: the key "PACKS.Summer[1]" loses the prefix and everything
                            // from the first bracket, leaving "Summer".
                            var packName = TrimPackNameFromSwrve(attribute.Key);

                            // Reserved Swrve fields are skipped here. Keys containing FREE_PACKS
                            // or DISABLED_PACKS go to the flag branches below.
                            if (!packName.Equals(SwrveKeys.UID)
                                && !packName.Equals(SwrveKeys.NAME)
                                && !packName.Equals(SwrveKeys.ITEM_CLASS)
                                && !packName.Equals(SwrveKeys.DESCRIPTION)
                                && !packName.Equals(SwrveKeys.THUMBNAIL)
                                && !packName.Contains(Keys.FREE_PACKS)
                                && !packName.Contains(Keys.DISABLED_PACKS))
                            {
                                var existingPackName = string.Empty;
                                // The pack that currently holds the item is recorded in newPacks.
                                // These source packs are the only ones whose flags get checked
                                // later.
                                var existingPack = Singleton<PackDefinition>.Instance.GetPackForItem(itemName, true);
                                if (null != existingPack)
                                {
                                    existingPackName = existingPack.Name;

                                    if (!newPacks.Contains(existingPack.Name))
                                    {
                                        newPacks.Add(existingPack.Name);
                                    }
                                }

                                // The move happens only when the item sits in a different pack. If
                                // the destination name has no Pack, the move does nothing.
                                if (!string.IsNullOrEmpty(existingPackName) && !existingPackName.Equals(packName))
                                {
                                    MoveItemToPack(itemName, existingPackName, packName);
                                }
                            }
                            else if (packName.Contains(Keys.FREE_PACKS))
                            {
                                // In the flag branches the attribute value is read as a pack name,
                                // not an item name.
                                newFreePacks.Add(itemName);
                            }
                            else if (packName.Contains(Keys.DISABLED_PACKS))
                            {
                                newDisabledPacks.Add(itemName);
                            }
                        }

                        // Changes are gathered first and applied in separate loops, because
                        // assigning into m_Packs while looping over it with foreach would break
                        // the enumerator.
                        var disabledPackNameHash = new Dictionary<string,bool>();
                        var freePackNameHash     = new Dictionary<string,bool>();

                        // Example: pack A was free in the JSON and had an item moved out of it. If
                        // no FREE_PACKS attribute names A, freePackNameHash gets A=false and A is
                        // rebuilt as not free.
                        foreach(var packPair in m_Packs)
                        {
                            var packName = packPair.Key;
                            if(newPacks.Contains(packName))
                            {
                                var isDisabled = newDisabledPacks.Contains(packName);
                                var isFree = newFreePacks.Contains(packName);

                                if(packPair.Value.IsDisabled != isDisabled)
                                {
                                    disabledPackNameHash.Add(packName, isDisabled);
                                }

                                if(packPair.Value.IsFree != isFree)
                                {
                                    freePackNameHash.Add(packName, isFree);
                                }
                            }
                        }

                        foreach(KeyValuePair<string,bool> freePackPair in freePackNameHash)
                        {
                            var packName = freePackPair.Key;
                            // A pack is replaced with a copy that carries the new flags. Because
                            // the copy shares the old item list, earlier moves carry over. A
                            // disabled change for the same pack is merged here and removed so it
                            // is not applied twice.
                            var oldPack = m_Packs[packName];

                            var isDisabled = oldPack.IsDisabled;
                            if(disabledPackNameHash.ContainsKey(packName))
                            {
                                isDisabled = disabledPackNameHash[packName];
                                disabledPackNameHash.Remove(packName);
                            }

                            m_Packs[packName] = new Pack(oldPack, freePackPair.Value, isDisabled);
                        }

                        //  this would probably never be hit
                        foreach(KeyValuePair<string,bool> disabledPackPair in disabledPackNameHash)
                        {
                            // Entries left at this point are packs whose disabled flag changed
                            // while the free flag did not.
                            var packName = disabledPackPair.Key;
                            var oldPack = m_Packs[packName];

                            var isFree = false;
                            if(freePackNameHash.ContainsKey(packName))
                            {
                                isFree = freePackNameHash[packName];
                            }

                            m_Packs[packName] = new Pack(oldPack, isFree, disabledPackPair.Value);
                        }
                    }
                }
            }
        }
        #endregion

        #region Private - Helpers
        /// <summary>
        /// Does nothing unless the name is non-empty and both packs exist. The same PackItem object
        /// leaves the source and is appended to the destination, then the index swaps the source
        /// name for the destination name.
        /// </summary>
        private void MoveItemToPack(string itemName, Pack source, Pack destination)
        {
            if (!string.IsNullOrEmpty(itemName) && null != source && null != destination)
            {
                var item = source.GetItem(itemName);
                RemoveItem(source, item);
                AddItem(destination, item);

                // The index is updated only when the item name is already a key in it.
                if (m_ItemToPackNameMap.ContainsKey(itemName))
                {
                    m_ItemToPackNameMap[itemName].Remove(source.Name);
                    m_ItemToPackNameMap[itemName].Add(destination.Name);
                }
            }
        }
        /// <summary>
        /// Names are resolved through the PackDefinition singleton. An unknown name becomes null,
        /// which the overload above ignores.
        /// </summary>
        private void MoveItemToPack(string itemName, string source, string destination)
        {
            var sourcePack = Singleton<PackDefinition>.Instance.GetPack(source);
            var destinationPack = Singleton<PackDefinition>.Instance.GetPack(destination);

            MoveItemToPack(itemName, sourcePack, destinationPack);
        }

        private void AddItem(Pack pack, PackItem item)
        {
            if (null != pack && null != item)
            {
                pack.Items.Add(item);
            }
        }

        private void RemoveItem(Pack pack, PackItem item)
        {
            if (null != item)
            {
                RemoveItem(pack, item.Name);
            }
        }
        /// <summary>
        /// Removes at most one entry. Nothing happens when GetItemIndexByName returns -1.
        /// </summary>
        private void RemoveItem(Pack pack, string itemName)
        {
            var itemIndex = GetItemIndexByName(pack, itemName);
            if(itemIndex >= 0)
            {
                pack.Items.RemoveAt(itemIndex);
            }
        }
        /// <summary>
        /// Returns -1 for an empty name or when nothing matches. Null entries are skipped. The scan
        /// does not stop early, so the last matching index wins.
        /// </summary>
        private int GetItemIndexByName(Pack pack, string itemName)
        {
            var index = -1;
            if(!string.IsNullOrEmpty(itemName))
            {
                for (int i = 0; i < pack.Items.Count; ++i)
                {
                    var next = pack.Items[i];
                    if(null != next && next.Name.Equals(itemName))
                    {
                        index = i;
                    }
                }
            }
            return index;
        }

        /// <summary>
        /// Every occurrence of "PACKS." is removed, then everything from the first '[' onward is
        /// cut off. A key with no bracket keeps the rest unchanged.
        /// </summary>
        private string TrimPackNameFromSwrve(string packName)
        {
            packName = packName.Replace(SWRVE_PACK_PREFIX, string.Empty);

            var firstBracketIndex = packName.IndexOf('[');
            if (firstBracketIndex >= 0)
            {
                packName = packName.Remove(firstBracketIndex);
            }

            return packName;
        }

        private static void Log(string message)
        {
            Debudge.Log(MODULE, message);
        }
        private static void LogWarning(string message)
        {
            Debudge.LogWarning(MODULE, message);
        }
        #endregion

        #region Private - Defaults
        private static class Defaults
        {
            /// <summary>
            /// Default content: DEFAULT_PACK is free and holds no items, and no pack is disabled.
            /// </summary>
            public static ArrayList FREE_PACKS = new ArrayList() { DEFAULT_PACK };

            public static Hashtable PACKS = new Hashtable()
            {
                { DEFAULT_PACK, new ArrayList()
                {

                }}
            };

            public static ArrayList DISABLED_PACKS = new ArrayList() { };
        }
        #endregion

        #region Private - Keys
        private static class Keys
        {
            public const string FREE_PACKS     = "FREE_PACKS";
            public const string PACKS          = "PACKS";
            public const string DISABLED_PACKS = "DISABLED_PACKS";
        }
        public static class SwrveKeys
        {
            public const string ITEM_CLASS     = "item_class";
            public const string NAME           = "name";
            public const string UID            = "uid";
            public const string DESCRIPTION    = "description";
            public const string THUMBNAIL      = "thumbnail";
        }
        #endregion

        #region Constants
        private const string DEFAULT_PACK = "DEFAULT_PACK";

        private const string CONFIG_FILENAME = "PackDefinition";

        private const string MODULE = "PackDefinition";
        private const string PACK_ALREADY_EXISTS_FORMAT = "The pack '{0}' already exists.";

        private const string SWRVE_PACK_PREFIX = "PACKS.";

        private const string BRACKETS_FORMAT = "[{0}]";
        #endregion

        #region Variables
        /// <summary>
        /// Pack name to Pack, and item name to the names of the packs that list it. Both are
        /// cleared and refilled on every load.
        /// </summary>
        private readonly IDictionary<string, Pack> m_Packs                      = new Dictionary<string, Pack>();
        private readonly IDictionary<string, List<string>> m_ItemToPackNameMap  = new Dictionary<string, List<string>>();
        #endregion
    }
}
