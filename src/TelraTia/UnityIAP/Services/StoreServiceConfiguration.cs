using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TelraTia.Configurations;
using TelraTia.JsonUtilities;
using TelraTia.UnityIAP.Products;

namespace TelraTia.UnityIAP.Services
{
	[System.Serializable]
	public abstract class StoreServiceConfiguration : SwrveDynamicConfiguration
	{
		private const string CONFIG_FILENAME = "InAppPurchasing";
		public abstract string DisplayName { get; }

		[Tooltip("The product configurations with which the store will be initialized.")]
		[SerializeField, ReadOnly] private List<StoreProductConfiguration> m_ProductConfigurations = new List<StoreProductConfiguration>();
		[Tooltip("The subscription configurations with which the store will be initialized.")]
		[SerializeField] private Configurations.SubscriptionsConfiguration m_SubscriptionsConfiguration = new Configurations.SubscriptionsConfiguration();

		public IList<StoreProductConfiguration> ProductConfigurations { get { return m_ProductConfigurations.AsReadOnly(); } }
		public Configurations.SubscriptionsConfiguration SubscriptionsConfiguration { get { return m_SubscriptionsConfiguration; } }

		#region Implementation: SwrveDynamicConfiguration
		protected override string Key { get { return CONFIG_FILENAME; } }

		protected override void LoadFromJsonFile(JSONFile jsonFile)
		{
			if (jsonFile != null)
			{
				Hashtable configuration = jsonFile.Values;
				if (configuration != null)
				{
					IList<StoreProductConfiguration> products = LoadProducts(configuration);
					if (m_ProductConfigurations != null && products != null)
					{
						IList<StoreProductConfiguration> newProducts = UpdateProducts(m_ProductConfigurations, products);
						if (newProducts != null)
						{
							m_ProductConfigurations.Clear();
							m_ProductConfigurations.AddRange(newProducts);
							SetDirty(this);
						}
					}
				}
			}
		}
		#endregion

		#region Helpers
		protected class Keys
		{
			public const string PRODUCTS = "Products";
		}

		protected class Defaults
		{
			public static Hashtable PRODUCTS = new Hashtable();
		}

		private static StoreProductConfiguration GetProductConfigWithID(IList<StoreProductConfiguration> configs, string id)
		{
			StoreProductConfiguration result = null;
			if (configs != null && !string.IsNullOrEmpty(id))
			{
				for (int i = 0; i < configs.Count; i++)
				{
					StoreProductConfiguration config = configs[i];
					if (config != null && config.ProductID == id)
					{
						result = config;
					}
				}
			}
			return result;
		}

		private static IList<StoreProductConfiguration> LoadProducts(Hashtable config)
		{
			List<StoreProductConfiguration> result = new List<StoreProductConfiguration>();
			if (config != null && config.ContainsKey(Keys.PRODUCTS))
			{
				Hashtable products = config.GetValue(Keys.PRODUCTS, Defaults.PRODUCTS);
				if (products != null)
				{
					foreach (DictionaryEntry item in products)
					{
						Hashtable product = (item.Value as Hashtable);
						if (product != null)
						{
							StoreProductConfiguration productConfiguration = new StoreProductConfiguration(product);
							result.Add(productConfiguration);
						}
					}
				}
			}
			return result.AsReadOnly();
		}

		private static void SetDirty(Object instance)
		{
#if UNITY_EDITOR
			if (Application.isPlaying == false)
			{
				if (instance != null) { UnityEditor.EditorUtility.SetDirty(instance); }
			}
#endif
		}

		private IList<StoreProductConfiguration> UpdateProducts(IList<StoreProductConfiguration> oldProducts, IList<StoreProductConfiguration> newProducts)
		{
			IList<StoreProductConfiguration> result = new List<StoreProductConfiguration>();
			if (newProducts != null)
			{
				for (int i = 0; i < newProducts.Count; i++)
				{
					StoreProductConfiguration newProduct = newProducts[i];
					if (newProduct != null)
					{
						StoreProductConfiguration oldProduct = GetProductConfigWithID(oldProducts, newProduct.ProductID);
						if (oldProduct != null)
						{
							if (Application.isPlaying)
							{
								List<string> variants = new List<string>();
								variants.Add(oldProduct.StoreSpecificID);
								variants.AddRange(oldProduct.Variants);
								newProduct.AddVariants(variants);
							}
							newProduct.ShouldUseSegmentationGroup = (newProduct.StoreSpecificID == oldProduct.StoreSpecificID);
						}
						result.Add(newProduct);
					}
				}
			}
			return result;
		}
        #endregion
    }
}
