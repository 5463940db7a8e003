/*
 * Keeps the client-side state for the pet activity: the PVE stage catalog with stars, stamina
 * (power), the reward level, the five-slot PVE lineup, and the PVP city map with its reports and
 * five-slot defence lineup. Static data is built from config tables, in Initialize for stages and
 * lazily in GetCityList for cities. Server messages then update that state in place, and each
 * handler re-broadcasts the changed data through Sig.MountAndPet signals for the panels. Battle
 * requests go out through PVEBattle/PVEBattleAgain and PVPBattle. They record which stage or city
 * is in play, so the current-battle getters and the PetBattleSequence callback can find it again.
 */
using Network;
using Network.Messages;
using System.Collections.Generic;
using UnityEngine;
using Database;
using Game;
using Common;

namespace MountAndPet
{
    public class PetActivityManager : Singleton<PetActivityManager>
    {
        #region member
        /// <summary>
        /// Last reward level sent by the server in GS2U_AckRewardLevel; it is reset to 0 in
        /// Initialize.
        /// </summary>
        private byte m_curRewardLevel = 0;
        /// <summary>
        /// One entry per CfgpetWar row, in table order. Entries are never added or removed after
        /// Initialize, only updated in place by GS2U_UpdateCatalogList.
        /// </summary>
        private List<CatalogInfo> m_catalogList = new List<CatalogInfo>();
        /// <summary>
        /// PVE lineup, always five slots after Initialize; 0 marks an empty slot.
        /// </summary>
        private List<ushort> m_sortList = new List<ushort>();
        private int m_power = 0;
        private NetMessageReg m_msgReg;
        /// <summary>
        /// Stage ID that was actually requested. It can differ from m_curBattleID when a retry
        /// moves on to the next stage, and it becomes m_curBattleID only when the battle sequence
        /// signal arrives.
        /// </summary>
        private int m_postBattleID = 0;
        private int m_curBattleID = 0;

        public byte BattleType;// 0 Pve战斗 1 Pvp战斗 
        /// <summary>
        /// Reel count pushed by the server in GS2U_PvpBattleInfoRes and GS2U_UpdateReel.
        /// </summary>
        public int Sack = 0;
        public int Point = 0;
        private int m_curBattlePVPID = 0;
        /// <summary>
        /// Filled on the first GetCityList call, not in Initialize; server city updates only touch
        /// entries that already exist here.
        /// </summary>
        private List<CityInfo> m_cityList = new List<CityInfo>();
        /// <summary>
        /// Battle reports kept newest first: sorted on a full refresh, and later single reports are
        /// inserted at the front.
        /// </summary>
        public List<PvpBattleReportInfo> m_reportList = new List<PvpBattleReportInfo>();
        /// <summary>
        /// Cities held by the local role, recounted by the PVP info and result handlers.
        /// </summary>
        public int CaptureCityCount = 0;
        /// <summary>
        /// PVP defence lineup, five slots with 0 for empty, overwritten from server lists and
        /// zero-padded.
        /// </summary>
        public List<ushort> PostBattlePetList = new List<ushort>();

        private bool m_isNewReport = false;
        /// <summary>
        /// PVP window start and end, copied from the two values of the petpvp_duringTime setting;
        /// they stay 0 if that setting does not have exactly two values.
        /// </summary>
        public uint PVPStartTime = 0;
        public uint PVPEndTime = 0;

        /// <summary>
        /// Per city type, the DuringTime of a city of that type, filled by GetCityList at index
        /// type minus 1.
        /// </summary>
        public int[] IncomeTime = new int[4];
        #endregion

