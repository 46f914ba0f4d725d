using UnityEngine;
using System;

/// <summary>
/// A helper function for the BezierPath editor, which standardizes the fields between helper functions.
/// </summary>
public class BezierHelperFunction
{
    protected KeyCode m_ShortcutKeyCode = KeyCode.None; // The specific shortcut key that activates an action.
    protected string m_FunctionName = string.Empty; // The name of the function to execute; used for indentification.
    protected bool m_IsBeingUsed = false; // Denotes when the helper function can be used.
    protected UnityEngine.Vector3 m_OutputPosition = Vector3.zero; // The end position to use once the helper function completes.
    protected Func<Vector3> m_EventFunction = null; // The function to execute if the parameters were met. Event functions process based on keystrokes.
    protected Func<Vector3, Vector3> m_PositionFunction = null; // The function to execute if the parameters were met and being used. Position functions process based on mouse cursor position.

    /// <summary>
    /// A single-function constructor.
    /// </summary>
    /// <param name="shortcutKeyCode">The shortcut key used to activate the helper function.</param>
    /// <param name="functionName">The name of the function.</param>
    /// <param name="eventFunction">The function that is triggered when a function key is detected.</param>
    /// <param name="positionFunction">The function that is used when a the mouse is moved on the screen.</param>
    public BezierHelperFunction(KeyCode shortcutKeyCode, string functionName, Func<Vector3> eventFunction, Func<Vector3, Vector3> positionFunction)
    {
        m_ShortcutKeyCode = shortcutKeyCode;
        m_EventFunction = eventFunction;
        m_FunctionName = functionName;
        m_PositionFunction = positionFunction;
    }

    /// <summary>
    /// A single-function constructor used for only an event function.
    /// </summary>
    /// <param name="shortcutKeyCode">The shortcut key used to activate the helper function.</param>
    /// <param name="functionName">The name of the function.</param>
    /// <param name="eventFunction">The function that is triggered when a function key is detected.</param>
    public BezierHelperFunction(KeyCode shortcutKeyCode, string functionName, Func<Vector3> eventFunction)
    {
        m_ShortcutKeyCode = shortcutKeyCode;
        m_EventFunction = eventFunction;
        m_FunctionName = functionName;
        m_PositionFunction = null;
    }

    /// <summary>
    /// A single-function constructor used for only a position function.
    /// </summary>
    /// <param name="shortcutKeyCode">The shortcut key used to activate the helper function.</param>
    /// <param name="functionName">The name of the function.</param>
    /// <param name="positionFunction">The function that is used when a the mouse is moved on the screen.</param>
    public BezierHelperFunction(KeyCode shortcutKeyCode, string functionName, Func<Vector3, Vector3> positionFunction)
    {
        m_ShortcutKeyCode = shortcutKeyCode;
        m_EventFunction = null;
        m_FunctionName = functionName;
        m_PositionFunction = positionFunction;
    }

    /// <summary>
    /// A no-function constructor.
    /// </summary>
    /// <remarks>Useful for creating user-desired indicators.</remarks>
    /// <param name="shortcutKeyCode">The shortcut key used to activate the helper function.</param>
    /// <param name="functionName">The name of the function.</param>
    public BezierHelperFunction(KeyCode shortcutKeyCode, string functionName)
    {
        m_ShortcutKeyCode = shortcutKeyCode;
        m_EventFunction = null;
        m_FunctionName = functionName;
        m_PositionFunction = null;
    }

    /// <summary>
    /// The name of the function.
    /// </summary>
    public string FunctionName { get { return m_FunctionName; } }

    /// <summary>
    /// The specific shortcut key that activates an action.
    /// </summary>
    public KeyCode ShortcutKeyCode { get { return m_ShortcutKeyCode; } }

    /// <summary>
    /// Denotes when the helper function can be used.
    /// </summary>
    public bool IsBeingUsed { get { return m_IsBeingUsed; } }

    /// <summary>
    /// The end position to use once the helper function completes.
    /// </summary>
    public Vector3 OutputPosition { get { return m_OutputPosition; } }

    /// <summary>
    /// Processes the helper function when the specific event occurs.
    /// </summary>
    /// <param name="currentEvent">The current event in the event queue.</param>
    public void ProcessHelperFunction(Event currentEvent)
    {
        if (currentEvent.type == EventType.KeyDown && currentEvent.keyCode == m_ShortcutKeyCode)
        {
            if (m_EventFunction != null)
            {
                m_OutputPosition = m_EventFunction();

                m_IsBeingUsed = IsOutputValid(m_OutputPosition);
            }
            else
            {
                m_IsBeingUsed = true;
            }
        }
    }

    /// <summary>
    /// Processes the helper function based on the given cursor position.
    /// </summary>
    /// <param name="position">The current cursor position.</param>
    public void ProcessHelperFunction(Vector3 position)
    {
        if (m_IsBeingUsed)
        {
            if (m_PositionFunction != null)
            {
                m_OutputPosition = m_PositionFunction(position);

                m_IsBeingUsed = IsOutputValid(m_OutputPosition);
            }
            else
            {
                m_IsBeingUsed = IsOutputValid(m_OutputPosition);
            }
        }
    }

    /// <summary>
    /// Releases the keystroke used for the helper function.
    /// </summary>
    /// <param name="currentEvent">The current event in the event queue.</param>
    public void CheckFunctionRelease(Event currentEvent)
    {
        if (currentEvent.type == EventType.KeyUp && currentEvent.keyCode == m_ShortcutKeyCode)
        {
            m_IsBeingUsed = false;
        }
    }

    /// <summary>
    /// Checks if the output is valid.
    /// </summary>
    /// <param name="output">The position to validate.</param>
    /// <returns>True if no component of the output is NaN.</returns>
    protected bool IsOutputValid(Vector3 output)
    {
        return !(float.IsNaN(output.x) || float.IsNaN(output.y) || float.IsNaN(output.z));
    }
}
