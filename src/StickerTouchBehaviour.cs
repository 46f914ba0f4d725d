/*
 * Reacts to touch events from the sticker's TransformableController. A touch pauses and stops the
 * sticker's PlayAnimationRandomly, and a move dims its mask. A release keeps the sticker when its
 * collider overlaps the current nail's shape collider, and otherwise removes it from the stage
 * manager and the nail layer. Each release is reported to this object's observers, the preview
 * window among them, as ProgressFeedbackIcon.FeedbackData with the first child's name and the
 * current nail view activity.
 */
using UnityEngine;

public class StickerTouchBehaviour : SubjectObserver
{
    // Private constants.
    private const float ANIMATION_AND_SFX_TOUCH_END_DELAY = 1f;
	
    // Inspector variables.
    public AudioClip m_SFXTouchEnd;

    // Private variables.
    private PlayAnimationRandomly m_PlayAnimationRandomly;
    private TransformableController m_TransformableController;
    private PolygonCollider2D m_StickerCollider;
    private WorldSpaceMask m_WorldSpaceMask;

    /// <summary>
    /// Gets the collider polygon for this Transformable gameObject.
    /// </summary>
    public PolygonCollider2D StickerCollider
    {
        get
        {
            return m_StickerCollider;
        }
    }

    /// <summary>
    /// Start this instance.
    /// </summary>
    protected override void Start()
    {
        if (m_SubjectsList == null)
        {
           m_SubjectsList = new System.Collections.Generic.List<Subject>();
        }

        base.Start();
    
        m_PlayAnimationRandomly = GetComponentInChildren<PlayAnimationRandomly>();
        m_StickerCollider = GetComponentInChildren<PolygonCollider2D>();
        m_TransformableController = GetComponent<TransformableController>();
        m_WorldSpaceMask = GetComponentInChildren<WorldSpaceMask>();

        // Touch events are subscribed only when the sticker has both a PlayAnimationRandomly and a
        // TransformableController, since OnNotify drives that animation.
        if (m_PlayAnimationRandomly != null && m_TransformableController != null)
        {
            m_TransformableController.RegisterObserver(this);
        }

        // The preview window is added as an observer so it receives the feedback data sent on
        // release.
        if(PersistantObjectManager.Instance.PreviewWindow != null)
            RegisterObserver(PersistantObjectManager.Instance.PreviewWindow);
    }
    
	///<summary>
	/// Unity method called to destroy the monobehaviour on the gameObject this monobehaviour is attached to.
	///</summary>
    protected override void OnDestroy()
    {
        base.OnDestroy();
		
        // These conditions mirror Start, so only the registrations made there are undone.
        // IsInstanceNull is checked first so Instance is not read when no instance exists.
        if (m_PlayAnimationRandomly != null && m_TransformableController != null)
        {
            m_TransformableController.UnregisterObserver(this);
        }
		
		if(!PersistantObjectManager.IsInstanceNull && PersistantObjectManager.Instance.PreviewWindow != null)
        	UnregisterObserver(PersistantObjectManager.Instance.PreviewWindow);
    }

    /// <summary>
    /// Called when the subject notifies the observer.
    /// </summary>
    /// <param name="subject">Subject.</param>
    /// <param name="args">Arguments.</param>
    public override void OnNotify(ISubject subject, object args)
    {
        base.OnNotify(subject, args);
		
        if (subject is TransformableController)
        {
            // args is cast to TouchStates, so any TransformableController notifying here must pass
            // one of its values.
            switch ((TransformableController.TouchStates)args)
            {
                case TransformableController.TouchStates.TouchStart:
                    // Pausing stops the sticker's timers while it is held, and StopAnimation
                    // returns it to its rest frame.
                    m_PlayAnimationRandomly.IsPaused = true;
                    m_PlayAnimationRandomly.StopAnimation();
                    break;
                    
                case TransformableController.TouchStates.TouchMove:
                    if( m_WorldSpaceMask != null)
                        m_WorldSpaceMask.SetAlpha(0.2f);
                    break;
                    
                case TransformableController.TouchStates.TouchEnd:
                    m_PlayAnimationRandomly.IsPaused = false;
                    // The first child's name is sent as the sticker id in the feedback, so the
                    // sticker needs at least one child.
                    string spriteName = transform.GetChild(0).gameObject.name;
                    // A kept sticker plays the touch-end sound now, and its animation and sticker
                    // sound after ANIMATION_AND_SFX_TOUCH_END_DELAY. The moved feedback also
                    // carries this transform.
                    if (IsInsideNailShape())
                    {
                        if (m_SFXTouchEnd != null)
                        {
                            AudioManager.Instance.PlaySFX(m_SFXTouchEnd);
                        }

                        m_PlayAnimationRandomly.PlayAnimation(ANIMATION_AND_SFX_TOUCH_END_DELAY);
                        m_PlayAnimationRandomly.PlaySound(ANIMATION_AND_SFX_TOUCH_END_DELAY);
                        NotifyObservers(new ProgressFeedbackIcon.FeedbackData(spriteName, CustomStickerOnStageManager.Instance.NailViewActivity, GameEnums.eNailActivityChange.STICKER_MOVED, transform));
                    }
                    else
                    {
                        // Outside the nail, the sticker leaves the stage list and the layer that
                        // matches the current view activity, character or stickers.
                        AudioManager.Instance.PlaySFX("Audio/SFX/NorleRia_Nails_SFX_InGame_StickerRemoved");
                        StickerOnStageManager.Instance.RemoveSticker(gameObject);
                        NailStickersLayer layer = null;
                        switch(CustomStickerOnStageManager.Instance.NailViewActivity)
                        {
                            case GameEnums.eNailViewActivity.CHARACTER:
                                layer = PersistantObjectManager.Instance.HandController.CurrentNailInstance.m_NailCharacterLayer;
                                break;

                            case GameEnums.eNailViewActivity.STICKERS:
                                layer = PersistantObjectManager.Instance.HandController.CurrentNailInstance.m_NailStickersLayer;
                                break;
                        }
                        layer.RemoveSticker(gameObject);
                        NotifyObservers(new ProgressFeedbackIcon.FeedbackData(spriteName, CustomStickerOnStageManager.Instance.NailViewActivity, GameEnums.eNailActivityChange.STICKER_REMOVED));
                    }
                    break;
            }
        }
    }
	
	/// <summary>
	/// Determines whether this instance is contained in the current nail shape.
    /// </summary>
	/// <returns><c>true</c> if this instance is contained in the current nail shape; otherwise, <c>false</c>.</returns>
    public bool IsInsideNailShape()
    {
        // Tests against the hand controller's current nail type.
        return IsInsideNailShape(PersistantObjectManager.Instance.HandController.CurrentNailType);
    }
	
	/// <summary>
    /// Determines whether this instance is contained in the current nail shape.
    /// </summary>
	/// <returns><c>true</c> if this instance is contained in the current nail shape; otherwise, <c>false</c>.</returns>
    /// <param name="nailType">Nail type.</param>
    public bool IsInsideNailShape(GameEnums.eFingerType nailType)
    {
        // This is an overlap test between this sticker's polygon collider and the given nail's
        // shape collider. m_StickerCollider is found in Start, so the test relies on Start having
        // run.
        return m_StickerCollider.IsCollidingWithPolygon(PersistantObjectManager.Instance.HandController.NailInstance[nailType].m_CurrentShapeCollider);
    }
}
