using TelraTia.JsonUtilities;
using TelraTia.UnityIAP.Debugging;
using TelraTia.UnityIAP.Extensions;
using TelraTia.UnityIAP.Security;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.Purchasing;
using UnityEngine.Purchasing.Security;


namespace TelraTia.UnityIAP.Services.Android.Amazon
{
	/// <summary>
	/// Server-side validation for Amazon receipts.
	/// </summary>
	public class AmazonPurchaseValidator
    {
		#region Private and Internal Types

		private static class Server
		{
			/// <summary>
			/// The most common RVS verification server.
			/// </summary>
			public const string HOST = "appstore-sdk.amazon.com";

			/// <summary>
			/// Shared RVS sandbox server.
			/// </summary>
			public const string SANDBOX_HOST = "rvs.sandbox.example:8080/RVSSandbox";

			/// <summary>
			/// The path format.
			/// </summary>
			public const string PATH_FORMAT = "/version/1.0/verifyReceiptId/developer/{0}/user/{1}/receiptId/{2}";

			/// <summary>
			/// Secure HTTP scheme ("https").
			/// </summary>
			public const string SCHEME = "https";

			public const string SANDBOX_SCHEME = "http";
        }

		/// <summary>
		/// Success/Failure code enumerators.
		/// </summary>
		/// <remarks>
		/// Official documentation can be found on Amazon's developer documentation site.</remarks>
		private enum eResponseCode : long
		{
			INTERNAL_SERVER_ERROR = 500,
			INVALID_SHARED_SECRET = 496,
			INVALID_TRANSACTION = 400,
			INVALID_USER_ID = 497,
			SUCCESS = 200,
			CONNECTION_ERROR = 0
		}

		#endregion


		#region Private and Internal Fields

		/// <summary>
		/// A queue of in-flight requests
		/// </summary>
		/// <remarks>Web requests seem to create threading issues on Android platforms. So all requests must be processed in an ordered queue.</remarks>
		private readonly Queue<AmazonPurchaseValidationRequest> m_RequestQueue = new Queue<AmazonPurchaseValidationRequest>();

		/// <summary>
		/// The loaded receipts.
		/// </summary>
		private List<AmazonPurchaseReceipt> m_Receipts = new List<AmazonPurchaseReceipt>();

		#endregion

		#region Public Methods

		/// <summary>
		/// Adds and initiates the specified request. If a request is already in flight, this request is queued.
		/// </summary>
		/// <param name="request">The new request.</param>
		public void RequestValidation(AmazonPurchaseValidationRequest request)
        {
            if (this.m_RequestQueue != null)
            {
                this.m_RequestQueue.Enqueue(request);
                if (this.m_RequestQueue.Count == 1)
                {
                    InitiateNextRequest();
                }
            }
        }

		/// <summary>
		/// Returns all loaded receipts that match the specified product.
		/// </summary>
		/// <returns>An array of receipts.</returns>
		/// <param name="product">The product whose receipts are being requested.</param>
		public AmazonPurchaseReceipt[] GetReceipts(Product product)
		{
			if (product != null && product.definition != null)
			{
				return GetReceipts(product.definition.storeSpecificId);
			}
			return m_Receipts.ToArray();
        }

		/// <summary>
		/// Returns all loaded receipts that match the specified product identifier.
		/// </summary>
		/// <returns>An array of receipts.</returns>
		/// <param name="productID">The product identifier.</param>
		public AmazonPurchaseReceipt[] GetReceipts(string productID)
		{
			List<AmazonPurchaseReceipt> receipts = new List<AmazonPurchaseReceipt>();
            if (this.m_Receipts != null)
            {
                if (string.IsNullOrEmpty(productID))
                {
					return m_Receipts.ToArray();
				}
                for (int i = 0; i < m_Receipts.Count; i++)
                {
                    AmazonPurchaseReceipt purchaseReceipt = this.m_Receipts[i];
                    if (purchaseReceipt != null && productID == purchaseReceipt.productID)
                    {
                        receipts.Add(purchaseReceipt);
                    }
                }
            }
			return receipts.ToArray();
        }

