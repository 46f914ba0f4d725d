namespace GameEnums
{
	/// <summary>
	/// What changed on a nail, as reported to the challenge progress feedback.
	/// </summary>
	public enum eNailActivityChange
	{
		ITEM_ID,
		NAIL_SHAPE,
		PATTERN_COLOR,
		PATTERN_SCALE,
		POLISH_COVERAGE,
		STICKER_MOVED,
		STICKER_REMOVED
	}
}
