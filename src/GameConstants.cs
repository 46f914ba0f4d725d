/*
 * Holds the values shared across the game: PlayerPrefs key names, flow event and flowchart state
 * strings, asset paths, telemetry labels, and lookup tables for colors, skin tones and hand layout
 * per screen ratio. Nearly every field is const, which C# copies into each caller at compile time,
 * so editing a value means rebuilding the code that reads it. The static readonly fields, which
 * are TEXTURES_SAVE_PATH and the dictionaries and arrays, are built once during type
 * initialization, in declaration order, before their first use. AGE_GATE_ENABLED is the only field
 * that can be reassigned while the game runs.
 */
using UnityEngine;
using System.IO;
using System.Collections.Generic;



/// <summary>
/// Every member is const or static, so callers read values through the type name, for example
/// GameConstants.NUMBER_OF_FINGERS, and no instance state exists.
/// </summary>
public class GameConstants
{

#region GENERAL
	public const string PRIVACY_POLICY_URL			= "http://www.studio.example/?p=privacy&hide_topbar=yes";
	public const string SUPPORT_EMAIL				= "support@studio.example";
    // Used for getting default values from PlayerPrefs as well as setting the default values for the app.
    public const string DEFAULT_NAIL_SHAPE_ID_KEY = "DefaultNailShapeID";
    public const string DEFAULT_NAIL_SCALE_WIDTH_KEY = "DefaultNailScaleWidth";
    public const string DEFAULT_NAIL_POLISH_COLOR_ID_KEY = "DefaultNailPolishColorID";
    public const string DEFAULT_NAIL_PATTERN_ID_KEY = "DefaultNailPatternID";
    public const string DEFAULT_NAIL_PATTERN_COLOR_ID_KEY = "DefaultNailPatternColorID";
    public const string DEFAULT_NAIL_PATTERN_SCALE_KEY = "DefaultNailPatternScale";
    public const string DEFAULT_NAIL_TIPS_ID_KEY = "DefaultNailTipsID";
    public const string DEFAULT_NAIL_TIPS_COLOR_ID_KEY = "DefaultNailTipsColorID";
    public const string DEFAULT_NAIL_TIPS_Y_OFFSET_KEY = "DefaultNailTipsYOffset";
    /// <summary>
    /// PlayerPrefs stores only int, float and string, so the IsPhoto, IsLeft and IsFriendHand keys
    /// below need their bool mapped to one of those types by whoever reads or writes them.
    /// </summary>
    public const string DEFAULT_HAND_IS_PHOTO_KEY = "DefaultHandIsPhoto";
    public const string DEFAULT_HAND_COLOR_TONE_KEY = "DefaultHandColorTone";
    public const string DEFAULT_HAND_IS_LEFT_KEY = "DefaultHandIsLeft";
    public const string DEFAULT_HAND_IS_FRIEND_HAND_KEY = "DefaultHandIsFriendHand";

    public const string FREE_LOOP_COMPLETED_KEY     = "FREE_LOOP_COMPLETED";

    // Used for setting the the default values for the app when necessary.
    public const string DEFAULT_NAIL_PATTERN_COLOR_ID       = "Pink";

	public const string DATA_SERVER_CLIENT_APP_NAME			= "NorleRiaNails1.6";