		/// <summary>
		/// Creates the server request URI for a given receipt.
		/// </summary>
		/// <param name="secret">The crypted secret.</param>
		/// <param name="userID">The Amazon user identifier.</param>
		/// <param name="receiptID">The Amazon receipt identifier.</param>
		/// <param name="isSandbox"><c>true</c>, if the mode of payment is a sandbox, <c>false</c> otherwise.</param>
		static string CreateReceiptVerificationUri(InAppSecret secret, string userID, string receiptID, bool isSandbox)
        {
            string sharedSecret = secret != null ? secret.Text : null;
            string scheme = isSandbox ? Server.SANDBOX_SCHEME : Server.SCHEME;
            string host = isSandbox ? Server.SANDBOX_HOST : Server.HOST;
            UriBuilder uriBuilder = new UriBuilder(scheme, host);
            uriBuilder.Path = string.Format(Server.PATH_FORMAT, sharedSecret, userID, receiptID);
            return uriBuilder.Uri.ToString();
        }
		
		/// <summary>
		/// Gets the first valid request in the specified queue.
		/// </summary>
		/// <returns>The first valid request, or <c>null</c>if no requests are available.</returns>
		/// <param name="requests">The received request.</param>
		static AmazonPurchaseValidationRequest GetNextValidRequest(Queue<AmazonPurchaseValidationRequest> requests)
        {
            AmazonPurchaseValidationRequest request = null;
            if (requests != null)
            {
                while (request == null && requests.Count > 0)
                {
                    request = requests.Peek();
                    if (request == null)
                    {
                        requests.Dequeue();
                    }
                }
            }
            return request;
        }

		/// <summary>
		/// Logs an info, warning, or error message for the given response code.
		/// </summary>
		/// <param name="responseCode">The response code.</param>
		static void LogMessageForResponseCode(long responseCode)
        {
            switch (responseCode)
            {
                // Errors
                case (long)eResponseCode.INTERNAL_SERVER_ERROR:
                    Log.Error(RESPONSE_MESSAGES[eResponseCode.INTERNAL_SERVER_ERROR]);
                    break;

                // Warnings
                case (long)eResponseCode.INVALID_SHARED_SECRET:
                    Log.Warning(RESPONSE_MESSAGES[eResponseCode.INVALID_SHARED_SECRET]);
                    break;
                case (long)eResponseCode.INVALID_TRANSACTION:
                    Log.Warning(RESPONSE_MESSAGES[eResponseCode.INVALID_TRANSACTION]);
                    break;
                case (long)eResponseCode.INVALID_USER_ID:
                    Log.Warning(RESPONSE_MESSAGES[eResponseCode.INVALID_USER_ID]);
                    break;

                // Info
                case (long)eResponseCode.SUCCESS:
                    Log.Info(RESPONSE_MESSAGES[eResponseCode.SUCCESS]);
                    break;
                case (long)eResponseCode.CONNECTION_ERROR:
                    Log.Info(RESPONSE_MESSAGES[eResponseCode.CONNECTION_ERROR]);
                    break;
                default:
                    Log.Error("Unexpected response code: {0}.", responseCode);
                    break;
            }
        }

		#endregion

		#region Private and Internal Methods

		/// <summary>
		/// Pulls the next valid request from the queue for processing.
		/// </summary>
		void InitiateNextRequest()
        {
            var request = GetNextValidRequest(this.m_RequestQueue);
            if (request != null)
            {
                SubmitWebRequest(request);
            }
        }

		/// <summary>
		/// Callback invoked when a web request has completed processing.
		/// </summary>
		/// <param name="webRequest">The completed web request.</param>
		void OnWebRequestCompleted(UnityWebRequest webRequest)
        {
            long responseCode = (long)eResponseCode.INTERNAL_SERVER_ERROR;
            string responseText = string.Empty;
            if (webRequest != null)
            {
                responseCode = webRequest.responseCode;
                LogMessageForResponseCode(responseCode);
                responseText = webRequest.downloadHandler.text;
            }

            ResolveCurrentRequest(responseCode, responseText);

            // Move to the next request in the queue, if possible
            InitiateNextRequest();
        }

