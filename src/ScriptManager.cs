/*
 * Parses an XML event script from a Resources text asset into a tree of EventTreeNode objects,
 * then walks that tree and invokes methods by name on listener objects registered under component
 * keys. LoadEventScript builds the tree and puts the cursor on the root. The Move methods shift
 * m_CurrentEventNode and call LoadEvent, which invokes the node's function and, unless the node is
 * blocking, continues through LoadNextEvent. A blocking event halts the walk until something calls
 * LoadNextEvent again, as ScriptHelper.WaitFor does after its delay. Traversal is depth-first:
 * first child, then next sibling, then an ancestor's next sibling.
 */
using UnityEngine;
using System.Security;
using System.Collections;
using System.Reflection;
using System.Globalization;
using Mono.Xml;

public class ScriptManager
{
    /// <summary>
    /// Resources path of the XML script; it must be set before LoadEventScript runs.
    /// </summary>
    public string m_EventScript;

    /// <summary>
    /// Node built from the script's top Event element; everything else hangs beneath it.
    /// </summary>
    private EventTreeNode m_EventRootTreeNode;

    /// <summary>
    /// Traversal cursor that every Move method and LoadNextEvent update.
    /// </summary>
    private EventTreeNode m_CurrentEventNode;

    /// <summary>
    /// Maps component names from the script to the objects whose methods are invoked.
    /// </summary>
    private Hashtable m_ListenersList;

    // ** ----------------------------------  Singleton  ----------------------------------- ** //
    private static ScriptManager m_Instance = null;

    /// <summary>
    /// The singleton constructor
    /// </summary>
    private ScriptManager()
    {
        m_ListenersList = new Hashtable();
        // The constructor assigns the static field itself, so Instance can discard the result of
        // new.
        m_Instance = this;
    }

    ~ScriptManager()
    {
        m_ListenersList.Clear();
        m_ListenersList = null;
        if (m_EventRootTreeNode != null)
            m_EventRootTreeNode.Dispose();
        // The current node is disposed separately only when it is not the root.
        if (m_CurrentEventNode != null && m_CurrentEventNode != m_EventRootTreeNode)
            m_CurrentEventNode.Dispose();
        m_EventRootTreeNode = null;
        m_CurrentEventNode = null;
		m_Instance = null;
	}

    /// <summary>
    /// Accesses the singleton
    /// </summary>
    public static ScriptManager Instance
    {
        get
        {
            if (m_Instance == null)
            {
                new ScriptManager();
            }

            return m_Instance;
        }
    }

    /// <summary>
    /// Returns true if the singleton has not been instantiated
    /// </summary>
    public static bool IsInstanceNull
    {
        get { return (m_Instance == null); }
    }
    // ** ---------------------------------- /Singleton  ----------------------------------- ** //

    public void LoadEventScript()
    {
        // Any previously loaded tree is disposed before rebuilding, and the cursor is reset to the
        // new root.
        if (m_EventRootTreeNode != null)
        {
            m_EventRootTreeNode.Dispose();
        }
        m_EventRootTreeNode = new EventTreeNode();
        m_CurrentEventNode = m_EventRootTreeNode;

        TextAsset textAsset = Resources.Load(m_EventScript) as TextAsset;

        SecurityParser parser = new SecurityParser();
        parser.LoadXml(textAsset.text);

        SecurityElement eventListElement = parser.ToXml();

        // Only the first Event child of the document root is read; nested events come from its
        // ChildNodes.
        ReadEventNode(eventListElement.SearchForChildByTag("Event"), this.m_EventRootTreeNode);
    }