        #region PetActivityManager
        /// <summary>
        /// Must be paired with Uninitialize. Subscribes to the battle-sequence signal, registers
        /// every server handler, resets counters, builds the catalog from config and pads both
        /// lineups to five zero slots so later index writes stay in range.
        /// </summary>
        public override void Initialize()
        {
            Sig.PetRoundBattle.slot_PetBattleSequence += PetBattleSequence;
            m_msgReg = new NetMessageReg(new KeyValuePair<MessageType, NetMessageHandler>[]
            {
                NetMessageReg.Bind<GS2U_UpdateCatalogList>(OnNetMessage),
                NetMessageReg.Bind<GS2U_AckRewardLevel>(OnNetMessage),
                NetMessageReg.Bind<GS2U_AckStandSort>(OnNetMessage),
                NetMessageReg.Bind<GS2U_UpdatePower>(OnNetMessage),
                NetMessageReg.Bind<GS2U_BuyPowerInfo>(OnNetMessage),
                NetMessageReg.Bind<GS2U_PetPveSweepAck>(OnNetMessage),
                NetMessageReg.Bind<GS2U_PvpBattleInfoRes>(OnNetMessage),
                NetMessageReg.Bind<GS2U_PvpPosSaveAck>(OnNetMessage),
                NetMessageReg.Bind<GS2U_PvpBattleResult>(OnNetMessage),
                NetMessageReg.Bind<GS2U_UpdateReel>(OnNetMessage),
                NetMessageReg.Bind<GS2U_PvpBattleUpdateReport>(OnNetMessage),
                NetMessageReg.Bind<GS2U_PvpBattleReportTip>(OnNetMessage)
            });
            m_curRewardLevel = 0;
            m_power = 0;
            m_curBattleID = 0;
            Sack = 0;
            Point = 0;
            m_curBattlePVPID = 0;  
            m_isNewReport = false;

            PVPStartTime = 0;
            PVPEndTime = 0;       
  
            // Star is forced to 0 here, overriding the field default of 1, so GetOpenStarCount
            // counts only stars the server has reported.
            foreach (CfgpetWar iter in CfgpetWar.GetAll())
            {
                CatalogInfo info = new CatalogInfo();
                info.ID = (ushort)iter.id;
                info.Star = 0;
                info.ChapterName = iter.chapterName;
                info.Chapter = iter.chapter;
                info.Node = iter.point;
                info.exp = iter.exp;
                info.money = iter.money;
                info.CostPower = iter.cost;
                info.BattleValue = iter.monsterpower;
                info.roundOff = iter.roundoff;
                info.next = iter.nextid;
                // Null arrays in a config row simply leave the matching list empty.
                for (int i = 0; iter.monster != null && i < iter.monster.Length; i++)
			    {
                    info.MousterList.Add(iter.monster[i]);
			    }
                for (int i = 0; iter.monstericon != null && i < iter.monstericon.Length; i++)
                {
                    info.MousterIconList.Add(iter.monstericon[i]);
                }
                for (int i = 0; iter.gift_1 != null && i < iter.gift_1.Length; i++)
                {
                    info.GiftList.Add(iter.gift_1[i]);
                }
                m_catalogList.Add(info);
            }

            int[] times = Cfgglobalsetup.GetIntArray("petpvp_duringTime");
            if (times != null && times.Length == 2)
            {
                PVPStartTime = (uint)times[0];
                PVPEndTime = (uint)times[1];
            }

            // Both lineups are rebuilt as exactly five zeros; the handlers later index up to
            // Count, and PvpBattleResult writes indexes 0 to 4 directly.
            m_sortList.Clear();
            for (int i = 0; i < 5; i++)
            {
                m_sortList.Add((ushort)0);
            }
            PostBattlePetList.Clear();
            for (int i = 0; i < 5; i++)
            {
                PostBattlePetList.Add((ushort)0);
            }

        }