	/// <summary>
	/// Unlike PARENT_PAGE_ENABLED at the end of the class, this is a plain static rather than a
	/// const. Any code can flip it at runtime and every later read sees the new value. It starts as
	/// false.
	/// </summary>
	public static bool AGE_GATE_ENABLED						= false;
#endregion


#region GOTO FLOW CONSTANTS
	/// <summary>
	/// Each flow event value is the constant's name without the FLOW_ prefix, except
	/// FLOW_GO_TO_STORE_POPUP (GO_TO_STORE_AS_POPUP), FLOW_LOAD_POPUP_PARAM (LOAD_POPUP) and
	/// FLOW_ACTION_CLOSE (CLOSE). When tracing where an event is handled, search by the string
	/// value rather than the constant name.
	/// </summary>
	public const string FLOW_GO_TO_NAIL_POLISH_MODE							= "GO_TO_NAIL_POLISH_MODE";
	public const string FLOW_GO_TO_NAIL_PATTERN_MODE						= "GO_TO_NAIL_PATTERN_MODE";
	public const string FLOW_GO_TO_NAIL_STICKER_MODE						= "GO_TO_NAIL_STICKER_MODE";
	public const string FLOW_GO_TO_NAIL_CHARACTER_MODE						= "GO_TO_NAIL_CHARACTER_MODE";
	public const string FLOW_GO_TO_PLACE_NAILS								= "GO_TO_PLACE_NAILS";
	public const string FLOW_GO_TO_MESSAGE_BOX_POPUP						= "GO_TO_MESSAGE_BOX_POPUP";
	public const string FLOW_GO_TO_GALLERY									= "GO_TO_GALLERY";
	/// <summary>
	/// The _IPHONE variants carry their own distinct values, so a comparison against GO_TO_GALLERY
	/// does not also match GO_TO_GALLERY_IPHONE. The same holds for the full view, parents corner
	/// and settings pairs.
	/// </summary>
	public const string FLOW_GO_TO_GALLERY_IPHONE	                        = "GO_TO_GALLERY_IPHONE";
	public const string FLOW_GO_TO_GALLERY_FULL_VIEW						= "GO_TO_GALLERY_FULL_VIEW";
	public const string FLOW_GO_TO_GALLERY_FULL_VIEW_IPHONE					= "GO_TO_GALLERY_FULL_VIEW_IPHONE";
	public const string FLOW_GO_TO_PARENTS_CORNER							= "GO_TO_PARENTS_CORNER";
	public const string FLOW_GO_TO_PARENTS_CORNER_IPHONE					= "GO_TO_PARENTS_CORNER_IPHONE";    
	public const string FLOW_GO_TO_DELETE_PHOTO_CONFIRMATION_POPUP			= "GO_TO_DELETE_PHOTO_CONFIRMATION_POPUP";
	public const string FLOW_GO_TO_HAND_NAIL_SELECTION						= "GO_TO_HAND_NAIL_SELECTION";
	public const string FLOW_GO_TO_PHOTO_VIEW								= "GO_TO_PHOTO_VIEW";
    public const string FLOW_GO_TO_AGE_GATE                                 = "GO_TO_AGE_GATE";
	public const string FLOW_GO_TO_STORE_POPUP								= "GO_TO_STORE_AS_POPUP";
	public const string FLOW_GO_TO_CHALLENGE_SELECTION_STYLE_THAT			= "GO_TO_CHALLENGE_SELECTION_STYLE_THAT";
	public const string FLOW_GO_TO_CHALLENGE_SELECTION_MATCH_THIS			= "GO_TO_CHALLENGE_SELECTION_MATCH_THIS";
	public const string FLOW_GO_TO_DESIGNER_CERTIFICATE						= "GO_TO_DESIGNER_CERTIFICATE";
	public const string FLOW_GO_TO_HAND_PAYOFF								= "GO_TO_HAND_PAYOFF";
	public const string FLOW_LOAD_POPUP_PARAM								= "LOAD_POPUP";
	public const string FLOW_GO_TO_PHOTO_OR_MODEL_SELECTION					= "GO_TO_PHOTO_OR_MODEL_SELECTION";
	public const string FLOW_GO_TO_SETTINGS									= "GO_TO_SETTINGS";
	public const string FLOW_GO_TO_SETTINGS_IPHONE							= "GO_TO_SETTINGS_IPHONE";
	
	/// <summary>
	/// These three are short words rather than GO_TO_ events. None of them equals any GO_TO_ value
	/// above, so all of them can share one string space without collisions.
	/// </summary>
	public const string FLOW_YES                                            = "YES";
	public const string FLOW_NO                                             = "NO";
	public const string FLOW_ACTION_CLOSE                                   = "CLOSE";
#endregion

#region MESSAGE BOX CONSTANTS
	public const string MESSAGE_BOX_TEXT_KEY								= "MessageBoxText";
	public const string MESSAGE_CAMERA_RESTRICTED							= "CAMERA_RESTRICTION_TEXT";
#endregion

#region SOCIAL NETWORKS CONSTANTS
	public const string FACEBOOK_PUBLISH_ID									= "YOUR_FACEBOOK_APP_ID"; 
#endregion

#region CHARTBOOST CONSTANTS
	/// <summary>
	/// The chartboost enabled.
	/// </summary>
	public const bool CHARTBOOST_ENABLED = true;
#endregion

#region RATE THIS APP CONSTANTS
	/// <summary>
	/// Prompt user to rate this app after that many times.
	/// </summary>
	public const int RATE_THIS_APP_FREQUENCY = 3;
#endregion

#region PARSE CONSTANTS
	/// <summary>
	/// Prefab path containing the Parse initializer for the game (this prefab must exist in Resources folder).
	/// </summary>
	public const string PARSE_PREFAB_PATH = "Prefabs/Parse/ParseProdInitializerObject";
#endregion

#region MORE APPS CONSTANTS
	/// <summary>
	/// Used to determinate location for tapping on the more apps button.
	/// </summary>
	public const string MORE_APPS_LOCATION_MAIN_MENU = "MainMenu";

