/*
 * The game's telemetry events, one static method each. A method named <Context><event> logs the event
 * "<Context>.<event>" through EllaRix with its arguments as parameters; a method ending in _Start or _End starts
 * or ends the timed event named without that ending. Some names are built at run time and called through
 * GenericFunctions.TelemetryInvoke: by nail ordinal (First..Fifth), by finger (1..5) and by Match This challenge
 * number (1..13: a challenge gives one star, and the player titles, DESIGNER_TITLE_01..13 up to GLAMOUR_QUEEN,
 * climb by stars in thirteen steps).
 */
using System.Collections.Generic;
using TelraTia.Telemetry;

/// <summary>
/// The class holds no state. Each public method makes exactly one call to one of the three private
/// helpers at the end, passing fixed event and key strings and whatever arguments the caller gave.
/// None of them checks its input or returns a value. Changing any string literal here changes the
/// name or key that EllaRix receives.
/// </summary>
public static class Telemetry
{
	#region Main menu
	/// <summary>
	/// Timers carry no parameters, because StartTimer takes only an event name. Details about the
	/// session have to go through a separate LogEvent call such as MainMenuSession_User_Type.
	/// </summary>
	public static void MainMenuTimer_Session_Start()
	{
		StartTimer("MainMenu.Timer_Session");
	}

	public static void MainMenuTimer_Hand_Start()
	{
		StartTimer("MainMenu.Timer_Hand");
	}

	/// <summary>
	/// This call and MainMenuTimer_Hand_Start are tied together only by the literal
	/// "MainMenu.Timer_Hand". If that text is edited in one of them, it must be edited in the other
	/// as well.
	/// </summary>
	public static void MainMenuTimer_Hand_End()
	{
		EndTimer("MainMenu.Timer_Hand");
	}

	public static void MainMenuTimer_Nail_Start()
	{
		StartTimer("MainMenu.Timer_Nail");
	}

	public static void MainMenuTimer_Nail_End()
	{
		// As with the hand timer, this must use exactly the string given in
		// MainMenuTimer_Nail_Start. The hand and nail timers use different names, so these calls
		// never end or affect each other.
		EndTimer("MainMenu.Timer_Nail");
	}

	/// <summary>
	/// Only the _Start ending is dropped from the method name; the word Timer stays in the event
	/// name. MainMenuIAP_First_Served_Timer_Start therefore starts
	/// "MainMenu.IAP_First_Served_Timer", not "MainMenu.IAP_First_Served".
	/// </summary>
	public static void MainMenuIAP_First_Served_Timer_Start()
	{
		StartTimer("MainMenu.IAP_First_Served_Timer");
	}

	public static void MainMenuIAP_First_Served_Timer_End()
	{
		EndTimer("MainMenu.IAP_First_Served_Timer");
	}

	public static void MainMenuIAP_First_Purchase_Start()
	{
		StartTimer("MainMenu.IAP_First_Purchase");
	}

	/// <summary>
	/// With one key-value pair, LogEvent builds a one-entry dictionary: a result of "A" is sent as
	/// {"result": "A"}. A null result is sent as an empty string, not dropped.
	/// </summary>
	public static void MainMenuSession_User_Type(string result)
	{
		LogEvent("MainMenu.Session_User_Type", "result", result);
	}

	public static void MainMenuIntro_Completed(string result)
	{
		LogEvent("MainMenu.Intro_Completed", "result", result);
	}

	public static void MainMenuLanguage(string language)
	{
		LogEvent("MainMenu.Language", "language", language);
	}

	public static void MainMenuGame_Mode(string mode)
	{
		LogEvent("MainMenu.Game_Mode", "mode", mode);
	}

	/// <summary>
	/// Passing no extra arguments gives LogEvent a zero-length array. Its dictionary then stays
	/// null, and EllaRix receives null instead of an empty parameter set.
	/// </summary>
	public static void MainMenuStar_Tap()
	{
		LogEvent("MainMenu.Star_Tap");
	}

	public static void MainMenuParentsCornerButton_Tapped(string location)
	{
		LogEvent("MainMenu.ParentsCornerButton_Tapped", "location", location);
	}

	/// <summary>
	/// The pairs are passed as key, value, key, value. LogEvent reads them two at a time, so result
	/// "A" and location "B" become {"result": "A", "location": "B"}. Swapping the order of the
	/// arguments here would swap the keys and values.
	/// </summary>
	public static void MainMenuHome_Button_Tap(string result, string location)
	{
		LogEvent("MainMenu.Home_Button_Tap", "result", result, "location", location);
	}

	public static void MainMenuBackground_Select(string background)
	{
		LogEvent("MainMenu.Background_Select", "background", background);
	}

	/// <summary>
	/// The key "colour" is shared with MainMenuColour_Used and MainMenuPattern_Colour_Used. Only
	/// the event name tells these three apart in the data sent.
	/// </summary>
	public static void MainMenuHand_Colour(string colour)
	{
		LogEvent("MainMenu.Hand_Colour", "colour", colour);
	}

	public static void MainMenuNail_Type(string type)
	{
		LogEvent("MainMenu.Nail_Type", "type", type);
	}

	public static void MainMenuColour_Used(string colour)
	{
		LogEvent("MainMenu.Colour_Used", "colour", colour);
	}

	public static void MainMenuBrush_Used(string brush)
	{
		LogEvent("MainMenu.Brush_Used", "brush", brush);
	}

