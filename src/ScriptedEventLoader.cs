/*
 * Loads an XML script of keyed Sequence elements, each a flat list of Event elements, and plays
 * them by invoking the named methods on one owner object through reflection. LoadEventScript
 * parses the file into EventSequence and EventNode objects. The Play methods select a sequence,
 * clear the cursor and call LoadNextEvent, which starts at the sequence's first event or steps to
 * the next one. LoadEvent invokes that event and keeps going unless the event blocks or the
 * invoked method moved the cursor itself. When a sequence runs out, the completion callback gets
 * its key and, unless the sequence blocks, the next sequence plays.
 */
using System;
using System.Collections.Generic;
using System.Security;
using System.Collections;
using System.Reflection;
using System.Globalization;
using Mono.Xml;

public class ScriptedEventLoader
{
    /// <summary>
    /// Receives the Key of the sequence that has just finished.
    /// </summary>
    public delegate void OnSequenceCompleted(string sequenceKey);

    private class EventSequence
    {
        private string m_Key = string.Empty;
        /// <summary>
        /// Helper sequence key to allow for easy access to other sequences within the script
        /// </summary>
        public string Key
        {
            get { return m_Key; }
            set { m_Key = value; }
        }

        private List<EventNode> m_Events = null;
        /// <summary>
        /// Events in script order; the EventNode.Parent setter keeps this list in sync.
        /// </summary>
        public List<EventNode> Events
        {
            get { return m_Events; }
        }

        /// <summary>
        /// When a blocking sequence ends, the cursor is cleared and playback waits for a Play call
        /// instead of rolling into the next sequence.
        /// </summary>
        private bool m_IsBlocking = false;
        /// <summary>
        /// Set to true to create conditional branch flows within a sequence
        /// </summary>
        public bool IsBlocking
        {
            get { return m_IsBlocking; }
            set { m_IsBlocking = value; }
        }

        public EventSequence()
        {
            m_Events = new List<EventNode>();
            m_Key = string.Empty;
            m_IsBlocking = false;
        }
    }

    private class EventNode
    {
        private ArrayList m_Parameters;
        public ArrayList Parameters 
        {
            get { return m_Parameters; }
        }

        private string m_FunctionName = string.Empty;
        public string FunctionName
        {
            get { return m_FunctionName; }
            set { m_FunctionName = value; }
        }

        /// <summary>
        /// After a blocking event is invoked, playback waits until LoadNextEvent is called again.
        /// </summary>
        private bool m_IsBlocking = false;
        public bool IsBlocking
        {
            get { return m_IsBlocking; }
            set { m_IsBlocking = value; }
        }

        private EventSequence m_ParentSequence;
        public EventSequence Parent
        {
            get { return m_ParentSequence; }
            set 
            {
                // Assigning the same sequence again does nothing. Otherwise the node leaves the
                // old list and is appended once to the new one, and null only detaches it.
                if (value == m_ParentSequence)
                    return;

                if (m_ParentSequence != null)
                    m_ParentSequence.Events.Remove(this);

                if (value != null && !value.Events.Contains(this))
                    value.Events.Add(this);

                m_ParentSequence = value;
            }
        }

        public EventNode(EventSequence parent)
        {
            // Setting Parent appends the node to the sequence, so construction order becomes event
            // order.
            Parent = parent;
            m_IsBlocking = false;
            m_FunctionName = string.Empty;
            m_Parameters = new ArrayList();
        }

        ~EventNode()
        {
            m_ParentSequence = null;
            m_Parameters.Clear();
            m_Parameters = null;
        }
    }

    /// <summary>
    /// Object that receives every invoked method.
    /// </summary>
    private object m_Owner;
    private List<EventSequence> m_Sequences;
    /// <summary>
    /// -1 means no sequence is selected; LoadNextEvent ignores any index outside 0 to Count-1.
    /// </summary>
    private int m_CurrentSequence = -1;
    /// <summary>
    /// Null means the current sequence has not started yet or has been reset.
    /// </summary>
    private EventNode m_CurrentEventNode;
    /// <summary>
    /// Path of the last successful load, used to skip parsing the same script twice.
    /// </summary>
    private string m_EventScriptPath = string.Empty;
    private OnSequenceCompleted m_SequenceCompleteCallback;

    public ScriptedEventLoader(object owner)
    {
        m_Owner = owner;
        m_Sequences = new List<EventSequence>();
    }

    ~ScriptedEventLoader()
    {
        m_Sequences.Clear();
        m_Sequences = null;
        m_CurrentEventNode = null;
    }

