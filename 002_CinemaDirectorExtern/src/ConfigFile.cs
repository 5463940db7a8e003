using System.Collections.Generic;
using System.IO;
using System.Xml;

using UnityEngine;

/// <summary>
/// A settings file in XML. Sections are nested elements named by a dotted path ("Root.Debug");
/// PushPath enters a section, PopPath leaves it, and the getters read the child element (or
/// attribute) of that name in the current section.
/// </summary>
public class ConfigFile
{
    private XmlDocument m_document = null;
    private Stack<XmlElement> m_paths = new Stack<XmlElement>();

    public bool Load(string path)
    {
        if (!File.Exists(path))
        {
            return false;
        }

        try
        {
            XmlDocument doc = new XmlDocument();
            doc.Load(path);
            m_document = doc;
            m_paths.Clear();
            return true;
        }
        catch (XmlException e)
        {
            Debug.LogError(string.Format("Config file \"{0}\": {1}", path, e.Message));
            return false;
        }
    }

    #region "路径".

    /// <summary>
    /// Enters the section at a dotted path from the document root, e.g. "Root.LoginServer".
    /// A missing section is entered as empty: every read in it answers its default.
    /// </summary>
    public void PushPath(string path)
    {
        XmlElement node = null;
        if (m_document != null)
        {
            string[] names = path.Split('.');
            node = m_document.DocumentElement;
            if (node != null && node.Name != names[0])
            {
                node = null;
            }
            for (int i = 1; i < names.Length && node != null; i++)
            {
                node = node[names[i]];
            }
        }
        m_paths.Push(node);
    }

    public void PopPath()
    {
        if (m_paths.Count > 0)
        {
            m_paths.Pop();
        }
    }
    #endregion

    #region "读取".

    public string GetString(string name)
    {
        return GetString(name, true);
    }

    /// <summary>
    /// The value of name in the current section, or null when it is missing (logged when
    /// logIfMissing).
    /// </summary>
    public string GetString(string name, bool logIfMissing)
    {
        XmlElement section = m_paths.Count > 0 ? m_paths.Peek() : null;
        if (section != null)
        {
            XmlElement child = section[name];
            if (child != null)
            {
                return child.InnerText.Trim();
            }
            if (section.HasAttribute(name))
            {
                return section.GetAttribute(name);
            }
        }

        if (logIfMissing)
        {
            Debug.LogWarning(string.Format("Config value \"{0}\" not found.", name));
        }
        return null;
    }

    public bool GetBool(string name, bool defaultValue)
    {
        string value = GetString(name, false);
        if (string.IsNullOrEmpty(value))
        {
            return defaultValue;
        }

        bool result;
        if (bool.TryParse(value, out result))
        {
            return result;
        }
        int number;
        if (int.TryParse(value, out number))
        {
            return number != 0;
        }
        return defaultValue;
    }
    #endregion
}