        /// <summary>
        /// Undoes Initialize: it clears every list, disposes the message registration once, and
        /// unsubscribes the signal. A later Initialize call therefore rebuilds the catalog from
        /// empty.
        /// </summary>
        public override void Uninitialize()
        {
            m_catalogList.Clear();
            m_sortList.Clear();
            m_cityList.Clear();
            m_reportList.Clear();
            PostBattlePetList.Clear();
            if (null != m_msgReg)
            {
                m_msgReg.Dispose();
                m_msgReg = null;
            }
            Sig.PetRoundBattle.slot_PetBattleSequence -= PetBattleSequence;
        }
        /// <summary>
        /// Called when a round battle's sequence arrives. For PVE it promotes the requested stage
        /// to the current one, so GetCatalogCurBattle reports the stage actually fought, for
        /// example the next stage after a successful retry.
        /// </summary>
        private void PetBattleSequence(System.Collections.Generic.List<RoundBattleSequence> petDataList)
        {
            if (BattleType == 0 )
            {
                m_curBattleID = m_postBattleID;
            }
        }
        /// <summary>
        /// Sums Star over every catalog entry; for example three stages at 3, 2 and 0 stars give 5.
        /// </summary>
        public int GetOpenStarCount()
        {
            int count = 0;
            for (int i = 0; i < m_catalogList.Count; ++i)
            {
                count += m_catalogList[i].Star;
            }
            return count;
        }
        /// <summary>
        /// Starts a PVE battle on the given stage. It sets the current stage first because
        /// PVEBattleAgain reads m_curBattleID.
        /// </summary>
        public bool PVEBattle(int id)
        {
            m_curBattleID = id;    
            return PVEBattleAgain(false);
        }
        /// <summary>
        /// Finds the current stage. When isSucc is true it moves to the stage named by that entry's
        /// next field, then checks power against the chosen stage's CostPower. Example: current 101
        /// with next 102 and isSucc true: m_postBattleID becomes 102 and the cost of 102 is
        /// checked. With too little power a prompt is shown and nothing is sent. Otherwise the
        /// request carries m_postBattleID and BattleType becomes 0.
        /// </summary>
        public bool PVEBattleAgain( bool isSucc)
        {
            m_postBattleID = m_curBattleID;
            for (int i = 0; i < m_catalogList.Count; ++i)
            {
                CatalogInfo info = m_catalogList[i];
                if (info.ID == m_curBattleID)
                {
                    if (isSucc)
                    {
                        for (int j = 0; j < m_catalogList.Count; ++j)
                        {
                            CatalogInfo next = m_catalogList[j];
                            // If no entry matches next, info stays on the current stage and
                            // m_postBattleID keeps the current ID, so the same stage is requested
                            // again.
                            if (next.ID == info.next)
                            {
                                info = next;
                                m_postBattleID = next.ID;                                     
                                break;
                            }
                        }
                    }
                    if (m_power >= info.CostPower)
                        break;
                    else
                    {
                        Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, Locale.TextManager.GetText_S(Locale.TextDef.pet_noPower), null, null, 0, MsgPriority.Low, true, true);
                        return false;
                    }
                }
            }

            U2GS_RequestBattle req = new U2GS_RequestBattle();
            req.m_id = m_postBattleID;
            Networker.Instance.SendMessage(req);
            BattleType = 0;
            return false;
        }
        /// <summary>
        /// Linear lookup by m_curBattleID; returns null when no catalog entry has that ID.
        /// </summary>
        public CatalogInfo GetCatalogCurBattle()
        {
            for (int i = 0; i < m_catalogList.Count; ++i)
            {
                CatalogInfo info = m_catalogList[i];
                if (info.ID == m_curBattleID)
                {
                    return info;
                }
            }
            return null;
        }
        public List<CatalogInfo> CatalogList { get { return m_catalogList; } }
        public List<ushort> MySortList { get { return m_sortList; } }
        public int PowerValue { get { return m_power; }}
        public int RewardValue { get { return m_curRewardLevel; } }
        /// <summary>
        /// Merges server progress into the catalog. Matched entries get their star level and are
        /// marked open. Unknown IDs are ignored, and stages missing from the message keep their
        /// earlier state. The whole list is then broadcast.
        /// </summary>
        private void OnNetMessage(GS2U_UpdateCatalogList msg)
        {
            if (null == msg.m_catalogList)
            {
                return;
            }
            for (int i = 0; i < msg.m_catalogList.Count; i++)
            {
                CatalogNode node = msg.m_catalogList[i];
                for (int j = 0; j < m_catalogList.Count; ++j)
			    {
                    if (m_catalogList[j].ID == node.m_id)
                    {
                        m_catalogList[j].Star = node.m_starLevel;
                        m_catalogList[j].IsOpen = true;
                        break;
                    }
			    }
            }
            Sig.MountAndPet.emit_SynCatalog.Invoke(m_catalogList);
        }
        private void OnNetMessage(GS2U_AckRewardLevel msg)
        {
            m_curRewardLevel = msg.m_rewardLevel;
            Sig.MountAndPet.emit_SynRewardLevel.Invoke(m_curRewardLevel);
        }
        /// <summary>
        /// Copies the server lineup into the five slots and pads with 0. Example: a list of three
        /// pets gives [a, b, c, 0, 0]; pets beyond the fifth are dropped.
        /// </summary>
        private void OnNetMessage(GS2U_AckStandSort msg)
        {
            if (null == msg.m_petList)
            {
                return;
            }
            for (int i = 0; i < m_sortList.Count; i++)
            {
                if (i < msg.m_petList.Count)
                {
                    m_sortList[i] = msg.m_petList[i];
                }
                else
                {
                    m_sortList[i] = 0;
                }
            }
            Sig.MountAndPet.emit_SynStandSort.Invoke(m_sortList);
        }
        private void OnNetMessage(GS2U_UpdatePower msg)
        {
            m_power = msg.m_power;
            Sig.MountAndPet.emit_SynPower.Invoke(m_power);
        }
        private void OnNetMessage(GS2U_BuyPowerInfo msg)
        {
            Sig.MountAndPet.emit_NoticeBuyPower.Invoke(msg);
        }
        private void OnNetMessage(GS2U_PetPveSweepAck msg)
        {
            PetPVECleanPanel.Open(msg);
        }
        #endregion

