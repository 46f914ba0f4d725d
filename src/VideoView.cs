using UnityEngine;
using TelraTia.VideoResources;

/// <summary>
/// A view that plays its movie once opened: the native movie player opens above it (PLAY_MOVIE),
/// and the resource's own action runs when the movie is skipped or ends.
/// </summary>
public class VideoView : View
{
	[SerializeField]
	protected VideoResource m_VideoResource = null;

	public VideoResource VideoResource
	{
		get { return m_VideoResource; }
	}

	protected override void OnViewOpened()
	{
		base.OnViewOpened();

		if (m_VideoResource != null)
		{
			NativeMoviePlayer.Play(m_VideoResource);
		}
		else
		{
			Debug.LogWarning("VideoView " + Key + " has no video resource to play.");
		}
	}
}
