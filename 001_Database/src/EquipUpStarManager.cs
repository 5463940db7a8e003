/*
 * Keeps the client's copy of each equipment part's star-raising state and answers UI queries about
 * it. Server messages fill equipStarInfos: the full list at login and one record after each raise
 * attempt. A raise also shows a prompt on one result code, plays a throttled effect and a sound
 * when the level went up, fires OnEquipUpStarBack and marks the EquipUpStar red point. The query
 * methods combine these records with Cfgequipstar rows and backpack contents to give levels,
 * bonuses, milestones and whether any equipped part can be raised now. Initialize must run before
 * messages arrive, and Uninitialize clears both the registration and the data.
 */
using System.Collections.Generic;
using UnityEngine;
using Common;

public class EquipUpStarManager : Singleton<EquipUpStarManager>
{
    #region Declares
    //部件字典
    public Network.Messages.EquipUpStarInfo[] equipStarInfos = new Network.Messages.EquipUpStarInfo[(int)EquipmentDefine.EquipmentType.Boot + 1];
    #endregion
    //消息注册
    private Network.NetMessageReg m_msgReg;
    //升星后返回
    public EquipUpStarBack OnEquipUpStarBack;
    //特效显示时间
    float vfxTime = 0;
    public delegate void EquipUpStarBack(int part,bool isSucceed);//true成功,false失败

    #region Extend Inherit Function
    /// <summary>
    /// Registers the two handlers. Star data only arrives after this call.
    /// </summary>
    public override void Initialize()
    {
        m_msgReg = new Network.NetMessageReg(new KeyValuePair<Network.Messages.MessageType, Network.NetMessageHandler>[]{
            Network.NetMessageReg.Bind<Network.Messages.GS2U_EquipUpStarInfoList>(OnNetMessage),
            Network.NetMessageReg.Bind<Network.Messages.GS2U_EquipUpStarRes>(OnNetMessage),
        });
    }
    /// <summary>
    /// Disposes the message registration and then empties every part slot, so a later Initialize
    /// starts from no data.
    /// </summary>
    public override void Uninitialize()
    {
        if (m_msgReg != null)
        {
            m_msgReg.Dispose();
            m_msgReg = null;
        }
        UninitializeData();
    }
    #endregion

    /// <summary>
    /// Nulls each slot but keeps the array length. Later reads then return 0 levels, and
    /// GetInfoByType creates placeholders again.
    /// </summary>
    public void UninitializeData()
    {
        for (int i = 0; i < equipStarInfos.Length; i++)
        {
            equipStarInfos[i] = null;
        }
    }

