/// <summary>
/// Builds the version text with the minor part padded to two digits, giving "1.00".
/// </summary>
public class AlriLixVersion
{
	public const int ALRILIX_MAJOR = 1;
	public const int ALRILIX_MINOR = 0;

	public static string GetVersion()
	{
		return ALRILIX_MAJOR.ToString() + "." + string.Format("{0:D2}", ALRILIX_MINOR);
	}
};
