using System;
using System.Collections.Generic;
using UnityEngine;

using NorleRia.Extensions;
using TelraTia.Drawing;
using TelraTia.Telemetry;

/// <summary>
/// Controls the nails on the hand and the hand itself
/// Draws state to mask and color canvases
/// </summary>
public class HandController : SubjectObserver
{
	#region Constants

	public const string NAIL_PREFAB_PATH = "Prefabs/GameScene/NailView/Nail";
	public const string HAND_PREFAB_PATH = "Prefabs/GameScene/HandView/";
	public const float HAND_DEPTH_OFFSET = -2f;
	public const float NAIL_DEPTH_OFFSET = -1f;		// Nails sit on hand
	public const float NAIL_HEIGHT_OFFSET = -160f;	// Nails sit on hand
	public const float NAIL_ZOOM_LEVEL = 0.7f;
	public const float ZOOM_DURATION = 0.75f;
	public const string HAND_PREFAB_SUFFIX = "Hand";
	public const string NAIL_ANCHOR_CONTAINER = "Container";

	#endregion

	#region Enums

	public enum eViewState
	{
		NAIL_VIEW,
		HAND_VIEW,
	}

	#endregion

	#region Private Attributes

	private BaseHand m_HandInstance;
	private HandData m_HandData;

	private Dictionary<GameEnums.eFingerType, Nail> m_NailInstance = new Dictionary<GameEnums.eFingerType, Nail>();
	private Dictionary<GameEnums.eFingerType, NailData> m_NailData = new Dictionary<GameEnums.eFingerType, NailData>();
	private int m_CurrentNailIndex;
	private eViewState m_ViewState = eViewState.HAND_VIEW;

	#endregion

	#region Public Accessors

	public BaseHand HandInstance
	{
		get
		{
			return m_HandInstance;
		}
	}

	public HandData HandData
	{
		get
		{
			return m_HandData;
		}
	}

	public Dictionary<GameEnums.eFingerType, Nail> NailInstance
	{
		get
		{
			return m_NailInstance;
		}
	}

	public Nail CurrentNailInstance
	{
		get
		{
			return m_NailInstance[CurrentNailType];
		}
	}

	public Dictionary<GameEnums.eFingerType, NailData> NailData
	{
		get
		{
			return m_NailData;
		}
	}

	public int CurrentNailIndex
	{
		get
		{
			return m_CurrentNailIndex;
		}
		set
		{
			m_CurrentNailIndex = Mathf.Clamp(value, 0, 4);
		}
	}

	public GameEnums.eFingerType CurrentNailType
	{
		get
		{
			return NailTypeFromIndex(m_CurrentNailIndex);
		}
	}

	public NailData CurrentNailData
	{
		get
		{
			return m_NailData[CurrentNailType];
		}
	}

	public Nail NextUnmodifiedNail
	{
		get
		{
			for (int i = 0; i < 5; ++i)
			{
				if (!NailData[NailTypeFromIndex(i)].m_IsModified)
				{
					return NailInstance[NailTypeFromIndex(i)];
				}
			}

			return NailInstance[NailTypeFromIndex(4)];
		}
	}
		
	public List<Nail> AllUnmodifiedNails
	{
		get
		{
			List<Nail> returnValue = new List<Nail>();

			for (int i = 0; i < 5; ++i)
			{
				if (!NailData[NailTypeFromIndex(i)].m_IsModified)
				{
					returnValue.Add(NailInstance[NailTypeFromIndex(i)]);
				}
			}

			return returnValue;
		}
	}

	public bool AreAllNailsModified
	{
		get
		{
			foreach (NailData data in NailData.Values)
			{
				if (!data.m_IsModified)
				{
					return false;
				}
			}

			return true;
		}
	}

	public eViewState ViewState
	{
		get
		{
			return m_ViewState;
		}
	}

	#endregion

	#region Public Methods