		/// <summary>
		/// Resolves the most-recently completed request.
		/// </summary>
		/// <param name="responseCode">The response code.</param>
		/// <param name="responseText">The response text.</param>
		void ResolveCurrentRequest(long responseCode, string responseText)
        {
            // Get the request
            var request = this.m_RequestQueue.Dequeue();

            // Process the result
            if (request != null && request.Receipt != null)
            {
                Product product = request.Product;
                AmazonPurchaseReceipt receipt = request.Receipt;
                if (responseCode == (long)eResponseCode.SUCCESS)
                {
                    receipt.productID = product.definition.storeSpecificId;
                    var dictionary = responseText.hashtableFromJson();
                    var date = DateTime.Now;

                    if (dictionary.ContainsKey("purchaseDate") && dictionary["purchaseDate"] != null)
                    {
                        date = GetTimeFromMilliseconds(dictionary["purchaseDate"].ToString());
                        receipt.originalPurchaseDate = date;
                        receipt.purchaseDate = date;
                    }
                    if (dictionary.ContainsKey("cancelDate") && dictionary["cancelDate"] != null)
                    {
                        receipt.cancellationDate = GetTimeFromMilliseconds(dictionary["cancelDate"].ToString());
                    }
                    if (dictionary.ContainsKey("renewalDate") && dictionary["renewalDate"] != null)
                    {
                        receipt.subscriptionExpirationDate = GetTimeFromMilliseconds(dictionary["renewalDate"].ToString());
                    }
                    SaveReceipts(receipt);

                    // Success
                    if (request.Succeeded != null)
                    {
                        request.Succeeded(product);
                    }
                }
                else
                {
                    if (responseCode == (long)eResponseCode.INVALID_TRANSACTION)
                    {
                        var receiptIndex = this.m_Receipts.FindIndex(item => { return item.ReceiptID == receipt.ReceiptID; });
                        if (receiptIndex >= 0 && receiptIndex < this.m_Receipts.Count)
                        {
                            this.m_Receipts.RemoveAt(receiptIndex);
                        }
                    }

                    // Failure
                    if (request.Failed != null)
                    {
                        request.Failed(product);
                    }
                }
            }
        }

		/// <summary>
		/// Submits the specified request to the server.
		/// </summary>
		/// <param name="request">The request.</param>
		void SubmitWebRequest(AmazonPurchaseValidationRequest request)
        {
            if (request != null)
            {
                var receipt = request.Receipt;
                if (receipt != null)
                {
                    var uri = CreateReceiptVerificationUri(request.Secret, receipt.UserID, receipt.ReceiptID, receipt.IsSandbox);
                    SingletonComponent<Store>.Instance.StartCoroutine(SubmitWebRequestCoroutine(uri, OnWebRequestCompleted));
                }
            }
        }

		#region -  Encrypted Receipt File I/O  -

		const string AMAZON_RECEIPTS_KEY = "AMAZON_RECEIPTS";
		const string AMAZON_RECEIPTS_DEFAULT = "";
		const string ROOT = "AmazonAppValidator";
		const string PURCHASE_RECEIPTS = "PurchaseReceipts";

