/*
 * Static debug logger that prefixes each message with a level letter and the full type and method
 * name of whatever called Log, LogWarning or LogError, found by walking the stack trace. All state
 * is static and shared: m_IsDebugEnabled turns output on or off, and a non-empty whitelist of full
 * type names limits output to those callers. On iPhone and Android players that are not debug
 * builds, every public entry point returns at once, so nothing is logged and Enable has no effect.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;

public class LandanoLogger
{
	/// <summary>
	/// Starts true, so logging works before Enable is ever called.
	/// </summary>
	static bool m_IsDebugEnabled = true;

	static List<string> m_CallerTypes = new List<string>();

	/// <summary>
	/// Entries must equal Type.FullName exactly, namespace included, because List.Contains compares
	/// whole strings case-sensitively.
	/// </summary>
	static List<string> m_CallerTypesWhilelist = new List<string>();

	static bool m_IsWhitelistEnabled = false;

	static public void Enable(bool isEnabled)
	{
		if((Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android) && UnityEngine.Debug.isDebugBuild == false)
			return;

		if(isEnabled)
		{
			m_IsDebugEnabled = true;
			Log("LandanoLogger is enabled");
		}
		else
		{
			m_IsDebugEnabled = false;
			// Turning logging off also forgets every recorded caller name.
			m_CallerTypes.Clear();
		}
	}

	/// <summary>
	/// Using the string 'callerType' is recommended ... we choose to use string not type since SO variables
	/// can work with it better than passing in types in the inspector.
	/// </summary>
	/// <param name="callerType"></param>
	static public void AddToWhitelist(string callerType)
	{
		if(!m_CallerTypesWhilelist.Contains(callerType))
			m_CallerTypesWhilelist.Add(callerType);

		// After an add the list is never empty, so this always sets the flag to true; only
		// ClearWhitelist turns it back off.
		if(m_CallerTypesWhilelist.Count > 0)
			m_IsWhitelistEnabled = true;
		else
			m_IsWhitelistEnabled = false;
	}

	static public void AddToWhitelist(string[] callerTypes)
	{
		// callerTypes must not be null; each entry goes through the single-name overload, so
		// duplicates are skipped.
		for(int i=0; i < callerTypes.Length; ++i)
		{
			AddToWhitelist(callerTypes[i]);
		}
	}

	static public void ClearWhitelist()
	{
		m_CallerTypesWhilelist.Clear();
		m_IsWhitelistEnabled = false;
	}

	static public void Log(string text)
	{
		if((Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android) && UnityEngine.Debug.isDebugBuild == false)
			return;

		if(m_IsDebugEnabled)
		{
			AddCaller();
			// GetCallerType and GetMethodName are called directly from here, so their stack walk
			// lands on the method that called Log: if Player.Update calls Log("hit"), the output
			// is "--- I/ Player.Update() || hit".
			string callerName = GetCallerType();
			string methodName = GetMethodName();

			if((m_IsWhitelistEnabled && IsInWhitelist(callerName)) || !m_IsWhitelistEnabled)
				UnityEngine.Debug.Log("--- I/ "+callerName+"."+methodName+" || "+text);
		}
	}

	static public void LogWarning(string text)
	{
		if((Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android) && UnityEngine.Debug.isDebugBuild == false)
			return;

		if(m_IsDebugEnabled)
		{
			AddCaller();
			string callerName = GetCallerType();
			string methodName = GetMethodName();

			if((m_IsWhitelistEnabled && IsInWhitelist(callerName)) || !m_IsWhitelistEnabled)
				UnityEngine.Debug.LogWarning("--- W/ "+callerName+"."+methodName+" || "+text);
		}
	}

	static public void LogError(string text)
	{
		if((Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android) && UnityEngine.Debug.isDebugBuild == false)
			return;

		if(m_IsDebugEnabled)
		{
			AddCaller();
			string callerName = GetCallerType();
			string methodName = GetMethodName();

			if((m_IsWhitelistEnabled && IsInWhitelist(callerName)) || !m_IsWhitelistEnabled)
				UnityEngine.Debug.LogError("--- E/ "+callerName+"."+methodName+" || "+text);
		}
	}

	/// <summary>
	/// GetCallerType gives you the fullpath name of the caller. Format example would be "MyExample.MyNamespace.MyAwesomeClass"
	/// </summary>
	/// <returns>The caller type.</returns>
	static public string GetCallerType()
	{
		// Skipping one frame drops GetCallerType itself, so frame 0 is its caller and frame 1 the
		// method above that; the result depends on being called directly from the method whose
		// caller is wanted.
		StackTrace stackTrace = new StackTrace(1);
		StackFrame frame = stackTrace.GetFrame(1);
		return frame.GetMethod().DeclaringType.FullName;
	}

	static private void AddCaller()
	{
		if(m_IsDebugEnabled)
		{
			string callerName = new StackTrace(1).GetFrame(1).GetMethod().DeclaringType.FullName;

			// Only distinct names are kept, so repeated logging does not grow the list.
			if(!m_CallerTypes.Exists(delegate (string caller) { return caller == callerName; }))
				m_CallerTypes.Add(callerName);
		}
	}

	/// <summary>
	/// GetMethodName gives you the name of the caller's method, followed by "()".
	/// </summary>
	/// <returns>The caller's method name.</returns>
	static private string GetMethodName()
	{
		// Uses the same two-frame offset as GetCallerType, so it too must be called directly from
		// the logging method.
		StackTrace stackTrace = new StackTrace(1);
		StackFrame frame = stackTrace.GetFrame(1);
		return frame.GetMethod().Name+"()";
	}

	static private bool IsInWhitelist(string callerType)
	{
		bool isInWhitelist = false;

		if(m_IsWhitelistEnabled)
		{
			if(m_CallerTypesWhilelist.Contains(callerType))
				isInWhitelist = true;
		}

		return isInWhitelist;
	}
}