	/// <summary>
	/// Fill the nails
	/// </summary>
	public void FillCanvas(GameEnums.eNailViewActivity currentActivity)
	{
		GlitterCanvas glitterCanvas = CurrentNailInstance.m_NailGlitterLayer.m_Canvas as GlitterCanvas;

		// Only have enough assets when a challenge is active
		if (glitterCanvas != null && CurrentNailInstance.m_NailGlitterLayer.m_GlitterMaskCanvas != null && ChallengeManager.Instance.CurrentChallenge != null)
		{
			NailPolishView nailPolishView = FlowManager.Instance.CurrentView as NailPolishView;

			// By default all nails fill up with the blend brush
			glitterCanvas.SwitchBrushMode(TelraTia.Drawing.Canvas.eBrushMode.BLEND);

			// By default fill color nail
			if (currentActivity == GameEnums.eNailViewActivity.POLISH && ChallengeManager.Instance.CurrentChallenge.AllChallengeNailData[CurrentNailType].m_PolishIDs.Length > 0)
			{
				// Set brush size
				if (nailPolishView != null)
				{
					glitterCanvas.BrushTexture = nailPolishView.m_InitialBrushSizeButton.m_ColorBrushTexture;
					glitterCanvas.BrushScale = nailPolishView.m_InitialBrushSizeButton.m_ColorBrushScale;
				}

				// Before filling canvas make sure the pixel step is set how we want it
				glitterCanvas.SetColorsModeBrushPixelStep();

				// Clear the glitter mask canvas..
				CurrentNailInstance.m_NailGlitterLayer.m_GlitterMaskCanvas.Clear();

				// First filling mode, then color, finally glitter
				string colorID = ChallengeManager.Instance.CurrentChallenge.AllChallengeNailData[CurrentNailType].m_PolishIDs[0].m_ItemID;
				glitterCanvas.BrushColor = GameConstants.GAME_COLORS[colorID].m_ColourBase;

				// The color id is just the polish id, no need for a suffix..
				glitterCanvas.m_ColorID = colorID;
			}
			// Fill glitter
			else if (ChallengeManager.Instance.CurrentChallenge.AllChallengeNailData[CurrentNailType].m_GlitterIDs.Length > 0)
			{
				CurrentNailInstance.m_NailGlitterLayer.m_GlitterMaskCanvas.SwitchBrushMode(TelraTia.Drawing.Canvas.eBrushMode.BLEND);

				// Set brush size
				if (nailPolishView != null)
				{
					glitterCanvas.BrushTexture = nailPolishView.m_AutoCanvasGlitterFillTexture;
					glitterCanvas.BrushScale = nailPolishView.m_InitialBrushSizeButton.m_GlitterBrushScale;
					glitterCanvas.BrushColor = Color.white;
				}

				// Before filling canvas make sure the pixel step is set how we want it
				glitterCanvas.SetGlitterModeBrushPixelStep();

				// We must also fill the outline into the mask..
				CurrentNailInstance.m_NailGlitterLayer.m_GlitterMaskCanvas.CanvasTexture = GenericFunctions.Texture2DToRenderTexture(ChallengeManager.Instance.CurrentChallenge.GetDefaultGlitterMaskTexture(true));

				string colorID = ChallengeManager.Instance.CurrentChallenge.AllChallengeNailData[CurrentNailType].m_GlitterIDs[0].m_ItemID;

				// The glitter mode isn't the same backing colour data - so we migth fill the glitter completely wrong color
				glitterCanvas.SetBrushColor(Color.white, GameConstants.GAME_COLORS[colorID].m_ColourBase, GameConstants.GAME_COLORS[colorID].m_ColourOutline);

				// We must suffix with glitter so they for glitter is filled his value isn't evaluated as filling his colour
				glitterCanvas.m_ColorID = colorID + "Glitter";
			}
						
			glitterCanvas.FillCanvas();

			if (!string.IsNullOrEmpty(glitterCanvas.m_ColorID))
			{
				glitterCanvas.m_Evaluation.ForcedEvaluationCheckpointPointID = glitterCanvas.m_ColorID;
			}
		}
	}

	#endregion

	#region Base Overrides

	protected override void OnDestroy()
	{
		base.OnDestroy();

		if (!ChallengeManager.IsInstanceNull)
		{
			ChallengeManager.Instance.ResetActivityPayoffInformation();
		}

		m_HandInstance = null;
		m_NailInstance = null;
	}

	#endregion

	#region Hand Methods

	/// <summary>
	/// Return the nails type given the index in the hand data list
	/// </summary>
	public GameEnums.eFingerType NailTypeFromIndex(int index)
	{
		// Flip the index if we're dealing with a left hand - just for the purpose of converting to nail Type
		if (HandData.IsLeft == true)
		{
			index = 4 - index;
		}

		return (GameEnums.eFingerType)index;
	}

	/// <summary>
	/// Reset all the nail datas.
	/// </summary>
	public void ResetHandContent()
	{
		foreach (NailData currentNailData in m_NailData.Values)
		{
			currentNailData.ResetContent();
		}
	}

