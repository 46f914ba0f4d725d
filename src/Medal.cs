/*
 * Shows a medal sprite chosen from the player's title, plays a scale-up payoff animation with a
 * jingle, and queues congratulation voice-overs for designer titles. Start caches the
 * ActionUIButton on the same object, which SetSpritesByPlayerTitle and IsMedalActive then use, so
 * they rely on Start having run. The payoff coroutine scales up, waits, scales back, waits, then
 * invokes the optional callback.
 */
using UnityEngine;
using System.Collections;
using TelraTia.UnityIAP;

public class Medal : MonoBehaviour
{
	public bool m_IsChallengeSelectionMedal = false;
	public AlriLix m_StarSprite;
	public bool m_IsButtonEnabled = false;
	
	private ActionUIButton m_MedalButton;
	
	/// <summary>
	/// Scale targets apply to x and y only; z stays 1.
	/// </summary>
	private const float PAYOFF_MAX_SIZE = 1.5f;
	private const float PAYOFF_MAX_TIME = 0.75f;
	
	private const float PAYOFF_FINAL_SIZE = 1f;
	private const float PAYOFF_FINAL_TIME = 0.4f;
		    
    public static readonly string[] m_StarSprites = { "Medal1", "Medal2", "Medal3", "Medal4", "Medal5", 
													  "Medal6", "Medal7", "Medal8", "Medal9", "Medal10",
													  "Medal11", "Medal12", "Medal13" };

    public bool IsMedalActive
	{
        get
		{
            return (m_MedalButton.m_IsEnabled);
        }
    }

    public void Start()
    {
		m_MedalButton = GetComponent<ActionUIButton>();
    }

    public void SetSpritesByPlayerTitle(GameEnums.ePlayerTitle playerTitle)
    {
        if (ChallengeManager.Instance.NumberOfStarsEarned > 0)
        {
			// Counts from the end of the enum: with 5 values, a title whose value is 0 gives index
			// 4 and value 4 gives 0; the modulo below wraps it into the 13 sprite names.
			int index = System.Enum.GetValues(typeof(GameEnums.ePlayerTitle)).Length - 1 - (int)playerTitle;
            // A challenge-selection medal shows its star only after more than one star is earned
            // or once the MATCH_THIS title payoff has played; other medals show it whenever any
            // star is earned.
            bool activate = !m_IsChallengeSelectionMedal || ChallengeManager.Instance.NumberOfStarsEarned>1 || ChallengeManager.Instance.HasPlayerTitlePayoffPlayed(GameEnums.eActivityId.MATCH_THIS.ToString() + "_");

			m_StarSprite.gameObject.SetActive(activate);
            string starImageName = m_StarSprites[index % m_StarSprites.Length];
			m_StarSprite.SwitchSprite(starImageName);
			// The button state is changed only when m_IsButtonEnabled is set, so other medals'
			// buttons are left as they are.
			if (m_MedalButton != null && m_IsButtonEnabled)
			{
				m_MedalButton.SetEnabled(true);
			}
		}
		else
		{
			m_StarSprite.gameObject.SetActive(false);
			if (m_MedalButton != null && m_IsButtonEnabled)
			{
				m_MedalButton.SetEnabled(false);
			}
		}
    }
	
	public void PlayMedalPayoffAnimation(System.Action callback = null)
	{
		AudioManager.Instance.PlayJingle("Audio/SFX/NorleRia_Nails_Jingle_Menu_NewDesignerTitle");
		
		StartCoroutine(PlayPayoffAnimation(callback));
	}

	public void PlayDesignerTitleVO()
	{
		VOController.Instance.DelayBetweenVOs = 0.5f;
		// Saving the final-payoff state before queuing means the all-complete voice-over and
		// jingle play once; later calls take the ordinary branch.
		if ((ChallengeManager.Instance.GetPlayerTitle() == GameEnums.ePlayerTitle.GLAMOUR_QUEEN) 
		    && (!ChallengeManager.Instance.HasFinalMedalPayoffPlayed()))
		{
			ChallengeManager.Instance.SaveFinalMedalPayoffState(true);
			VOController.Instance.PlayVO(new VOController.sVOInfo("Challenge_Congratulations"));
			VOController.Instance.PlayVO(new VOController.sVOInfo("Challenge_AllComplete", true, false));
			AudioManager.Instance.PlayJingle("Audio/SFX/NorleRia_Nails_Jingle_AllChallengesComplete");
		}
		else
		{
			VOController.Instance.PlayVO(new VOController.sVOInfo("Challenge_Congratulations"));
			VOController.Instance.PlayVO(new VOController.sVOInfo(VOConstants.Challenge_DesignerTitle_TitleToVO[ChallengeManager.Instance.GetPlayerTitle()], true, false));
		}
	}
	
	private IEnumerator PlayPayoffAnimation(System.Action callback = null)
	{
		Vector3 payoffMaxSize = new Vector3(PAYOFF_MAX_SIZE, PAYOFF_MAX_SIZE, 1f);
		Vector3 payoffFinalSize = new Vector3(PAYOFF_FINAL_SIZE, PAYOFF_FINAL_SIZE, 1f);
		
		iTween.ScaleTo(gameObject, payoffMaxSize, PAYOFF_MAX_TIME);
		
		// Each wait matches its tween's duration, so the callback runs only after the final scale
		// has finished.
		yield return new WaitForSeconds(PAYOFF_MAX_TIME);
		
		iTween.ScaleTo(gameObject, payoffFinalSize, PAYOFF_FINAL_TIME);
		
		yield return new WaitForSeconds(PAYOFF_FINAL_TIME);
		
		if (callback != null)
		{
			callback();
		}
	}
}
