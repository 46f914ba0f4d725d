using System;

namespace ResourceAssetLoader
{
	/// <summary>
	/// One entry of a loader's asset list: the key the game asks for and the asset's path under Resources.
	/// </summary>
	[Serializable]
	public struct sAssetKeyValuePair
	{
		public string key;
		public string AssetPath;
	}
}