    #region 消息注册
    //接收装备升星信息列表
    private void OnNetMessage(Network.Messages.GS2U_EquipUpStarInfoList msg)
    {
        if (msg != null && msg.m_equipUpStars != null)
        {
            // Stored with isInit left true, so the login sync never plays the effect or the sound,
            // even when a level is higher than before.
            for (int i = 0; i < msg.m_equipUpStars.Count; i++)
            {
                SetEquipStartInfo(msg.m_equipUpStars[i]);
            }
        }
    }
    //装备升星结果
    private void OnNetMessage(Network.Messages.GS2U_EquipUpStarRes msg)
    {
        if (msg != null)
        {
            // Only the CONSUMABLE_ENOUGH result code shows the equip_star_faild system prompt. The
            // record is stored and the callback fires for every result code.
            if (msg.m_res == (int)Network.Messages.GS2U_EquipUpStarRes.RESULT.CONSUMABLE_ENOUGH)
            {
                Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, Locale.TextManager.GetText_S(Locale.TextDef.equip_star_faild), null);
            }
            // isInit false lets SetEquipStartInfo compare against the previous level and play the
            // effect on a rise.
            SetEquipStartInfo(msg.m_equipUpStarInfo,false);
            if (OnEquipUpStarBack != null)
            {
              // The second argument is true only for the SUCCESS code. Any other code reaches
              // listeners as a failure.
              OnEquipUpStarBack.Invoke((int)msg.m_equipUpStarInfo.m_pos, msg.m_res == (int)Network.Messages.GS2U_EquipUpStarRes.RESULT.SUCCESS);
            }
            
        }
        // Runs even when msg is null, so the red point is always rechecked after a result message.
        Singleton<RedPointManager>.Instance.MarkRedPointChange(RedPointType.EquipUpStar);
    }
    #endregion

    #region 装备升星
    //设置一个部位升星信息
    private void SetEquipStartInfo(Network.Messages.EquipUpStarInfo info, bool isInit = true)
    {
        // A record whose position is at or past the array length is dropped without notice.
        if (info != null && info.m_pos < equipStarInfos.Length)
        {
            Network.Messages.EquipUpStarInfo oldInfo = equipStarInfos[info.m_pos];
            equipStarInfos[info.m_pos] = info;
            // Feedback needs an earlier record with a strictly lower level. The first record for a
            // part never triggers it.
            if (!isInit && oldInfo != null && oldInfo.m_level < info.m_level)
            {
                // Throttles the effect. For example, a rise at Time.time 10 plays it and sets
                // vfxTime to 11.5. A second rise at 11 plays only the sound.
                if (vfxTime < Time.time)
                {
                    vfxTime = Time.time + 1.5f;
                    Singleton<PelroTo.VFXManager>.Instance.PlayAt("ui/g_31", new Vector3(0, 0, 0), PelroTo.LayerUtils.UITop, null);
                }
                EventSound.play(EventSound.TEvent.PhaseFinish);
            }
        }
    }
    //根据部位获取当前部位升星信息
    public Network.Messages.EquipUpStarInfo GetInfoByType(byte type)
    {
        Network.Messages.EquipUpStarInfo info = null;
        // Returns null for a position past the array. An empty slot gets a level-0 placeholder
        // that is stored, so later calls and GetStarMinLv see it as real data.
        if (type < equipStarInfos.Length)
        {
            info = equipStarInfos[type];
            if (info == null)
            {
                info = new Network.Messages.EquipUpStarInfo();
                info.m_pos = type;
                equipStarInfos[type] = info;
            }
        }
        return info;
    }
    //获得最低等级部位升星信息
    public Network.Messages.EquipUpStarInfo GetLowestLevelPartInfo()
    {
        Network.Messages.EquipUpStarInfo minInfo = null;
        for (int i = 0; i < equipStarInfos.Length; i++)
        {
            // Only parts with equipment worn, as reported by BackpackInfoManager, are compared.
            // With strict < a tie keeps the earliest position. Returns null when no such part has
            // data.
            if (equipStarInfos[i] != null && Singleton<Goods.BackpackInfoManager>.Instance.GetEquipInfoByType((EquipmentDefine.EquipmentType)equipStarInfos[i].m_pos) != null)
            {
                if (null == minInfo || equipStarInfos[i].m_level < minInfo.m_level)
                {
                    minInfo = equipStarInfos[i];
                }
            }
        }
        return minInfo;
    }
    //获取全部位星的上/下一个等级
    public void GetAllUpLevel(out int curLevel, out int nextLevel)
    {
        // If any slot is still null, GetStarMinLv gives 0, so curLevel stays 0 and nextLevel
        // becomes the first milestone above 0. If no milestone is above the minimum, nextLevel
        // stays 0.
        int minLevel = GetStarMinLv();
        curLevel = 0;
        nextLevel = 0;
        Database.Cfgequipstar[] starArr = Database.Cfgequipstar.GetAll();
        // Assumes GetAll returns type-0 rows in rising level order. For example, with milestones 5
        // and 10 and a minimum of 7, curLevel is 5 and nextLevel is 10. Only milestone rows are
        // used.
        for (int i = 0; i < starArr.Length; i++)
        {
            if (starArr[i].type == 0)
            {
                if (starArr[i].isup == 1 && starArr[i].level > minLevel)
                {
                    nextLevel = starArr[i].level;
                    break;
                }
                else if (starArr[i].isup == 1 && starArr[i].level <= minLevel)
                {
                    curLevel = starArr[i].level;
                }
            }
        }
    }
    //获取等级和部件属性
    public Database.TProperty[] GetBonusInfoByType(int level, int type)
    {
        Database.Cfgequipstar star = null;
        // AllCount reads the part-0 row and returns its allImproInfo. Positions Weapon through
        // Boot read their own row's improInfo. Any other type, or a missing row, gives null.
        if (type == (int)EquipmentDefine.EquipmentType.AllCount)
        {
            star = Database.Cfgequipstar.GetStarByLvAndPart(level, 0);
            return star.allImproInfo;
        }
        else if (type >= (int)EquipmentDefine.EquipmentType.Weapon && type <= (int)EquipmentDefine.EquipmentType.Boot)
        {
            star = Database.Cfgequipstar.GetStarByLvAndPart(level, type);
            if (star != null)
            {
                return star.improInfo;
            }
        }
        return null;
    }
    //根据部位获得升星名称
    public string GetUpStarNamebyType(int type)
    {
        // Joins the part's equipment name with the localized improveStar text.
        return Goods.GoodsValue.GetEquipTypeName(type) + Locale.TextManager.GetText_S(Locale.TextDef.improveStar);
    }
    //根据部位获得属性加成
    public float GetAddValueByType(byte type)
    {
        // Reads the row for the part's current level. GetStarLvByType may create a placeholder on
        // the way. Returns 0 when no row matches.
        Database.Cfgequipstar star = Database.Cfgequipstar.GetStarByLvAndPart(GetStarLvByType(type), type);
        if (star != null)
        {
            return star.ratio;
        }
        return 0;
    }
    //根据部位获得星级等级
    public int GetStarLvByType(byte type)
    {
        // Gives 0 for an unknown part or a placeholder. GetInfoByType returns null only when the
        // position is out of range.
        Network.Messages.EquipUpStarInfo info = GetInfoByType(type);
        if (info != null)
        {
            return info.m_level;
        }
        return 0;
    }
    //获取最低的等级
    public int GetStarMinLv()
    {
        int level = int.MaxValue;
        for (int i = 0; i < equipStarInfos.Length; i++)
        {
            // Returns 0 as soon as any slot is null. A true minimum over all parts comes back only
            // once every slot from 0 to Boot holds a record.
            if (equipStarInfos[i] == null)
            {
                return 0;
            }
            if (equipStarInfos[i].m_level < level)
            {
                level = equipStarInfos[i].m_level;
            }
        }
        if (equipStarInfos.Length == 0)
        {
            level = 0;
        }
        return level;
    }
    //检查是否有装备可升星
    public bool CheckCanEquipStar()
    {
        // False while the EquipUpStar menu is not open. Otherwise the result is true as soon as
        // one worn part passes every check below.
        if (!MainMenuPanel.IsMenuActive(TMenuType.EquipUpStar))
        {
            return false;
        }
        PelnoTra.RolePropertyComponent rPC = PelnoTra.LPersistentData.props;
        // Falls back to role level 0 when no properties are loaded.
        int level = rPC == null ? 0 : rPC.GetBaseProp<int>(RolebaseAttribute.Level);
        for (int i = 0; i < (int)EquipmentDefine.EquipmentType.EquipCount; i++)
        {
            if (Singleton<Goods.BackpackInfoManager>.Instance.GetEquipIDByType((EquipmentDefine.EquipmentType)i) != 0)
            {
                Network.Messages.EquipUpStarInfo info = Singleton<EquipUpStarManager>.Instance.GetInfoByType((byte)i);
                if (info != null)
                {
                    Database.Cfgequipstar star = Database.Cfgequipstar.GetStarByLvAndPart(info.m_level, info.m_pos);
                    if (star != null)
                    {
                        // The current row's limit_level must not exceed the role level, and a row
                        // for level + 1 must exist. A part at the top level therefore never
                        // counts.
                        if (star == null || star.limit_level <= level)
                        {
                            Database.Cfgequipstar nextStar = Database.Cfgequipstar.GetStarByLvAndPart(info.m_level + 1, info.m_pos);
                            if (nextStar != null)
                            {
                                //身上碎片数+身上打造石*碎片可转换数量
                                int fragmentNum = Goods.BackpackInfoManager.GetItemNum(0, star.transform_item);
                                int tranformNum = star.transform_num;
                                // Integer division. For example, 7 transform items with
                                // transform_num 3 count as 2 cost items. A transform_num of 0 or
                                // less counts the items one to one.
                                fragmentNum = tranformNum > 0 ? fragmentNum / tranformNum : fragmentNum;
                                //升星石
                                int upNum = Goods.BackpackInfoManager.GetItemNum(0, star.cost_item);
                                //升星所需金币
                                long gold = (uint)Goods.BackpackInfoManager.GetItemNum(1, (int)ProtoType.Money.Gold);
                                // Example: cost_num 3 is met by 1 upgrade stone plus 2 converted
                                // fragments, provided gold is at least cost_coin.
                                if (upNum + fragmentNum >= star.cost_num && gold >= star.cost_coin)
                                {
                                    return true;
                                }
                            }
                        }
                    }
                }
            }
        }
        return false;
    }
    #endregion
}