        #region PVP

        /// <summary>
        /// Marks the next battle as PVP and remembers the city for GetCityCurBattle. It sends the
        /// current owner's role ID from the city list, or 0 when the city is not loaded.
        /// </summary>
        public void PVPBattle(byte id)
        {
            BattleType = 1;
            m_curBattlePVPID = id;
            U2GS_RequestPvpBattle req = new U2GS_RequestPvpBattle();
            req.m_cityID = id;
            req.m_roleID = 0;
            CityInfo cityInfo = GetCityInfoByID(id);
            if (cityInfo != null)
            {
                req.m_roleID = cityInfo.RoleID;
            }
  
            Networker.Instance.SendMessage(req);
        }
        public CityInfo GetCityInfoByID(int ID)
        {
            for (int j = 0; j < m_cityList.Count; ++j)
            {
                CityInfo info = m_cityList[j];
                if (info.ID == ID)
                {
                    return info;
                }
            }
            return null;
        }
        public CityInfo GetCityCurBattle()
        {
            return GetCityInfoByID(m_curBattlePVPID);
        }

        /// <summary>
        /// Full PVP refresh. It calls GetCityList first so the config-built cities exist before
        /// server data is merged into them. CaptureCityCount counts the entries in the message
        /// owned by the local role, including any whose city ID has no local entry.
        /// </summary>
        private void OnNetMessage(GS2U_PvpBattleInfoRes msg)
        {
            Sack = msg.m_reel;
            Point = msg.m_point;
            Sig.MountAndPet.emit_NoticeSackNum.Invoke(Sack);
            List<CityInfo> cityList = GetCityList();
            CaptureCityCount = 0;
            ulong roleID = PelnoTra.LPersistentData.props.GetBaseProp<ulong>(RolebaseAttribute.RoleID);
            for (int i = 0; msg.m_cl != null && i < msg.m_cl.Count; i++)
            {
                PvPCityInfo cityInfo = msg.m_cl[i];
                if (cityInfo.m_roleID == roleID)
                {
                    CaptureCityCount++;
                }
                for (int j = 0; j < cityList.Count; ++j)
                {
                    CityInfo info = cityList[j];
                    if (info.ID == cityInfo.m_cityID)
                    {
                        info.CityTime = cityInfo.m_cityTime;
                        info.RoleID = cityInfo.m_roleID;
                        info.CityHp = cityInfo.m_cityHp;
                        info.CityMax = cityInfo.m_cityMax;
                        info.Force = cityInfo.m_force;
                        info.RoleName = cityInfo.m_roleName;
                        // The pet list is cleared before the null check, so a city whose server
                        // pet list is null ends up with no pets.
                        info.PetList.Clear();
                        if (cityInfo.m_petList == null)
                        {
                            break;
                        }
                        info.PetList.AddRange(cityInfo.m_petList);
                        break;
                    }
                }
            }
            // cityList and m_cityList are the same list, so this broadcasts the merged data.
            Sig.MountAndPet.emit_NoticeCityList.Invoke(m_cityList);
            if (msg.m_bpl != null)
            {
                m_reportList.Clear();
                m_reportList.AddRange(msg.m_bpl);
                // Orders reports by m_time, largest first, matching the insert-at-front rule used
                // for single report updates.
                m_reportList.Sort(delegate(PvpBattleReportInfo x, PvpBattleReportInfo y)
                {                
                    return (int)(y.m_time - x.m_time);
                });
                Sig.MountAndPet.emit_NoticeBattleReport.Invoke(m_reportList);
            }
            // Same fill-and-pad rule as the stand sort handler, applied to the PVP defence lineup.
            if (msg.m_pl != null)
            {
                for (int i = 0; i < PostBattlePetList.Count; i++)
                {
                    if (i < msg.m_pl.Count)
                    {
                        PostBattlePetList[i] = msg.m_pl[i];
                    }
                    else
                    {
                        PostBattlePetList[i] = 0;
                    }
                }
                Sig.MountAndPet.emit_NoticePosition.Invoke();
            }
        }
        /// <summary>
        /// Replaces the defence lineup with the server's saved positions and pads it to five; a
        /// null list leaves the lineup untouched and sends no signal.
        /// </summary>
        private void OnNetMessage(GS2U_PvpPosSaveAck msg)
        {
            if (msg.m_petList != null)
            {
                for (int i = 0; i < PostBattlePetList.Count; i++)
                {
                    if (i < msg.m_petList.Count)
                    {
                        PostBattlePetList[i] = msg.m_petList[i];
                    }
                    else
                    {
                        PostBattlePetList[i] = 0;
                    }
                }
                Sig.MountAndPet.emit_NoticePosition.Invoke();
            }
        }
        /// <summary>
        /// Forwards the result to the result logic before any checks, so that happens even when no
        /// city info is attached. A result code of 0 clears all five defence slots. The named city
        /// is then updated, and captured cities are recounted over the whole local list after the
        /// update.
        /// </summary>
        private void OnNetMessage(GS2U_PvpBattleResult msg)
        {
            Singleton<PetRoundBattleResultLogic>.Instance.OnRecv_PVPResult(msg);
            if (msg.m_pi == null)
            {
                return;
            }
            if (0 == msg.m_res)
            {
                for (int i = 0; i < 5; ++i)
                {
                    PostBattlePetList[i] = 0;
                }
            }
            CaptureCityCount = 0;
            ulong roleID = PelnoTra.LPersistentData.props.GetBaseProp<ulong>(RolebaseAttribute.RoleID);
            CityInfo cityInfo = null;
            for (int i = 0; i < m_cityList.Count; ++i)
            {
                CityInfo info = m_cityList[i];
                if (info.ID == msg.m_pi.m_cityID)
                {
                    info.CityTime = msg.m_pi.m_cityTime;
                    info.RoleID = msg.m_pi.m_roleID;
                    info.CityHp = msg.m_pi.m_cityHp;
                    info.CityMax = msg.m_pi.m_cityMax;
                    info.Force = msg.m_pi.m_force;
                    info.RoleName = msg.m_pi.m_roleName;
                    info.PetList.Clear();
                    if (msg.m_pi.m_petList != null)
                    {
                        info.PetList.AddRange(msg.m_pi.m_petList);
                    }
                    cityInfo = info;
                }
                if (info.RoleID == roleID)
                {
                    CaptureCityCount++;
                }
            }
            // Only signals when the city in the result exists locally; an unknown city ID updates
            // nothing.
            if (cityInfo != null)
            {
                Sig.MountAndPet.emit_NoticeCityOne.Invoke(cityInfo);
            }
        }