	/// <summary>
	/// Used to determinate location for tapping on the more apps button.
	/// </summary>
	public const string MORE_APPS_LOCATION_IN_GAME = "InGame";
	/// <summary>
	/// The more apps button prefab path.
	/// </summary>
	public const string MORE_APPS_BUTTON_IN_GAME_PREFAB_PATH = "Prefabs/MoreApps/MoreAppsButtonInGame";
    /// <summary>
    /// The more apps button prefab path in main menu.
    /// </summary>
    public const string MORE_APPS_BUTTON_MAIN_MENU_PREFAB_PATH = "Prefabs/MoreApps/MoreAppsButtonMainMenu";
#endregion

#region STORE CONSTANTS
	public const string STORE_KEY = "YOUR_GOOGLE_PLAY_LICENSE_KEY";			
	public const string ALL_PACKS = "UnlockAll";
	public const string DEFAULT_PACK = "DEFAULT_PACK";
	public const string STORE_PRODUCT_KEY = "Product";
	public const string STORE_ITEM_KEY = "Item";
	// Determinates if price should be displayed in store popup or not.
	public const string STORE_SHOW_PRICES = "Store_ShowPrices";
	// Store show prices countries. If local country is selected then price will be displayed else only Description.
	public const string STORE_SHOW_PRICE_COUNTRIES = "Store_ShowPriceCountries";
	// Specific prodict ID for removing ads. This product is available in Store popups. 
	public const string STORE_REMOVE_ADS_KEY = "Store_PurchaseRemovesAds";
	// Specific product ID for unlocking whole game. This product is available in Store popups. 
	public const string STORE_UNLOCK_ALL_KEY = "Store_PurchaseUnlocksAll";
	// Specific prodict ID for removing ads. This product is available in main menu popup when you are trying to start game and has locked badges. 
	public const string MAIN_MENU_REMOVE_ADS_KEY = "MainMenu_PurchaseRemovesAds";
	// Title showing in popup when user is trying to buy removing ads product in Store.
	public const string REMOVE_ADS_STORE_TITLE = "STORE_REMOVE_ADS";
	// Title showing in popup when user is trying to buy unlocking all badges product in Store.
	public const string UNLOCK_ALL_STORE_TITLE = "STORE_UNLOCKALL";
	/// <summary>
	/// The value equals the constant's name, like ALL_PACKS and DEFAULT_PACK above. It is not one
	/// of the STORE_ title keys that the surrounding comments describe.
	/// </summary>
	public const string UNLOCK_ALL_CONTENT = "UNLOCK_ALL_CONTENT";
	// Title showing in popup when user is trying to buy unlocking all badges and also removing product in Store.
	public const string UNLOCK_AND_REMOVE_STORE_TITLE = "STORE_UNLOCK_ALL_AND_REMOVE_ADS";
	// Default title showing in popup when user is trying to buy a product in Store.
	public const string DEFAULT_STORE_TITLE = "STORE_TITLE";
#endregion

#region SHARING CONSTANTS
	/// <summary>
	/// This is a localized key which my be different per game. It is a string which is showing how the photo will be called in attachment.
	/// </summary>
	public const string LOCALIZED_KEY_ATTACHMENT_NAME = "SHARING_EMAIL_ATTACHMENT_NAME";
#endregion

#region TELEMETRY CONSTANTS
	/// <summary>
	/// These are human-readable labels with spaces and mixed case, unlike the upper-case keys
	/// elsewhere in the class. Changing one changes the exact string every caller passes on, so
	/// values recorded before and after the change stop matching.
	/// </summary>
	public const string TELEMETRY_LOCATION_MAIN_MENU						= "Main Menu";
	public const string TELEMETRY_LOCATION_IN_GAME							= "In Game";
	public const string TELEMETRY_LOCATION_PARENTS_PAGE						= "Parents Page";
	public const string TELEMETRY_LOCATION_GALLERY							= "Gallery";
	public const string TELEMETRY_LOCATION_GALLERY_PARENTS					= "Parents Album";
	public const string TELEMETRY_LOCATION_GALLERY_KIDS						= "Kids Album";
	public const string TELEMETRY_LOCATION_STORE							= "Store";
	public const string TELEMETRY_LOCATION_SETTINGS							= "Settings";
	public const string TELEMETRY_RESULT_SUCCEED							= "Succeed";
	public const string TELEMETRY_RESULT_FAIL								= "Fail";
	public const string TELEMETRY_RESULT_CANCEL								= "Cancel";
	public const string TELEMETRY_CROSS_PROMOTION_ORGANIC					= "Organic";
	public const string TELEMETRY_CROSS_PROMOTION_PUSHED					= "Pushed";
	public const string TELEMETRY_USER_TYPE_FREE							= "Free";
	public const string TELEMETRY_USER_TYPE_PAID							= "Paid";
	public const string TELEMETRY_GAME_MODE_MATCH_THIS						= "Match This";
	public const string TELEMETRY_GAME_MODE_FREESTYLE						= "Freestyle";
	public const string TELEMETRY_MOVIE_SKIPPED								= "Skipped";
	public const string TELEMETRY_MOVIE_NOT_SKIPPED							= "Not Skipped";
	public const string TELEMETRY_SETTINGS_STATUS_ON						= "On";
	public const string TELEMETRY_SETTINGS_STATUS_OFF						= "Off";
	public const string TELEMETRY_CAMERA_MODE_FRIEND						= "Friend";
	public const string TELEMETRY_CAMERA_MODE_SELF							= "Self";
	public const string TELEMETRY_BRUSH_ERASER								= "Eraser";
	public const string TELEMETRY_BRUSH_SMALL								= "Small";
	public const string TELEMETRY_BRUSH_MEDIUM								= "Medium";
#endregion


#region PREVIEW WINDOT CONSTANTS
	/// <summary>
	/// The four icon paths share one folder and each names a single prefab, so none ends with a
	/// slash, unlike BACKGROUND_RESOURCES_PATH below.
	/// </summary>
	public const string CHARACTER_ICON_PATH									= "Prefabs/Challenges/PreviewWindows/StyleThatContent/CharacterIcon";
	public const string PATTERN_ICON_PATH									= "Prefabs/Challenges/PreviewWindows/StyleThatContent/PatternIcon";
	public const string POLISH_ICON_PATH									= "Prefabs/Challenges/PreviewWindows/StyleThatContent/PolishBottleIcon";
	public const string STICKER_ICON_PATH									= "Prefabs/Challenges/PreviewWindows/StyleThatContent/StickerIcon";
	/// <summary>
	/// The trailing slash lets a name be appended directly, as in BACKGROUND_RESOURCES_PATH +
	/// someName, with no separator added. Dropping the slash would fuse the folder and the file
	/// name.
	/// </summary>
	public const string BACKGROUND_RESOURCES_PATH							= "Materials/Background/";
#endregion


#region GAMEPLAY CONSTANTS
	/// <summary>
	/// ORDINAL_NUMBERS and NAIL_SHAPES each hold exactly five entries, matching this count. Finger
	/// index 0 maps to "First" and index 4 to "Fifth". Raising this count without extending those
	/// arrays would make index 5 fall out of range.
	/// </summary>
	public const int NUMBER_OF_FINGERS										= 5;
	/// <summary>
	/// The leading dot is included, so name + TEXTURE_EXT gives name.png. A caller that also adds a
	/// dot would produce name..png.
	/// </summary>
	public const string TEXTURE_EXT											= ".png";
	// Saved Textures name prefixes
	public const string GLITTERS_TEXTURE_PREFIX								= "GLITTER_TEXTURE";
	public const string COLOR_TEXTURE_PREFIX								= "COLOR_TEXTURE";
    /// <summary>
    /// Path.Combine inserts the platform separator, so for a persistent data path P this is
    /// P/Textures on platforms that use a forward slash. Being static readonly, it is computed once
    /// during type initialization rather than on every access.
    /// </summary>
    public static readonly string TEXTURES_SAVE_PATH                        = Path.Combine(Application.persistentDataPath, "Textures");
	/// <summary>
	/// The file name already ends in .png, so appending TEXTURE_EXT to it would double the
	/// extension. It holds no folder part, so it has to be combined with a directory to form a full
	/// path.
	/// </summary>
	public const string HAND_PHOTO_FILENAME									= "HandPhoto.png";
    // These values dictate how much the stickers or characters can scale.
	public const float MAX_CHARACTER_SCALE_RATIO							= 2.0f;
	/// <summary>
	/// A ratio of 1 gives stickers half the headroom of the 2.0 allowed for characters above.
	/// </summary>
	public const float MAX_STICKER_SCALE_RATIO								= 1f;
	public const float SCROLL_VELOCITY										= 2500.0f;
	/// <summary>
	/// Unlike the Match This nail and hand paths, this path and the sticker path have no trailing
	/// slash, so a child prefab name must be joined to them with a separator.
	/// </summary>
	public const string CHARACTER_PREFAB_PATH								= "Prefabs/GameScene/NailView/Characters";
	public const string STICKER_PREFAB_PATH									= "Prefabs/GameScene/NailView/Stickers";
#endregion


#region VIEWS CONSTANTS
	public const float UI_PANEL_ANIMATION_DURATION							=  0.25f;
	#region TAKING PHOTO CONSTANTS
	/// <summary>
	/// Both capture sizes are floats even though they are whole pixel counts, so division between
	/// them stays in floating point. 1024 / 768 gives about 1.333, the 4:3 shape, whereas int
	/// division would give 1.
	/// </summary>
	public const float PICTURE_TAKING_HEIGHT 								= 768;
	public const float PICTURE_TAKING_WIDTH 								= 1024;
	/// <summary>
	/// This is an int, unlike the two capture sizes. Keeping the 4:3 shape at height 256 would give
	/// a width of 256 × 1024 / 768 ≈ 341.3, which int arithmetic truncates to 341.
	/// </summary>
	public const int PICTURE_THUMBNAIL_HEIGHT 								= 256;
	public const string GALLERY_ITEM_INDEX_KEY								= "ITEM_INDEX_KEY";
	#endregion
	#region CHALLENGE SELECTION CONSTANTS
	public const string CHALLENGE_SELECTION_PAYOFF_KEY						= "SELECTION_PAYOFF_KEY";
	public const string CHALLENGE_GAME_MODE									= "GAME_MODE";
	public const string CHALLENGE_PREVIOUS_STATE							= "PREVIOUS_STATE";
	/// <summary>
	/// Alpha here is on Unity's 0 to 1 scale, so 0.4 means 40% opacity. That makes the outline
	/// twice as opaque as STICKER_MASK_ALPHA (0.2).
	/// </summary>
	public const float STICKER_OUTLINE_ALPHA								= 0.4f;
	#endregion	
	#region HAND PAYOFF CONSTANTS
	public const string PLACE_NAILS_KEY										= "PLACE_NAILS";
	#endregion
	#region GALLERY FULL VIEW CONSTANTS
	/// <summary>
	/// Each serialization key pairs with the default below it: OUTLINE_IS_LEFT with true and
	/// OUTLINE_IS_FRIEND_HAND with false.
	/// </summary>
	public const string SERIALIZE_OUTLINE_IS_LEFT			                = "OUTLINE_IS_LEFT";
	public const string SERIALIZE_OUTLINE_IS_FRIEND_HAND					= "OUTLINE_IS_FRIEND_HAND";
    public const bool DEFAULT_OUTLINE_IS_LEFT                               = true;
    public const bool DEFAULT_OUTLINE_IS_FRIEND_HAND		                = false;
	#endregion
	
