/*
 * Stores string-keyed values in the nested Hashtable shown by the schema comment and signs them.
 * The signature is a SHA-256 digest of a canonical string built from the version, the data entries
 * sorted by key and the salts, stored in Base64 beside the signed part. The constructor only
 * builds an empty, signed structure; Load must be called to read the file, and it throws
 * InvalidSignatureException when the embedded and computed signatures differ. Setters change
 * memory only, and Save re-signs and writes UTF-8 JSON. Events report each load, save, removal and
 * set.
 */
using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Security;
using System.Security.Cryptography;
using System.Text;

using TelraTia.JsonUtilities;

namespace TelraTia.SaveManagerModule.FileStorage
{
	// JSON schema
	// {
	//	 "Signature": "A1s5BZTYoqv+RXdVkHRVm8iTG8MwRNEi+rL7BGHa1Lo=",
	//	 "Signed": {
	//	   "Data": {
	//		 "foo": "bar",
	//		 "baz": true,
	//		 "bat": 42
	//	   },
	//	   "Version": 1
	//	 }
	// }
	
	public class SignedSaveFile : ISaveFile
	{
		/// <summary>
		/// Shared by reading, writing and hashing, so files and signatures use the same UTF-8
		/// bytes.
		/// </summary>
		private static Encoding m_CharacterEncoding;
		
		private HashAlgorithm m_HashAlgorithm;
		private Hashtable m_Content;
		private string m_FilePath;
		
		/// <summary>
		/// Appended in order to the hash input; null or empty entries are skipped.
		/// </summary>
		private string[] m_Salts; // optional
		
		public SignedSaveFile( string filePath, params string[] salts )
		{
			m_FilePath = filePath;
			m_Salts = salts;
			
			// The file is not read here, so a new instance holds empty signed data until Load is
			// called; saving first writes that empty data over any existing file.
			m_Content = InitializeContentFormat( salts );
		}
		
		private event Action<SignedSaveFile> m_FileLoaded;
		private event Action<SignedSaveFile> m_FileSaved;
		private event Action<SignedSaveFile, string> m_KeyRemoved;
		private event Action<SignedSaveFile, string> m_ValueSet;
		
		private static Encoding CharacterEncoding
		{
			get
			{
				return m_CharacterEncoding ?? (m_CharacterEncoding = Encoding.UTF8);
			}
		}
		
		private HashAlgorithm HashAlgorithm
		{
			get
			{
				return m_HashAlgorithm ?? (m_HashAlgorithm = SHA256.Create());
			}
		}
		
		/// <summary>
		/// Public accessors forward to private event fields, which are raised with this instance
		/// after the matching operation.
		/// </summary>
		public event Action<SignedSaveFile> FileLoaded
		{
			add
			{
				m_FileLoaded += value;
			}
			remove
			{
				m_FileLoaded -= value;
			}
		}
		
		public event Action<SignedSaveFile> FileSaved
		{
			add
			{
				m_FileSaved += value;
			}
			remove
			{
				m_FileSaved -= value;
			}
		}
		
		public event Action<SignedSaveFile, string> KeyRemoved
		{
			add
			{
				m_KeyRemoved += value;
			}
			remove
			{
				m_KeyRemoved -= value;
			}
		}
		
		public event Action<SignedSaveFile, string> ValueSet
		{
			add
			{
				m_ValueSet += value;
			}
			remove
			{
				m_ValueSet -= value;
			}
		}
		
		public void Clear()
		{
			// Empties the data in memory only; it neither saves, re-signs nor raises an event.
			var signedDataHashtable = GetSignedDataHashtable( m_Content );
			if( signedDataHashtable != null )
			{
				lock( signedDataHashtable )
				{
					signedDataHashtable.Clear();
				}
			}
		}
		
		public bool ContainsKey( string key )
		{
			var containsKey = false;
			var signedDataHashtable = GetSignedDataHashtable( m_Content );
			
			if( signedDataHashtable != null )
			{
				containsKey = signedDataHashtable.ContainsKey( key );
			}
			
			return containsKey;
		}
		
