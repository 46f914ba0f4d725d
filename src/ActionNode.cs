/*
 * Describes one UI navigation action, built either from an XML action element or from explicit
 * values. The XML constructor reads optional boolean attributes over fixed defaults, then fills a
 * parameter dictionary that always starts with the ACTION entry holding the action key. Child
 * parameter elements are added after that entry. Duplicate keys keep their first value and are
 * only logged.
 */
using System.Collections;
using System.Collections.Generic;
using System.Security;
using UnityEngine;

public class ActionNode
{
    public const string FROM_PARAM = "FROM";
    public const string ACTION_PARAM = "ACTION";
    /// <summary>
    /// Any attribute that is present must parse as a boolean ("true" or "false", any case), or
    /// bool.Parse throws FormatException and no node is built. Absent attributes keep the defaults
    /// below.
    /// </summary>
    public ActionNode(SecurityElement action)
    {
        string key = action.Attribute("key");
        string view = action.Attribute("view");

        bool loading = false;
        bool popup = false;
        bool reload = false;
        // Reposition and overlay default to true, while every other flag defaults to false.
        bool reposition = true;
        bool overlay = true;
        bool unstackAllPopup = false;
        bool unstackPreviousPopup = false;

        if (action.Attribute("loading") != null)
        {
            loading = bool.Parse(action.Attribute("loading"));
        }

        // The two unstack flags are only read when a popup attribute is present, even if it says
        // false. When both unstack attributes are given, unstackAllPopup wins and
        // unstackPreviousPopup is ignored.
        if (action.Attribute("popup") != null)
        {
            popup = bool.Parse(action.Attribute("popup"));
            if (action.Attribute("unstackAllPopup") != null)
            {
                unstackAllPopup = bool.Parse(action.Attribute("unstackAllPopup"));
            }
            else if (action.Attribute("unstackPreviousPopup") != null)
            {
                unstackPreviousPopup = bool.Parse(action.Attribute("unstackPreviousPopup"));
            }
        }

        if (action.Attribute("reload") != null)
        {
            reload = bool.Parse(action.Attribute("reload"));
        }

        if (action.Attribute("reposition") != null)
        {
            reposition = bool.Parse(action.Attribute("reposition"));
        }

        if (action.Attribute("overlay") != null)
        {
            overlay = bool.Parse(action.Attribute("overlay"));
        }

        Key = key;
        View = view;
        Loading = loading;
        Popup = popup;
        Reload = reload;
        Reposition = reposition;
        Overlay = overlay;
        UnstackAllPopup = unstackAllPopup;
        UnstackPreviousPopup = unstackPreviousPopup;

        Parameters = new Dictionary<string, object>();
        // Added before the child parameters, so a child parameter keyed "ACTION" is rejected as a
        // duplicate and the action key stays.
        AddParameter(ACTION_PARAM, key); // By default, add the ACTION PARAM.

        // Children are added in document order. For a repeated key, the first value is kept.
        ArrayList parameterList = action.GetElementsByTagName("parameter");
        if (parameterList != null)
        {
            foreach (SecurityElement parameter in parameterList)
            {
                AddParameter(parameter.Attribute("key"), SecurityElementExtensions.ParameterValue(parameter));
            }
        }
    }

    /// <summary>
    /// Same end state as the XML constructor, but with no child parameters. Every flag is supplied
    /// by the caller, so there are no defaults.
    /// </summary>
    public ActionNode(string key, string view, bool loading, bool popup, bool reload, bool reposition, bool overlay, bool unstackAllPopup, bool unstackPreviousPopup)
    {
        Key = key;
        View = view;
        Loading = loading;
        Popup = popup;
        Reload = reload;
        Reposition = reposition;
        Overlay = overlay;
        UnstackAllPopup = unstackAllPopup;
        UnstackPreviousPopup = unstackPreviousPopup;

        Parameters = new Dictionary<string, object>();
        AddParameter(ACTION_PARAM, key); // By default, add the ACTION PARAM.
    }

    public string Key
    {
        get;
        set;
    }

    public string View
    {
        get;
        set;
    }

    public bool Loading
    {
        get;
        set;
    }

    public bool Popup
    {
        get;
        set;
    }

    public bool Reload
    {
        get;
        set;
    }

    public bool Reposition
    {
        get;
        set;
    }

    public Dictionary<string, object> Parameters
    {
        get;
        private set;
    }

    public bool Overlay
    {
        get;
        set;
    }

    public bool UnstackAllPopup
    {
        get;
        set;
    }

    public bool UnstackPreviousPopup
    {
        get;
        set;
    }

    /// <summary>
    /// Adds a parameter only when the key is new. A second value for an existing key is dropped
    /// with a log line naming the action, so the first value always wins.
    /// </summary>
    public void AddParameter(string parameterKey, object value)
    {
        if (!Parameters.ContainsKey(parameterKey))
        {
            Parameters.Add(parameterKey, value);
        }
        else
        {
            Debug.Log("A parameter with the key " + parameterKey + " already exists in the action " + Key);
        }
    }

    /// <summary>
    /// Returns null both when the key is absent and when it was stored with a null value, so
    /// callers cannot tell these cases apart.
    /// </summary>
    public object GetParamter(string parameterKey)
    {
        object parameterValue = null;
        if (Parameters.ContainsKey(parameterKey))
        {
            parameterValue = Parameters[parameterKey];
        }
        return parameterValue;
    }
}
