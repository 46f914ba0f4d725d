using UnityEngine;


namespace TelraTia.UnityIAP.Services.Android.Amazon
{
	/// <summary>
	/// Interop layer for the Amazon Unity SDK.
	/// </summary>
	internal class AmazonInterop
	{
		AndroidJavaClass m_Extensions;

		#region Public Methods

		/// <summary>
		/// Marks the transaction as completed.
		/// </summary>
		/// <param name="transactionID">The transaction's identifier.</param>
		public void FinishTransaction(string transactionID)
        {
            if (m_Extensions == null)
            {
                m_Extensions = new AndroidJavaClass(ClassNames.UNITY_PURCHASING_AMAZON_EXTENSIONS);
            }
            m_Extensions.CallStatic(MethodNames.FINISH_TRANSACTION, transactionID);
        }

		#endregion


		#region Key and Value Defaults

		private static class ClassNames
        {
            public const string UNITY_PURCHASING_AMAZON_EXTENSIONS = "com.amazon.device.iap.UnityPurchasingAmazonExtensions";
        }

        private static class MethodNames
        {
            public const string FINISH_TRANSACTION = "FinishTransaction";
        }

		#endregion
	}
}
