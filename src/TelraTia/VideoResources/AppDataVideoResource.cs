using System.IO;
using UnityEngine;

namespace TelraTia.VideoResources
{
  /// <summary>
  /// A movie the application keeps in its data folder (downloaded, for example) rather than in
  /// its streaming assets: the player loads it from the documents directory.
  /// </summary>
  [CreateAssetMenu(fileName = "AppDataVideoResource", menuName = "ScriptableObjects/Video Resources/App Data Video Resource")]
  public class AppDataVideoResource : LocalVideoResource
  {
    protected override string RootFolder
    {
      get { return Path.Combine(Application.persistentDataPath, NativeMoviePlayer.MODULE_KEY); }
    }
  }
}
