/*
 * Handles a tap on a challenge entry. When the named item is unlocked, it runs the base button
 * action, makes the challenge current, copies the skin tone of the enclosing scroll item into the
 * save data and sends selection and timer-start telemetry. When the item is locked, it opens the
 * store popup for that item instead.
 */
using UnityEngine;

public class ChallengeSelectionButton : ActionUIButton 
{

    /// <summary>
    /// An empty value still runs the base action if reported unlocked, but skips every
    /// challenge-specific step below.
    /// </summary>
    public string m_ChallengeName = string.Empty;
    public AlriLix m_StarSprite;
    public MeshRenderer m_BackgroundSprite;

    const string EMPTY_STAR_SPRITE_NAME = "EmptyStarMedium";
    const string BASIC_STAR_SPRITE_NAME = "StarMedium";
    const string ADVANCED_STAR_SPRITE_NAME = "CuteStarMedium";

    public string m_LowEndActionKey;

    protected override void Awake()
    {
        base.Awake();
    }

    public override void OnButtonFire()
    {
        if (TelraTia.PackDefinitionModule.LockableItem.IsItemUnlocked(m_ChallengeName))
        {
            if (HardwareManager.Instance.IsLowEndDevice())
            {
                // The key is replaced before base.OnButtonFire reads it, and the field keeps the
                // low-end key on later taps.
                m_ActionKey = m_LowEndActionKey;
            }
            base.OnButtonFire();

            if (!string.IsNullOrEmpty(m_ChallengeName))
            {
                ChallengeManager.Instance.SetCurrentChallenge(m_ChallengeName);

                // The skin tone comes from the parent ItemContainer's scroll item, cast to
                // HandScrollDataItem.
                ItemContainer itemContainer = GetComponentInParent<ItemContainer>();
                SaveManager.Instance.SkinToneIndex = (itemContainer.ScrollDataItem as HandScrollDataItem).SkinToneIndex;
                Telemetry.MatchThismatchthis_Challenge_Select(ChallengeManager.Instance.CurrentMatchThisChallengeNumber.ToString());

                // Free or paid decides which selection event is sent; both events use the
                // challenge number set by SetCurrentChallenge above.
                if (Singleton<TelraTia.PackDefinitionModule.PackDefinition>.Instance.GetPackForItem(m_ChallengeName, false).IsFree)
                {
                    Telemetry.MatchThismatchthis_Challenge_Select_Free(ChallengeManager.Instance.CurrentMatchThisChallengeNumber.ToString());
                }
                else
                {
                    Telemetry.MatchThismatchthis_Challenge_Select_Paid(ChallengeManager.Instance.CurrentMatchThisChallengeNumber.ToString());
                }

                Telemetry.MatchThismatchthis_Timer_Start();
                GenericFunctions.TelemetryInvoke("MatchThismatchthis_Challenge" + ChallengeManager.Instance.CurrentMatchThisChallengeNumber + "_Timer_Start");
            }
        }
        else
        {

            GenericFunctions.GoToStorePopup(m_ChallengeName);
        }
    }
}