		/// <summary>
		/// Loads the saved receipts.
		/// </summary>
		public void LoadReceipts()
        {
            SaveManager.Instance.AddEncryptedKey(AMAZON_RECEIPTS_KEY);
            var receiptFile = SaveManager.Instance.Load(AMAZON_RECEIPTS_KEY, string.Empty) as string;
            if (!string.IsNullOrEmpty(receiptFile))
            {
                var configFile = ScriptableObject.CreateInstance<JSONFile>();
                configFile.ParseFromString(receiptFile);
                if (this.m_Receipts != null)
                {
                    this.m_Receipts.Clear();

                    if (configFile != null && configFile.ContainsKey(ROOT))
                    {
                        var root = configFile.GetObjectValue(ROOT) as Hashtable;
                        if (root != null)
                        {
                            var receiptList = root.GetArray<Hashtable>(PURCHASE_RECEIPTS, null);
                            if (receiptList != null)
                            {
                                for (int i = 0; i < receiptList.Count; i++)
                                {
                                    if (receiptList != null)
                                    {
                                        Hashtable hashtable = receiptList[i] as Hashtable;
                                        if (hashtable != null)
                                        {
                                            AmazonPurchaseReceipt amazonPurchaseReceipt = new AmazonPurchaseReceipt();
                                            amazonPurchaseReceipt.LoadPurchaseData(hashtable);
                                            this.m_Receipts.Add(amazonPurchaseReceipt);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Saves all currently loaded AmazonPurchaseReceipts.  If a receipt is provided and already
        /// exists, it makes sure only the latest is saved.
        /// </summary>
        private void SaveReceipts(AmazonPurchaseReceipt newReceipt = null)
        {
            if (newReceipt != null)
            {
                    // If this receipt already exists
                    var receiptIndex = this.m_Receipts.FindIndex(item => { return item.ReceiptID == newReceipt.ReceiptID; });
                    if (receiptIndex >= 0 && receiptIndex < this.m_Receipts.Count)
                    {
                        var oldReceipt = this.m_Receipts[receiptIndex];

                        // If the new one expires later, its purchase date starts where the old one expired
                        if (oldReceipt.subscriptionExpirationDate < newReceipt.subscriptionExpirationDate)
                        {
                            newReceipt.purchaseDate = oldReceipt.subscriptionExpirationDate;
                        }

                        this.m_Receipts[receiptIndex] = newReceipt;
                    }
                    else
                    {
                        // It's a new receipt, so add it to the list
                        this.m_Receipts.Add(newReceipt);
                    }
            }
            SaveManager.Instance.Save(AMAZON_RECEIPTS_KEY, ToJson());
        }

        /// <summary>
        /// Serializes the <see cref="AmazonPurchaseValidator"/> to JSON string form.
        /// </summary>
        /// <returns>The <see cref="AmazonPurchaseValidator"/> as a JSON string.</returns>
        private string ToJson()
        {
            StringBuilder builder = new StringBuilder();

            builder.Append("{\n");
            builder.AppendFormat("\t\"{0}\":\n", ROOT);
            builder.Append("\t{\n");
            builder.AppendFormat("\t\t\"{0}\":\n", PURCHASE_RECEIPTS);
            builder.Append("\t\t[\n");

            // Individual AmazonPurchaseReceipts
            if (this.m_Receipts != null)
            {
                for (int i = 0; i < this.m_Receipts.Count; ++i)
                {
                    AmazonPurchaseReceipt receipt = this.m_Receipts[i];
                    if (receipt != null)
                    {
                        var encodedString = receipt.ToJson(3);
                        builder.Append(encodedString);
                        if (i < this.m_Receipts.Count - 1)
                        {
                            builder.Append(",");
                        }
                        builder.Append("\n");
                    }
                }
            }

            builder.Append("\t\t]\n");
            builder.Append("\t}\n");
            builder.Append("}");
            return builder.ToString();
        }

        #endregion

        /// <summary>
        /// Coroutine that requests the validation of the specified receipt.
        /// </summary>
        /// <returns>Required by Unity but not useful at present.</returns>
        /// <param name="uri">The unique resource identifier for the validation service.</param>
        /// <param name="onComplete">
        /// A function callback invoked on request completion. The <see cref="UnityWebRequest"/> parameter will be configured
        /// for the last request. <b>Note:</b> Always check the <code>isNetworkError</code> and <code>isHttpError</code>
        /// flags to determine whether the Web request was successful or not.
        /// </param>
        IEnumerator SubmitWebRequestCoroutine(string uri, Action<UnityWebRequest> onComplete = null)
        {
            using (UnityWebRequest request = UnityWebRequest.Get(uri))
            {
                yield return request.SendWebRequest();

                if (onComplete != null)
                {
                    onComplete(request);
				}
            }	// using
        }

        DateTime GetTimeFromMilliseconds(string timeInMilliseconds)
        {
            double time = double.Parse(timeInMilliseconds);
            var dateTime = new DateTime(1970, 1, 1, 0, 0, 0, 0);
            var timeSpan = TimeSpan.FromMilliseconds(time);
            dateTime = dateTime + timeSpan;
            return dateTime.ToLocalTime();
        }

		#endregion

		#region Static Fields and Constructors

		private static readonly IDictionary<eResponseCode, string> RESPONSE_MESSAGES = new Dictionary<eResponseCode, string>()
        {
			{eResponseCode.INTERNAL_SERVER_ERROR, "There was an internal server error."},
			{eResponseCode.INVALID_SHARED_SECRET, "Invalid shared secret."},
			{eResponseCode.INVALID_TRANSACTION, "The transaction represented by this receiptId is invalid, or no transaction was found for this receiptId."},
			{eResponseCode.INVALID_USER_ID, "Invalid user ID."},
			{eResponseCode.SUCCESS, "The Receipt ID, User ID, and shared secret are all valid. Product Type is one of: \"ENTITLED\", \"CONSUMABLE\", or \"SUBSCRIPTION\"."},
			{eResponseCode.CONNECTION_ERROR, "There was a problem connecting to the remote host for validation."}
		};

		#endregion
	}	// Class AmazonPurchaseValidator
}	// Namespace
