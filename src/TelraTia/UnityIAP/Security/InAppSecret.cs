using UnityEngine.Purchasing;
using UnityEngine.Purchasing.Security;
using System;
using System.Text;
using TelraTia.UnityIAP.Debugging;
using Newtonsoft.Json;
using UnityEngine;
using Object = System.Object;

namespace TelraTia.UnityIAP.Security
{
    /// <summary>
    /// Encapsulates and optionally obfuscates data provided by Google.
    /// </summary>
    [System.Serializable]
    public class InAppSecret
    {
        #region Serialized Private Fields

        /// <summary>
        /// The obfuscated data.
        /// </summary>
        [Tooltip("The obfuscated data.")]
        [SerializeField]
        private byte[] m_Data;

        /// <summary>
        /// The order used to deobfuscate the data.
        /// </summary>
        [SerializeField]
        private int[] m_Order;

        /// <summary>
        /// The key used to deobfuscate the data.
        /// </summary>
        [SerializeField]
        private int m_Key;

        #endregion

        #region Public Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="InAppSecret"/> class.
        /// </summary>
        /// <param name="data">
        /// Data.
        /// </param>
        public InAppSecret(byte[] data, int[] order, int key)
        {
            m_Data = data;
            m_Order = order;
            m_Key = key;
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Gets the deobfuscated data.
        /// </summary>
        /// <value>
        /// The data.
        /// </value>
        public byte[] Bytes
        {
            get { return (GetBytes()); }
        }

        /// <summary>
        /// Gets the deobfuscated text.
        /// </summary>
        /// <value>
        /// The data.
        /// </value>
        public string Text
        {
            get { return (GetText()); }
        }

        #endregion

        #region Public Static Methods

        /// <summary>
        /// Creates an instance of the secret.
        /// </summary>
        /// <returns>
        /// The instance.
        /// </returns>
        /// <param name='input'>
        /// Input.
        /// </param>
        public static InAppSecret Create(byte[] input)
        {
            InAppSecret result = null;
            if (input != null)
            {
                try
                {
                    int[] order = new int[input.Length / 20 + 1];
                    int key;
                    byte[] data = Obfuscator.Obfuscate(input, order, out key);
                    result = new InAppSecret(data, order, key);
                }
                catch (Exception exception)
                {
                    Log.Exception("Invalid input. {0}", exception);
                }
            }

            return (result);
        }

        /// <summary>
        /// Creates an instance of the secret.
        /// </summary>
        /// <returns>
        /// The instance.
        /// </returns>
        /// <param name='input'>
        /// Text to convert.
        /// </param>
        public static InAppSecret Create(string input)
        {
            InAppSecret result = null;
            if (!string.IsNullOrEmpty(input))
            {
                byte[] data = Encoding.ASCII.GetBytes(input);
                result = Create(data);
            }

            return (result);
        }

        /// <summary>
        /// Deobfuscate the specified code and key.
        /// </summary>
        /// <param name="data">Data.</param>
        /// <param name="key">Key.</param>
        private static byte[] Deobfuscate(byte[] data, int[] order, int key)
        {
            return (Obfuscator.DeObfuscate(data, order, key));
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Gets the deobfuscated data.
        /// </summary>
        /// <value>
        /// The data.
        /// </value>
        private byte[] GetBytes()
        {
            return (Deobfuscate(m_Data, m_Order, m_Key));
        }

        /// <summary>
        /// Gets the deobfuscated text.
        /// </summary>
        /// <value>
        /// The data.
        /// </value>
        private string GetText()
        {
            string result = null;
            byte[] bytes = GetBytes();
            if (bytes != null)
            {
                result = Encoding.ASCII.GetString(bytes);
            }

            return (result);
        }
        #endregion
    }
}