        private void OnNetMessage(GS2U_UpdateReel msg)
        {
            Sack = msg.m_reel;
            Sig.MountAndPet.emit_NoticeSackNum.Invoke(Sack);
        }

        private void OnNetMessage(GS2U_PvpBattleUpdateReport msg)
        {
            if (msg == null || msg.m_br == null)
            {
                return;
            }
            // New reports go to the front to keep the list newest first without sorting again.
            m_reportList.Insert(0, msg.m_br);
            Sig.MountAndPet.emit_NoticeBattleReport.Invoke(m_reportList);
        }
        private void OnNetMessage(GS2U_PvpBattleReportTip msg)
        {
            // Goes through the property so the main menu prompt is updated as well.
            IsNewReport = true;
        }
        /// <summary>
        /// Builds the city list from Cfgpet_pvp on the first call and returns the cached list
        /// afterwards. during_base is the petpvp_time value, default 1, times 60. Example:
        /// petpvp_time 1 and a row time of 2 give DuringTime 120.
        /// </summary>
        public List<CityInfo> GetCityList()
        {
            if (m_cityList.Count == 0)
            {
                float during_base = Goods.GoodsValue.GetInt("petpvp_time", 1) * 60;
                foreach (Cfgpet_pvp iter in Cfgpet_pvp.GetAll())
                {
                    CityInfo info = new CityInfo();
                    info.ID = (ushort)iter.id;
                    info.Name = iter.name;
                    info.Level = iter.level;
                    info.Postion.x = iter.petmapx;
                    info.Postion.y = iter.petmapy;
                    info.DuringTime = (int)(iter.time * during_base);
                    info.Icon = iter.res;
                    // Only types 1 to 4 pass with four slots: type 2 writes IncomeTime[1]. A later
                    // city of the same type overwrites the earlier value.
                    if (iter.type <= IncomeTime.Length)
                    {
                        IncomeTime[iter.type - 1] = info.DuringTime;
                    }
                    for (int j = 0; iter.drop_show != null && j < iter.drop_show.Length; ++j)
                    {
                        int[] item = iter.drop_show[j];
                        // Drop entries must be exactly an ID and count pair; any other shape is
                        // skipped.
                        if (item != null && item.Length == 2)
                        {
                            RewardItem reward = new RewardItem();
                            reward.ID = item[0];
                            reward.Count = item[1];
                            info.RewardList.Add(reward);
                        }
                    }
                    if (iter.drop_money != null && iter.drop_money.Length > 0 )
                    {
                        int[] moneyinfo = iter.drop_money[0];
                        if (moneyinfo.Length == 2)
                        {
                            info.RewardOne.ID = moneyinfo[0];
                            info.RewardOne.Count = moneyinfo[1];
                        }
                    }
                    // A positive drop_item replaces any money reward set just above, with a count
                    // of 1.
                    if (iter.drop_item > 0)
                    {
                        info.RewardOne.ID = iter.drop_item;
                        info.RewardOne.Count = 1;
                    }
                    m_cityList.Add(info);
                }
            }
            return m_cityList;
        }

