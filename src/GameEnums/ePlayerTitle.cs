namespace GameEnums
{
	/// <summary>
	/// The designer titles earned with challenge stars, highest first: ChallengeManager.GetPlayerTitle
	/// returns the first title whose star threshold is met and falls back on the last one, and Medal
	/// counts its sprites from the end.
	/// </summary>
	public enum ePlayerTitle
	{
		GLAMOUR_QUEEN,
		DESIGNER_TITLE_13,
		DESIGNER_TITLE_12,
		DESIGNER_TITLE_11,
		DESIGNER_TITLE_10,
		DESIGNER_TITLE_09,
		DESIGNER_TITLE_08,
		DESIGNER_TITLE_07,
		DESIGNER_TITLE_06,
		DESIGNER_TITLE_05,
		DESIGNER_TITLE_04,
		DESIGNER_TITLE_03,
		DESIGNER_TITLE_02,
		DESIGNER_TITLE_01
	}
}
