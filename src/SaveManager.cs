/*
 * Every value goes through one reentrant lock, and each single Save writes the whole file at once,
 * so a value is on disk as soon as its call returns. Initialize builds the paths and the
 * device-bound AES key before it creates the SignedSaveFile and loads it. Typed Load calls first
 * try the encrypted path (TryLoadDecrypted) and otherwise read the plain value. Any read that
 * fails falls back to the caller's default instead of throwing. Write and read failures are logged
 * and reported through SendTelemetry, so a broken telemetry service can't stop a save.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Security.Cryptography;
using System.Text;

using UnityEngine;

using TelraTia.SaveManagerModule;
using TelraTia.SaveManagerModule.FileStorage;
using TelraTia.SaveManagerModule.Telemetry;
using TelraTia.UnityIAP;

// The game's key/value store. Values live in a signed save file (a tampered file is refused);
// values of keys registered through AddEncryptedKey are stored AES-encrypted. A legacy
// EncryptedSaveFile found without a signed file is imported once and deleted.
// Bools are stored as 1/0 and floats as doubles, so every ISaveFile reads them back alike.
public class SaveManager : Singleton<SaveManager>
{
	#region Constants
	private const string LOG_TYPE					= "SaveManager";
	private const string SAVE_DIRECTORY				= "AppSaveFile";
	private const string SAVE_FILE_NAME				= "SaveManager.sgsf";
	private const string LEGACY_SAVE_FILE_NAME		= "SaveManager";
	private const string LEGACY_SAVE_FILE_EXTENSION	= ".bsesf";
	private const string REFUSED_FILE_EXTENSION		= ".refused";
	
	private const string ENCRYPTION_KEY				= "<SAVE_VALUE_ENCRYPTION_KEY>";
	private const int ENCRYPTION_BLOCK_SIZE			= 16;
	
	private const string TOTAL_SESSION_COUNT_KEY		= "TotalSessionCount";
	private const string FIRST_PURCHASE_DONE_KEY		= "FirstPurchaseDone";
	private const string SKIN_TONE_INDEX_KEY			= "SaveKeySkinTone";
	private const string MATERIAL_INDEX_KEY				= "SaveKeyMaterial";
	private const string ALBUM_PHOTO_VIEW_COUNT_KEY		= "AlbumPhotoViewCount";
	private const string SHOULD_TRY_RATE_THIS_APP_KEY	= "ShouldTryRateThisApp";
	private const string FIRST_TIME_LAUNCHING_APP_KEY	= "IsFirstTimeLaunchingApp";
	
	// The keys of the parents' corner toggles (UserPreferences, SettingsConfiguration's defaults).
	private const string MUSIC_ON_KEY				= "MusicEnabled";
	private const string SFX_ON_KEY					= "SoundEffectsEnabled";
	private const string VOSFX_ON_KEY				= "VoiceoversEnabled";
	#endregion
	
	#region Fields
	/// <summary>
	/// Read only in Initialize, both for the key hash and for the SignedSaveFile, so it must be set
	/// before the singleton is created. With it set, encrypted values written on one device don't
	/// decrypt on another, and they then read as not encrypted.
	/// </summary>
	public static bool m_UseUniqueIdentifierInEncryption = true;
	
	/// <summary>
	/// C# lock is reentrant on the same thread, so public methods that call other locked methods
	/// (IncrementAlbumPhotoViewCount, AddEncryptedKey) don't deadlock.
	/// </summary>
	private readonly object m_Lock = new object();
	private readonly HashSet<string> m_EncryptedKeys = new HashSet<string>();
	
	private ISaveFile m_SaveFile;
	private string m_SaveFilePath;
	private string m_LegacySaveFilePath;
	private string m_DeviceUniqueIdentifier;
	/// <summary>
	/// 32 bytes, a SHA-256 hash of the constant plus the device identifier, which makes it an
	/// AES-256 key.
	/// </summary>
	private byte[] m_EncryptionKey;
	#endregion
	
	#region Properties
	public int TotalSessionCount
	{
		get { return Load( TOTAL_SESSION_COUNT_KEY, 0 ); }
		set { Save( TOTAL_SESSION_COUNT_KEY, value ); }
	}
	
	// Once any product is owned (bought or restored) the flag is kept for good.
	public bool FirstPurchaseDone
	{
		get
		{
			// The second Load reads back the true just saved, or the stored value when the store
			// reports no purchase.
			if( !Load( FIRST_PURCHASE_DONE_KEY, false ) && StoreUtility.IsAnyProductPurchased() )
			{
				Save( FIRST_PURCHASE_DONE_KEY, true );
			}
			
			return Load( FIRST_PURCHASE_DONE_KEY, false );
		}
	}
	
	public int SkinToneIndex
	{
		get { return Load( SKIN_TONE_INDEX_KEY, 0 ); }
		set { Save( SKIN_TONE_INDEX_KEY, value ); }
	}
	
	public int MaterialIndex
	{
		get { return Load( MATERIAL_INDEX_KEY, 0 ); }
		set { Save( MATERIAL_INDEX_KEY, value ); }
	}
	
	public int AlbumPhotoViewCount
	{
		get { return Load( ALBUM_PHOTO_VIEW_COUNT_KEY, 0 ); }
		set { Save( ALBUM_PHOTO_VIEW_COUNT_KEY, value ); }
	}
	
	public bool ShouldTryRateThisApp
	{
		get { return Load( SHOULD_TRY_RATE_THIS_APP_KEY, false ); }
		set { Save( SHOULD_TRY_RATE_THIS_APP_KEY, value ); }
	}
	
	/// <summary>
	/// Defaults to true, so it reads true until some caller saves false.
	/// </summary>
	public bool IsFirstTimeLaunchingApp
	{
		get { return Load( FIRST_TIME_LAUNCHING_APP_KEY, true ); }
		set { Save( FIRST_TIME_LAUNCHING_APP_KEY, value ); }
	}
	
	public bool IsMusicOn
	{
		get { return Load( MUSIC_ON_KEY, true ); }
	}
	
	public bool IsSFXOn
	{
		get { return Load( SFX_ON_KEY, true ); }
	}
	
	public bool IsVOSFXOn
	{
		get { return Load( VOSFX_ON_KEY, true ); }
	}
	#endregion
	
	#region Public Methods
	public void IncrementAlbumPhotoViewCount()
	{
		// The lock is held across the read and the write, so two threads can't both read the same
		// count and lose an increment.
		lock( m_Lock )
		{
			AlbumPhotoViewCount = AlbumPhotoViewCount + 1;
		}
	}
	
	// Reads the save file again; a file whose signature does not match is refused and its data dropped.
	public void Load()
	{
		lock( m_Lock )
		{
			// Import happens only while no signed file exists. It returns without m_SaveFile.Load,
			// because the import has just filled and written the fresh file.
			if( !File.Exists( m_SaveFilePath ) && File.Exists( m_LegacySaveFilePath ) )
			{
				ImportLegacySaveFile();
				return;
			}
			
			try
			{
				m_SaveFile.Load();
			}
			catch( InvalidSignatureException ex )
			{
				Debudge.LogWarningFormat( LOG_TYPE, "Save file \"{0}\" refused: {1}", m_SaveFilePath, ex.Message );
				SetRefusedFileAside();
				m_SaveFile = CreateSaveFile();
				SendTelemetry( () => SaveManagerTelemetry.SendException( LOG_TYPE, ex ) );
			}
			catch( Exception ex )
			{
				Debudge.LogWarningFormat( LOG_TYPE, "Save file \"{0}\" unreadable: {1}", m_SaveFilePath, ex.Message );
				m_SaveFile = CreateSaveFile();
				SendTelemetry( () => SaveManagerTelemetry.SendException( LOG_TYPE, SaveManagerTelemetry.eEventType.SAVE_FILE_READ_EXCEPTION, ex ) );
			}
		}
	}
	
	public bool Load( string key, bool defaultValue )
	{
		return Load( key, defaultValue ? 1 : 0 ) != 0;
	}
	
	public int Load( string key, int defaultValue )
	{
		lock( m_Lock )
		{
			var result = defaultValue;
			string decrypted;
			
			if( TryLoadDecrypted( key, out decrypted ) )
			{
				bool boolValue;
				// Bools are saved as 1/0, so an encrypted true is stored as "1" and parses here as
				// 1. Text "True" or "False" maps to 1 or 0, and anything else gives the default.
				if( !int.TryParse( decrypted, NumberStyles.Integer, CultureInfo.InvariantCulture, out result ) )
				{
					result = bool.TryParse( decrypted, out boolValue ) ? ( boolValue ? 1 : 0 ) : defaultValue;
				}
			}
			else
			{
				try
				{
					// A value registered for encryption after it was saved as a number still reads
					// here, because TryLoadDecrypted gets null from LoadString for it.
					result = m_SaveFile.Load( key, defaultValue );
				}
				catch( Exception )
				{
					// Stored under another type.
					result = defaultValue;
				}
			}
			
			return result;
		}
	}
	
	public float Load( string key, float defaultValue )
	{
		lock( m_Lock )
		{
			var result = defaultValue;
			string decrypted;
			
			if( TryLoadDecrypted( key, out decrypted ) )
			{
				// Floats were saved as doubles through Convert.ToString with the invariant
				// culture, e.g. 0.5 becomes "0.5", which parses back to 0.5f here.
				if( !float.TryParse( decrypted, NumberStyles.Float, CultureInfo.InvariantCulture, out result ) )
				{
					result = defaultValue;
				}
			}
			else
			{
				try
				{
					result = m_SaveFile.Load( key, defaultValue );
				}
				catch( Exception )
				{
					result = defaultValue;
				}
			}
			
			return result;
		}
	}
	
	public string Load( string key, string defaultValue )
	{
		lock( m_Lock )
		{
			string decrypted;
			
			return TryLoadDecrypted( key, out decrypted )
				? decrypted
				: LoadString( key, defaultValue );
		}
	}
	
	public T Load< T >( string key, T defaultValue )
	{
		// For an unsupported T, value stays the boxed default, so the caller gets its default back
		// after the logged error.
		object value = defaultValue;
		var type = typeof( T );
		
		if( type == typeof( bool ) )
		{
			value = Load( key, (bool)(object)defaultValue );
		}
		else if( type == typeof( int ) )
		{
			value = Load( key, (int)(object)defaultValue );
		}
		else if( type == typeof( float ) )
		{
			value = Load( key, (float)(object)defaultValue );
		}
		else if( type == typeof( string ) )
		{
			value = Load( key, (string)(object)defaultValue );
		}
		else
		{
			Debudge.LogErrorFormat( LOG_TYPE, "Unable to load a value of type \"{0}\".", type.Name );
		}
		
		return (T)value;
	}
	
	public bool Save()
	{
		lock( m_Lock )
		{
			return WriteSaveFile();
		}
	}
	
	public void Save( string key, bool value )
	{
		SaveValue( key, value ? 1 : 0 );
	}
	
	public void Save( string key, int value )
	{
		SaveValue( key, value );
	}
	
	public void Save( string key, float value )
	{
		// Widened to double, e.g. 0.1f is stored as about 0.100000001, and Load(float) narrows it
		// back to 0.1f.
		SaveValue( key, (double)value );
	}
	
	public void Save( string key, string value )
	{
		SaveValue( key, value );
	}
	
	// For callers off the main thread: every access goes through one lock and no Unity API is touched.
	public void SaveThreadSafe( string key, string value )
	{
		SaveValue( key, value );
	}
	
	public bool ContainsKey( string key )
	{
		lock( m_Lock )
		{
			return m_SaveFile.ContainsKey( key );
		}
	}
	
	public void Remove( string key )
	{
		lock( m_Lock )
		{
			// The file is rewritten only when a key was actually removed.
			if( m_SaveFile.ContainsKey( key ) )
			{
				m_SaveFile.Remove( key );
				WriteSaveFile();
			}
		}
	}
	
	// From now on the key's value is stored encrypted; a plain text value already saved is encrypted at once.
	public void AddEncryptedKey( string key )
	{
		lock( m_Lock )
		{
			// HashSet.Add is false for a key already registered, which makes a repeated call a
			// no-op.
			if( m_EncryptedKeys.Add( key ) && m_SaveFile.ContainsKey( key ) )
			{
				var stored = LoadString( key, null );
				// Only a string value that doesn't already decrypt is encrypted, so an encrypted
				// value is never encrypted twice. Numbers make LoadString return null and stay
				// plain.
				if( stored != null && Decrypt( stored ) == null )
				{
					m_SaveFile.Save( key, Encrypt( stored ) );
					WriteSaveFile();
				}
			}
		}
	}
	#endregion
	
	#region Private Methods
	protected override void Initialize()
	{
		var saveDirectory = Path.Combine( Utils.PersistentDataPath(), SAVE_DIRECTORY );
		m_SaveFilePath = Path.Combine( saveDirectory, SAVE_FILE_NAME );
		m_LegacySaveFilePath = Path.Combine( saveDirectory, LEGACY_SAVE_FILE_NAME + LEGACY_SAVE_FILE_EXTENSION );
		
		// This identifier feeds both the AES key and the SignedSaveFile, which binds both to the
		// device.
		m_DeviceUniqueIdentifier = m_UseUniqueIdentifierInEncryption ? SystemInfo.deviceUniqueIdentifier : string.Empty;
		using( var hashAlgorithm = SHA256.Create() )
		{
			m_EncryptionKey = hashAlgorithm.ComputeHash( Encoding.UTF8.GetBytes( ENCRYPTION_KEY + m_DeviceUniqueIdentifier ) );
		}
		
		// The paths and the key must be set first, because Load reads m_SaveFilePath and decrypted
		// reads use m_EncryptionKey.
		m_SaveFile = CreateSaveFile();
		
		// Loaded at once, so that a value saved before the module's Load cannot overwrite the file.
		Load();
	}
	
	private ISaveFile CreateSaveFile()
	{
		return new SignedSaveFile( m_SaveFilePath, m_DeviceUniqueIdentifier );
	}
	
	// Kept beside the save file for inspection, so that it is refused (and reported) once.
	private void SetRefusedFileAside()
	{
		try
		{
			var refusedFilePath = m_SaveFilePath + REFUSED_FILE_EXTENSION;
			// File.Move fails when the destination exists, so an earlier refused copy is deleted
			// first; deleting a missing file doesn't throw.
			File.Delete( refusedFilePath );
			File.Move( m_SaveFilePath, refusedFilePath );
		}
		catch( Exception ex )
		{
			Debudge.LogWarningFormat( LOG_TYPE, "Refused save file not set aside: {0}", ex.Message );
		}
	}
	
	private void ImportLegacySaveFile()
	{
		try
		{
			var legacySaveFile = new EncryptedSaveFile( LEGACY_SAVE_FILE_NAME );
			// A null copy becomes an empty table, so an empty legacy file still produces a signed
			// file and is then deleted.
			var data = legacySaveFile.CopyData() ?? new Hashtable();
			
			foreach( DictionaryEntry entry in data )
			{
				var value = entry.Value;
				if( value is bool )
				{
					value = (bool)value ? 1 : 0;
				}
				else if( value is float )
				{
					value = (double)(float)value;
				}
				
				m_SaveFile.Save( entry.Key.ToString(), value );
			}
			
			// The legacy file is deleted only after the signed file is written. If the write
			// fails, the next Load finds no signed file and imports again.
			if( WriteSaveFile() )
			{
				legacySaveFile.Delete();
			}
		}
		catch( Exception ex )
		{
			Debudge.LogWarningFormat( LOG_TYPE, "Legacy save file \"{0}\" not imported: {1}", m_LegacySaveFilePath, ex.Message );
			SendTelemetry( () => SaveManagerTelemetry.SendException( LOG_TYPE, SaveManagerTelemetry.eEventType.LEGACY_LOADING_FAILURE, ex ) );
		}
	}
	
	private void SaveValue( string key, object value )
	{
		lock( m_Lock )
		{
			// Null values skip encryption and are stored as they are.
			if( value != null && m_EncryptedKeys.Contains( key ) )
			{
				// The invariant culture keeps "." as the decimal separator, matching the invariant
				// parsing in the Load overloads.
				value = Encrypt( Convert.ToString( value, CultureInfo.InvariantCulture ) );
			}
			
			m_SaveFile.Save( key, value );
			WriteSaveFile();
		}
	}
	
	private bool WriteSaveFile()
	{
		try
		{
			// Returns false on an exception as well as when the file reports a failed save.
			return m_SaveFile.Save();
		}
		catch( Exception ex )
		{
			Debudge.LogWarningFormat( LOG_TYPE, "Save file \"{0}\" not written: {1}", m_SaveFilePath, ex.Message );
			SendTelemetry( () => SaveManagerTelemetry.SendException( LOG_TYPE, SaveManagerTelemetry.eEventType.SAVE_FILE_WRITE_EXCEPTION, ex ) );
		}
		
		return false;
	}
	
	private string LoadString( string key, string defaultValue )
	{
		try
		{
			return m_SaveFile.Load( key, defaultValue );
		}
		catch( InvalidCastException )
		{
			// Stored as a number.
			return defaultValue;
		}
	}
	
	// Values saved in plain text before their key was registered read as not encrypted.
	private bool TryLoadDecrypted( string key, out string value )
	{
		value = null;
		
		if( m_EncryptedKeys.Contains( key ) && m_SaveFile.ContainsKey( key ) )
		{
			value = Decrypt( LoadString( key, null ) );
		}
		
		return value != null;
	}
	
	private string Encrypt( string plainText )
	{
		using( var aes = Aes.Create() )
		{
			aes.Key = m_EncryptionKey;
			// A fresh random IV for each call, so saving the same value twice gives different
			// text.
			aes.GenerateIV();
			
			using( var encryptor = aes.CreateEncryptor() )
			{
				var plainBytes = Encoding.UTF8.GetBytes( plainText );
				var cipherBytes = encryptor.TransformFinalBlock( plainBytes, 0, plainBytes.Length );
				
				// Layout is IV (16 bytes) then ciphertext, Base64 encoded. With the CBC and PKCS7
				// defaults of Aes.Create, "1" pads to one 16-byte block, so the data is 32 bytes.
				var data = new byte[ aes.IV.Length + cipherBytes.Length ];
				Buffer.BlockCopy( aes.IV, 0, data, 0, aes.IV.Length );
				Buffer.BlockCopy( cipherBytes, 0, data, aes.IV.Length, cipherBytes.Length );
				
				return Convert.ToBase64String( data );
			}
		}
	}
	
	// Returns null when the text is not a value encrypted with this device's key.
	private string Decrypt( string cipherText )
	{
		if( string.IsNullOrEmpty( cipherText ) )
		{
			return null;
		}
		
		try
		{
			var data = Convert.FromBase64String( cipherText );
			// At least the IV block plus one cipher block, and whole blocks only. This rejects
			// most plain text before any decryption is tried.
			if( data.Length < 2 * ENCRYPTION_BLOCK_SIZE || data.Length % ENCRYPTION_BLOCK_SIZE != 0 )
			{
				return null;
			}
			
			using( var aes = Aes.Create() )
			{
				var iv = new byte[ ENCRYPTION_BLOCK_SIZE ];
				// The first block is the IV that Encrypt wrote in front of the ciphertext.
				Buffer.BlockCopy( data, 0, iv, 0, ENCRYPTION_BLOCK_SIZE );
				aes.Key = m_EncryptionKey;
				aes.IV = iv;
				
				using( var decryptor = aes.CreateDecryptor() )
				{
					var plainBytes = decryptor.TransformFinalBlock( data, ENCRYPTION_BLOCK_SIZE, data.Length - ENCRYPTION_BLOCK_SIZE );
					return Encoding.UTF8.GetString( plainBytes );
				}
			}
		}
		catch( FormatException )
		{
			return null;
		}
		catch( CryptographicException )
		{
			return null;
		}
	}
	
	// Telemetry must never break a save: the telemetry services may not be up yet.
	private static void SendTelemetry( Action send )
	{
		try
		{
			send();
		}
		catch( Exception ex )
		{
			Debudge.LogWarningFormat( LOG_TYPE, "Save telemetry not sent: {0}", ex.Message );
		}
	}
	#endregion
}
