/*
 * Maps asset paths to pool and group names and keeps per-group prefab pool cull settings. The
 * static constructor sizes the cull delays from free memory and fills s_prefabPoolSettings under
 * "pool-group" keys. Create hooks InitPrefabPoolSettings into AssetsLoader, so each new prefab
 * pool is classified by ClassifyResource, recorded in load history and given its group's settings.
 * SetPoolCullDespawnFlag, SetPoolSetting and ResetPoolCullSettings later rewrite the cull fields
 * of pools that already exist.
 */
using System;
using System.Collections.Generic;
using Common;

namespace PelnoTra
{
	public static class ModelPathMan
	{
		public class PlayerModelPathGroup
		{
			public Career career;
			public Race race;
			public Sex sex;
			public string[,] playerBaseModels;
			public string[,] baseBodyModelName;
			public string baseBodyPath = string.Empty;
			public string baseWeaponPath = string.Empty;
			public string baseOffhandPath = string.Empty;
			public string baseWeaponModelName = string.Empty;
			public string baseOffhandModelName = string.Empty;
		}

		/// <summary>
		/// Per-group record of every file path loaded, stored in s_loadedHistoryRecord under
		/// "pool-group".
		/// </summary>
		private class RecordGroup
		{
			public HashSet<string> loadHistory = new HashSet<string>();
			public string poolName = string.Empty;
		}

		public const string PrefabLeading = "Prefab";
		public const string VFXLeading = "VFX";
		public const string PlayerPrefabLeading = "Prefab/role/player_";

		/// <summary>
		/// Used as IndexOf start offsets so that searches skip the leading prefix.
		/// </summary>
		private static readonly int PrefabLeadingLen = PrefabLeading.Length;
		private static readonly int VFXLeadingLen = VFXLeading.Length;
		private static readonly int PlayerPrefabLeadingLen = PlayerPrefabLeading.Length;

		private static Dictionary<string, PrefabPool.Settings> s_prefabPoolSettings = new Dictionary<string, PrefabPool.Settings>();
		private static PelroTo.ModelLODLevel s_curEffectLOD = PelroTo.ModelLODLevel.Default;
		private static Dictionary<string, RecordGroup> s_loadedHistoryRecord = new Dictionary<string, RecordGroup>();

		/// <summary>
		/// Cull delays keep these defaults of 1 when free memory is 15 MB or less.
		/// </summary>
		public static int cullDelayScene = 1;
		public static int cullDelayVFX = 1;
		private static string DefaultMountModel = "Prefab/role/monster/m_1";

		/// <summary>
		/// Group names that SetPoolCullDespawnFlag will act on; "equip" and "pn" are classified but
		/// absent here.
		/// </summary>
		public static string[] VFXGroupsName = new string[]{
																  "default",
																  "scene",
																  "buff",
																  "carrier",
																  "ck",
																  "mfs",
																  "qs",
																  "ll",
																  "eternal",
		};

		public static PelroTo.ModelLODLevel playerEffectLODLevel
		{
			get { return s_curEffectLOD; }
			set { s_curEffectLOD = value; }
		}

