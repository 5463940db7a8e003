/*
 * Loads role models and manages pooled prefab instances on top of SpawnPool. AssetsLoader holds
 * the general pool operations: it spawns or registers a prefab under its file path, sweeps
 * despawned instances and looks prefabs up by path. GameAssetsLoader applies these operations to
 * GameObjectPool.rolePool. It loads models through ResManager, adds required components by flag
 * and returns instances to the pool. ColorTable maps an integer to a fixed color. ResLoader
 * collects model paths sent as strings and moves them into the shared PreloadFlag preload list.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using PelnoTra;
using Res;
using Common;
using Database;

//负责异步加载资源玩家，宠物等资源
namespace PelroTo
{
    public static class AssetsLoader
    {
        public const String PrefabExt = ".prefab";
        public delegate String FuncGetFallbackResourcePath(String path);
		public delegate void PrefabPoolSettingsInitCallback(string filePath, PrefabPool prefabPool, SpawnPool rootPool);
		/// <summary>
		/// Optional hook that runs when a spawn or a registration yields a PrefabPool, so a caller
		/// can set that pool's settings. It receives the file path, the PrefabPool and the
		/// SpawnPool that owns it.
		/// </summary>
		public static PrefabPoolSettingsInitCallback OnPrefabPoolSettingsInit;
        /// <summary>
        /// Holds the object passed to LoadCallback until ResetSyncLoader takes it.
        /// </summary>
        private static UnityEngine.Object SyncLoadRetVal = null;

        /// <summary>
        /// Returns a pooled instance of prefab for filePath, or null. With InstantiatePrefab it
        /// spawns from the pool. With any other option it only makes sure a PrefabPool exists for
        /// filePath, and it returns null.
        /// </summary>
        public static Transform PoolInstantiate(string filePath, Transform prefab, SpawnPool pool, AssetLoadOption option = AssetLoadOption.InstantiatePrefab)
        {
            // The template is renamed to filePath, which is the same string IsInPool and
            // TryGetPrefab look up in pool.prefabs.
            if (prefab != null)
                prefab.name = filePath;
            if (prefab != null && pool != null)
            {
                var prefabTemplate = prefab;
                // prefab is reused as the result and starts as null, so the registration branch
                // returns null.
                prefab = null;
                try
                {
                    PrefabPool prefabList = null;
                    if (option == AssetLoadOption.InstantiatePrefab)
                    {
                        prefab = pool.Spawn(prefabTemplate, ref prefabList);
                    }
                    else
                    {
                        Transform templatePrefab;
                        // A path is registered only once. When pool.prefabs already holds a
                        // non-null template for filePath, no PrefabPool is created, prefabList
                        // stays null and the hook is skipped.
                        if (!TryGetPrefab(filePath, pool, out templatePrefab))
                        {
                            prefabList = new PrefabPool(prefabTemplate);
                            pool.CreatePrefabPool(prefabList);
                        }
                    }
					// Runs the hook only when Spawn returned a PrefabPool or one was just created.
					if(prefabList != null && OnPrefabPoolSettingsInit != null)
						OnPrefabPoolSettingsInit(filePath, prefabList, pool);
                }
                catch (Exception)
                {
                }
                // Exceptions from spawning or from the hook are caught above, so the method still
                // returns. A spawned instance goes through UnityUtils.Reset before it is handed
                // out.
                if (prefab != null)
                    UnityUtils.Reset(prefab);
            }
            return prefab;
        }

        /// <summary>
        /// Sweeps every PrefabPool of pool, and a null pool does nothing. When all is true, each
        /// pool's cullDespawned is switched on first and stays on afterwards.
        /// </summary>
        public static void Sweep(SpawnPool pool, bool all)
        {
            if (pool != null)
            {
                try
                {
                    // The list is taken under LockPrefabPoolsRef, and the finally block releases
                    // the lock even if a Sweep throws.
                    List<PrefabPool> pools = pool.LockPrefabPoolsRef();
                    for (int i = 0; i < pools.Count; ++i)
                    {
                        PrefabPool prefabPool = pools[i];
                        if (all && !prefabPool.cullDespawned)
                            prefabPool.cullDespawned = true;
                        prefabPool.Sweep();
                    }
                }
                finally
                {
                    pool.UnlockPrefabPoolsRef();
                }
            }
        }

        /// <summary>
        /// pool must not be null. An entry whose template is null counts as absent.
        /// </summary>
        public static bool IsInPool(string filePath, SpawnPool pool)
        {
            Transform prefabTemplate = null;
            return pool.prefabs.TryGetValue(filePath, out prefabTemplate) && prefabTemplate != null;
        }

        public static bool TryGetPrefab(string filePath, SpawnPool pool, out Transform prefab)
        {
            return pool.prefabs.TryGetValue(filePath, out prefab) && prefab != null;
        }

        /// <summary>
        /// Stores a loaded object for ResetSyncLoader to collect.
        /// </summary>
        static void LoadCallback(UnityEngine.Object obj)
        {
            SyncLoadRetVal = obj;
        }

        /// <summary>
        /// Returns the stored object and resets the field to null, so each stored value is handed
        /// out once.
        /// </summary>
        static UnityEngine.Object ResetSyncLoader()
        {
            UnityEngine.Object ret = SyncLoadRetVal;
            SyncLoadRetVal = null;
            return ret;
        }
    }


    public static class GameAssetsLoader
    {
        public delegate void PostLoadModelInit(Transform model);

        /// <summary>
        /// Loads from the role pool through ResManager and passes only the Transform on to
        /// asyncCallback. The other callback arguments are dropped, and a null asyncCallback is
        /// allowed.
        /// </summary>
        public static void LoadModelFromFileAsync(string prefabPath, Action<Transform> asyncCallback)
        {
            ResManager.Instance.LoadAssetsFromPool(prefabPath, GameObjectPool.rolePool, (o, retPath, arr) =>
            {
                if (asyncCallback != null)
                    asyncCallback(o);
            });
        }

        /// <summary>
        /// Does the same load with no callback and returns whatever LoadAssetsFromPool returns.
        /// </summary>
        public static Transform LoadModelFromFile(string prefabPath)
        {
            return ResManager.Instance.LoadAssetsFromPool(prefabPath, GameObjectPool.rolePool, null);
        }

        /// <summary>
        /// Matches the PostLoadModelInit delegate for callers that only need the model reset. A
        /// null model is ignored.
        /// </summary>
        public static void PostLoadModelInit_None(Transform model)
        {
            if (model != null)
                UnityUtils.Reset(model);
        }

        /// <summary> 初始化通用组件 </summary>
        public static void InitCommonWithLayer(Transform model, int layer, ModelComponent component)
        {
            // Only the root object's layer is set, and the children keep theirs. component is a
            // flag set, so each bit tested below adds its component on its own: Collider plus
            // Shadow adds both.
            model.gameObject.layer = layer;
            GameObject go = model.gameObject;
            if ((component & ModelComponent.Collider) != 0)
            {
                CharacterController cc = UnityUtils.RequireComponent<CharacterController>(go);
                cc.enabled = true;//对象池返回时会disable，需要重新激活角色的控制器
            }

            if ((component & ModelComponent.AnimEventDispatcher) != 0)
                UnityUtils.RequireComponent<AnimEventDispatcher>(go);

            if ((component & ModelComponent.Shadow) != 0)
                UnityUtils.RequireComponent<Shadow.ShadowLocation>(go);

            if ((component & ModelComponent.VFXPlayer) != 0)
                UnityUtils.RequireComponent<VFXPlayer>(go);

            if ((component & ModelComponent.HitGrass) != 0)
                UnityUtils.RequireComponent<OnHitGrass>(go);
        }

        /// <summary> 回收
        /// </summary>
        public static void Unload(ref Transform trans)
        {
            // Deactivates the model, moves it back under the role pool group and despawns it. The
            // caller's variable is then set to null, so the caller no longer holds the despawned
            // instance.
            if (trans != null)
            {
                trans.gameObject.SetActive(false);
                if (trans.parent != GameObjectPool.rolePool.group)
                {
                    // Scale is restored to one only when the model had to be reparented.
                    trans.parent = GameObjectPool.rolePool.group;
                    trans.localScale = Vector3.one;
                }
                GameObjectPool.rolePool.Despawn(trans);
                trans = null;
            }
        }

        /// <summary>
        /// Works like the ref overload, except that it leaves the local scale as it is and does not
        /// clear the caller's reference.
        /// </summary>
        public static void Unload(Transform trans)
        {
            if (trans != null)
            {
                trans.gameObject.SetActive(false);
                if (trans.parent != GameObjectPool.rolePool.group)
                    trans.parent = GameObjectPool.rolePool.group;
                GameObjectPool.rolePool.Despawn(trans);
            }
        }


        /// <summary>
        /// Does nothing when rolePool is null.
        /// </summary>
        public static void Sweep(bool all = false)
        {
            if (GameObjectPool.rolePool != null)
            {
                AssetsLoader.Sweep(GameObjectPool.rolePool, all);
            }
        }

        /// <summary> 回收资源池中不再使用的PrefabPool </summary>
        public static void TrimUnusedPrefabPools()
        {
            // Unlike Sweep, this method and IsTrimingPrefabPools assume rolePool is not null.
            GameObjectPool.rolePool.TrimUnusedPools();
        }
        public static bool IsTrimingPrefabPools()
        {
            return GameObjectPool.rolePool.IsTrimingUnusedPools();
        }

    }

    public static class ColorTable
    {
        private static Color[] table = new Color[]
        {
            Color.black,
            new Color(0.5f, 0.25f, 0.25f, 1),
            Color.red,
            new Color(1, 0.5f, 0, 1),
            Color.yellow,
            Color.green,
            Color.blue,
            new Color(1, 0, 1),
            Color.grey,
            Color.white
        };

        /// <summary>
        /// index must not be negative. Larger values wrap around: 12 % 10 = 2, which gives red.
        /// </summary>
        public static Color Index(int index)
        {
            return table[index % table.Length];
        }
    }

	internal static class ResLoader
	{
		static public System.Collections.Generic.List<PelnoTra.ModelPathInfo>  lstModelInfoes = null;
		static public System.Collections.Generic.List<Transform> lstModels = new System.Collections.Generic.List<Transform>();
		static System.Collections.Generic.List<ModelPathInfo> lstModelPahtInfo = new System.Collections.Generic.List<ModelPathInfo>();
		
		/// <summary>
		/// Parses "path,time", so "a/b,30" adds path "a/b" with time 30. A non-numeric time gives
		/// 0, a string with no comma adds nothing, and fields after the second are ignored.
		/// </summary>
		static public  void AddModelPatnInfoFromLuaStr(string modelInfoStr)
		{
			if(lstModelPahtInfo != null)
			{
				ModelPathInfo modelInfo = null;
				var secondarr = modelInfoStr.Split(',');
				if(secondarr.Length >= 2)
				{
					int time = 0;
					Int32.TryParse(secondarr[1], out time);
					modelInfo = new ModelPathInfo(secondarr[0], time); 
				}
				if(modelInfo != null)
					lstModelPahtInfo.Add(modelInfo);
			}
		}
		
		/// <summary>
		/// Copies each pending path into PreloadFlag.m_preloadFileList without adding duplicates,
		/// then empties the pending list.
		/// </summary>
		static public void PreLoadFromModelList()
		{
			if(lstModelPahtInfo != null)
			{
				for(int i = 0; i<lstModelPahtInfo.Count; i++)
				{
					// This check applies to the last entry only. If its path is already listed,
					// m_isInLuaPreLoading is cleared. If its path is new, it is added and the flag
					// is left unchanged.
					if(i == lstModelPahtInfo.Count-1)
					{
						if(PreloadFlag.m_preloadFileList.Contains(lstModelPahtInfo[i].path))
						{
							PreloadFlag.m_isInLuaPreLoading = false;
						}
						else
						{
							string preloadFilePath=lstModelPahtInfo[i].path;
							PreloadFlag.m_preloadFileList.Add(preloadFilePath);
						}
					}
					else
					{
						if(!PreloadFlag.m_preloadFileList.Contains(lstModelPahtInfo[i].path))
						{
							string preloadFilePath=lstModelPahtInfo[i].path;						
							PreloadFlag.m_preloadFileList.Add(preloadFilePath);
						}
					}
				}
				lstModelPahtInfo.Clear();
			}
		}
		
		/// <summary>
		/// Coroutine that waits for the end of the current frame before returning tran to the role
		/// pool. Only the coroutine's own copy of tran is set to null.
		/// </summary>
		static public System.Collections.IEnumerator AsyncUnloadResources(Transform tran)
		{
			yield return new WaitForEndOfFrame();
			GameAssetsLoader.Unload(ref tran);
		}
	}
}
