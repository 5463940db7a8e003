/*
 * Loads a text file of name pairs separated by '#' into a lookup table, then uses that table to
 * rewrite slash-separated paths one segment at a time. Load must run before ConvertPath, because
 * ConvertPath reads only the table that Load fills, and each Load call empties the table first.
 */
using System;
using System.IO;
using Common;

public class AssetsPathMapping : Singleton<AssetsPathMapping>
{
    DictsString m_mappingsAssetsIndex = new DictsString();
    DictsString m_mappingsIndexAssets = new DictsString();
    /// <summary>
    /// When no path is given, the configured mapping path is used, and a missing file leaves the
    /// table empty. The result is false on every path.
    /// </summary>
    public bool Load(string path = "")
    {
        if (String.IsNullOrEmpty(path))
            path = FileUtils.AssetsPathMappingConfigPath;

        m_mappingsAssetsIndex.Clear();
        m_mappingsIndexAssets.Clear();
        bool origin = false;

        if (File.Exists(path))
        {
            using (StreamReader sr = new StreamReader(path))
            {
                string line;
                // Reading stops at the first empty line as well as at end of file, so pairs after
                // a blank line are not loaded.
                while (!String.IsNullOrEmpty(line = sr.ReadLine()))
                {
                    string[] splitted = line.Split(new [] {"#"[0]});
                    // Lines that do not split into exactly two parts are skipped. For the rest,
                    // the second part becomes the key and the first part the value.
                    if (2 == splitted.Length)
                    {
                        if (string.IsNullOrEmpty(splitted[0]) || string.IsNullOrEmpty(splitted[1]))
                        {
                            ULogFile.sharedInstance.LogEx<string, string>("AssetsLog", "Load Assets Path Mapping Config Failed!{0}, {1} is empty", splitted[0], splitted[1]);
                        }
                        m_mappingsIndexAssets.Add(splitted[1], splitted[0]);
                    }
                }

                sr.Close();
            }
        }

        return origin;
    }

    /// <summary>
    /// Each segment found as a key is replaced by its value plus '/'. Other segments are kept as
    /// they are and are logged unless they are last. With a mapped to X and b mapped to Y,
    /// "a/b/c.png" becomes "X/Y/c.png".
    /// </summary>
    public string ConvertPath(string path)
    {
        string retPath = string.Empty;
        if (string.IsNullOrEmpty(path))
            return retPath;

        string[] pathes = path.Split('/');

        if (null != pathes)
        {
            for (int index = 0; index < pathes.Length; index++)
            {
                var curr = pathes[index];
                string value = string.Empty;
                if (m_mappingsIndexAssets.TryGetValue(curr, out value))
                    retPath += value + "/";
                else
                {
                    retPath += curr;
                    if (index + 1 != pathes.Length)
                        ULogFile.sharedInstance.LogEx<string, string, int>("AssetsLog", "Convert Assets Path Failed! File:{0}, Curr:{1}, index:{2}", path, retPath, index);
                }
            }
        }

        return retPath;
    }

    public override void Initialize()
    {
    }

    public override void Uninitialize()
    {
    }
}