    /// <summary>
    /// Load and parse a script from the storyboard xml file.
    /// </summary>
    /// <param name="scriptPath">Resource path in the asset bundle</param>
    /// <param name="playFirstSequence">Calls PlayFirstSequence automatically if set to true. Otherwise the script will be loaded in memory without executing the sequences.</param>
    public void LoadEventScript(string scriptPath, bool playFirstSequence = false)
    {
        // A repeated path keeps the parsed sequences; only the playback position below is reset.
        if (m_EventScriptPath == scriptPath)
        {
            UnityEngine.Debug.LogWarning(" Script \"" + scriptPath + "\" already loaded!");
        }
        else
        {
            m_EventScriptPath = scriptPath;
            m_Sequences.Clear();

            UnityEngine.TextAsset textAsset = UnityEngine.Resources.Load(m_EventScriptPath) as UnityEngine.TextAsset;
            if (textAsset == null)
            {
                UnityEngine.Debug.LogError(" Script \"" + scriptPath + "\" could not be loaded!");
                // Clearing the path lets a later call retry it; the sequences have already been
                // cleared.
                m_EventScriptPath = string.Empty;
                return;
            }

            SecurityParser parser = new SecurityParser();

            parser.LoadXml(textAsset.text);

            SecurityElement eventListElement = parser.ToXml();
            ReadSequenceList(eventListElement);
        }

        // Every load, whether new or repeated, leaves no sequence selected.
        m_CurrentSequence = -1;

        if (playFirstSequence)
        {
            PlayFirstSequence();
        }
    }

    /// <summary>
    /// Call to start executing the script sequences in order
    /// </summary>
    /// <param name="callback">Callback for when this sequence has completed</param>
    public void PlayFirstSequence(OnSequenceCompleted callback = null)
    {
        // Clearing the cursor makes LoadNextEvent start at event 0. The callback replaces any
        // earlier one, and null removes it.
        m_CurrentSequence = 0;
        m_CurrentEventNode = null;
        m_SequenceCompleteCallback = callback;
        LoadNextEvent();
    }

    /// <summary>
    /// Call this to load and execute the next sequence
    /// </summary>
    /// <param name="callback">Callback for when this sequence has completed</param>
    public void PlayNextSequence(OnSequenceCompleted callback = null)
    {
        // The automatic advance in LoadNextEvent calls this without a callback, so a callback
        // given to an earlier Play call fires only for that first sequence. Past the last sequence
        // nothing plays, and later LoadNextEvent calls return at once.
        m_CurrentSequence++;
        m_CurrentEventNode = null;
        m_SequenceCompleteCallback = callback;

        if (m_CurrentSequence < m_Sequences.Count)
        {
            LoadNextEvent();
        }
    }

    /// <summary>
    /// Call this to load and execute a specific sequence in the script
    /// </summary>
    /// <param name="key">Sequence key to load and execute</param>
    /// <param name="callback">Callback for when this sequence has completed</param>
    /// <returns>True if the sequence exists</returns>
    public bool PlaySequenceWithKey(string key, OnSequenceCompleted callback = null)
    {
        // Linear search in which the first sequence with a matching key wins. When nothing
        // matches, it returns false and the state stays unchanged.
        bool foundKey = false;
        for (int i = 0; i < m_Sequences.Count; i++)
        {
            var seq = m_Sequences[i];
            if (seq.Key == key)
            {
                m_CurrentEventNode = null;
                m_CurrentSequence = i;
                m_SequenceCompleteCallback = callback;
                foundKey = true;
                LoadNextEvent();
                break;
            }
        }

        return foundKey;
    }

    public void LoadNextEvent()
    {
        if (m_CurrentSequence < 0 || m_CurrentSequence >= m_Sequences.Count)
        {
            return;
        }

        // A fresh sequence with events starts at event 0. An empty sequence, or a step with no
        // next event, completes the sequence. Example: for two events, the first step runs event
        // 0, the second runs event 1 and the third completes the sequence.
        if (m_CurrentEventNode == null && m_Sequences[m_CurrentSequence].Events.Count > 0)
        {
            m_CurrentEventNode = m_Sequences[m_CurrentSequence].Events[0];
            LoadEvent();
        }
        else if (m_CurrentEventNode == null || !MoveLateral(true))
        {
            if (m_SequenceCompleteCallback != null)
            {
                // The callback fires before the code decides whether to continue into the next
                // sequence.
                m_SequenceCompleteCallback(m_Sequences[m_CurrentSequence].Key);
            }

            if (m_Sequences[m_CurrentSequence].IsBlocking)
            {
                m_CurrentEventNode = null;
            }
            else
            {
                PlayNextSequence();
            }
        }
    }

