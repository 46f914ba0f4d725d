using System;
using System.Collections;

/// <summary>
/// A node of ScriptManager's event tree: the component and function its event calls, the parameters
/// passed, whether the event blocks until it is answered, and the events that follow it.
/// </summary>
public class EventTreeNode : IDisposable
{
    public string m_ComponentName;
    public string m_FunctionName;
    public bool m_IsBlocking;
    public ArrayList m_Parameters;

    public EventTreeNode Parent;
    public EventTreeNodeList Children;

    public EventTreeNode()
    {
        Children = new EventTreeNodeList(this);
    }

    public void Dispose()
    {
        foreach (EventTreeNode child in Children)
        {
            child.Dispose();
        }
        Children.Clear();
        m_Parameters = null;
        Parent = null;
    }
}
