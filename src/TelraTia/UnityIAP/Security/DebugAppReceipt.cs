using UnityEngine.Purchasing;
using UnityEngine.Purchasing.Security;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using TelraTia.Configurations;
using TelraTia.JsonUtilities;
using UnityEngine;

namespace TelraTia.UnityIAP.Security
{
    /// <summary>
    /// Debug app receipt. Contains data distinguished from the PurchaseReceipt
    /// used in production.
    /// </summary>
    public abstract class DebugAppReceipt<TPurchaseReceipt> : DynamicConfiguration
        where TPurchaseReceipt : PurchaseReceipt, new()
    {
        #region Private Constants

        /// <summary>
        /// Debug transaction identifier.
        /// </summary>
        private const string DEBUG_TRANSACTION_ID = "DEBUG";

        /// <summary>
        /// Display name.
        /// </summary>
        private const string DISPLAY_NAME = "Debug App Receipt";

        /// <summary>
        /// Name of the config filename.
        /// </summary>
        private const string CONFIG_FILENAME = "DebugAppReceipt";

        /// <summary>
        /// JSON file extension.
        /// </summary>
        private const string JSON_FILE_EXTENSION = ".json";
        #endregion

        #region Protected Types

        protected class Keys
        {
            public const string PURCHASE_RECEIPTS = "PurchaseReceipts";
        }

        protected class Defaults
        {
            public static ArrayList PURCHASE_RECEIPTS = new ArrayList();
        }

        #endregion

        #region Serialized Private Fields

        /// <summary>
        /// List of debug purchase receipts.
        /// </summary>
        [SerializeField]
        private System.Collections.Generic.List<TPurchaseReceipt> m_PurchaseReceipts = new System.Collections.Generic.List<TPurchaseReceipt>();

        #endregion

        #region Public Constructors

        /// <summary>
        /// Initializes a new instance of the DebugAppReceipt class.
        /// </summary>
        protected DebugAppReceipt()
        {
        }

        #endregion

        #region DynamicConfiguration Members

        protected override string Key
        {
            get { return CONFIG_FILENAME; }
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Gets the receipts.
        /// </summary>
        /// <value>The receipts.</value>
        public IList<IPurchaseReceipt> Receipts
        {
            get { return m_PurchaseReceipts.ToArray(); }
        }

        #endregion

        #region MonoBehaviour Methods

        /// <summary>
        /// Awake this instance.
        /// </summary>
        void Awake()
        {
            int oldCount = m_PurchaseReceipts.Count;
            LoadFromPlayerPrefs();

            bool isLoaded = (m_PurchaseReceipts.Count > oldCount);
            if (isLoaded)
            {
                WriteToJsonFile();
            }
        }

        #endregion

        #region ScriptableObject Members

        /// <see cref="ScriptableObject.OnEnable()"/>
        protected override void OnEnable()
        {
            base.OnEnable();

            Load();
            LoadFromPlayerPrefs();

            WriteToJsonFile();
        }
        #endregion

        #region Protected Static Methods

        /// <summary>
        /// Gets the receipt path.
        /// </summary>
        /// <returns>The receipt path.</returns>
        protected static string GetAbsoluteFilePath(string key)
        {
            var fileName = System.IO.Path.ChangeExtension(key, JSON_FILE_EXTENSION);
            return PathCombine(UnityEngine.Application.dataPath, "Resources", "Configs", fileName);
        }
        #endregion

        #region Protected DynamicConfiguration Members

        /// <summary>
        /// Gets the path of the JSON configuration file.
        /// </summary>
        /// <returns>The JSON configuration file path.</returns>
        protected abstract string GetJsonConfigurationFilePath();

        /// <see cref="DynamicConfiguration.LoadFromJsonFile(JSONFile)"/>
        protected override void LoadFromJsonFile(JSONFile jsonFile)
        {
            m_PurchaseReceipts.Clear();
            if (jsonFile != null)
            {
                var map = jsonFile.Values;
                if (map != null)
                {
                    var receipts = map.GetValue<ArrayList>(Keys.PURCHASE_RECEIPTS, Defaults.PURCHASE_RECEIPTS);
                    if (receipts != null)
                    {
                        for (var i = 0; i < receipts.Count; i++)
                        {
                            if (receipts != null)
                            {
                                Hashtable table = (Hashtable) receipts[i];
                                if (table != null)
                                {
                                    TPurchaseReceipt receipt = new TPurchaseReceipt();
                                    receipt.LoadDebugData(table);
                                    m_PurchaseReceipts.Add(receipt);
                                }
                            }
                        }
                    }
                }
            }
        }
        #endregion

        #region Public Methods

        /// <summary>
        /// Adds the purchase receipt.
        /// </summary>
        /// <param name="product">Product.</param>
        public void AddPurchaseReceipt(Product product)
        {
            var receipt = CreatePurchaseReceipt(product, System.DateTime.Now);
            if (m_PurchaseReceipts != null && receipt != null)
            {
                m_PurchaseReceipts.Add(receipt);
                SaveToPlayerPrefs();
                WriteToJsonFile();
            }
        }

        /// <summary>
        /// Gets the purchase receipts for a product ID.
        /// </summary>
        /// <param name="productID">Product ID.</param>
        public IList<IPurchaseReceipt> GetPurchaseReceipts(string productID)
        {
            IList<IPurchaseReceipt> result = new List<IPurchaseReceipt>();
            if (m_PurchaseReceipts != null)
            {
                for (var i = 0; i < m_PurchaseReceipts.Count; i++)
                {
                    IPurchaseReceipt receipt = m_PurchaseReceipts[i];
                    if ((receipt != null) && (receipt.productID == productID))
                    {
                        result.Add(receipt);
                    }
                }
            }

            return (result);
        }

        #endregion

        #region Protected Static Methods
        /// <summary>
        /// Gets the product definition.
        /// </summary>
        /// <returns>
        /// The product definition.
        /// </returns>
        /// <param name='product'>
        /// Product.
        /// </param>
        protected static ProductDefinition GetProductDefinition(Product product)
        {
            ProductDefinition result = null;
            if (product != null)
            {
                result = product.definition;
            }

            return (result);
        }
        #endregion

        #region Protected Methods

        /// <summary>
        /// Creates the purchase receipt.
        /// </summary>
        /// <returns>The purchase receipt.</returns>
        /// <param name="product">Product.</param>
        /// <param name="purchaseDate">Purchase date.</param>
        protected virtual TPurchaseReceipt CreatePurchaseReceipt(Product product, System.DateTime purchaseDate)
        {
            TPurchaseReceipt result = default(TPurchaseReceipt);
            return(result);
        }
        #endregion

        #region Private Static Methods

        private static string PathCombine(params string[] paths)
        {
            string result = null;
            if (paths != null)
            {
                result = paths.Aggregate(Path.Combine);
            }

            return (result);
        }
        #endregion


        #region Private Methods

        private bool IsJsonWritable()
        {
            bool result = false;
            #if UNITY_EDITOR
            result = true;
            #endif
            return (result);
        }

        /// <summary>
        /// Writes the receipts to the JSON configuration file.
        /// </summary>
        /// <param name="filePath">File path; the configuration file path when empty.</param>
        private void WriteToJsonFile(string filePath = null)
        {
            if (IsJsonWritable())
            {
                string json = ToJson();
                if (!string.IsNullOrEmpty(json))
                {
                    if (string.IsNullOrEmpty(filePath))
                    {
                        filePath = GetJsonConfigurationFilePath();
                    }

                    File.WriteAllText(filePath, json);
                }
            }
        }

        /// <summary>
        /// Loads the receipts from debug player preferences.
        /// </summary>
        private void LoadFromPlayerPrefs()
        {
        }

        /// <summary>
        /// Saves the receipts to debug player preferences.
        /// </summary>
        private void SaveToPlayerPrefs()
        {
        }

        /// <summary>
        /// Converts the receipts to JSON.
        /// </summary>
        /// <returns>The json.</returns>
        protected string ToJson()
        {
            StringBuilder builder = new StringBuilder();
            builder.Append("{\n");
            builder.AppendFormat("\t\"{0}\":\n", Keys.PURCHASE_RECEIPTS);
            builder.Append("\t[\n");
            if (m_PurchaseReceipts != null)
            {
                for (var i = 0; i < m_PurchaseReceipts.Count; i++)
                {
                    var receipt = m_PurchaseReceipts[i];
                    if (receipt != null)
                    {
                        string json = receipt.ToJson(3);
                        builder.Append(json);
                        if (i < (m_PurchaseReceipts.Count - 1))
                        {
                            builder.Append(",");
                        }

                        builder.Append("\n");
                    }
                }
            }

            builder.Append("\t]\n");
            builder.Append("}");
            return(builder.ToString());
        }
        #endregion
    }
}
