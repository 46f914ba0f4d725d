/*
 * Match This version of the challenge picker. It supplies the Match This explanation VOs, and once
 * the base view has built the hand items it gives each hand a skin tone. The saved tone is used
 * for all hands when present; otherwise tones are random but chosen so neighbouring hands differ
 * and the last differs from the first. Every finger anchor of a challenge item gets a whole-hand
 * sprite from the nails atlas, the challenge styling on a nail already in the prefab, or a nail
 * prefab generated per finger type.
 */
using UnityEngine;
using System.Collections.Generic;

public class MatchThisView : ChallengeSelectionView 
{
	public Camera m_RenderCamera;
	public AlriLixAtlasData m_NailsAtlasData;
	protected Vector3 m_ChallengeSelectionNailScale = new Vector3(0.1f, 0.1f, 1f);
	
	protected override void Start() 
	{
		// Assigned at Start; the base view plays explanation VOs only when this array is set and
		// non-empty.
		m_SelectChallengeVOs = VOConstants.MatchThis_SelectChallenge_ExplanationAll;
		base.Start();
	}

	#region FlowerControllerView Functions
	public override void OnViewLoaded(Dictionary<string, object> parameters)
	{
		base.OnViewLoaded(parameters);
		// Runs after the base has built and fed the scroll items that this colours.
		UpdateSkinTones();
	}
	#endregion // FlowerControllerView Functions

	#region Skin tone
	public void UpdateSkinTones()
	{
		List<ScrollDataItem> handScrollDataItems = m_ScrollItemController.m_InitialScrollData.m_ComponentList;
		if (SaveManager.Instance.ContainsKey("SaveKeySkinTone"))
		{
			// The single saved tone, with 0 as fallback, goes to every hand.
			int skinTone = SaveManager.Instance.Load("SaveKeySkinTone", 0);
			
			for (int i = 0; i < handScrollDataItems.Count; ++i)
			{
				HandScrollDataItem handScrollDataItem = handScrollDataItems[i] as HandScrollDataItem;
				handScrollDataItem.SetSkinTone(skinTone);
			}
		}
		else
		{
			// No saved skin tone. Generate randomly.
			List<int> skinToneAvailable = new List<int>();
			// Random tones are not saved here, so they can differ on the next load.
			int firstSkinTone = -1;
			int prevSkinTone = -1;

			// With 3 tones and 4 hands: pick 1 from {0,1,2}, then 2 from {0,2}, then 0 from {0}.
			// For the last hand the empty pool refills with tones other than 0, minus the first
			// tone 1, leaving {2}, so the tones run 1, 2, 0, 2.
			for (int i = 0; i < handScrollDataItems.Count; ++i)
			{
				// Eliminate the first from the last and the last from the first.
				if (i == handScrollDataItems.Count - 1)
				{
					// For the last hand the first hand's tone is dropped, so the last and first
					// hands differ.
					skinToneAvailable.Remove(firstSkinTone);
				}
				
				if (skinToneAvailable.Count <= 0)
				{
					// An exhausted pool refills with every tone except the one just used, so a
					// refill never repeats the previous hand.
					for (int j = 0; j < GameConstants.SKIN_COLORS.Length; j++)
					{
						if (j != prevSkinTone)
						{
							skinToneAvailable.Add(j);
						}
					}
					
					// Eliminate the first from the last and the last from the first.
					if (i == handScrollDataItems.Count - 1)
					{
						skinToneAvailable.Remove(firstSkinTone);
					}            
				}

				HandScrollDataItem handScrollDataItem = handScrollDataItems[i] as HandScrollDataItem;
				prevSkinTone = skinToneAvailable[UnityEngine.Random.Range(0, skinToneAvailable.Count)];
				
				if (i == 0)
				{
					firstSkinTone = prevSkinTone;
				}
				
				handScrollDataItem.SetSkinTone(prevSkinTone);
				// Removing the picked tone means no tone repeats until the pool is exhausted.
				skinToneAvailable.Remove(prevSkinTone);
			}
		}
	}
	#endregion

	#region ChallengeSelectionView Functions
	protected override void OnChallengeLoaded(Challenge challenge, HandScrollDataItem handScrollDataItem)
	{
		base.OnChallengeLoaded(challenge, handScrollDataItem);

		for (int i = 0; i < handScrollDataItem.m_Anchors.Length; ++i)
		{
			// The finger for anchor i is the i-th value Enum.GetValues returns for eFingerType, so
			// anchors must be ordered like those values.
			GameEnums.eFingerType fingerType = (GameEnums.eFingerType)System.Enum.GetValues(typeof(GameEnums.eFingerType)).GetValue(i);
			Nail nail = handScrollDataItem.m_Anchors[i].GetComponentInChildren<Nail>();

			// With an atlas and a nails texture the whole hand becomes one sprite named after the
			// challenge; the same switch is repeated on each anchor pass.
			if (handScrollDataItem.m_NailsTexture != null && m_NailsAtlasData != null)
			{
				handScrollDataItem.m_NailAnchors.SetActive(false);
				handScrollDataItem.m_NailsTexture.gameObject.SetActive(true);
				handScrollDataItem.m_NailsTexture.SwitchCollectionAndSprite(m_NailsAtlasData, challenge.ChallengeName);
			}
			else
			{
				if (nail != null)
				{
					// A nail already in the item prefab receives the challenge's polish and
					// pattern.
					challenge.ApplyChallengePolishAndPatternOnNail(nail, null, fingerType, false);
				}
				else
				{
					// With no prefab for the challenge nail, generate a default one.
					GenerateNail(challenge, handScrollDataItem.m_Anchors[i], fingerType);
				}
			}
		}
	}
	#endregion // ChallengeSelectionView Functions

	#region Misc
	private void GenerateNail(Challenge challenge, Transform nailAnchor, GameEnums.eFingerType fingerType)
	{
		// Default nails are looked up by finger type name in the same folder as the challenge
		// previews; if none is found, the anchor stays empty.
		GameObject nailPrefab = Resources.Load("Prefabs/Challenges/PreviewWindows/Nails/" + fingerType.ToString()) as GameObject;
		
		if (nailPrefab != null)
		{
			GameObject instantiatedNail = Object.Instantiate(nailPrefab) as GameObject;
			instantiatedNail.transform.parent = nailAnchor;
			instantiatedNail.transform.localPosition = Vector3.zero;
			instantiatedNail.transform.localRotation = Quaternion.identity;
			// m_ChallengeSelectionNailScale shrinks the nail to 0.1 in x and y for the preview.
			instantiatedNail.transform.localScale = m_ChallengeSelectionNailScale;
			
			Nail nail = instantiatedNail.GetComponent<Nail>();
			if (nail != null)
			{
				challenge.ApplyChallengeOnNail(nail, null, fingerType, false);
				
				Transform[] transforms = nail.gameObject.GetComponentsInChildren<Transform>();
				foreach (Transform t in transforms)
				{
					// GetComponentsInChildren includes the nail itself, so its whole hierarchy
					// moves to the "UI" layer.
					t.gameObject.layer = LayerMask.NameToLayer("UI");
				}
			}
		}
	}
	#endregion // Misc
}
