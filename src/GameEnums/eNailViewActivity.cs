namespace GameEnums
{
	/// <summary>
	/// The steps of decorating a nail, in the order they are played.
	/// </summary>
	public enum eNailViewActivity
	{
		SHAPES,
		POLISH,
		GLITTER,
		PATTERNS,
		TIP,
		CHARACTER,
		STICKERS
	}
}