	/// <summary>
	/// Set the shape on all nails.
	/// </summary>
	public void SetShapeOnAllNails(string shapeId)
	{
		HandData.ShapeID = shapeId;

		foreach (GameEnums.eFingerType nailType in Enum.GetValues(typeof(GameEnums.eFingerType)))
		{
			m_NailInstance[nailType].SetShape(shapeId);
		}
	}

	/// <summary>
	/// Load given hand prefab, unload current nails.
	/// </summary>
	public BaseHand LoadHand(GameEnums.eHandType handType, bool unloadNails = true)
	{
		BaseHand previousHand = null;

		if (m_NailInstance == null || m_NailInstance.Count <= 0) // Make sure nails are loaded
		{
			unloadNails = true;
		}

		if (unloadNails)
		{
			UnloadHand();
			UnloadNails();
		}
		else
		{
			// This way we might salvage our nail styling when switching between hand & photo modes.
			previousHand = m_HandInstance;
		}

		string handPrefabPath = HAND_PREFAB_PATH + TelraTia.Extensions.EnumExtensions.EnumToAssetName(handType.ToString()) + HAND_PREFAB_SUFFIX;
		GameObject handPrefab = Resources.Load(handPrefabPath) as GameObject;

		if (handPrefab != null)
		{
			GameObject handInstance = GameObject.Instantiate(handPrefab) as GameObject;

			if (handInstance != null)
			{
				m_HandInstance = handInstance.GetComponent<BaseHand>();
				m_HandInstance.transform.parent = transform;
				m_HandInstance.transform.localPosition = new Vector3(m_HandInstance.transform.localPosition.x, m_HandInstance.transform.localPosition.y, HAND_DEPTH_OFFSET);

				LoadHandData(handType, unloadNails);

				if (HandInstance is PictureHand)
				{
					(HandInstance as PictureHand).FlipHand(HandData.IsLeft);
				}

				if (unloadNails) // Load default nails..
				{
					LoadNails();
					RefreshNailVisuals();
				}
				else // Keep nails progress from before
				{
					// Move nails to anchors
					for (int i = 0; i < m_HandInstance.m_NailAnchors.Length; i++)
					{
						// The loaded prefab has that "Container" object in it - delete it.
						GameObject.DestroyImmediate(m_HandInstance.m_NailAnchors[i].transform.GetChild(0).gameObject);

						previousHand.m_NailAnchors[i].transform.GetChild(0).parent = m_HandInstance.m_NailAnchors[i].transform;
    					NailInstance[(GameEnums.eFingerType)i].ResetTransform();
					}
					
					// The nails now live on the new hand - destroy the previous one.
					GameObject.DestroyImmediate(previousHand.gameObject);
				}
			}
		}

		return m_HandInstance;
	}

	/// <summary>
	/// Unload current hand and nail instances.
	/// </summary>
	public void UnloadHand()
	{
		if (m_HandInstance != null)
		{
			GameObject.DestroyImmediate(m_HandInstance.gameObject);
			m_HandInstance = null;
		}

		m_HandData = null;
	}

	/// <summary>
	/// Shows the hand.
	/// </summary>
	public void ShowHand(bool isShowing = true)
	{
		if (m_HandInstance != null)
		{
			m_HandInstance.gameObject.SetActive(isShowing);
		}
	}

	/// <summary>
	/// Creates the active nail.
	/// </summary>
	public Nail CreateActiveNail(GameEnums.eFingerType finger)
	{
		GameObject nailPrefab = Resources.Load(NAIL_PREFAB_PATH) as GameObject;
		GameObject nailInstance = Instantiate(nailPrefab) as GameObject;
		m_NailInstance[finger] = nailInstance.GetComponent<Nail>();
		m_NailInstance[finger].m_NailType = finger;
		m_NailInstance[finger].SetShape(HandData.ShapeID);

		return m_NailInstance[finger];
	}

	/// <summary>
	/// Refreshes the visuals of the nails
	/// </summary>
	public void RefreshNailVisuals()
	{
		if (m_NailInstance != null)
		{
			foreach (Nail nail in m_NailInstance.Values)
			{
				nail.ShowDefaultNail(!NailData[nail.m_NailType].m_IsModified);
			}
		}
	}

	/// <summary>
	/// Shows the nails.
	/// </summary>
	public void ShowNails(bool areShowing = true)
	{
		if (m_NailInstance != null)
		{
			foreach (Nail nail in m_NailInstance.Values)
			{
				nail.gameObject.SetActive(areShowing);
			}
		}
	}
	
