namespace TelraTia.UnityIAP.UI
{
	/// <summary>
	/// A message the store shows the user about one of its events.
	/// </summary>
	public interface IStoreEventNotification
	{
		bool ShouldBeDisplayed { get; }
		void Show();
	}
}
