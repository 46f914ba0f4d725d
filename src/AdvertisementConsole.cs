/*
 * Collects advertisement debug messages in a shared static list and draws them, colored by level,
 * in a draggable scrolling window built on GUIWindow. The four Log methods append an entry and
 * push the scroll offset to the bottom. OnGUI draws nothing while ShowConsole is false and
 * otherwise defers to the base class drawing. DrawConsoleWindow renders a button row followed by
 * every stored entry. Because the list, flag and scroll state are static, all instances and
 * callers share one log.
 */
using System.Collections.Generic;
using System.Diagnostics;

using UnityEngine;

using Landano.Advertisements;
using Landano.Advertisements.Debugging;

/// <summary>
/// A scrollable GUI window that displays debug statements throughout runtime. 
/// This object requires GUIWindow.cs
/// </summary>
public class AdvertisementConsole : GUIWindow
{
	// Show the console
	private static bool m_ShowConsole = false;
	// A list of all the debug statements in the console
	private static List<AdvertisementEvent> m_ConsoleContents = new List<AdvertisementEvent>();

	// A single console entry
	private struct AdvertisementEvent
	{
		public string log;
		public eLevel level;
	};

	// The level of debugging
	enum eLevel
	{
		SUCCESS, INFO, WARNING, ERROR
	};

	// Used for resetting the log to the bottom
	private static Vector2 m_ScrollPosition;
	// Used for the widths of the bar and thumb (drag handle)
	private static float m_ScrollBarWidth;

	protected override void Awake()
	{
		base.Awake();
		// The scroll bar and thumb width is 5% of the screen width, e.g. 54 px on a 1080 px wide
		// screen. It is applied to the skin near the end of each DrawConsoleWindow.
		m_ScrollBarWidth = Screen.width * 0.05f;
	}

	protected override void OnGUI()
	{
		if (!m_ShowConsole)
		{
			return;
		}

		base.OnGUI();
	}

	/// <summary>
	/// With Conditional, calls to this method, including evaluation of their arguments, are
	/// compiled away unless ADVERTISEMENT_CONSOLE is defined where the call is made. The other
	/// three Log methods behave the same way.
	/// </summary>
	[Conditional("ADVERTISEMENT_CONSOLE")]
	public static void LogInfo(string log)
	{
		m_ConsoleContents.Add(new AdvertisementEvent() { log = log, level = eLevel.INFO });
		// The scroll view clamps an infinite offset to its maximum on the next draw, so the newest
		// entry comes into view.
		m_ScrollPosition.y = float.PositiveInfinity;
	}

	[Conditional("ADVERTISEMENT_CONSOLE")]
	public static void LogWarning(string log)
	{
		m_ConsoleContents.Add(new AdvertisementEvent() { log = log, level = eLevel.WARNING });
		m_ScrollPosition.y = float.PositiveInfinity;
	}

	[Conditional("ADVERTISEMENT_CONSOLE")]
	public static void LogSuccess(string log)
	{
		m_ConsoleContents.Add(new AdvertisementEvent() { log = log, level = eLevel.SUCCESS });
		m_ScrollPosition.y = float.PositiveInfinity;
	}

	[Conditional("ADVERTISEMENT_CONSOLE")]
	public static void LogError(string log)
	{
		m_ConsoleContents.Add(new AdvertisementEvent() { log = log, level = eLevel.ERROR });
		m_ScrollPosition.y = float.PositiveInfinity;
	}

	public static bool ShowConsole
	{
		get { return m_ShowConsole; }
		set { m_ShowConsole = value; }
	}

	protected override void DrawConsoleWindow(int id)
	{
		base.DrawConsoleWindow(id);

		// The button row is capped at the window width and at a tenth of the window height.
		GUILayout.BeginHorizontal(GUILayout.MaxWidth(m_ConsoleWindowRect.width), GUILayout.MaxHeight(m_ConsoleWindowRect.height / 10f));

		if (GUILayout.Button("Trigger All Chartboost Locations"))
		{
			TouchManager.Instance.CancelAllTouches();

			var chartboost = AdvertisementHelper.GetAdWrapper<Landano.Chartboost.CBWrapper>();
			if (chartboost != null)
			{
			}
		}

		if (GUILayout.Button("Clear Console"))
		{
			m_ConsoleContents.Clear();
		}
		GUILayout.EndHorizontal();

		m_ScrollPosition = GUILayout.BeginScrollView(m_ScrollPosition);
		for (int i = 0; i < m_ConsoleContents.Count; i++)
		{
			AdvertisementEvent advertisement = m_ConsoleContents[i];
			// INFO entries take the default branch and draw white.
			switch (advertisement.level)
			{
				case eLevel.SUCCESS:
					GUI.contentColor = Color.green;
					break;
				case eLevel.ERROR:
					GUI.contentColor = Color.red;
					break;
				case eLevel.WARNING:
					GUI.contentColor = Color.yellow;
					break;
				default:
					GUI.contentColor = Color.white;
					break;
			}

			// The font size is written to the shared GUI skin, so it also applies to labels drawn
			// elsewhere afterwards.
			GUI.skin.label.fontSize = (int)m_FontSize;
			GUILayout.Label(advertisement.log);
		}
		GUI.skin.verticalScrollbar.fixedWidth = m_ScrollBarWidth;
		GUI.skin.verticalScrollbarThumb.fixedWidth = m_ScrollBarWidth;
		GUILayout.EndScrollView();

		GUI.DragWindow(new Rect(0, 0, CONSOLE_WINDOW_W, CONSOLE_WINDOW_H));
	}
}
