/*
 * Holds file extension constants and two helpers: one loads through Unity's Resources folder and
 * one turns a resource path into a project asset path.
 */
using UnityEngine;
using BrameroResources;

public class AssetsUtils
{
    public readonly static string m_extUpg = ".upg";
    public readonly static string m_extPrefab = ".prefab";
    public readonly static string m_extTtf = ".ttf";
    public readonly static string m_extMp3 = ".mp3";
    public readonly static string m_extWma = ".wma";
    public readonly static string m_extOgg = ".ogg";
    public readonly static string m_extAsset = ".asset";
    public readonly static string m_extUnity = ".unity";
    public readonly static string m_extJpg = ".jpg";
    public readonly static string m_extPng = ".png";
    public readonly static string m_extBytes = ".bytes";
    public readonly static string m_extExr = ".exr";

    public readonly static string m_uiAssetsPath = "Assets/Resources/UI/Panel/Panel.prefab";

	/// <summary>
	/// Resources.Load expects a path relative to a Resources folder with no extension, and it
	/// returns null when nothing matches.
	/// </summary>
	public static Object ResourcesLoad(string resPathWithOutExt, System.Type type, string extension = null)
	{
		return Resources.Load(resPathWithOutExt, type);
	}

    /// <summary>
    /// A path that already starts with "Assets/" only gets the extension added; any other path is
    /// placed under Assets/Resources. So "UI/Panel/Panel" with ".prefab" gives the value of
    /// m_uiAssetsPath.
    /// </summary>
    public static string GetAssetPath(string resPathWithOutExt, string extension)
    {
        if (!resPathWithOutExt.StartsWith("Assets/"))
            return "Assets/Resources/" + resPathWithOutExt + extension;
        else
            return resPathWithOutExt + extension;
    }
}
