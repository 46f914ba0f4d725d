/*
 * A lazily created singleton that loads challenge definitions from an XML text resource when it is
 * constructed and keeps them in one list. The loader parses the resource with SecurityParser,
 * turns each hand and nail element into Challenge.ActivityID lists wrapped in ChallengeData, and
 * builds Challenge objects from them. One challenge at a time can be selected. Every requirement
 * and payoff query is forwarded to that selected challenge and returns false, or does nothing,
 * until SetCurrentChallenge names an existing one. The player title comes from the star count
 * compared against configuration thresholds, and the title and final medal payoff flags are stored
 * through SaveManager.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using GameEnums;
using System.Linq;
using System.Security;
using Mono.Xml;

public class ChallengeManager
{
	/// <summary>
	/// The first access runs the private constructor, which loads and parses every challenge
	/// synchronously from Resources.
	/// </summary>
	public static ChallengeManager Instance
	{
		get
		{
			if(m_Instance == null)
			{
				m_Instance = new ChallengeManager();
			}
			return m_Instance;
		}
	}
	/// <summary>
	/// Returns the manager's own list rather than a copy, so any change a caller makes to it
	/// changes the manager's data.
	/// </summary>
	public List<Challenge> Challenges
	{
		get
		{
			return m_Challenges;
		}
	}
	/// <summary>
	/// Builds a new filtered list on each call, keeping the order of the loaded challenges.
	/// </summary>
	public List<Challenge> MatchThisChallenges
	{
		get
		{
			return m_Challenges.Where(challenge => challenge.ChallengeGameMode == eActivityId.MATCH_THIS).ToList();
		}
	}
	public List<Challenge> StyleThatChallenges
	{
		get
		{
			return m_Challenges.Where(challenge => challenge.ChallengeGameMode == eActivityId.STYLE_THAT).ToList();
		}
	}
	public Challenge CurrentChallenge
	{
		get
		{
			return m_CurrentChallenge;
		}
	}
	/// <summary>
	/// A 1-based position within MatchThisChallenges, for example 3 for the third one; it is 0 when
	/// no challenge is selected or the selected one is not MatchThis.
	/// </summary>
	public int CurrentMatchThisChallengeNumber
	{
		get
		{
			List<Challenge> allMatchThisChallenges = MatchThisChallenges;
			if(allMatchThisChallenges.Contains(CurrentChallenge))
			{
				return allMatchThisChallenges.IndexOf(CurrentChallenge) + 1;
			}
			else
			{
				return 0;
			}
		}
	}
	
	/// <summary>
	/// BASIC and ADVANCED each add one star and any other state adds none, so two BASIC challenges
	/// and one ADVANCED challenge give 3.
	/// </summary>
	public int NumberOfStarsEarned
	{
		get
		{
			int starCount = 0;
			foreach(Challenge challenge in m_Challenges)
			{
				if(challenge.CompletionState == Challenge.eCompletionState.BASIC)
				{
					starCount++;
				}
				else if(challenge.CompletionState == Challenge.eCompletionState.ADVANCED)
				{
					starCount++;
				}
			}
			return starCount;
		}
	}

	/// <summary>
	/// An unknown name stores null, so every later check returns false until a valid name is set.
	/// </summary>
	public void SetCurrentChallenge(string challengeName)
	{
		m_CurrentChallenge = GetChallenge(challengeName);
	}
	/// <summary>
	/// Uses a case-sensitive ordinal comparison and returns the first match, or null when no
	/// challenge has that name.
	/// </summary>
	public Challenge GetChallenge(string challengeName)
	{
		for (int i = 0; i < m_Challenges.Count; i++)
		{
			if (m_Challenges[i].ChallengeName.Equals(challengeName))
			{
				return m_Challenges[i];
			}
		}
		return null;
	}
	public void ResetCurrentChallenge()
	{
		m_CurrentChallenge = null;
	}
	/// <summary>
	/// Walks the ePlayerTitle values as integers 0 to count-1 and returns the first title whose
	/// configured threshold is at or below the star count. The threshold is read under the title's
	/// enum name, and a missing key counts as 0, which always matches. With thresholds 10, 5 and 0
	/// and 7 stars, the title at index 1 is returned. The last title is returned only if no
	/// threshold matches.
	/// </summary>
	public ePlayerTitle GetPlayerTitle()
	{
		int challengeStarCount = NumberOfStarsEarned;
		int numPlayerTitles = System.Enum.GetValues(typeof(ePlayerTitle)).Length;
		for(int i = 0; i < numPlayerTitles; i++)
		{
			if(challengeStarCount >= ConfigurationManager.Instance.GetIntValue(((ePlayerTitle)i).ToString(), 0))
			{
				return (ePlayerTitle)i;
			}
		}
		return (ePlayerTitle)(numPlayerTitles - 1);
	}
	public string GetPlayerTitleLocalizedKey()
	{
		return GetPlayerTitle().ToString();
	}
	/// <summary>
	/// Produces the localized title text, a space, and then the localized designer tag text.
	/// </summary>
	public string GetLocalizedPlayerTitle()
	{
		string designerStringKey = LocalizationManager.Instance.GetLocalizedString(TITLE_TAG_LOCALIZATION_KEY);
		string playerTitleKey = LocalizationManager.Instance.GetLocalizedString(GetPlayerTitleLocalizedKey());
		return playerTitleKey + " " + designerStringKey;
	}
	public bool CheckPatternRequirement(string colorID, eFingerType fingerType)
	{
		if(m_CurrentChallenge != null)
		{
			return m_CurrentChallenge.CheckPatternTipRequirement(colorID, fingerType);
		}
		else
		{
			return false;
		}
	}
	public bool CheckPatternRequirement(float scale, eFingerType fingerType)
	{
		if(m_CurrentChallenge != null)
		{
			return m_CurrentChallenge.CheckPatternTipRequirement(scale, fingerType);
		}
		else
		{
			return false;
		}
	}
	public bool CheckPolishRequirement(Dictionary<eFingerType, Nail> allNails, eFingerType fingerType)
	{
		if(m_CurrentChallenge != null)
		{
			return m_CurrentChallenge.PolishGlitterRequirementsMet(allNails, fingerType);
		}
		else
		{
			return false;
		}
	}
	public bool CheckCharacterRequirement(string itemID, Transform characterTransform, eFingerType fingerType)
	{
		if(m_CurrentChallenge != null)
		{
			return m_CurrentChallenge.CheckCharacterRequirement(itemID, characterTransform, fingerType);
		}
		else
		{
			return false;
		}
	}
	public bool CheckStickerRequirement(string itemID, Transform stickerTransform, eFingerType fingerType)
	{
		if(m_CurrentChallenge != null)
		{
			return m_CurrentChallenge.CheckStickerRequirement(itemID, stickerTransform, fingerType);
		}
		else
		{
			return false;
		}
	}
	/// <summary>
	/// GLITTER and POLISH share one check, and PATTERNS and TIP share another. Any other activity
	/// logs a warning and returns false.
	/// </summary>
	public bool CheckActivityRequirementsMet(eNailViewActivity nailActivity, Dictionary<eFingerType, Nail> allNails, eFingerType fingerType)
	{
		switch(nailActivity)
		{
			case eNailViewActivity.GLITTER:
			{
				return PolishGlitterRequirementsMet(allNails, fingerType);
			}
			case eNailViewActivity.POLISH:
			{
				return PolishGlitterRequirementsMet(allNails, fingerType);
			}
			case eNailViewActivity.PATTERNS:
			{
				return PatternTipRequirementsMet(allNails, fingerType);
			}
			case eNailViewActivity.TIP:
			{
				return PatternTipRequirementsMet(allNails, fingerType);
			}
			case eNailViewActivity.CHARACTER:
			{
				return CharacterRequirementsMet(allNails, fingerType);
			}
			case eNailViewActivity.STICKERS:
			{
				return StickerRequirementsMet(allNails, fingerType);
			}
			default:
			{
				Debug.LogWarning("No activity specified in CheckActivityRequirements call.");
				return false;
			}
		}
	}
	public bool CheckRequirement(string itemID, eNailViewActivity nailActivityType, eFingerType fingerType)
	{
		if(m_CurrentChallenge != null)
		{
			return m_CurrentChallenge.CheckRequirement(itemID, nailActivityType, fingerType);
		}
		else
		{
			return false;
		}
	}
	public bool CheckRequirement(string itemID, eNailViewActivity nailActivityType)
	{
		if(m_CurrentChallenge != null)
		{
			return m_CurrentChallenge.CheckRequirement(itemID, nailActivityType);
		}
		else
		{
			return false;
		}
	}
	public bool CheckNailRequirementsMet(Dictionary<eFingerType, Nail> allNails, eFingerType fingerType)
	{
		if(m_CurrentChallenge != null)
		{
			return m_CurrentChallenge.CheckNailRequirementsMet(allNails, fingerType);
		}
		else
		{
			return false;
		}
	}
	
	public bool CheckAllNailRequirementsMet(Dictionary<eFingerType, Nail> allNails, eActivityId gameMode)
	{
		if(m_CurrentChallenge != null)
		{
			return m_CurrentChallenge.CheckAllNailRequirementsMet(allNails, gameMode);
		}
		else
		{
			return false;
		}
	}
	
	/// <summary>
	/// The key is the challenge name, the finger name and the activity name joined with no
	/// separator. An existing entry is overwritten. The flag lives in the current challenge's
	/// dictionary and is not passed to SaveManager here.
	/// </summary>
	public void SaveActivityPayoff(eFingerType nail, eNailViewActivity nailActivity, bool payoffPlayed = true)
	{
		if(m_CurrentChallenge != null)
		{
			if(!m_CurrentChallenge.m_ChallengeActivityHeartData.ContainsKey(m_CurrentChallenge.ChallengeName + nail.ToString() + nailActivity.ToString()))
			{
				m_CurrentChallenge.m_ChallengeActivityHeartData.Add(m_CurrentChallenge.ChallengeName + nail.ToString() + nailActivity.ToString(), payoffPlayed);
			}
			else
			{
				m_CurrentChallenge.m_ChallengeActivityHeartData[m_CurrentChallenge.ChallengeName + nail.ToString() + nailActivity.ToString()] = payoffPlayed;
			}
		}
	}
	public void ResetActivityPayoffInformation()
	{
		if(m_CurrentChallenge != null)
		{
			m_CurrentChallenge.m_ChallengeActivityHeartData.Clear();
		}
	}
	/// <summary>
	/// On a lookup miss this query also stores a false entry for the key, so it changes the
	/// dictionary as a side effect.
	/// </summary>
	public bool HasActivityPayoffPlayed(eFingerType nail, eNailViewActivity nailActivity)
	{
		if(m_CurrentChallenge != null)
		{
			if(!m_CurrentChallenge.m_ChallengeActivityHeartData.ContainsKey(m_CurrentChallenge.ChallengeName + nail.ToString() + nailActivity.ToString()))
			{
				m_CurrentChallenge.m_ChallengeActivityHeartData.Add(m_CurrentChallenge.ChallengeName + nail.ToString() + nailActivity.ToString(), false);
			}
			return m_CurrentChallenge.m_ChallengeActivityHeartData[m_CurrentChallenge.ChallengeName + nail.ToString() + nailActivity.ToString()];
		}
		else
		{
			return false;
		}
	}

	/// <summary>
	/// The current title is part of the key, so reaching a new title gives a fresh key whose flag
	/// reads false until it is saved. The parameterless Save call follows each write.
	/// </summary>
	public void SavePlayerTitlePayoffState(string location, bool payoffPlayed = true)
	{
		SaveManager.Instance.Save(TITLE_PAYOFF_STATE_SAVE_NAME + location + GetPlayerTitleLocalizedKey(), payoffPlayed);
		SaveManager.Instance.Save();
	}
	/// <summary>
	/// Defaults to false when nothing has been stored for this location and title.
	/// </summary>
	public bool HasPlayerTitlePayoffPlayed(string location)
	{
		return SaveManager.Instance.Load<bool>(TITLE_PAYOFF_STATE_SAVE_NAME + location + GetPlayerTitleLocalizedKey(), false);
	}
	
	public void SaveFinalMedalPayoffState(bool payoffPlayed = true)
	{
		SaveManager.Instance.Save(FINAL_PAYOFF_STATE_SAVE_NAME, payoffPlayed);
		SaveManager.Instance.Save();
	}
	public bool HasFinalMedalPayoffPlayed()
	{
		return SaveManager.Instance.Load<bool>(FINAL_PAYOFF_STATE_SAVE_NAME, false);
	}
	
	/// <summary>
	/// The private helpers below repeat the null check on the current challenge so that
	/// CheckActivityRequirementsMet can call them directly.
	/// </summary>
	private bool PolishGlitterRequirementsMet(Dictionary<eFingerType, Nail> allNails, eFingerType fingerType)
	{
		if(m_CurrentChallenge != null)
		{
			return m_CurrentChallenge.PolishGlitterRequirementsMet(allNails, fingerType);
		}
		else
		{
			return false;
		}
	}
	private bool PatternTipRequirementsMet(Dictionary<eFingerType, Nail> allNails, eFingerType fingerType)
	{
		if(m_CurrentChallenge != null)
		{
			return m_CurrentChallenge.PatternTipRequirementsMet(allNails, fingerType);
		}
		else
		{
			return false;
		}
	}
	private bool CharacterRequirementsMet(Dictionary<eFingerType, Nail> allNails, eFingerType fingerType)
	{
		if(m_CurrentChallenge != null)
		{
			return m_CurrentChallenge.CharacterRequirementsMet(allNails, fingerType);
		}
		else
		{
			return false;
		}
	}
	private bool StickerRequirementsMet(Dictionary<eFingerType, Nail> allNails, eFingerType fingerType)
	{
		if(m_CurrentChallenge != null)
		{
			return m_CurrentChallenge.StickerRequirementsMet(allNails, fingerType);
		}
		else
		{
			return false;
		}
	}
	
	/// <summary>
	/// Clearing first stops a repeated load from adding duplicates. Only the MatchThis resource is
	/// loaded here.
	/// </summary>
	private void LoadAllChallenges() 
	{
		m_Challenges.Clear();
		LoadChallenge(MATCH_THIS_XML_PATH);
	}

	private void LoadChallenge(string xmlPath) 
	{
		
		TextAsset challengesXML = Resources.Load(xmlPath) as TextAsset;
		// A missing resource logs an error and leaves the challenge list as it is.
		if (challengesXML == null) 
		{
			Debug.LogError("ChallengeManager, LoadChallenge: The path: " + xmlPath + " for challenge XML doesn't exist.");
			return ;
		}
		
		SecurityParser parser = new SecurityParser();
		parser.LoadXml(challengesXML.text);
		SecurityElement XMLGraph = parser.ToXml();
		
		ArrayList challenges = XMLGraph.GetElementsByTagName(CHALLENGE_TAG);
		if (challenges == null) { return; }
		for (int i = 0; i < challenges.Count; ++i)
		{			
			SecurityElement challengeElement = challenges[i] as SecurityElement;
			// Challenge elements without a name attribute are skipped.
			if ((challengeElement.Attributes == null) || (!challengeElement.Attributes.ContainsKey(CHALLENGE_NAME_ATTRIBUTE)))
			{
				continue;
			}
			string challengeName = challengeElement.Attribute(CHALLENGE_NAME_ATTRIBUTE);
			
			// These values are declared once per challenge, so a later hand or nail that lacks an
			// attribute can carry over a value set by an earlier one. Examples are nailType and
			// fingerType, which starts as THUMB.
			bool uniqueCharacters = false;
			string uniqueCharactersString = string.Empty;
			eFingerType fingerType = eFingerType.THUMB;
			int uniqueCharacterMinimum = 5;
			int styleThatValue = 0;
			string nailType = string.Empty;

			int valueOfReceiveElement = 0;
			
			
			List<Challenge.ActivityID> polishIDs, glitterIDs, patternIDs, tipIDs, characterIDs, stickerIDs;
			// One nail dictionary is shared by every hand of this challenge. Dictionary.Add throws
			// when two nails give the same finger id, or when one without an id repeats the
			// previous finger.
			Dictionary<eFingerType, Challenge.ChallengeData> challengeNailData = new Dictionary<eFingerType, Challenge.ChallengeData>();
			Challenge.ChallengeData allNailData;
			
			string[] characterAttributes = {ID_ATTRIBUTE, VALUE_ATTRIBUTE, POSITION_X_ATTRIBUTE, POSITION_Y_ATTRIBUTE, ANGLE_ATTRIBUTE, SCALE_ATTRIBUTE};
			string[] polishOrGlitterAttributes = {ID_ATTRIBUTE, VALUE_ATTRIBUTE, COLOR_ATTRIBUTE};
			string[] stickerAttributes = {ID_ATTRIBUTE, VALUE_ATTRIBUTE, POSITION_X_ATTRIBUTE, POSITION_Y_ATTRIBUTE, ANGLE_ATTRIBUTE, SCALE_ATTRIBUTE};
			string[] patternAttributes = {ID_ATTRIBUTE, VALUE_ATTRIBUTE, COLOR_ATTRIBUTE, SCALE_ATTRIBUTE};
			string[] tipAttributes = {ID_ATTRIBUTE, VALUE_ATTRIBUTE, COLOR_ATTRIBUTE, SCALE_ATTRIBUTE};
			
			ArrayList allHands = challengeElement.GetElementsByTagName(HAND_TAG);
			foreach (SecurityElement allHandsElement in allHands)
			{
				if (allHandsElement.Attributes != null)
				{
					if (allHandsElement.Attributes.ContainsKey(HAND_UNIQUE_CHARACERS_ATTRIBUTE))
					{
						uniqueCharactersString = allHandsElement.Attribute(HAND_UNIQUE_CHARACERS_ATTRIBUTE);
						// The comparison ignores case. The minimum is read only when the flag is
						// true and defaults to 5, and int.Parse throws on text that is not
						// numeric.
						if (uniqueCharactersString.ToLower() == "true")
						{
							uniqueCharacters = true;
							if (allHandsElement.Attributes.ContainsKey(UNIQUE_CHARACTER_MINIMUM_ATTRIBUTE))
							{
								uniqueCharacterMinimum = int.Parse(allHandsElement.Attribute(UNIQUE_CHARACTER_MINIMUM_ATTRIBUTE));
							}
							else
							{
								uniqueCharacterMinimum = 5;
							}
						}
					}
					// The hand-level valueRequirement becomes the value of the ChallengeData that
					// covers the whole hand, and it is 0 when absent.
					if(allHandsElement.Attributes.ContainsKey(VALUE_REQUIREMENT_ATTRIBUTE))
					{
						valueOfReceiveElement = int.Parse(allHandsElement.Attribute(VALUE_REQUIREMENT_ATTRIBUTE));
					}
					else
					{
						valueOfReceiveElement = 0;
					}
					if(allHandsElement.Attributes.ContainsKey(NAIL_TYPE_ATTRIBUTE))
					{
						nailType = allHandsElement.Attribute(NAIL_TYPE_ATTRIBUTE);
					}
				}
				
				
				// Hand-level items form allNailData. Nail elements below them get their own
				// ChallengeData in challengeNailData.
				polishIDs = new List<Challenge.ActivityID>(GetItemsUnderTag(allHandsElement, POLISH_ID_TAG, polishOrGlitterAttributes));
				glitterIDs = new List<Challenge.ActivityID>(GetItemsUnderTag(allHandsElement, GLITTER_ID_TAG, polishOrGlitterAttributes));
				patternIDs = new List<Challenge.ActivityID>(GetItemsUnderTag(allHandsElement, PATTERN_ID_TAG, patternAttributes));
				tipIDs = new List<Challenge.ActivityID>(GetItemsUnderTag(allHandsElement, TIP_ID_TAG, tipAttributes));
				characterIDs = new List<Challenge.ActivityID>(GetItemsUnderTag(allHandsElement, CHARACTER_ID_TAG, characterAttributes));
				stickerIDs = new List<Challenge.ActivityID>(GetItemsUnderTag(allHandsElement, STICKER_ID_TAG, stickerAttributes));
				
				allNailData = new Challenge.ChallengeData(valueOfReceiveElement, polishIDs.ToArray(), glitterIDs.ToArray(), patternIDs.ToArray(), tipIDs.ToArray(), characterIDs.ToArray(), stickerIDs.ToArray());
				
				ArrayList nails = allHandsElement.GetElementsByTagName(NAIL_TAG);
				foreach(SecurityElement nailElement in nails)
				{
					if(nailElement.Attributes != null)
					{
						if(nailElement.Attributes.ContainsKey(ID_ATTRIBUTE))
						{
							// Enum.Parse throws when the id does not name an eFingerType value.
							fingerType = (eFingerType)(System.Enum.Parse(typeof(eFingerType), nailElement.Attribute(ID_ATTRIBUTE)));
						}
						if(nailElement.Attributes.ContainsKey(VALUE_REQUIREMENT_ATTRIBUTE))
						{
							styleThatValue = int.Parse(nailElement.Attribute(VALUE_REQUIREMENT_ATTRIBUTE));
						}
						else
						{
							styleThatValue = 0;
						}
					}
					polishIDs = new List<Challenge.ActivityID>(GetItemsUnderTag(nailElement, POLISH_ID_TAG, polishOrGlitterAttributes));
					glitterIDs = new List<Challenge.ActivityID>(GetItemsUnderTag(nailElement, GLITTER_ID_TAG, polishOrGlitterAttributes));
					patternIDs = new List<Challenge.ActivityID>(GetItemsUnderTag(nailElement, PATTERN_ID_TAG, patternAttributes));
					// patternAttributes and tipAttributes list the same names, so this reads the
					// same attributes as the hand-level tip call.
					tipIDs = new List<Challenge.ActivityID>(GetItemsUnderTag(nailElement, TIP_ID_TAG, patternAttributes));
					characterIDs = new List<Challenge.ActivityID>(GetItemsUnderTag(nailElement, CHARACTER_ID_TAG, characterAttributes));
					stickerIDs = new List<Challenge.ActivityID>(GetItemsUnderTag(nailElement, STICKER_ID_TAG, stickerAttributes));
					
					challengeNailData.Add(fingerType, new Challenge.ChallengeData(styleThatValue, polishIDs.ToArray(), glitterIDs.ToArray(), patternIDs.ToArray(), tipIDs.ToArray(), characterIDs.ToArray(), stickerIDs.ToArray()));
				}

				// Collects character item IDs from every nail in finger enum order and compares
				// every pair. For IDs A, B, A the pair at positions 0 and 2 matches, which logs a
				// warning and turns the flag off.
				if (uniqueCharacters)
				{
					List<string> allCharacterIDs = new List<string>();
					foreach (eFingerType fingerTypeData in System.Enum.GetValues(typeof(eFingerType)))
					{
						if (challengeNailData.ContainsKey(fingerTypeData))
						{
							foreach (Challenge.ActivityID characterID in challengeNailData[fingerTypeData].m_CharacterIDs)
							{
								allCharacterIDs.Add(characterID.m_ItemID);
							}
						}
					}
					for (int firstCharacter = 0; firstCharacter < allCharacterIDs.Count; ++firstCharacter)
					{
						for (int secondCharacter = 0; secondCharacter < allCharacterIDs.Count; ++secondCharacter)
						{
							if (firstCharacter != secondCharacter && allCharacterIDs[firstCharacter] == allCharacterIDs[secondCharacter])
							{
								Debug.LogWarning("Duplicate characters found when using Unique Characters. Changing uniqueCharacters to false.");
								uniqueCharacters = false;
								break;
							}
						}
						// The break above leaves only the inner loop, so this check also ends the
						// outer loop.
						if (uniqueCharacters == false)
						{
							break;
						}
					}
				}

				// The resource path decides the game mode. The MatchThis path gives MATCH_THIS,
				// the StyleThat path gives STYLE_THAT, and any other path gives FREE_STYLE.
				eActivityId activityId = eActivityId.FREE_STYLE;
				if (xmlPath == MATCH_THIS_XML_PATH)
				{
					activityId = eActivityId.MATCH_THIS;
				}
				else if (xmlPath == STYLE_THAT_XML_PATH)
				{
					activityId = eActivityId.STYLE_THAT;
				}
				
				// This runs inside the hand loop, so each hand adds a Challenge with the same name
				// and the same shared nail dictionary, and GetChallenge returns the first of them.
				m_Challenges.Add(new Challenge(challengeName, uniqueCharacters, uniqueCharacterMinimum, nailType, activityId, challengeNailData, allNailData));
			}
		}
	}
	
	/// <summary>
	/// Turns each element with the given tag into an ActivityID, reading only the attributes named
	/// in the array. SecurityElement.Attribute returns null for a missing attribute, so each listed
	/// value is replaced on every element.
	/// </summary>
	private List<Challenge.ActivityID> GetItemsUnderTag(SecurityElement securityElement, string tag, string[] attributes)
	{
		ArrayList arr;
		List<Challenge.ActivityID> elements = new List<Challenge.ActivityID>();
		
		string typeOrAssetID = string.Empty;
		string valueRequirement = string.Empty;
		List<string> colorIDs = new List<string>();
		string scale = string.Empty;
		string xPosition = string.Empty;
		string yPosition = string.Empty;
		string angle = string.Empty;
		
		arr = securityElement.GetElementsByTagName(tag);
		for (int i = 0; i < arr.Count; ++i)
		{
			// Reset for each element so that colors from one element never reach the next.
			colorIDs = new List<string>();
			foreach(string attribute in attributes)
			{
				if(attribute == ID_ATTRIBUTE)
				{
					typeOrAssetID = (arr[i] as SecurityElement).Attribute(attribute);
				}
				else if (attribute == VALUE_ATTRIBUTE)
				{
					valueRequirement = (arr[i] as SecurityElement).Attribute(attribute);
				}
				else if (attribute == COLOR_ATTRIBUTE)
				{
					string colorsString = (arr[i] as SecurityElement).Attribute(attribute);
					if(colorsString != null)
					{
						// A comma-separated list is split and each part trimmed, so "red, blue"
						// becomes "red" and "blue".
						colorIDs = colorsString.Split(',').ToList();
						colorIDs = new List<string>(colorIDs.Select(untrimmedString => untrimmedString.Trim()));
					}
				}
				else if(attribute == SCALE_ATTRIBUTE)
				{
					scale = (arr[i] as SecurityElement).Attribute(attribute);
				}
				else if(attribute == POSITION_X_ATTRIBUTE)
				{
					xPosition = (arr[i] as SecurityElement).Attribute(attribute);
				}
				else if(attribute == POSITION_Y_ATTRIBUTE)
				{
					yPosition = (arr[i] as SecurityElement).Attribute(attribute);
				}
				else if(attribute == ANGLE_ATTRIBUTE)
				{
					angle = (arr[i] as SecurityElement).Attribute(attribute);
				}
			}
			// A missing or empty value counts as 1. A non-numeric value makes the int.Parse below
			// throw.
			if(string.IsNullOrEmpty(valueRequirement))
			{
				valueRequirement = 1.ToString();
			}
			// Elements without an id are dropped.
			if (!string.IsNullOrEmpty(typeOrAssetID))
			{
				float scaleValue = 1.0f, maximumScale = 1.0f, minimumScale = 0.0f, xPositionValue = 0.0f, yPositionValue = 0.0f, angleValue = 0.0f;
				
				// Builds a window of scale ±0.2 and shifts it back inside 0 to 1 while keeping its
				// width where possible. Scale 0.9 gives 0.7 to 1.1, shifted to 0.6 to 1.0. Scale
				// 0.1 gives -0.1 to 0.3, shifted to 0 to 0.4. Without a scale attribute the window
				// is the full 0 to 1 range.
				if (!string.IsNullOrEmpty(scale))
				{
					// If parsing fails, scaleValue becomes 0 and the window becomes 0 to 0.4.
					float.TryParse(scale, out scaleValue);
					
					maximumScale = scaleValue + PATTERN_SCALE_RATIO_VARIANCE;
					minimumScale = scaleValue - PATTERN_SCALE_RATIO_VARIANCE;
					
					if (maximumScale > 1.0f)
					{
						minimumScale = Mathf.Max(minimumScale - (maximumScale - 1.0f), 0.0f);
						maximumScale = 1.0f;
					}
					if (minimumScale < 0.0f)
					{
						maximumScale = Mathf.Min(maximumScale - minimumScale, 1.0f);
						minimumScale = 0.0f;
					}
				}
				
				// TryParse leaves 0 when the attribute is missing or unreadable, so position and
				// angle default to 0.
				float.TryParse(xPosition, out xPositionValue);
				float.TryParse(yPosition, out yPositionValue);
				float.TryParse(angle, out angleValue);
				
				elements.Add(new Challenge.ActivityID(typeOrAssetID, int.Parse(valueRequirement), colorIDs, scaleValue, maximumScale, minimumScale, xPositionValue, yPositionValue, angleValue));
			}
		}
		return elements;
	}
	
	static ChallengeManager m_Instance = null;
	
	private const string MATCH_THIS_XML_PATH = "XML/Challenges/MatchThis";
	private const string STYLE_THAT_XML_PATH = "XML/Challenges/StyleThat";
	
	public const string CHALLENGE_TAG = "challenge";
	public const string CHALLENGE_NAME_ATTRIBUTE = "name";
	private const string VALUE_ATTRIBUTE = "value";
	private const string VALUE_REQUIREMENT_ATTRIBUTE = "valueRequirement";
	private const string HAND_UNIQUE_CHARACERS_ATTRIBUTE = "uniqueCharacters";
	private const string UNIQUE_CHARACTER_MINIMUM_ATTRIBUTE = "uniqueCharacterMinimum";
	public const string NAIL_TYPE_ATTRIBUTE = "nailType";
	public const string HAND_TAG = "hand";
	public const string NAIL_TAG = "nail";
	public const string POLISH_ID_TAG = "polish";
	public const string GLITTER_ID_TAG = "glitter";
	public const string PATTERN_ID_TAG = "pattern";
	public const string TIP_ID_TAG = "tip";
	public const string COLOR_ATTRIBUTE = "color";
	public const string SCALE_ATTRIBUTE = "scale";
	public const string POSITION_X_ATTRIBUTE = "x";
	public const string POSITION_Y_ATTRIBUTE = "y";
	public const string ANGLE_ATTRIBUTE = "angle";
	public const string CHARACTER_ID_TAG = "character";
	public const string STICKER_ID_TAG = "sticker";
	public const string ID_ATTRIBUTE = "id";
	private const int DEFAULT_STYLE_THAT_VALUE = 1;
	/// <summary>
	/// The half-width of the accepted scale window built in GetItemsUnderTag.
	/// </summary>
	private const float PATTERN_SCALE_RATIO_VARIANCE = 0.2f;
	
	public const string TITLE_TAG_LOCALIZATION_KEY = "DESIGNER_TAG";
	/// <summary>
	/// Prefix of the saved key, followed by the location and the current title's enum name.
	/// </summary>
	public const string TITLE_PAYOFF_STATE_SAVE_NAME = "TITLE_PAYOFF_STATE_";
	public const string FINAL_PAYOFF_STATE_SAVE_NAME = "FINAL_PAYOFF_STATE";
	
	/// <summary>
	/// Filled only by LoadChallenge, in resource order, which sets the numbering used by
	/// CurrentMatchThisChallengeNumber.
	/// </summary>
	List<Challenge> m_Challenges = new List<Challenge>();
	/// <summary>
	/// Null until SetCurrentChallenge finds a match, and set back to null by ResetCurrentChallenge.
	/// </summary>
	Challenge m_CurrentChallenge;
	
	/// <summary>
	/// Private so that Instance is the only way to create the manager.
	/// </summary>
	private ChallengeManager()
	{
		LoadAllChallenges();
	}
	
	/// <summary>
	/// Lets callers check for an existing manager without the Instance getter creating one and
	/// loading the XML.
	/// </summary>
	public static bool IsInstanceNull
	{
		get
		{
			return m_Instance == null;
		}
	}
}
