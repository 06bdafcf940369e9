// Stand-in for Mono.Xml.SecurityParser: parses an XML string into a System.Security.SecurityElement tree.
using System.IO;
using System.Security;
using System.Text;
using System.Xml;

namespace Mono.Xml
{
    public class SecurityParser
    {
        SecurityElement _root;

        /// <summary>Parses xml; ToXml then returns its root element. Malformed XML throws.</summary>
        public void LoadXml(string xml)
        {
            _root = null;
            var settings = new XmlReaderSettings { IgnoreWhitespace = true, IgnoreComments = true, DtdProcessing = DtdProcessing.Ignore };
            using (var reader = XmlReader.Create(new StringReader(xml), settings))
            {
                var stack = new System.Collections.Generic.Stack<SecurityElement>();
                var text = new System.Collections.Generic.Dictionary<SecurityElement, StringBuilder>();
                while (reader.Read())
                {
                    switch (reader.NodeType)
                    {
                        case XmlNodeType.Element:
                            var element = new SecurityElement(reader.Name);
                            if (reader.HasAttributes)
                            {
                                while (reader.MoveToNextAttribute())
                                    element.AddAttribute(reader.Name, SecurityElement.Escape(reader.Value));
                                reader.MoveToElement();
                            }
                            if (stack.Count > 0)
                                stack.Peek().AddChild(element);
                            else
                                _root = element;
                            if (!reader.IsEmptyElement)
                                stack.Push(element);
                            break;
                        case XmlNodeType.Text:
                        case XmlNodeType.CDATA:
                        case XmlNodeType.SignificantWhitespace:
                            if (stack.Count > 0)
                            {
                                var top = stack.Peek();
                                if (!text.TryGetValue(top, out var sb))
                                    text[top] = sb = new StringBuilder();
                                sb.Append(reader.Value);
                                top.Text = SecurityElement.Escape(sb.ToString());
                            }
                            break;
                        case XmlNodeType.EndElement:
                            stack.Pop();
                            break;
                    }
                }
            }
        }

        public SecurityElement ToXml()
        {
            return _root;
        }
    }
}
