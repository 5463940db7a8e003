/*
 * Translates UILabel texts under a GameObject from one language to another using two binary locale
 * tables. Each label's text is normalized and looked up in a dictionary built from the source
 * table to get its row index. That index selects a byte position in the target table, where the
 * translated string is read. SetLanguage records the language pair and clears the load flags.
 * LoadText then runs the two loaders lazily, once per pair, and the public lookups check
 * hasLoadSuccess before using the shared tables.
 */
using UnityEngine;
using Common;
using Database;
using System.Collections.Generic;
using System.IO;

public static class UITextLocalize
{
    //将源文本中的语言切换到目标语言
    private static Dictionary<string, int> dictSourceTextIndex = new Dictionary<string, int>();
    /// <summary>
    /// Holds, for each row index, the absolute byte position of that row's translated string inside
    /// baTargetText.
    /// </summary>
    private static List<int> listTargetTextPos = new List<int>();
    private static ByteArray baTargetText;	//为什么要用成员变量保存？因为List<int>里只保存了pos，具体text是在baTargetText里
    private static string currSourceLanguage;
    private static string currTargetLanguage;
    /// <summary>
    /// Only a change in either language resets the flags, so repeated calls with the same pair keep
    /// the loaded tables and LoadText returns at once.
    /// </summary>
    private static void SetLanguage(string sourceLanguage, string targetLanguage)
    {
        //如果新的语言和已加载的语言有不同
        if (currSourceLanguage != sourceLanguage || currTargetLanguage != targetLanguage)
        {
            currSourceLanguage = sourceLanguage;
            currTargetLanguage = targetLanguage;
            hasDoLoad = false;
            hasLoadSuccess = false;
        }
    }

    private static bool hasDoLoad = false;
    private static bool hasLoadSuccess = false;
    private static void LoadText()
    {
        // hasDoLoad is set before any check, so a failed load is not retried until SetLanguage
        // receives a different pair.
        if (hasDoLoad)
            return;
        hasDoLoad = true;
        hasLoadSuccess = false;
        //语言配置不对不能加载
        if (string.IsNullOrEmpty(currSourceLanguage) || string.IsNullOrEmpty(currTargetLanguage))
        {
            return;
        }
        dictSourceTextIndex.Clear();
        listTargetTextPos.Clear();


        if (!LoadSourceText())
        {
            return;
        }
        if (LoadTargetText())
            hasLoadSuccess = true;
    }
    /// <summary>
    /// Reads an int row count at byte 0 and, at byte 4, where the strings start, then reads count
    /// strings in sequence. Each string becomes a key mapped to its row index, and a repeated
    /// string keeps the index of its first row.
    /// </summary>
    private static bool LoadSourceText()
    {
        string sourceFilePath = FileUtils.GetAssetRoot() + "/Database/" + currSourceLanguage + "/_UI_LocaleText.bt";
        // In the Windows player, the streaming assets folder is tried when the asset-root file is
        // absent.
        if (Application.platform == RuntimePlatform.WindowsPlayer)
        {
            if (!File.Exists(sourceFilePath))
            {
                sourceFilePath = Application.streamingAssetsPath + "/Database/" + currSourceLanguage + "/_UI_LocaleText.bt";
            }
        }
        if (!File.Exists(sourceFilePath))
            return false;
        ByteArray baSourceText = new ByteArray(sourceFilePath);
        int count = baSourceText.Read_int();
        baSourceText.position = 4;
        int posFirstPart = baSourceText.Read_int();

        baSourceText.position = posFirstPart;
        for (int i = 0; i < count; i++)
        {
            string str = baSourceText.Read_string();
            if (!dictSourceTextIndex.ContainsKey(str))
            {
                dictSourceTextIndex.Add(str, i);
            }
        }
        return true;
    }

