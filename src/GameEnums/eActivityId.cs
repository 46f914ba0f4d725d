namespace GameEnums
{
	/// <summary>
	/// The game modes. Challenges carry MATCH_THIS or STYLE_THAT; the names are used in resource
	/// paths and save keys.
	/// </summary>
	public enum eActivityId
	{
		FREE_STYLE,
		MATCH_THIS,
		STYLE_THAT
	}
}
