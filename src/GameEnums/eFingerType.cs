namespace GameEnums
{
	/// <summary>
	/// The five fingers of a hand, thumb first: the index of a nail on the hand. The names are read
	/// from the challenge XML and used in save keys and resource paths.
	/// </summary>
	public enum eFingerType
	{
		THUMB,
		INDEX,
		MIDDLE,
		RING,
		PINKY
	}
}