		public void Load()
		{
			var content = ReadContentFromFile( m_FilePath );
			// A missing file gives null content, which keeps the current in-memory content and
			// raises no event.
			if( content != null )
			{
				if( IsSignatureValid( content, m_Salts ) )
				{
					m_Content = content;
					
					if( m_FileLoaded != null )
					{
						m_FileLoaded( this );
					}
				}
				else
				{
					// Both signatures and the data text are collected so the exception carries
					// what was compared; m_Content is left unchanged.
					var computedSignature = ComputeSignature( content, m_Salts );
					var embeddedSignature = GetEmbeddedSignature( content );
					var signedData = GetSignedDataJson( content );
					
					throw new InvalidSignatureException( computedSignature, embeddedSignature, signedData );
				}
			}
		}
		
		public float Load( string key, float defaultValue )
		{
			// The typed overloads all forward to Load<T>, which reads from the Data table and
			// falls back to defaultValue.
			return Load< float >( key, defaultValue );
		}
		
		public int Load( string key, int defaultValue )
		{
			return Load< int >( key, defaultValue );
		}

		public string Load ( string key, string defaultValue )
		{
			return Load< string >( key, defaultValue );
		}
		
		public void Remove( string key )
		{
			var signedDataHashtable = GetSignedDataHashtable( m_Content );
			
			// KeyRemoved is raised only when the key existed; nothing is written to disk.
			if( signedDataHashtable != null && signedDataHashtable.ContainsKey( key ) )
			{
				lock( signedDataHashtable )
				{
					signedDataHashtable.Remove( key );
				}
				
				if( m_KeyRemoved != null )
				{
					m_KeyRemoved( this, key );
				}
			}
		}
		
		public bool Save ()
		{
			var saveSucceeded = true;
			
			try
			{
				var directoryPath = Path.GetDirectoryName( m_FilePath );
				if( !string.IsNullOrEmpty( directoryPath ) )
				{
					Directory.CreateDirectory( directoryPath );
				}
				
				// The signature is recomputed on every save, so values set since the last save are
				// covered.
				var signature = ComputeSignature( m_Content, m_Salts );
				SetSignature( m_Content, signature );
				
				WriteContentToFile( m_FilePath, m_Content );
			}
			catch
			{
				// Failures are rethrown after the flag is cleared, so this method either returns
				// true or throws, and FileSaved is raised only after a completed write.
				saveSucceeded = false;
				throw;
			}
			
			if( saveSucceeded && m_FileSaved != null )
			{
				m_FileSaved( this );
			}
			
			return saveSucceeded;
		}
		
		public void Save( string key, object value )
		{
			var signedDataHashtable = GetSignedDataHashtable( m_Content );
			if( signedDataHashtable != null )
			{
				lock( signedDataHashtable )
				{
					// The indexer overwrites an existing key; the signature is stale until the
					// next Save.
					signedDataHashtable[ key ] = value;
				}
				
				if( m_ValueSet != null )
				{
					m_ValueSet( this, key );
				}
			}
		}
		
		public void Save( string key, float value )
		{
			// Floats are stored as doubles; PrepareHashInput formats both as round-trip double
			// text, so 0.1f is signed as 0.10000000149011612.
			Save( key, (double) value );
		}
		
		public void SetSignedData( Hashtable data )
		{
			var signedDataHashtable = GetSignedDataHashtable( m_Content );
			if( signedDataHashtable != null )
			{
				lock( signedDataHashtable )
				{
					// Replaces all data entries with copies of the given ones; null data just
					// clears the table. No event is raised and nothing is saved.
					signedDataHashtable.Clear();
					CopyEntries( data, signedDataHashtable );
				}
			}
		}
		
		private static void CopyEntries( IDictionary source, IDictionary destination )
		{
			if( source != null && destination != null )
			{
				foreach( DictionaryEntry entry in source )
				{
					// Later entries overwrite earlier ones with the same key.
					destination[ entry.Key ] = entry.Value;
				}
			}
		}
		
