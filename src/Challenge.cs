using System;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

/// <summary>
///     Sets up an instance of a challenge and checks the player's nails against its requirements.
/// </summary>
public class Challenge
{
    /// <summary>
    /// If ActivityID.m_ScaleGoal is equal to/above this value, it is considered complete.
    /// </summary>
    public const float POLISH_COMPLETE_VALUE = 0.85f;

    /// <summary>
    /// The {0} slot is filled with the challenge name, so the constructor (which registers and
    /// loads the key) and the CompletionState setter (which saves it) address the same entry. Two
    /// challenges with the same name therefore share one saved state.
    /// </summary>
    private const string SAVE_MANAGER_IS_COMPLETED_KEY = "CHALLENGE_COMPLETED_{0}";

    /// <summary>
    /// Resource paths given to Resources.Load by the three GetDefault*Texture methods. Each is
    /// loaded at most once into the matching static field below, unless the load comes back null.
    /// </summary>
    private const string DEFAULT_POLISH_TEXTURE = "Textures/DefaultPolish";
    private const string DEFAULT_GLITTER_TEXTURE = "Textures/DefaultGlitter";
    private const string DEFAULT_GLITTER_MASK_TEXTURE = "Textures/DefaultGlitterMask";

    /// <summary>
    /// Largest absolute difference allowed in local x, and separately in local y, between a placed
    /// sticker and its goal position. The test rejects only values strictly greater, so a
    /// difference of exactly 25 still passes.
    /// </summary>
    private const float STICKER_POSITION_DELTA = 25f;
    /// <summary>
    /// Angle tolerance in degrees. IsStickerWithinDeltaValues needs the difference to be strictly
    /// less than this, so 29 degrees off passes and 30 fails.
    /// </summary>
    private const float STICKER_ANGLE_DELTA = 30f;
    /// <summary>
    /// Scale tolerance compared against the transform's local x scale. With a goal of 1.0, any
    /// scale from 0.5 to 1.5 inclusive passes, because only a strictly greater difference fails.
    /// </summary>
    private const float STICKER_SCALE_DELTA = 0.5f;

    //Variables

    /// <summary>
    ///     The name of the challenge
    /// </summary>
    private string m_ChallengeName = string.Empty;

    /// <summary>
    ///     Challenge data for each finger
    /// </summary>
    private Dictionary<GameEnums.eFingerType, ChallengeData> m_ChallengeNailData;

    /// <summary>
    ///     IDs of the accessories to activate for the general hand
    /// </summary>
    private ChallengeData m_ChallengeGenericData;

    /// <summary>
    ///     If this challenge is unqie for nail characters
    /// </summary>
    private bool m_UniqueNailCharacters;

    /// <summary>
    ///     Minimum amount of unique characters it needs when m_UniqueNailCharacters is true.
    /// </summary>
    private int m_UniqueCharacterMinimum;

    /// <summary>
    ///     How far the player got in the challenge
    /// </summary>
    private eCompletionState m_CompletionState;

    /// <summary>
    ///     Shape the nails should be at the end of the challenge
    /// </summary>
	private string m_NailShape = string.Empty;

    /// <summary>
    /// Game mode of the challenge.
    /// </summary>
    private GameEnums.eActivityId m_ChallengeGameMode;

    /// <summary>
    /// Static, so every Challenge instance shares these textures. Each is filled on the first call
    /// of its getter, and the getter loads again whenever the field is still null.
    /// </summary>
    private static Texture2D m_DefaultPolishTexture;
    private static Texture2D m_DefaultGlitterTexture;
    private static Texture2D m_DefaultGlitterMaskTexture;

    //Public
    public Dictionary<string, bool> m_ChallengeActivityHeartData = new Dictionary<string, bool>();

    /// <summary>
    /// Saved by name through ToString and read back with Enum.Parse in the constructor. Renaming a
    /// member therefore makes earlier saved values fail the IsDefined test, and they load as NONE.
    /// </summary>
    public enum eCompletionState
    {
        /// <summary>
        /// First member, value 0, so it is also the default that m_CompletionState keeps when
        /// nothing valid was loaded.
        /// </summary>
        NONE,
        BASIC,
        ADVANCED
    }

    #region Properties

    /// <summary>
    ///     Gets the Challenge name
    /// </summary>
    public string ChallengeName
    {
        get { return m_ChallengeName; }
    }

    
    /// <summary>
    /// Returns the internal dictionary itself, not a copy, so a caller that changes it also changes
    /// what every check below reads.
    /// </summary>
    public Dictionary<GameEnums.eFingerType, ChallengeData> AllChallengeNailData
    {
        get { return m_ChallengeNailData; }
    }


    /// <summary>
    /// Goal data for the whole hand. Only the STYLE_THAT check and the CheckRequirement overload
    /// without a finger parameter read it.
    /// </summary>
    public ChallengeData ChallengeGenericData
    {
        get { return m_ChallengeGenericData; }
    }

    /// <summary>
    ///     Gets and sets the completion state of the Challenge
    /// </summary>
    public eCompletionState CompletionState
    {
        get { return m_CompletionState; }
        set
        {
            m_CompletionState = value;
            // Every assignment is persisted at once, even when the value is unchanged, under the
            // key built from the challenge name; the constructor reads that same key back.
            SaveManager.Instance.Save(string.Format(SAVE_MANAGER_IS_COMPLETED_KEY, m_ChallengeName), m_CompletionState.ToString());
        }
    }

    /// <summary>
    /// Returns the game mode that this challenge uses
    /// </summary>
    public GameEnums.eActivityId ChallengeGameMode
    {
        get { return m_ChallengeGameMode; }
    }

    /// <summary>
    /// Gets nail shape
    /// </summary>
    public string NailShape
    {
        get { return m_NailShape; }
    }

    #endregion

    // Constructor
    #region Constructors

    /// <summary>
    ///     Constructor for Challenge
    /// </summary>
    /// <param name="challengeName">Name of the challenge</param>
    /// <param name="uniqueNailCharacters">Unqie nail characters check</param>
    /// <param name="uniqueCharacterLimit">Unique nail characters minimum</param>
    /// <param name="nailShape">Nail shape checker</param>
    /// <param name="challengeGameMode">Game mode of the challenge</param>
    /// <param name="challengeData">Challenge data for each finger</param>
    /// <param name="challengeGenericData">Challenge data for the general hand</param>
    public Challenge(string challengeName, bool uniqueNailCharacters, int uniqueCharacterLimit, string nailShape,
        GameEnums.eActivityId challengeGameMode, Dictionary<GameEnums.eFingerType, ChallengeData> challengeData,
        ChallengeData challengeGenericData)
    {
        m_ChallengeName = challengeName;
        m_UniqueNailCharacters = uniqueNailCharacters;
        m_UniqueCharacterMinimum = uniqueCharacterLimit;
        m_NailShape = nailShape;
        m_ChallengeGameMode = challengeGameMode;
        // The dictionary is copied, so adding or removing fingers in the caller's dictionary later
        // does not change this challenge. The ChallengeData values inside are still the same
        // objects the caller holds.
        m_ChallengeNailData = new Dictionary<GameEnums.eFingerType, ChallengeData>(challengeData);
        m_ChallengeGenericData = challengeGenericData;
        // The key is registered with SaveManager through AddEncryptedKey before the Load on the
        // next line reads it, so this call has to stay ahead of the load.
        SaveManager.Instance.AddEncryptedKey(string.Format(SAVE_MANAGER_IS_COMPLETED_KEY, m_ChallengeName));
        // NONE's name is passed as the fallback, so a challenge that was never saved loads as
        // NONE.
        string savedState = SaveManager.Instance.Load(string.Format(SAVE_MANAGER_IS_COMPLETED_KEY, m_ChallengeName), eCompletionState.NONE.ToString());
        // Enum.IsDefined guards Enum.Parse. A stored string that is not an exact, case-sensitive
        // member name leaves m_CompletionState at NONE instead of throwing.
        if (Enum.IsDefined(typeof(eCompletionState), savedState))
        {
            m_CompletionState = (eCompletionState)Enum.Parse(typeof(eCompletionState), savedState);
        }
    }

    #endregion

    //Methods

    /// <summary>
    ///     Destructor for the Challenge class
    /// </summary>
    ~Challenge()
    {
        // Finalizer, run by the garbage collector. It clears only the copy made in the
        // constructor, so the caller's original dictionary is left as it was.
        m_ChallengeNailData.Clear();
        m_ChallengeNailData = null;
        m_ChallengeGenericData = null;
    }

    #region Check ChallengeRequirements

    /// <summary>
    /// Only the first pattern entry decides, because the loop returns on its first pass. If it
    /// lists colors, colorID must be one of them; if it lists none, any color passes. Tip entries
    /// are looked at only when there are no pattern entries, and in the same first-entry way.
    /// Example: patterns [A with colors {c1, c2}, B]; colorID c3 returns false, whatever B allows.
    /// </summary>
    public bool CheckPatternTipRequirement(string colorID,GameEnums.eFingerType fingerType)
    {
        // Indexing m_ChallengeNailData throws KeyNotFoundException for a finger the challenge has
        // no data for. The same holds in every per-finger method that indexes it directly.
        foreach (ActivityID patternID in m_ChallengeNailData[fingerType].m_PatternIDs)
        {
            if (patternID.m_ColorID.Count() > 0)
            {
                return patternID.m_ColorID.Contains(colorID);
            }
            else
            {
                return true;
            }
        }
        foreach (ActivityID tipID in m_ChallengeNailData[fingerType].m_TipIDs)
        {
            if (tipID.m_ColorID.Count() > 0)
            {
                return tipID.m_ColorID.Contains(colorID);
            }
            else
            {
                return true;
            }
        }
        // Reached only when both arrays are empty, so a finger with no pattern or tip goal accepts
        // any color.
        return true;

    }

