/*
 * Singleton that answers pack lookups by pack name and by item name, using the tables held by a
 * PackDefinitionConfiguration. Initialize creates and loads that configuration once. Every other
 * member reads m_Configuration, so Initialize must run first.
 */
using System.Collections.Generic;

using TelraTia.Configurations;
using TelraTia.UnityIAP.Products;

namespace TelraTia.PackDefinitionModule
{
    public class PackDefinition : Singleton<PackDefinition>
    {
        private PackDefinitionConfiguration m_Configuration = null;

        private const string SWRVE_HEADER = "\"---- FROM SWRVE ----\"";
        private const string CONFIGS_HEADER = "\"---- FROM CONFIGS ----\"";

        public IEnumerable<Pack> Packs
        {
            // These are the values of the configuration's live dictionary, so a later reload
            // changes what callers see.
            get { return m_Configuration.Packs.Values; }
        }

        public bool Contains(string packName)
        {
            return (null != GetPack(packName));
        }
        /// <summary>
        /// Checks each pack's own item list in turn, not the item-to-pack index.
        /// </summary>
        public bool ContainsItem(string itemName)
        {
            foreach(KeyValuePair<string,Pack> packPair in m_Configuration.Packs)
            {
                var pack = packPair.Value;
                if(pack.Contains(itemName))
                {
                    return true;
                }
            }
            return false;
        }

        public Pack GetPack(string packName)
        {
            Pack pack = null;
            if (m_Configuration.Packs.ContainsKey(packName))
            {
                pack = m_Configuration.Packs[packName];
            }

            return pack;
        }

        /// <summary>
        /// Example: if "hat" is listed in packs A and B and both exist, the result is [A, B]. If
        /// "hat" has no listing but a pack is named "hat", the result is that pack alone. Otherwise
        /// the list is empty, never null. Listed names that are empty or have no Pack are skipped.
        /// </summary>
        public IList<Pack> GetPacksForItem(string itemName, bool fromSwrve = false)
        {
            IList<Pack> packs = new List<Pack>();
            if (m_Configuration.ItemToPackNameMap.ContainsKey(itemName))
            {
                var packNames = m_Configuration.ItemToPackNameMap[itemName];
                if (null != packNames)
                {
                    for (int i = 0; i < packNames.Count; ++i)
                    {
                        var next = packNames[i];
                        if (!string.IsNullOrEmpty(next))
                        {
                            var pack = GetPack(next);
                            if (null != pack)
                            {
                                packs.Add(pack);
                            }
                        }
                    }
                }
            }

            if (0 == packs.Count)
            {
                //  If no packs are defined for this item then the item is probably a
                //  pack itself. 
                var pack = GetPack(itemName);
                if (null != pack)
                {
                    packs.Add(pack);
                }
            }

            return packs;
        }

        /// <summary>
        /// Takes the first non-null pack from GetPacksForItem, so the index order decides the
        /// result. Returns null when the item belongs to no pack.
        /// </summary>
        public Pack GetPackForItem(string itemName, bool fromSwrve = false)
        {
            Pack result = null;

            var packList = GetPacksForItem(itemName, fromSwrve);
            if (null != packList)
            {
                for (int i = 0; i < packList.Count; ++i)
                {
                    if (null != packList[i])
                    {
                        result = packList[i];
                        break;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// An unknown name gives false. Only the IsFree flag counts, not IsDefaultPack.
        /// </summary>
        public bool IsPackFree(string packName)
        {
            if (m_Configuration.Packs.ContainsKey(packName))
            {
                return m_Configuration.Packs[packName].IsFree;
            }
            return false;
        }

        #region Inherited
        protected override void Initialize()
        {
            // The null check keeps repeat calls from creating and loading the configuration again.
            if(null == m_Configuration)
            {
                m_Configuration = TelraTia.Configurations.DynamicConfiguration.Create<PackDefinitionConfiguration>();
                m_Configuration.Load();
            }
        }
#endregion
    }
}