		private static byte[] GetEmbeddedSignature( Hashtable content )
		{
			byte[] signature = null;
			
			if( content != null )
			{
				var signatureBase64 = content.GetValue< string >( Format.Signature.KEY, null );
				if( !string.IsNullOrEmpty( signatureBase64 ) )
				{
					signature = Convert.FromBase64String( signatureBase64 );
				}
			}
			
			return signature;
		}
		
		private static Hashtable GetSignedDataHashtable( Hashtable content )
		{
			Hashtable signedDataHashtable = null;
			
			if( content != null )
			{
				// Returns null when the content, the Signed table or its Data table is missing.
				var signedHashtable = content.GetValue< Hashtable >( Format.Signed.KEY, null );
				
				if( signedHashtable != null )
				{
					signedDataHashtable = signedHashtable.GetValue< Hashtable >( Format.Signed.Data.KEY, null );
				}
			}
			
			return signedDataHashtable;
		}
		
		private static string GetSignedDataJson( Hashtable content )
		{
			string signedDataJson = null;
			var signedDataHastable = GetSignedDataHashtable( content );
			
			if( signedDataHastable != null )
			{
				signedDataJson = ToJsonString( signedDataHastable );
			}
			
			return signedDataJson;
		}
		
		private static Hashtable ReadContentFromFile( string filePath )
		{
			Hashtable content = null;
			
			try
			{
				string json = null;
				if( File.Exists( filePath ) )
				{
					json = File.ReadAllText( filePath, CharacterEncoding );
					if( json != null )
					{
						// JSON that is not an object becomes null through the as-cast, so Load
						// treats it like a missing file.
						content = ToHashtable( json );
					}
				}
			}
			catch( Exception ex )
			{
				var message = string.Format( "Failed to read content from file (\"{0}\")", filePath );
				// Any read or parse failure is rethrown as IOException naming the path, with the
				// original as inner exception.
				throw new IOException( message, ex );
			}
			
			return content;
		}
		
		private static void SetSignature( Hashtable content, byte[] signature )
		{
			if( content != null && signature != null )
			{
				lock( content )
				{
					content[ Format.Signature.KEY ] = Convert.ToBase64String( signature );
				}
			}
		}
		
		private static Hashtable ToHashtable( string json )
		{
			return LandanoJson.jsonDecode( json ) as Hashtable;
		}
		
		private static string ToJsonString( Hashtable hashtable, bool sortKeys = false )
		{
			return LandanoJson.jsonEncode( hashtable, false, sortKeys );
		}
		
		private static void WriteContentToFile( string filePath, Hashtable content )
		{
			try
			{
				if( content != null && !string.IsNullOrEmpty( filePath ) )
				{
					var json = ToJsonString( content );
					if( json != null )
					{
						File.WriteAllText( filePath, json, CharacterEncoding );
					}
				}
			}
			catch( Exception ex )
			{
				var message = string.Format( "Failed to write content to file (\"{0}\")", filePath );
				throw new IOException( message, ex );
			}
		}
		
		private byte[] ComputeSignature( Hashtable content, params string[] salts )
		{
			byte[] signature = null;
			
			if( content != null )
			{
				var input = PrepareHashInput( content, salts );
				if( input != null )
				{
					signature = HashAlgorithm.ComputeHash( input );
				}
			}
			
			return signature;
		}
		
		/// <summary>
		/// A fresh content tree holds empty Data and Version 1 and is signed at once, so it passes
		/// IsSignatureValid with the same salts.
		/// </summary>
		private Hashtable InitializeContentFormat( params string[] salts )
		{
			var content = new Hashtable();
			
			var version = Format.Signed.Version.VALUE;
			
			var signed = new Hashtable();
			signed[ Format.Signed.Data.KEY ] = new Hashtable();
			signed[ Format.Signed.Version.KEY ] = version;
			
			content[ Format.Signed.KEY ] = signed;
			
			var signature = ComputeSignature( content, salts );
			SetSignature( content, signature );
			
			return content;
		}
		
