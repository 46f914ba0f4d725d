/*
 * Holds advertisement configuration types: an enum of warning view choices, and ConditionalRule,
 * which says when ads at some locations are skipped because an ad was already shown at another
 * location. ConditionalRule.FromHashtable builds a rule from a parsed hashtable, starting from
 * sample defaults.
 */
using System;
using System.Collections;
namespace Landano.Advertisements.Configurations
{
	public class AdvertisementAdConfig
	{
		public enum eWarningViewAction
		{
			NONE,
			AGE_GATE,
			MESSAGE_BOX,
			MESSAGE_BOX_AGE_GATE,
			AGE_GATE_MESSAGE_BOX
		}

		/// <summary>
		/// AdWrapper.LocationRules reads this rule. An ad shown at any LocationsCheckedForCondition
		/// leaves only whitelisted ads at SkipDisplayForTheseLocations, for the listed services, or
		/// for every service when the list is empty.
		/// </summary>
		public struct ConditionalRule
		{
			private static class Keys
			{
				public const string LOCATIONS_CHECKED_FOR_CONDITION = "LocationsCheckedForCondition";

				public const string SKIP_DISPLAY_FOR_THESE_LOCATIONS = "SkipDisplayForTheseLocations";

				public const string SERVICES_TO_CHECK = "ServicesToCheck";
			}

			public string[] LocationsCheckedForCondition;
			 
			public string[] SkipDisplayForTheseLocations;

			public string[] ServicesToCheck;

			/// <summary>
			/// Sample values that every parsed rule starts from before its keys are read.
			/// </summary>
			public static readonly AdvertisementAdConfig.ConditionalRule Empty = new AdvertisementAdConfig.ConditionalRule
			{
				LocationsCheckedForCondition = new string[]
				{
				"LocationName1"
				},
				SkipDisplayForTheseLocations = new string[]
				{
				"LocationName2"
				},
				ServicesToCheck = new string[]
				{
				"DefaultService1",
				"DefaultService2"
				}
			};

			/// <summary>
			/// Each key that is present replaces its array with a new one, so the arrays shared
			/// with Empty are never modified; absent keys keep Empty's values. Each value must be
			/// an ArrayList of strings, or the casts throw.
			/// </summary>
			public static AdvertisementAdConfig.ConditionalRule FromHashtable(Hashtable table)
			{
				AdvertisementAdConfig.ConditionalRule result = Empty;
				if (table.Contains("LocationsCheckedForCondition"))
				{
					ArrayList arrayList = (ArrayList)table["LocationsCheckedForCondition"];
					result.LocationsCheckedForCondition = new string[arrayList.Count];
					for (int i = 0; i < result.LocationsCheckedForCondition.Length; i++)
					{
						result.LocationsCheckedForCondition[i] = (string)arrayList[i];
					}
				}
				if (table.Contains("SkipDisplayForTheseLocations"))
				{
					ArrayList arrayList2 = (ArrayList)table["SkipDisplayForTheseLocations"];
					result.SkipDisplayForTheseLocations = new string[arrayList2.Count];
					for (int j = 0; j < result.SkipDisplayForTheseLocations.Length; j++)
					{
						result.SkipDisplayForTheseLocations[j] = (string)arrayList2[j];
					}
				}
				if (table.Contains("ServicesToCheck"))
				{
					ArrayList arrayList3 = (ArrayList)table["ServicesToCheck"];
					result.ServicesToCheck = new string[arrayList3.Count];
					for (int k = 0; k < result.ServicesToCheck.Length; k++)
					{
						// Service names are upper-cased, so a service matches a rule only if its
						// name is upper case.
						result.ServicesToCheck[k] = ((string)arrayList3[k]).ToUpper();
					}
				}
				return result;
			}
		}
	}
}
