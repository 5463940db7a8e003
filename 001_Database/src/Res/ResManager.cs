/*
 * Loads Unity assets and asset bundles, first from Resources where that is allowed and otherwise
 * from bundle files fetched through UpdateSystem. Each asynchronous request becomes a ResUnit in
 * listResUnit, ordered by priority, and requests for the same lowercase path share one unit and
 * its callback list. LoadFromUpdateSystem downloads and opens the bundle; Update then moves units
 * forward each frame, runs callbacks for finished units and recycles them into listResUnitUnused.
 * The synchronous helpers open bundle files directly. The path helpers share one StringBuilder to
 * convert between relative paths, download paths under the asset root, and packaged paths on
 * Android and iOS.
 */
using Common;
using Selrifen.Code.Logic;
using System;
using System.Collections.Generic;
using System.Text;
using PelroTo;
using UnityEngine;
namespace Res
{
	public class ResManager : MonoBehaviour
	{
		/// <summary>
		/// Lazily creates a GameObject holding the single component; it is marked DontDestroyOnLoad
		/// only while the application is playing.
		/// </summary>
		public static ResManager Instance
		{
			get
			{
				if (ResManager._inst == null)
				{
					GameObject managerObject = new GameObject("[ResManager]");
					ResManager._inst = managerObject.AddComponent<ResManager>();
					if (Application.isPlaying)
					{
						UnityEngine.Object.DontDestroyOnLoad(managerObject);
					}
				}
				return ResManager._inst;
			}
		}
		/// <summary>
		/// Linear search on lowerPath, so callers must pass a path that is already lowercase.
		/// </summary>
		private ResUnit GetResUnit(string path)
		{
			for (int i = 0; i < this.listResUnit.Count; i++)
			{
				ResUnit resUnit = this.listResUnit[i];
				if (resUnit.lowerPath == path)
				{
					return resUnit;
				}
			}
			return null;
		}
		/// <summary>
		/// Reuses a pooled unit when there is one; pooled units were reset by ResUnit.Clear before
		/// they went into the pool.
		/// </summary>
		private ResUnit GetNewResUnit()
		{
			if (this.listResUnitUnused.Count > 0)
			{
				ResUnit result = this.listResUnitUnused[0];
				this.listResUnitUnused.RemoveAt(0);
				return result;
			}
			return new ResUnit();
		}
		/// <summary>
		/// While any unit is loading assets, Update checks only that unit and returns. So at most
		/// one asset load runs at a time, and a completed unit's callbacks wait for the next frame.
		/// </summary>
		private void Update()
		{
			for (int i = 0; i < this.listResUnit.Count; i++)
			{
				ResUnit resUnit = this.listResUnit[i];
				if (!resUnit.isLoadOk && resUnit.status == ResUnitStatus.AssetLoading)
				{
					if (resUnit.abRequest.isDone)
					{
						resUnit.status = ResUnitStatus.AssetLoaded;
						resUnit.asset = resUnit.abRequest.asset;
						resUnit.abRequest = null;
						// Unload(false) releases the bundle but keeps the loaded objects, so the
						// asset reference stays usable.
						resUnit.bundle.Unload(false);
					}
					return;
				}
			}
			// Starts loading all assets asynchronously for the first, highest-priority unit whose
			// bundle is open and whose target is the asset. Units that target BundleLoaded already
			// count as finished and never reach this step.
			for (int j = 0; j < this.listResUnit.Count; j++)
			{
				ResUnit resUnit2 = this.listResUnit[j];
				if (!resUnit2.isLoadOk && resUnit2.status == ResUnitStatus.BundleLoaded)
				{
					resUnit2.status = ResUnitStatus.AssetLoading;
					resUnit2.abRequest = resUnit2.bundle.LoadAllAssetsAsync();
					break;
				}
			}
			// A finished unit is removed before its callbacks run, so a callback that asks for the
			// same path gets a new unit instead of joining this one. The index steps back so the
			// next unit is not skipped.
			for (int k = 0; k < this.listResUnit.Count; k++)
			{
				ResUnit resUnit3 = this.listResUnit[k];
				if (resUnit3.isLoadOk)
				{
					this.listResUnit.RemoveAt(k);
					k--;
					this.DoCallback(resUnit3);
					resUnit3.Clear();
					this.listResUnitUnused.Add(resUnit3);
				}
			}
		}
		/// <summary>
		/// Callbacks receive the bundle when the unit targets BundleLoaded and the asset otherwise.
		/// listCallback and listCallbackParams stay in step, so each callback gets the params array
		/// it was registered with.
		/// </summary>
		private void DoCallback(ResUnit resUnit)
		{
			for (int i = 0; i < resUnit.listCallback.Count; i++)
			{
				resUnit.listCallback[i](resUnit.targetStatus == ResUnitStatus.BundleLoaded ? resUnit.bundle : resUnit.asset, resUnit.path, resUnit.listCallbackParams[i]);
			}
		}
		/// <summary>
		/// Returns null for scene output and lightmap paths; other paths use Resources.Load when
		/// Global.LoadMode is 0 or the path starts with "Default/".
		/// </summary>
		private UnityEngine.Object LoadFromResources(string path)
		{
			if (path.StartsWith("Scenes/output/") || path.StartsWith("LightMaps/"))
			{
				return null;
			}
			if (Global.LoadMode == 0 || path.StartsWith("Default/"))
			{
				return Resources.Load(path);
			}
			return null;
		}
		private void LoadFromUpdateSystem(ResUnit resUnit)
		{
			resUnit.status = ResUnitStatus.UpdateSystemLoading;
			string bundleDownloadPath = this.GetBundleDownloadPath(resUnit.lowerPath);
			// The download callback maps the download path back through GetPath to find the unit
			// again, and ignores it if the unit is no longer in listResUnit. Success opens the
			// bundle file synchronously and marks the unit BundleLoaded; a failed download or an
			// unreadable file marks it Failed.
			UpdateSystem.Instance.DownloadRes(bundleDownloadPath, delegate(string _path, bool _result, object _obj)
			{
				string path = this.GetPath(_path);
				ResUnit resUnit2 = this.GetResUnit(path);
				if (resUnit2 == null)
				{
					return;
				}
				if (_result)
				{
					resUnit2.bundle = AssetBundle.LoadFromFile(this.GetBundleLoadPathByDownloadPath(_path));
					if (resUnit2.bundle != null)
					{
						resUnit2.status = ResUnitStatus.BundleLoaded;
						return;
					}
					resUnit2.status = ResUnitStatus.Failed;
					return;
				}
				else
				{
					resUnit2.status = ResUnitStatus.Failed;
				}
			}, null);
		}
		/// <summary>
		/// Returns the asset at once, and runs the callback synchronously, only when Resources
		/// supplies it; otherwise it returns null and Update runs the callback once the unit
		/// finishes.
		/// </summary>
		public UnityEngine.Object LoadAsset(string path, Action<UnityEngine.Object, string, object[]> callback = null, byte priority = 0, params object[] arr)
		{
			if (string.IsNullOrEmpty(path))
			{
				return null;
			}
			UnityEngine.Object @object = this.LoadFromResources(path);
			if (@object != null)
			{
				if (callback != null)
				{
					callback(@object, path, arr);
				}
				return @object;
			}
			// Paths that differ only in case share one unit. An existing unit keeps its first
			// target and priority, so joining a unit made by LoadBundle yields the bundle, not the
			// asset; only a new unit starts a download.
			ResUnit resUnit = this.GetResUnit(path.ToLower());
			bool isNewUnit = resUnit == null;
			if (resUnit == null)
			{
				resUnit = this.GetNewResUnit();
				resUnit.Init(path, ResUnitStatus.AssetLoaded, priority);
				int insertIndex = this.GetInsertIndex(priority);
				this.listResUnit.Insert(insertIndex, resUnit);
			}
			if (callback != null)
			{
				resUnit.listCallback.Add(callback);
				resUnit.listCallbackParams.Add(arr);
			}
			if (isNewUnit)
			{
				this.LoadFromUpdateSystem(resUnit);
			}
			return null;
		}
		/// <summary>
		/// Inserts before the first unit with a lower priority, which keeps the list in descending
		/// priority with equal priorities in request order. Example: with priorities 5,3,3,1, a new
		/// 3 gets index 3, just before the 1.
		/// </summary>
		private int GetInsertIndex(byte priority)
		{
			int i;
			for (i = 0; i < this.listResUnit.Count; i++)
			{
				if (this.listResUnit[i].priority < priority)
				{
					break;
				}
			}
			return i;
		}
		/// <summary>
		/// Blocking load that tries Resources first, then an existing unit's asset, which is still
		/// null while that unit is loading.
		/// </summary>
		public UnityEngine.Object SyncLoadAsset(string path)
		{
			if (string.IsNullOrEmpty(path))
			{
				return null;
			}
			UnityEngine.Object @object = this.LoadFromResources(path);
			if (@object != null)
			{
				return @object;
			}
			ResUnit resUnit = this.GetResUnit(path.ToLower());
			if (resUnit != null)
			{
				return resUnit.asset;
			}
			string bundleDownloadPath = this.GetBundleDownloadPath(path.ToLower());
			// If the bundle file cannot be opened, a download starts with no callback and null is
			// returned, so a later call can find the file; otherwise the first asset in the bundle
			// is returned.
			AssetBundle assetBundle = AssetBundle.LoadFromFile(this.GetBundleLoadPathByDownloadPath(bundleDownloadPath));
			if (assetBundle == null)
			{
				UpdateSystem.Instance.DownloadRes(bundleDownloadPath, null, null);
				return null;
			}
			UnityEngine.Object[] assets = assetBundle.LoadAllAssets();
			assetBundle.Unload(false);
			if (assets.Length > 0)
			{
				return assets[0];
			}
			return null;
		}
		/// <summary>
		/// Queues requests the same way as LoadAsset, but the unit targets BundleLoaded. Callbacks
		/// therefore get the opened AssetBundle once Update sees that status, with no asset load
		/// step.
		/// </summary>
		public void LoadBundle(string path, Action<UnityEngine.Object, string, object[]> callback = null, byte priority = 0, params object[] arr)
		{
			if (string.IsNullOrEmpty(path))
			{
				return;
			}
			ResUnit resUnit = this.GetResUnit(path.ToLower());
			bool isNewUnit = resUnit == null;
			if (resUnit == null)
			{
				resUnit = this.GetNewResUnit();
				resUnit.Init(path, ResUnitStatus.BundleLoaded, priority);
				int insertIndex = this.GetInsertIndex(priority);
				this.listResUnit.Insert(insertIndex, resUnit);
			}
			if (callback != null)
			{
				resUnit.listCallback.Add(callback);
				resUnit.listCallbackParams.Add(arr);
			}
			if (isNewUnit)
			{
				this.LoadFromUpdateSystem(resUnit);
			}
		}
		/// <summary>
		/// Spawns from the pool when it already holds a prefab for the path, instantiates
		/// "/PlaceHolder/" paths straight from Resources, and otherwise loads the asset and spawns
		/// it in the callback.
		/// </summary>
		public Transform LoadAssetsFromPool(string path, SpawnPool pool, Action<Transform, string, object[]> callback = null, byte priority = 0, params object[] arr)
		{
			if (pool == null || string.IsNullOrEmpty(path))
			{
				return null;
			}
			Transform spawned = null;
			if (pool.prefabs.TryGetValue(path, out spawned))
			{
				PrefabPool prefabPool = null;
				spawned = pool.Spawn(spawned, ref prefabPool);
			}
			if (spawned == null && path.Contains("/PlaceHolder/"))
			{
				UnityEngine.Object @object = Resources.Load(path);
				if (@object != null)
				{
					spawned = PelroTo.AssetsLoader.PoolInstantiate(path, (@object as GameObject).transform, pool, AssetLoadOption.InstantiatePrefab);
				}
			}
			if (spawned != null)
			{
				if (callback != null)
				{
					callback(spawned, path, arr);
				}
				return spawned;
			}
			// The return value is the captured spawned variable, which this call sets only if
			// LoadAsset runs the callback synchronously from Resources; for a bundle load it
			// returns null and the instance arrives through the callback.
			this.LoadAsset(path, delegate(UnityEngine.Object obj, string retPath, object[] _arr)
			{
				// The prefab may have been registered with the pool during the load; if so, it is
				// spawned from the pool instead of being instantiated again, and with no callback
				// nothing is spawned.
				if (pool.prefabs.TryGetValue(retPath, out spawned))
				{
					if (callback == null)
					{
						return;
					}
					PrefabPool prefabPool2 = null;
					spawned = pool.Spawn(spawned, ref prefabPool2);
					callback(spawned, retPath, _arr);
					return;
				}
				else
				{
					GameObject prefabObject = (obj != null) ? (obj as GameObject) : null;
					if (prefabObject != null)
					{
						spawned = PelroTo.AssetsLoader.PoolInstantiate(retPath, prefabObject.transform, pool, AssetLoadOption.InstantiatePrefab);
						if (callback != null)
						{
							callback(spawned, retPath, _arr);
							return;
						}
					}
					else if (callback != null)
					{
						callback(null, retPath, _arr);
					}
					return;
				}
			}, priority, arr);
			return spawned;
		}
		/// <summary>
		/// Loads UI assets synchronously and returns the object as T or, for a GameObject, its T
		/// component. A Resources hit wins; under LoadMode 0 a Resources miss returns default.
		/// </summary>
		public T SyncLoadUIAsset<T>(string path, string extension = null) where T : UnityEngine.Object
		{
			if (string.IsNullOrEmpty(path))
			{
				return default(T);
			}
			if (string.IsNullOrEmpty(extension))
			{
				extension = AssetsUtils.m_extPrefab;
			}
			T result = default(T);
			UnityEngine.Object @object = this.LoadFromResources(path);
			if (@object != null || Global.LoadMode == 0)
			{
				if (@object == null)
				{
					return default(T);
				}
				result = (@object as T);
				if (result == null && @object != null)
				{
					result = (@object as GameObject).GetComponent<T>();
				}
				return result;
			}
			else
			{
				// Paths outside "/Atlas/" and "/Skin/" first try their own bundle file. If that
				// file cannot be opened, or the path is an atlas or skin path, the lookup falls
				// through to atlasAndFontBundle and then uiSkin, using the full asset path with
				// the extension (AssetsUtils.m_extPrefab by default).
				if (path.IndexOf("/Atlas/") == -1 && path.IndexOf("/Skin/") == -1)
				{
					AssetBundle assetBundle = AssetBundle.LoadFromFile(this.GetBundleLoadPath(path.ToLower()));
					if (assetBundle != null)
					{
						UnityEngine.Object[] assets = assetBundle.LoadAllAssets();
						assetBundle.Unload(false);
						if (assets.Length > 0)
						{
							result = (assets[0] as T);
							if (result == null && assets[0] is GameObject)
							{
								result = (assets[0] as GameObject).GetComponent<T>();
							}
							return result;
						}
						// An opened bundle with no assets ends the lookup with default instead of
						// trying the shared bundles.
						return default(T);
					}
				}
				string assetFullPath = ResourcesUtils.GetAssetFullPath(path, extension);
				if (UIScene.atlasAndFontBundle != null)
				{
					@object = UIScene.atlasAndFontBundle.LoadAsset(assetFullPath);
					result = (@object as T);
					if (result == null && @object != null)
					{
						result = (@object as GameObject).GetComponent<T>();
					}
				}
				if (result == null && UIScene.uiSkin != null)
				{
					@object = UIScene.uiSkin.LoadAsset(assetFullPath);
					result = (@object as T);
					if (result == null && @object != null)
					{
						result = (@object as GameObject).GetComponent<T>();
					}
				}
				return result;
			}
		}
		/// <summary>
		/// Builds the download path from a lowercase relative path. Example: "ui/login" gives root
		/// + "/ab/resources/ui/login.upg", and "scenes/output/x" gives root +
		/// "/ab/scenes/output/x.upg". The prefixes are inserted in reverse order so the asset root
		/// ends up first.
		/// </summary>
		private string GetBundleDownloadPath(string path)
		{
			this.sbPath.Length = 0;
			this.sbPath.Append(path);
			this.sbPath.Append(".upg");
			if (path.StartsWith("scenes/output/") || path.StartsWith("lightmaps/"))
			{
				this.sbPath.Insert(0, "/ab/");
			}
			else
			{
				this.sbPath.Insert(0, "/ab/resources/");
			}
			this.sbPath.Insert(0, FileUtils.GetAssetRoot());
			return this.sbPath.ToString();
		}
		/// <summary>
		/// On Android and iOS, a bundle that is missing at the download path but listed in
		/// ABFolderTree is read from the packaged build. The asset root is replaced by dataPath +
		/// "!assets" on Android or by streamingAssetsPath on iOS, so
		/// ".../ab/resources/ui/login.upg" becomes dataPath + "!assets/ab/resources/ui/login.upg"
		/// on Android. Other platforms use the download path.
		/// </summary>
		private string GetBundleLoadPath(string path)
		{
			if (Application.platform != RuntimePlatform.Android && Application.platform != RuntimePlatform.IPhonePlayer)
			{
				return this.GetBundleDownloadPath(path);
			}
			string bundleDownloadPath = this.GetBundleDownloadPath(path);
			if (System.IO.File.Exists(bundleDownloadPath) || Selrifen.Update.Manager.ABFolderTree.GetFileIndex(bundleDownloadPath.Remove(0, this.assetRootPathLen)) < 0)
			{
				return bundleDownloadPath;
			}
			this.sbPath.Length = 0;
			this.sbPath.Append(bundleDownloadPath);
			this.sbPath.Remove(0, this.assetRootPathLen);
			if (Application.platform == RuntimePlatform.Android)
			{
				this.sbPath.Insert(0, "!assets");
				this.sbPath.Insert(0, Application.dataPath);
			}
			else
			{
				this.sbPath.Insert(0, Application.streamingAssetsPath);
			}
			return this.sbPath.ToString();
		}
		/// <summary>
		/// Applies the same rule as GetBundleLoadPath to a download path that is already built.
		/// </summary>
		private string GetBundleLoadPathByDownloadPath(string downloadPath)
		{
			if (Application.platform != RuntimePlatform.Android && Application.platform != RuntimePlatform.IPhonePlayer)
			{
				return downloadPath;
			}
			if (System.IO.File.Exists(downloadPath) || Selrifen.Update.Manager.ABFolderTree.GetFileIndex(downloadPath.Remove(0, this.assetRootPathLen)) < 0)
			{
				return downloadPath;
			}
			this.sbPath.Length = 0;
			this.sbPath.Append(downloadPath);
			this.sbPath.Remove(0, this.assetRootPathLen);
			if (Application.platform == RuntimePlatform.Android)
			{
				this.sbPath.Insert(0, "!assets");
				this.sbPath.Insert(0, Application.dataPath);
			}
			else
			{
				this.sbPath.Insert(0, Application.streamingAssetsPath);
			}
			return this.sbPath.ToString();
		}
		/// <summary>
		/// Length of FileUtils.GetAssetRoot(), worked out on first use; the path helpers rely on
		/// every download path starting with this root.
		/// </summary>
		private int assetRootPathLen
		{
			get
			{
				if (this._assetRootPathLen == 0)
				{
					this._assetRootPathLen = FileUtils.GetAssetRoot().Length;
				}
				return this._assetRootPathLen;
			}
		}
		/// <summary>
		/// Reverses GetBundleDownloadPath so a download callback can find its unit. It removes
		/// ".upg", then the asset root, then 4 characters for "/ab/" or 14 for "/ab/resources/".
		/// Example: root + "/ab/resources/ui/login.upg" gives "ui/login", which matches the unit's
		/// lowerPath.
		/// </summary>
		private string GetPath(string downloadPath)
		{
			this.sbPath.Length = 0;
			this.sbPath.Append(downloadPath);
			int upgIndex = downloadPath.IndexOf(".upg");
			if (upgIndex > 0)
			{
				this.sbPath.Remove(upgIndex, 4);
			}
			this.sbPath.Remove(0, this.assetRootPathLen);
			if (downloadPath.Contains("/ab/scenes/output/") || downloadPath.Contains("/ab/lightmaps/"))
			{
				this.sbPath.Remove(0, 4);
			}
			else
			{
				this.sbPath.Remove(0, 14);
			}
			return this.sbPath.ToString();
		}
		private int _assetRootPathLen;
		private static ResManager _inst;
		/// <summary>
		/// Units in flight, in descending priority; Update walks this list every frame.
		/// </summary>
		private List<ResUnit> listResUnit = new List<ResUnit>();
		/// <summary>
		/// Pool of reset units that GetNewResUnit hands out again.
		/// </summary>
		private List<ResUnit> listResUnitUnused = new List<ResUnit>();
		/// <summary>
		/// Scratch builder shared by the path helpers; each helper returns a new string, so the
		/// builder's contents never outlive one call.
		/// </summary>
		private StringBuilder sbPath = new StringBuilder(150);
	}
}