    private void ReadEventNode(SecurityElement eventNode, EventTreeNode parentNode)
    {
        // The list is created before the null and tag checks, so even a rejected node has an empty
        // list that LoadEvent can count.
        parentNode.m_Parameters = new ArrayList();

        if (eventNode == null)
        {
            Debug.LogError("Node is null!");
            return;
        }

        if (eventNode.Tag != "Event")
        {
            Debug.LogError("Node is not an Event!");
            return;
        }

        parentNode.m_ComponentName = eventNode.SearchForTextOfTag("Component");
        parentNode.m_FunctionName = eventNode.SearchForTextOfTag("Function");
        // Blocking accepts "true" or "yes" in any letter case; a missing tag gives "" and
        // therefore false.
        string isBlocking = (eventNode.SearchForTextOfTag("Blocking") ?? "").ToLower();
        parentNode.m_IsBlocking = isBlocking.Equals("true") || isBlocking.Equals("yes");

        SecurityElement parametersElement = eventNode.SearchForChildByTag("Parameters");
        if (parametersElement != null && null != parametersElement.Children)
        {
            foreach (SecurityElement element in parametersElement.Children)
            {
                // Unrecognised tags are skipped, so the invoked argument list holds only the
                // recognised ones, in order. Int and float use the invariant culture, so "1.5"
                // parses the same on every locale.
                switch (element.Tag.ToLower())
                {
                    case "int":
                        parentNode.m_Parameters.Add(int.Parse(element.Text, CultureInfo.InvariantCulture));
                        break;
                    case "float":
                        parentNode.m_Parameters.Add(float.Parse(element.Text, CultureInfo.InvariantCulture));
                        break;
                    case "bool":
                        parentNode.m_Parameters.Add(element.Text.ToLower().Equals("true") || element.Text.ToLower().Equals("yes"));
                        break;
                    case "string":
                        parentNode.m_Parameters.Add(element.Text);
                        break;
                    default:
                        break;
                }
            }
        }

        SecurityElement childNodesElement = eventNode.SearchForChildByTag("ChildNodes");

        if (childNodesElement != null && null != childNodesElement.Children)
        {
            foreach (SecurityElement element in childNodesElement.Children)
            {
                // Each child is added and then filled recursively, so nesting depth follows the
                // XML.
                EventTreeNode childNode = parentNode.Children.Add(new EventTreeNode());
                this.ReadEventNode(element, childNode);
            }
        }
    }

    private void LoadEvent()
    {
        // With no component name or no listener registered for it, nothing is invoked and the walk
        // moves on immediately.
        if (m_CurrentEventNode.m_ComponentName != null && this.m_ListenersList.ContainsKey(m_CurrentEventNode.m_ComponentName))
        {
            object owner = this.m_ListenersList[m_CurrentEventNode.m_ComponentName];
            if (owner != null)
            {
                // Each value keeps its parsed type, so the target method must match the XML's
                // order and types. For example, <int>3</int><string>a</string> needs a method
                // taking (int, string).
                object[] parameters = new object[m_CurrentEventNode.m_Parameters.Count];
                int i = 0;
                foreach (object p in m_CurrentEventNode.m_Parameters)
                {
                    if (p is int)
                    {
                        parameters[i] = (int)p;
                    }
                    else if (p is float)
                    {
                        parameters[i] = (float)p;
                    }
                    else if (p is bool)
                    {
                        parameters[i] = (bool)p;
                    }
                    else
                    {
                        parameters[i] = (string)p;
                    }
                    i++;
                }

                owner.GetType().InvokeMember(m_CurrentEventNode.m_FunctionName, BindingFlags.InvokeMethod, null, owner, parameters);

                // A blocking node stops here; the script resumes only when LoadNextEvent is called
                // again.
                if(m_CurrentEventNode.m_IsBlocking)
                {
                    return;
                }
            }
        }

        // Non-blocking events chain recursively through LoadEvent and LoadNextEvent, so everything
        // up to the next blocking event runs inside one call.
        LoadNextEvent();
    }