	public static void MainMenuPattern_Used(string pattern)
	{
		LogEvent("MainMenu.Pattern_Used", "pattern", pattern);
	}

	/// <summary>
	/// The colour of a pattern goes under the same key "colour" as a plain colour, so the event
	/// name "MainMenu.Pattern_Colour_Used" is the only thing that separates the two.
	/// </summary>
	public static void MainMenuPattern_Colour_Used(string colour)
	{
		LogEvent("MainMenu.Pattern_Colour_Used", "colour", colour);
	}

	public static void MainMenuCharacter_Used(string character)
	{
		LogEvent("MainMenu.Character_Used", "character", character);
	}

	public static void MainMenuStamp_Used(string stamp)
	{
		LogEvent("MainMenu.Stamp_Used", "stamp", stamp);
	}

	/// <summary>
	/// Both completion events send only their name. Any detail about which nail or hand was
	/// finished would need a parameter added to this method and to its LogEvent call.
	/// </summary>
	public static void MainMenuNails_Completed()
	{
		LogEvent("MainMenu.Nails_Completed");
	}

	public static void MainMenuHands_Completed()
	{
		LogEvent("MainMenu.Hands_Completed");
	}
	#endregion

	#region Match This
	/// <summary>
	/// Match This events repeat the context: "MatchThis" before the dot and "matchthis" in lower
	/// case after it. For example, MatchThismatchthis_Intro logs "MatchThis.matchthis_Intro". A new
	/// method in this region must keep both parts for its name to follow the others.
	/// </summary>
	public static void MatchThismatchthis_Intro(string result)
	{
		LogEvent("MatchThis.matchthis_Intro", "result", result);
	}

	public static void MatchThismatchthis_Help()
	{
		LogEvent("MatchThis.matchthis_Help");
	}

	/// <summary>
	/// Challenge_Select, Challenge_Select_Free and Challenge_Select_Paid are three separate events
	/// that share the key "challenge". Nothing here links them, so the caller decides which ones
	/// are logged for one selection.
	/// </summary>
	public static void MatchThismatchthis_Challenge_Select(string challenge)
	{
		LogEvent("MatchThis.matchthis_Challenge_Select", "challenge", challenge);
	}

	public static void MatchThismatchthis_Challenge_Select_Free(string challenge)
	{
		LogEvent("MatchThis.matchthis_Challenge_Select_Free", "challenge", challenge);
	}

	public static void MatchThismatchthis_Challenge_Select_Paid(string challenge)
	{
		LogEvent("MatchThis.matchthis_Challenge_Select_Paid", "challenge", challenge);
	}

	/// <summary>
	/// This mode-wide timer uses the name "MatchThis.matchthis_Timer", which differs from every
	/// per-challenge timer name such as "MatchThis.matchthis_Challenge3_Timer". Starting or ending
	/// one of them never touches the others through these calls.
	/// </summary>
	public static void MatchThismatchthis_Timer_Start()
	{
		StartTimer("MatchThis.matchthis_Timer");
	}

	public static void MatchThismatchthis_Timer_End()
	{
		EndTimer("MatchThis.matchthis_Timer");
	}

	public static void MatchThismatchthis_Background_Select(string background)
	{
		LogEvent("MatchThis.matchthis_Background_Select", "background", background);
	}

	public static void MatchThismatchthis_Hand_Colour(string colour)
	{
		LogEvent("MatchThis.matchthis_Hand_Colour", "colour", colour);
	}

	public static void MatchThismatchthis_Nail_Type(string type)
	{
		LogEvent("MatchThis.matchthis_Nail_Type", "type", type);
	}

	public static void MatchThismatchthis_Colour_Used(string colour)
	{
		LogEvent("MatchThis.matchthis_Colour_Used", "colour", colour);
	}

	public static void MatchThismatchthis_Brush_Used(string brush)
	{
		LogEvent("MatchThis.matchthis_Brush_Used", "brush", brush);
	}

	public static void MatchThismatchthis_Pattern_Used(string pattern)
	{
		LogEvent("MatchThis.matchthis_Pattern_Used", "pattern", pattern);
	}

	public static void MatchThismatchthis_Pattern_Colour_Used(string colour)
	{
		LogEvent("MatchThis.matchthis_Pattern_Colour_Used", "colour", colour);
	}

	public static void MatchThismatchthis_Character_Used(string character)
	{
		LogEvent("MatchThis.matchthis_Character_Used", "character", character);
	}

	public static void MatchThismatchthis_Stamp_Used(string stamp)
	{
		LogEvent("MatchThis.matchthis_Stamp_Used", "stamp", stamp);
	}

	/// <summary>
	/// The mode string is passed through unchanged under the key "mode", the same key
	/// MainMenuGame_Mode and FreeStylefreestyle_Camera_Mode use with their own event names.
	/// </summary>
	public static void MatchThismatchthis_Camera_Mode(string mode)
	{
		LogEvent("MatchThis.matchthis_Camera_Mode", "mode", mode);
	}

	/// <summary>
	/// This event carries no challenge parameter. To tell which challenge a hand belongs to, the
	/// data has to be read together with the Challenge_Complete events that take one.
	/// </summary>
	public static void MatchThismatchthis_Hand_Complete()
	{
		LogEvent("MatchThis.matchthis_Hand_Complete");
	}

	/// <summary>
	/// As with selection, the plain, Free and Paid completion events are independent calls with the
	/// same "challenge" key. Each one that the caller wants recorded has to be called separately.
	/// </summary>
	public static void MatchThismatchthis_Challenge_Complete(string challenge)
	{
		LogEvent("MatchThis.matchthis_Challenge_Complete", "challenge", challenge);
	}

