using System.Collections;

using TelraTia.JsonUtilities;
using NorleRia.Extensions;

/// <summary>
/// Represents the hand settings and trackers.
/// </summary>
public class HandData
{
	#region Constants

	public const int DEFAULT_COLOR_TONE = 0;
	public const bool DEFAULT_IS_LEFT = true;
	public const bool DEFAULT_IS_PHOTO = false;
	public const bool DEFAULT_IS_PICTURE_TAKEN = false;
	public const bool DEFAULT_IS_FRIEND_HAND = false;
	
	private const string SAVE_NAME = "HandData";
	private const string SERIALIZE_IS_LEFT = "IS_LEFT";
	private const string SERIALIZE_IS_FRIEND_HAND = "IS_FRIEND_HAND";
	private const string SERIALIZE_IS_PHOTO_TAKEN = "IS_PHOTO_TAKEN";
	private const string SERIALIZE_IS_PHOTO_HAND = "IS_PHOTO_HAND";
	private const string SERIALIZE_SHAPE_ID = "SHAPE_ID";
	public const string DEFAULT_SHAPE_ID = "Nail01";
	public const string MASK_TEXTURE_PATH = "Textures/NailMasks/";
	
	#endregion

	#region Private Attributes

	private int m_ColorTone;
	private bool m_IsLeft;
	private bool m_IsFriendHand;
	private bool m_IsPictureTaken;

	// Saved
	private GameEnums.eHandType m_HandType;
	
	// Saved
	private string m_ShapeId;
	
	#endregion

	#region Public Accessors

	public GameEnums.eHandType HandType
	{
		get
		{
			return m_HandType;
		}
		set
		{
			m_HandType = value;
		}
	}

	public int ColorTone
	{
		get
		{
			return m_ColorTone;
		}
		set
		{
			m_ColorTone = value;
		}
	}

	public bool IsLeft
	{
		get
		{
			return m_IsLeft;
		}
		set
		{
			m_IsLeft = value;
		}
	}

	public bool IsFriendHand
	{
		get
		{
			return m_IsFriendHand;
		}
		set
		{
			m_IsFriendHand = value;
		}
	}

	public bool IsPictureTaken
	{
		get
		{
			return m_IsPictureTaken;
		}
		set
		{
			m_IsPictureTaken = value;
		}
	}
	
	public string ShapeID
	{
		get
		{
			return m_ShapeId;
		}
		set
		{
			m_ShapeId = value;
		}
	}
	
	#endregion
	
	
	#region Public Methods
	
	/// <summary>
	/// Reset all details in the hand and all nail details to the default
	/// </summary>
	public void ResetToDefaults()
	{
		ResetToDefaults(ConfigurationManager.Instance.GetBoolValue("DefaultHandIsPhoto", DEFAULT_IS_PHOTO) ? GameEnums.eHandType.PHOTO : GameEnums.eHandType.MODEL);
	}
	
	/// <summary>
	/// Resets to defaults with given hand type.
	/// </summary>
	/// <param name="handType">Hand type.</param>
	public void ResetToDefaults(GameEnums.eHandType handType)
	{
		// Default colour tone
		m_ColorTone = ConfigurationManager.Instance.GetIntValue("DefaultHandColorTone", DEFAULT_COLOR_TONE);
		m_IsFriendHand = ConfigurationManager.Instance.GetBoolValue("DefaultHandIsFriendHand", DEFAULT_IS_FRIEND_HAND);
		m_IsPictureTaken = false;
		m_HandType = handType;
		
		// Models are hardcoded to the left hand
		m_IsLeft = (m_HandType == GameEnums.eHandType.MODEL ? true : ConfigurationManager.Instance.GetBoolValue("DefaultHandIsLeft", DEFAULT_IS_LEFT));
		
		// Default shape
		ResetNailShape();
	}
	
	/// <summary>
	/// Save the hand data.
	/// </summary>
	public void Save()
	{
		string dataString;

		Hashtable saveData = new Hashtable();
		saveData.Add(SERIALIZE_IS_LEFT, m_IsLeft);
		saveData.Add(SERIALIZE_IS_FRIEND_HAND, m_IsFriendHand);
		saveData.Add(SERIALIZE_IS_PHOTO_TAKEN, m_IsPictureTaken);
		saveData.Add(SERIALIZE_IS_PHOTO_HAND, (m_HandType == GameEnums.eHandType.PHOTO));
		saveData.Add(SERIALIZE_SHAPE_ID, m_ShapeId);

		// Encode data as JSON output
		dataString = LandanoJson.jsonEncode(saveData, false, false);

		// Save the shape id json string
		SaveManager.Instance.Save(SAVE_NAME, dataString);
		SaveManager.Instance.Save();
	}
	
	/// <summary>
	/// Load the hand data.
	/// </summary>
	public void Load()
	{
		// Retrieve the data and if it exists then load it, otherwise set to defaults
		string dataString = SaveManager.Instance.Load(SAVE_NAME, string.Empty);
		
		if (!string.IsNullOrEmpty(dataString))
		{
			// Parse out the json data we saved
			Hashtable loadData = dataString.hashtableFromJson();
			
			m_IsLeft = loadData.GetValue(SERIALIZE_IS_LEFT, DEFAULT_IS_LEFT);
			m_IsFriendHand = loadData.GetValue(SERIALIZE_IS_FRIEND_HAND, DEFAULT_IS_FRIEND_HAND);
			m_IsPictureTaken = loadData.GetValue(SERIALIZE_IS_PHOTO_TAKEN, DEFAULT_IS_PICTURE_TAKEN);
			m_HandType = loadData.GetValue(SERIALIZE_IS_PHOTO_HAND, DEFAULT_IS_PHOTO) ? GameEnums.eHandType.PHOTO : GameEnums.eHandType.MODEL;

			// get the saved shape id string
			m_ShapeId = loadData.GetValue<string>(SERIALIZE_SHAPE_ID, DEFAULT_SHAPE_ID);
		}
		else
		{
			ResetToDefaults();
		}
	}
	#endregion

	
	/// <summary>
	/// Resets the shape id back to default on non-picture challenges, so, when returning to main menu it won't default to the last shape id used.
	/// </summary>
	public void ResetNailShape()
	{
		m_ShapeId = ConfigurationManager.Instance.GetStringValue("DefaultNailShapeID", DEFAULT_SHAPE_ID);
	}
}
