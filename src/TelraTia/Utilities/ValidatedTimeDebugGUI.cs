/*
 * Draws a full-screen IMGUI box with the validated clock's text, green while trusted and red
 * otherwise.
 */
namespace TelraTia.Utilities
{
  using UnityEngine;

  public class ValidatedTimeDebugGUI : MonoBehaviour
  {
    private  GUIStyle m_BoxStyle;

    #region Private Properties

    private GUIStyle BoxStyle
    {
      // Created on first access, which happens inside OnGUI, where GUI.skin is available.
      get { return m_BoxStyle ?? (m_BoxStyle = CreateBoxStyle()); }
    }

    #endregion
    
    #region  MonoBehaviour

    private void OnGUI()
    {
      // The color is reassigned every frame so it follows trust changes.
      BoxStyle.normal.textColor = ValidatedTime.IsTrusted ? Color.green : Color.red;
      GUILayout.Box( ValidatedTime.Instance.ToString(), BoxStyle, GUILayout.ExpandWidth( true ), GUILayout.ExpandHeight( true ), GUILayout.Width( Screen.width ), GUILayout.Height( Screen.height ) );
    }

    #endregion

    #region Private Methods

    private static GUIStyle CreateBoxStyle()
    {
      // The font scales with screen height: 1000 pixels gives size 20.
      var style = new GUIStyle( GUI.skin.box ) { alignment = TextAnchor.LowerCenter, fontSize = Mathf.RoundToInt( Screen.height / 50f ), fontStyle = FontStyle.Bold, richText = true};
      return style;
    }

    #endregion
  }
}
