using System.Collections;

namespace TelraTia.Configurations.Filtering
{
	public class RegionFilter : IFilter
	{
		public void Process(FilterableConfiguration configuration, object data)
		{
			ArrayList regionsData = (data as ArrayList);
			string  countryCode   = DataServerClient.Instance.ClientCountryCode;
			string  regionCode    = DataServerClient.Instance.ClientRegionCode;

			// Filter based on client region code.
			Hashtable overrides = GetOverridesForRegion(regionsData, countryCode, regionCode);

			if (configuration != null)
			{
				configuration.SetOverrides(overrides);
			}
		}

		private static Hashtable GetOverridesForRegion(ArrayList entries, string countryCode, string regionCode)
		{
			Hashtable overrides = new Hashtable();

			// The json must be an array of entries so make sure the root is a valid array.
			if (entries != null
			&& !string.IsNullOrEmpty(countryCode))
			{
				foreach (object entryObject in entries)
				{
					// Make sure the entry is a valid hashtable.
					Hashtable entry = (entryObject as Hashtable);

					if (entry != null)
					{
						// Get the list of country codes for checking against the client country code.
						ArrayList countries = HashtableExtensions.GetValue<ArrayList>(entry, Keys.COUNTRIES);
						ArrayList regions   = HashtableExtensions.GetValue<ArrayList>(entry, Keys.REGIONS);

						// Country codes are mandatory and therefore if not found, simply skip the region.
						if (countries != null)
						{
							bool validEntry = (countryCode != "XX") &&
											   countries.Contains(countryCode) &&
											  (regions == null || regions.Count == 0 || regions.Contains(regionCode));

							validEntry |= countries.Contains("*"); // Catch-all entry

							if (validEntry)
							{
								// Get the possible overrides, if they can't be found simply skip the region.
								Hashtable entryOverrides = HashtableExtensions.GetValue<Hashtable>(entry, Keys.OVERRIDES);

								// Add all overrides to the list of overrides.
								if (entryOverrides != null)
								{
									foreach (DictionaryEntry keyValuePair in entryOverrides)
									{
										string path = (keyValuePair.Key as string);

										if (!string.IsNullOrEmpty(path))
										{
											overrides[path] = keyValuePair.Value;
										}
									}
								}
							}
						}
					}
				}
			}

			return overrides;
		}

		#region Nested Classes

		private static class Keys
		{
			public const string OVERRIDES = "Overrides";
			public const string COUNTRIES = "Countries";
			public const string REGIONS   = "Regions";
		}

		#endregion
	}
}