	public static void MatchThismatchthis_Challenge_Complete_Free(string challenge)
	{
		LogEvent("MatchThis.matchthis_Challenge_Complete_Free", "challenge", challenge);
	}

	public static void MatchThismatchthis_Challenge_Complete_Paid(string challenge)
	{
		LogEvent("MatchThis.matchthis_Challenge_Complete_Paid", "challenge", challenge);
	}

	/// <summary>
	/// The star event is keyed by the challenge string, not by a star count. One call records one
	/// awarded star for the challenge named.
	/// </summary>
	public static void MatchThismatchthis_Cute_Star_Awarded(string challenge)
	{
		LogEvent("MatchThis.matchthis_Cute_Star_Awarded", "challenge", challenge);
	}

	/// <summary>
	/// The title is sent unchanged under the key "title". This method does not check it against any
	/// list of known titles.
	/// </summary>
	public static void MatchThismatchthis_Title_Awarded(string title)
	{
		LogEvent("MatchThis.matchthis_Title_Awarded", "title", title);
	}
	#endregion

	#region Match This, by nail (called by name: GenericFunctions.TelemetryInvoke)
	/// <summary>
	/// These five methods follow the ordinals First through Fifth. Because they are reached by a
	/// name built at run time, each name must stay exactly as spelled, including the lower-case
	/// "matchthis" and the "_Nail_Complete" ending, or the built name no longer finds a method.
	/// </summary>
	public static void MatchThismatchthis_First_Nail_Complete()
	{
		LogEvent("MatchThis.matchthis_First_Nail_Complete");
	}

	public static void MatchThismatchthis_Second_Nail_Complete()
	{
		LogEvent("MatchThis.matchthis_Second_Nail_Complete");
	}

	public static void MatchThismatchthis_Third_Nail_Complete()
	{
		LogEvent("MatchThis.matchthis_Third_Nail_Complete");
	}

	public static void MatchThismatchthis_Fourth_Nail_Complete()
	{
		LogEvent("MatchThis.matchthis_Fourth_Nail_Complete");
	}

	public static void MatchThismatchthis_Fifth_Nail_Complete()
	{
		LogEvent("MatchThis.matchthis_Fifth_Nail_Complete");
	}
	#endregion

	#region Match This, by challenge and finger (called by name: GenericFunctions.TelemetryInvoke)
	/// <summary>
	/// Each of the thirteen challenges has the same seven methods: Timer_Start, Timer_End and
	/// Finger1 to Finger5 _Steps_Complete, which makes 91 in this region. Adding a fourteenth
	/// challenge means adding all seven with the number in both the method name and the event
	/// string.
	/// </summary>
	public static void MatchThismatchthis_Challenge1_Timer_Start()
	{
		StartTimer("MatchThis.matchthis_Challenge1_Timer");
	}

	/// <summary>
	/// Challenge1's timer is closed only by this literal matching the one in
	/// MatchThismatchthis_Challenge1_Timer_Start. A mismatch in the number would end a different
	/// challenge's timer name.
	/// </summary>
	public static void MatchThismatchthis_Challenge1_Timer_End()
	{
		EndTimer("MatchThis.matchthis_Challenge1_Timer");
	}

	/// <summary>
	/// The finger events all use the key "activity". A call for challenge 1, finger 1 with "A" logs
	/// "MatchThis.matchthis_Challenge1_Finger1_Steps_Complete" with {"activity": "A"}.
	/// </summary>
	public static void MatchThismatchthis_Challenge1_Finger1_Steps_Complete(string activity)
	{
		LogEvent("MatchThis.matchthis_Challenge1_Finger1_Steps_Complete", "activity", activity);
	}

	public static void MatchThismatchthis_Challenge1_Finger2_Steps_Complete(string activity)
	{
		LogEvent("MatchThis.matchthis_Challenge1_Finger2_Steps_Complete", "activity", activity);
	}

	public static void MatchThismatchthis_Challenge1_Finger3_Steps_Complete(string activity)
	{
		LogEvent("MatchThis.matchthis_Challenge1_Finger3_Steps_Complete", "activity", activity);
	}

	public static void MatchThismatchthis_Challenge1_Finger4_Steps_Complete(string activity)
	{
		LogEvent("MatchThis.matchthis_Challenge1_Finger4_Steps_Complete", "activity", activity);
	}

	public static void MatchThismatchthis_Challenge1_Finger5_Steps_Complete(string activity)
	{
		LogEvent("MatchThis.matchthis_Challenge1_Finger5_Steps_Complete", "activity", activity);
	}

	/// <summary>
	/// The Challenge2 block repeats the Challenge1 pattern, with only the number changed in the
	/// method names and in the event strings.
	/// </summary>
	public static void MatchThismatchthis_Challenge2_Timer_Start()
	{
		StartTimer("MatchThis.matchthis_Challenge2_Timer");
	}

	public static void MatchThismatchthis_Challenge2_Timer_End()
	{
		EndTimer("MatchThis.matchthis_Challenge2_Timer");
	}

	public static void MatchThismatchthis_Challenge2_Finger1_Steps_Complete(string activity)
	{
		LogEvent("MatchThis.matchthis_Challenge2_Finger1_Steps_Complete", "activity", activity);
	}