		/// <summary>
		/// Example: 70 MB free falls into the second branch, giving a VFX delay of 6 and a Scene
		/// delay of 15.
		/// </summary>
		static ModelPathMan()
		{
			double free = Common.MemoryInfoPlugin.GetFreeMemoryMByte();

			if (free > 100) //拥有大于100M空闲内存时
			{
				cullDelayVFX = 15;
				cullDelayScene = 30;
			}
			else if (free > 50)//拥有大于50M空闲内存时
			{
				cullDelayVFX = 6;
				cullDelayScene = 15;
			}
			else if (free > 15) //拥有大于15M 空闲内存时
			{
				cullDelayVFX = 3;
				cullDelayScene = 10;
			}

			// cullAbove is set before each batch of Adds: 8 for VFX-default, then 5 for scene,
			// buff and carrier, and again 5 for ck, mfs, qs and ll. Finally it is set to 1 with
			// cullDespawned turned off for eternal and pn.
			PrefabPool.Settings VFXcfg = new PrefabPool.Settings(null);
			_HackCullAbove(ref VFXcfg, 8);
			VFXcfg.cullDespawned = true;
			VFXcfg.cullDelay = cullDelayVFX;

			s_prefabPoolSettings.Add("VFX-default", VFXcfg);
			_HackCullAbove(ref VFXcfg, 5);
			s_prefabPoolSettings.Add("VFX-scene", VFXcfg);
			s_prefabPoolSettings.Add("VFX-buff", VFXcfg);
			s_prefabPoolSettings.Add("VFX-carrier", VFXcfg);
			_HackCullAbove(ref VFXcfg, 5);
			s_prefabPoolSettings.Add("VFX-ck", VFXcfg);
			s_prefabPoolSettings.Add("VFX-mfs", VFXcfg);
			s_prefabPoolSettings.Add("VFX-qs", VFXcfg);
			s_prefabPoolSettings.Add("VFX-ll", VFXcfg);

			_HackCullAbove(ref VFXcfg, 1);
			VFXcfg.cullDespawned = false;
			s_prefabPoolSettings.Add("VFX-eternal", VFXcfg);
            s_prefabPoolSettings.Add("VFX-pn", VFXcfg);

			// The Scene batches follow the same pattern: 5 for default, equipvfx and ring, 4 for
			// player_1 to player_4, 0 for morph and both weapon hands, 1 for mount and monster, 2
			// for npc and 0 for object.
			PrefabPool.Settings SceneCfg = new PrefabPool.Settings(null);
			_HackCullAbove(ref SceneCfg, 5);
			SceneCfg.cullDelay = cullDelayScene;
			SceneCfg.cullDespawned = true;
			s_prefabPoolSettings.Add("Scene-default", SceneCfg);
			s_prefabPoolSettings.Add("Scene-equipvfx", SceneCfg);
			s_prefabPoolSettings.Add("Scene-ring", SceneCfg);

			_HackCullAbove(ref SceneCfg, 4);

			string key = string.Empty;
			for (int i = 1; i <= 4; ++i)
			{
				key = string.Format("Scene-player_{0}", i);
				s_prefabPoolSettings.Add(key, SceneCfg);
			}

			_HackCullAbove(ref SceneCfg, 0);
			for (int i = 1; i <= 4; ++i)
			{
				key = string.Format("Scene-player_morph_{0}", i);
				s_prefabPoolSettings.Add(key, SceneCfg);
			}

			_HackCullAbove(ref SceneCfg, 0);
			for (int i = 1; i <= 4; ++i)
			{
				key = string.Format("Scene-w_left_{0}", i);
				s_prefabPoolSettings.Add(key, SceneCfg);
				key = string.Format("Scene-w_right_{0}", i);
				s_prefabPoolSettings.Add(key, SceneCfg);
			}



			_HackCullAbove(ref SceneCfg, 1);
			s_prefabPoolSettings.Add("Scene-mount", SceneCfg);
			s_prefabPoolSettings.Add("Scene-monster", SceneCfg);


			_HackCullAbove(ref SceneCfg, 2);
			s_prefabPoolSettings.Add("Scene-npc", SceneCfg);

			_HackCullAbove(ref SceneCfg, 0);
			s_prefabPoolSettings.Add("Scene-object",SceneCfg);
		}

		public static void Create()
		{
			// Registers InitPrefabPoolSettings as AssetsLoader's callback for setting up newly
			// created prefab pools.
			PelroTo.AssetsLoader.OnPrefabPoolSettingsInit = InitPrefabPoolSettings;
		}

		/// <summary>
		/// Creates and caches a group on first request. A null poolName produces a key such as
		/// "-groupName".
		/// </summary>
		private static RecordGroup GetGroup(string groupName, string poolName = null)
		{
			RecordGroup group = null;
			string recordKey = string.Format("{0}-{1}", poolName, groupName);
			if (!s_loadedHistoryRecord.TryGetValue(recordKey, out group))
			{
				group = new RecordGroup();
				group.poolName = poolName;
				s_loadedHistoryRecord.Add(recordKey, group);
			}

			return group;
		}

		/// <summary>
		/// Paths that cannot be classified are recorded under the Scene/default group. The settings
		/// lookup below still uses the unclassified names, though, so no settings are applied to
		/// them. Likewise the "equip" VFX group has no "VFX-equip" key and gets no settings.
		/// </summary>
		private static void InitPrefabPoolSettings(string filePath, PrefabPool prefabPool, SpawnPool rootPool)
		{
			string poolName = null;
			string groupName = null;
			RecordGroup group = null;
			if (ClassifyResource(filePath, out poolName, out groupName))
			{
				group = GetGroup(groupName, poolName);
			}
			if (null == group)
			{
				group = GetGroup("default", "Scene");
			}

			Singleton<GameObjectPool>.Instance.GetPool(group.poolName);

			group.loadHistory.Add(filePath);

			PrefabPool.Settings settings;
			if (s_prefabPoolSettings.TryGetValue(string.Format("{0}-{1}", poolName, groupName), out settings))
			{
				prefabPool.ApplySettings(settings);
			}
		}

