/*
 * Tracks client state for two reward activities, a seven-day aim list and a thirty-day login gift
 * chain, and decides when their red points should show. Initialize binds handlers for five server
 * messages, loads both config tables and subscribes to level-up. State-sync messages overwrite the
 * stored progress and claim data, and acknowledgement messages record a claim, refresh the open
 * panel, flag the red point and queue a reward display. The two red-point checks compare that
 * stored state, plus live player data, with the config rows. Initialize must run before the
 * checks, since they read the loaded tables; UnInitialize undoes the bindings and
 * BackToLoginClearData resets the stored progress.
 */
using System;
using System.Collections.Generic;
using Db = Database;
using JsonFx.Json;
using Network;
using Network.Messages;
using UnityEngine;
using Common;
using Goods;
/// <summary>
/// Several methods reach this state through Singleton&lt;ThirtyDaysLandingManager&gt;.Instance
/// instead of the fields directly.
/// </summary>
public class ThirtyDaysLandingManager : Singleton<ThirtyDaysLandingManager>
{
    //等级类型的是等级数据，其他的都根据条件匹配判断的
    protected NetMessageReg m_msgReg;

    /// <summary>
    /// One progress entry per aim type with its server-supplied values; null until the first update
    /// or state message, and replaced by the server's list on each state sync.
    /// </summary>
    public List<SevenDayAimUpdate> m_conditions;
    /// <summary>
    /// Ids of seven-day aims already claimed; the red-point check skips any aim whose id is in
    /// here, and each reward ack appends one id.
    /// </summary>
    public List<ushort> m_alreadyReward = new List<ushort>();
    /// <summary>
    /// Start time from the seven-day state sync, the base from which m_curDay is derived.
    /// </summary>
    public uint m_timeBegin;
    /// <summary>
    /// Id of the last claimed thirty-day gift; only the gift with the next id (this value plus 1)
    /// can be claimable, so claims run in sequence. It starts at 99, is reset to 99 on return to
    /// login, and Reward_checkId also turns 0 into 99.
    /// </summary>
    public UInt16 m_ThisrtyDayalreadyReward = 99;
    /// <summary>
    /// Set from the thirty-day state sync and reset to 0 on return to login.
    /// </summary>
    public uint m_ThisrtyDaytimeBegin;
    /// <summary>
    /// Both tables stay null until Initialize loads them, and the red-point checks iterate them.
    /// </summary>
    public Db.Cfgseven_day_aim[] m_sevenlist;
    public Db.Cfgthirty_day_login_gift[] m_thirty_day_list;
    //活动开启的情况
    int m_curDay;
    /// <summary>
    /// Refreshed from game settings on every Reward_checkId call and compared with the value of
    /// non-level gifts.
    /// </summary>
    uint m_loginDays;
    /// <summary>
    /// Refreshed from the persistent role props in Reward_checkId and compared with the value of
    /// type 1 gifts.
    /// </summary>
    int m_Level;
    public delegate void DelegateMethod();
    /// <summary>
    /// Invoked at the end of every seven-day state sync, after the new state is stored;
    /// UnInitialize drops it.
    /// </summary>
    public DelegateMethod m_SevenDayLoginCallback;

    /// <summary>
    /// Can run again after UnInitialize: the registration is rebuilt only when null, and the tables
    /// are reloaded on each call.
    /// </summary>
    public override void Initialize()
    {
        if (m_msgReg == null)
        {
            m_msgReg = new NetMessageReg
            (
                NetMessageReg.Bind<GS2U_SevenDayAimUpdate_Sync>(OnNetMessage),
                NetMessageReg.Bind<GS2U_SevenDayAimState_Sync>(OnNetMessage),
                NetMessageReg.Bind<GS2U_SevenDayAimReward_Ack>(OnNetMessage),
                NetMessageReg.Bind<GS2U_ThirtyDayLoginGiftState_Sync>(OnNetMessage),
                NetMessageReg.Bind<GS2U_ThirtyDayLoginGift_Ack>(OnNetMessage)
            );
        }
        m_sevenlist = Db.Cfgseven_day_aim.GetAll();
        m_thirty_day_list = Db.Cfgthirty_day_login_gift.GetAll();

        // Paired with the removal in UnInitialize.
        Game.Sig.property.slot_LevelUpTo += OnLevelUp;
    }
    