		private bool IsSignatureValid( Hashtable content, params string[] salts )
		{
			var isSignatureValid = false;
			
			if( content != null )
			{
				// A missing or empty embedded signature makes the content invalid.
				var embeddedSignature = GetEmbeddedSignature( content );
				if( embeddedSignature != null )
				{
					var input = PrepareHashInput( content, salts );
					if( input != null )
					{
						var computedSignature = HashAlgorithm.ComputeHash( input );
						if( computedSignature != null )
						{
							isSignatureValid = embeddedSignature.SequenceEqual( computedSignature );
						}
					}
				}
			}
			
			return isSignatureValid;
		}
		
		private T Load< T >( string key, T defaultValue = default( T ) )
		{
			var value = defaultValue;
			var signedDataHashtable = GetSignedDataHashtable( m_Content );
			
			if( signedDataHashtable != null )
			{
				value = signedDataHashtable.GetValue< T >( key, defaultValue );
			}
			
			return value;
		}
		
		private byte[] PrepareHashInput( Hashtable content, params string[] salts )
		{
			byte[] input = null;
			
			if( content != null )
			{
				var stringBase = new StringBuilder();
				// Worked example: Version 1, Data {"foo": "bar", "bat": 42} and salt "s" give
				// PREFIX + "1" + "bat42" + "foobar" + "s" + SUFFIX.
				stringBase.Append( SaltTokens.PREFIX );
				
				var signed = content.GetValue< Hashtable >( Format.Signed.KEY, null );
				if( signed != null )
				{
					// A missing version adds 0; a missing Signed table leaves only the prefix,
					// salts and suffix.
					var version = signed.GetValue< int >( Format.Signed.Version.KEY, 0 );
					stringBase.Append( version );
					
					var data = signed.GetValue< Hashtable >( Format.Signed.Data.KEY, null );
					if( data != null )
					{
						// Copying into a SortedDictionary orders keys with the default string
						// comparer, so the hash does not depend on Hashtable enumeration order.
						var sortedData = new System.Collections.Generic.SortedDictionary< string, object >();
						CopyEntries( data, sortedData );
						
						foreach( var entry in sortedData )
						{
							var value = entry.Value;
							
							if( value is double )
							{
								// Doubles and floats use the round-trip R format, giving every
								// digit needed to restore the value; other values use plain
								// formatting, so true appends True.
								stringBase.AppendFormat( "{0}{1:R}", entry.Key, value );
							}
							else if( value is float )
							{
								stringBase.AppendFormat( "{0}{1:R}", entry.Key, (double) (float) value );
							}
							else
							{
								stringBase.AppendFormat( "{0}{1}", entry.Key, value );
							}
						}
					}
				}
				
				if( salts != null )
				{
					for( var index = 0; index < salts.Length; ++index )
					{
						var salt = salts[ index ];
						if( !string.IsNullOrEmpty( salt ) )
						{
							stringBase.Append( salts[ index ] );
						}
					}
				}
				
				stringBase.Append( SaltTokens.SUFFIX );
				
				var inputString = stringBase.ToString();
				input = CharacterEncoding.GetBytes( inputString );
			}
			
			return input;
		}
		
		/// <summary>
		/// Key names of the schema above; Version.VALUE is written into new content only.
		/// </summary>
		private static class Format
		{
			public static class Signature
			{
				public const string KEY = "Signature";
			}
			
			public static class Signed
			{
				public const string KEY = "Signed";
				
				public static class Data
				{
					public const string KEY = "Data";
				}
				
				public static class Version
				{
					public const string KEY = "Version";
					
					public const int VALUE = 1;
				}
			}
		}
		
		private static class SaltTokens
		{
			/// <summary>
			/// Same text as the salt constants in EncryptedSaveFile.
			/// </summary>
			public const string PREFIX = "<SAVE_HASH_SALT_PREFIX>";
			public const string SUFFIX = "<SAVE_HASH_SALT_SUFFIX>";
		}
	}
}