		private static void _HackCullAbove(ref PrefabPool.Settings setting, int value)
		{
			setting.cullAbove = value;
		}

		/// <summary>
		/// 将资源进行分类．以求快速确定相关属性．如对象池的配置．
		/// </summary>
		public static bool ClassifyResource(string filePath, out string poolName, out string groupName)
		{
			poolName = null;
			groupName = null;

			if (filePath.StartsWith(VFXLeading))
			{
				poolName = VFXLeading;
				if (-1 != filePath.IndexOf("/buff", VFXLeadingLen))
				{
					groupName = "buff";
				}
				else if (-1 != filePath.IndexOf("/carrier", VFXLeadingLen))
				{
					groupName = "carrier";
				}
				else if (-1 != filePath.IndexOf("/ck", VFXLeadingLen))
				{
					groupName = "ck";
				}
				else if (-1 != filePath.IndexOf("/mfs", VFXLeadingLen))
				{
					groupName = "mfs";
				}
				else if (-1 != filePath.IndexOf("/qs", VFXLeadingLen))
				{
					groupName = "qs";
				}
				else if (-1 != filePath.IndexOf("/ll", VFXLeadingLen))
				{
					groupName = "ll";
				}
				else if (-1 != filePath.IndexOf("/scene", VFXLeadingLen))
				{
					groupName = "scene";
				}
				else if (-1 != filePath.IndexOf("/equip", VFXLeadingLen))
				{
					groupName = "equip";
				}
				else if (-1 != filePath.IndexOf("/eternal", VFXLeadingLen))
				{
					groupName = "eternal";
				}
                else if (-1 != filePath.IndexOf("/pn", VFXLeadingLen))
                {
                    groupName = "pn";
                }
				else
				{
					groupName = "default";
				}
			}
			else if (filePath.StartsWith(PrefabLeading))
			{
				poolName = "Scene";
				int find = -1;
				if (-1 != filePath.IndexOf("/role/monster", PrefabLeadingLen))
				{
					groupName = "monster";
				}
				else if (-1 != (find = filePath.IndexOf("/role/player_", PrefabLeadingLen)))
				{
					// splits[0] is the segment right after "player_", used as the group suffix.
					string[] splits = filePath.Substring(PlayerPrefabLeadingLen).Split(new char[] { '/', '_' });
					if (splits.Length == 4)
					{
						int result = -1;
						//sex race career
						if (int.TryParse(splits[3], out result))
						{
							if (splits[1] == "player")
							{
								groupName = string.Format("{0}_{1}", splits[1], splits[0]);
							}
							else if (splits[1] == "w")
							{
								if (result < 100)  //道三位数目前为右手武器
								{
									groupName = string.Format("{0}_right_{1}", splits[1], splits[0]);
								}
								else
								{
									groupName = string.Format("{0}_left_{1}", splits[1], splits[0]);
								}
							}
						}
					}
				}
				else if (-1 != filePath.IndexOf("/role/mount", PrefabLeadingLen))
				{
					groupName = "mount";
				}
				else if (-1 != filePath.IndexOf("/role/wing", PrefabLeadingLen))
				{
					groupName = "wing";
				}
				else if (-1 != filePath.IndexOf("/role/fashion/weapon", PrefabLeadingLen) ||
							-1 != filePath.IndexOf("/role/equip_weapon", PrefabLeadingLen) ||
							-1 != filePath.IndexOf("/role/weapon", PrefabLeadingLen))
				{
					groupName = "weapon";
				}
				else if (-1 != filePath.IndexOf("/role/npc", PrefabLeadingLen))
				{
					groupName = "npc";
				}
				else if (-1 != filePath.IndexOf("/object", PrefabLeadingLen))
				{
					groupName = "object";
				}
				else if (-1 != filePath.IndexOf("/equipvfx", PrefabLeadingLen))
				{
					groupName = "equipvfx";
				}
				else if (-1 != filePath.IndexOf("/ring", PrefabLeadingLen))
				{
					groupName = "ring";
				}

				// Prefab paths that match no pattern, including malformed player paths, fall into
				// "default".
				groupName = groupName ?? "default";
			}

			return null != poolName && null != groupName;
		}