    /// <summary>
    /// Inclusive range test on the first pattern entry, or on the first tip entry when there are no
    /// patterns. Example: min 0.4 and max 0.6, so 0.6 passes and 0.61 fails. With neither kind of
    /// entry, any ratio passes.
    /// </summary>
    public bool CheckPatternTipRequirement(float sliderRatio, GameEnums.eFingerType fingerType)
    {
        if (m_ChallengeNailData[fingerType].m_PatternIDs.Count()>0)
        {
            return sliderRatio >= m_ChallengeNailData[fingerType].m_PatternIDs[0].m_MinPatternScale &&
                sliderRatio <= m_ChallengeNailData[fingerType].m_PatternIDs[0].m_MaxPatternScale;
        }
        else if(m_ChallengeNailData[fingerType].m_TipIDs.Count()>0)
        {
            return sliderRatio >= m_ChallengeNailData[fingerType].m_TipIDs[0].m_MinPatternScale &&
                sliderRatio <= m_ChallengeNailData[fingerType].m_TipIDs[0].m_MaxPatternScale;
        }
        return true;
    }
    /// <summary>
    ///     Checks the requirement for the accessories
    /// </summary>
    /// <param name="itemID">The accessory</param>
    /// <param name="characterTransform">The character transform of the accessory in question</param>
    /// <returns>If the requirement was met or not</returns>
    public bool CheckCharacterRequirement(string itemID, Transform characterTransform, GameEnums.eFingerType fingerType)
    {
        // Goes through the shared helper, which on success also snaps the object to its goal
        // transform and updates outline bookkeeping. It is a check with side effects, not a pure
        // query.
        return CheckCharacterStickerRequirement(GameEnums.eNailViewActivity.CHARACTER, itemID, characterTransform, fingerType);
    }

    /// <summary>
    ///     Checks the requirement for the stickers
    /// </summary>
    /// <param name="itemID">The sticker</param>
    /// <param name="stickerTransform">The sticker transform of the sticker in question</param>
    /// <returns>If the requirement was met or not</returns>
    public bool CheckStickerRequirement(string itemID, Transform stickerTransform, GameEnums.eFingerType fingerType)
    {
        // Same shared helper as the character check, but working on the sticker goal entries and
        // the sticker layer.
        return CheckCharacterStickerRequirement(GameEnums.eNailViewActivity.STICKERS, itemID, stickerTransform, fingerType);
    }

    /// <summary>
    ///     Checks the requirement for the challenge on a given nail
    /// </summary>
    /// <param name="itemID">The changed nail data</param>
    /// <param name="nailActivityType">The type of activity that called it</param>
    /// <returns>If the requirement was met or not</returns>
    public bool CheckRequirement(string itemID, GameEnums.eNailViewActivity nailActivityType, GameEnums.eFingerType fingerType)
    {
        // Per-finger check of one chosen item. SHAPES compares with the single challenge-wide nail
        // shape, not with per-finger data.
        switch (nailActivityType)
        {
            case GameEnums.eNailViewActivity.SHAPES:
                return itemID == m_NailShape;
            case GameEnums.eNailViewActivity.POLISH:
                // Polish passes if itemID equals any polish entry's item id or appears in any
                // polish entry's color list, so a color-only match counts.
                return m_ChallengeNailData[fingerType].ActivityIDContains(itemID, m_ChallengeNailData[fingerType].m_PolishIDs) ||
                    m_ChallengeNailData[fingerType].ColorActivityIDContains(itemID, m_ChallengeNailData[fingerType].m_PolishIDs);
            case GameEnums.eNailViewActivity.GLITTER:
                // Glitter item ids carry a "Glitter" suffix; only the text before its first
                // occurrence is compared, so "XGlitter" is checked as "X". itemID must contain
                // "Glitter": otherwise IndexOf returns -1 and Substring throws
                // ArgumentOutOfRangeException.
                return m_ChallengeNailData[fingerType].ActivityIDContains(itemID.Substring(0, itemID.IndexOf("Glitter")), m_ChallengeNailData[fingerType].m_GlitterIDs) ||
                    m_ChallengeNailData[fingerType].ColorActivityIDContains(itemID.Substring(0, itemID.IndexOf("Glitter")), m_ChallengeNailData[fingerType].m_GlitterIDs);
            case GameEnums.eNailViewActivity.PATTERNS:
                // Patterns, tips, characters and stickers match on item id alone here; colors,
                // scale and position are checked elsewhere.
                return m_ChallengeNailData[fingerType].ActivityIDContains(itemID, m_ChallengeNailData[fingerType].m_PatternIDs);
            case GameEnums.eNailViewActivity.TIP:
                return m_ChallengeNailData[fingerType].ActivityIDContains(itemID, m_ChallengeNailData[fingerType].m_TipIDs);
            case GameEnums.eNailViewActivity.CHARACTER:
                return m_ChallengeNailData[fingerType].ActivityIDContains(itemID, m_ChallengeNailData[fingerType].m_CharacterIDs);
            case GameEnums.eNailViewActivity.STICKERS:
                return m_ChallengeNailData[fingerType].ActivityIDContains(itemID, m_ChallengeNailData[fingerType].m_StickerIDs);
            default:
                // Any other activity value counts as not met.
                return false;
        }
    }

    /// <summary>
    ///     Checks the requirement for the challenge on a given nail
    /// </summary>
    /// <param name="itemID">The changed nail data</param>
    /// <param name="nailActivityType">The type of activity that called it</param>
    /// <returns>If the requirement was met or not</returns>
    public bool CheckRequirement(string itemID, GameEnums.eNailViewActivity nailActivityType)
    {
        // Whole-hand version working on m_ChallengeGenericData. Unlike the per-finger overload,
        // polish and glitter match on item id only; the color lists are not consulted.
        switch (nailActivityType)
        {
            case GameEnums.eNailViewActivity.SHAPES:
                return itemID == m_NailShape;
            case GameEnums.eNailViewActivity.POLISH:
                return m_ChallengeGenericData.ActivityIDContains(itemID, m_ChallengeGenericData.m_PolishIDs);
            case GameEnums.eNailViewActivity.GLITTER:
                // Same suffix rule as the per-finger overload: itemID must contain "Glitter", or
                // Substring throws.
                return m_ChallengeGenericData.ActivityIDContains(itemID.Substring(0, itemID.IndexOf("Glitter")), m_ChallengeGenericData.m_GlitterIDs);
            case GameEnums.eNailViewActivity.PATTERNS:
                return m_ChallengeGenericData.ActivityIDContains(itemID, m_ChallengeGenericData.m_PatternIDs);
            case GameEnums.eNailViewActivity.TIP:
                return m_ChallengeGenericData.ActivityIDContains(itemID, m_ChallengeGenericData.m_TipIDs);
            case GameEnums.eNailViewActivity.CHARACTER:
                return m_ChallengeGenericData.ActivityIDContains(itemID, m_ChallengeGenericData.m_CharacterIDs);
            case GameEnums.eNailViewActivity.STICKERS:
                return m_ChallengeGenericData.ActivityIDContains(itemID, m_ChallengeGenericData.m_StickerIDs);
            default:
                return false;
        }
    }
    #endregion

    /// <summary>
    ///     Checks if the requirements for the challenge are met
    /// </summary>
    public bool CheckNailRequirementsMet(Dictionary<GameEnums.eFingerType, Nail> allNails, GameEnums.eFingerType fingerType)
    {
        // Runs the MATCH_THIS per-nail check whatever the game mode, including the
        // unique-character rule when m_UniqueNailCharacters is set.
        return MatchThisRequirementsMet(allNails, fingerType);
    }

    public bool CheckAllNailRequirementsMet(Dictionary<GameEnums.eFingerType, Nail> allNails, GameEnums.eActivityId gameMode)
    {
        // Modes other than MATCH_THIS and STYLE_THAT always count as complete here.
        switch (gameMode)
        {
            case GameEnums.eActivityId.MATCH_THIS:
                return AllMatchThisRequirementsMet(allNails);
            case GameEnums.eActivityId.STYLE_THAT:
                return AllStyleThatRequirementsMet(allNails);
            default:
                break;
        }
        return true;
    }

    /// <summary>
    ///     Checks if the polish or glitter requirement is met
    /// </summary>
    /// <param name="allNails">All nails currently instantiated by the Challenge</param>
    /// <param name="fingerType">Finger Type</param>
    public bool PolishGlitterRequirementsMet(Dictionary<GameEnums.eFingerType, Nail> allNails, GameEnums.eFingerType fingerType)
    {
        // A direct cast: a canvas of another type throws InvalidCastException, while a null canvas
        // passes through to the warning branch below.
        GlitterCanvas nailCanvas = (GlitterCanvas)allNails[fingerType].m_NailGlitterLayer.m_Canvas;
        if (nailCanvas != null)
        {
            // Point values are copied into a dictionary keyed by object. String lookups still work
            // because string compares by value through Equals and GetHashCode.
            Dictionary<object, float> activeItemsOnNail = new Dictionary<object, float>(nailCanvas.m_Evaluation.GetPointValues());
            foreach (ActivityID polishID in m_ChallengeNailData[fingerType].m_PolishIDs)
            {
                // Before checkpoints have been generated, a forced id decides the result.
                // ApplyChallengeOnNail sets it to the first polish or glitter goal. The result
                // then compares that id with the first polish entry only, by item id or by its
                // color list, and later entries are never reached.
                if (!nailCanvas.m_Evaluation.CheckpointsHaveBeenGenerated &&
                    !string.IsNullOrEmpty(nailCanvas.m_Evaluation.ForcedEvaluationCheckpointPointID.ToString()))
                {
                    string forcedEvaluation = nailCanvas.m_Evaluation.ForcedEvaluationCheckpointPointID.ToString();
                    return forcedEvaluation == polishID.m_ItemID || polishID.m_ColorID.Contains(forcedEvaluation);
                }
                // The first polish entry whose item id is on the nail decides at once: 0.84 fails
                // and 0.85 passes against POLISH_COMPLETE_VALUE. If the item id is absent, the
                // entry's colors are tried in order, and the first one present decides the same
                // way. If none is present, the next entry is tried.
                if (activeItemsOnNail.ContainsKey(polishID.m_ItemID))
                {
                    if (activeItemsOnNail[polishID.m_ItemID] < POLISH_COMPLETE_VALUE)
                    {
                        return false;
                    }
                    else
                    {
                        return true;
                    }
                }
                foreach (string colorID in polishID.m_ColorID)
                {
                    if (activeItemsOnNail.ContainsKey(colorID))
                    {
                        if (activeItemsOnNail[colorID] < POLISH_COMPLETE_VALUE)
                        {
                            return false;
                        }
                        else
                        {
                            return true;
                        }
                    }
                }
            }
            // Glitter is looked at only when no polish entry decided. Keys are the entry id plus
            // "Glitter", so entry "X" and color "Y" are looked up as "XGlitter" and "YGlitter". In
            // the forced branch the forced id must contain "Glitter", or Substring throws.
            foreach (ActivityID glitterID in m_ChallengeNailData[fingerType].m_GlitterIDs)
            {
                if (!nailCanvas.m_Evaluation.CheckpointsHaveBeenGenerated &&
                    !string.IsNullOrEmpty(nailCanvas.m_Evaluation.ForcedEvaluationCheckpointPointID.ToString()))
                {
                    string forcedEvaluation = nailCanvas.m_Evaluation.ForcedEvaluationCheckpointPointID.ToString();
                    return forcedEvaluation == glitterID.m_ItemID + "Glitter" ||
                           glitterID.m_ColorID.Contains(forcedEvaluation.Substring(0, forcedEvaluation.IndexOf("Glitter")));
                }
                if (activeItemsOnNail.ContainsKey(glitterID.m_ItemID + "Glitter"))
                {
                    if (activeItemsOnNail[glitterID.m_ItemID + "Glitter"] < POLISH_COMPLETE_VALUE)
                    {
                        return false;
                    }
                    else
                    {
                        return true;
                    }
                }
                foreach (string glitterColorID in glitterID.m_ColorID)
                {
                    if (activeItemsOnNail.ContainsKey(glitterColorID + "Glitter"))
                    {
                        if (activeItemsOnNail[glitterColorID + "Glitter"] < POLISH_COMPLETE_VALUE)
                        {
                            return false;
                        }
                        else
                        {
                            return true;
                        }
                    }
                }
            }
            // Reached when no goal item or color was found on the nail. The finger fails if it
            // asks for any polish or glitter and passes when it asks for neither.
            if (m_ChallengeNailData[fingerType].m_PolishIDs.Length>0 || m_ChallengeNailData[fingerType].m_GlitterIDs.Length>0)
            {
                return false;
            }
        }
        else
        {
            // A missing glitter canvas only logs a warning, and the method then returns true, so
            // the polish and glitter goals count as met.
            Debug.LogWarning("Glitter canvas is null on nail: " + fingerType);
        }
        return true;
    }