        /// <summary>
        /// The setter also pushes the flag to the main menu prompt for the PetPVE menu, so setting
        /// it to false clears that prompt too.
        /// </summary>
        public bool IsNewReport 
        { 
            get { return m_isNewReport; }
            set
            {
                m_isNewReport = value;
                MainPrompt.SetPrompt(TMenuType.PetPVE, m_isNewReport, 0);
            }
        }
        #endregion
    }

    /// <summary>
    /// Holds one PVE stage: config values from CfgpetWar plus Star and IsOpen, which come from the
    /// server. next holds the ID of the following stage and is used by PVEBattleAgain.
    /// </summary>
    public class CatalogInfo
    {
        public ushort ID;
        public string ChapterName = string.Empty;
        public int Chapter = 0;
        public int Node = 0;
        public int CostPower = 0;
        public int exp = 0;
        public int money = 0;
        public int BattleValue = 0;
        public List<int> MousterList = new List<int>();
        public List<int> MousterIconList = new List<int>();
        public List<int> GiftList = new List<int>();
        public int roundOff = 0;
        public int next = 0;

        public byte Star = 1;
        public bool IsOpen = false;
        public bool isExpand = false;
    }

    /// <summary>
    /// Holds one PVP city: map and reward data from Cfgpet_pvp, plus owner, HP, force and defending
    /// pets overwritten by server messages.
    /// </summary>
    public class CityInfo
    {
        public int ID = 0;
        public string Name = string.Empty;
        public int Level = 0;
        public Vector3 Postion = Vector3.zero;
        public int DuringTime = 0;
        public string Icon = string.Empty;
        public List<RewardItem> RewardList = new List<RewardItem>();
        public RewardItem RewardOne = new RewardItem();
        public int Index = 0;

        public ulong CityTime = 0;
        public ulong RoleID = 0;
        public uint CityHp = 0;
        public uint CityMax = 0;
        public uint Force = 0;
        public string RoleName = string.Empty;
        public Career RoleCareer = Career.Warrior;
        public List<ushort> PetList = new List<ushort>();
    }

    /// <summary>
    /// An item ID and a count, used for city rewards.
    /// </summary>
    public class RewardItem
    {
        public int ID = 0;
        public int Count = 0;
    }
}
