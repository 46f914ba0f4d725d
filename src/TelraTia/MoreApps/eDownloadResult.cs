namespace TelraTia.MoreApps {

	/// <summary>
	/// Where the download of a more apps image stands.
	/// </summary>
	public enum eDownloadResult {
		NONE,
		SUCCESS,
		ERROR
	}
}