    public bool PolishGlitterPresence(Dictionary<GameEnums.eFingerType, Nail> allNails, string itemID)
    {
        // Visits every eFingerType value and indexes allNails directly, so allNails must hold
        // every finger or KeyNotFoundException is thrown. The first nail whose evaluation has a
        // key equal to itemID returns true.
        foreach (GameEnums.eFingerType fingerType in Enum.GetValues(typeof(GameEnums.eFingerType)))
        {
            GlitterCanvas nailCanvas = (GlitterCanvas)allNails[fingerType].m_NailGlitterLayer.m_Canvas;
            if (nailCanvas != null)
            {
                Dictionary<object, float> activeItemsOnNail = new Dictionary<object, float>(nailCanvas.m_Evaluation.GetPointValues());
                if (activeItemsOnNail.ContainsKey(itemID))
                {
                    return true;
                }
            }
            else
            {
                Debug.LogWarning("canvas not found");
                // A null canvas ends the whole search with false, even if a later finger carries
                // the item.
                return false;
            }
        }
        return false;
    }

    /// <summary>
    ///     Checks if the pattern or tip requirement is met
    /// </summary>
    /// <param name="allNails">All nails currently instantiated by the Challenge</param>
    /// <param name="fingerType">Finger Type</param>
    /// <returns>If the requirement was met or not</returns>
    public bool PatternTipRequirementsMet(Dictionary<GameEnums.eFingerType, Nail> allNails, GameEnums.eFingerType fingerType)
    {
        // Pattern and tip share the one pattern layer, so both loops compare the same m_PatternId.
        // The nail passes if it matches any pattern entry or any tip entry by id, color and slider
        // range.
        bool requirementsMet = false;
        if (!string.IsNullOrEmpty(allNails[fingerType].m_NailPatternLayer.m_PatternId))
        {
            foreach (ActivityID patternID in m_ChallengeNailData[fingerType].m_PatternIDs)
            {
                if (allNails[fingerType].m_NailPatternLayer.m_PatternId == patternID.m_ItemID)
                {
                    // An entry with an empty color list accepts any layer color; otherwise the
                    // layer's m_ColorId must be in the list.
                    if (patternID.m_ColorID.Length == 0 || patternID.m_ColorID.Contains(allNails[fingerType].m_NailPatternLayer.m_ColorId))
                    {
                        // Inclusive slider range, e.g. min 0.8 and max 1.2 accept 0.8 and 1.2 and
                        // reject 1.21.
                        if (allNails[fingerType].m_NailPatternLayer.SliderRatio >= patternID.m_MinPatternScale &&
                            allNails[fingerType].m_NailPatternLayer.SliderRatio <= patternID.m_MaxPatternScale)
                        {
                            // A successful pattern match writes the goal scale back to the layer
                            // and applies it, so this check changes the nail. The tip branch below
                            // does not do this.
                            allNails[fingerType].m_NailPatternLayer.SliderRatio = patternID.m_ScaleGoal;
                            allNails[fingerType].m_NailPatternLayer.UpdateScale();
                            requirementsMet = true;
                            break;
                        }
                    }
                }
            }

            // Runs even after a pattern matched; it can only turn requirementsMet on, never off.
            foreach (ActivityID tipID in m_ChallengeNailData[fingerType].m_TipIDs)
            {
                if (allNails[fingerType].m_NailPatternLayer.m_PatternId == tipID.m_ItemID)
                {
                    if (tipID.m_ColorID.Length == 0 || tipID.m_ColorID.Contains(allNails[fingerType].m_NailPatternLayer.m_ColorId))
                    {
                        if (allNails[fingerType].m_NailPatternLayer.SliderRatio >= tipID.m_MinPatternScale &&
                            allNails[fingerType].m_NailPatternLayer.SliderRatio <= tipID.m_MaxPatternScale)
                        {
                            requirementsMet = true;
                            break;
                        }
                    }
                }
            }

            if (!requirementsMet)
            {
                return false;
            }
        }
        else if(m_ChallengeNailData[fingerType].m_PatternIDs.Length>0 || m_ChallengeNailData[fingerType].m_TipIDs.Length > 0)
        {
            return false;
        }
        return true;
    }