	#region FINGER PLACEMENT CONSTANTS
	/// <summary>
	/// Each location string ends with an underscore, so it reads as a prefix when joined to another
	/// token. For example, MATCH_THIS_ followed by a name gives MATCH_THIS_ and that name with no
	/// extra separator.
	/// </summary>
	public const string MEDAL_PAYOFF_LOCATION_MAIN_MENU						= "MAIN_MENU_";
	public const string MEDAL_PAYOFF_LOCATION_MATCH_THIS					= "MATCH_THIS_";
	public const string MEDAL_PAYOFF_LOCATION_STYLE_THAT					= "STYLE_THAT_";
	/// <summary>
	/// On the same 0 to 1 alpha scale, 0.2 is 20% opacity, half of STICKER_OUTLINE_ALPHA.
	/// </summary>
	public const float STICKER_MASK_ALPHA									= 0.2f;
	#endregion

	#region MATCH THIS CONSTANTS
	/// <summary>
	/// The match this nail prefab path.
	/// </summary>
	public const string MATCH_THIS_NAIL_PREFAB_PATH							= "Prefabs/Challenges/PreviewWindows/Nails/";
	/// <summary>
	/// The match this hand prefab path.
	/// </summary>
	public const string MATCH_THIS_HAND_PREFAB_PATH							= "Prefabs/Challenges/PreviewWindows/Hands/";
	/// <summary>
	/// The sticker lines of symmetry.
	/// </summary>
	public static readonly Dictionary< string, int > STICKER_LINES_OF_SYMMETRY	= new Dictionary<string, int>
	{
		{ "YellowStar", 5 },
		{ "Sun", 8 },
		{ "RedFlower", 5 },
		{ "Daisy", 5 },
		{ "HexaGem", 12 },
		{ "RondGem", 8 },
	};
	/// <summary>
	/// This constant dictates the scale of nail art when playing Match This game mode.
	/// </summary>
	public const float MATCH_THIS_NAIL_SCALE										= 0.1f;
	#endregion

