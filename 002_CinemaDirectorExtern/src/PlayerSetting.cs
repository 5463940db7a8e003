/*
 * Stores and reads player settings in Unity PlayerPrefs, keyed by the name of a GamePlayerSettings
 * member, so renaming a member orphans its saved value.
 */
using UnityEngine;

public class PlayerSetting{
    #region  client 转 C#
    public static void SavePlayerSettings(GamePlayerSettings key, float fValue)
    {
        PlayerPrefs.SetFloat(key.ToString(), fValue);
        // Every save is written to disk at once by PlayerPrefs.Save, not left until the app quits.
        PlayerPrefs.Save();
    }

    public static void SavePlayerSettings(GamePlayerSettings key, int iValue)
    {
        PlayerPrefs.SetInt(key.ToString(), iValue);
        PlayerPrefs.Save();
    }

    public static void SavePlayerSettings(GamePlayerSettings key, string sValue)
    {
        PlayerPrefs.SetString(key.ToString(), sValue);
        PlayerPrefs.Save();
    }

    public static void SavePlayerSettings_CN(GamePlayerSettings key, string sValue)
    {
        // The text is stored after Common.StringUtils.WordToUnicode, so it must be read back with
        // GetPlayerSettings_CN, which applies UnicodeToWord.
        string auxValue = Common.StringUtils.WordToUnicode(sValue);
        PlayerPrefs.SetString(key.ToString(), auxValue);
        PlayerPrefs.Save();
    }

    public static float GetPlayerSettings_float(GamePlayerSettings key)
    {
        float ret = 0f;
        // A missing key yields the PlayerPrefs default: 0 for floats and ints and an empty string
        // for strings, so absence and a stored zero look alike.
        ret = PlayerPrefs.GetFloat(key.ToString());
        return ret;
    }

    public static int GetPlayerSettings_int(GamePlayerSettings key)
    {
        int ret = 0;
        ret = PlayerPrefs.GetInt(key.ToString());
        return ret;
    }

    public static string GetPlayerSettings_str(GamePlayerSettings key)
    {
        string ret = string.Empty;
        ret = PlayerPrefs.GetString(key.ToString());
        return ret;
    }

    public static string GetPlayerSettings_CN(GamePlayerSettings key)
    {
        string ret = string.Empty;
        ret = Common.StringUtils.UnicodeToWord(PlayerPrefs.GetString(key.ToString()));
        return ret;
    }
    #endregion
}