    public bool PatternPresence(Dictionary<GameEnums.eFingerType, Nail> allNails, string itemID)
    {
        // Every eFingerType value is indexed in allNails, so all fingers must be present. The
        // pattern id must equal itemID exactly.
        foreach (GameEnums.eFingerType fingerType in Enum.GetValues(typeof(GameEnums.eFingerType)))
        {
            if (!string.IsNullOrEmpty(allNails[fingerType].m_NailPatternLayer.m_PatternId))
            {
                if(allNails[fingerType].m_NailPatternLayer.m_PatternId == itemID)
                {
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    ///     Checks if the character requirement is met
    /// </summary>
    /// <param name="allNails">All nails currently instantiated by the Challenge</param>
    /// <param name="fingerType">Finger Type</param>
    /// <returns>If the requirement was met or not</returns>
    public bool CharacterRequirementsMet(Dictionary<GameEnums.eFingerType, Nail> allNails, GameEnums.eFingerType fingerType)
    {
        // Character goals for this finger; see CharacterStickersRequirementsMet for the counting
        // and outline rules.
        return CharacterStickersRequirementsMet(allNails, fingerType, GameEnums.eNailViewActivity.CHARACTER);
    }

    public bool CharacterPresence(Dictionary<GameEnums.eFingerType, Nail> allNails, string itemID)
    {
        // Looks at the name of the first child of each placed object on the character layer of
        // every finger. Each placed object needs at least one child, or GetChild(0) throws, and
        // allNails must hold every finger.
        foreach(GameEnums.eFingerType fingerType in Enum.GetValues(typeof(GameEnums.eFingerType)))
        {
            foreach (GameObject g in allNails[fingerType].m_NailCharacterLayer.m_StickersOnNail)
            {
                if (g.transform.GetChild(0).gameObject.name == itemID)
                {
                    return true;
                }
            }
        }

        return false;
    }

    /// <summary>
    ///     Checks if the sticker requirement is met
    /// </summary>
    /// <param name="allNails">All nails currently instantiated by the Challenge</param>
    /// <param name="fingerType">Finger Type</param>
    /// <returns>If the requirement was met or not</returns>
    public bool StickerRequirementsMet(Dictionary<GameEnums.eFingerType, Nail> allNails, GameEnums.eFingerType fingerType)
    {
        // Sticker goals for this finger, checked by the same helper as characters but on the
        // sticker layer.
        return CharacterStickersRequirementsMet(allNails, fingerType, GameEnums.eNailViewActivity.STICKERS);
    }

    public bool StickerPresence(Dictionary<GameEnums.eFingerType, Nail> allNails, string itemID)
    {
        // Same first-child name test as CharacterPresence, but over each finger's sticker layer.
        foreach(GameEnums.eFingerType fingerType in Enum.GetValues(typeof(GameEnums.eFingerType)))
        {
            foreach (GameObject g in allNails[fingerType].m_NailStickersLayer.m_StickersOnNail)
            {
                if (g.transform.GetChild(0).gameObject.name == itemID)
                {
                    return true;
                }
            }
        }

        return false;
    }

    /// <summary>
    ///     Applies the challengeData itemIDs ontop the given nail
    /// </summary>
    /// <param name="fingerType">finger type of the level</param>
    /// <param name="nail">Nail object we are applying the data changes to</param>
    public void ApplyChallengeOnNail(Nail nail,NailData nailData, GameEnums.eFingerType fingerType, bool uniqueCanvasInstance = false)
    {
        // Writes the goal state onto a nail in this order: characters, stickers, glitter layer
        // reset, polish, glitter, pattern, tip, default-nail visibility, shape. Fingers without
        // challenge data, a null nail, and null challenge data are left untouched.
        if (m_ChallengeNailData.ContainsKey(fingerType))
        {
            ChallengeData challengeNailData = m_ChallengeNailData[fingerType];
            if (nail != null && challengeNailData != null)
            {
                if (nailData != null)
                {
                    // Set before any layer is built, so the ShowDefaultNail call near the end
                    // receives false whenever nailData is given.
                    nailData.m_IsModified = true;
                }

                // Characters
                nail.m_NailCharacterLayer.ResetLayer(false);
                // One new container per character entry, named with its index and item id, so two
                // entries with the same item still get distinct names.
                for (int j = 0; j < challengeNailData.m_CharacterIDs.Length; ++j)
                {
                    ActivityID charID = challengeNailData.m_CharacterIDs[j];
                    GameObject container = new GameObject("StickerContainer" + j + "_" + charID.m_ItemID);
                    container.AddComponent<StickerTouchBehaviour>();
                    DroppedItem item = container.AddComponent<DroppedItem>();
                    // The asset manager is put into character mode on every pass, before
                    // LoadDropItem loads the entry's item under the container.
                    ScrollItemAssetManager.Instance.CharacterMode();
                    item.LoadDropItem(charID.m_ItemID);
                    TransformableController tempController = item.GetComponentInChildren<TransformableController>();
                    if (tempController != null)
                    {
                        // Switching off the controller leaves the placed goal item where this
                        // method put it.
                        tempController.m_IsEnabled = false;
                    }
                    // The true argument includes inactive children, so masks on hidden parts are
                    // also switched to the low-end setting.
                    WorldSpaceMask[] masks = item.GetComponentsInChildren<WorldSpaceMask>(true);
                    foreach (WorldSpaceMask mask in masks)
                    {
                        mask.EnableForLowEndDevice();
                    }
                    // The parent is set before the local values below, so position, scale and
                    // angle are taken relative to the character layer.
                    container.transform.parent = nail.m_NailCharacterLayer.transform;
                    container.transform.localScale = Vector3.one*charID.m_ScaleGoal;
                    // z grows by 0.01 per entry (entry 0 at 0, entry 2 at 0.02), giving each goal
                    // item its own depth on the layer.
                    container.transform.localPosition = new Vector3(charID.m_PositionX, charID.m_PositionY, j*0.01f);
                    // Only rotation around z is set, matching the single angle the delta check
                    // compares.
                    container.transform.localEulerAngles = new Vector3(0, 0, charID.m_Angle);
                    // AddSticker records the container on the layer, which is where the presence
                    // and requirement checks later read it from.
                    nail.m_NailCharacterLayer.AddSticker(container);
                }

                // Stickers
                nail.m_NailStickersLayer.ResetLayer(false);
                // Built in the same way as the characters, but StickersMode is set before loading
                // and the containers go under the sticker layer.
                for (int k = 0; k < challengeNailData.m_StickerIDs.Length; ++k)
                {
                    ActivityID stickerID = challengeNailData.m_StickerIDs[k];
                    GameObject container = new GameObject("StickerContainer" + k + "_" + stickerID.m_ItemID);
                    container.AddComponent<StickerTouchBehaviour>();
                    ScrollItemAssetManager.Instance.StickersMode();
                    DroppedItem item = container.AddComponent<DroppedItem>();
                    item.LoadDropItem(stickerID.m_ItemID);
                    TransformableController tempController = item.GetComponentInChildren<TransformableController>();
                    if (tempController != null)
                    {
                        tempController.m_IsEnabled = false;
                    }
                    WorldSpaceMask[] masks = item.GetComponentsInChildren<WorldSpaceMask>(true);
                    foreach (WorldSpaceMask mask in masks)
                    {
                        mask.EnableForLowEndDevice();
                    }
                    container.transform.parent = nail.m_NailStickersLayer.transform;
                    container.transform.localScale = Vector3.one*stickerID.m_ScaleGoal;
                    container.transform.localPosition = new Vector3(stickerID.m_PositionX, stickerID.m_PositionY, k*0.01f);
                    container.transform.localEulerAngles = new Vector3(0, 0, stickerID.m_Angle);
                    nail.m_NailStickersLayer.AddSticker(container);
                }

                // Reset once here because polish and glitter below both write to this layer. When
                // a finger has both, glitter runs second and its shader colors, texture and forced
                // id replace those of polish.
                nail.m_NailGlitterLayer.ResetLayer(false);

                // Polish
                if (challengeNailData.m_PolishIDs.Length > 0 && GameConstants.GAME_COLORS.ContainsKey(challengeNailData.m_PolishIDs[0].m_ItemID))
                {
                    // Only the first polish entry is applied, and only when its item id is a
                    // GAME_COLORS key; otherwise polish is skipped.
                    ColorPalette colorToApply = GameConstants.GAME_COLORS[challengeNailData.m_PolishIDs[0].m_ItemID];
                    if (nail.m_NailGlitterLayer.m_GlitterMaskCanvas != null)
                    {
                        // The glitter mask canvas gets a render texture made from the default
                        // glitter mask texture and is then cleared. Without a mask canvas, the
                        // mask renderer's object is hidden instead.
                        nail.m_NailGlitterLayer.m_GlitterMaskCanvas.CanvasTexture =
                            GenericFunctions.Texture2DToRenderTexture(GetDefaultGlitterMaskTexture(uniqueCanvasInstance));
                        nail.m_NailGlitterLayer.m_GlitterMaskCanvas.Clear();
                    }
                    else if (nail.m_NailGlitterLayer.m_GlitterMaskRenderer != null)
                    {
                        nail.m_NailGlitterLayer.m_GlitterMaskRenderer.gameObject.SetActive(false);
                    }
                    if (nail.m_NailGlitterLayer.m_Canvas != null)
                    {
                        if (nail.m_NailGlitterLayer.m_Canvas is GlitterCanvas)
                        {
                            NorleRiaCanvasEvaluation eval = (nail.m_NailGlitterLayer.m_Canvas as GlitterCanvas).m_Evaluation;
                            if (eval != null)
                            {
                                // The forced id lets PolishGlitterRequirementsMet judge this nail
                                // before its checkpoints exist.
                                eval.ForcedEvaluationCheckpointPointID = challengeNailData.m_PolishIDs[0].m_ItemID;
                            }
                        }
                        nail.m_NailGlitterLayer.m_Canvas.m_Renderer.material.shader =
                            Shader.Find("TelraTia/Premul Mask Colouring");
                        nail.m_NailGlitterLayer.m_Canvas.m_Renderer.material.SetColor("_HighlightColor",
                            colorToApply.m_ColourHighlight);
                        nail.m_NailGlitterLayer.m_Canvas.m_Renderer.material.SetColor("_BaseColor",
                            colorToApply.m_ColourBase);
                        nail.m_NailGlitterLayer.m_Canvas.m_Renderer.material.SetColor("_OutlineColor",
                            new Color(0f, 0f, 0f, 255f));
                        // With uniqueCanvasInstance true, the render texture is made from a fresh
                        // copy of the default texture rather than the shared one.
                        nail.m_NailGlitterLayer.m_Canvas.CanvasTexture =
                            GenericFunctions.Texture2DToRenderTexture(GetDefaultPolishTexture(uniqueCanvasInstance));
                    }
                    else if (nail.m_NailGlitterLayer.m_PolishRenderer != null)
                    {
                        // Used when the layer has no canvas: the same shader and colors go onto
                        // the polish renderer, and the shared or copied texture is assigned
                        // directly, without conversion.
                        nail.m_NailGlitterLayer.m_PolishRenderer.material.shader =
                            Shader.Find("TelraTia/Premul Mask Colouring");
                        nail.m_NailGlitterLayer.m_PolishRenderer.material.SetColor("_HighlightColor",
                            colorToApply.m_ColourHighlight);
                        nail.m_NailGlitterLayer.m_PolishRenderer.material.SetColor("_BaseColor",
                            colorToApply.m_ColourBase);
                        nail.m_NailGlitterLayer.m_PolishRenderer.material.SetColor("_OutlineColor",
                            new Color(0f, 0f, 0f, 255f));
                        nail.m_NailGlitterLayer.m_PolishRenderer.material.mainTexture = GetDefaultPolishTexture(uniqueCanvasInstance);
                    }
                }

                // Glitter
                if (challengeNailData.m_GlitterIDs.Length > 0)
                {
                    // Uses the first glitter entry only, and indexes GAME_COLORS without a
                    // ContainsKey guard, so that id must be a key there or KeyNotFoundException is
                    // thrown.
                    ColorPalette colorToApply = GameConstants.GAME_COLORS[challengeNailData.m_GlitterIDs[0].m_ItemID];
                    if (nail.m_NailGlitterLayer.m_GlitterMaskCanvas != null)
                    {
                        nail.m_NailGlitterLayer.m_GlitterMaskCanvas.CanvasTexture =
                            GenericFunctions.Texture2DToRenderTexture(GetDefaultGlitterMaskTexture(uniqueCanvasInstance));
                    }
                    else if (nail.m_NailGlitterLayer.m_GlitterMaskRenderer != null)
                    {
                        // The mask renderer is shown again, after the polish branch may have
                        // hidden it, and given the default glitter texture.
                        nail.m_NailGlitterLayer.m_GlitterMaskRenderer.gameObject.SetActive(true);
                        nail.m_NailGlitterLayer.m_GlitterMaskRenderer.material.mainTexture = GetDefaultGlitterTexture(uniqueCanvasInstance);
                    }
                    if (nail.m_NailGlitterLayer.m_Canvas != null)
                    {
                        if (nail.m_NailGlitterLayer.m_Canvas is GlitterCanvas)
                        {
                            NorleRiaCanvasEvaluation eval = (nail.m_NailGlitterLayer.m_Canvas as GlitterCanvas).m_Evaluation;
                            if (eval != null)
                            {
                                // The "Glitter" suffix matches the keys
                                // PolishGlitterRequirementsMet looks up for glitter entries.
                                eval.ForcedEvaluationCheckpointPointID = challengeNailData.m_GlitterIDs[0].m_ItemID +
                                                                         "Glitter";
                            }
                        }
                        nail.m_NailGlitterLayer.m_Canvas.m_Renderer.material.shader =
                            Shader.Find("TelraTia/Premul Mask Colouring");
                        nail.m_NailGlitterLayer.m_Canvas.m_Renderer.material.SetColor("_HighlightColor",
                            colorToApply.m_ColourHighlight);
                        nail.m_NailGlitterLayer.m_Canvas.m_Renderer.material.SetColor("_BaseColor",
                            colorToApply.m_ColourBase);
                        nail.m_NailGlitterLayer.m_Canvas.m_Renderer.material.SetColor("_OutlineColor",
                            new Color(0f, 0f, 0f, 255f));
					    nail.m_NailGlitterLayer.m_Canvas.CanvasTexture = GenericFunctions.Texture2DToRenderTexture(GetDefaultGlitterTexture(uniqueCanvasInstance));
                    }
                    else if (nail.m_NailGlitterLayer.m_PolishRenderer != null)
                    {
                        nail.m_NailGlitterLayer.m_PolishRenderer.material.shader =
                            Shader.Find("TelraTia/Premul Mask Colouring");
                        nail.m_NailGlitterLayer.m_PolishRenderer.material.SetColor("_HighlightColor",
                            colorToApply.m_ColourHighlight);
                        nail.m_NailGlitterLayer.m_PolishRenderer.material.SetColor("_BaseColor",
                            colorToApply.m_ColourBase);
                        nail.m_NailGlitterLayer.m_PolishRenderer.material.SetColor("_OutlineColor",
                            new Color(0f, 0f, 0f, 255f));
					    nail.m_NailGlitterLayer.m_PolishRenderer.material.mainTexture = GetDefaultGlitterTexture(uniqueCanvasInstance);
                    }
                }

                // Patterns
                if (challengeNailData.m_PatternIDs.Length > 0)
                {
                    // Only the first pattern entry is applied: its texture, then its scale goal as
                    // the slider ratio applied through UpdateScale, then its first listed color if
                    // it has one.
                    nail.m_NailPatternLayer.UpdatePatternTexture(challengeNailData.m_PatternIDs[0].m_ItemID, GameEnums.ePatternType.PATTERN,false);
                    nail.m_NailPatternLayer.SliderRatio = challengeNailData.m_PatternIDs[0].m_ScaleGoal;
                    nail.m_NailPatternLayer.UpdateScale();
                    if (challengeNailData.m_PatternIDs[0].m_ColorID.Length > 0)
                    {
                        nail.m_NailPatternLayer.UpdateColor(challengeNailData.m_PatternIDs[0].m_ColorID[0],false);
                    }
                }

                // Tips
                if (challengeNailData.m_TipIDs.Length > 0)
                {
                    // Tips go onto the same pattern layer after patterns, so a finger with both
                    // ends with the tip's texture and slider ratio. Tips apply the ratio through
                    // UpdateYOffset rather than UpdateScale.
                    nail.m_NailPatternLayer.UpdatePatternTexture(challengeNailData.m_TipIDs[0].m_ItemID, GameEnums.ePatternType.TIP,false);
                    nail.m_NailPatternLayer.SliderRatio = challengeNailData.m_TipIDs[0].m_ScaleGoal;
                    nail.m_NailPatternLayer.UpdateYOffset(); 
                    if (challengeNailData.m_TipIDs[0].m_ColorID.Length > 0)
                    {
                        nail.m_NailPatternLayer.UpdateColor(challengeNailData.m_TipIDs[0].m_ColorID[0],false);
                    }
                }

                if (nailData != null)
                {
                    // m_IsModified was set to true at the top, so this always passes false when
                    // nailData is given.
                    nail.ShowDefaultNail(!nailData.m_IsModified);
                }

                // An empty or null challenge shape falls back to the shape named "Nail01".
                if (!string.IsNullOrEmpty(NailShape))
                {
                    nail.SetShape(NailShape);
                }
                else
                {
                    nail.SetShape("Nail01");
                }
            }
        }
    }

    /// <summary>
    ///     Applies the challengeData Pattern and Polish ontop the given nail
    /// </summary>
    /// <param name="fingerType">finger type of the level</param>
    /// <param name="nail">Nail object we are applying the data changes to</param>
    public void ApplyChallengePolishAndPatternOnNail(Nail nail, NailData nailData, GameEnums.eFingerType fingerType, bool uniqueCanvasInstance = false)
    {
        // Same steps as ApplyChallengeOnNail except that character and sticker layers are neither
        // reset nor rebuilt, so objects already on them stay.
        if (m_ChallengeNailData.ContainsKey(fingerType))
        {
            ChallengeData challengeNailData = m_ChallengeNailData[fingerType];
            if (nail != null && challengeNailData != null)
            {
                if (nailData != null)
                {
                    nailData.m_IsModified = true;
                }
                // Only the glitter layer is reset; the pattern layer is overwritten only when a
                // pattern or tip goal exists.
                nail.m_NailGlitterLayer.ResetLayer(false);

                // Polish
                if (challengeNailData.m_PolishIDs.Length > 0 && GameConstants.GAME_COLORS.ContainsKey(challengeNailData.m_PolishIDs[0].m_ItemID))
                {
                    // As in ApplyChallengeOnNail, polish is applied only when the first entry's
                    // item id is a GAME_COLORS key.
                    ColorPalette colorToApply = GameConstants.GAME_COLORS[challengeNailData.m_PolishIDs[0].m_ItemID];
                    if (nail.m_NailGlitterLayer.m_GlitterMaskCanvas != null)
                    {
                        nail.m_NailGlitterLayer.m_GlitterMaskCanvas.CanvasTexture =
                            GenericFunctions.Texture2DToRenderTexture(GetDefaultGlitterMaskTexture(uniqueCanvasInstance));
                        nail.m_NailGlitterLayer.m_GlitterMaskCanvas.Clear();
                    }
                    else if (nail.m_NailGlitterLayer.m_GlitterMaskRenderer != null)
                    {
                        nail.m_NailGlitterLayer.m_GlitterMaskRenderer.gameObject.SetActive(false);
                    }
                    if (nail.m_NailGlitterLayer.m_Canvas != null)
                    {
                        if (nail.m_NailGlitterLayer.m_Canvas is GlitterCanvas)
                        {
                            NorleRiaCanvasEvaluation eval = (nail.m_NailGlitterLayer.m_Canvas as GlitterCanvas).m_Evaluation;
                            if (eval != null)
                            {
                                eval.ForcedEvaluationCheckpointPointID = challengeNailData.m_PolishIDs[0].m_ItemID;
                            }
                        }
                        nail.m_NailGlitterLayer.m_Canvas.m_Renderer.material.shader =
                            Shader.Find("TelraTia/Premul Mask Colouring");
                        nail.m_NailGlitterLayer.m_Canvas.m_Renderer.material.SetColor("_HighlightColor",
                            colorToApply.m_ColourHighlight);
                        nail.m_NailGlitterLayer.m_Canvas.m_Renderer.material.SetColor("_BaseColor",
                            colorToApply.m_ColourBase);
                        nail.m_NailGlitterLayer.m_Canvas.m_Renderer.material.SetColor("_OutlineColor",
                            new Color(0f, 0f, 0f, 255f));
                        nail.m_NailGlitterLayer.m_Canvas.CanvasTexture =
                            GenericFunctions.Texture2DToRenderTexture(GetDefaultPolishTexture(uniqueCanvasInstance));
                    }
                    else if (nail.m_NailGlitterLayer.m_PolishRenderer != null)
                    {
                        nail.m_NailGlitterLayer.m_PolishRenderer.material.shader =
                            Shader.Find("TelraTia/Premul Mask Colouring");
                        nail.m_NailGlitterLayer.m_PolishRenderer.material.SetColor("_HighlightColor",
                            colorToApply.m_ColourHighlight);
                        nail.m_NailGlitterLayer.m_PolishRenderer.material.SetColor("_BaseColor",
                            colorToApply.m_ColourBase);
                        nail.m_NailGlitterLayer.m_PolishRenderer.material.SetColor("_OutlineColor",
                            new Color(0f, 0f, 0f, 255f));
                        nail.m_NailGlitterLayer.m_PolishRenderer.material.mainTexture = GetDefaultPolishTexture(uniqueCanvasInstance);
                    }
                }

                // Glitter
                if (challengeNailData.m_GlitterIDs.Length > 0)
                {
                    // The first glitter entry's id must be a GAME_COLORS key, since it is indexed
                    // without a check.
                    ColorPalette colorToApply = GameConstants.GAME_COLORS[challengeNailData.m_GlitterIDs[0].m_ItemID];
                    if (nail.m_NailGlitterLayer.m_GlitterMaskCanvas != null)
                    {
                        nail.m_NailGlitterLayer.m_GlitterMaskCanvas.CanvasTexture =
                            GenericFunctions.Texture2DToRenderTexture(GetDefaultGlitterMaskTexture(uniqueCanvasInstance));
                    }
                    else if (nail.m_NailGlitterLayer.m_GlitterMaskRenderer != null)
                    {
                        nail.m_NailGlitterLayer.m_GlitterMaskRenderer.gameObject.SetActive(true);
                        nail.m_NailGlitterLayer.m_GlitterMaskRenderer.material.mainTexture = GetDefaultGlitterTexture(uniqueCanvasInstance);
                    }
                    if (nail.m_NailGlitterLayer.m_Canvas != null)
                    {
                        if (nail.m_NailGlitterLayer.m_Canvas is GlitterCanvas)
                        {
                            NorleRiaCanvasEvaluation eval = (nail.m_NailGlitterLayer.m_Canvas as GlitterCanvas).m_Evaluation;
                            if (eval != null)
                            {
                                eval.ForcedEvaluationCheckpointPointID = challengeNailData.m_GlitterIDs[0].m_ItemID +
                                                                         "Glitter";
                            }
                        }
                        nail.m_NailGlitterLayer.m_Canvas.m_Renderer.material.shader =
                            Shader.Find("TelraTia/Premul Mask Colouring");
                        nail.m_NailGlitterLayer.m_Canvas.m_Renderer.material.SetColor("_HighlightColor",
                            colorToApply.m_ColourHighlight);
                        nail.m_NailGlitterLayer.m_Canvas.m_Renderer.material.SetColor("_BaseColor",
                            colorToApply.m_ColourBase);
                        nail.m_NailGlitterLayer.m_Canvas.m_Renderer.material.SetColor("_OutlineColor",
                            new Color(0f, 0f, 0f, 255f));
                        nail.m_NailGlitterLayer.m_Canvas.CanvasTexture = GenericFunctions.Texture2DToRenderTexture(GetDefaultGlitterTexture(uniqueCanvasInstance));
                    }
                    else if (nail.m_NailGlitterLayer.m_PolishRenderer != null)
                    {
                        nail.m_NailGlitterLayer.m_PolishRenderer.material.shader =
                            Shader.Find("TelraTia/Premul Mask Colouring");
                        nail.m_NailGlitterLayer.m_PolishRenderer.material.SetColor("_HighlightColor",
                            colorToApply.m_ColourHighlight);
                        nail.m_NailGlitterLayer.m_PolishRenderer.material.SetColor("_BaseColor",
                            colorToApply.m_ColourBase);
                        nail.m_NailGlitterLayer.m_PolishRenderer.material.SetColor("_OutlineColor",
                            new Color(0f, 0f, 0f, 255f));
                        nail.m_NailGlitterLayer.m_PolishRenderer.material.mainTexture = GetDefaultGlitterTexture(uniqueCanvasInstance);
                        // Only in this method: when glitter falls back to the polish renderer, the
                        // glitter mask renderer also gets the same shader, colors and glitter
                        // texture.
                        if (nail.m_NailGlitterLayer.m_GlitterMaskRenderer != null)
                        {
                            nail.m_NailGlitterLayer.m_GlitterMaskRenderer.material.shader =
                                Shader.Find("TelraTia/Premul Mask Colouring");
                            nail.m_NailGlitterLayer.m_GlitterMaskRenderer.material.SetColor("_HighlightColor",
                                colorToApply.m_ColourHighlight);
                            nail.m_NailGlitterLayer.m_GlitterMaskRenderer.material.SetColor("_BaseColor",
                                colorToApply.m_ColourBase);
                            nail.m_NailGlitterLayer.m_GlitterMaskRenderer.material.SetColor("_OutlineColor",
                                new Color(0f, 0f, 0f, 255f));
                            nail.m_NailGlitterLayer.m_GlitterMaskRenderer.material.mainTexture = GetDefaultGlitterTexture(uniqueCanvasInstance);
                        }
                    }
                }

                // Patterns
                if (challengeNailData.m_PatternIDs.Length > 0)
                {
                    // The pattern and tip steps match those in ApplyChallengeOnNail, so a tip goal
                    // again replaces a pattern goal on the shared layer.
                    nail.m_NailPatternLayer.UpdatePatternTexture(challengeNailData.m_PatternIDs[0].m_ItemID, GameEnums.ePatternType.PATTERN,false);
                    nail.m_NailPatternLayer.SliderRatio = challengeNailData.m_PatternIDs[0].m_ScaleGoal;
                    nail.m_NailPatternLayer.UpdateScale();
                    if (challengeNailData.m_PatternIDs[0].m_ColorID.Length > 0)
                    {
                        nail.m_NailPatternLayer.UpdateColor(challengeNailData.m_PatternIDs[0].m_ColorID[0],false);
                    }
                }

                // Tips
                if (challengeNailData.m_TipIDs.Length > 0)
                {
                    nail.m_NailPatternLayer.UpdatePatternTexture(challengeNailData.m_TipIDs[0].m_ItemID, GameEnums.ePatternType.TIP,false);
                    nail.m_NailPatternLayer.SliderRatio = challengeNailData.m_TipIDs[0].m_ScaleGoal;
                    nail.m_NailPatternLayer.UpdateYOffset();
                    if (challengeNailData.m_TipIDs[0].m_ColorID.Length > 0)
                    {
                        nail.m_NailPatternLayer.UpdateColor(challengeNailData.m_TipIDs[0].m_ColorID[0],false);
                    }
                }

                if (nailData != null)
                {
                    // Always receives false when nailData is given, because m_IsModified was set
                    // to true above.
                    nail.ShowDefaultNail(!nailData.m_IsModified);
                }

                // Same shape fallback as ApplyChallengeOnNail: an empty or null shape becomes
                // "Nail01".
                if (!string.IsNullOrEmpty(NailShape))
                {
                    nail.SetShape(NailShape);
                }
                else
                {
                    nail.SetShape("Nail01");
                }
            }
        }
    }

    /// <summary>
    /// Always returns the same texture, loaded once from the Resources folder.
    /// instantiateTexture will override this, when True, it returns a copy of that texture.
    /// </summary>
    /// <param name="instantiateTexture"></param>
    /// <returns></returns>
    public Texture2D GetDefaultPolishTexture(bool instantiateTexture = false)
    {
        // Unity's overloaded == also treats a destroyed texture as null, so a destroyed or missing
        // texture triggers a new Resources.Load. If the resource cannot be loaded as a Texture2D,
        // the field stays null and the next call tries again.
        if (m_DefaultPolishTexture == null)
        {
            m_DefaultPolishTexture = Resources.Load(DEFAULT_POLISH_TEXTURE) as Texture2D;
        }
        if (instantiateTexture)
        {
            // Each call with true creates a new Texture2D object; the shared field is not affected
            // by changes to that copy.
            return UnityEngine.Object.Instantiate<Texture2D>(m_DefaultPolishTexture);
        }
        return m_DefaultPolishTexture;
    }

    /// <summary>
    /// Always returns the same texture, loaded once from the Resources folder.
    /// instantiateTexture will override this, when True, it returns a copy of that texture.
    /// </summary>
    /// <param name="instantiateTexture"></param>
    /// <returns></returns>
    public Texture2D GetDefaultGlitterTexture(bool instantiateTexture = false)
    {
        if (m_DefaultGlitterTexture == null)
        {
            // Same lazy load as the polish texture, for the glitter resource path.
            m_DefaultGlitterTexture = Resources.Load(DEFAULT_GLITTER_TEXTURE) as Texture2D;
        }
        if (instantiateTexture)
        {
            return UnityEngine.Object.Instantiate<Texture2D>(m_DefaultGlitterTexture);
        }
        return m_DefaultGlitterTexture;
    }

    /// <summary>
    /// Always returns the same texture, loaded once from the Resources folder.
    /// instantiateTexture will override this, when True, it returns a copy of that texture.
    /// </summary>
    /// <param name="instantiateTexture"></param>
    /// <returns></returns>
    public Texture2D GetDefaultGlitterMaskTexture(bool instantiateTexture = false)
    {
        if (m_DefaultGlitterMaskTexture == null)
        {
            // Same lazy load again, for the glitter mask resource path.
            m_DefaultGlitterMaskTexture = Resources.Load(DEFAULT_GLITTER_MASK_TEXTURE) as Texture2D;
        }
        if (instantiateTexture)
        {
            return UnityEngine.Object.Instantiate<Texture2D>(m_DefaultGlitterMaskTexture);
        }
        return m_DefaultGlitterMaskTexture;
    }
        #region Helpers

        /// <summary>
        ///     Checks if the Challenge has completed all the changes to the composition
        /// </summary>
        /// <param name="allNails">All the nails in the challenge</param>
        /// <returns>If the Level is complete or not</returns>
        private bool AllMatchThisRequirementsMet(Dictionary<GameEnums.eFingerType, Nail> allNails)
    {
        // The hand-wide uniqueness rule is checked first. Then each finger value present in
        // allNails must pass MatchThisRequirementsMet; fingers missing from allNails are skipped
        // instead of failing.
        if (!AreCharactersUnique(allNails))
        {
            return false;
        }
        foreach (GameEnums.eFingerType fingerType in Enum.GetValues(typeof (GameEnums.eFingerType)))
        {
            if (allNails.ContainsKey(fingerType))
            {
                // MatchThisRequirementsMet repeats a uniqueness scan per finger and also applies
                // m_UniqueCharacterMinimum, which AreCharactersUnique does not.
                if (!MatchThisRequirementsMet(allNails, fingerType))
                {
                    return false;
                }
            }
        }

        return true;
    }

    /// <summary>
    /// STYLE_THAT only asks that each whole-hand goal item appear on at least one nail; positions,
    /// scales, colors and fill levels are not compared.
    /// </summary>
    private bool AllStyleThatRequirementsMet(Dictionary<GameEnums.eFingerType, Nail> allNails)
    {
        if (!AreCharactersUnique(allNails))
        {
            return false;
        }
        // Empty whole-hand arrays pass at once. Each presence helper indexes every finger in
        // allNails, so all fingers must be present.
        foreach (ActivityID polishID in m_ChallengeGenericData.m_PolishIDs)
        {
            if (!PolishGlitterPresence(allNails, polishID.m_ItemID))
            {
                return false;
            }
        }
        foreach (ActivityID glitterID in m_ChallengeGenericData.m_GlitterIDs)
        {
            // The "Glitter" suffix is added because glitter is stored on the canvas evaluation
            // under that key, as ApplyChallengeOnNail's forced id shows.
            if (!PolishGlitterPresence(allNails, glitterID.m_ItemID + "Glitter"))
            {
                return false;
            }
        }
        foreach (ActivityID patternID in m_ChallengeGenericData.m_PatternIDs)
        {
            if (!PatternPresence(allNails, patternID.m_ItemID))
            {
                return false;
            }
        }
        foreach (ActivityID charID in m_ChallengeGenericData.m_CharacterIDs)
        {
            if (!CharacterPresence(allNails, charID.m_ItemID))
            {
                return false;
            }
        }
        foreach (ActivityID stickerID in m_ChallengeGenericData.m_StickerIDs)
        {
            if (!StickerPresence(allNails, stickerID.m_ItemID))
            {
                return false;
            }
        }

        return true;
    }

    /// <summary>
    ///     Checks if a given nail has completed all the changes to the composition
    /// </summary>
    /// <param name="fingerType">current finger type</param>
    /// <param name="allNails">All the nails in the challenge Currently</param>
    /// <returns>If the nail is complete or not</returns>
    private bool MatchThisRequirementsMet(Dictionary<GameEnums.eFingerType, Nail> allNails,
        GameEnums.eFingerType fingerType)
    {
        // A finger with no challenge data skips all four checks and is judged only by the
        // uniqueness rule below. The four checks run in order and stop at the first failure; the
        // pattern and sticker checks may snap items as they run.
        if (m_ChallengeNailData.ContainsKey(fingerType))
        {
            if (!PolishGlitterRequirementsMet(allNails, fingerType))
            {
                return false;
            }

            if (!PatternTipRequirementsMet(allNails, fingerType))
            {
                return false;
            }

            if (!CharacterRequirementsMet(allNails, fingerType))
            {
                return false;
            }

            if (!StickerRequirementsMet(allNails, fingerType))
            {
                return false;
            }
        }

        // Collects the name of the first object on each nail's character layer. hasMatch turns on
        // when a name repeats. The finger then fails if there is a repeat, or if fewer names than
        // m_UniqueCharacterMinimum were found and this finger's own first slot is empty. Example:
        // minimum 3, names "A" and "B" on two nails, and this finger's slot null gives 2 < 3 and
        // false.
        if (m_UniqueNailCharacters)
        {
            List<string> charNameCheck = new List<string>();
            bool hasMatch = false;
            foreach (GameEnums.eFingerType fingerCurrentType in Enum.GetValues(typeof (GameEnums.eFingerType)))
            {
                // The name compared is the placed object's own name, not its first child's name as
                // in the presence checks.
                if (allNails.ContainsKey(fingerCurrentType) &&
                    allNails[fingerCurrentType].m_NailCharacterLayer.m_StickersOnNail[0] != null)
                {
                    if (!charNameCheck.Contains(allNails[fingerCurrentType].m_NailCharacterLayer.m_StickersOnNail[0].name))
                    {
                        charNameCheck.Add(allNails[fingerCurrentType].m_NailCharacterLayer.m_StickersOnNail[0].name);
                    }
                    else
                    {
                        // A repeated name is still added, so Count is the number of nails with a
                        // character, not the number of distinct names; hasMatch makes the result
                        // false in that case anyway.
                        charNameCheck.Add(allNails[fingerCurrentType].m_NailCharacterLayer.m_StickersOnNail[0].name);
                        hasMatch = true;
                    }
                }
            }
            if ((charNameCheck.Count < m_UniqueCharacterMinimum &&
                allNails[fingerType].m_NailCharacterLayer.m_StickersOnNail[0] == null) || hasMatch)
            {
                return false;
            }
        }

        return true;
    }

    /// <summary>
    ///     Checks if the characters on the Challenge are unique
    /// </summary>
    /// <param name="allNails">All the nails in the challenge</param>
    /// <returns>If the characters are unique or not</returns>
    private bool AreCharactersUnique(Dictionary<GameEnums.eFingerType, Nail> allNails)
    {
        // When m_UniqueNailCharacters is set, fails at the first name seen on two nails. No
        // minimum count is applied here, and nails with an empty first slot are skipped.
        if (m_UniqueNailCharacters)
        {
            List<string> charNameCheck = new List<string>();
            foreach (GameEnums.eFingerType fingerType in Enum.GetValues(typeof (GameEnums.eFingerType)))
            {
                if (allNails.ContainsKey(fingerType) &&
                    allNails[fingerType].m_NailCharacterLayer.m_StickersOnNail[0] != null)
                {
                    if (!charNameCheck.Contains(allNails[fingerType].m_NailCharacterLayer.m_StickersOnNail[0].name))
                    {
                        charNameCheck.Add(allNails[fingerType].m_NailCharacterLayer.m_StickersOnNail[0].name);
                    }
                    else
                    {
                        return false;
                    }
                }
            }
        }
        return true;
    }

    /// <summary>
    ///     Checks the sticker and Character requirements
    /// </summary>
    /// <param name="activityType">Activity Type of the check</param>
    /// <param name="itemID">Character/Sticker ID</param>
    /// <param name="transform">Transform of the Character/Sticker</param>
    /// <returns>If the Requirement is met or not</returns>
    private bool CheckCharacterStickerRequirement(GameEnums.eNailViewActivity activityType, string itemID,
        Transform transform, GameEnums.eFingerType fingerType)
    {
        // Works on the live hand through PersistantObjectManager's HandController, not on an
        // allNails argument, so its outline bookkeeping and snapping always affect the nail
        // instances held there.
        bool retVal = false;
        ActivityID[] currentCharIDs;
        NailStickersLayer nailStickerLayer;

        if (activityType == GameEnums.eNailViewActivity.CHARACTER)
        {
            currentCharIDs = m_ChallengeNailData[fingerType].m_CharacterIDs;
            nailStickerLayer = PersistantObjectManager.Instance.HandController.NailInstance[fingerType].m_NailCharacterLayer;
        }
        else if (activityType == GameEnums.eNailViewActivity.STICKERS)
        {
            currentCharIDs = m_ChallengeNailData[fingerType].m_StickerIDs;
            nailStickerLayer = PersistantObjectManager.Instance.HandController.NailInstance[fingerType].m_NailStickersLayer;
        }
        else
        {
            Debug.LogError("CheckCharacterStickerRequirement: activityType is not Character or Sticker.");
            return false;
        }

        // Every goal entry whose item id equals itemID is handled, and retVal is true if any of
        // them is within tolerance. Entry index i also picks the i-th outline, so duplicate ids
        // each pair with their own outline.
        for (int i = 0; i < currentCharIDs.Length; i++)
        {
            ActivityID charID = currentCharIDs[i];
            if (charID.m_ItemID == itemID)
            {
                bool inGemGroup = false;
                // Items listed in GameConstants.GEMS skip the position, angle and scale test, but
                // still need a transform to count as met.
                foreach (string gemID in GameConstants.GEMS)
                {
                    if (gemID.Equals(itemID))
                    {
                        inGemGroup = true;
                        break;
                    }
                }

                bool useOutline = false;
                if (nailStickerLayer.m_StickerOutlines.Count > 0)
                {
                    useOutline = true;
                }

                GameObject currentStickerOutline = null;

                if (useOutline)
                {
                    // The i-th key of m_StickerOutlines is taken as this entry's outline, so
                    // outlines must be in the same order as the goal entries. ElementAt throws if
                    // there are fewer outlines than entries.
                    currentStickerOutline = nailStickerLayer.m_StickerOutlines.Keys.ElementAt(i);
                }

                bool withinDelta =
                    transform != null && IsStickerWithinDeltaValues(charID, transform.localPosition.x,
                        transform.localPosition.y,
                        transform.localEulerAngles.z, transform.localScale.x, fingerType);

                // Gems pass through the OR even when the delta test fails; a null transform still
                // fails at the next test.
                withinDelta |= inGemGroup;

                if (transform != null && withinDelta)
                {
                    TransformableController tempController = transform.GetComponent<TransformableController>();
                    retVal = true;
                    // Snapping and bookkeeping happen only when the outline is still unfilled
                    // (count 0) and the object has a TransformableController. A repeat check of an
                    // item already in place returns true without snapping again.
                    if (tempController != null && useOutline &&
                        nailStickerLayer.m_StickerOutlines.ContainsKey(currentStickerOutline)
                        && nailStickerLayer.m_StickerOutlines[currentStickerOutline] == 0)
                    {
                        // The correct-selection sound is played for every item except gems.
                        if (!inGemGroup)
							AudioManager.Instance.PlaySFX("Audio/SFX/NorleRia_Nails_SFX_InGame_CorrectSelection");
                        // Snaps to the goal position, angle and scale while keeping the object's
                        // own z depth; scale z is set to 1.
                        transform.localPosition = new Vector3(charID.m_PositionX, charID.m_PositionY,
                            transform.localPosition.z);
                        transform.localEulerAngles = new Vector3(0, 0, charID.m_Angle);
                        transform.localScale = new Vector3(charID.m_ScaleGoal, charID.m_ScaleGoal, 1);
                        WorldSpaceMask mask = transform.GetComponentInChildren<WorldSpaceMask>();
                        if (mask != null)
                        {
                            // Alpha 0 hides the placed object's mask once it is in place.
                            mask.SetAlpha(0);
                        }
                        if (useOutline)
                        {
                            // m_StickerOutlinePairs maps a placed object to its outline, and
                            // m_StickerOutlines counts objects per outline. Re-pairing moves the
                            // count: an object paired with A (count 1) that now matches B (count
                            // 0) leaves A at 0 and B at 1.
                            if (nailStickerLayer.m_StickerOutlinePairs.ContainsKey(transform.gameObject))
                            {
                                if (
                                    !nailStickerLayer.m_StickerOutlinePairs[transform.gameObject].Equals(
                                        currentStickerOutline))
                                {
                                    nailStickerLayer.m_StickerOutlines[
                                        nailStickerLayer.m_StickerOutlinePairs[transform.gameObject]]--;
                                    nailStickerLayer.m_StickerOutlinePairs[transform.gameObject] = currentStickerOutline;
                                    nailStickerLayer.m_StickerOutlines[currentStickerOutline]++;
                                }
                            }
                            else
                            {
                                nailStickerLayer.m_StickerOutlinePairs.Add(transform.gameObject,
                                    currentStickerOutline);
                                nailStickerLayer.m_StickerOutlines[currentStickerOutline]++;
                            }

                            // The outline's own mask is hidden once it has an object.
                            mask = currentStickerOutline.transform.GetComponentInChildren<WorldSpaceMask>();
                            if (mask != null)
                            {
                                mask.SetAlpha(0);
                            }
                        }
                        // The controller is switched off so the snapped object stays fixed.
                        tempController.m_IsEnabled = false;
                    }
                }
                else
                {
                    // An object out of tolerance that was paired with this entry's outline gets
                    // its mask alpha set to 0.2 and is removed from the pairs, and the outline's
                    // count drops by one. When the count reaches 0 or below, the outline's mask
                    // alpha is set to 0.4.
                    if (useOutline && nailStickerLayer.m_StickerOutlinePairs.ContainsKey(transform.gameObject) &&
                        nailStickerLayer.m_StickerOutlinePairs[transform.gameObject].Equals(currentStickerOutline))
                    {
                        WorldSpaceMask mask = transform.GetComponentInChildren<WorldSpaceMask>();
                        if (mask != null)
                        {
                            mask.SetAlpha(0.2f);
                        }
                        nailStickerLayer.m_StickerOutlines[nailStickerLayer.m_StickerOutlinePairs[transform.gameObject]]--;
                        if (nailStickerLayer.m_StickerOutlines[nailStickerLayer.m_StickerOutlinePairs[transform.gameObject]] <= 0)
                        {
                            mask =
                                nailStickerLayer.m_StickerOutlinePairs[transform.gameObject].transform
                                    .GetComponentInChildren<WorldSpaceMask>();
                            if (mask != null)
                            {
                                mask.SetAlpha(0.4f);
                            }
                        }
                        nailStickerLayer.m_StickerOutlinePairs.Remove(transform.gameObject);
                    }
                }
            }
        }
        return retVal;
    }

    /// <summary>
    ///     Checks if the delta values are within an acceptable range
    /// </summary>
    /// <param name="stickerID">Current Activity ID of the accessory or sticker</param>
    /// <param name="x">player localposition x</param>
    /// <param name="y">player localposition y</param>
    /// <param name="angle">Angle change in localeulerangle</param>
    /// <param name="scale">Change in scale of the transform</param>
    /// <returns>Returns if the requirements for the delta values of the transform are met or not.</returns>
    private bool IsStickerWithinDeltaValues(ActivityID stickerID, float x, float y, float angle, float scale, GameEnums.eFingerType fingerType)
    {
        // Example: goal (10, 20), angle 90, scale 1; placed at (30, 20), angle 100, scale 1.3.
        // xDelta is 20 (not above 25), yDelta is 0, angle difference is 10 (below 30) and
        // scaleDelta is 0.3 (not above 0.5), so the sticker is within tolerance.
        float xDelta = Mathf.Abs(stickerID.m_PositionX - x);
        float yDelta = Mathf.Abs(stickerID.m_PositionY - y);
        // Both angles are cut to int and passed through GenericFunctions.Modulo with 360; the
        // player angle's absolute value is taken first. Mathf.DeltaAngle returns the shortest
        // difference, so 350 and 10 differ by 20, not 340.
        float angleDelta = Mathf.Abs(Mathf.DeltaAngle(GenericFunctions.Modulo((int)stickerID.m_Angle, 360),
                                                    GenericFunctions.Modulo((int)Math.Abs(angle), 360)));
        float scaleDelta = Mathf.Abs(stickerID.m_ScaleGoal - scale);

        // Items listed in STICKER_LINES_OF_SYMMETRY are tried at n rotations of the goal. With n =
        // 4 and goal 0, the loop tests 0, 90, 180 and 270, so a placement at 185 matches the 180
        // candidate with a difference of 5.
        int linesOfSymmetry = 1;

        if (GameConstants.STICKER_LINES_OF_SYMMETRY.ContainsKey(stickerID.m_ItemID))
        {
            linesOfSymmetry = GameConstants.STICKER_LINES_OF_SYMMETRY[stickerID.m_ItemID];
        }

        float lineOfSymmetryAngle = 360f / linesOfSymmetry;

        bool foundMatch = false;

        float stickerIDCheckAngle = stickerID.m_Angle;

        for (int i = 0; i < linesOfSymmetry; i++)
        {
            // The test comes before the angle is advanced, so the n tested candidates are goal + k
            // * 360/n for k from 0 to n-1. The angle computed after the last pass is never tested.
            if (angleDelta < STICKER_ANGLE_DELTA)
            {
                // Found match, leave loop early.
                foundMatch = true;
                break;
            }

            stickerIDCheckAngle += lineOfSymmetryAngle;
            angleDelta =
                Mathf.Abs(Mathf.DeltaAngle(GenericFunctions.Modulo((int)stickerIDCheckAngle, 360), GenericFunctions.Modulo((int)Math.Abs(angle), 360)));
        }
        // All four tests must pass; position and scale fail only when strictly greater than their
        // tolerance, while the angle must already have matched inside the loop.
        if (xDelta > STICKER_POSITION_DELTA || yDelta > STICKER_POSITION_DELTA
                                                      || !foundMatch
                                                      || scaleDelta > STICKER_SCALE_DELTA)
        {
            return false;
        }
        return true;
    }

    /// <summary>
    ///     Checks if the Sticker/Character requirement is met
    /// </summary>
    /// <param name="allNails">All nails currently instantiated by the Challenge</param>
    /// <param name="fingerType">Finger Type</param>
    /// <param name="nailViewActivity">Character/Sticker Activity</param>
    /// <returns>If the requirement was met or not</returns>
    private bool CharacterStickersRequirementsMet(Dictionary<GameEnums.eFingerType, Nail> allNails,
        GameEnums.eFingerType fingerType, GameEnums.eNailViewActivity nailViewActivity)
    {
        // Only CHARACTER and STICKERS are accepted; any other activity logs a warning and counts
        // as not met.
        if (nailViewActivity != GameEnums.eNailViewActivity.CHARACTER &&
            nailViewActivity != GameEnums.eNailViewActivity.STICKERS)
        {
            Debug.LogWarning("CharacterStickersRequirementsMet called, but Activity isn't Character or Stickers");
            return false;
        }
        Dictionary<string, int> characterStickerCounter = new Dictionary<string, int>();
        string currentPreciseCharacterIDName = string.Empty;
        ActivityID[] currentCharIDs = null;
        NailStickersLayer nailStickerLayer = null;

        if (nailViewActivity == GameEnums.eNailViewActivity.CHARACTER)
        {
            currentCharIDs = m_ChallengeNailData[fingerType].m_CharacterIDs;
            nailStickerLayer = allNails[fingerType].m_NailCharacterLayer;
        }
        else if (nailViewActivity == GameEnums.eNailViewActivity.STICKERS)
        {
            currentCharIDs = m_ChallengeNailData[fingerType].m_StickerIDs;
            nailStickerLayer = allNails[fingerType].m_NailStickersLayer;
        }

        // Starts true only when the finger has no goal entries, and is reset for every placed
        // object. So with no goals and nothing placed the check passes, with no goals but one
        // object placed it fails, and with goals and nothing placed it fails.
        bool foundAMatch = currentCharIDs.Length == 0;

        foreach (GameObject currentSticker in nailStickerLayer.m_StickersOnNail)
        {
            foundAMatch = false;
            // Placed objects are identified and counted by their first child's name, the same name
            // the presence checks compare.
            currentPreciseCharacterIDName = currentSticker.transform.GetChild(0).gameObject.name;
            if (!characterStickerCounter.ContainsKey(currentPreciseCharacterIDName))
            {
                characterStickerCounter.Add(currentPreciseCharacterIDName, 1);
            }
            else
            {
                characterStickerCounter[currentPreciseCharacterIDName]++;
            }

            foreach (ActivityID charAndStickerID in currentCharIDs)
            {
                if (currentPreciseCharacterIDName == charAndStickerID.m_ItemID)
                {
                    if (currentSticker != null)
                    {
                        // && binds tighter than ||, so this reads as (character and check fails)
                        // or (sticker and check fails). A placed object whose id is wanted but
                        // whose transform is out of tolerance fails the whole finger. The called
                        // check may also snap it and update outlines.
                        if (nailViewActivity == GameEnums.eNailViewActivity.CHARACTER &&
                            !CheckCharacterRequirement(currentPreciseCharacterIDName, currentSticker.transform,
                                fingerType) ||
                            nailViewActivity == GameEnums.eNailViewActivity.STICKERS &&
                            !CheckStickerRequirement(currentPreciseCharacterIDName, currentSticker.transform, fingerType))
                        {
                            return false;
                        }
                    }
                    foundAMatch = true;
                    break;
                }
            }
            // The first placed object whose id is not among the goal entries stops the scan, and
            // the finger fails below.
            if (!foundAMatch)
            {
                break;
            }
        }
        if (!foundAMatch)
        {
            return false;
        }
        // Goal ids are counted, and each must be placed at least that many times. Goals [s, s, h]
        // pass with two s and one h placed, or with three s and one h, but fail with one s and one
        // h (2 > 1).
        Dictionary<string, int> challengeStickerCounter = new Dictionary<string, int>();
        foreach (ActivityID charAndStickerID in currentCharIDs)
        {
            if (!challengeStickerCounter.ContainsKey(charAndStickerID.m_ItemID))
            {
                challengeStickerCounter.Add(charAndStickerID.m_ItemID, 1);
            }
            else
            {
                challengeStickerCounter[charAndStickerID.m_ItemID]++;
            }
        }
        foreach (string charstickerName in challengeStickerCounter.Keys)
        {
            if (!characterStickerCounter.ContainsKey(charstickerName))
            {
                return false;
            }
            if (challengeStickerCounter[charstickerName] > characterStickerCounter[charstickerName])
            {
                return false;
            }
        }

        // Every outline on the layer must hold at least one object; an outline with count 0 or
        // below fails the finger.
        foreach (int maskCount in nailStickerLayer.m_StickerOutlines.Values)
        {
            if (maskCount <= 0)
            {
                return false;
            }
        }
        return true;
    }

	#endregion Helpers

    #region Data Classes

    /// <summary>
    ///     A single item the challenge asks for, with its goal values
    /// </summary>
    public class ActivityID
    {
        public string m_ItemID;
        public int m_StyleThatValue;
        /// <summary>
        /// Copied from a list in the constructor. An empty array means any color in the pattern and
        /// tip checks; otherwise its colors are extra matches for polish and glitter.
        /// </summary>
        public string[] m_ColorID;
        /// <summary>
        /// Target value written back by snapping: the pattern slider ratio for patterns and tips,
        /// and the uniform local scale for characters and stickers.
        /// </summary>
        public float m_ScaleGoal;
        /// <summary>
        /// Inclusive upper and lower bounds (with m_MinPatternScale) on the pattern layer's slider
        /// ratio.
        /// </summary>
        public float m_MaxPatternScale;
        public float m_MinPatternScale;
        /// <summary>
        /// Goal local position and z angle for characters and stickers, used when placing goal
        /// items, when snapping, and as the centre of the delta tolerances.
        /// </summary>
        public float m_PositionX;
        public float m_PositionY;
        public float m_Angle;

        public ActivityID(string itemID, int styleThatValue, List<string> colorID, float scaleGoal,
            float maxPatternScale, float minPatternScale, float positionX, float positionY, float angle)
        {
            m_ItemID = itemID;
            m_StyleThatValue = styleThatValue;
            // colorID must not be null; an empty list gives an empty array, which the checks treat
            // as "any color" or "no color matches".
            m_ColorID = colorID.ToArray();
            m_ScaleGoal = scaleGoal;
            m_MaxPatternScale = maxPatternScale;
            m_MinPatternScale = minPatternScale;
            m_PositionX = positionX;
            m_PositionY = positionY;
            m_Angle = angle;
        }
    }

    /// <summary>
    ///     All items the challenge asks for on a nail, grouped by activity
    /// </summary>
    public class ChallengeData
    {
        public int m_ValueRequirement;
        /// <summary>
        /// Each array is iterated and its Length read, so a null array throws where it is used. An
        /// empty array means nothing is required for that activity. The apply methods use only
        /// element 0 of the polish, glitter, pattern and tip arrays.
        /// </summary>
        public ActivityID[] m_PolishIDs;
        public ActivityID[] m_GlitterIDs;
        public ActivityID[] m_PatternIDs;
        public ActivityID[] m_TipIDs;
        public ActivityID[] m_CharacterIDs;
        public ActivityID[] m_StickerIDs;

        public ChallengeData(int nailValueRequirement, ActivityID[] polishIDs, ActivityID[] glitterIDs,
            ActivityID[] patternIDs, ActivityID[] tipIDs, ActivityID[] characterIDs, ActivityID[] stickerIDs)
        {
            // The arrays are stored by reference; changes to them after construction are seen by
            // every check.
            m_ValueRequirement = nailValueRequirement;
            m_PolishIDs = polishIDs;
            m_GlitterIDs = glitterIDs;
            m_PatternIDs = patternIDs;
            m_TipIDs = tipIDs;
            m_CharacterIDs = characterIDs;
            m_StickerIDs = stickerIDs;
        }

        /// <summary>
        ///     Checks if the idea in question is in the target idea
        /// </summary>
        /// <param name="itemID">The current item to check</param>
        /// <param name="activityID">Array of item ids to compare</param>
        /// <returns>If the item is true or not</returns>
        public bool ActivityIDContains(string itemID, ActivityID[] activityID)
        {
            // Ordinal string equality on item ids only; the first match returns true, and an empty
            // array returns false.
            foreach (ActivityID id in activityID)
            {
                if (id.m_ItemID == itemID)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        ///     Checks if the colour is one of the colours of the target ids
        /// </summary>
        /// <param name="colorID">The colour to check</param>
        /// <param name="activityID">Array of item ids to compare</param>
        /// <returns>If the colour was found or not</returns>
        public bool ColorActivityIDContains(string colorID, ActivityID[] activityID)
        {
            foreach (ActivityID id in activityID)
            {
                // Uses LINQ Contains on each entry's color list; an entry with an empty list never
                // matches.
                if (id.m_ColorID.Contains(colorID))
                {
                    return true;
                }
            }
            return false;
        }
    }

    #endregion
}
