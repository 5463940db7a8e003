/*
 * Caches VIP level rows from the Cfgknighted_level table, keyed by level. It answers lookups on
 * them: the level reached for an amount of exp, the merged privilege levels up to a VIP level, and
 * which VIP level grants a given privilege level. It also keeps a list of reward bit flags, filled
 * through AddRewardFlag and updated in place by Any_UpdateBitVariant messages once Initialize
 * registers the handler; IsRewarded reads a level's flag from that list.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using Database;
using Network;
using Network.Messages;



namespace Common
{
    /// <summary>
    /// One cached VIP level: level is the table level with -1 mapped to 0, and exp is the threshold
    /// to reach it. levelUpExp is the next row's threshold, or -1 on the last row, and data is the
    /// source row.
    /// </summary>
    public class VipLevelInfo
    {
        public int level;
        public int exp;
        public int levelUpExp;
        public string txt;
        public Database.Cfgknighted_level data;
    }

    public class VipManager : Singleton<VipManager> 
    {
        private int m_vipLevel = -1;

        /// <summary>
        /// 针对玩家每一项特权在各个VIP等级中的不同参数进行了保存
        /// </summary>
        public Dictionary<int, Dictionary<int, Database.Cfgvip_power>> m_powerInfoStore
            = new Dictionary<int, Dictionary<int, Cfgvip_power>>();

        /// <summary>
        /// Keyed by normalized level (0 upward); filled by InitVipLevelInfo and read by every level
        /// lookup below.
        /// </summary>
        private Dictionary<int, VipLevelInfo> m_levelInfoStore
            = new Dictionary<int, VipLevelInfo>();

        /// <summary>
        /// Each entry pairs a bit index with a value; IsRewarded looks up a level's reward by its
        /// index.
        /// </summary>
        private List<SwitchVariantInfo> m_rewardFlagList = new List<SwitchVariantInfo>();

        private NetMessageReg m_msgReg;

        public int VipLevel
        {
            get
            {
                var persistentProps = PelnoTra.LPersistentData.props;
                int exp = 0;
                // Recomputed through CalLevel on every read and cached in m_vipLevel; the returned
                // level is the key GetCurrentLevelInfo looks up.
                m_vipLevel = CalLevel(exp);

                return m_vipLevel;
            }
        }

        #region Singleton初始化
        public override void Initialize()
        {
            // Binds OnNetMessage to Any_UpdateBitVariant messages; the registration object is kept
            // so Uninitialize can dispose it.
            m_msgReg = new NetMessageReg(NetMessageReg.Bind<Any_UpdateBitVariant>(OnNetMessage));

            LoadData();
        }

        protected override void OnReset()
        {
            // Both stores are cleared before reloading because InitVipLevelInfo skips levels that
            // are already present and would otherwise keep the old rows.
            m_levelInfoStore.Clear();
            m_powerInfoStore.Clear();

            LoadData();
        }

        public override void Uninitialize()
        {
            if (m_msgReg != null)
            {
                m_msgReg.Dispose();
                m_msgReg = null;
            }
        }
        #endregion

        /// <summary>
        /// 服务端发送数据填充物
        /// </summary>
        /// <param name="index"></param>
        /// <param name="flag"></param>
        public void AddRewardFlag(uint index, bool flag)
        {
            SwitchVariantInfo saveInfo = null;
            // A linear search by bit index finds an existing entry to reuse; otherwise a new one
            // is created before the index and value are set.
            for (int i = 0; i < m_rewardFlagList.Count; i++)
            {
                if (m_rewardFlagList[i].m_bitIndex == index)
                {
                    saveInfo = m_rewardFlagList[i];
                    break;
                }
            }

            if (saveInfo == null)
            {
                saveInfo = new SwitchVariantInfo();
            }

            saveInfo.m_bitIndex = index;
            saveInfo.m_bitValue = flag;

            m_rewardFlagList.Add(saveInfo);
        }

        private void OnNetMessage(Any_UpdateBitVariant msg)
        {
            // Only indices already in m_rewardFlagList are updated and an index the list lacks is
            // ignored, so an entry must be added through AddRewardFlag before a message can change
            // it.
            for (int i = 0; i < msg.m_updateVariantList.Count; i++)
            {
                for (int j = 0; j < m_rewardFlagList.Count; j++)
                {
                    if (m_rewardFlagList[j].m_bitIndex == msg.m_updateVariantList[i].m_bitIndex)
                    {
                        m_rewardFlagList[j].m_bitValue = msg.m_updateVariantList[i].m_bitValue;
                        break;
                    }
                }
            }
        }

        public bool IsRewarded(int level)
        {
            bool reward = false;
            if (m_rewardFlagList != null)
            {
                // The bit index is the LV1 setting offset by level - 1: level 1 uses
                // PlayerBitVarReadOnly_GetVipRewardByLV1 itself and level 3 uses it plus 2. An
                // index not in the list gives false.
                GameSettingData.GameSettingType searchType = GameSettingData.GameSettingType.PlayerBitVarReadOnly_GetVipRewardByLV1 + level - 1;
                for (int i = 0; i < m_rewardFlagList.Count; i++)
                {
                    SwitchVariantInfo saveInfo = m_rewardFlagList[i];
                    if (saveInfo.m_bitIndex == (uint)searchType)
                    {
                        reward = saveInfo.m_bitValue;
                        break;
                    }
                }
            }

            return reward;
        }

        /// <summary>
        /// 缓存表格
        /// </summary>
        private void LoadData()
        {
            InitVipLevelInfo();
            InitVipPowerInfo();
        }

        /// <summary>
        /// 获得玩家各项权限对应的等级信息
        /// </summary>
        public Dictionary<int, int> GetPowerLevel(int level)
        {
            VipLevelInfo levelInfo;
            //key-powerid；value-powerlevel
            Dictionary<int, int> powerLevel = new Dictionary<int, int>();

            // Starts at 1, so the level-0 row never contributes and a level of 0 or below gives an
            // empty map; missing levels are skipped.
            for(int i = 1; i <= level; i++)
            {
                if(m_levelInfoStore.TryGetValue(i, out levelInfo))
                {
                    Database.Cfgknighted_level.Power[] powers = levelInfo.data.Powers;

                    for (int j = 0; powers != null && j < powers.Length; j++)
                    {
                        if (powerLevel.ContainsKey(powers[j].id))
                        {
                            // A power listed at several VIP levels keeps its highest level: power
                            // 5 at level 1 on VIP 1 and at level 2 on VIP 3 yields {5: 2}.
                            powerLevel[powers[j].id] = Math.Max(powers[j].level, powerLevel[powers[j].id]);
                        }
                        else
                        {
                            powerLevel.Add(powers[j].id, powers[j].level);
                        }
                    }
                }
            }

            return powerLevel;
        }

        /// <summary>
        /// 获取某一类型VIP特权的不同参数的特权表
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public Dictionary<int, Cfgvip_power> GetPower(int id)
        {
            Dictionary<int, Cfgvip_power> powerInfo = null;

            // Returns null when no entry exists for the id, because TryGetValue leaves the out
            // value at its default.
            m_powerInfoStore.TryGetValue(id, out powerInfo);

            return powerInfo;
        }

        public Cfgvip_power GetDailyRelatedPower(int type)
        {
            // Returns the first match in dictionary enumeration order, or null; when several
            // entries match, that order decides which one is found.
            foreach(var ppair in m_powerInfoStore)
            {
                foreach(var dpair in ppair.Value)
                {
                    if(dpair.Value.param2 == type)
                    {
                        return dpair.Value;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// 获取一个具体的VIP特权信息
        /// </summary>
        /// <param name="id"></param>
        /// <param name="level"></param>
        /// <returns></returns>
        public Cfgvip_power GetPower(int id, int level)
        {
            Cfgvip_power powerInfo = null;

            Dictionary<int, Cfgvip_power> powers = GetPower(id);
            
            if(powers != null)
            {
                // Null if either the id or the level is missing.
                powers.TryGetValue(level, out powerInfo);
            }

            return powerInfo;
        }

        /// <summary>
        /// 计算目前精有的等级
        /// </summary>
        /// <returns></returns>
        private int CalLevel(int exp)
        {
            int level = 0;
            // Keeps the level of the last entry visited whose threshold is met, which with entries
            // in ascending exp order is the highest level reached. E.g. thresholds 0, 100 and 300
            // with exp 150 give level 1; exp below every threshold gives 0.
            foreach (KeyValuePair<int, VipLevelInfo> item in m_levelInfoStore)
            {
                VipLevelInfo valueInfo = item.Value;
                if (exp >=item.Value.exp)
                {
                    level = item.Value.level;
                }
            }
            return level;
        }

        /// <summary>
        /// 根据类型和等级查找对应的VIP等级
        /// </summary>
        /// <param name="id"></param>
        /// <param name="level"></param>
        /// <returns></returns>
        public int FindLevelByPower(int id,int level)
        {
            int tlevel = -1;
            foreach (KeyValuePair<int, VipLevelInfo> item in m_levelInfoStore)
            {
                // The break leaves only the inner loop, so a later level that also matches
                // overwrites tlevel; the result is the last match visited, or -1.
                Database.Cfgknighted_level.Power[] powers = item.Value.data.Powers;
                for (int j = 0; powers != null && j < powers.Length; j++)
                        {
                    if (powers[j].id == id && powers[j].level == level )
                    {
                        tlevel = item.Key;
                        break;
                    }
                }
            }
            return tlevel;
        }

        #region 外部接口
        /// <summary>
        /// 计算给定exp经验所在的VIP等级
        /// </summary>
        /// <param name="exp"></param>
        /// <returns></returns>
        public VipLevelInfo GetLevelInfoByExp(int exp)
        {
            int level = CalLevel(exp);
            // Indexes directly, so if CalLevel returns a level with no entry (e.g. 0 when no row
            // maps to level 0), this throws KeyNotFoundException.
            VipLevelInfo levelInfo = m_levelInfoStore[level];

            return levelInfo;
        }

        /// <summary>
        /// 特权介绍等使用
        /// </summary>
        /// <param name="level"></param>
        /// <returns></returns>
        public VipLevelInfo GetLevelInfo(int level)
        {
            VipLevelInfo levelInfo = null;
            m_levelInfoStore.TryGetValue(level, out levelInfo);
            return levelInfo;
        }

        public int GetLevelInfoCount()
        {
            // Count minus one; e.g. with levels 0 to 10 stored, this returns 10.
            return m_levelInfoStore.Count - 1;
        }

        /// <summary>
        /// 获得当前VIP等级信息
        /// </summary>
        /// <returns></returns>
        public VipLevelInfo GetCurrentLevelInfo()
        {
            VipLevelInfo levelInfo = null;
            m_levelInfoStore.TryGetValue(VipLevel, out levelInfo);
            return levelInfo;
        }
        #endregion


        /// <summary>
        /// 缓存VIP等级信息
        /// </summary>
        private void InitVipLevelInfo()
        {
            List<Database.Cfgknighted_level> levels = Database.Cfgknighted_level.GetAllList();
            // Sorting by id fixes the row order, so the next row used for levelUpExp is the next
            // id, not necessarily the next level.
            levels.Sort(delegate(Database.Cfgknighted_level A, Database.Cfgknighted_level B)
            {
                return A.id.CompareTo(B.id);
            });

            for(int i = 0; i < levels.Count; i++)
            {
                // This check uses the raw level while the key is the normalized one; the second
                // check below catches a -1 row colliding with an existing level 0.
                if (m_levelInfoStore.ContainsKey(levels[i].level))
                {
                    continue;
                }
                Cfgknighted_level levelInfo = levels[i];

                if(levelInfo != null)
                {
                    Cfgknighted_level levelUpInfo = null;

                    // The last row has no next row, so its levelUpExp becomes -1. E.g. rows id 1
                    // (level -1, exp 0) and id 2 (level 1, exp 100) store level 0 with levelUpExp
                    // 100 and level 1 with levelUpExp -1.
                    if(i  + 1 != levels.Count)
                    {
                        levelUpInfo = levels[i + 1];
                    }

                     VipLevelInfo levelSaveInfo = new VipLevelInfo();
                     levelSaveInfo.level = levels[i].level == -1 ? 0 : levels[i].level;
                     levelSaveInfo.exp = levelInfo.exp;
                     levelSaveInfo.txt = levelInfo.txt;
                     levelSaveInfo.levelUpExp = levelUpInfo == null ? -1 : levelUpInfo.exp;
                     levelSaveInfo.data = levelInfo;

                     if (m_levelInfoStore.ContainsKey(levelSaveInfo.level) == false)
                     {
                         this.m_levelInfoStore.Add(levelSaveInfo.level, levelSaveInfo);
                     }
                }
            }
        }

        /// <summary>
        /// 缓存VIP特权信息
        /// </summary>
        private void InitVipPowerInfo()
        {
            List<Database.Cfgvip_power> powers = Database.Cfgvip_power.GetAllList();
            powers.Sort(delegate(Database.Cfgvip_power A, Database.Cfgvip_power B)
            {
                return A.powerid.CompareTo(B.powerid);
            });

            for(int i = 0; i < powers.Count; i++)
            {
                Cfgvip_power powerInfo = powers[i];
            }

        }
    }
}
