/*
 * Calls static methods on a Java helper class through Unity's Android bridge to consume purchases
 * and to check or delete package files. Each method skips the Java call when the helper is null or
 * its argument is null or empty.
 */
using UnityEngine;

namespace TelraTia.UnityIAP.Services.Android.GooglePlay
{
	internal class GooglePlayInterop
	{
		/// <summary>
		/// Bound once in the constructor; every method calls its static members by the names in
		/// MethodNames.
		/// </summary>
		private AndroidJavaClass m_Extensions;

		public GooglePlayInterop ()
		{
			m_Extensions = new AndroidJavaClass(ClassNames.UNITY_PURCHASING_GOOGLE_PLAY_EXTENSIONS);
		}

		#region Public Methods

		public void ConsumePurchase (string productID)
		{
			if (null != m_Extensions && !string.IsNullOrEmpty(productID))
			{
				m_Extensions.CallStatic(MethodNames.CONSUME_PURCHASE, productID);
			}
		}

		public void DeletePackageFile (string fileName)
		{
			if (null != m_Extensions && !string.IsNullOrEmpty(fileName))
			{
				m_Extensions.CallStatic(MethodNames.DELETE_PACKAGE_FILE, fileName);
			}
		}

		/// <summary>
		/// Returns false without calling Java when the file name is empty; otherwise it returns the
		/// Java method's boolean result.
		/// </summary>
		public bool PackageFileExists (string fileName)
		{
			bool useSampleFiles = false;
			if (null != m_Extensions && !string.IsNullOrEmpty(fileName))
			{
				useSampleFiles = m_Extensions.CallStatic<bool>(MethodNames.PACKAGE_FILE_EXISTS, fileName);
			}

			return useSampleFiles;
		}

		#endregion

		#region Private Nested Structures

		private static class ClassNames
		{
			public const string UNITY_PURCHASING_GOOGLE_PLAY_EXTENSIONS = "com.UnityIAP.UnityPurchasingGooglePlayExtensions";
		}

		private static class MethodNames
		{
			public const string CONSUME_PURCHASE = "ConsumePurchase";
			public const string DELETE_PACKAGE_FILE = "DeletePackageFile";
			public const string PACKAGE_FILE_EXISTS = "PackageFileExists";
		}

		#endregion
	}
}
