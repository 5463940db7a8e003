/*
 * Declares named subclasses of List and Dictionary for strings, Unity objects, UI fonts and
 * atlases, 64-bit integers and callbacks; they add no members of their own. It also declares two
 * classes that describe assets by path. AssetStructure groups one main asset path with nine lists
 * of dependency paths. Its methods clear those lists, count the paths, and flatten them into one
 * list, and GetAllFiles builds on GetDependenciesFiles. Any of the lists may be null, and every
 * method skips a null list.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

public class ListString : List<string>
{
}

public class DictsString : Dictionary<string,string>
{

}
public class DictsFiles : Dictionary<string, AssetClasses>
{
	
}
public class DictsAsset : Dictionary<string,AssetStructure>
{
	
}
public class ListsAsset : List<AssetStructure>
{
	
}

public class DictsObjectString : Dictionary<UnityEngine.Object, string>
{

}
public class DictsStringObject : Dictionary<string, UnityEngine.Object>
{

}
public class DictPairUIFontString : Dictionary<UIFont, string>
{
	
}
public class DictPairUIAtlasString : Dictionary<UIAtlas, string>
{
	
}

public class ListKeyPairString : List<KeyValuePair<string, string>>
{
}

public class ListUInt64 : List<UInt64>
{
}

/// <summary>
/// Maps a callback that takes a loaded object and its AssetBundle to a string value.
/// </summary>
public class LockedActionGroups : Dictionary<Action<UnityEngine.Object, AssetBundle>, string>
{

}

/// <summary>
/// Pairs a BrameroResources.ClassesType value with an asset path.
/// </summary>
public class AssetClasses
{
	public BrameroResources.ClassesType m_type;
	public string m_assetPath;
}

/// <summary>
/// Describes one asset by its own path and the paths of what it depends on, grouped by kind.
/// </summary>
public class AssetStructure
{
    public string m_assetPath;
    public ListString m_texturesPath;
    public ListString m_materialsPath;
    public ListString m_meshsPath;
    public ListString m_audioClipsPath;

    public ListString m_animatorControllersPath;
    public ListString m_animationClipDictsPath;
    public ListString m_atlasDictsPath;
    public ListString m_fontDictsPath;
    public ListString m_ueFontDictsPath;

    /// <summary>
    /// Empties each non-null list but keeps m_assetPath and the list objects themselves, so counts
    /// drop to at most 1 afterwards.
    /// </summary>
    public void Clear()
    {
        if(m_texturesPath!=null)m_texturesPath.Clear();
        if(m_materialsPath!=null)m_materialsPath.Clear();
        if(m_meshsPath!=null)m_meshsPath.Clear();
        if (m_audioClipsPath != null) m_audioClipsPath.Clear();
        if (m_animatorControllersPath != null) m_animatorControllersPath.Clear();
        if (m_animationClipDictsPath != null) m_animationClipDictsPath.Clear();
        if (m_atlasDictsPath != null) m_atlasDictsPath.Clear();
        if (m_fontDictsPath != null) m_fontDictsPath.Clear();
        if (m_ueFontDictsPath != null) m_ueFontDictsPath.Clear();
    }

	/// <summary>
	/// Counts the main path as 1 when it is non-empty, then adds each list's Count with duplicates
	/// included. For example, main path m, textures [a, b] and animation clips [b, c] give 1 + 2 +
	/// 2 = 5. GetAllFiles for the same data returns only 4 paths.
	/// </summary>
	public int AssetsCount()
	{
        int n = string.IsNullOrEmpty(m_assetPath) ? 0 : 1;
        n += m_texturesPath != null ? m_texturesPath.Count : 0;
        n += m_materialsPath != null ? m_materialsPath.Count : 0;
        n += m_meshsPath != null ? m_meshsPath.Count : 0;
        n += m_audioClipsPath != null ? m_audioClipsPath.Count : 0;
        n += m_animatorControllersPath != null ? m_animatorControllersPath.Count : 0;
        n += m_animationClipDictsPath != null ? m_animationClipDictsPath.Count : 0;
        n += m_atlasDictsPath != null ? m_atlasDictsPath.Count : 0;
        n += m_fontDictsPath != null ? m_fontDictsPath.Count : 0;
        n += m_ueFontDictsPath != null ? m_ueFontDictsPath.Count : 0;
        return n;
	}

    /// <summary>
    /// Concatenates the lists in a fixed order: textures, materials, meshes, audio, animator
    /// controllers, animation clips, atlases, fonts, then m_ueFontDictsPath. Only animation clip
    /// paths are checked against what is already collected. So textures [a, b] with clips [b, c]
    /// give [a, b, c], while duplicates within or between the other lists are kept.
    /// </summary>
    public ListString GetDependenciesFiles()
    {
        ListString dependencies = new ListString();
        if (m_texturesPath != null) dependencies.AddRange(m_texturesPath);
        if (m_materialsPath != null) dependencies.AddRange(m_materialsPath);
        if (m_meshsPath != null) dependencies.AddRange(m_meshsPath);
        if (m_audioClipsPath != null) dependencies.AddRange(m_audioClipsPath);
        if (m_animatorControllersPath != null) dependencies.AddRange(m_animatorControllersPath);
        if (m_animationClipDictsPath != null)
        {
                for (int i=0;i<m_animationClipDictsPath.Count;++i)
                {
                    var assetPath = m_animationClipDictsPath[i];
                
                    if (!dependencies.Contains(assetPath))
                        dependencies.Add(assetPath);
                }
        }
        if (m_atlasDictsPath != null) dependencies.AddRange(m_atlasDictsPath);
        if (m_fontDictsPath != null) dependencies.AddRange(m_fontDictsPath);
        if (m_ueFontDictsPath != null) dependencies.AddRange(m_ueFontDictsPath);
        return dependencies;
    }

    /// <summary>
    /// Returns the dependency list with the main path appended last, when it is non-empty and not
    /// already present. Each call builds a new list.
    /// </summary>
    public ListString GetAllFiles()
    {
        ListString dependencies = new ListString();
        dependencies.AddRange(GetDependenciesFiles());

        if (!string.IsNullOrEmpty(m_assetPath) && !dependencies.Contains(m_assetPath))
            dependencies.Add(m_assetPath);
        return dependencies;
    }
}
