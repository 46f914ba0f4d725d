using System.IO;
using UnityEngine;

namespace TelraTia.VideoResources
{
  /// <summary>
  /// A movie shipped with the application, in the movie player's folder of the streaming assets,
  /// with its sound in a file of its own when UseSeparateAudioFile is set.
  /// </summary>
  [CreateAssetMenu(fileName = "LocalVideoResource", menuName = "ScriptableObjects/Video Resources/Local Video Resource")]
  public class LocalVideoResource : VideoResource
  {
    #region Public Properties

    public virtual string VideoFilePath
    {
      get { return Path.Combine(RootFolder, m_VideoFileName + m_VideoExtension); }
    }

    public virtual string AudioFilePath
    {
      get { return UseSeparateAudioFile ? Path.Combine(RootFolder, m_VideoFileName + m_AudioExtension) : string.Empty; }
    }

    #endregion Public Properties
    #region Protected Members

    protected virtual string RootFolder
    {
      get { return NativeMoviePlayer.MODULE_KEY; }
    }

    [SerializeField]
    protected string m_VideoExtension = ".mp4";

    [SerializeField]
    protected string m_AudioExtension = ".ogg";

    #endregion Protected Members
  }
}
