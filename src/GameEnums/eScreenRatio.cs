namespace GameEnums
{
	/// <summary>
	/// The screen ratio families the layouts are made for (see GenericFunctions.ScreenRatio).
	/// </summary>
	public enum eScreenRatio
	{
		iPad_4_3,
		iPhone_3_2,
		iPhone_16_9
	}
}