	#region GENERIC NEXT BUTTON
	public const string NEXT_BUTTON_PARAMTER_KEY = "NextButtonParameter";
	public const string NEXT_BUTTON_ACTIVATION_KEY = "NextButtonActivation";
	#endregion

	/// <summary>
	/// The ordinal numbers.
	/// </summary>
	public static readonly string[] ORDINAL_NUMBERS								=
	{
		"First",
		"Second",
		"Third",
		"Fourth",
		"Fifth",
	};
#endregion


#region FLOWCHART CONSTANTS
	/// <summary>
	/// Not every flowchart value matches its constant's name. KIDS_GALLERY_KEY is GALLERY,
	/// KIDS_GALLERY_FULL_VIEW_KEY is GALLERY_FULL_VIEW, PARENTS_GALLERY_KEY is PARENTS_GALLERY_VIEW
	/// and STORE_FLOW_KEY is STORE. Match on the value when looking for the state each key selects.
	/// </summary>
	public const string STORE_FLOW_KEY										= "STORE";
	public const string SETTINGS_KEY                                        = "SETTINGS";
	public const string MAIN_MENU_KEY										= "MAIN_MENU";
	public const string KIDS_GALLERY_KEY									= "GALLERY";
	public const string KIDS_GALLERY_FULL_VIEW_KEY							= "GALLERY_FULL_VIEW";
	public const string PARENTS_GALLERY_FULL_VIEW_KEY						= "PARENTS_GALLERY_FULL_VIEW";
	public const string PARENTS_GALLERY_KEY									= "PARENTS_GALLERY_VIEW";
	public const string PARENTS_CORNER_KEY									= "PARENTS_CORNER";
#endregion	


#region SCREEEN RATIOS CONSTANTS
	/// <summary>
	/// As an aspect value, 1.5 is exactly 3:2. That sits between 4:3 (about 1.33) and 16:9 (about
	/// 1.78), the other two ratios keyed in HAND_SCALE.
	/// </summary>
	public const float FILL_CANVAS_THRESHOLD								= 1.5f;
	/// <summary>
	/// If applied as plain multipliers, a 100-unit item would become 150 and a 100-unit UI element
	/// 125.
	/// </summary>
	public const float IPHONE_ITEM_SCALE_RATIO								= 1.5f;
	public const float IPHONE_UI_SCALE_RATIO								= 1.25f;
	/// <summary>
	/// There are three entries, one per ratio shown. A 16:9 screen looks up 1.45, a 3:2 screen 1.4
	/// and a 4:3 screen 1.2, so the scale grows as the screen widens. The indexer throws
	/// KeyNotFoundException for any eScreenRatio value not listed here, while TryGetValue returns
	/// false instead.
	/// </summary>
	public static readonly Dictionary< GameEnums.eScreenRatio, float > HAND_SCALE	= new Dictionary<GameEnums.eScreenRatio, float>
	{
		{ GameEnums.eScreenRatio.iPhone_16_9, 1.45f },
		{ GameEnums.eScreenRatio.iPhone_3_2 , 1.4f },
		{ GameEnums.eScreenRatio.iPad_4_3   , 1.2f },
	};
	/// <summary>
	/// X is 60 for every ratio. Y drops from 75 on 4:3 to 40 on 3:2 and 25 on 16:9, so wider
	/// screens get less vertical shift, and Z stays 0. A missing ratio throws on indexer lookup, as
	/// with HAND_SCALE.
	/// </summary>
	public static readonly Dictionary< GameEnums.eScreenRatio, Vector3 > HAND_POSITION_OFFSET	= new Dictionary<GameEnums.eScreenRatio, Vector3>
	{
		{ GameEnums.eScreenRatio.iPhone_16_9, new Vector3( 60,  25, 0 ) },
		{ GameEnums.eScreenRatio.iPhone_3_2 , new Vector3( 60 , 40, 0 ) },
		{ GameEnums.eScreenRatio.iPad_4_3   , new Vector3( 60 , 75, 0 ) },
	};
#endregion

#region VIDEOS AND IMAGES CONSTANTS
	/* 
	 * How many photos between two video views. 
	 * For example if imageBetweenVideo constant is set to 4 then in photo album there will be video after 
	 * every four consequtive photos are viewed.
	 */ 
	public const int ALBUM_PHOTO_VIEWS_BETWEEN_VOS									= 4;
#endregion


#region OPTIONS CONSTANTS
	/// <summary>
	/// There are six palettes, ordered by their trailing labels from CLEAR at index 0 to DARK BROWN
	/// at index 5. Indexes 1 and 2 both carry the MEDIUM label but hold different colors. Each
	/// entry passes three colors and a bool to ColorPalette.
	/// </summary>
	public static readonly ColorPalette[] SKIN_COLORS							= new ColorPalette[]
	{
		new ColorPalette(new Color(244, 222, 203, 255), new Color(212, 169, 132, 255), new Color(197, 113, 39, 255), true),	 // CLEAR
		new ColorPalette( new Color( 240, 206, 178, 255 ), new Color( 206, 162, 127, 255 ), new Color( 156, 93 ,  43, 255 ), true ),		// MEDIUM
		new ColorPalette( new Color( 234, 199, 176, 255 ), new Color( 188, 141, 110, 255 ), new Color( 146, 69 ,  18, 255 ), true ),		// MEDIUM
		new ColorPalette(new Color(219, 162, 126, 255), new Color(166, 107, 69, 255), new Color(126, 58, 14, 255), true),		// TAN
		new ColorPalette(new Color(199, 126, 69, 255), new Color(114, 68, 31, 255), new Color(128, 56, 0, 255), true),		// BROWN
		new ColorPalette(new Color(144, 82, 41, 255), new Color(56, 31, 22, 255), new Color(92, 38, 26, 255), true),			// DARK BROWN
	};
	

