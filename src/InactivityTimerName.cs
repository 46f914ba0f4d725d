/*
 * Declares named inactivity-timer identifiers as static instances of a type-safe enum. It also
 * adds an implicit conversion from a string that passes the value to the base class's
 * ImplicitOperator.
 */
using System;

/// <summary>
/// Used to identify inactivity timers.
/// </summary>
public class InactivityTimerName : TypeSafeEnum
{
	/// <summary>
	/// The as-cast yields null when the base returns an object that is not an InactivityTimerName,
	/// so converting a plain string can produce null.
	/// </summary>
	public static implicit operator InactivityTimerName(String value){
		return ImplicitOperator(value) as InactivityTimerName;
	}

	/// <summary>
	/// Each entry is a distinct instance created once, when the class is first initialized.
	/// </summary>
	public static readonly InactivityTimerName WHEEL = new InactivityTimerName();
	public static readonly InactivityTimerName NEXT_BUTTON = new InactivityTimerName();
	public static readonly InactivityTimerName FINALIZE_BUTTON = new InactivityTimerName();
	public static readonly InactivityTimerName NAIL = new InactivityTimerName();
	public static readonly InactivityTimerName MAIN_MENU_CHOOSE_ACTIVITY_PROMPT_VO = new InactivityTimerName();
	public static readonly InactivityTimerName CHALLENGE_SELECTION_PROMPT_VO = new InactivityTimerName();
	public static readonly InactivityTimerName PHOTO_VIEW_PROMPT_VO = new InactivityTimerName();
	public static readonly InactivityTimerName PHOTO_PICTURE_VIEW_PROMPT_VO = new InactivityTimerName();
	public static readonly InactivityTimerName PHOTO_NAIL_PLACEMENT_PROMPT_VO = new InactivityTimerName();
	public static readonly InactivityTimerName VO_NAIL = new InactivityTimerName();
	public static readonly InactivityTimerName COLOR_WHEEL_PULSE = new InactivityTimerName();
	public static readonly InactivityTimerName HORIZONTAL_TRAY_PULSE = new InactivityTimerName();
	public static readonly InactivityTimerName SCALE_SLIDER_PULSE = new InactivityTimerName();
	public static readonly InactivityTimerName PREVIEW_WINDOW_PROMPT_VO = new InactivityTimerName();
	public static readonly InactivityTimerName PHOTO_TAKE_PICTURE_BUTTON_PULSE = new InactivityTimerName();
	public static readonly InactivityTimerName PHOTO_ACEEPT_PICTURE_BUTTON_PULSE = new InactivityTimerName();
}