	public static void MatchThismatchthis_Challenge2_Finger2_Steps_Complete(string activity)
	{
		LogEvent("MatchThis.matchthis_Challenge2_Finger2_Steps_Complete", "activity", activity);
	}

	public static void MatchThismatchthis_Challenge2_Finger3_Steps_Complete(string activity)
	{
		LogEvent("MatchThis.matchthis_Challenge2_Finger3_Steps_Complete", "activity", activity);
	}

	public static void MatchThismatchthis_Challenge2_Finger4_Steps_Complete(string activity)
	{
		LogEvent("MatchThis.matchthis_Challenge2_Finger4_Steps_Complete", "activity", activity);
	}

	public static void MatchThismatchthis_Challenge2_Finger5_Steps_Complete(string activity)
	{
		LogEvent("MatchThis.matchthis_Challenge2_Finger5_Steps_Complete", "activity", activity);
	}

	public static void MatchThismatchthis_Challenge3_Timer_Start()
	{
		StartTimer("MatchThis.matchthis_Challenge3_Timer");
	}

	public static void MatchThismatchthis_Challenge3_Timer_End()
	{
		EndTimer("MatchThis.matchthis_Challenge3_Timer");
	}

	public static void MatchThismatchthis_Challenge3_Finger1_Steps_Complete(string activity)
	{
		LogEvent("MatchThis.matchthis_Challenge3_Finger1_Steps_Complete", "activity", activity);
	}

	public static void MatchThismatchthis_Challenge3_Finger2_Steps_Complete(string activity)
	{
		LogEvent("MatchThis.matchthis_Challenge3_Finger2_Steps_Complete", "activity", activity);
	}

	public static void MatchThismatchthis_Challenge3_Finger3_Steps_Complete(string activity)
	{
		LogEvent("MatchThis.matchthis_Challenge3_Finger3_Steps_Complete", "activity", activity);
	}

	public static void MatchThismatchthis_Challenge3_Finger4_Steps_Complete(string activity)
	{
		LogEvent("MatchThis.matchthis_Challenge3_Finger4_Steps_Complete", "activity", activity);
	}

	public static void MatchThismatchthis_Challenge3_Finger5_Steps_Complete(string activity)
	{
		LogEvent("MatchThis.matchthis_Challenge3_Finger5_Steps_Complete", "activity", activity);
	}

	public static void MatchThismatchthis_Challenge4_Timer_Start()
	{
		StartTimer("MatchThis.matchthis_Challenge4_Timer");
	}

	public static void MatchThismatchthis_Challenge4_Timer_End()
	{
		EndTimer("MatchThis.matchthis_Challenge4_Timer");
	}

	public static void MatchThismatchthis_Challenge4_Finger1_Steps_Complete(string activity)
	{
		LogEvent("MatchThis.matchthis_Challenge4_Finger1_Steps_Complete", "activity", activity);
	}

	public static void MatchThismatchthis_Challenge4_Finger2_Steps_Complete(string activity)
	{
		LogEvent("MatchThis.matchthis_Challenge4_Finger2_Steps_Complete", "activity", activity);
	}

	public static void MatchThismatchthis_Challenge4_Finger3_Steps_Complete(string activity)
	{
		LogEvent("MatchThis.matchthis_Challenge4_Finger3_Steps_Complete", "activity", activity);
	}

	public static void MatchThismatchthis_Challenge4_Finger4_Steps_Complete(string activity)
	{
		LogEvent("MatchThis.matchthis_Challenge4_Finger4_Steps_Complete", "activity", activity);
	}

	public static void MatchThismatchthis_Challenge4_Finger5_Steps_Complete(string activity)
	{
		LogEvent("MatchThis.matchthis_Challenge4_Finger5_Steps_Complete", "activity", activity);
	}

	public static void MatchThismatchthis_Challenge5_Timer_Start()
	{
		StartTimer("MatchThis.matchthis_Challenge5_Timer");
	}

	public static void MatchThismatchthis_Challenge5_Timer_End()
	{
		EndTimer("MatchThis.matchthis_Challenge5_Timer");
	}

	public static void MatchThismatchthis_Challenge5_Finger1_Steps_Complete(string activity)
	{
		LogEvent("MatchThis.matchthis_Challenge5_Finger1_Steps_Complete", "activity", activity);
	}

	public static void MatchThismatchthis_Challenge5_Finger2_Steps_Complete(string activity)
	{
		LogEvent("MatchThis.matchthis_Challenge5_Finger2_Steps_Complete", "activity", activity);
	}

	/// <summary>
	/// For example, challenge 5, finger 3 resolves to this method, and the activity value is logged
	/// as the event "MatchThis.matchthis_Challenge5_Finger3_Steps_Complete".
	/// </summary>
	public static void MatchThismatchthis_Challenge5_Finger3_Steps_Complete(string activity)
	{
		LogEvent("MatchThis.matchthis_Challenge5_Finger3_Steps_Complete", "activity", activity);
	}

	public static void MatchThismatchthis_Challenge5_Finger4_Steps_Complete(string activity)
	{
		LogEvent("MatchThis.matchthis_Challenge5_Finger4_Steps_Complete", "activity", activity);
	}

	public static void MatchThismatchthis_Challenge5_Finger5_Steps_Complete(string activity)
	{
		LogEvent("MatchThis.matchthis_Challenge5_Finger5_Steps_Complete", "activity", activity);
	}

	public static void MatchThismatchthis_Challenge6_Timer_Start()
	{
		StartTimer("MatchThis.matchthis_Challenge6_Timer");
	}

