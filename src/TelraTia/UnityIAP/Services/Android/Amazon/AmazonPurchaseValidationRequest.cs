using TelraTia.UnityIAP.Security;
using System;
using UnityEngine.Purchasing;


namespace TelraTia.UnityIAP.Services.Android.Amazon
{
	/// <summary>
	/// Server-side validation request for an Amazon receipt.
	/// </summary>
	public class AmazonPurchaseValidationRequest
    {
		#region Public Properties

		/// <summary>
		/// Gets or sets the failure callback.
		/// </summary>
		/// <value>The failure callback.</value>
		public Action<Product> Failed { get; set; }

		/// <summary>
		/// Gets or sets the success callback.
		/// </summary>
		/// <value>The success callback.</value>
		public Action<Product> Succeeded { get; set; }

		/// <summary>
		/// Gets or sets the in-app secret.
		/// </summary>
		/// <value>The app secret.</value>
		public InAppSecret Secret { get; set; }

		/// <summary>
		/// Gets or sets the <see cref="UnityEngine.Purchasing.Product"/> to validate.
		/// </summary>
		/// <value>The <see cref="UnityEngine.Purchasing.Product"/> to validate.</value>
		public Product Product { get; set; }

		/// <summary>
		/// Gets or sets the receipt.
		/// </summary>
		/// <value>The receipt.</value>
		public AmazonPurchaseReceipt Receipt { get; set; }
		
		#endregion

	}	// Class AmazonPurchaseValidationRequest
}	// Namespace
