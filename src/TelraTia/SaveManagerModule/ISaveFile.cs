/*
 * Key-value save storage: typed loads that take a default, per-key save and remove, and whole-file
 * Load and Save.
 */
namespace TelraTia.SaveManagerModule
{
	public interface ISaveFile
	{
		bool ContainsKey( string key );
		
		void Load();
		
		int Load( string key, int defaultValue );
		
		float Load( string key, float defaultValue );
		
		string Load( string key, string defaultValue );
		
		void Remove( string key );
		
		bool Save();
		
		void Save( string key, object value );
	}
}