	public static void MatchThismatchthis_Challenge6_Timer_End()
	{
		EndTimer("MatchThis.matchthis_Challenge6_Timer");
	}

	public static void MatchThismatchthis_Challenge6_Finger1_Steps_Complete(string activity)
	{
		LogEvent("MatchThis.matchthis_Challenge6_Finger1_Steps_Complete", "activity", activity);
	}

	public static void MatchThismatchthis_Challenge6_Finger2_Steps_Complete(string activity)
	{
		LogEvent("MatchThis.matchthis_Challenge6_Finger2_Steps_Complete", "activity", activity);
	}

	public static void MatchThismatchthis_Challenge6_Finger3_Steps_Complete(string activity)
	{
		LogEvent("MatchThis.matchthis_Challenge6_Finger3_Steps_Complete", "activity", activity);
	}

	public static void MatchThismatchthis_Challenge6_Finger4_Steps_Complete(string activity)
	{
		LogEvent("MatchThis.matchthis_Challenge6_Finger4_Steps_Complete", "activity", activity);
	}

	public static void MatchThismatchthis_Challenge6_Finger5_Steps_Complete(string activity)
	{
		LogEvent("MatchThis.matchthis_Challenge6_Finger5_Steps_Complete", "activity", activity);
	}

	public static void MatchThismatchthis_Challenge7_Timer_Start()
	{
		StartTimer("MatchThis.matchthis_Challenge7_Timer");
	}

	public static void MatchThismatchthis_Challenge7_Timer_End()
	{
		EndTimer("MatchThis.matchthis_Challenge7_Timer");
	}

	public static void MatchThismatchthis_Challenge7_Finger1_Steps_Complete(string activity)
	{
		LogEvent("MatchThis.matchthis_Challenge7_Finger1_Steps_Complete", "activity", activity);
	}

	public static void MatchThismatchthis_Challenge7_Finger2_Steps_Complete(string activity)
	{
		LogEvent("MatchThis.matchthis_Challenge7_Finger2_Steps_Complete", "activity", activity);
	}

	public static void MatchThismatchthis_Challenge7_Finger3_Steps_Complete(string activity)
	{
		LogEvent("MatchThis.matchthis_Challenge7_Finger3_Steps_Complete", "activity", activity);
	}

	public static void MatchThismatchthis_Challenge7_Finger4_Steps_Complete(string activity)
	{
		LogEvent("MatchThis.matchthis_Challenge7_Finger4_Steps_Complete", "activity", activity);
	}

	public static void MatchThismatchthis_Challenge7_Finger5_Steps_Complete(string activity)
	{
		LogEvent("MatchThis.matchthis_Challenge7_Finger5_Steps_Complete", "activity", activity);
	}

	public static void MatchThismatchthis_Challenge8_Timer_Start()
	{
		StartTimer("MatchThis.matchthis_Challenge8_Timer");
	}

	public static void MatchThismatchthis_Challenge8_Timer_End()
	{
		EndTimer("MatchThis.matchthis_Challenge8_Timer");
	}

	public static void MatchThismatchthis_Challenge8_Finger1_Steps_Complete(string activity)
	{
		LogEvent("MatchThis.matchthis_Challenge8_Finger1_Steps_Complete", "activity", activity);
	}

	public static void MatchThismatchthis_Challenge8_Finger2_Steps_Complete(string activity)
	{
		LogEvent("MatchThis.matchthis_Challenge8_Finger2_Steps_Complete", "activity", activity);
	}

	public static void MatchThismatchthis_Challenge8_Finger3_Steps_Complete(string activity)
	{
		LogEvent("MatchThis.matchthis_Challenge8_Finger3_Steps_Complete", "activity", activity);
	}

	public static void MatchThismatchthis_Challenge8_Finger4_Steps_Complete(string activity)
	{
		LogEvent("MatchThis.matchthis_Challenge8_Finger4_Steps_Complete", "activity", activity);
	}

	public static void MatchThismatchthis_Challenge8_Finger5_Steps_Complete(string activity)
	{
		LogEvent("MatchThis.matchthis_Challenge8_Finger5_Steps_Complete", "activity", activity);
	}

	public static void MatchThismatchthis_Challenge9_Timer_Start()
	{
		StartTimer("MatchThis.matchthis_Challenge9_Timer");
	}

	public static void MatchThismatchthis_Challenge9_Timer_End()
	{
		EndTimer("MatchThis.matchthis_Challenge9_Timer");
	}

	public static void MatchThismatchthis_Challenge9_Finger1_Steps_Complete(string activity)
	{
		LogEvent("MatchThis.matchthis_Challenge9_Finger1_Steps_Complete", "activity", activity);
	}

	public static void MatchThismatchthis_Challenge9_Finger2_Steps_Complete(string activity)
	{
		LogEvent("MatchThis.matchthis_Challenge9_Finger2_Steps_Complete", "activity", activity);
	}

	public static void MatchThismatchthis_Challenge9_Finger3_Steps_Complete(string activity)
	{
		LogEvent("MatchThis.matchthis_Challenge9_Finger3_Steps_Complete", "activity", activity);
	}

	public static void MatchThismatchthis_Challenge9_Finger4_Steps_Complete(string activity)
	{
		LogEvent("MatchThis.matchthis_Challenge9_Finger4_Steps_Complete", "activity", activity);
	}

	public static void MatchThismatchthis_Challenge9_Finger5_Steps_Complete(string activity)
	{
		LogEvent("MatchThis.matchthis_Challenge9_Finger5_Steps_Complete", "activity", activity);
	}

