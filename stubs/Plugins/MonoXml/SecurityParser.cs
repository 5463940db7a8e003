// Stand-in for Mono.Xml.SecurityParser (Mono's small XML reader that builds a
// System.Security.SecurityElement tree) and the MonoXmlUtils helpers beside it: read with
// System.Xml into SecurityElement, written back as SecurityElement's own XML text.
using System.IO;
using System.Security;
using System.Text;
using System.Xml;

namespace Mono.Xml
{
    public class SecurityParser
    {
        private SecurityElement root;

        /// <summary>Parses the XML text; throws XmlException when it is not well formed.</summary>
        public void LoadXml(string xml)
        {
            root = null;
            SecurityElement current = null;
            System.Collections.Generic.Stack<SecurityElement> open = new System.Collections.Generic.Stack<SecurityElement>();
            using (XmlReader reader = XmlReader.Create(new StringReader(xml), new XmlReaderSettings { DtdProcessing = DtdProcessing.Ignore }))
            {
                while (reader.Read())
                {
                    switch (reader.NodeType)
                    {
                        case XmlNodeType.Element:
                            SecurityElement element = new SecurityElement(reader.Name);
                            bool empty = reader.IsEmptyElement;
                            if (reader.MoveToFirstAttribute())
                            {
                                do
                                {
                                    element.AddAttribute(reader.Name, SecurityElement.Escape(reader.Value));
                                }
                                while (reader.MoveToNextAttribute());
                                reader.MoveToElement();
                            }
                            if (current == null) root = element;
                            else current.AddChild(element);
                            if (!empty)
                            {
                                open.Push(current);
                                current = element;
                            }
                            break;
                        case XmlNodeType.EndElement:
                            current = open.Pop();
                            break;
                        case XmlNodeType.Text:
                        case XmlNodeType.CDATA:
                            if (current != null) current.Text = (current.Text ?? "") + SecurityElement.Escape(reader.Value);
                            break;
                    }
                }
            }
        }

        public SecurityElement ToXml()
        {
            return root;
        }
    }

    public static class MonoXmlUtils
    {
        /// <summary>Null when the file is missing or its XML does not parse.</summary>
        public static SecurityParser LoadXml(string path)
        {
            if (string.IsNullOrEmpty(path) || !File.Exists(path))
            {
                return null;
            }
            return LoadXmlFromContent(File.ReadAllText(path, Encoding.UTF8));
        }

        /// <summary>Null when the text is empty or does not parse.</summary>
        public static SecurityParser LoadXmlFromContent(string content)
        {
            if (string.IsNullOrEmpty(content))
            {
                return null;
            }
            SecurityParser parser = new SecurityParser();
            try
            {
                parser.LoadXml(content);
            }
            catch (XmlException)
            {
                return null;
            }
            return parser;
        }

        public static void SaveXml(string path, SecurityElement element)
        {
            string folder = Path.GetDirectoryName(path);
            if (!string.IsNullOrEmpty(folder))
            {
                Directory.CreateDirectory(folder);
            }
            File.WriteAllText(path, element.ToString(), Encoding.UTF8);
        }
    }
}
