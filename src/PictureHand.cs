/*
 * Mirrors the picture-frame hand to match the IsLeft and IsFriendHand flags in the hand
 * controller's HandData, and shows the player's hand photo. The flip methods update those flags,
 * and RefreshHandedness then derives the signs of m_ToFlipContainer's scale and position from
 * them. It keeps the existing magnitudes, so repeated calls give the same result. FlipHand also
 * mirrors the nail anchors.
 */
using TelraTia.Extensions;
using UnityEngine;

/// <summary>
/// Hand displayed on the Picture Frame, can change its Handedeness
/// </summary>
public class PictureHand : BaseHand
{
	public GameObject m_ToFlipContainer = null;
	public GameObject m_Outline = null;
	public GameObject m_PictureContainer = null;
	public Texture2D m_PictureTaken = null;

	public void FlipHand(bool isLeft)
	{
		if(isLeft != PersistantObjectManager.Instance.HandController.HandData.IsLeft)
		{
			PersistantObjectManager.Instance.HandController.HandData.IsLeft = isLeft;
		}

		// The first anchor's local x gives the side the anchors are on now, with positive meaning
		// left, so m_NailAnchors must not be empty. With isLeft false and x = 0.3 the two differ,
		// so every anchor is mirrored to x = -0.3 and its z rotation is negated.
		if(isLeft != m_NailAnchors[0].transform.localPosition.x > 0.0f)
		{
			foreach(GameObject nailAnchor in m_NailAnchors)
			{
				Vector3 eulerRotation = nailAnchor.transform.localEulerAngles;
				eulerRotation.z *= -1.0f;
				nailAnchor.transform.localEulerAngles = eulerRotation;

				Vector3 localPosition = nailAnchor.transform.localPosition;
				localPosition.x *= -1.0f;
				nailAnchor.transform.localPosition = localPosition;
			}
		}
		RefreshHandedness();
	}

	public void FlipHand()
	{	
		FlipHand(!PersistantObjectManager.Instance.HandController.HandData.IsLeft);
	}

	public void FlipHandToFriendHandOutline(bool isFlipped)
	{
		if(isFlipped != PersistantObjectManager.Instance.HandController.HandData.IsFriendHand)
		{
			PersistantObjectManager.Instance.HandController.HandData.IsFriendHand = isFlipped;
		}
		RefreshHandedness();
	}
	
	public void FlipHandToFriendHandOutline()
	{
		FlipHandToFriendHandOutline(!PersistantObjectManager.Instance.HandController.HandData.IsFriendHand);
	}

	public void RefreshHandedness()
	{
		// The x sign is +1 for left, -1 for left friend, -1 for right and +1 for right friend. A
		// friend hand also turns y upside down and moves the container to positive y.
		float xValue = PersistantObjectManager.Instance.HandController.HandData.IsLeft ?
						( PersistantObjectManager.Instance.HandController.HandData.IsFriendHand ? -1.0f : 1.0f) :
						( PersistantObjectManager.Instance.HandController.HandData.IsFriendHand ? 1.0f : -1.0f );
		xValue *= Mathf.Abs(m_ToFlipContainer.transform.localScale.x);

		float yValue = PersistantObjectManager.Instance.HandController.HandData.IsFriendHand ? -1.0f : 1.0f;
		yValue *= Mathf.Abs(m_ToFlipContainer.transform.localScale.y);

		m_ToFlipContainer.transform.localScale = new Vector3( xValue,
																yValue,
																m_ToFlipContainer.transform.localScale.z );

		float yPosition = PersistantObjectManager.Instance.HandController.HandData.IsFriendHand ?  1.0f : -1.0f;
		yPosition *= Mathf.Abs(m_ToFlipContainer.transform.localPosition.y);
		m_ToFlipContainer.transform.localPosition = new Vector3( m_ToFlipContainer.transform.localPosition.x,
																yPosition,
																m_ToFlipContainer.transform.localPosition.z );
	}

	public void ShowOutline(bool show)
	{
		m_Outline.SetActive(show);
	}

	/// <summary>
	/// Uses m_PictureTaken if it is set, otherwise loads the saved photo from disk.
	/// </summary>
	public void ShowPlayerHandPicture(bool show = true)
	{
		if(show)
		{
			Texture2D pictureToSet = (m_PictureTaken != null) ?
								m_PictureTaken : ImageManager.LoadTextureFromDisk(GameConstants.TEXTURES_SAVE_PATH, "HandPhoto.png");
			m_UserHand.material.mainTexture = pictureToSet;
			m_UserHand.gameObject.SetActive(true);

			// A friend hand turns the photo by 180° through -1 on both axes. The container takes
			// that same sign on x and y, which replaces the handedness x sign set by
			// RefreshHandedness.
			float xValue = PersistantObjectManager.Instance.HandController.HandData.IsFriendHand ? -1.0f : 1.0f;
			m_UserHand.transform.localScale = new Vector3( xValue, xValue, m_UserHand.transform.localScale.z );
			m_ToFlipContainer.transform.localScale = new Vector3( xValue * Mathf.Abs(m_ToFlipContainer.transform.localScale.x), 
																	xValue * Mathf.Abs(m_ToFlipContainer.transform.localScale.y),
																	m_ToFlipContainer.transform.localScale.z );
		}
		else
		{
			m_UserHand.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Gives the container a world scale of 1024 by 768. Its new position cancels this object's
	/// local offset and scale, so, leaving rotation aside, it sits at the origin of this object's
	/// parent.
	/// </summary>
	public void ResetPictureTransform()
	{
		m_PictureContainer.transform.SetLossyScale(new Vector3(1024.0f, 768.0f, 1.0f));
		
		Vector3 pictureContainerPosition = m_PictureContainer.transform.localPosition;
		pictureContainerPosition.x = -transform.localPosition.x / transform.localScale.x;
		pictureContainerPosition.y = -transform.localPosition.y / transform.localScale.y;
		m_PictureContainer.transform.localPosition = pictureContainerPosition;
	}
}
