/*
 * Full-screen view of one gallery photo. On load it shows the photo passed in, then a coroutine
 * renders a watermarked copy at the photo's size through a dedicated camera. Download saves that
 * copy via SharingController, back returns to the gallery, and delete asks for confirmation before
 * removing the item by its index. Both the incoming photo and the watermarked copy are destroyed
 * with the view.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GalleryFullView : View
{
	#region Variables
	public Camera m_RenderTextureCam;
	public MeshRenderer m_PhotoRenderer;
	public GameObject m_UIContainer;
	public GameObject m_WatermarkContainer;
	public UIButton m_BackButton;
	public UIButton m_DownloadButton;
	public UIButton m_DeleteButton;
	public Medal m_Medal;

	private Texture2D m_WatermarkTexture;
	private Texture2D m_HighResPhoto;
	private int m_ItemIndex;
	/// <summary>
	/// False only for the parents' full view key; only then is the album photo view count
	/// incremented.
	/// </summary>
	private bool m_KidsMode = true;
	#endregion

	#region Functions
	public override void OnViewLoaded(Dictionary<string, object> parameters)
	{
		base.OnViewLoaded(parameters);

		m_WatermarkContainer.SetActive(false);

		if (parameters.ContainsKey("HIGH_RES_PHOTO_KEY"))
		{
			m_HighResPhoto = parameters["HIGH_RES_PHOTO_KEY"] as Texture2D;
			m_PhotoRenderer.material.mainTexture = m_HighResPhoto;
		}

		m_KidsMode = !Key.Equals("PARENTS_GALLERY_FULL_VIEW");

		if (parameters.ContainsKey("ITEM_INDEX_KEY"))
		{
			m_ItemIndex = (int)parameters["ITEM_INDEX_KEY"];
		}

		// Without HIGH_RES_PHOTO_KEY the coroutine watermarks whatever texture the material
		// already holds.
		StartCoroutine(WatermarkedPhoto(m_PhotoRenderer.material.mainTexture as Texture2D));

		if (!m_KidsMode)
		{
			SaveManager.Instance.IncrementAlbumPhotoViewCount();
		}

		if (m_Medal != null)
		{
			m_Medal.SetSpritesByPlayerTitle(ChallengeManager.Instance.GetPlayerTitle());
		}
	}

	public override void OnNotify(ISubject subject, object args)
	{
		base.OnNotify(subject, args);

		if (subject is UIButton)
		{
			if (subject.Equals(m_DownloadButton) && m_DownloadButton.IsFired(subject, args))
			{
                Telemetry.Album_Picture_Device_Tap();
				SharingController.AddToPhotoLibrary(m_WatermarkTexture, "SHARING_EMAIL_ATTACHMENT_NAME");
			}
			else if (subject.Equals(m_BackButton) && m_BackButton.IsFired(subject, args))
			{
				GenericFunctions.GoToGallery();
			}
			else if (subject.Equals(m_DeleteButton) && m_DeleteButton.IsFired(subject, args))
			{
				GenericFunctions.ShowMessageBox("DELETE_PHOTO_CONFIRMATION", true, true, OnDeleteConfirmed, OnDeleteCancelled);
			}
		}
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();

		// The photo handed in and its watermarked copy are this view's to release.
		if (m_HighResPhoto != null)
		{
			Destroy(m_HighResPhoto);
		}

		if (m_WatermarkTexture != null)
		{
			Destroy(m_WatermarkTexture);
		}
	}

	private IEnumerator WatermarkedPhoto(Texture2D originalPhoto)
	{
		// Defers the capture to the end of the current frame.
		yield return new WaitForEndOfFrame();

		m_WatermarkContainer.SetActive(true);
		// For the capture the watermark is shown and the buttons hidden; both are restored right
		// after rendering.
		m_UIContainer.SetActive(false);

		m_RenderTextureCam.enabled = true;
		// Matching the GUI camera's orthographic size keeps the capture framed like the on-screen
		// view.
		m_RenderTextureCam.orthographicSize = CameraManager.Instance.GUICamera.orthographicSize;

		// Render UI
		Texture2D watermarkedPhoto = ImageManager.RenderToTexture(m_RenderTextureCam, originalPhoto.width, originalPhoto.height);

		m_RenderTextureCam.enabled = false;

		m_WatermarkContainer.SetActive(false);
		m_UIContainer.SetActive(true);
		
		m_WatermarkTexture = watermarkedPhoto;
	}

	private void PlayPhotoVO()
	{
		VOController.Instance.PlayVO(new VOController.sVOInfo("Album_ParentsAlbum_PhotoView", false, true), null);
	}

	private void OnDeleteConfirmed()
	{
        Telemetry.Album_Delete("Succeed");
		// Removal uses the index received on load; the view then returns to the gallery.
		GalleryItemManager.Instance.RemoveFromGallery(m_ItemIndex);
		GenericFunctions.GoToGallery();
	}

	private void OnDeleteCancelled()
	{
        Telemetry.Album_Delete("Cancel");
		GenericFunctions.TriggerCloseFlowAction();
	}
	#endregion // Functions
}