	/// <summary>
	/// Disables the colliders of the nails and stickers.
	/// Use in the transition to avoid registering touch collisions during the zooming.
	/// </summary>
	public void OnTransitionStarted()
	{
		try
		{
			if(m_NailInstance != null)
			{
				StickerTouchBehaviour stickerTouchBehaviour = null;

				foreach(Nail nail in m_NailInstance.Values)
				{
					nail.m_NailShapesLayer.m_CollidersContainer.SetActive(false);
					
					foreach(GameObject nailSticker in nail.m_NailStickersLayer.m_StickersOnNail)
					{
						stickerTouchBehaviour = nailSticker.GetComponent<StickerTouchBehaviour>();
						if(stickerTouchBehaviour != null)
						{
							stickerTouchBehaviour.StickerCollider.enabled = false;
						}
					}
					
					foreach(GameObject nailSticker in nail.m_NailCharacterLayer.m_StickersOnNail)
					{
						stickerTouchBehaviour = nailSticker.GetComponent<StickerTouchBehaviour>();
						if(stickerTouchBehaviour != null)
						{
							stickerTouchBehaviour.StickerCollider.enabled = false;
						}
					}
				}			
			}
		}
		catch (Exception ex)
		{
			Dictionary<string, string> parameters = new Dictionary<string, string>();
			parameters.Add("ExceptionType", ex.GetType().ToString());
			parameters.Add("ExceptionMessage", ex.Message);
			parameters.Add("ExceptionStackTrace", ex.StackTrace);
			EllaRix.LogDebug("OnTransitionStartedCrash_HKN-32", parameters);
		}
	}
	
	/// <summary>
	/// Re-enables the colliders of the nails and stickers.
	/// </summary>
	public void OnTransitionEnded()
	{
		try
		{
			if(m_NailInstance != null)
			{
				StickerTouchBehaviour stickerTouchBehaviour = null;
				
				foreach(Nail nail in m_NailInstance.Values)
				{
					nail.m_NailShapesLayer.m_CollidersContainer.SetActive(true);
					
					foreach(GameObject nailSticker in nail.m_NailStickersLayer.m_StickersOnNail)
					{
						stickerTouchBehaviour = nailSticker.GetComponent<StickerTouchBehaviour>();
						if(stickerTouchBehaviour != null)
						{
							stickerTouchBehaviour.StickerCollider.enabled = true;
						}
					}
					
					foreach(GameObject nailSticker in nail.m_NailCharacterLayer.m_StickersOnNail)
					{
						stickerTouchBehaviour = nailSticker.GetComponent<StickerTouchBehaviour>();
						if(stickerTouchBehaviour != null)
						{
							stickerTouchBehaviour.StickerCollider.enabled = true;
						}
					}
				}			
			}
		}
		catch (Exception ex)
		{
			Debug.LogException(ex);
		}
	}

	/// <summary>
	/// Place the nail on the given finger position
	/// </summary>
	public void PlaceNailOnFinger(GameEnums.eFingerType finger)
	{
		GameObject goAnchor = HandInstance.GetNailAnchor(finger);
		m_NailInstance[finger].transform.parent = goAnchor.transform.Find(NAIL_ANCHOR_CONTAINER);
		m_NailInstance[finger].transform.localScale = Vector3.one;
		m_NailInstance[finger].transform.localPosition = new Vector3(0f, 0f, NAIL_DEPTH_OFFSET);
		m_NailInstance[finger].transform.localEulerAngles = Vector3.zero;
		
		RendererRatioToUV[] rendererRatios = m_NailInstance[finger].GetComponentsInChildren<RendererRatioToUV>(true);
		
		foreach(RendererRatioToUV rendererRatio in rendererRatios)
		{
			rendererRatio.ApplyTiling();
		}
	}

	/// <summary>
	/// Increment the index of the nail
	/// </summary>
	public void IncrementNailIndex()
	{
		m_CurrentNailIndex += 1;
		m_CurrentNailIndex %= 5;			// This will make it loop back to thumb when it goes further than the last finger
	}

	/// <summary>
	/// Reset the nail index for the next challenge
	/// </summary>
	public void ResetNailIndex()
	{
		m_CurrentNailIndex = 0;
	}

