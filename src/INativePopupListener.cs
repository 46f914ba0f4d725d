/// <summary>
/// An object that shows a native popup through Utils.ShowNativePopup: the popup answers it by
/// message, with the text of the button pressed.
/// </summary>
public interface INativePopupListener
{
	void OnNativePopupOtherButton(string message);
	void OnNativePopupCancel(string message);
}