	/// <summary>
	/// From challenge 10 on, the number has two digits. A name built at run time has to produce
	/// "Challenge10", not a zero-padded or reordered form.
	/// </summary>
	public static void MatchThismatchthis_Challenge10_Timer_Start()
	{
		StartTimer("MatchThis.matchthis_Challenge10_Timer");
	}

	public static void MatchThismatchthis_Challenge10_Timer_End()
	{
		EndTimer("MatchThis.matchthis_Challenge10_Timer");
	}

	public static void MatchThismatchthis_Challenge10_Finger1_Steps_Complete(string activity)
	{
		LogEvent("MatchThis.matchthis_Challenge10_Finger1_Steps_Complete", "activity", activity);
	}

	public static void MatchThismatchthis_Challenge10_Finger2_Steps_Complete(string activity)
	{
		LogEvent("MatchThis.matchthis_Challenge10_Finger2_Steps_Complete", "activity", activity);
	}

	public static void MatchThismatchthis_Challenge10_Finger3_Steps_Complete(string activity)
	{
		LogEvent("MatchThis.matchthis_Challenge10_Finger3_Steps_Complete", "activity", activity);
	}

	public static void MatchThismatchthis_Challenge10_Finger4_Steps_Complete(string activity)
	{
		LogEvent("MatchThis.matchthis_Challenge10_Finger4_Steps_Complete", "activity", activity);
	}

	public static void MatchThismatchthis_Challenge10_Finger5_Steps_Complete(string activity)
	{
		LogEvent("MatchThis.matchthis_Challenge10_Finger5_Steps_Complete", "activity", activity);
	}

	public static void MatchThismatchthis_Challenge11_Timer_Start()
	{
		StartTimer("MatchThis.matchthis_Challenge11_Timer");
	}

	public static void MatchThismatchthis_Challenge11_Timer_End()
	{
		EndTimer("MatchThis.matchthis_Challenge11_Timer");
	}

	public static void MatchThismatchthis_Challenge11_Finger1_Steps_Complete(string activity)
	{
		LogEvent("MatchThis.matchthis_Challenge11_Finger1_Steps_Complete", "activity", activity);
	}

	public static void MatchThismatchthis_Challenge11_Finger2_Steps_Complete(string activity)
	{
		LogEvent("MatchThis.matchthis_Challenge11_Finger2_Steps_Complete", "activity", activity);
	}

	public static void MatchThismatchthis_Challenge11_Finger3_Steps_Complete(string activity)
	{
		LogEvent("MatchThis.matchthis_Challenge11_Finger3_Steps_Complete", "activity", activity);
	}

	public static void MatchThismatchthis_Challenge11_Finger4_Steps_Complete(string activity)
	{
		LogEvent("MatchThis.matchthis_Challenge11_Finger4_Steps_Complete", "activity", activity);
	}

	public static void MatchThismatchthis_Challenge11_Finger5_Steps_Complete(string activity)
	{
		LogEvent("MatchThis.matchthis_Challenge11_Finger5_Steps_Complete", "activity", activity);
	}

	public static void MatchThismatchthis_Challenge12_Timer_Start()
	{
		StartTimer("MatchThis.matchthis_Challenge12_Timer");
	}

	public static void MatchThismatchthis_Challenge12_Timer_End()
	{
		EndTimer("MatchThis.matchthis_Challenge12_Timer");
	}

	public static void MatchThismatchthis_Challenge12_Finger1_Steps_Complete(string activity)
	{
		LogEvent("MatchThis.matchthis_Challenge12_Finger1_Steps_Complete", "activity", activity);
	}

	public static void MatchThismatchthis_Challenge12_Finger2_Steps_Complete(string activity)
	{
		LogEvent("MatchThis.matchthis_Challenge12_Finger2_Steps_Complete", "activity", activity);
	}

	public static void MatchThismatchthis_Challenge12_Finger3_Steps_Complete(string activity)
	{
		LogEvent("MatchThis.matchthis_Challenge12_Finger3_Steps_Complete", "activity", activity);
	}

	public static void MatchThismatchthis_Challenge12_Finger4_Steps_Complete(string activity)
	{
		LogEvent("MatchThis.matchthis_Challenge12_Finger4_Steps_Complete", "activity", activity);
	}

	public static void MatchThismatchthis_Challenge12_Finger5_Steps_Complete(string activity)
	{
		LogEvent("MatchThis.matchthis_Challenge12_Finger5_Steps_Complete", "activity", activity);
	}

	/// <summary>
	/// Challenge13 is the last numbered block. Its timer pair and finger events mirror the earlier
	/// ones exactly.
	/// </summary>
	public static void MatchThismatchthis_Challenge13_Timer_Start()
	{
		StartTimer("MatchThis.matchthis_Challenge13_Timer");
	}

	public static void MatchThismatchthis_Challenge13_Timer_End()
	{
		EndTimer("MatchThis.matchthis_Challenge13_Timer");
	}

	public static void MatchThismatchthis_Challenge13_Finger1_Steps_Complete(string activity)
	{
		LogEvent("MatchThis.matchthis_Challenge13_Finger1_Steps_Complete", "activity", activity);
	}

	public static void MatchThismatchthis_Challenge13_Finger2_Steps_Complete(string activity)
	{
		LogEvent("MatchThis.matchthis_Challenge13_Finger2_Steps_Complete", "activity", activity);
	}

