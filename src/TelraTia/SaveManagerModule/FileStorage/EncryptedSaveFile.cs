/*
 * Keeps string-keyed save values in a Hashtable that is written as JSON under the persistent data
 * path and, when Android external storage is writable, mirrored to a second copy there.
 * Construction builds the file names and loads at once, and every Save or Remove rewrites the
 * whole table to both places. On Load a missing mirror triggers a migration that may read an older
 * binary layout checked by a salted SHA-256 hash. Matching copies are parsed, and a mismatch is
 * reported to telemetry and the local files are deleted.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Security.Cryptography;
using System.IO;
using System.Text;

using TelraTia.SaveManagerModule.FileStorage.Android;
using TelraTia.SaveManagerModule.Telemetry;
using TelraTia.SaveManagerModule;
using TelraTia.JsonUtilities;

namespace TelraTia.SaveManagerModule.FileStorage
{
	public class EncryptedSaveFile : ISaveFile
	{
		private const string FILE_PATH			= "AppSaveFile" ;
		private const string FILE_EXTENSION		= ".bsesf";
		private const string HASH_EXTENSION		= ".sfh";
		private const string HASH_PREFIX		= "fileID:";

		private static readonly string PERSISTENT_DATA_PATH = Application.persistentDataPath;
		private static readonly string DEVICE_UNIQUE_IDENTIFIER = SystemInfo.deviceUniqueIdentifier;

		private const string ENCRYPTION_PREFIX = "<SAVE_HASH_SALT_PREFIX>";
		private const string ENCRYPTION_SUFFIX = "<SAVE_HASH_SALT_SUFFIX>";

		private const string LOG_TYPE						= "EncryptedSaveFile";
		private const string LEGACY_SAVEFILE_TEST_SUFFIX	= "_test";
		/// <summary>
		/// Legacy file layout: the 32-byte hash starts at byte 16 and the UTF-16 JSON starts at
		/// byte 50, so bytes 16 to 47 hold the hash.
		/// </summary>
		private const int LEGACY_SAVEFILE_HASH_OFFSET		= 16;
		private const int HASH_LENGTH_IN_BYTES				= 32;
		private const int LEGACY_JSON_OFFSET				= 50;

		private byte[] m_HashOnDisk;
		private byte[] m_ConfirmationHash;

		private Hashtable m_Hashtable	= new Hashtable();
		private string m_FilePath		= string.Empty;
		private string m_Filename		= string.Empty;
		private string m_Hashname		= string.Empty;
		private bool m_UseUniqueIdentifier = true;

		public EncryptedSaveFile( string filename )
			: this( FILE_PATH, filename ) { }

		public EncryptedSaveFile( string filePath, string filename ) {
			m_FilePath	= filePath + Path.DirectorySeparatorChar;
			m_Filename	= filename + FILE_EXTENSION;
			m_Hashname	= filename + HASH_EXTENSION;
			m_UseUniqueIdentifier = SaveManager.m_UseUniqueIdentifierInEncryption;
			// Reads from disk inside the constructor, so the object is usable right away and any
			// migration or deletion happens here.
			Load();
		}
		
		[System.Obsolete("This is for older projects only. If you're not sure about this message, ask your lead!")]
		public bool UseUniqueIdentifier { get { return m_UseUniqueIdentifier; } }

		~EncryptedSaveFile () {
			m_Hashtable.Clear();
			m_Hashtable		= null;
			m_FilePath		= null;
			m_Filename		= null;
		}

		public void Remove ( string key ) {
			// Removing a missing key is a no-op for Hashtable, but the whole table is still
			// written out.
			m_Hashtable.Remove(key);
			Save();
		}

		// Although it looks like we're saving a value before loading it from the save file,
		// we're actually just removing and adding the value again thus telling the save manager
		// this current value should be used.
		public void Save( string key, object val ) {
			// Hashtable.Add throws on an existing key, so the old entry is removed first; the pair
			// acts as an overwrite.
			m_Hashtable.Remove(key);
			m_Hashtable.Add(key, val);
			Save();
		}
		
		public int Load( string key, int defaultValue) {
			var retVal = defaultValue;
			if (m_Hashtable.ContainsKey(key)) {
				// The stored value is turned back into text and parsed, so a stored "12" or 12
				// gives 12, while "1.5" fails the parse and yields defaultValue.
				if (!int.TryParse(m_Hashtable[key].ToString(), out retVal)) retVal = defaultValue;
			}

			return retVal;
		}
		
		public float Load ( string key, float defaultValue ) {
			var retVal = defaultValue;
			if (m_Hashtable.ContainsKey(key)) {
				if (!float.TryParse(m_Hashtable[key].ToString(), out retVal)) retVal = defaultValue;
			}

			return retVal;
		}
		
		public string Load( string key, string defaultValue) { 
			var retVal = defaultValue;
			if (m_Hashtable.ContainsKey(key)) {
				retVal = m_Hashtable[key].ToString();
			}

			return retVal;
		}

		public bool Save () {
			var status = true;
		
			// With no file name or no table there is nothing to write, so false is returned before
			// touching disk.
			if (string.IsNullOrEmpty(m_Filename) || m_Hashtable == null)
			{
				return false;
			}
			
			CreateDirectoriesIfNecessary();

			var jsonString = EncodeAsJSONString( m_Hashtable );

			// External Storage (Extra save locations as redundancy)
			if( AndroidFileStorage.IsExternalStorageWritable )
			{
				// The mirror holds the same JSON text; Load later compares the two copies
				// character for character.
				status &= Utils.CreateLocalFile( ".DalviNor", "Data", jsonString );
			}
				
			// Persistent Data Path
			status &= WriteSaveData( jsonString );

			// Both writes are always attempted, and &= makes the result false if either one
			// failed.
			return status;
		}
		
		public virtual string GetDeviceUniqueIdentifier()
		{
			return DEVICE_UNIQUE_IDENTIFIER;
		}

		public void Load ()
		{
			m_Hashtable.Clear();
			var saveData = ReadSaveData();

			m_HashOnDisk = null;
			m_ConfirmationHash = null;

			// One of three paths runs, checked in this order: migrate when the mirror is missing,
			// parse when the copies agree, otherwise report and delete.
			if	( SaveFileRequiresUpdate() )
			{
				DoModuleUpdate();
			}
			else if( SaveDataIsValid( saveData ) )
			{
				m_Hashtable = JSONToHashtable( saveData );
			}
			else
			{
				var telemetryParams = new System.Collections.Generic.Dictionary<string, string>
				{
					{ "saveFile", saveData }
				};

				if (m_HashOnDisk != null || m_ConfirmationHash != null)
				{
					telemetryParams.Add("hashOnDisk", BytesToString( m_HashOnDisk ));
					telemetryParams.Add("confirmationHash", BytesToString( m_ConfirmationHash ));
				}
				
				SaveManagerTelemetry.SendEvent( LOG_TYPE, SaveManagerTelemetry.eEventType.MISMATCHED_HASH, telemetryParams );
				// Delete removes only the two files under the persistent data path and resets the
				// table; the external mirror is left in place.
				Delete ();
			}
		}

		public static string BytesToString(byte[] bytes)
		{
			var retVal = string.Empty;

			if (bytes != null)
			{
				for (int i = 0; i < bytes.Length; i++)
				{
					// Each byte becomes two lowercase hex digits after a space, then the result is
					// trimmed and uppercased: {0x0A, 0xFF} gives "0A FF"; null or empty input
					// gives an empty string.
					retVal += " " + bytes[i].ToString("x2");
				}
			}

			return retVal.Trim().ToUpper();
		}

		public bool ContainsKey (string key)
		{
			var result = false;
			if (m_Hashtable != null)
			{
				result = m_Hashtable.ContainsKey (key);
			}
			
			return result;
		}

		public Hashtable CopyData() {
			Hashtable copy = null;

			if (m_Hashtable != null)
			{
				copy = new Hashtable( m_Hashtable );
			}

			return copy;
		}

		public void Delete()
		{
			File.Delete( GetSaveFileFullPath() );
			File.Delete( GetHashFileFullPath() );
			m_Hashtable = new Hashtable();
		}
		
		#region Private Methods
		
		bool SaveDataIsValid( string saveData ) 
		{
			// Empty data is valid because there is nothing to compare; with writable external
			// storage the mirror must equal the text exactly, and without it every input passes.
			if( string.IsNullOrEmpty( saveData ) )
				return true;
			
			if ( AndroidFileStorage.IsExternalStorageWritable )
			{
				var saveFile = Utils.RetrieveLocalFile( ".DalviNor", "Data" );
				return saveFile == saveData;			
			} else {
				return true;
			}
		}

		void CreateDirectoriesIfNecessary()
		{
			var filePath = Path.Combine( Utils.PersistentDataPath(), m_FilePath );
			if( !Directory.Exists( filePath ) )
			{
				Directory.CreateDirectory( filePath );
			}
		}
		
		bool SaveFileRequiresUpdate() {
			// True only when the mirror is missing or empty on a device with writable external
			// storage, which is when Load migrates instead of comparing.
			if( AndroidFileStorage.IsExternalStorageWritable ) {
				var saveFile = Utils.RetrieveLocalFile( ".DalviNor", "Data" );
				return string.IsNullOrEmpty( saveFile );
			}
			return false;
		}
		
		string GetLegacySaveDataIfValid() {
			var filePath = Path.Combine( Utils.PersistentDataPath(), m_FilePath );
			if( File.Exists( filePath + m_Filename ) ) {
				var dataBytes = File.ReadAllBytes( filePath + m_Filename );
				// Files shorter than the 50-byte header cannot hold JSON, so they count as having
				// no data.
				if( dataBytes.Length < LEGACY_JSON_OFFSET )
					return string.Empty;

				var jsonData = new byte[ dataBytes.Length - LEGACY_JSON_OFFSET ];
					for( int i = 0; i < jsonData.Length; i++ ) {
					jsonData[ i ] = dataBytes[ i + LEGACY_JSON_OFFSET ];
				}
				
				var saveData = System.Text.Encoding.Unicode.GetString( jsonData );
				// Hashed with the same salt as CreateHashFromString, so the check depends on the
				// device identifier whenever that is part of the salt.
				var savedHash = CreateHashFromString( saveData );

				var saveIsValid = true;
				for (int i = 0; i < savedHash.Length; ++i)
				{
					// savedHash is 32 bytes, so this reads bytes 16 to 47, all inside the 50-byte
					// minimum checked above; every byte is compared before deciding.
					saveIsValid &= savedHash[ i ] == dataBytes[ i + LEGACY_SAVEFILE_HASH_OFFSET ];
				}

				if( saveIsValid ) 
					return saveData;

				var customData = new System.Collections.Generic.Dictionary<string, string>();
				customData[ "saveFile" ] = File.ReadAllText( GetSaveFileFullPath() );
				// A failing legacy file is reported with its raw text and removed, leaving an
				// empty result.
				SaveManagerTelemetry.SendEvent( LOG_TYPE, SaveManagerTelemetry.eEventType.MISMATCHED_LEGACY_HASH, customData );
				
				Delete();
			}
			
			return string.Empty;
		}
		
		void DoModuleUpdate() {
			var currentData = ReadSaveData();
			// Data that already decodes to a JSON object is kept as it is; anything else is
			// treated as the older binary layout.
			string saveFileData = LandanoJson.jsonDecode( currentData ) is Hashtable ? currentData : GetLegacySaveDataIfValid();
			
			bool moduleUpdateSuccess = true;
			m_Hashtable = JSONToHashtable( saveFileData );
			
			var jsonString = EncodeAsJSONString( m_Hashtable );
			moduleUpdateSuccess &= WriteSaveData( jsonString );
			
			if( AndroidFileStorage.IsExternalStorageWritable ) {
				moduleUpdateSuccess &= Utils.CreateLocalFile( ".DalviNor", "Data", jsonString );
			}
			
			// The migration is confirmed by reading the file back and comparing it with the mirror
			// just written.
			moduleUpdateSuccess &= SaveDataIsValid( ReadSaveData() );
			
			if( moduleUpdateSuccess ) {
				SaveManagerTelemetry.SendEvent( LOG_TYPE, SaveManagerTelemetry.eEventType.MODULE_UPDATE_SUCCESS );				
			} else {
				SaveManagerTelemetry.SendEvent( LOG_TYPE, SaveManagerTelemetry.eEventType.MODULE_UPDATE_FAILURE );
			}
		}
		
		byte[] CreateHashFromString( string input ) {
			var hashAlgorithm = SHA256.Create();
			var saltedInput = ENCRYPTION_PREFIX
							+ ( m_UseUniqueIdentifier ? GetDeviceUniqueIdentifier() : string.Empty )
							+ input
							+ ENCRYPTION_SUFFIX;
			
			var hash = System.Text.Encoding.Unicode.GetBytes( saltedInput );
			return hashAlgorithm.ComputeHash( hash );
		}
		
		bool WriteSaveData ( string saveData ) {
			var filename = GetSaveFileFullPath();
			try {
				// An empty string is not written but still reports success, so an empty encode
				// result leaves the old file untouched.
				if (saveData.Length > 0) {
					File.WriteAllText(filename, saveData);
				}
				
				return true;
			}
			catch ( Exception ex ) {
				SaveManagerTelemetry.SendException( LOG_TYPE, SaveManagerTelemetry.eEventType.SAVE_FILE_WRITE_EXCEPTION, ex );
			}
			
			return false;
		}
		
		string ReadSaveData() {
			var saveData = string.Empty;
			var filename = GetSaveFileFullPath();
			try {
				if ( File.Exists( filename ) ) {
					saveData = File.ReadAllText( filename );
				}
			}
			catch ( Exception ex ) {
				SaveManagerTelemetry.SendException( LOG_TYPE, SaveManagerTelemetry.eEventType.SAVE_FILE_READ_EXCEPTION, ex );
			}
			
			return saveData;
		}
		
		bool WriteHashData ( string saveData ) {
			var filename = GetHashFileFullPath();
			var hash = CreateHashFromString ( saveData );
			try {
				File.WriteAllBytes ( filename, hash );
				return true;
			}
			catch ( Exception ex ) {
				SaveManagerTelemetry.SendException( LOG_TYPE, SaveManagerTelemetry.eEventType.HASH_WRITE_EXCEPTION, ex );
			}
			
			return false;
		}
		
		byte[] ReadHashData () {
			var filename = GetHashFileFullPath();
			try {
				if ( File.Exists( filename ) ) {
					return File.ReadAllBytes( filename );
				}
			}
			catch ( Exception ex ) {
				SaveManagerTelemetry.SendException( LOG_TYPE, SaveManagerTelemetry.eEventType.HASH_READ_EXCEPTION, ex );
			}
			
			return null;
		}

		private string GetSaveFileFullPath()
		{
			var filename = Path.Combine ( Utils.PersistentDataPath(), m_FilePath + m_Filename );
			return filename;
		}

		private string GetHashFileFullPath()
		{
			var filename = Path.Combine ( Utils.PersistentDataPath(), m_FilePath + m_Hashname );
			return filename;
		}
		
		private bool HashesAreEqual ( byte[] lhs, byte[] rhs)
		{
			if( lhs == null && rhs == null )
				return true;
			
			if( lhs == null || rhs == null || lhs.Length != rhs.Length )
				return false;

			for	( int i = 0; i < lhs.Length; ++i)
			{
				if	( lhs[ i ] != rhs[ i ]) {
					return false;
				}
			}
			
			return true;
		}

		private string EncodeAsJSONString( Hashtable values ) {
			var json = LandanoJson.jsonEncode( values, false, false );
			return json == null
				? string.Empty
				: json;
		}

		private Hashtable JSONToHashtable( string data ) {
			// A null decode result becomes an empty table, so callers never receive null; any
			// other non-Hashtable result makes the cast throw.
			var hashtable = (Hashtable)LandanoJson.jsonDecode( data );
			return hashtable == null
				? new Hashtable()
				: hashtable;
		}
		#endregion
	}
}