	/// <summary>
	/// Zoom on current finger
	/// </summary>
	public void ZoomOnCurrentFinger(float duration = ZOOM_DURATION, float zoomLevel = NAIL_ZOOM_LEVEL, TransitionController.RepositionUpdateDelegate repositionUpdateDelegate = null, TransitionController.RepositionCompleteDelegate repositionCompleteDelegate = null)
	{
		if (m_ViewState != eViewState.NAIL_VIEW)
		{
			m_HandInstance.SwitchToHDFinger(NailTypeFromIndex(m_CurrentNailIndex));
		}

		ZoomOnFinger(duration, zoomLevel, NailTypeFromIndex(m_CurrentNailIndex), repositionUpdateDelegate, repositionCompleteDelegate, false, true);
	}

	/// <summary>
	/// Zooms the on finger.
	/// </summary>
	public void ZoomOnFinger(float duration = ZOOM_DURATION, float zoomLevel = NAIL_ZOOM_LEVEL, GameEnums.eFingerType nailType = GameEnums.eFingerType.THUMB, TransitionController.RepositionUpdateDelegate repositionUpdateDelegate = null, TransitionController.RepositionCompleteDelegate repositionCompleteDelegate = null, bool useNailAnchors = false, bool playZoomAudio = true)
	{
		if (m_ViewState != eViewState.NAIL_VIEW)
		{
			m_ViewState = eViewState.NAIL_VIEW;
			NotifyObservers();
			
			// Calculate the Destination
			Quaternion transformationRotation;
	
			if (useNailAnchors)
			{
				transformationRotation = Quaternion.Euler(0f, 0f, m_HandInstance.transform.eulerAngles.z - HandInstance.GetNailAnchor(nailType).transform.eulerAngles.z);
			}
			else
			{
				transformationRotation = Quaternion.Euler(0f, 0f, m_HandInstance.transform.eulerAngles.z - m_NailInstance[nailType].transform.eulerAngles.z);
			}
	
			float scaleRatio = 1.0f / HandInstance.GetNailAnchor(nailType).transform.localScale.x / (m_HandInstance.transform.localScale.x * zoomLevel);
			Vector3 transformationScale = new Vector3(scaleRatio, scaleRatio, scaleRatio);
	
			Vector3 transformationTranslation;
	
			if (useNailAnchors)
			{
				transformationTranslation = m_HandInstance.transform.position - HandInstance.GetNailAnchor(nailType).transform.position;
			}
			else
			{
				transformationTranslation = m_HandInstance.transform.position - m_NailInstance[nailType].transform.position;
			}
	
			transformationTranslation.Scale(transformationScale);
			transformationTranslation = transformationRotation * transformationTranslation;
			transformationTranslation.z = (HandInstance).transform.position.z;
			transformationTranslation += new Vector3(0f, NAIL_HEIGHT_OFFSET / zoomLevel, 0f);	// divide by zoomlevel to make the offset of the nail relative to the screen

			// Rescale to final scale
			transformationScale = transformationScale * m_HandInstance.transform.localScale.x;
	
			// Reposition to Nail
			PersistantObjectManager.Instance.TransitionController.Reposition(HandInstance.transform, m_HandInstance.transform.position, transformationTranslation, m_HandInstance.transform.rotation, transformationRotation, m_HandInstance.transform.localScale, transformationScale, duration, repositionUpdateDelegate, repositionCompleteDelegate);
	
			// Play whoosh
			if (playZoomAudio)
			{
				AudioManager.Instance.PlaySFX("Audio/SFX/NorleRia_Nails_SFX_InGame_ZoomIn", false, 0, 1);
			}
		}
		else
		{
			if (repositionCompleteDelegate != null)
			{
				repositionCompleteDelegate();
			}
		}
	}

	/// <summary>
	/// Reposition the hand to zoomed out state.
	/// </summary>
	public void ZoomOnHand(float duration = ZOOM_DURATION, TransitionController.RepositionUpdateDelegate repositionUpdateDelegate = null, TransitionController.RepositionCompleteDelegate repositionCompleteDelegate = null, bool playZoomAudio = true, bool ignoreXOffset = false)
	{
		if (m_ViewState != eViewState.HAND_VIEW)
		{
			m_HandInstance.SwitchToHandFinger();
		}
		
		Quaternion endRotation = Quaternion.identity;
		Vector3 endPosition = new Vector3(ignoreXOffset == true ? 0.0f : GameConstants.HAND_POSITION_OFFSET[GenericFunctions.ScreenRatio()].x, GameConstants.HAND_POSITION_OFFSET[GenericFunctions.ScreenRatio()].y, HandInstance.transform.position.z);
		Vector3 endScale = new Vector3(GameConstants.HAND_SCALE[GenericFunctions.ScreenRatio()], GameConstants.HAND_SCALE[GenericFunctions.ScreenRatio()], 1);

		if (PersistantObjectManager.Instance.HandMode == GameEnums.eHandType.PHOTO)
		{
			if (PersistantObjectManager.Instance.HandController.HandData.IsLeft == false)
			{
				endPosition.x *= -1f;
			}

			if (PersistantObjectManager.Instance.HandController.HandData.IsFriendHand == true)
			{
				endPosition.y *= -1;
			}
		}

		MoveHand(endPosition, endRotation, endScale, duration, repositionUpdateDelegate, repositionCompleteDelegate, playZoomAudio);
	}

