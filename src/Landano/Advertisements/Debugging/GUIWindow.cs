/*
 * Base MonoBehaviour for an on-screen debug window, drawn with Unity's immediate-mode GUI, that
 * blocks game touch input while the pointer is over it. Awake sizes the window from the screen and
 * builds a translucent background texture. OnGUI then runs each GUI event: it captures the current
 * EventSystem, switches input off or on depending on whether the pointer is inside the window, and
 * draws the window through the overridable DrawConsoleWindow. The window rect, texture, font size
 * and EventSystem are static, so all instances share them.
 */
namespace Landano.Advertisements.Debugging {
	using UnityEngine;
	using UnityEngine.EventSystems;

	public class GUIWindow : MonoBehaviour {
		#region Constants
		protected const float FONT_SCALE = 40f;
		#endregion
		
		protected virtual void Awake () {
			// On a 1920x1080 screen the window is about 1477x831, and its x offset is about 222,
			// which centres it horizontally; y is fixed at 100.
			CONSOLE_WINDOW_W = Screen.width / 1.3f;
			CONSOLE_WINDOW_H = Screen.height / 1.3f;
			m_ConsoleWindowRect = new Rect((Screen.width - CONSOLE_WINDOW_W) / 2f, 100, CONSOLE_WINDOW_W, CONSOLE_WINDOW_H);

			m_BackgroundTexture = new Texture2D(1, 1);
			m_BackgroundTexture.SetPixel(0, 0, new Color(0f, 0f, 0f, 0.7f));
			m_BackgroundTexture.Apply();
		}
		
		protected virtual void OnDestroy () {
			// Always make sure that touches are re-enabled when destroying the Advertisement console
			EnableTouches();
		}

		protected virtual void OnGUI () {
			GUI.skin.button.wordWrap = true;
			GUI.matrix = Matrix4x4.TRS(Vector3.zero, Quaternion.identity, Vector3.one); // Stops GUI from scaling
			GUI.skin.button.stretchHeight = true;
			GUI.skin.label.stretchHeight = true;
			
			if (m_CurrentEventSystem == null) {
				m_CurrentEventSystem = EventSystem.current;
			}
			
			// Make sure that while interacting with the window that the touches are disabled
			if (m_ConsoleWindowRect.Contains(Event.current.mousePosition)) {
				DisableTouches();
			} else if (!m_ConsoleWindowRect.Contains(Event.current.mousePosition)) {
				EnableTouches();
			}
			
			// GUILayout.Window returns the possibly updated rect, so storing it keeps the next
			// Contains check in line with what is drawn.
			m_ConsoleWindowRect = GUILayout.Window(0, m_ConsoleWindowRect, DrawConsoleWindow, string.Empty, GUI.skin.textArea);
		}

		protected virtual void DrawConsoleWindow (int id) {
			// draw box
			GUI.DrawTexture(new Rect(0, 0, m_ConsoleWindowRect.width, m_ConsoleWindowRect.height), m_BackgroundTexture);

			// adjust font size
			m_FontSize = Mathf.Min(Screen.width, Screen.height) / FONT_SCALE;
			// Scales with the shorter screen side, e.g. 1080 / 40 = 27.
			GUI.skin.button.fontSize = (int)m_FontSize;
			GUI.skin.label.fontSize = (int)m_FontSize;
		}

		protected virtual void EnableTouches () {
			// The flag is true only after DisableTouches has run, so repeated per-frame calls
			// restore input once.
			if (m_ConsoleTouchesEnabled) {
				if (!TouchManager.IsInstanceNull) {
					TouchManager.Instance.IsHandlingTouches = true;
				}

				if (m_CurrentEventSystem != null) {
					m_CurrentEventSystem.enabled = true;
				}

				m_ConsoleTouchesEnabled = false;
			}
		}

		protected virtual void DisableTouches () {
			if (!m_ConsoleTouchesEnabled) {
				if (!TouchManager.IsInstanceNull) {
					TouchManager.Instance.IsHandlingTouches = false;
				}

				if (m_CurrentEventSystem != null) {
					m_CurrentEventSystem.enabled = false;
				}

				m_ConsoleTouchesEnabled = true;
			}
		}
		

		protected static float m_FontSize = 16f;
		
		protected static float CONSOLE_WINDOW_W;
		protected static float CONSOLE_WINDOW_H;
		protected static Rect m_ConsoleWindowRect;
		
		protected static Texture2D m_BackgroundTexture;

		protected static EventSystem m_CurrentEventSystem;
		protected bool m_ConsoleTouchesEnabled;
	}
}