    /// <summary>
    /// Uses the same header as the source table, followed by count int offsets starting at byte 8.
    /// Each offset is relative to the position stored at byte 4, so an offset of 10 with a start of
    /// 500 is kept as 510.
    /// </summary>
    private static bool LoadTargetText()
    {
        string targetFilePath = FileUtils.GetAssetRoot() + "/Database/" + currTargetLanguage + "/_UI_LocaleText.bt";
        if (Application.platform == RuntimePlatform.WindowsPlayer)
        {
            if (!File.Exists(targetFilePath))
            {
                targetFilePath = Application.streamingAssetsPath + "/Database/" + currTargetLanguage + "/_UI_LocaleText.bt";
            }
        }
        if (!File.Exists(targetFilePath))
            return false;
        baTargetText = new ByteArray(targetFilePath);
        int count = baTargetText.Read_int();
        baTargetText.position = 4;
        int posFirstPart = baTargetText.Read_int();

        baTargetText.position = 8;
        for (int i = 0; i < count; i++)
        {
            int posText = baTargetText.Read_int();
            listTargetTextPos.Add(posText + posFirstPart);
        }
        return true;
    }

    public static int GetSourceTextIndex(string text)
    {
        LoadText();
        if (!hasLoadSuccess)
            return -1;
        // Normalizes the text the same way Localize does: a label reading A, carriage return, line
        // feed, B, space is looked up as A, backslash, n, B.
        text = text.Replace("\n", "\\n");
        text = text.Replace("\r", string.Empty);
        text = text.Trim();
        if (string.IsNullOrEmpty(text))
            return -1;
        int index = -1;
        if (!dictSourceTextIndex.TryGetValue(text, out index))
            return -1;
        return index;
    }

    public static bool Localize(Transform ui)
    {
        // Acts only when the global language setting reports a change, translating from the
        // configured original language to the current one.
        if (ui != null && Database.Localize.doesLanguageChanged)
        {
            return Localize(Database.Localize.orignal, Database.Localize.language, ui.gameObject);
        }
        return false;
    }
    public static bool Localize(LanguageType sourceType, LanguageType targetType, GameObject prefab)
    {
        string sourceLanuage = GetLanuage(sourceType);
        string targetLanuage = GetLanuage(targetType);
        return Localize(sourceLanuage, targetLanuage, prefab);
    }

    public static bool Localize(string sourceLanuage, string targetLanuage, GameObject prefab)
    {
        SetLanguage(sourceLanuage, targetLanuage);
        return Localize(prefab);
    }

	public static bool Localize(GameObject prefab)
	{
		LoadText();
		if (!hasLoadSuccess)
			return false;
		bool isChanged = false;
		// Passing true also collects labels on inactive children.
		UILabel[] labels = prefab.GetComponentsInChildren<UILabel>(true);
		for (int i = 0; i < labels.Length; i++)
		{
			int index = -1; ;
			string strSource = labels[i].text;
			strSource = strSource.Replace("\n", "\\n");
			strSource = strSource.Replace("\r", string.Empty);
			strSource = strSource.Trim();
			if (!string.IsNullOrEmpty(strSource) && dictSourceTextIndex.TryGetValue(strSource, out index))
			{
				// Both the row index and the stored position are checked against the offset list
				// and the buffer length before seeking, because the two tables come from separate
				// files.
				if (index < listTargetTextPos.Count && listTargetTextPos[index] < baTargetText.length)
				{
					baTargetText.position = listTargetTextPos[index];
					string strTarget = baTargetText.Read_string();
					// An empty translation leaves the label text unchanged.
					if (!string.IsNullOrEmpty(strTarget))
					{
						//把目标语言替换进去
						labels[i].text = strTarget.Replace("\\n", "\n");
					}
					isChanged = true;
				}
			}
		}
		// True when at least one label had a matching target entry within bounds.
		return isChanged;
	}
	//语言类型转换成label文件夹名
	public static string GetLanuage(LanguageType lan)
    {
        // Both en and enu map to ENU, and any value not listed falls back to CHS.
        switch (lan)
        {
            case LanguageType.cht:
                return "CHT";
            case LanguageType.en:
                return "ENU";
            case LanguageType.tha:
                return "THA";
            case LanguageType.rus:
                return "RUS";
            case LanguageType.enu:
                return "ENU";
            case LanguageType.kor:
                return "KOR";
            case LanguageType.jpn:
                return "JPN";
            case LanguageType.vietnam:
                return "VIETNAM";
			case LanguageType.version:
				return "VERSION";
            default:
                return "CHS";
        }
    }
}