	/// <summary>
	/// Zooms the hand into the center for transferring to shear.
	/// </summary>
	public void ZoomOnHandPhotoMode(TransitionController.RepositionCompleteDelegate repositionCompleteDelegate = null)
	{
		Quaternion endRotation = Quaternion.identity;
		Vector3 endPosition = new Vector3(0, 0, HandInstance.transform.position.z);
		Vector3 endScale = Vector3.one;

		MoveHand(endPosition, endRotation, endScale, 0f, null, repositionCompleteDelegate, false);
	}
	
	/// <summary>
	/// Generic method to move the hand to any destination, usually called by ZoomOnHand() to figure out the destination.
	/// </summary>
	public void MoveHand(Vector3 endPosition, Quaternion endRotation, Vector3 endScale, float duration = ZOOM_DURATION, TransitionController.RepositionUpdateDelegate repositionUpdateDelegate = null, TransitionController.RepositionCompleteDelegate repositionCompleteDelegate = null, bool playZoomAudio = true)
	{
		// Play whoosh
		if (m_ViewState != eViewState.HAND_VIEW && playZoomAudio)
		{
			AudioManager.Instance.PlaySFX("Audio/SFX/NorleRia_Nails_SFX_InGame_ZoomIn", false, 0, 1);
		}

		m_ViewState = eViewState.HAND_VIEW;
		NotifyObservers();

		// Reposition to Hand
        PersistantObjectManager.Instance.TransitionController.Reposition(HandInstance.transform, m_HandInstance.transform.position, endPosition, m_HandInstance.transform.rotation, endRotation, m_HandInstance.transform.localScale, endScale, duration, repositionUpdateDelegate, repositionCompleteDelegate);
	}

	/// <summary>
	/// Moves the hand to the specified position in the transform
	/// </summary>
	public void MoveHand(Transform endTransform, float duration = ZOOM_DURATION, TransitionController.RepositionUpdateDelegate repositionUpdateDelegate = null, TransitionController.RepositionCompleteDelegate repositionCompleteDelegate = null)
	{
		MoveHand(endTransform.position, endTransform.rotation, endTransform.localScale, duration, repositionUpdateDelegate, repositionCompleteDelegate);
	}

	#endregion

	#region Nail Methods

	private void UnloadNails()
	{
		if (m_NailData != null)
		{
			m_NailData.Clear();
		}

		if (m_NailInstance != null)
		{
			foreach (Nail nail in m_NailInstance.Values)
			{
				if (nail != null)
				{
					Destroy(nail.gameObject);
				}
			}

			m_NailInstance.Clear();
		}
	}

	private void LoadNails()
	{
		UnloadNails();

		foreach (GameEnums.eFingerType fingerType in Enum.GetValues(typeof(GameEnums.eFingerType)))
		{
			NailData nailData = new NailData();
			nailData.Reset();
			m_NailData.Add(fingerType, nailData);

			if (!m_NailInstance.ContainsKey(fingerType))
			{
				m_NailInstance.Add(fingerType, null);
			}

			CreateActiveNail(fingerType);
			PlaceNailOnFinger(fingerType);
		}
	}

	#endregion

	#region HandData

	/// <summary>
	/// Loads the hand data.
	/// </summary>
	private void LoadHandData(GameEnums.eHandType handType, bool resetNailShape = false)
	{
		if (m_HandData == null)
		{
			m_HandData = new HandData();
		}

		m_HandData.Load();

		if (HandData.HandType != handType)
		{
			HandData.ResetToDefaults(handType);
		}

		if (resetNailShape)
		{
			HandData.ResetNailShape();
		}
	}

	#endregion
}
