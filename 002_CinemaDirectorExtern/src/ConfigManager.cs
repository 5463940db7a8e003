/*
 * Lazily loads the global ConfigFile from FileUtils.Config_GlobalConfigPath on first access and
 * caches it for later reads.
 */
using UnityEngine;

using Common;



public class ConfigManager
{
    private static ConfigFile m_globalConfigFile = null;
    #region "获得配置".

    public static ConfigFile global
    {
        get
        {
            // If loading fails, null is returned and the field stays null, so the next access
            // tries loading again.
            if (m_globalConfigFile == null)
            {
                ConfigFile tb = new ConfigFile();
                if (tb.Load(FileUtils.Config_GlobalConfigPath))
                {
                    m_globalConfigFile = tb;
                }
                else
                {
                    Debug.LogError(string.Format("Load config file \"{0}\" failed!", FileUtils.Config_GlobalConfigPath));
                }
            }

            return m_globalConfigFile;
        }
    }
    #endregion

    /// <summary>
    /// Drops the cache, so the next access to global reloads the file.
    /// </summary>
    public static void Destroy()
    {
        m_globalConfigFile = null;
    }
}
