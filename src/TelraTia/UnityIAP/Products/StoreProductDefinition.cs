using UnityEngine;
using UnityEngine.Purchasing;

namespace TelraTia.UnityIAP.Products
{
    /// <summary>
    /// Data container containing the definition of a store product.
    /// </summary>
    [System.Serializable]
    public class StoreProductDefinition
    {
        /// <summary>
        /// Default values for properties.
        /// </summary>
        public static class Defaults
        {
            public const StoreProduct.eType TYPE = StoreProduct.eType.NonConsumable;

            public const bool IS_ENABLED = true;

            public const string ID = "";
            public const string STORE_SPECIFIC_ID = "";
        }

        [Tooltip("Unity IAP product ID. Potentially independent of store IDs.")]
        [SerializeField] private string m_ID = Defaults.ID;
        [Tooltip("The ID this product has on a store.")]
        [SerializeField] private string m_StoreSpecificID = Defaults.STORE_SPECIFIC_ID;
        [Tooltip("The product type.")]
        [SerializeField] private StoreProduct.eType m_Type = Defaults.TYPE;
        [Tooltip("Indicates whether a product should be offered for sale.")]
        [SerializeField] private bool m_IsEnabled = Defaults.IS_ENABLED;

        /// <summary>
        /// Creates a new instance of <see cref="StoreProductDefinition"/>.
        /// </summary>
        public StoreProductDefinition()
        {
        }

        /// <summary>
        /// Creates a new instance of <see cref="StoreProductDefinition"/>.
        /// </summary>
        /// <param name="id">The product ID (store-agnostic).</param>
        /// <param name="storeSpecificId">The store-specific product ID.</param>
        /// <param name="type">The type of store product.</param>
        public StoreProductDefinition(string id, string storeSpecificId, StoreProduct.eType type)
        {
            m_ID = id;
            m_IsEnabled = !string.IsNullOrEmpty(id) && !string.IsNullOrEmpty(storeSpecificId);
            m_StoreSpecificID = storeSpecificId;
            m_Type = type;
        }

        /// <summary>
        /// Creates a new instance of <see cref="StoreProductDefinition"/>.
        /// </summary>
        /// <param name="definition">A Unity IAP product definition.</param>
        public StoreProductDefinition(ProductDefinition definition)
        {
            m_ID = string.Empty;
            m_StoreSpecificID = string.Empty;
            m_Type = Defaults.TYPE;
            m_IsEnabled = Defaults.IS_ENABLED;

            if (definition != null)
            {
                m_ID = definition.id;
                m_IsEnabled = definition.enabled;
                m_StoreSpecificID = definition.storeSpecificId;
                m_Type = (StoreProduct.eType)definition.type;
            }
        }

        public bool IsEnabled
        {
            get
            {
                return m_IsEnabled;
            }
        }

        /// <summary>
        /// Gets the ID used to create this instance.
        /// </summary>
        public string ID
        {
            get
            {
                return m_ID;
            }
        }

        /// <summary>
        /// Gets the store-specific ID associated with this product.
        /// </summary>
        public string StoreSpecificID
        {
            get
            {
                return m_StoreSpecificID;
            }
        }

        /// <summary>
        /// Gets the defined product type.
        /// </summary>
        public StoreProduct.eType Type
        {
            get
            {
                return m_Type;
            }
        }

        /// <summary>
        /// Returns a <see cref="string"/> representation of this object.
        /// </summary>
        /// <returns>The <see cref="string"/>.</returns>
        public override string ToString()
        {
            var sb = new System.Text.StringBuilder();
            var type = GetType();

            sb.AppendFormat("{0} ", type.Name);
            sb.Append("(");

            sb.AppendFormat("ID=\"{0}\", ", ID);
            sb.AppendFormat("IsEnabled={0}, ", IsEnabled);
            sb.AppendFormat("StoreSpecificID=\"{0}\", ", StoreSpecificID);
            sb.AppendFormat("Type={0}", Type);

            sb.Append(")");

            return sb.ToString();
        }

        public static implicit operator ProductDefinition(StoreProductDefinition input)
        {
            ProductDefinition output = null;

            if (input != null)
            {
                output = new ProductDefinition(input.ID, input.StoreSpecificID, (ProductType)input.Type, input.IsEnabled);
            }

            return output;
        }

        public static implicit operator StoreProductDefinition(ProductDefinition input)
        {
            StoreProductDefinition output = null;

            if (input != null)
            {
                output = new StoreProductDefinition(input);
            }

            return output;
        }
    }
}
