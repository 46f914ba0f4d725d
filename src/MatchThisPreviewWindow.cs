/*
 * Drives a small preview window for a match-this challenge. It shows either a mirrored whole hand
 * with one copy of every challenge nail, or a single enlarged finger nail, loading nail prefabs
 * from Resources and applying the current challenge to them. Switching between hand and finger
 * modes builds or destroys these preview nails, and ChangeNailMode reveals the finger nail's
 * layers one activity at a time. Activity feedback refreshes the progress icon and may update the
 * heart icons. A heart payoff runs as a chain: a coroutine, then two scale transitions linked by
 * callbacks, then a minimize, with the min/max button disabled until the chain ends.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using TelraTia.Extensions;

public class MatchThisPreviewWindow : PreviewWindow
{
    /// <summary>
    /// Prefab lookups first try this path plus the challenge name plus the nail or finger type
    /// name, and fall back to this path plus the type name alone.
    /// </summary>
    const string NAIL_PREFAB_PATH = "Prefabs/Challenges/PreviewWindows/Nails/";
    const string UNCHECKED_SPRITE_NAME = "Progress0001";
    const string CHECKED_SPRITE_NAME = "ProgressGood";
    const float HEART_ANIMATION_TO_SMALLEST_DURATION = 1f;
    const float HEART_ANIMATION_TO_NORMAL_DURATION = 0.5f;
    /// <summary>
    /// Root of the per-skin-tone atlas folders; UpdateSkinTone appends the one-based tone number.
    /// </summary>
    const string PREVIEW_HAND_PATH = "SpriteAtlases/SkinTone/Color";

    public ParticleSystem m_HeartParticleSystem;

    public GameObject m_Hand;
    public GameObject m_Finger;

    public GameObject[] m_HandNailAnchors;
    public GameObject m_FingerNailAnchor;

    /// <summary>
    /// Shrinks the finger-view nail to a quarter of the prefab size in x and y.
    /// </summary>
    readonly Vector3 SINGLE_FINGER_NAIL_SCALE = new Vector3(0.25f, 0.25f, 1f);
    /// <summary>
    /// The payoff heart goes from 0.6 to 0.2 over one second, then from 0.2 to 0.3 over half a
    /// second, so it ends smaller than it started.
    /// </summary>
    readonly Vector3 HEART_STARTING_SCALE = new Vector3(0.6f, 0.6f, 1f);
    readonly Vector3 HEART_SMALLEST_SCALE = new Vector3(0.2f, 0.2f, 1f);
    readonly Vector3 HEART_FINAL_SCALE = new Vector3(0.3f, 0.3f, 1f);

    public GameObject m_HandViewParent;
    public AlriLix m_PreviewHand;

    public GameObject m_FingerViewParent;
    public AlriLix m_PreviewFinger;

    public GameObject m_ProgressSpritesParent;
    public GameObject m_StepProgressSpritesParent;
    /// <summary>
    /// Indexed by the current nail type cast to int, so the array order must follow that enum.
    /// </summary>
    public AlriLix[] m_ProgressSprites;

    public AlriLix m_PolishCheckSprite;
    public AlriLix m_PatternCheckSprite;
    public AlriLix m_CharacterCheckSprite;
    public AlriLix m_StickerCheckSprite;
    public ProgressFeedbackIcon m_ProgressFeedbackIcon;

    public AlriLix m_NailsTexture;

    /// <summary>
    /// Filled once per hand-view setup; ChangeToHandMode builds the nails only while this list is
    /// empty.
    /// </summary>
    List<Nail> m_HandNails = new List<Nail>();
    Nail m_FingerNail;
    /// <summary>
    /// Kept so OnDestroy can stop a payoff coroutine that is still running.
    /// </summary>
    StoppableCoroutine m_HeartAnimationCoroutine;

    protected override void OnDestroy()
    {
        base.OnDestroy();

        if(m_HeartAnimationCoroutine != null)
        {
            m_HeartAnimationCoroutine.Stop();
            m_HeartAnimationCoroutine = null;
        }
    }

    /// <summary>
    /// Decides whether the heart icons refresh. If the feedback item matches the challenge
    /// requirement, or a sticker was removed, the hearts update only when
    /// CheckActivityRequirementsMet reported the activity as not already met. Any other feedback
    /// always updates them. For example, adding a matching polish to a nail whose polish was
    /// already matched leaves the hearts alone.
    /// </summary>
    public override void UpdateFeedbackIcon(ProgressFeedbackIcon.FeedbackData feedbackData, bool playVOs = true)
    {
        m_ProgressFeedbackIcon.UpdateFeedbackIcon(feedbackData, m_HandController.CurrentNailInstance.m_NailType, m_HandController, playVOs);

        // this check is to see if the count went over for a nail that was already completed
        // if so dont play the all good animation 
        bool hadMetCheckBeforeFeedbackEvent = ChallengeManager.Instance.CheckActivityRequirementsMet(feedbackData.m_NailActivity, m_HandController.NailInstance, m_HandController.CurrentNailType);
        bool playMetCheckEvent = true;
        
        if (ChallengeManager.Instance.CurrentChallenge.CheckRequirement(feedbackData.m_ItemID, feedbackData.m_NailActivity, m_HandController.CurrentNailInstance.m_NailType)
            || feedbackData.m_ActivityChanges == GameEnums.eNailActivityChange.STICKER_REMOVED)
        {
    		playMetCheckEvent = !hadMetCheckBeforeFeedbackEvent;
        }

        if (playMetCheckEvent)
        {
            UpdateHeartIcons(feedbackData.m_NailActivity);
        }
    }

    /// <summary>
    /// In nail view the feedback icon stays hidden while the window is enlarged; MinimizeCompleted
    /// shows it again.
    /// </summary>
    public override void Maximize()
    {
        base.Maximize();

        if(m_HandController.ViewState == HandController.eViewState.NAIL_VIEW)
        {
            m_ProgressFeedbackIcon.gameObject.SetActive(false);
        }
    }

    public override void UpdatePreviewWindow()
    {
        base.UpdatePreviewWindow();

        // The skin tone is reloaded on every refresh, so a changed SaveManager index shows up at
        // the next update.
        UpdateSkinTone();

        if (m_HandController.ViewState == HandController.eViewState.HAND_VIEW)
        {
            // Hand view always refreshes the hearts using POLISH as the activity.
            UpdateHeartIcons(GameEnums.eNailViewActivity.POLISH);
        }
    }

    public override void ResetProgressIconState(GameEnums.eNailViewActivity activityView)
    {
        m_ProgressFeedbackIcon.ResetState(activityView, m_HandController);
    }

    /// <summary>
    /// Maps an activity to its check sprite. Glitter shares the polish sprite, tip shares the
    /// pattern sprite, and any other activity returns null.
    /// </summary>
    public override Transform GetIcon(string itemID, GameEnums.eNailViewActivity activityView)
    {
        switch(activityView)
        {
            case GameEnums.eNailViewActivity.CHARACTER:
                return m_CharacterCheckSprite.transform;                
            case GameEnums.eNailViewActivity.POLISH:
            case GameEnums.eNailViewActivity.GLITTER:                
                return m_PolishCheckSprite.transform;                
            case GameEnums.eNailViewActivity.PATTERNS:
            case GameEnums.eNailViewActivity.TIP:
                return m_PatternCheckSprite.transform;              
            case GameEnums.eNailViewActivity.STICKERS:
                return m_StickerCheckSprite.transform;
            default:
                return null;
        }        
    }

    public void AnimateMaximizeAndHearts()
    {
        m_HeartAnimationCoroutine = this.StartStoppableCoroutine(HeartAnimation(), true);
    }

    public void UpdateSkinTone()
    {
        // SkinToneIndex is zero-based while the folders are one-based, so index 2 becomes "3".
        string skinTone = (SaveManager.Instance.SkinToneIndex + 1).ToString();

        if (m_PreviewHand != null)
        {
            // With tone "1", this gives
            // "SpriteAtlases/SkinTone/Color1/Preview1/Preview1_Atlas/Preview1_AtlasData"; the
            // material sits in the same folder and ends in "_Atlas_atlas0_material".
            string path = PREVIEW_HAND_PATH + skinTone + "/Preview" + skinTone + "/Preview" + skinTone + "_Atlas/" + "Preview" + skinTone + "_AtlasData";
            string materialPath = PREVIEW_HAND_PATH + skinTone + "/Preview" + skinTone + "/Preview" + skinTone + "_Atlas/" + "Preview" + skinTone + "_Atlas_atlas0_material";
            GameObject obj = Resources.Load(path) as GameObject;
            if (obj != null)
            {
                // Atlas data is replaced only when the prefab loads; the material below is
                // assigned from its own load either way.
                m_PreviewHand.AtlasData = obj.GetComponent<AlriLixAtlasData>();
            }
            m_PreviewHand.GetComponent<MeshRenderer>().material = Resources.Load(materialPath) as Material;
        }

        if (m_PreviewFinger != null)
        {
            // Uses the same layout as the hand, with "Finger" in place of "Preview".
            string path = PREVIEW_HAND_PATH + skinTone + "/Finger" + skinTone + "/Finger" + skinTone + "_Atlas/" + "Finger" + skinTone + "_AtlasData";
            string materialPath = PREVIEW_HAND_PATH + skinTone + "/Finger" + skinTone + "/Finger" + skinTone + "_Atlas/" + "Finger" + skinTone + "_Atlas_atlas0_material";
            GameObject obj = Resources.Load(path) as GameObject;
            if (obj != null)
            {
                m_PreviewFinger.AtlasData = obj.GetComponent<AlriLixAtlasData>();
            }

            m_PreviewFinger.GetComponent<MeshRenderer>().material = Resources.Load(materialPath) as Material;
        }   
    }

    /// <summary>
    /// Layers are revealed cumulatively in the order glitter, pattern, character, stickers:
    /// PATTERNS shows the first two and STICKERS shows all four. TIP and any other value leave the
    /// layers unchanged, and nothing happens while there is no finger nail.
    /// </summary>
    public override void ChangeNailMode(GameEnums.eNailViewActivity nailMode)
    {
        base.ChangeNailMode(nailMode);

        if (m_FingerNail != null)
        {            
            switch (nailMode)
            {
                case GameEnums.eNailViewActivity.POLISH:
                case GameEnums.eNailViewActivity.GLITTER:
                    m_FingerNail.m_NailGlitterLayer.gameObject.SetActive(true);
                    m_FingerNail.m_NailPatternLayer.gameObject.SetActive(false);
                    m_FingerNail.m_NailCharacterLayer.gameObject.SetActive(false);
                    m_FingerNail.m_NailStickersLayer.gameObject.SetActive(false);
                    break;
                case GameEnums.eNailViewActivity.PATTERNS:
                    m_FingerNail.m_NailGlitterLayer.gameObject.SetActive(true);
                    m_FingerNail.m_NailPatternLayer.gameObject.SetActive(true);
                    m_FingerNail.m_NailCharacterLayer.gameObject.SetActive(false);
                    m_FingerNail.m_NailStickersLayer.gameObject.SetActive(false);
                    break;
                case GameEnums.eNailViewActivity.CHARACTER:
                    m_FingerNail.m_NailGlitterLayer.gameObject.SetActive(true);
                    m_FingerNail.m_NailPatternLayer.gameObject.SetActive(true);
                    m_FingerNail.m_NailCharacterLayer.gameObject.SetActive(true);
                    m_FingerNail.m_NailStickersLayer.gameObject.SetActive(false);
                    break;
                case GameEnums.eNailViewActivity.STICKERS:                    
                    m_FingerNail.m_NailGlitterLayer.gameObject.SetActive(true);
                    m_FingerNail.m_NailPatternLayer.gameObject.SetActive(true);
                    m_FingerNail.m_NailCharacterLayer.gameObject.SetActive(true);
                    m_FingerNail.m_NailStickersLayer.gameObject.SetActive(true);   
                    break;
            }            
        }
    }

    protected override void MinimizeCompleted()
    {
        base.MinimizeCompleted();
        
        if (m_HandController.ViewState == HandController.eViewState.NAIL_VIEW)
        {
            m_ProgressFeedbackIcon.gameObject.SetActive(true);
        }        
    }

    protected override void ChangeToHandMode()
    {
        // Hides the finger view and feedback icon, shows the hand and progress sprites, builds the
        // preview nails only once, and always drops any finger nail.
        base.ChangeToHandMode();

        m_ProgressFeedbackIcon.gameObject.SetActive(false);
        m_HandViewParent.SetActive(true);
        m_FingerViewParent.SetActive(false);
        m_ProgressSpritesParent.SetActive(true);

        if (m_HandNails.Count == 0)
        {
            string challengeName = ChallengeManager.Instance.CurrentChallenge.ChallengeName;
            GameObject obj = null;
            GameObject nailToAdd = null;

            // A left hand forces a positive x scale on the hand parent and a right hand forces a
            // negative one. isFlipped is true only when this call did the flip, and in that case
            // each nail's x scale is negated to cancel the parent's mirror.
            bool isFlipped = false;
            if (m_HandController.HandData.IsLeft)
            {
                if(m_HandViewParent.transform.localScale.x < 0)
                {
                    m_HandViewParent.transform.localScale = new Vector3(-m_HandViewParent.transform.localScale.x, m_HandViewParent.transform.localScale.y, m_HandViewParent.transform.localScale.z);
                }
            }
            else if(m_HandViewParent.transform.localScale.x > 0)
            {
                isFlipped = true;
                m_HandViewParent.transform.localScale = new Vector3(-m_HandViewParent.transform.localScale.x, m_HandViewParent.transform.localScale.y, m_HandViewParent.transform.localScale.z);
            }

            // low end devices use a single prebaked texture instead of rendering each nail
            if (HardwareManager.Instance.IsLowEndDevice() == true && m_NailsTexture != null && m_NailsTexture.AtlasData != null)
            {
                m_NailsTexture.gameObject.SetActive(true);
                m_NailsTexture.SwitchSprite(challengeName);
            }
            else
            {   
                if (m_NailsTexture != null)
                {
                    m_NailsTexture.gameObject.SetActive(false);
                }

                // Builds one nail per anchor; index i is cast to eFingerType, so the anchors must
                // follow the enum order.
                for (int i = 0; i < m_HandNailAnchors.Length; i++)
                {
                    GameEnums.eFingerType nailPart = (GameEnums.eFingerType)i;

                    obj = Resources.Load((NAIL_PREFAB_PATH + challengeName + nailPart.ToString())) as GameObject;

                    if (obj == null)
                    {
                        obj = Resources.Load((NAIL_PREFAB_PATH + nailPart.ToString())) as GameObject;
                    }

                    if (obj != null)
                    {
                        nailToAdd = GameObject.Instantiate(obj);
                        // The prefab's local scale is read before reparenting and applied again
                        // afterwards, because setting transform.parent keeps the world transform
                        // and so changes the local scale.
                        Vector3 nailScale = nailToAdd.transform.localScale;
                        nailToAdd.transform.parent = m_HandNailAnchors[i].transform;
                        if (isFlipped)
                        {
                            nailToAdd.transform.localScale = new Vector3(-nailScale.x, nailScale.y, nailScale.z);
                        }
                        else
                        {
                            nailToAdd.transform.localScale = nailScale;
                        }
                        // Snaps the nail onto its anchor.
                        nailToAdd.transform.localPosition = Vector3.zero;
                        nailToAdd.transform.localRotation = Quaternion.identity;

                        Nail nail = nailToAdd.GetComponent<Nail>();
                        if (nail != null)
                        {
                            // update the fake nail
                            ChallengeManager.Instance.CurrentChallenge.ApplyChallengeOnNail(nail, null, nailPart, false);

                            Transform[] nailChildren = nail.GetComponentsInChildren<Transform>();
                            foreach (Transform t in nailChildren)
                            {
                                // Moves every child onto the "UI" layer. A prefab without a Nail
                                // component is still instantiated, but it is neither relayered nor
                                // tracked.
                                t.gameObject.layer = LayerMask.NameToLayer("UI");
                            }

                            m_HandNails.Add(nail);
                        }
                    }
                }
            }
        }

        // The finger nail is destroyed here, so finger mode always builds a fresh one.
        if (m_FingerNail != null)
        {
            Destroy(m_FingerNail.gameObject);
            m_FingerNail = null;
        }
    }

    protected override void ChangeToFingerMode()
    {
        // Replaces any previous finger nail with a new one for the hand controller's current nail
        // type, then applies the challenge to it.
        base.ChangeToFingerMode();
        
        m_ProgressFeedbackIcon.gameObject.SetActive(true);
        m_HandViewParent.SetActive(false);
        m_FingerViewParent.SetActive(true);
        m_ProgressSpritesParent.SetActive(false);

        if (m_FingerNail != null)
        {
            Destroy(m_FingerNail.gameObject);
            m_FingerNail = null;
        }

        string challengeName = ChallengeManager.Instance.CurrentChallenge.ChallengeName;
        // Uses the same challenge-specific-then-generic lookup as the hand nails, keyed by the
        // current nail type.
        GameObject obj = Resources.Load((NAIL_PREFAB_PATH + challengeName + m_HandController.CurrentNailInstance.m_NailType.ToString())) as GameObject;

        if (obj == null)
        {
            obj = Resources.Load((NAIL_PREFAB_PATH + m_HandController.CurrentNailInstance.m_NailType.ToString())) as GameObject;
        }

        if(obj != null)
        {
            GameObject nailToAdd = GameObject.Instantiate(obj);
            nailToAdd.transform.parent = m_FingerNailAnchor.transform;
            // Unlike the hand nails, the prefab's scale is overwritten with the fixed finger
            // scale.
            nailToAdd.transform.localScale = SINGLE_FINGER_NAIL_SCALE;
            nailToAdd.transform.localPosition = Vector3.zero;
            nailToAdd.transform.localRotation = Quaternion.identity;

            Nail nail = nailToAdd.GetComponent<Nail>();
            // This is null when the prefab has no Nail component, which skips the setup below.
            m_FingerNail = nail;
        }

        if (m_FingerNail != null)
        {
            // update the fake nail
            ChallengeManager.Instance.CurrentChallenge.ApplyChallengeOnNail(m_FingerNail, null, m_FingerNail.m_NailType, false);

            Transform[] fingerNailChildren = m_FingerNail.GetComponentsInChildren<Transform>();
            foreach (Transform t in fingerNailChildren)
            {
                t.gameObject.layer = LayerMask.NameToLayer("UI");
            }
        }
    }

    IEnumerator HeartAnimation()
    {
        // Plays the heart payoff for the current nail. It shows the progress sprites, maximizes
        // with the button locked, and after half a second starts the first scale stage; the
        // callbacks finish the chain.
        m_ProgressSpritesParent.SetActive(true);

        int spriteIndex = (int)m_HandController.CurrentNailType;

        // The heart is primed as invisible at its starting scale only when this nail's
        // requirements are met; otherwise the sprite keeps its state, but the transitions below
        // still run on it.
        if (ChallengeManager.Instance.CheckNailRequirementsMet(m_HandController.NailInstance, m_HandController.CurrentNailType) == true)
        {
            m_ProgressSprites[spriteIndex].color = new Color(m_ProgressSprites[spriteIndex].color.r, m_ProgressSprites[spriteIndex].color.g, m_ProgressSprites[spriteIndex].color.b, 0f);
            m_ProgressSprites[spriteIndex].transform.localScale = HEART_STARTING_SCALE;
            m_ProgressSprites[spriteIndex].gameObject.SetActive(true);
        }                

        // Stays locked until HeartToNormalComplete clears it.
        m_DisableMinMaxButton = true;
        Maximize();

        yield return new WaitForSeconds(0.5f);

        // First stage: position and rotation are held while the scale eases from 0.6 to 0.2 over
        // one second, UpdateAlpha fades the heart in, and HeartToSmallestComplete starts next.
        PersistantObjectManager.Instance.TransitionController.Reposition(m_ProgressSprites[spriteIndex].transform,
                                                                        m_ProgressSprites[spriteIndex].transform.position, m_ProgressSprites[spriteIndex].transform.position,
                                                                        m_ProgressSprites[spriteIndex].transform.rotation, m_ProgressSprites[spriteIndex].transform.rotation,
                                                                        HEART_STARTING_SCALE, HEART_SMALLEST_SCALE, HEART_ANIMATION_TO_SMALLEST_DURATION, 
                                                                        UpdateAlpha,
                                                                        HeartToSmallestComplete,
                                                                        InterpolationAnimation.EaseInOutType.Quad);
    }

    void UpdateAlpha(float completedRatio)
    {
        // completedRatio becomes the alpha directly, so at 0.5 the heart is half opaque.
        int spriteIndex = (int)m_HandController.CurrentNailType;
        m_ProgressSprites[spriteIndex].color = new Color(m_ProgressSprites[spriteIndex].color.r, m_ProgressSprites[spriteIndex].color.g, m_ProgressSprites[spriteIndex].color.b, completedRatio);
    }

    void HeartToSmallestComplete()
    {
        // The index is recomputed from the current nail type in every stage, so the chain relies
        // on that type not changing during the animation.
        int spriteIndex = (int)m_HandController.CurrentNailType;

        // Second stage: the scale goes from 0.2 to 0.3 over half a second with no alpha callback,
        // so the heart keeps the alpha the first stage left it at.
        PersistantObjectManager.Instance.TransitionController.Reposition(m_ProgressSprites[spriteIndex].transform,
                                                                            m_ProgressSprites[spriteIndex].transform.position, m_ProgressSprites[spriteIndex].transform.position,
                                                                            m_ProgressSprites[spriteIndex].transform.rotation, m_ProgressSprites[spriteIndex].transform.rotation,
                                                                            HEART_SMALLEST_SCALE, HEART_FINAL_SCALE, HEART_ANIMATION_TO_NORMAL_DURATION,
                                                                            null,
                                                                            HeartToNormalComplete,
                                                                            InterpolationAnimation.EaseInOutType.Quad);

        // Places the particle burst at the heart's world position.
        m_HeartParticleSystem.transform.position = m_ProgressSprites[spriteIndex].transform.position;
        m_HeartParticleSystem.Play();
    }

    void HeartToNormalComplete()
    {
        // Ends the chain: re-enables the button, plays the voice line when
        // CheckAllNailRequirementsMet returns false for MATCH_THIS, then minimizes. It reads the
        // hand controller through PersistantObjectManager, not m_HandController.
        m_DisableMinMaxButton = false;

        // after everything is done check to see if all sprites are on, so we can play a more specific vo
        if (ChallengeManager.Instance.CheckAllNailRequirementsMet(PersistantObjectManager.Instance.HandController.NailInstance, GameEnums.eActivityId.MATCH_THIS) == false)
        {            
            VOController.Instance.PlayRandomVO(VOConstants.DesignFlow_HandView_FingerPayoffAll);
        }

        Minimize();
    }

    void LoadHeartIcons()
    {
        // Shows each check sprite only if its activity payoff has already played for the current
        // nail; glitter and tip have no sprite of their own here.
        m_PolishCheckSprite.gameObject.SetActive(ChallengeManager.Instance.HasActivityPayoffPlayed(m_HandController.CurrentNailType, GameEnums.eNailViewActivity.POLISH));
        m_CharacterCheckSprite.gameObject.SetActive(ChallengeManager.Instance.HasActivityPayoffPlayed(m_HandController.CurrentNailType, GameEnums.eNailViewActivity.CHARACTER));
        m_PatternCheckSprite.gameObject.SetActive(ChallengeManager.Instance.HasActivityPayoffPlayed(m_HandController.CurrentNailType, GameEnums.eNailViewActivity.PATTERNS));
        m_StickerCheckSprite.gameObject.SetActive(ChallengeManager.Instance.HasActivityPayoffPlayed(m_HandController.CurrentNailType, GameEnums.eNailViewActivity.STICKERS));
    }
}