	public static void MatchThismatchthis_Challenge13_Finger3_Steps_Complete(string activity)
	{
		LogEvent("MatchThis.matchthis_Challenge13_Finger3_Steps_Complete", "activity", activity);
	}

	public static void MatchThismatchthis_Challenge13_Finger4_Steps_Complete(string activity)
	{
		LogEvent("MatchThis.matchthis_Challenge13_Finger4_Steps_Complete", "activity", activity);
	}

	/// <summary>
	/// This is the last of the per-challenge finger methods. A finger number beyond 5 or a
	/// challenge beyond 13 has no method here to match.
	/// </summary>
	public static void MatchThismatchthis_Challenge13_Finger5_Steps_Complete(string activity)
	{
		LogEvent("MatchThis.matchthis_Challenge13_Finger5_Steps_Complete", "activity", activity);
	}
	#endregion

	#region Free Style
	/// <summary>
	/// Free Style uses the same double-context naming as Match This: FreeStylefreestyle_Timer_Start
	/// starts "FreeStyle.freestyle_Timer". It also has its own timer name, so it does not interact
	/// with the Match This timers.
	/// </summary>
	public static void FreeStylefreestyle_Timer_Start()
	{
		StartTimer("FreeStyle.freestyle_Timer");
	}

	public static void FreeStylefreestyle_Timer_End()
	{
		EndTimer("FreeStyle.freestyle_Timer");
	}

	public static void FreeStylefreestyle_Background_Select(string background)
	{
		LogEvent("FreeStyle.freestyle_Background_Select", "background", background);
	}

	public static void FreeStylefreestyle_Hand_Colour(string colour)
	{
		LogEvent("FreeStyle.freestyle_Hand_Colour", "colour", colour);
	}

	public static void FreeStylefreestyle_Nail_Type(string type)
	{
		LogEvent("FreeStyle.freestyle_Nail_Type", "type", type);
	}

	public static void FreeStylefreestyle_Colour_Used(string colour)
	{
		LogEvent("FreeStyle.freestyle_Colour_Used", "colour", colour);
	}

	public static void FreeStylefreestyle_Brush_Used(string brush)
	{
		LogEvent("FreeStyle.freestyle_Brush_Used", "brush", brush);
	}

	public static void FreeStylefreestyle_Pattern_Used(string pattern)
	{
		LogEvent("FreeStyle.freestyle_Pattern_Used", "pattern", pattern);
	}

	public static void FreeStylefreestyle_Pattern_Colour_Used(string colour)
	{
		LogEvent("FreeStyle.freestyle_Pattern_Colour_Used", "colour", colour);
	}

	public static void FreeStylefreestyle_Character_Used(string character)
	{
		LogEvent("FreeStyle.freestyle_Character_Used", "character", character);
	}

	public static void FreeStylefreestyle_Stamp_Used(string stamp)
	{
		LogEvent("FreeStyle.freestyle_Stamp_Used", "stamp", stamp);
	}

	/// <summary>
	/// The back button event reuses the key "activity", the same key the Match This finger events
	/// use. The value is passed through unchanged, with null sent as an empty string.
	/// </summary>
	public static void FreeStylefreestyle_Back_Button(string activity)
	{
		LogEvent("FreeStyle.freestyle_Back_Button", "activity", activity);
	}

	public static void FreeStylefreestyle_Camera_Mode(string mode)
	{
		LogEvent("FreeStyle.freestyle_Camera_Mode", "mode", mode);
	}

	/// <summary>
	/// Initial and Repeat are two separate events that differ only in their suffix. Which one is
	/// logged for a completed hand is up to the caller.
	/// </summary>
	public static void FreeStylefreestyle_Hand_Complete_Initial()
	{
		LogEvent("FreeStyle.freestyle_Hand_Complete_Initial");
	}

	public static void FreeStylefreestyle_Hand_Complete_Repeat()
	{
		LogEvent("FreeStyle.freestyle_Hand_Complete_Repeat");
	}
	#endregion

	#region Free Style, by nail (called by name: GenericFunctions.TelemetryInvoke)
	/// <summary>
	/// This region has ten methods, one Initial and one Repeat for each ordinal from First to
	/// Fifth. A name built at run time has to carry both the ordinal and the suffix, for example
	/// "Third" and "_Repeat".
	/// </summary>
	public static void FreeStylefreestyle_First_Nail_Complete_Initial()
	{
		LogEvent("FreeStyle.freestyle_First_Nail_Complete_Initial");
	}

	public static void FreeStylefreestyle_First_Nail_Complete_Repeat()
	{
		LogEvent("FreeStyle.freestyle_First_Nail_Complete_Repeat");
	}

	public static void FreeStylefreestyle_Second_Nail_Complete_Initial()
	{
		LogEvent("FreeStyle.freestyle_Second_Nail_Complete_Initial");
	}

	public static void FreeStylefreestyle_Second_Nail_Complete_Repeat()
	{
		LogEvent("FreeStyle.freestyle_Second_Nail_Complete_Repeat");
	}

	public static void FreeStylefreestyle_Third_Nail_Complete_Initial()
	{
		LogEvent("FreeStyle.freestyle_Third_Nail_Complete_Initial");
	}

	public static void FreeStylefreestyle_Third_Nail_Complete_Repeat()
	{
		LogEvent("FreeStyle.freestyle_Third_Nail_Complete_Repeat");
	}

	public static void FreeStylefreestyle_Fourth_Nail_Complete_Initial()
	{
		LogEvent("FreeStyle.freestyle_Fourth_Nail_Complete_Initial");
	}

