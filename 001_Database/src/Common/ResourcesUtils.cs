using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine;

namespace Common
{
	/// <summary>
	/// Asset lookups shared by the loaders: an asset exists when its bundle is in the asset root
	/// (where ResManager loads it from: ab/&lt;path&gt;.upg for lightmaps and scenes,
	/// ab/resources/&lt;path&gt;.upg otherwise, lower case) or Resources has it.
	/// </summary>
	public static class ResourcesUtils
	{
		public static bool ExistAsset(string path, string extension)
		{
			if (string.IsNullOrEmpty(path))
			{
				return false;
			}
			string lower = path.ToLower();
			string folder = lower.StartsWith("scenes/output/") || lower.StartsWith("lightmaps/") ? "/ab/" : "/ab/resources/";
			string bundlePath = FileUtils.GetAssetRoot() + folder + lower + ".upg";
			if (File.Exists(bundlePath))
			{
				return true;
			}
			return Resources.Load(path) != null;
		}

		/// <summary>
		/// The same test by the asset's full name ("Assets/Resources/&lt;path&gt;&lt;extension&gt;").
		/// </summary>
		public static bool ExistAsset(string assetFullPath)
		{
			string path = assetFullPath.StartsWith("Assets/Resources/") ? assetFullPath.Substring("Assets/Resources/".Length) : assetFullPath;
			string extension = Path.GetExtension(path);
			return ExistAsset(path.Substring(0, path.Length - extension.Length), extension);
		}

		/// <summary>
		/// The asset's name inside a bundle: "Assets/Resources/&lt;path&gt;&lt;extension&gt;".
		/// </summary>
		public static string GetAssetFullPath(string path, string extension)
		{
			return "Assets/Resources/" + path + extension;
		}

		/// <summary>
		/// After a scene change: frees what the previous scene loaded and nothing uses any more.
		/// </summary>
		public static void LoadOffScene()
		{
			Resources.UnloadUnusedAssets();
		}

		/// <summary>
		/// Reads ImageConfig.bin: int count, then per image the asset path (the key), the
		/// original file name, its width and its height (BinaryReader strings and ints). Null
		/// when the file is missing or cannot be read.
		/// </summary>
		public static Dictionary<string, ImageConfigInfo> LoadImageConfigFromBin(string path)
		{
			if (!File.Exists(path))
			{
				return null;
			}
			try
			{
				using (BinaryReader reader = new BinaryReader(File.OpenRead(path), Encoding.UTF8))
				{
					int count = reader.ReadInt32();
					Dictionary<string, ImageConfigInfo> infos = new Dictionary<string, ImageConfigInfo>(count);
					for (int i = 0; i < count; i++)
					{
						string key = reader.ReadString();
						ImageConfigInfo info = new ImageConfigInfo();
						info.m_originfile = reader.ReadString();
						info.m_originWidth = reader.ReadInt32();
						info.m_originHeight = reader.ReadInt32();
						infos[key] = info;
					}
					return infos;
				}
			}
			catch (IOException e)
			{
				ULogFile.sharedInstance.LogWarning("ResourcesUtils: " + e.Message);
				return null;
			}
		}
	}
}
