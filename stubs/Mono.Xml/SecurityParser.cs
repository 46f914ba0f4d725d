// Stand-in for Mono.Xml.SecurityParser (Mono runtime class shipped with Unity, not available here): XmlReader builds a SecurityElement tree.
using System.Collections.Generic;
using System.IO;
using System.Security;
using System.Text;
using System.Xml;

namespace Mono.Xml
{
    public class SecurityParser
    {
        private SecurityElement m_Root;

        /// <summary>
        /// Badly formed XML here throws the XmlException raised by XmlReader, whereas Mono's own
        /// SecurityParser parses with its MiniParser and reports such errors with that parser's own
        /// exception type.
        /// </summary>
        public void LoadXml(string xml)
        {
            m_Root = null;
            if (xml == null)
            {
                throw new System.ArgumentNullException(nameof(xml));
            }
            if (xml.Length > 0 && xml[0] == '\uFEFF')
            {
                xml = xml.Substring(1);
            }

            var settings = new XmlReaderSettings
            {
                DtdProcessing = DtdProcessing.Ignore,
                XmlResolver = null,
                IgnoreComments = true,
                IgnoreProcessingInstructions = true,
            };
            var stack = new Stack<SecurityElement>();
            var text = new StringBuilder();
            bool inText = false;

            using (var reader = XmlReader.Create(new StringReader(xml), settings))
            {
                while (reader.Read())
                {
                    bool isText = reader.NodeType == XmlNodeType.Text || reader.NodeType == XmlNodeType.CDATA;
                    if (inText && !isText && reader.NodeType != XmlNodeType.Whitespace && reader.NodeType != XmlNodeType.SignificantWhitespace)
                    {
                        FlushText(stack, text);
                        inText = false;
                    }
                    switch (reader.NodeType)
                    {
                        case XmlNodeType.Element:
                            OpenElement(reader, stack);
                            break;
                        case XmlNodeType.EndElement:
                            stack.Pop();
                            break;
                        case XmlNodeType.Text:
                        case XmlNodeType.CDATA:
                            text.Append(reader.Value);
                            inText = true;
                            break;
                        case XmlNodeType.Whitespace:
                        case XmlNodeType.SignificantWhitespace:
                            if (inText)
                            {
                                text.Append(reader.Value);
                            }
                            break;
                    }
                }
            }
        }

        public SecurityElement ToXml()
        {
            return m_Root;
        }

        private void OpenElement(XmlReader reader, Stack<SecurityElement> stack)
        {
            var element = new SecurityElement(reader.Name);
            if (m_Root == null)
            {
                m_Root = element;
            }
            else
            {
                stack.Peek().AddChild(element);
            }

            if (reader.MoveToFirstAttribute())
            {
                do
                {
                    element.AddAttribute(SecurityElement.Escape(reader.Name), SecurityElement.Escape(reader.Value));
                }
                while (reader.MoveToNextAttribute());
                reader.MoveToElement();
            }

            if (!reader.IsEmptyElement)
            {
                stack.Push(element);
            }
        }

        private static void FlushText(Stack<SecurityElement> stack, StringBuilder text)
        {
            if (stack.Count > 0)
            {
                stack.Peek().Text = SecurityElement.Escape(text.ToString());
            }
            text.Clear();
        }
    }
}