    private void ReadSequenceList(SecurityElement seqListElement)
    {
        var sequenceNodes = seqListElement.GetElementsByTagName("Sequence");
        if (sequenceNodes != null)
        {
            foreach(SecurityElement sequenceElement in sequenceNodes)
            {
                EventSequence eventSequence = new EventSequence();

                eventSequence.Key = sequenceElement.Attribute("key");
                // bool.Parse accepts only "true" or "false" in any letter case and throws on a
                // missing attribute or on "yes", unlike ScriptManager.
                eventSequence.IsBlocking = bool.Parse(sequenceElement.Attribute("blocking"));

                ReadEventList(sequenceElement, eventSequence);

                m_Sequences.Add(eventSequence);
            }
        }
    }

    private void ReadEventList(SecurityElement parentSeqElement, EventSequence sequence)
    {
        var eventNodes = parentSeqElement.GetElementsByTagName("Event");
        if (eventNodes != null)
        {
            foreach (SecurityElement eventElement in eventNodes)
            {
                // Constructing the node with the sequence appends it to sequence.Events.
                EventNode eventNode = new EventNode(sequence);
                eventNode.FunctionName = eventElement.Attribute("function");
                eventNode.IsBlocking = bool.Parse(eventElement.Attribute("blocking"));

                SecurityElement parametersElement = eventElement.SearchForChildByTag("Parameters");
                if (parametersElement != null && null != parametersElement.Children)
                {
                    foreach(SecurityElement parameterElement in parametersElement.Children)
                    {
                        switch ( parameterElement.Tag.ToLower() )
                        {
                            case "int":
                                eventNode.Parameters.Add(int.Parse(parameterElement.Text, CultureInfo.InvariantCulture));
                                break;
                            case "float":
                                eventNode.Parameters.Add(float.Parse(parameterElement.Text, CultureInfo.InvariantCulture));
                                break;
                            case "bool":
                                // Unlike the int and float cases, this uses bool.Parse, which
                                // accepts only true or false.
                                eventNode.Parameters.Add(bool.Parse(parameterElement.Text));
                                break;
                            case "string":
                                eventNode.Parameters.Add(parameterElement.Text);
                                break;
                            default:
                                break;
                        }
                    }
                }
            }
        }

    }

    private void LoadEvent()
    {
        // With no owner or no cursor, nothing is invoked and playback steps straight on.
        if (m_CurrentEventNode != null && m_Owner != null)
        {
            // Remembers the node so that, if the invoked method moves the cursor, for example by
            // starting another sequence, this call does not advance past the new position.
            EventNode beginEventNode = m_CurrentEventNode;
            Object[] parameters = new Object[m_CurrentEventNode.Parameters.Count];
            int i = 0;
            foreach (Object param in m_CurrentEventNode.Parameters)
            {
                if (param is int)
                {
                    parameters[i] = (int)param;
                } 
                else if (param is float)
                {
                    parameters[i] = (float)param;
                }
                else if (param is bool)
                {
                    parameters[i] = (bool)param;
                }
                else
                {
                    parameters[i] = (string)param;
                }
                i++;
            }

            m_Owner.GetType().InvokeMember(m_CurrentEventNode.FunctionName, BindingFlags.InvokeMethod, null, m_Owner, parameters);

            // The second clause reduces to the node being blocking: the call stops when the cursor
            // changed or the event blocks.
            if (beginEventNode != m_CurrentEventNode || (beginEventNode == m_CurrentEventNode && beginEventNode.IsBlocking))
            {
                return;
            }
        }

        LoadNextEvent();
    }

    /// <summary>
    /// Steps one place within the current sequence. A node missing from its list leaves i at Count,
    /// so the step fails.
    /// </summary>
    private bool MoveLateral(bool moveNext)
    {
        if (m_CurrentEventNode.Parent != null)
        {
            int i = 0;
            for (; i < m_CurrentEventNode.Parent.Events.Count; i++)
            {
                if (m_CurrentEventNode == m_CurrentEventNode.Parent.Events[i])
                {
                    if (moveNext)
                        i++;
                    else
                        i--;
                    break;
                }
            }
            if (i < m_CurrentEventNode.Parent.Events.Count && i >= 0)
            {
                m_CurrentEventNode = m_CurrentEventNode.Parent.Events[i];
                LoadEvent();
                return true;
            }
        }

        return false;
    }
}
