/*
 * In match-this mode, fills the polish canvas when its evaluation's highest value is below 1.5 and
 * the challenge's polish check passes, then runs the base action at the end of the frame. The
 * canvas is taken from the glitter layer and must have m_Evaluation set. In other modes the base
 * action runs at once.
 */
using UnityEngine;
using System.Collections;

public class PolishHandViewButton : HandViewButton 
{
	public override void OnButtonFire()
	{
		if( PersistantObjectManager.Instance.GameMode == GameEnums.eActivityId.MATCH_THIS )
		{
			GlitterCanvas canvas = PersistantObjectManager.Instance.HandController.CurrentNailInstance.m_NailGlitterLayer.m_Canvas as GlitterCanvas;
			if( canvas != null )
			{
				if (canvas.m_Evaluation.GetHighestPointValue().Value < 1.5f && 
					ChallengeManager.Instance.CheckPolishRequirement(PersistantObjectManager.Instance.HandController.NailInstance,
																		PersistantObjectManager.Instance.HandController.CurrentNailType) )
				{
					PersistantObjectManager.Instance.HandController.FillCanvas(GameEnums.eNailViewActivity.POLISH);
				}
			}
			StartCoroutine(TriggerActionEndOfFrame());
		}
		else
		{
			base.OnButtonFire();
		}
		
	}

	/// <summary>
	/// Waits until the end of the current frame before running the base action.
	/// </summary>
	private IEnumerator TriggerActionEndOfFrame()
	{
		yield return( new WaitForEndOfFrame() );
		base.OnButtonFire();
	}
}
