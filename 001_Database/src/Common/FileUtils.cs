using UnityEngine;

namespace Common
{
	/// <summary>
	/// Where the client reads its assets and writes its own files, built on the engine's
	/// Application folders. On a device the assets live in the writable copy that the updater
	/// keeps; elsewhere they are read straight from streamingAssets.
	/// </summary>
	public static class FileUtils
	{
		private static string s_assetRoot = null;

		/// <summary>
		/// The writable folder, ending with a slash, so a file name can be appended directly.
		/// </summary>
		public static string WritablePath
		{
			get { return Application.persistentDataPath + "/"; }
		}

		/// <summary>
		/// The updater's store of assets on a device: persistentDataPath/StreamingAssets.
		/// </summary>
		public static string WritableAssetsPath
		{
			get { return Application.persistentDataPath + "/StreamingAssets"; }
		}

		/// <summary>
		/// Asset root without a trailing slash; callers append "/..." to it. Chosen once, on the
		/// first call.
		/// </summary>
		public static string GetAssetRoot()
		{
			if (s_assetRoot == null)
			{
				switch (Application.platform)
				{
					case RuntimePlatform.Android:
					case RuntimePlatform.IPhonePlayer:
						s_assetRoot = WritableAssetsPath;
						break;
					default:
						s_assetRoot = Application.streamingAssetsPath;
						break;
				}
			}
			return s_assetRoot;
		}

		/// <summary>
		/// The per-language table folder under the asset root, beginning with a slash, e.g.
		/// "/Database/CHS".
		/// </summary>
		public static string DataBaseFolder
		{
			get { return "/Database/" + UITextLocalize.GetLanuage(Database.Localize.language); }
		}

		public static string LocalVersionPath
		{
			get { return GetAssetRoot() + "/LocalVersion.xml"; }
		}

		public static string Config_GlobalConfigPath
		{
			get { return GetAssetRoot() + "/Config/GlobalConfig.xml"; }
		}

		public static string AssetsPathMappingConfigPath
		{
			get { return GetAssetRoot() + "/AssetsPathMapping.txt"; }
		}

		public static string LUAFILE_LUA_ROOT
		{
			get { return GetAssetRoot() + "/Lua"; }
		}
	}
}
