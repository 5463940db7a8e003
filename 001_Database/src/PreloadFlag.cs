/*
 * Static flags and a file list describing preload state, all of which Clear resets together to
 * their starting values.
 */
using System.Collections.Generic;
using UnityEngine;
using Common;
using BrameroResources;

public class PreloadFlag
{
    public static bool m_loadTrimmedAnims = false;
    public static bool m_isInLuaPreLoading = false;
    public static bool m_isLoaded = false;
    public static List<string> m_preloadFileList = new List<string>();

	public static void Clear()
	{
		m_loadTrimmedAnims = false;
		m_isInLuaPreLoading = false;
		m_isLoaded = false;
		m_preloadFileList.Clear();
	}
}