		/// <summary>
		/// 设置singlePool Dispawn 标记
		/// </summary>
		public static void SetPoolCullDespawnFlag(SpawnPool pool, string prefabPath, bool cullDespawned)
		{
			if (pool != null && !string.IsNullOrEmpty(prefabPath))
			{
				string poolName = string.Empty;
				string groupName = string.Empty;
				if (ClassifyResource(prefabPath, out poolName, out groupName))
				{
					PrefabPool.Settings defaultSettings = GetDefaultPoolSettings(poolName, groupName);
					for (int i = 0; i < VFXGroupsName.Length; i++)
					{
						if (VFXGroupsName[i] == groupName)
						{
							defaultSettings.cullDespawned = cullDespawned;
							ModelPathMan.SetPoolSetting(pool, prefabPath, defaultSettings);
							return;
						}
					}
				}
			}
		}

        /// <summary>
        /// Finds the first prefab pool whose _prefabName exactly equals the path and copies three
        /// cull fields onto it. Returns false when the pool is null or no prefab matches. The
        /// finally block unlocks even on the early return.
        /// </summary>
        public static bool SetPoolSetting(SpawnPool pool, string prefabPath, PrefabPool.Settings settings)
        {
            if (null != pool)
            {
                try
                {
                    // dump spawn prefab pools
                    List<PrefabPool> prefabList = pool.LockPrefabPoolsRef();

                    for (int i = 0; i < prefabList.Count; ++i)
                    {
                        PrefabPool prefab = prefabList[i];
                        if (prefabPath == prefab._prefabName)
                        {
                            // 取到配置干活..
                            prefab.cullDespawned = settings.cullDespawned;
                            prefab.cullAbove = settings.cullAbove;
                            prefab.cullDelay = settings.cullDelay;
                            return true;
                        }
                    }
                }
                finally
                {
                    pool.UnlockPrefabPoolsRef();
                }
            }
            return false;
        }

		/// <summary>
		/// Resets cull settings on every prefab pool in the spawn pool. Prefabs used by active
		/// skills are skipped, and so is the eternal group, which also keeps its cullDespawned.
		/// Classified prefabs get their group's default cullAbove and cullDelay. Every prefab not
		/// skipped, including unclassified ones, gets cullDespawned set to true.
		/// </summary>
		public static bool ResetPoolCullSettings(SpawnPool pool)
		{
			if (null == pool)
			{
				return false;
            }

            List<string> skillVFXPathList = null;

            try
            {
                if (LPersistentData.skillStatus != null)
                {
                    skillVFXPathList = LPersistentData.skillStatus.GetCurrentActiveSkillVFXPath();
                }

                // dump spawn prefab pools
                List<PrefabPool> prefabList = pool.LockPrefabPoolsRef();

                for (int i = 0; i < prefabList.Count; ++i)
                {
                    PrefabPool prefab = prefabList[i];
                    if (skillVFXPathList != null && skillVFXPathList.Contains(prefab.prefabName))
                    {
                        //如果资源属于被激活技能，资源不自动释放
                        continue;
                    }

                    // reset setting
                    string poolName = null;
                    string groupName = null;
                    if (ClassifyResource(prefab.prefabName, out poolName, out groupName))
                    {
                        if (groupName == "eternal") { continue; }

                        PrefabPool.Settings settings = GetDefaultPoolSettings(poolName, groupName);
                        prefab.cullAbove = settings.cullAbove;
                        prefab.cullDelay = settings.cullDelay;
                    }
                    prefab.cullDespawned = true;
                }
            }
            finally
            {
                if (skillVFXPathList != null)
                {
                    skillVFXPathList.Clear();
                    skillVFXPathList = null;
                }

                pool.UnlockPrefabPoolsRef();
            }

            return true;
        }

        /// <summary>
        /// Returns a freshly constructed Settings when either name is empty or the key is missing.
        /// </summary>
        public static PrefabPool.Settings GetDefaultPoolSettings(string poolName, string groupName)
        {
            PrefabPool.Settings settings = new PrefabPool.Settings();
            if (string.IsNullOrEmpty(poolName) || string.IsNullOrEmpty(groupName))
            {
                return settings;
            }

            string key = string.Format("{0}-{1}", poolName, groupName);
            PrefabPool.Settings temporarySettings;
            if (s_prefabPoolSettings.TryGetValue(key, out temporarySettings))
            {
                settings = temporarySettings;
            }

            return settings;
        }

	}


}
