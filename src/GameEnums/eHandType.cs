namespace GameEnums
{
	/// <summary>
	/// The kind of hand being decorated: none loaded yet, the model hand, a photo of a hand, or a
	/// child hand.
	/// </summary>
	public enum eHandType
	{
		NONE,
		MODEL,
		PHOTO,
		CHILD
	}
}