    /// <summary>
    /// First tries the first child. Otherwise it tries the next sibling and, if there is none,
    /// climbs to the parent and tries again. Climbing assigns the parent directly, so an ancestor's
    /// event does not run again. Example: at the last child of A, where A has a next sibling B, the
    /// loop climbs to A and then moves to B. If no ancestor has a next sibling, the walk ends with
    /// the cursor on the root.
    /// </summary>
    public void LoadNextEvent()
    {
        bool shouldExit = true;
        if (!this.MoveDown())
        {
            while (shouldExit)
            {
                if (this.MoveLateral(true))
                {
                    shouldExit = false;
                }
                else
                {
                    if (m_CurrentEventNode.Parent != null)
                    {
                        m_CurrentEventNode = m_CurrentEventNode.Parent;
                    }
                    else
                    {
                        shouldExit = false;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Moving up runs the parent's event again.
    /// </summary>
    public bool MoveUp()
    {
        if (m_CurrentEventNode.Parent != null)
        {
            m_CurrentEventNode = m_CurrentEventNode.Parent;
            this.LoadEvent();
            return true;
        }

        return false;
    }

    public bool MoveToNext()
    {
        return this.MoveLateral(true);
    }

    /// <summary>
    /// Works like LoadNextEvent without trying children first. A false result leaves the cursor on
    /// the root.
    /// </summary>
    public bool MoveToNextLateral()
    {        
        bool shouldExit = true;
        while (shouldExit)
        {
            if (this.MoveLateral(true))
            {
				// If we have more lateral elements, executes the next lateral.
				shouldExit = false;
                return true;
            }

            // If we don't have more laterals, we move to the parent again to try a lateral movement at the next level.
            if (m_CurrentEventNode.Parent != null)
            {
                m_CurrentEventNode = m_CurrentEventNode.Parent;
            }
            else
            {
                shouldExit = false;
            }
        }

        return false;
    }

    /// <summary>
    /// Uses the same index search as MoveLateral but does not move; it is false at the root and for
    /// the last child.
    /// </summary>
    public bool HasNextLateral()
    {
        if (m_CurrentEventNode.Parent != null)
        {
            int i = 0;
            for (; i < m_CurrentEventNode.Parent.Children.Count; i++)
            {
                if (m_CurrentEventNode == m_CurrentEventNode.Parent.Children[i])
                {
                    i++;
                    break;
                }
            }

            if (i < m_CurrentEventNode.Parent.Children.Count && i >= 0)
            {
                return true;
            }
        }

        return false;
    }

    public bool MoveToPrevious()
    {
        return this.MoveLateral(false);
    }

    /// <summary>
    /// Finds the node's index among its parent's children and steps by one. Example: with three
    /// children and the cursor at index 2, moving next gives 3 and fails; moving back from index 0
    /// gives -1 and fails. A node missing from the list leaves i at Count, which also fails.
    /// </summary>
    private bool MoveLateral(bool moveNext)
    {
        if (m_CurrentEventNode.Parent != null)
        {
            int i = 0;
            for (; i < m_CurrentEventNode.Parent.Children.Count; i++)
            {
                if (m_CurrentEventNode == m_CurrentEventNode.Parent.Children[i])
                {
                    if (moveNext)
                        i++;
                    else
                        i--;
                    break;
                }
            }

            if (i < m_CurrentEventNode.Parent.Children.Count && i >= 0)
            {
                m_CurrentEventNode = m_CurrentEventNode.Parent.Children[i];
                this.LoadEvent();
                return true;
            }
        }

        return false;
    }

    public bool MoveDown()
    {
        return this.MoveDownAt(0);
    }

    /// <summary>
    /// An out-of-range index returns false and leaves the cursor unchanged.
    /// </summary>
    public bool MoveDownAt(int a_ChildIndex)
    {
        if (a_ChildIndex < m_CurrentEventNode.Children.Count && a_ChildIndex >= 0)
        {                   
            m_CurrentEventNode = m_CurrentEventNode.Children[a_ChildIndex];
            this.LoadEvent();
            return true;
        }
        return false;
    }

    /// <summary>
    /// Unlike SetCurrentEventNode, this runs the given node's event.
    /// </summary>
    public void MoveTo(EventTreeNode aEventNode)
    {
        m_CurrentEventNode = aEventNode;
        LoadEvent();
    }

    public void MoveToRoot()
    {
        m_CurrentEventNode = m_EventRootTreeNode;
        this.LoadEvent();
    }

    public EventTreeNode getCurrentEventNode()
    {
        return m_CurrentEventNode;
    }

    /// <summary>
    /// Sets the cursor without invoking anything; a later LoadNextEvent continues from this node.
    /// </summary>
    public void SetCurrentEventNode(EventTreeNode savedBookmarkedNode)
    {
        m_CurrentEventNode = savedBookmarkedNode;
    }

    public EventTreeNode GetChildNodeFromEventNode(int childIndex, EventTreeNode node)
    {
        if (childIndex < node.Children.Count && childIndex >= 0)
        {
            return node.Children[childIndex];
        }
        return null;
    }

    public void RegisterListener(string listenerKey, object listenerObj)
    {
        if (this.m_ListenersList.ContainsKey(listenerKey))
        {
            this.m_ListenersList.Remove(listenerKey);            
        }
        // Any listener already registered under the key has been removed above, so Add cannot
        // throw on a duplicate.
        this.m_ListenersList.Add(listenerKey, listenerObj);
    }

    public void UnregisterListener(string listenerKey)
    {
        this.m_ListenersList.Remove(listenerKey);
    }

    //choose random child node and loads it as the next event
    public void MoveDownAtRandomInChildren()
    {
        // The integer overload excludes the upper bound, so the pick is 0 to Count-1. With no
        // children it returns 0, and MoveDownAt fails without moving.
        int pickedNode = Random.Range(0, m_CurrentEventNode.Children.Count);
        MoveDownAt(pickedNode);
    }
}
