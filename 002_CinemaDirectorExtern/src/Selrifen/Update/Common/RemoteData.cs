/*
 * Reads and writes a version_info XML document. Its top-level text elements hold the app and
 * resource versions and two URLs, and there is one file element per resource, with path, version,
 * size and md5 attributes. Parse builds the object from text and accepts the file entries all or
 * nothing; Find looks up an entry by path; Save writes the same layout back through MonoXmlUtils.
 */
using System.Collections.Generic;
using System.Security;

namespace Selrifen.Update.Common
{
    /// <summary>
    /// A version file (see UpdateManager for its layout): the remote one that the version server
    /// gives, or the record of the resources on disk that the updater keeps beside LocalVersion.xml.
    /// </summary>
    public class RemoteData
    {
        public string AppVersion = string.Empty;
        public string ResVersion = string.Empty;
        public string ResUrl = string.Empty;
        public string ClientUrl = string.Empty;
        public List<ResFileInfo> Files = new List<ResFileInfo>();

        /// <summary>
        /// Null when the text is not a version file.
        /// </summary>
        public static RemoteData Parse(string content)
        {
            // Text that cannot be read as XML and a wrong root element both make Parse return
            // null.
            Mono.Xml.SecurityParser xmlParser = Mono.Xml.MonoXmlUtils.LoadXmlFromContent(content);
            if (null == xmlParser)
            {
                return null;
            }
            SecurityElement se = xmlParser.ToXml();
            if (null == se || se.Tag != "version_info")
            {
                return null;
            }

            RemoteData data = new RemoteData();
            // A version_info with no children parses to an object with empty strings and no files.
            if (null == se.Children)
            {
                return data;
            }
            for (int i = 0; i < se.Children.Count; ++i)
            {
                SecurityElement node = se.Children[i] as SecurityElement;
                if (null == node)
                {
                    continue;
                }
                // Unknown tags are skipped, and a repeated text tag keeps its last value.
                switch (node.Tag)
                {
                    case "app_version":
                        data.AppVersion = node.Text;
                        break;
                    case "res_version":
                        data.ResVersion = node.Text;
                        break;
                    case "res_url":
                        data.ResUrl = node.Text;
                        break;
                    case "client_url":
                        data.ClientUrl = node.Text;
                        break;
                    case "file":
                        {
                            ResFileInfo info = new ResFileInfo();
                            info.Path = node.Attribute("path");
                            if (string.IsNullOrEmpty(info.Path))
                            {
                                // A single file entry that has no path, or whose version or size
                                // is not a plain integer, makes the whole parse return null rather
                                // than just dropping that entry.
                                return null;
                            }
                            if (!int.TryParse(node.Attribute("version"), out info.Version)
                                || !long.TryParse(node.Attribute("size"), out info.Size))
                            {
                                return null;
                            }
                            info.Md5 = node.Attribute("md5") ?? string.Empty;
                            // Entries keep document order; duplicate paths are all kept, and Find
                            // returns the first.
                            data.Files.Add(info);
                            break;
                        }
                }
            }
            return data;
        }

        public ResFileInfo Find(string path)
        {
            for (int i = 0; i < Files.Count; ++i)
            {
                // A linear scan with an exact, case-sensitive string match.
                if (Files[i].Path == path)
                {
                    return Files[i];
                }
            }
            return null;
        }

        public void Save(string path)
        {
            SecurityElement se = new SecurityElement("version_info");
            // Text elements are written first and files after them; Parse matches by tag, so it
            // does not depend on this order.
            AddText(se, "app_version", AppVersion);
            AddText(se, "res_version", ResVersion);
            AddText(se, "res_url", ResUrl);
            AddText(se, "client_url", ClientUrl);
            for (int i = 0; i < Files.Count; ++i)
            {
                SecurityElement node = new SecurityElement("file");
                // SecurityElement.Escape turns XML special characters into entities, and
                // AddAttribute rejects values that still contain them, so the path is escaped
                // first.
                node.AddAttribute("path", SecurityElement.Escape(Files[i].Path));
                node.AddAttribute("version", Files[i].Version.ToString());
                node.AddAttribute("size", Files[i].Size.ToString());
                node.AddAttribute("md5", Files[i].Md5);
                se.AddChild(node);
            }
            Mono.Xml.MonoXmlUtils.SaveXml(path, se);
        }

        private static void AddText(SecurityElement se, string tag, string text)
        {
            SecurityElement node = new SecurityElement(tag);
            node.Text = SecurityElement.Escape(text);
            se.AddChild(node);
        }
    }
}