	public static void FreeStylefreestyle_Fourth_Nail_Complete_Repeat()
	{
		LogEvent("FreeStyle.freestyle_Fourth_Nail_Complete_Repeat");
	}

	public static void FreeStylefreestyle_Fifth_Nail_Complete_Initial()
	{
		LogEvent("FreeStyle.freestyle_Fifth_Nail_Complete_Initial");
	}

	public static void FreeStylefreestyle_Fifth_Nail_Complete_Repeat()
	{
		LogEvent("FreeStyle.freestyle_Fifth_Nail_Complete_Repeat");
	}
	#endregion

	#region Parents' corner
	/// <summary>
	/// Parents' corner events use "ParentsCorner." followed by a "settings_" name. Only
	/// settings_Tapped has no parameter.
	/// </summary>
	public static void ParentsCornersettings_Tapped()
	{
		LogEvent("ParentsCorner.settings_Tapped");
	}

	public static void ParentsCornersettings_Language(string language)
	{
		LogEvent("ParentsCorner.settings_Language", "language", language);
	}

	/// <summary>
	/// Music, Soundeffects and Voiceovers all send their value under the key "result". Their event
	/// names are what separate one setting from another.
	/// </summary>
	public static void ParentsCornersettings_Music(string result)
	{
		LogEvent("ParentsCorner.settings_Music", "result", result);
	}

	public static void ParentsCornersettings_Soundeffects(string result)
	{
		LogEvent("ParentsCorner.settings_Soundeffects", "result", result);
	}

	public static void ParentsCornersettings_Voiceovers(string result)
	{
		LogEvent("ParentsCorner.settings_Voiceovers", "result", result);
	}
	#endregion

	#region Album and store
	/// <summary>
	/// The album and store events break the Context.event pattern, with no context and no dot. The
	/// method Album logs just "Album", and Album_PictureTap logs "Album_PictureTap".
	/// </summary>
	public static void Album(string location)
	{
		LogEvent("Album", "location", location);
	}

	public static void Album_PictureTap(string album)
	{
		LogEvent("Album_PictureTap", "album", album);
	}

	public static void Album_Picture_Device_Tap()
	{
		LogEvent("Album_Picture_Device_Tap");
	}

	/// <summary>
	/// The two values become {"result": ..., "album": ...}. Either one passed as null is sent as an
	/// empty string while the other is kept.
	/// </summary>
	public static void Album_Picture_Device_Saved(string result, string album)
	{
		LogEvent("Album_Picture_Device_Saved", "result", result, "album", album);
	}

	public static void Album_Delete(string result)
	{
		LogEvent("Album_Delete", "result", result);
	}

	/// <summary>
	/// The source string is sent under the key "source", with no check on its content.
	/// </summary>
	public static void IAP_Store_Served(string source)
	{
		LogEvent("IAP_Store_Served", "source", source);
	}

	/// <summary>
	/// The store timer's name, "IAP_Timer", has no context prefix. It is a different name from
	/// "MainMenu.IAP_First_Served_Timer", so these two timers are separate.
	/// </summary>
	public static void IAP_Timer_Start()
	{
		StartTimer("IAP_Timer");
	}

	/// <summary>
	/// This end call matches IAP_Timer_Start only through the shared literal "IAP_Timer".
	/// </summary>
	public static void IAP_Timer_End()
	{
		EndTimer("IAP_Timer");
	}
	#endregion

	#region Logging
	/// <summary>
	/// The method turns a flat list of alternating keys and values into the dictionary that
	/// EllaRix.LogEvent takes. Every public event method with parameters passes them through this
	/// one place.
	/// </summary>
	private static void LogEvent(string eventName, params string[] keysAndValues)
	{
		// Parameters stay null when the method gets no extra arguments, so an event with no
		// parameters reaches EllaRix as null, not as an empty dictionary.
		Dictionary<string, string> parameters = null;
		// A single leftover argument still creates a dictionary. With a length of 1, the loop
		// below never runs, and an empty dictionary is passed on.
		if (keysAndValues.Length > 0)
		{
			parameters = new Dictionary<string, string>();
			// The condition i + 1 < Length reads only complete pairs. With three items, i = 0
			// takes the pair at 0 and 1, then i = 2 stops because 3 < 3 is false, so the third
			// item is ignored instead of read past the end.
			for (int i = 0; i + 1 < keysAndValues.Length; i += 2)
			{
				// The indexer lets a repeated key overwrite the earlier value. For example, keys
				// "a", "a" with values "1", "2" leave {"a": "2"}. A null value is replaced by an
				// empty string, but a null key would make the Dictionary throw.
				parameters[keysAndValues[i]] = keysAndValues[i + 1] ?? string.Empty;
			}
		}
		// The same call is made whether or not there are parameters; only the dictionary argument
		// differs between the null and the non-null case.
		EllaRix.LogEvent(eventName, parameters);
	}

	/// <summary>
	/// The name passed here is all that links a start to its end. Callers give the literal from
	/// their Start method, and the matching End method repeats it.
	/// </summary>
	private static void StartTimer(string eventName)
	{
		EllaRix.StartTimedEvent(eventName);
	}

	/// <summary>
	/// Ending a timer needs only the name. Nothing here checks whether StartTimer was called with
	/// that name first.
	/// </summary>
	private static void EndTimer(string eventName)
	{
		EllaRix.EndTimedEvent(eventName);
	}
	#endregion
}