	/// <summary>
	/// There are thirty entries, keyed by case-sensitive color name. "Pink" is the key that
	/// DEFAULT_NAIL_PATTERN_COLOR_ID refers to, so renaming it breaks that default. Adding a
	/// duplicate key to any of these collection initializers makes Add throw during type
	/// initialization, which fails the first access to any static field of the class. Dictionary
	/// does not promise enumeration order, so the grouping comments are a reading aid only. Of the
	/// GEMS names, only HexaGem and RondGem have a STICKER_LINES_OF_SYMMETRY entry, so indexer
	/// lookups for the other three throw.
	/// </summary>
	public static readonly Dictionary< string, ColorPalette > GAME_COLORS		= new Dictionary<string, ColorPalette>()
	{
		// BASICS
		{ "Black"							, new ColorPalette( new Color( 255, 255, 255, 255 ), new Color(   0,   0,   0, 255 ), new Color(   0,   0,   0, 255 ), true ) },
		{ "White"							, new ColorPalette(new Color(255, 255, 255, 255), new Color(255, 255, 255, 255), new Color(161, 152, 152, 255), true  ) },
		{ "Grey"							, new ColorPalette(new Color(255, 255, 255, 255), new Color(179, 179, 179, 255), new Color(100, 100, 100, 255), true  ) },
		// -------------------------- Purples -----------------------------
		{ "Purple"                          , new ColorPalette(new Color(255, 255, 255, 255), new Color(120,  39, 139, 255), new Color(  0,   0,   0, 255), true  ) },
		{ "Violet"                          , new ColorPalette(new Color(255, 255, 255, 255), new Color(149,  97, 168, 255), new Color(  0,   0,   0, 255), true  ) },
		{ "Lilac"                           , new ColorPalette(new Color(255, 255, 255, 255), new Color(178, 149, 198, 255), new Color(149, 102, 188, 255), true  ) },
		{ "LightPurple"                     , new ColorPalette(new Color(255, 255, 255, 255), new Color(224, 215, 235, 255), new Color(151, 116, 197, 255), true  ) },
		// -------------------------- Blues -----------------------------
		{ "IceBlue"                         , new ColorPalette(new Color(255, 255, 255, 255), new Color(142, 216, 248, 255), new Color( 99, 152, 184, 255), true  ) },
		{ "RoyalBlue"                       , new ColorPalette(new Color(255, 255, 255, 255), new Color(  0, 121, 193, 255), new Color(  0,   0,   0, 255), true  ) },
		{ "SkyBlue"                         , new ColorPalette(new Color(255, 255, 255, 255), new Color(  0, 188, 228, 255), new Color(  0,   0,   0, 255), true  ) },
		{ "OceanBlue"                         , new ColorPalette(new Color(255, 255, 255, 255), new Color( 90, 197, 196, 255), new Color(  0,   0,   0, 255), true  ) },
		{ "LightBlue"                       , new ColorPalette(new Color(255, 255, 255, 255), new Color(188, 228, 229, 255), new Color( 99, 208, 214, 255), true  ) },
        // -------------------------- Aqua -----------------------------
		{ "LightAqua"                       , new ColorPalette(new Color(255, 255, 255, 255), new Color(191, 227, 211, 255), new Color( 66, 191, 147, 255), true  ) },
		// -------------------------- Greens -----------------------------
		{ "Green"                           , new ColorPalette(new Color(255, 255, 255, 255), new Color(  0, 169,  79, 255), new Color(  0,   0,   0, 255), true  ) },
		{ "AppleGreen"                      , new ColorPalette(new Color(255, 255, 255, 255), new Color(141, 198,  63, 255), new Color(  0,   0,   0, 255), true  ) },
		{ "LimeGreen"                       , new ColorPalette(new Color(255, 255, 255, 255), new Color(193, 216,  47, 255), new Color(  0,   0,   0, 255), true  ) },
		// -------------------------- Yellow -----------------------------
		{ "Yellow"                          , new ColorPalette(new Color(255, 255, 255, 255), new Color(255, 242,   0, 255), new Color(161, 157,   8, 255), true  ) },
		{ "Cream"                           , new ColorPalette(new Color(255, 255, 255, 255), new Color(255, 247, 151, 255), new Color(184, 181, 103, 255), true  ) },
		// -------------------------- Orange -----------------------------
		{ "Tan"                             , new ColorPalette(new Color(255, 255, 255, 255), new Color(211, 157,  96, 255), new Color(  0,   0,   0, 255), true  ) },
		{ "LightOrange"                     , new ColorPalette(new Color(255, 255, 255, 255), new Color(253, 186,  79, 255), new Color(  0,   0,   0, 255), true  ) },
	    { "Orange"                          , new ColorPalette(new Color(255, 255, 255, 255), new Color(248, 151,  40, 255), new Color(  0,   0,   0, 255), true  ) },
		// -------------------------- Reds -----------------------------
	    { "Red"                             , new ColorPalette(new Color(255, 255, 255, 255), new Color(227,  24,  55, 255), new Color(  0,   0,   0, 255), true ) },
		// -------------------------- Pink - Red -----------------------------
		{ "BrightPink"                      , new ColorPalette(new Color(255, 255, 255, 255), new Color(236,   0, 140, 255), new Color(  0,   0,   0, 255), true  ) },
		{ "HotPink"                         , new ColorPalette(new Color(255, 255, 255, 255), new Color(230,  64, 151, 255), new Color(  0,   0,   0, 255), true  ) },
		{ "Pink"                            , new ColorPalette(new Color(255, 255, 255, 255), new Color(238, 128, 179, 255), new Color(154,  36,  96, 255), true  ) },
		// -------------------------- Orange - Red -----------------------------
		{ "LightSalmon"                     , new ColorPalette(new Color(255, 255, 255, 255), new Color(248, 171, 173, 255), new Color(193, 125, 125, 255), true  ) },
		// -------------------------- Pink -----------------------------
		{ "LightPink"                       , new ColorPalette(new Color(255, 255, 255, 255), new Color(247, 185, 212, 255), new Color(197, 133, 164, 255), true  ) },
	    { "BlushPink"                       , new ColorPalette(new Color(255, 255, 255, 255), new Color(250, 213, 229, 255), new Color(199, 137, 168, 255), true  ) },
		{ "PastelPink"                      , new ColorPalette(new Color(255, 255, 255, 255), new Color(253, 228, 225, 255), new Color(206, 138, 129, 255), true  ) },
		{ "Eggshell"                        , new ColorPalette(new Color(255, 255, 255, 255), new Color(255, 230, 203, 255), new Color(197, 171, 133, 255), true  ) },
	};

