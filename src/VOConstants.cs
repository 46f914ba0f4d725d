/*
 * Holds the string keys for voice-over clips as constants and groups them into ordered arrays for
 * the main menu, design flow, challenge, store and album screens, plus a map from player titles to
 * their keys. Every array and map entry refers to a constant rather than a typed string, so a
 * misspelt name fails to compile instead of silently missing a clip. The one piece of shared
 * mutable state, Single_Session_VOs, flags whether each once-per-session line has played.
 * CanPlaySingleSessionVO reads those flags and SetSingleSessionVOAsPlayed writes them, so a caller
 * checks before playing and marks afterwards. Keys not listed there are never limited by either
 * method.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// VOConstants
/// 
/// This class provides references of VO to be used to prevent manually entering vo keys and make finding references easier
/// </summary>
public class VOConstants
{
	/***** MainMenu *****/
	// Welcome VO's
	public const string MainMenu_Welcome01 = "MainMenu_Welcome01";
	public const string MainMenu_Welcome02 = "MainMenu_Welcome02";
	
	// Activity Explanations (array is provided for potential random usage purposes)
	public const string MainMenu_FreeStyleExplanation = "MainMenu_FreeStyleExplanation";
	public const string MainMenu_MatchThisExplanation = "MainMenu_MatchThisExplanation";
	/// <summary>
	/// Both entries are also keys in Single_Session_VOs, so a random pick from this array can land
	/// on a line that has already been used up this session. Note the field name spells Mainmenu
	/// with a lower-case m, unlike the constants it holds.
	/// </summary>
	public static readonly string[] Mainmenu_AllExplanations = {MainMenu_FreeStyleExplanation, MainMenu_MatchThisExplanation};

	// Reused Mainmenu VO
	public const string MainMenu_ChooseActivityPrompt = "MainMenu_ChooseActivityPrompt";
	/// <summary>
	/// Also used as the last entry of Challenge_Selection_PromptAll, so changing its value changes
	/// both screens.
	/// </summary>
	public const string MainMenu_UnlockPrompt = "MainMenu_UnlockPrompt";
	public const string MainMenu_Return = "MainMenu_Return";
	

	/***** Shared DesignFlow *****/
	// Take Picture View 
	public const string DesignFlow_SelectHand = "DesignFlow_SelectHand";
	public const string DesignFlow_TakePicture_Instructions01 = "DesignFlow_TakePicture_Instructions01";
	public const string DesignFlow_TakePicture_Instructions02 = "DesignFlow_TakePicture_Instructions02";
	public const string DesignFlow_TakePicture_Instructions03 = "DesignFlow_TakePicture_Instructions03";
	public const string DesignFlow_TakePicture_Instructions04 = "DesignFlow_TakePicture_Instructions04";
	/// <summary>
	/// The order is 01, 04, 02, 03, not numeric, so code that steps through this array by index
	/// plays Instructions04 second. Keep that in mind before reordering. All four entries are also
	/// once-per-session keys.
	/// </summary>
	public static readonly string[] DesignFlow_TakePicture_InstructionsAll = {DesignFlow_TakePicture_Instructions01, DesignFlow_TakePicture_Instructions04, DesignFlow_TakePicture_Instructions02, DesignFlow_TakePicture_Instructions03};
	public const string DesignFlow_ConfirmPicture = "DesignFlow_ConfirmPicture";

	// PlaceNails View
	public const string DesignFlow_NextButton = "DesignFlow_NextButton";
	/// <summary>
	/// Mixes the place-nails Next key with the take-picture confirm key declared above. A const can
	/// be referenced from anywhere in the class, so the declaration order of these two does not
	/// matter.
	/// </summary>
	public static readonly string[] DesignFlow_PlaceNails_NextConfirmButtons = {DesignFlow_NextButton, DesignFlow_ConfirmPicture};
	public const string DesignFlow_PlaceNails_Instructions01 = "DesignFlow_PlaceNails_Instructions01";
	public const string DesignFlow_PlaceNails_Instructions02 = "DesignFlow_PlaceNails_Instructions02";
	public static readonly string[] DesignFlow_PlaceNails_InstructionsAll = {DesignFlow_PlaceNails_Instructions01, DesignFlow_PlaceNails_Instructions02};
	public const string DesignFlow_PlaceNails_Feedback01 = "DesignFlow_PlaceNails_Feedback01";
	public const string DesignFlow_PlaceNails_Feedback02 = "DesignFlow_PlaceNails_Feedback02";
	public const string DesignFlow_PlaceNails_Feedback03 = "DesignFlow_PlaceNails_Feedback03";
	/// <summary>
	/// Three feedback keys with indices 0 to 2. A random index must be drawn from 0 to Length - 1,
	/// and Length is 3 here.
	/// </summary>
	public static readonly string[] DesignFlow_PlaceNails_Feedback = {DesignFlow_PlaceNails_Feedback01, DesignFlow_PlaceNails_Feedback02, DesignFlow_PlaceNails_Feedback03};
	public const string DesignFlow_ConfirmNailApplication = "DesignFlow_ConfirmNailApplication";

	// Hand View
	public const string DesignFlow_HandView_BKGSkinTone = "DesignFlow_HandView_BKGSkinTone";
	public const string DesignFlow_HandView_NailShape = "DesignFlow_HandView_NailShape";
	/// <summary>
	/// Heads all four MatchThis inactivity sequences below. Renaming this value changes the first
	/// line of each of them.
	/// </summary>
	public const string DesignFlow_TrayReminder = "DesignFlow_TrayReminder";
	public const string DesignFlow_HandView_SelectaNail = "DesignFlow_HandView_SelectaNail";

	// Nail Edit View
	public const string DesignFlow_NailView_PolishPhase_Instructions01 = "DesignFlow_NailView_PolishPhase_Instructions01";
	public const string DesignFlow_NailView_PolishPhase_Instructions02 = "DesignFlow_NailView_PolishPhase_Instructions02";
	public const string DesignFlow_NailView_PolishPhase_Instructions03 = "DesignFlow_NailView_PolishPhase_Instructions03";
	public const string DesignFlow_NailView_PolishPhase_Instructions04 = "DesignFlow_NailView_PolishPhase_Instructions04";
	/// <summary>
	/// Holds only Instructions02 to 04. Instructions01 is not in this array but is listed in
	/// Single_Session_VOs, so it is played through a separate key rather than picked from here.
	/// </summary>
	public static readonly string[] DesignFlow_NailView_PolishPhase_InstructionsAll = {DesignFlow_NailView_PolishPhase_Instructions02, DesignFlow_NailView_PolishPhase_Instructions03, DesignFlow_NailView_PolishPhase_Instructions04};
	public const string DesignFlow_NailView_PatternPhase_Intro = "DesignFlow_NailView_PatternPhase_Intro";
	public const string DesignFlow_NailView_PatternPhase_Instructions01 = "DesignFlow_NailView_PatternPhase_Instructions01";
	public const string DesignFlow_NailView_PatternPhase_Instructions02 = "DesignFlow_NailView_PatternPhase_Instructions02";
	public const string DesignFlow_NailView_PatternPhase_Instructions03 = "DesignFlow_NailView_PatternPhase_Instructions03";
	public static readonly string[] DesignFlow_NailView_PatternPhase_InstructionsAll = {DesignFlow_NailView_PatternPhase_Instructions01, DesignFlow_NailView_PatternPhase_Instructions02, DesignFlow_NailView_PatternPhase_Instructions03};
	public const string DesignFlow_NailView_CharacterPhase_Intro = "DesignFlow_NailView_CharacterPhase_Intro";
	public const string DesignFlow_NailView_CharacterPhase_Instructions01 = "DesignFlow_NailView_CharacterPhase_Instructions01";
	public const string DesignFlow_NailView_CharacterPhase_Instructions02 = "DesignFlow_NailView_CharacterPhase_Instructions02";
	public static readonly string[] DesignFlow_NailView_CharacterPhase_InstructionsAll = {DesignFlow_NailView_CharacterPhase_Instructions01, DesignFlow_NailView_CharacterPhase_Instructions02};
	/// <summary>
	/// The identifier writes '+' as '_' because C# names cannot contain '+'. The key string itself
	/// keeps the '+', and the same applies to every Stickers_Gems constant below, so lookups must
	/// use the value, not the name.
	/// </summary>
	public const string DesignFlow_NailView_Stickers_Gems_Intro = "DesignFlow_NailView_Stickers+Gems_Intro";
	public const string DesignFlow_NailView_Stickers_Gems_Instructions01 = "DesignFlow_NailView_Stickers+Gems_Instructions01";
	public const string DesignFlow_NailView_Stickers_Gems_FullNail1 = "DesignFlow_NailView_Stickers+Gems_FullNail1";
	public const string DesignFlow_NailView_Stickers_Gems_FullNail2 = "DesignFlow_NailView_Stickers+Gems_FullNail2";
	public static readonly string[] DesignFlow_NailView_Stickers_Gems_FullNailAll = {DesignFlow_NailView_Stickers_Gems_FullNail1, DesignFlow_NailView_Stickers_Gems_FullNail2};

	// Finger Payoff ("Hand View" but focused on a finger)
	public const string DesignFlow_HandView_FingerPayoff01 = "DesignFlow_HandView_FingerPayoff01";
	public const string DesignFlow_HandView_FingerPayoff02 = "DesignFlow_HandView_FingerPayoff02";
	public const string DesignFlow_HandView_FingerPayoff03 = "DesignFlow_HandView_FingerPayoff03";
	public static readonly string[] DesignFlow_HandView_FingerPayoffAll = {DesignFlow_HandView_FingerPayoff01, DesignFlow_HandView_FingerPayoff02, DesignFlow_HandView_FingerPayoff03};
	public const string DesignFlow_HandView_NailEditPrompt = "DesignFlow_HandView_NailEditPrompt";

	// FreeStyle
	public const string DesignFlow_FreeStyle_FinishOption = "DesignFlow_FreeStyle_FinishOption";
	public const string DesignFlow_FreeStyle_HandPayoff1 = "DesignFlow_FreeStyle_HandPayoff1";
	public const string DesignFlow_FreeStyle_HandPayoff2 = "DesignFlow_FreeStyle_HandPayoff2";
	public const string DesignFlow_FreeStyle_HandPayoff3 = "DesignFlow_FreeStyle_HandPayoff3";
	public static readonly string[] DesignFlow_FreeStyle_HandPayoffAll = {DesignFlow_FreeStyle_HandPayoff1, DesignFlow_FreeStyle_HandPayoff2, DesignFlow_FreeStyle_HandPayoff3};


	/***** MatchThis ******/
	// SelectChallenge View
	public const string MatchThis_SelectChallenge_Explanation1 = "MatchThis_SelectChallenge_Explanation1";
	public const string MatchThis_SelectChallenge_Explanation2 = "MatchThis_SelectChallenge_Explanation2";
	public const string MatchThis_SelectChallenge_Explanation3 = "MatchThis_SelectChallenge_Explanation3";
	/// <summary>
	/// Ends with the main menu's MatchThis explanation, giving four entries. All four are
	/// once-per-session keys, so after each has played, nothing here remains playable this session.
	/// </summary>
	public static readonly string[] MatchThis_SelectChallenge_ExplanationAll = {MatchThis_SelectChallenge_Explanation1, MatchThis_SelectChallenge_Explanation2, MatchThis_SelectChallenge_Explanation3, MainMenu_MatchThisExplanation};

	// NailView 
	public const string MatchThis_NailView_PolishPhase = "MatchThis_NailView_PolishPhase";
	/// <summary>
	/// Each inactivity sequence follows one shape: TrayReminder, then the phase's MatchThis intro
	/// key, then the phase's design-flow instructions, then NorleRiaFeedback_Explanation02. That
	/// last constant is declared further down, which works only because it is a const. The intro
	/// key in slot 1 is also in Single_Session_VOs.
	/// </summary>
	public static readonly string[] MatchThis_PolishInactivitySequence = {DesignFlow_TrayReminder,
		MatchThis_NailView_PolishPhase, DesignFlow_NailView_PolishPhase_Instructions02, Challenge_NorleRiaFeedback_Explanation02};

	public const string MatchThis_NailView_PatternPhase = "MatchThis_NailView_PatternPhase";
	/// <summary>
	/// This is the only sequence with two instruction keys, Instructions01 and Instructions02, so
	/// it has five entries where the other sequences have four.
	/// </summary>
	public static readonly string[] MatchThis_PatternInactivitySequence = {DesignFlow_TrayReminder,
		MatchThis_NailView_PatternPhase, DesignFlow_NailView_PatternPhase_Instructions01, 
		DesignFlow_NailView_PatternPhase_Instructions02, Challenge_NorleRiaFeedback_Explanation02};
	public const string MatchThis_NailView_PatternPhase_NoPattern = "MatchThis_NailView_PatternPhase_NoPattern";
	
	public const string MatchThis_NailView_CharacterPhase = "MatchThis_NailView_CharacterPhase";
	/// <summary>
	/// Uses CharacterPhase Instructions02 alone. Instructions01 appears only in
	/// DesignFlow_NailView_CharacterPhase_InstructionsAll.
	/// </summary>
	public static readonly string[] MatchThis_CharacterInactivitySequence = {DesignFlow_TrayReminder,
		MatchThis_NailView_CharacterPhase, DesignFlow_NailView_CharacterPhase_Instructions02, Challenge_NorleRiaFeedback_Explanation02};
	public const string MatchThis_NailView_CharacterPhase_NoCharacter = "MatchThis_NailView_CharacterPhase_NoCharacter";
	
	public const string MatchThis_NailView_Stickers_Gems = "MatchThis_NailView_Stickers+Gems";
	/// <summary>
	/// Uses Stickers_Gems Instructions01, whose key value contains '+'. With TrayReminder first and
	/// NorleRiaFeedback_Explanation02 last, it has four entries.
	/// </summary>
	public static readonly string[] MatchThis_StickerInactivitySequence = {DesignFlow_TrayReminder,
		MatchThis_NailView_Stickers_Gems, DesignFlow_NailView_Stickers_Gems_Instructions01, 
		Challenge_NorleRiaFeedback_Explanation02};
	public const string MatchThis_NailView_Stickers_Gems_NoStickers = "MatchThis_NailView_Stickers+Gems_NoStickers";

	// Challenge View
	public const string Challenge_Selection_Prompt1 = "Challenge_Selection_Prompt1";
	public const string Challenge_Selection_Prompt2 = "Challenge_Selection_Prompt2";
	/// <summary>
	/// Three prompts, ending with the main menu unlock prompt. The _AllManicuresPurchased variant
	/// below drops that last entry and keeps only the two selection prompts, so a caller chooses
	/// between the two arrays by whether anything is left to unlock.
	/// </summary>
	public static readonly string[] Challenge_Selection_PromptAll = {Challenge_Selection_Prompt1, Challenge_Selection_Prompt2, MainMenu_UnlockPrompt};

	// If there are no instruction VO to give player (customer feedback)
	public static readonly string[] Challenge_Selection_PromptAll_AllManicuresPurchased = {Challenge_Selection_Prompt1, Challenge_Selection_Prompt2};
	public const string Challenge_PreviewImage_Prompt = "Challenge_PreviewImage_Prompt";
	/// <summary>
	/// The key value contains a space and the suffix "Style That", so it does not match the
	/// identifier. Any asset name or lookup must use this exact string.
	/// </summary>
	public const string Challenge_PreviewImage_Prompt_StyleThat = "Challenge_PreviewImage_Prompt_Style That";
	public const string Challenge_NorleRiaFeedback_Explanation01 = "Challenge_NorleRiaFeedback_Explanation01";
	public const string Challenge_NorleRiaFeedback_Explanation02 = "Challenge_NorleRiaFeedback_Explanation02";
	/// <summary>
	/// Two entries. The second is also the closing line of every MatchThis inactivity sequence.
	/// </summary>
	public static readonly string[] Challenge_NorleRiaFeedback_ExplanationAll = {Challenge_NorleRiaFeedback_Explanation01, Challenge_NorleRiaFeedback_Explanation02};

	// Challenge Feedback
	// Needs three "Generic" & one "Category" for complete feedback
	// A generic: Challenge_WrongOption_Generic1 can be selected as well
	// Feedback will eventually go: Generic3 -> Category
	public const string Challenge_WrongOption_Generic1 = "Challenge_WrongOption_Generic1";
	public const string Challenge_WrongOption_Generic2 = "Challenge_WrongOption_Generic2";
	public const string Challenge_WrongOption_Generic3 = "Challenge_WrongOption_Generic3";

	// When player has selected wrong polish
	public const string Challenge_WrongOption_Polish = "Challenge_WrongOption_Polish";
	/// <summary>
	/// All four WrongOption arrays share the same three generic keys at indices 0 to 2 and differ
	/// only at index 3, which holds the category key. For example, an index that is advanced once
	/// per wrong pick and capped at 3 reaches Challenge_WrongOption_Polish on the fourth wrong
	/// polish.
	/// </summary>
	public static readonly string[] Challenge_WrongOption_PolishAll = {Challenge_WrongOption_Generic1, Challenge_WrongOption_Generic2, Challenge_WrongOption_Generic3, Challenge_WrongOption_Polish};

	// When player has selected wrong pattern
	public const string Challenge_WrongOption_Pattern = "Challenge_WrongOption_Pattern";
	public static readonly string[] Challenge_WrongOption_PatternAll = { Challenge_WrongOption_Generic1, Challenge_WrongOption_Generic2, Challenge_WrongOption_Generic3, Challenge_WrongOption_Pattern };

	// When player has selected wrong sticker
	public const string Challenge_WrongOption_Sticker = "Challenge_WrongOption_Sticker";
	public static readonly string[] Challenge_WrongOption_StickerAll = { Challenge_WrongOption_Generic1, Challenge_WrongOption_Generic2, Challenge_WrongOption_Generic3, Challenge_WrongOption_Sticker };

	// When player has selected wrong character
	public const string Challenge_WrongOption_Character = "Challenge_WrongOption_Character";
	public static readonly string[] Challenge_WrongOption_CharacterAll = { Challenge_WrongOption_Generic1, Challenge_WrongOption_Generic2, Challenge_WrongOption_Generic3, Challenge_WrongOption_Character };

	// Praise the player gets when identifying an item correctly (below) prior to going
	//	into the NailView
	public static readonly string[] Challenge_AllGood_FeedbackAll = {Challenge_AllGood_Feedback1, Challenge_AllGood_Feedback2, Challenge_AllGood_Feedback3, Challenge_AllGood_Feedback4, Challenge_AllGood_Feedback5};
	/// <summary>
	/// These constants are declared after Challenge_AllGood_FeedbackAll, which lists them. That
	/// compiles and fills correctly only because const values are fixed at compile time. A static
	/// readonly field in that position would still be null when the array was built, because static
	/// readonly initializers run in textual order.
	/// </summary>
	public const string Challenge_AllGood_Feedback1 = "Challenge_AllGood_Feedback1";
	public const string Challenge_AllGood_Feedback2 = "Challenge_AllGood_Feedback2";
	public const string Challenge_AllGood_Feedback3 = "Challenge_AllGood_Feedback3";
	public const string Challenge_AllGood_Feedback4 = "Challenge_AllGood_Feedback4";
	public const string Challenge_AllGood_Feedback5 = "Challenge_AllGood_Feedback5";
	
	

	// Hand View
	// Lets Finger Payoff know who to orient towards
	public const string Challenge_HandView_CuteStarAppears01 = "Challenge_HandView_CuteStarAppears01";
	public const string Challenge_HandView_CuteStarAppears02 = "Challenge_HandView_CuteStarAppears02";
	public const string Challenge_HandView_CuteStarAppears03 = "Challenge_HandView_CuteStarAppears03";
	/// <summary>
	/// Holds only the 01 key. Anything that picks from this array never gets Appears02 or
	/// Appears03, which are reachable only by naming them directly.
	/// </summary>
	public static readonly string[] Challenge_HandView_CuteStarAppearsAll = {Challenge_HandView_CuteStarAppears01};
	
	// HandPayoff
	public const string Challenge_HandPayoff_CuteStarEarned = "Challenge_HandPayoff_CuteStarEarned";
	public const string Challenge_Congratulations = "Challenge_Congratulations";
	
	// When player finished all challenges
	public const string Challenge_AllComplete = "Challenge_AllComplete";

	// Challenges and titles gained
	public const string Challenge_DesignerTitle_Title01 = "Challenge_DesignerTitle_Title01";
	public const string Challenge_DesignerTitle_Title02 = "Challenge_DesignerTitle_Title02";
	public const string Challenge_DesignerTitle_Title03 = "Challenge_DesignerTitle_Title03";
	public const string Challenge_DesignerTitle_Title04 = "Challenge_DesignerTitle_Title04";
	public const string Challenge_DesignerTitle_Title05 = "Challenge_DesignerTitle_Title05";
	public const string Challenge_DesignerTitle_Title06 = "Challenge_DesignerTitle_Title06";
	public const string Challenge_DesignerTitle_Title07 = "Challenge_DesignerTitle_Title07";
	public const string Challenge_DesignerTitle_Title08 = "Challenge_DesignerTitle_Title08";
	public const string Challenge_DesignerTitle_Title09 = "Challenge_DesignerTitle_Title09";
	public const string Challenge_DesignerTitle_Title10 = "Challenge_DesignerTitle_Title10";
	public const string Challenge_DesignerTitle_Title11 = "Challenge_DesignerTitle_Title11";
	public const string Challenge_DesignerTitle_Title12 = "Challenge_DesignerTitle_Title12";
	public const string Challenge_DesignerTitle_Title13 = "Challenge_DesignerTitle_Title13";
	/// <summary>
	/// One entry for each of the thirteen title constants. Looking up a title without an entry
	/// through the indexer throws KeyNotFoundException, while TryGetValue returns false instead.
	/// Every value is a const, so the map is fully built as soon as the class initializes. Static
	/// readonly only fixes the reference, so the entries can still be changed.
	/// </summary>
	public static readonly Dictionary<GameEnums.ePlayerTitle, string> Challenge_DesignerTitle_TitleToVO =
	new Dictionary<GameEnums.ePlayerTitle, string>()
	{
		{GameEnums.ePlayerTitle.DESIGNER_TITLE_01, Challenge_DesignerTitle_Title01},
		{GameEnums.ePlayerTitle.DESIGNER_TITLE_02, Challenge_DesignerTitle_Title02},
		{GameEnums.ePlayerTitle.DESIGNER_TITLE_03, Challenge_DesignerTitle_Title03},
		{GameEnums.ePlayerTitle.DESIGNER_TITLE_04, Challenge_DesignerTitle_Title04},
		{GameEnums.ePlayerTitle.DESIGNER_TITLE_05, Challenge_DesignerTitle_Title05},
		{GameEnums.ePlayerTitle.DESIGNER_TITLE_06, Challenge_DesignerTitle_Title06},
		{GameEnums.ePlayerTitle.DESIGNER_TITLE_07, Challenge_DesignerTitle_Title07},
		{GameEnums.ePlayerTitle.DESIGNER_TITLE_08, Challenge_DesignerTitle_Title08},
		{GameEnums.ePlayerTitle.DESIGNER_TITLE_09, Challenge_DesignerTitle_Title09},
		{GameEnums.ePlayerTitle.DESIGNER_TITLE_10, Challenge_DesignerTitle_Title10},
		{GameEnums.ePlayerTitle.DESIGNER_TITLE_11, Challenge_DesignerTitle_Title11},
		{GameEnums.ePlayerTitle.DESIGNER_TITLE_12, Challenge_DesignerTitle_Title12},
		{GameEnums.ePlayerTitle.DESIGNER_TITLE_13, Challenge_DesignerTitle_Title13}
	};

	/***** Store *****/
	public const string Store_Welcome01 = "Store_Welcome01";
	public const string Store_Welcome02 = "Store_Welcome02";
	public const string Store_Welcome03 = "Store_Welcome03";
	/// <summary>
	/// All three welcomes are once-per-session keys. Once each has been marked as played, a gate
	/// built on CanPlaySingleSessionVO will refuse every entry of this array for the rest of the
	/// session.
	/// </summary>
	public static readonly string[] Store_WelcomeAll = { Store_Welcome01, Store_Welcome02, Store_Welcome03 };
	public const string Store_PurchaseSuccessful = "Store_PurchaseSuccessful";
	public const string Store_ItemLocked = "Store_ItemLocked";

	// Urge player to buy full pack
	public const string Store_Pack_UpsellV2 = "Store_Pack_UpsellV2";

	// Individual feedback for viewing packs
	public const string Store_Pack_Sweet = "Store_Pack_Sweet";
	/// <summary>
	/// Both pack arrays share this shape: the locked notice first, the pack-specific line in the
	/// middle and the upsell last, three entries each.
	/// </summary>
	public static readonly string[] Store_Pack_SweetAll = {Store_ItemLocked, Store_Pack_Sweet, Store_Pack_UpsellV2};
	public const string Store_Pack_Cute = "Store_Pack_Cute";
	public static readonly string[] Store_Pack_CuteAll = {Store_ItemLocked, Store_Pack_Cute, Store_Pack_UpsellV2};


	/***** Album *****/
	public const string Album_Welcome1 = "Album_Welcome1";
	public const string Album_Welcome2 = "Album_Welcome2";

	// Reused Album VO
	public const string Album_ParentsAlbum_Gallery = "Album_ParentsAlbum_Gallery";
	/// <summary>
	/// Only the Gallery key is listed in Single_Session_VOs. PhotoView is not, so
	/// CanPlaySingleSessionVO always allows it.
	/// </summary>
	public const string Album_ParentsAlbum_PhotoView = "Album_ParentsAlbum_PhotoView";

	/// <summary>
	/// New way of thinking of VO:
	/// 
	/// "Single_Session_VO" - all VOs that should only be played once in a session
	/// (this is a VO that a player would not have an excuse not to listen to, only
	///  important to play once)
	/// </summary>
	// Stores all VO's (that play once per session) and their respective bool value (bool represents: "has been played this session" by default false)
	public static Dictionary<string, bool> Single_Session_VOs = new Dictionary<string, bool>()
	{
		// Welcomes
		{MainMenu_Welcome01, false},
		{MainMenu_Welcome02, false},

		// Explanations
		{MainMenu_FreeStyleExplanation, false},
		{MainMenu_MatchThisExplanation, false},
		{MatchThis_SelectChallenge_Explanation1, false},
		{MatchThis_SelectChallenge_Explanation2, false},
		{MatchThis_SelectChallenge_Explanation3, false},

		// Instructions
		{DesignFlow_TakePicture_Instructions01, false},
		{DesignFlow_TakePicture_Instructions02, false},
		{DesignFlow_TakePicture_Instructions03, false},
		{DesignFlow_TakePicture_Instructions04, false},
		{DesignFlow_HandView_BKGSkinTone, false},
		{DesignFlow_HandView_NailShape, false},
		{DesignFlow_NailView_PolishPhase_Instructions01, false},

		// Intros
		{MatchThis_NailView_PolishPhase, false}, // MatchThis Polish Intro
		{DesignFlow_NailView_PatternPhase_Intro, false},
		{MatchThis_NailView_PatternPhase, false}, // MatchThis Pattern Intro
		{DesignFlow_NailView_CharacterPhase_Intro, false},
		{MatchThis_NailView_CharacterPhase, false},	// MatchThis Character Intro
		{DesignFlow_NailView_Stickers_Gems_Intro, false},
		{MatchThis_NailView_Stickers_Gems, false}, // MatchThis Sticker & Gem Intro

		// Album
		{Album_Welcome1, false},
		{Album_Welcome2, false},
		{Album_ParentsAlbum_Gallery, false},

		// Store
		{Store_Welcome01, false},
		{Store_Welcome02, false},
		{Store_Welcome03, false},

		{Challenge_PreviewImage_Prompt, false} // focus this, don't play it twice per session

	};

	/** 
	 * CanPlaySingleSessionVO(string voKey)
	 * 
	 * purpose: in VOManager.PlayVO, check if we've played this particular VO this session, if it's one we want to play once per session 
	 */
	public static bool CanPlaySingleSessionVO(string voKey)
	{
		// The || short-circuits. A key missing from Single_Session_VOs returns true without
		// reading the flag, and a listed key returns the inverse of its flag. For example,
		// MainMenu_Welcome01 starts false, so this yields true. After SetSingleSessionVOAsPlayed
		// marks it, this yields false until the flag is cleared. A null key makes ContainsKey
		// throw ArgumentNullException.
		return (!Single_Session_VOs.ContainsKey(voKey) || !Single_Session_VOs[voKey]);
	}

	/// <summary>
	/// Flips a flag only for keys already in Single_Session_VOs. A line becomes once-per-session
	/// only by adding it to that dictionary's initializer. A duplicate key there makes the
	/// collection initializer's Add throw, which fails type initialization on first use of the
	/// class. Passing false clears a flag so the line can play again. The flags live in static
	/// memory, start false each time the type initializes, and are never saved here.
	/// </summary>
	public static void SetSingleSessionVOAsPlayed(string voKey, bool played = true)
	{
		// Checking first is what keeps unknown keys out. Assigning through the indexer alone would
		// add a missing key, turning an ordinary line into a once-per-session one that
		// CanPlaySingleSessionVO would then block.
		if (Single_Session_VOs.ContainsKey(voKey))
		{
			Single_Session_VOs[voKey] = played;
		} 
	}
}
