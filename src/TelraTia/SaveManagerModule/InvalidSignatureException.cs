/*
 * An exception thrown when a save file's stored signature disagrees with the one computed from its
 * data. It carries both signatures and the signed text so a handler can log or compare them; its
 * message is fixed.
 */
using System;

namespace TelraTia.SaveManagerModule
{
	public class InvalidSignatureException : Exception
	{
		private const string MESSAGE = "The save file's signature does not match its signed data.";
		
		private readonly byte[] m_ExpectedSignature;
		private readonly byte[] m_Signature;
		private readonly string m_SignedData;
		
		// The signature computed from the signed data comes first, then the one found in the file.
		public InvalidSignatureException( byte[] expectedSignature, byte[] signature, string signedData )
			: base( MESSAGE )
		{
			m_ExpectedSignature = expectedSignature;
			m_Signature = signature;
			m_SignedData = signedData;
		}
		
		public byte[] ExpectedSignature
		{
			get
			{
				return m_ExpectedSignature;
			}
		}
		
		public byte[] Signature
		{
			get
			{
				return m_Signature;
			}
		}
		
		public string SignedData
		{
			get
			{
				return m_SignedData;
			}
		}
	}
}