	/// <summary>
	/// The nail shapes.
	/// </summary>
	public static readonly string[] NAIL_SHAPES									= new string[]
	{
		"Nail01",
		"Nail03",
		"Nail05",
		"Nail07",
		"Nail09",
	};
	
	/// <summary>
	/// The gems.
	/// </summary>
	public static readonly string[] GEMS										= new string[]
	{
		"BlueStar",
		"HexaGem",
		"PinkStar",
		"HeartFacet",
		"RondGem",
	};
#endregion


#region AUDIO CONSTANTS
	public const float MAIN_MENU_RETURN_VO_DO_NOT_PLAY_TIME						= 30.0f;
	/// <summary>
	/// Audio paths carry no file extension. STICKER_SNAP_SFX and POSITIVE_FEEDBACK_SFX hold the
	/// identical path, so both play the same clip, and changing one does not change the other.
	/// </summary>
	public const string STICKER_SNAP_SFX										= "Audio/SFX/NorleRia_Nails_SFX_InGame_CorrectSelection";
	public const string FINGER_ZOOM_IN											= "Audio/SFX/NorleRia_Nails_SFX_InGame_ZoomIn";
	public const string FREE_STYLE_FINALIZE_JINGLE								= "Audio/SFX/NorleRia_Nails_Jingle_InGame_CameraFinal";
	public const string NAIL_FINALIZE_JINGLE									= "Audio/SFX/NorleRia_Nails_Jingle_InGame_GoldStarFinal";
	public const string CUTE_NAIL_FINALIZE_JINGLE								= "Audio/SFX/NorleRia_Nails_Jingle_InGame_CuteStarFinal";
	public const string CHALLENGE_STAR_PAYOFF									= "Audio/SFX/NorleRia_Nails_SFX_Menu_NewGoldStar";
	public const string CHALLENGE_CUTE_STAR_PAYOFF								= "Audio/SFX/NorleRia_Nails_SFX_Menu_NewCuteStar";
	public const string FINALIZE_PAYOFF_JINGLE									= "Audio/SFX/NorleRia_Nails_Jingle_Payoff_PayoffSequence";
	public const string POSITIVE_FEEDBACK_SFX									= "Audio/SFX/NorleRia_Nails_SFX_InGame_CorrectSelection";
	public const string NEGATIVE_FEEDBACK_SFX									= "Audio/SFX/NorleRia_Nails_SFX_InGame_BadSelection";
	public const string REMOVE_STICKER_SFX										= "Audio/SFX/NorleRia_Nails_SFX_InGame_StickerRemoved";
    public const string NEW_DESIGNER_TITLE_JINGLE                                 = "Audio/SFX/NorleRia_Nails_Jingle_Menu_NewDesignerTitle";
	public const string ALL_TITLES_EARNED_JINGLE                                = "Audio/SFX/NorleRia_Nails_Jingle_AllChallengesComplete";
#endregion

	/// <summary>
	/// Being const rather than static like AGE_GATE_ENABLED, this cannot be switched while running.
	/// Its value is fixed into each caller when that caller is compiled.
	/// </summary>
	public const bool PARENT_PAGE_ENABLED                                       = false;
}
