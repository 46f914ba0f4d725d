namespace GameEnums
{
	/// <summary>
	/// The kind of texture a nail pattern layer shows.
	/// </summary>
	public enum ePatternType
	{
		PATTERN,
		TIP
	}
}