    /// <summary>
    /// Level-type thirty-day gifts depend on the player level, so a level-up only flags that red
    /// point for re-evaluation; the actual test happens in CheckThirtyDayRedPiontHandler.
    /// </summary>
    void OnLevelUp(int level)
    {
        Singleton<RedPointManager>.Instance.MarkRedPointChange(RedPointType.ThirtyDayTarget);
    }

    /// <summary>
    /// Returns true at the first claimable gift row. Because Reward_checkId only passes the id one
    /// above the last claimed id, only the row with that id can make this true. It needs
    /// m_thirty_day_list loaded by Initialize.
    /// </summary>
    public bool CheckThirtyDayRedPiontHandler()
    {
        for (int i = 0; i < m_thirty_day_list.Length; i++)
        {
            if (CheckIsCanGetReward(m_thirty_day_list[i]))
                return true;
        }
        return false;
    }

    /// <summary>
    /// The sequence test runs first because Reward_checkId also refreshes m_Level and m_loginDays,
    /// which the comparisons below read. Type 1 compares the player level with value, and every
    /// other type compares the login day count. Example: last claimed 3, row id 4, type 1, value
    /// 20: a level of 25 gives true and a level of 15 gives false.
    /// </summary>
    public bool CheckIsCanGetReward(Db.Cfgthirty_day_login_gift lg)
    {
        if (Reward_checkId(lg.id))
        {
            if (lg.type == 1)
            {
                if (m_Level >= lg.value)
                {
                    return true;
                }
            }
            else
            {
                if (m_loginDays >= lg.value)
                {
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Returns true only when id is exactly one above the last claimed id. As side effects it
    /// refreshes m_loginDays and m_Level and may rewrite 0 to 99.
    /// </summary>
    bool Reward_checkId(int id)
    {
        uint dayNum = 0;
        // The login day count comes from the server data entry keyed 25021 in GameSettingData and
        // is stored before any early return.
        Singleton<GameSettingData>.Instance.TryGetServerDataFromDict((ushort)25021, out dayNum);
        m_loginDays = dayNum;

        // Without props the method stops before m_Level is refreshed, so m_Level keeps its
        // previous value while m_loginDays has already been updated.
        if (PelnoTra.LPersistentData.props == null)
            return false;

        m_Level = PelnoTra.LPersistentData.props.GetBaseProp<int>(RolebaseAttribute.Level);

        // A claimed id of 0 is treated the same as the initial value 99, so from then on only id
        // 100 can pass.
        if (m_ThisrtyDayalreadyReward == 0)
        {
            m_ThisrtyDayalreadyReward = 99;
        }

        // Example: with 5 claimed, ids up to 5 fail here, id 6 passes below and id 7 falls through
        // to false.
        if (id <= m_ThisrtyDayalreadyReward)
            return false;

        if (m_ThisrtyDayalreadyReward + 1 == id)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Returns the gift row to show on the activity button: the next gift after the last claimed
    /// one. It returns null when the table has no row with that id.
    /// </summary>
    public Db.Cfgthirty_day_login_gift GetThirtyDayBtnIcon()
    {
        // This branch only applies while the field still holds 0; after any Reward_checkId call it
        // holds 99 instead.
        if (m_ThisrtyDayalreadyReward == 0)
        {
            return m_thirty_day_list[0];
        }
        else
        {
            // Example: with 5 claimed this looks up id 6; with the default 99 it looks up id 100.
            Db.Cfgthirty_day_login_gift day = Db.Cfgthirty_day_login_gift.Get(m_ThisrtyDayalreadyReward + 1);
            if (day != null)
            {
                return day;
            }       
        }
        return null;
    }

    /// <summary>
    /// Stores the claimed id before refreshing the panel and red point, so those re-checks see the
    /// new claim. It then builds the list of received items for display.
    /// </summary>
    void OnNetMessage(GS2U_ThirtyDayLoginGift_Ack msg)
    {
        m_ThisrtyDayalreadyReward = msg.m_id;
        ThirtyDaysLandingPanel spanel = Common.UIManager.Instance.FindUISceneByType<ThirtyDaysLandingPanel>();
        if (spanel != null)
        {
            spanel.CheckTabBtnRedPoint();
        }
        Singleton<RedPointManager>.Instance.MarkRedPointChange(RedPointType.ThirtyDayTarget);
        ActivityPanel.ResetUI();
        
        // Reward rows are int pairs whose meaning depends on rewardstype; a missing config row
        // skips the display entirely.
        Db.Cfgthirty_day_login_gift lgOb = Db.Cfgthirty_day_login_gift.Get(msg.m_id);
        if (lgOb != null)
        {
            List<Goods.ShowItemInfo> infolist = new List<Goods.ShowItemInfo>();
            
            Goods.ShowItemInfo itemInfo = null;
            int i = 0;
            int careerValue = PelnoTra.LPersistentData.props.GetBaseProp<int>(RolebaseAttribute.Career);
            int sexValue = PelnoTra.LPersistentData.props.GetBaseProp<int>(RolebaseAttribute.Sex);
            // Type 1 rows are [career, equipment id]: only rows for the player's career whose
            // equipment exists are shown, with count 1 and the equipment's quality.
            if (lgOb.rewardstype == 1)
            {
                for (i = 0; i < lgOb.rewards.Length; ++i)
                {
                    if (lgOb.rewards[i][0] == careerValue)
                    {
                        Db.Cfgequipment equipment = Db.Cfgequipment.Get(lgOb.rewards[i][1]);
                        if (equipment != null)
                        {
                            itemInfo = new Goods.ShowItemInfo();
                            itemInfo.id = (uint)lgOb.rewards[i][1];
                            itemInfo.num = 1;
                            itemInfo.quality = (byte)equipment.QualityType;
                            infolist.Add(itemInfo);

                            SpicalShowPanel.Show(equipment);
                        }
                    }
                }
            }
            else if (lgOb.rewardstype == 2)
            {
                // Type 2 rows are [sex, fashion id]: matching rows are added with count 1 and
                // quality 0 even if the fashion row is missing, but the special panel only opens
                // for a found fashion.
                for (i = 0; i < lgOb.rewards.Length; ++i)
                {
                    if (lgOb.rewards[i][0] == sexValue)
                    {
                        itemInfo = new Goods.ShowItemInfo();
                        itemInfo.id = (uint)lgOb.rewards[i][1];
                        itemInfo.num = 1;
                        itemInfo.quality = 0;
                        infolist.Add(itemInfo);

                        Db.Cfgfashion fashion = Db.Cfgfashion.Get(lgOb.rewards[i][1]);
                        if (fashion != null)
                        {
                            SpicalShowPanel.Show(fashion);
                        }
                    }
                }
            }
            else
            {
                // Any other type has rows of [item id, count] with no player filter; each row is
                // added, and the special panel opens when the item exists.
                for (i = 0; i < lgOb.rewards.Length; ++i)
                {
                    itemInfo = new Goods.ShowItemInfo();
                    itemInfo.id = (uint)lgOb.rewards[i][0];
                    itemInfo.num = (uint)lgOb.rewards[i][1];
                    itemInfo.quality = 0;
                    infolist.Add(itemInfo);

                    Db.Cfgitem item = Db.Cfgitem.Get(lgOb.rewards[i][0]);
                    if (item != null)
                    {
                        SpicalShowPanel.Show(item);
                    }
                }
            }
            // Extra rewards are appended whatever rewardstype is; rows are [item id, count], and
            // id and quality come from the item table row.
            for (i = 0; i < lgOb.extra_rewards.Length; ++i)
            {
                Db.Cfgitem item = Db.Cfgitem.Get(lgOb.extra_rewards[i][0]);

                itemInfo = new Goods.ShowItemInfo();
                itemInfo.id = (uint)item.id;
                itemInfo.num = (uint)lgOb.extra_rewards[i][1];
                itemInfo.quality = (byte)item.quality;
                infolist.Add(itemInfo);
                SpicalShowPanel.Show(item);              
                
            }
            
            // The full list is opened through the callback given to ItemShowOrdinary; the lambda
            // captures infolist after every entry has been added.
            SpicalShowPanel.ItemShowOrdinary(() =>
            {
                ItemShowPanel.OpenWithList(infolist);
            });
        }
    }

    /// <summary>
    /// Only stores the claimed id and start time; it does not flag the red point itself.
    /// </summary>
    void OnNetMessage(GS2U_ThirtyDayLoginGiftState_Sync msg)
    {
        m_ThisrtyDayalreadyReward = msg.m_alreadyReward;
        m_ThisrtyDaytimeBegin = msg.m_timeBegin;
    }

    /// <summary>
    /// Upserts one progress entry by aim type. Example: with entries for types 3 and 5, a message
    /// of type 5 replaces that entry's args, and type 7 adds a new entry. The seven-day red point
    /// is flagged afterwards in every case.
    /// </summary>
    void OnNetMessage(GS2U_SevenDayAimUpdate_Sync msg)
    {
        if (m_conditions == null)
        {
            m_conditions = new List<SevenDayAimUpdate>();
            SevenDayAimUpdate newSeven = new SevenDayAimUpdate();
            newSeven.m_type = msg.m_type;
            newSeven.m_args = msg.m_args;
            m_conditions.Add(newSeven);
        }
        else
        {
            bool setData = false;
            for (int i = 0; i < m_conditions.Count; i++)
            {                
                if (m_conditions[i].m_type == msg.m_type)
                {
                    // The args list reference is replaced whole; old and new values are not
                    // merged.
                    m_conditions[i].m_args = msg.m_args;
                    setData = true;
      
                    break;
                }
            }
            if (!setData)
            {
                //增加一组数据
                SevenDayAimUpdate newnew = new SevenDayAimUpdate();
                newnew.m_type = msg.m_type;
                newnew.m_args = msg.m_args;
                m_conditions.Add(newnew);
            }
        }
        Singleton<RedPointManager>.Instance.MarkRedPointChange(RedPointType.SevenDayTarget);
    }

    /// <summary>
    /// Replaces the claimed list and conditions with the message's lists, derives the current day,
    /// then notifies the callback.
    /// </summary>
    void OnNetMessage(GS2U_SevenDayAimState_Sync msg)
    {        
        m_alreadyReward = msg.m_alreadyReward;
        m_conditions = msg.m_conditions;
        
        m_timeBegin = msg.m_timeBegin;
        // Reads back through the singleton the start time assigned on the line above.
        ulong temp = GameTime.GetCurTime - Singleton<ThirtyDaysLandingManager>.Instance.m_timeBegin;
        // When the difference is 0, m_curDay keeps its previous value. Example: 90000 / 86400 = 1,
        // so day 2; 86399 gives 0, so day 1.
        if (temp > 0)
        {
            ulong daytimeVlue = temp / 86400;
            m_curDay = (int)daytimeVlue + 1;
        }

        if (m_SevenDayLoginCallback != null)
            m_SevenDayLoginCallback();
    }

    /// <summary>
    /// Appends the claimed aim id without checking for duplicates, refreshes the open panel for
    /// that id and the red point, then shows the rewards.
    /// </summary>
    void OnNetMessage(GS2U_SevenDayAimReward_Ack msg)
    {
        if (m_alreadyReward == null)
        {
            m_alreadyReward = new List<ushort>();
        }
        m_alreadyReward.Add(msg.m_id);

        SevenDayTagertPanel spanel = Common.UIManager.Instance.FindUISceneByType<SevenDayTagertPanel>();
        if (spanel != null)
        {
            spanel.ReffushPanelState(msg.m_id);      
        }         
        Singleton<RedPointManager>.Instance.MarkRedPointChange(RedPointType.SevenDayTarget);

        // Only the first row of rewardCoin and of rewardItem is shown; rows are [id, count].
        Db.Cfgseven_day_aim day = Db.Cfgseven_day_aim.Get(msg.m_id);
        if (day != null)
        {    
            List<Goods.ShowItemInfo> infolist = new List<Goods.ShowItemInfo>();
            // This first instance is only used by the coin branch; when rewardCoin is empty it is
            // discarded and the item branch makes its own.
            Goods.ShowItemInfo itemInfo = new Goods.ShowItemInfo();
            int coinid = 0;
            int rewardNum = 0;
            if (day.rewardCoin.Length != 0)
            {
                coinid = (int)day.rewardCoin[0][0];
                rewardNum = (int)day.rewardCoin[0][1];
                // The currency id is converted to its item id for display; an unmapped currency
                // gives 0.
                itemInfo.id = (uint)getCoinItemId(coinid);
                itemInfo.num = (uint)rewardNum;
                itemInfo.quality = 0;
                infolist.Add(itemInfo);               
            }
            if (day.rewardItem.Length != 0)
            {
                itemInfo = new Goods.ShowItemInfo();
                coinid = (int)day.rewardItem[0][0];
                rewardNum = (int)day.rewardItem[0][1];
                itemInfo.id = (uint)coinid;
                itemInfo.num = (uint)rewardNum;
                itemInfo.quality = 0;
                infolist.Add(itemInfo);
                // The special panel is only opened for the item reward, not for the currency.
                Db.Cfgitem item = Db.Cfgitem.Get(day.rewardItem[0][0]);
                if (item != null)
                {
                    SpicalShowPanel.Show(item);
                }
            }
            
            SpicalShowPanel.ItemShowOrdinary(() =>
            {
                ItemShowPanel.OpenWithList(infolist);
            });
        }
    }

    /// <summary>
    /// Maps the listed MoneyType values to fixed item ids for display; any other value returns 0.
    /// </summary>
    public int getCoinItemId(int coin)
    {
        switch (coin)
        {
            case (int)MoneyType.JJC://钻石
                return 4;
            case (int)MoneyType.Wing://金币
                return 2;
            case (int)MoneyType.Piece://灵魂代币
                return 3;
            case (int)MoneyType.GW66://GW66代币
                return 63;
        }
        return 0;
    }

    /// <summary>
    /// Returns true at the first aim row that is unlocked (day at most m_curDay), whose condition
    /// holds and which is not claimed. The outer loop walks the progress entries, the inner loop
    /// all config rows. An entry's type is compared with subType1, then subType2, then subType3,
    /// and the first match selects args1, args2 or args3 and the rule applied.
    /// </summary>
    public bool CheckSevenTagertRedPiont()
    {   
        if (m_sevenlist == null || m_conditions == null)
            return false;
        int i = 0;
        bool isLogic = false;
        // Without an active scene or local player there is nothing to check, so false.
        var leader = WorldState.activeScene != null ? WorldState.activeScene.GetLocalPlayer() : null;
        if (leader == null)
            return false;
        int level = leader.GetProp_Level();
        // Read once up front because only the closetUpTo rule uses it.
        int rolepackagevolve = PelnoTra.LPersistentData.props.GetBaseProp<int>(RolebaseAttribute.PriProp_ClosetLevel);
        for (i = 0; i < Singleton<ThirtyDaysLandingManager>.Instance.m_conditions.Count; i++)
        {
            // Entries without args are skipped entirely, so if every entry lacks args, rows with
            // no subtypes are never reached either.
            if (Singleton<ThirtyDaysLandingManager>.Instance.m_conditions[i].m_args == null)
                continue;           
            foreach (var seven in m_sevenlist)
            {
                // Reset for each row so that one row's result cannot carry into the next.
                isLogic = false;
                if (seven.day <= m_curDay)
                {
                    if (Singleton<ThirtyDaysLandingManager>.Instance.m_conditions[i].m_type == seven.subType1)
                    {
                        // For these three types every configured args1 value must appear in the
                        // entry's args. Example: args1 [2,5] and args [5,2] give trueCount 2,
                        // which passes; matches are counted per pair, so args [2,2] also gives 2.
                        if (Singleton<ThirtyDaysLandingManager>.Instance.m_conditions[i].m_type == (int)SevenDayType.combatPower || Singleton<ThirtyDaysLandingManager>.Instance.m_conditions[i].m_type == (int)SevenDayType.yueka || Singleton<ThirtyDaysLandingManager>.Instance.m_conditions[i].m_type == (int)SevenDayType.equipStrength)
                        {
                            int seveniter = 0;
                            int trueCount = 0;
                            for ( seveniter = 0; seveniter < seven.args1.Length; ++seveniter )//配2个
                            {
                                for (int j = 0; j < Singleton<ThirtyDaysLandingManager>.Instance.m_conditions[i].m_args.Count; ++j)//得到后台2个
                                {
                                    if (Singleton<ThirtyDaysLandingManager>.Instance.m_conditions[i].m_args[j] == seven.args1[seveniter])
                                    {
                                        ++trueCount;
                                    }
                                }                         
                            }
                            if (trueCount >= seven.args1.Length)//判断条件
                            {
                                isLogic = true;
                            }
                            else
                            {
                                isLogic = false;
                            }
                        }
                        else if (Singleton<ThirtyDaysLandingManager>.Instance.m_conditions[i].m_args[0] >= seven.args1[0])
                        {
                            // Other subType1 types pass when the first progress value reaches the
                            // first configured value.
                            isLogic = true;
                        }
                        else
                        {
                            isLogic = false;
                        }
                    }
                    else if (Singleton<ThirtyDaysLandingManager>.Instance.m_conditions[i].m_type == seven.subType2)
                    {
                        // The level rule uses the local player's current level, not the server
                        // args.
                        if (Singleton<ThirtyDaysLandingManager>.Instance.m_conditions[i].m_type == (int)SevenDayType.level)
                        {
                            if (level >= seven.args2[0])
                            {
                                isLogic = true;
                            }
                            else
                            {
                                isLogic = false;
                            }
                        }
                        else if (Singleton<ThirtyDaysLandingManager>.Instance.m_conditions[i].m_type == (int)SevenDayType.totalPet)
                        {                         
                            // args2 is [quality, count]: -1 counts every lit pet, otherwise only
                            // lit pets whose Quality equals it. Example: [-1,3] with four lit pets
                            // passes.
                            int star = seven.args2[0];
                            int requiredCount = seven.args2[1];
                            int total = 0;
                            for (int j = 0; j < MountAndPet.MAndPManager.Instance.MAPetList.Count; ++j)
                            {
                                if (star == -1 && MountAndPet.MAndPManager.Instance.MAPetList[j].IsLight)
                                {
                                    total++;
                                    continue;
                                }
                                if (MountAndPet.MAndPManager.Instance.MAPetList[j].IsLight && MountAndPet.MAndPManager.Instance.MAPetList[j].Quality == star)
                                {
                                    total++;
                                }
                            }
                            if (total >= seven.args2[1])
                            {
                                isLogic = true;
                            }
                            else
                            {
                                isLogic = false;
                            }
                        }
                        else if (Singleton<ThirtyDaysLandingManager>.Instance.m_conditions[i].m_type == (int)SevenDayType.mount)
                        {
                            //阶级 + 个数
                            int jie = seven.args2[0];
                            // args2 is [tier, count]: -1 sums all progress values; otherwise the
                            // value at index tier is used directly. Example: args [3,1,0] with
                            // tier 1 gives total 1.
                            int ge = seven.args2[1];
                            int total = 0;//已达到这个阶级的个数
                            if (jie == -1)
                            {
                                for (int j = 0; j < Singleton<ThirtyDaysLandingManager>.Instance.m_conditions[i].m_args.Count; ++j )
                                {//遍历坐骑阶级
                                    total += (int)Singleton<ThirtyDaysLandingManager>.Instance.m_conditions[i].m_args[j];
                                }
                            }
                            else
                            {
                                total = (int)Singleton<ThirtyDaysLandingManager>.Instance.m_conditions[i].m_args[jie];
                            }
                            if (total >= ge)
                            {
                                isLogic = true;
                            }
                            else
                            {
                                isLogic = false;
                            }
                        }
                        else if (Singleton<ThirtyDaysLandingManager>.Instance.m_conditions[i].m_type == (int)SevenDayType.petBlood)
                        {
                            // Passes when the first value is nonzero and at or below the
                            // configured one, so this comparison runs the other way from the
                            // others and 0 never passes.
                            if (Singleton<ThirtyDaysLandingManager>.Instance.m_conditions[i].m_args[0] <= seven.args2[0] && Singleton<ThirtyDaysLandingManager>.Instance.m_conditions[i].m_args[0] != 0)
                            {
                                isLogic = true;
                            }
                            else
                            {
                                isLogic = false;
                            }
                        }
                        else if (Singleton<ThirtyDaysLandingManager>.Instance.m_conditions[i].m_args[0] >= seven.args2[0])
                        {
                            // Remaining subType2 types pass when the first value reaches the first
                            // configured value.
                            isLogic = true;
                        }
                        else
                        {
                            isLogic = false;
                        }
                    }
                    else if (Singleton<ThirtyDaysLandingManager>.Instance.m_conditions[i].m_type == seven.subType3)
                    {                     
                        // args3 is [level, count]: counts non-null star entries at or above the
                        // level.
                        if (Singleton<ThirtyDaysLandingManager>.Instance.m_conditions[i].m_type == (int)SevenDayType.equipStar)
                        {
                            int selectLevelcnt = 0;
                            for (var iter = 0; iter < Singleton<EquipUpStarManager>.Instance.equipStarInfos.Length; ++iter)
                            {
                                if (Singleton<EquipUpStarManager>.Instance.equipStarInfos[iter] != null && Singleton<EquipUpStarManager>.Instance.equipStarInfos[iter].m_level >= seven.args3[0])//装备对应的等级
                                {
                                    ++selectLevelcnt;//装备总数
                                }
                            }
                            if (selectLevelcnt >= seven.args3[1])//装备数量
                            {
                                isLogic = true;
                            }
                            else
                            {
                                isLogic = false;
                            }
                        }
                        else if (Singleton<ThirtyDaysLandingManager>.Instance.m_conditions[i].m_type == (int)SevenDayType.equipFlush)
                        {
                            // Same [level, count] rule applied to the refine entries.
                            int selectLevelcnt = 0;
                            for (var iter = 0; iter < Singleton<EquipRefiningManager>.Instance.equipRefines.Count; ++iter)
                            {
                                if (Singleton<EquipRefiningManager>.Instance.equipRefines[iter] != null && Singleton<EquipRefiningManager>.Instance.equipRefines[iter].m_level >= seven.args3[0])//装备对应的等级
                                {
                                    ++selectLevelcnt;//装备总数
                                }
                            }
                            if (selectLevelcnt >= seven.args3[1])//装备数量
                            {
                                isLogic = true;
                            }
                            else
                            {
                                isLogic = false;
                            }
                        }
                        else if (Singleton<ThirtyDaysLandingManager>.Instance.m_conditions[i].m_type == (int)SevenDayType.petUp)
                        {
                            // args3 is [tier, count]: -1 sums all values; otherwise it sums from
                            // index tier-1 to the end, that tier and every higher one. Example:
                            // args [4,2,1] with tier 2 gives 2+1 = 3.
                            int colourlevel = seven.args3[0];
                            int count = seven.args3[1];
                            int total = 0;//已达到这个阶级的个数
                            if (colourlevel == -1)
                            {
                                for (int j = 0; j < Singleton<ThirtyDaysLandingManager>.Instance.m_conditions[i].m_args.Count; ++j)
                                {
                                    total += (int)Singleton<ThirtyDaysLandingManager>.Instance.m_conditions[i].m_args[j];
                                }
                            }
                            else
                            {
                                for (int j = colourlevel - 1; j < Singleton<ThirtyDaysLandingManager>.Instance.m_conditions[i].m_args.Count; ++j)
                                {
                                    total += (int)Singleton<ThirtyDaysLandingManager>.Instance.m_conditions[i].m_args[j];
                                }
                            }
                            if (total >= count)
                            {
                                isLogic = true;
                            }
                            else
                            {
                                isLogic = false;
                            }
                        }
                        else if (Singleton<ThirtyDaysLandingManager>.Instance.m_conditions[i].m_type == (int)SevenDayType.closetUpTo)
                        {
                            // Compares the closet level read before the loops with the first
                            // configured value.
                            if (rolepackagevolve >= seven.args3[0])
                            {
                                isLogic = true;
                            }
                            else
                            {
                                isLogic = false;
                            }
                        }
                        else if (Singleton<ThirtyDaysLandingManager>.Instance.m_conditions[i].m_type == (int)SevenDayType.mountLevel)
                        {
                            // Counts lit pets whose level reaches args3[0] and needs args3[1] of
                            // them.
                            int total = 0;
                            for (int mountIter = 0; mountIter < MountAndPet.MAndPManager.Instance.MAPetList.Count; ++mountIter)
                            {
                                if (MountAndPet.MAndPManager.Instance.MAPetList[mountIter].IsLight && MountAndPet.MAndPManager.Instance.MAPetList[mountIter].level >= seven.args3[0])//幻兽等级达到要求的指定值
                                {
                                    total++;
                                }
                            }
                            if (total >= seven.args3[1])
                            {
                                isLogic = true;
                            }
                            else
                            {
                                isLogic = false;
                            }
                        }
                        else if (Singleton<ThirtyDaysLandingManager>.Instance.m_conditions[i].m_type == (int)SevenDayType.petRank)
                        {
                            // Same count rule on lit pets' Star.
                            int total = 0;
                            for (int mountIter = 0; mountIter < MountAndPet.MAndPManager.Instance.MAPetList.Count; ++mountIter)
                            {
                                if (MountAndPet.MAndPManager.Instance.MAPetList[mountIter].IsLight && MountAndPet.MAndPManager.Instance.MAPetList[mountIter].Star >= seven.args3[0])
                                {
                                    total++;
                                }
                            }
                            if (total >= seven.args3[1])
                            {
                                isLogic = true;
                            }
                            else
                            {
                                isLogic = false;
                            }
                        }
                        else if (Singleton<ThirtyDaysLandingManager>.Instance.m_conditions[i].m_type == (int)SevenDayType.petIncarn)
                        {
                            // Same count rule on lit pets' reBorn.
                            int total = 0;
                            for (int mountIter = 0; mountIter < MountAndPet.MAndPManager.Instance.MAPetList.Count; ++mountIter)
                            {
                                if (MountAndPet.MAndPManager.Instance.MAPetList[mountIter].IsLight && MountAndPet.MAndPManager.Instance.MAPetList[mountIter].reBorn >= seven.args3[0])
                                {
                                    total++;
                                }
                            }
                            if (total >= seven.args3[1])
                            {
                                isLogic = true;
                            }
                            else
                            {
                                isLogic = false;
                            }
                            
                        }
                        else if (Singleton<ThirtyDaysLandingManager>.Instance.m_conditions[i].m_type == (int)SevenDayType.HorseClothing)
                        {
                            // Counts progress values reaching args3[0] and needs at least args3[1]
                            // of them.
                            int sumIter = 0;
                            for (int arglIter = 0; arglIter < Singleton<ThirtyDaysLandingManager>.Instance.m_conditions[i].m_args.Count; ++arglIter)
                            {
                                if (Singleton<ThirtyDaysLandingManager>.Instance.m_conditions[i].m_args[arglIter] >= seven.args3[0])
                                {
                                    sumIter++;
                                }
                            }

                            if (sumIter >= seven.args3[1])
                            {
                                isLogic = true;
                            }
                            else
                            {
                                isLogic = false;
                            }
                        }
                        else if ( Singleton<ThirtyDaysLandingManager>.Instance.m_conditions[i].m_type == (int)SevenDayType.pewPeiClothing)//幻兽穿著
                        {
                            // Same counting rule as the previous type, applied to this type's
                            // values.
                            int sumIter1 = 0;
                            for (int arglIter = 0; arglIter < Singleton<ThirtyDaysLandingManager>.Instance.m_conditions[i].m_args.Count; ++arglIter)
                            {
                                if (Singleton<ThirtyDaysLandingManager>.Instance.m_conditions[i].m_args[arglIter] >= seven.args3[0])
                                {
                                    sumIter1++;
                                }
                            }

                            if (sumIter1 >= seven.args3[1])
                            {
                                isLogic = true;
                            }
                            else
                            {
                                isLogic = false;
                            }
                        }
                    }

                    // A row with all three subtypes 0 passes without any condition once its day is
                    // unlocked.
                    if (seven.subType1 == 0 && seven.subType2 == 0 && seven.subType3 == 0)
                    {
                        isLogic = true;
                    }
                    
                    if (isLogic)
                    {
                        // With no claimed list, any passing row counts as unclaimed.
                        if (Singleton<ThirtyDaysLandingManager>.Instance.m_alreadyReward == null)
                        {
                            return true;
                        }
                        // The config id is cast to UInt16 to match the stored claimed ids.
                        if (!Singleton<ThirtyDaysLandingManager>.Instance.m_alreadyReward.Contains((UInt16)seven.id))
                        {
                            return true;
                        }                        
                    }
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Reverses Initialize; the config tables stay loaded.
    /// </summary>
    public void UnInitialize()
    {
        if (m_msgReg != null)
        { m_msgReg.Dispose(); m_msgReg = null; }

        Game.Sig.property.slot_LevelUpTo -= OnLevelUp;


        if(m_SevenDayLoginCallback!=null)
            m_SevenDayLoginCallback = null;
    }

    /// <summary>
    /// Resets progress to the same starting values as a fresh instance so a new login starts from
    /// server syncs. Clear empties the list objects themselves, which after a state sync are the
    /// lists taken from that message.
    /// </summary>
    public void BackToLoginClearData()
    {
        if (m_alreadyReward != null)
            m_alreadyReward.Clear();
        if (m_conditions != null)
            m_conditions.Clear();

        m_timeBegin = 0;
        m_ThisrtyDaytimeBegin = 0;
        // Back to the same 99 as the field initializer.
        m_ThisrtyDayalreadyReward = 99;
        // With 0, no aim with a positive day passes the red-point check until the next state sync
        // sets the day.
        m_curDay = 0;
        m_loginDays = 0;
        m_Level = 0;
    }
}
