using System;
using System.Collections.Generic;
using System.Xml;
using System.Xml.XPath;
using System.IO;

namespace GuideToolAddin
{
    /// <summary>
    /// This implementation of the XMLTextWriter is able to skip
    /// Nodes with given Xpaths. With this feature you can
    /// remove or exchange given nodes
    /// </summary>
    public class XmlFilterTextWriter : XmlTextWriter
    {
        /// <summary>
        /// The current path within the XML Document
        /// </summary>
        private string m_path;
        /// <summary>
        /// flag that indicates if the current node is either
        /// identical to or a subkey of a xpath that should be ignored
        /// </summary>
        private bool m_bIgnore;
        /// <summary>
        /// List of Xpaths that should be ignored
        /// </summary>
        private List<string> m_ignoredPaths;

        /// <summary>
        /// Creates a new instance of the XmlFilterTextWriter class
        /// </summary>
        /// <param name="ignoredPaths">List of Xpaths that should be ignored</param>
        /// <param name="w">Output</param>
        public XmlFilterTextWriter(string[] ignoredPaths, TextWriter w)
            : base(w)
        {
            // Starts as ignored so anything written before the first start element, such as a
            // declaration, is dropped.
            m_bIgnore = true;
            m_ignoredPaths = new List<string>(ignoredPaths);
        }

        /// <summary>
        /// Checks whether the current node should be ignored
        /// </summary>
        private void CheckIsIgnored()
        {
            // Recomputed from the whole path each time, so the flag never carries over from a
            // sibling or parent.
            m_bIgnore = false;
            foreach (string part in m_ignoredPaths)
            {
                // Plain prefix match: "/a/b" also matches "/a/bc", and ignored paths must start
                // with "/" to ever match.
                if (m_path.StartsWith(part))
                {
                    m_bIgnore = true;
                    break;
                }
            }
        }

        #region overridden methods
        public override void WriteStartElement(string prefix, string localName, string ns)
        {
            // Path grows by one segment per element, e.g. "/root" then "/root/item"; prefixes and
            // namespaces are not part of it.
            m_path += "/" + localName;
            CheckIsIgnored();
            if (!m_bIgnore)
                base.WriteStartElement(prefix, localName, ns);
        }

        /// <summary>
        /// Copying attributes from a reader follows the flag of the element just started.
        /// </summary>
        public override void WriteAttributes(XmlReader reader, bool defattr)
        {
            if (!m_bIgnore)
                base.WriteAttributes(reader, defattr);
        }

        public override void WriteBase64(byte[] buffer, int index, int count)
        {
            if (!m_bIgnore)
                base.WriteBase64(buffer, index, count);
        }

        public override void WriteBinHex(byte[] buffer, int index, int count)
        {
            if (!m_bIgnore)
                base.WriteBinHex(buffer, index, count);
        }

        public override void WriteCData(string text)
        {
            if (!m_bIgnore)
                base.WriteCData(text);
        }

        public override void WriteCharEntity(char ch)
        {
            if (!m_bIgnore)
                base.WriteCharEntity(ch);
        }

        public override void WriteChars(char[] buffer, int index, int count)
        {
            if (!m_bIgnore)
                base.WriteChars(buffer, index, count);
        }

        public override void WriteComment(string text)
        {
            if (!m_bIgnore)
                base.WriteComment(text);
        }



        public override void WriteEndAttribute()
        {
            if (!m_bIgnore)
                base.WriteEndAttribute();
        }

        public override void WriteEndElement()
        {
            // Uses the flag of the element being closed, so an ignored element's end tag is
            // dropped like its start tag.
            if (!m_bIgnore)
                base.WriteEndElement();
            // Assumes a matching start element; with an empty path LastIndexOf returns -1 and
            // Substring throws. Trimming "/root/item" gives "/root".
            m_path = m_path.Substring(0, m_path.LastIndexOf('/'));
            // Rechecked after popping so writing resumes once the ignored subtree is closed.
            CheckIsIgnored();
        }

        /// <summary>
        /// Elements with content, as a document saves them, end here instead of WriteEndElement.
        /// </summary>
        public override void WriteFullEndElement()
        {
            if (!m_bIgnore)
                base.WriteFullEndElement();
            m_path = m_path.Substring(0, m_path.LastIndexOf('/'));
            CheckIsIgnored();
        }

        public override void WriteEntityRef(string name)
        {
            if (!m_bIgnore)
                base.WriteEntityRef(name);
        }

        public override void WriteName(string name)
        {
            if (!m_bIgnore)
                base.WriteName(name);
        }

        public override void WriteNmToken(string name)
        {
            if (!m_bIgnore)
                base.WriteNmToken(name);
        }

        /// <summary>
        /// A whole node copied from a reader does not update the path, so only the current flag
        /// decides whether it is written.
        /// </summary>
        public override void WriteNode(XmlReader reader, bool defattr)
        {
            if (!m_bIgnore)
                base.WriteNode(reader, defattr);
        }

        /// <summary>
        /// Like the reader overload, the navigator's subtree is written or dropped whole without
        /// path checks.
        /// </summary>
        public override void WriteNode(XPathNavigator navigator, bool defattr)
        {
             if(!m_bIgnore)
                 base.WriteNode(navigator, defattr);
        }

        public override void WriteProcessingInstruction(string name, string text)
        {
            if (!m_bIgnore)
                base.WriteProcessingInstruction(name, text);
        }

        public override void WriteQualifiedName(string localName, string ns)
        {
            if (!m_bIgnore)
                base.WriteQualifiedName(localName, ns);
        }

        public override void WriteRaw(char[] buffer, int index, int count)
        {
            if (!m_bIgnore)
                base.WriteRaw(buffer, index, count);
        }

        public override void WriteRaw(string data)
        {
            if (!m_bIgnore)
                base.WriteRaw(data);
        }

        /// <summary>
        /// Attributes belong to the current element, so they are filtered with it; the end
        /// attribute uses the same flag.
        /// </summary>
        public override void WriteStartAttribute(string prefix, string localName, string ns)
        {
            if (!m_bIgnore)
                base.WriteStartAttribute(prefix, localName, ns);
        }

        public override void WriteString(string text)
        {
            if (!m_bIgnore)
                base.WriteString(text);
        }

        public override void WriteSurrogateCharEntity(char lowChar, char highChar)
        {
            if (!m_bIgnore)
                base.WriteSurrogateCharEntity(lowChar, highChar);
        }

        public override void WriteValue(bool value)
        {
            if (!m_bIgnore)
                base.WriteValue(value);
        }

        public override void WriteValue(decimal value)
        {
            if (!m_bIgnore)
                base.WriteValue(value);
        }

        public override void WriteValue(double value)
        {
            if (!m_bIgnore)
                base.WriteValue(value);
        }

        public override void WriteValue(float value)
        {
            if (!m_bIgnore)
                base.WriteValue(value);
        }

        public override void WriteValue(int value)
        {
            if (!m_bIgnore)
                base.WriteValue(value);
        }

        public override void WriteValue(long value)
        {
            if (!m_bIgnore)
                base.WriteValue(value);
        }

        public override void WriteValue(object value)
        {
            if (!m_bIgnore)
                base.WriteValue(value);
        }

        public override void WriteValue(string value)
        {
            if (!m_bIgnore)
                base.WriteValue(value);
        }

        public override void WriteValue(DateTime value)
        {
            if (!m_bIgnore)
                base.WriteValue(value);
        }

        public override void WriteWhitespace(string ws)
        {
            if (!m_bIgnore)
                base.WriteWhitespace(ws);
        } 
        #endregion
    }
}
