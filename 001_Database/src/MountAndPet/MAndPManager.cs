/*
 * Keeps the client-side state for the player's pets and the pet territory activity, and turns
 * server messages into that state, UI refreshes and game signals. Init builds one MAPNode per
 * displayable Cfgpet row, sorted by quality and ID, and the network handlers registered in
 * Initialize later find those nodes by ID and overwrite them with server data, so the nodes must
 * exist before pet messages are applied. Attribute lists are derived locally by CalcBaseProps from
 * config tables, training values and equipment, except for the pet currently in BattleIn, whose
 * list comes from GS2U_BattlePropList. Territory data is rebuilt as a fixed set of slots from the
 * query reply, patched by later exploit replies, and polled in Update for an expired exploration.
 * The Request methods only send messages; their results come back through the matching handlers.
 */
using System;
using System.Collections.Generic;
using Game;
using UnityEngine;
using Common;
using Database;
using PelnoTra;
using Network;
using Locale;
using Network.Messages;
using Goods;
using Daily;
using Rune;
using PelroTo;

namespace MountAndPet
{
    /// <summary>
    /// A singleton whose state lives between Initialize and Uninitialize; ClearData and
    /// EnterToLoginInitData reset parts of it around a relogin.
    /// </summary>
    public class MAndPManager : Singleton<MAndPManager>
    {
        /// <summary>
        /// One entry per territory slot the player may use, built by the territory query reply with
        /// IDs 1..N in order. It is null until that reply arrives or after ClearData, and Update
        /// treats null as nothing to watch.
        /// </summary>
        public List<PetTerritoryData> territoryDataList;
        /// <summary>
        /// Pets reported by the territory query, sorted by descending force; exploit replies
        /// replace entries with the same pet ID but never add new ones.
        /// </summary>
        public List<PetTerritoryInfo> petTerritoryList;

        public const int PetTerritoryID = 21;//模块ID
        /// <summary>
        /// Set by GS2U_TerritoryExploitEnd_Sync and reset only by ClearData.
        /// </summary>
        public bool petTerritoryComplete; //每日任务—>地图探索完成标示
        /// <summary>
        /// Callback shape used to hand a changed pet node to listeners after skill or level
        /// updates.
        /// </summary>
        public delegate void UpdatePetSkill(MAPNode data);

        /// <summary>
        /// Invoked, when set, by the skill-update and level-up handlers with the changed node; it
        /// is a plain public delegate field, so assigning to it instead of adding replaces every
        /// earlier listener.
        /// </summary>
        public UpdatePetSkill OnUpdatePetSkill;

        /// <summary>
        /// ID of the first territory whose exploration end time has passed, set once by Update.
        /// While it is nonzero Update records no other expiry and CheckViold reports true; Update
        /// resets it to 0 only when territoryDataList is null.
        /// </summary>
        public int ExploitPetlandId;

        /// <summary>
        /// Distinct level values from the territory time table, in table order, built on first read
        /// and cached. An empty table leaves the cache empty, so each read then scans the table
        /// again.
        /// </summary>
        public List<int> LevelInfos
        {
            get
            {
                if (levelInfos.Count <= 0)
                {
                    Cfgpet_territory_time[] CfgpetTerritoryTime = Cfgpet_territory_time.GetAll();
                    for (int i = 0; i < CfgpetTerritoryTime.Length; i++)
                    {
                        if (!levelInfos.Contains(CfgpetTerritoryTime[i].level))
                        {
                            levelInfos.Add(CfgpetTerritoryTime[i].level);
                        }
                    }
                }
                return levelInfos;
            }
        }
        public bool GetItemVFXUpdate(int itemid)
        {
            List<MAPNode> petList = Singleton<MAndPManager>.Instance.MAPetList;
            bool IsVFX = false;
            // Only pets not yet lit are checked. need_fragment holds the fragment item ID at index
            // 0 and the required count at index 1, as it is read here and in GetSortPet.
            for (int i = 0; i < petList.Count; i++)
            {
                if (!petList[i].IsLight)
                {
                    var m_Pet = Cfgpet.Get(petList[i].ID);
                    if (m_Pet == null)
                        continue;
                    if (m_Pet.need_fragment == null)
                        continue;
                    if (itemid == m_Pet.need_fragment[0])
                    {
                        // Example: need_fragment {4001, 30} with 30 of item 4001 in the bag gives
                        // true; with 29 the search moves on to the other pets.
                        if (BackpackInfoManager.GetItemNum(0, itemid) >= m_Pet.need_fragment[1])
                        {
                            IsVFX = true;
                            break;
                        }
                        continue;
                    }
                    else continue;
                }
            }
            return IsVFX;
        }
        public bool GetItemIsLight(int itemid)
        {
            // The item's useParam2 is taken as a fragment item ID and held as a float, then
            // compared against each pet's need_fragment[0].
            Cfgitem itemall = Cfgitem.GetFromDict(itemid);
            bool re = false;
            float isLightID = 0;
            if (!string.IsNullOrEmpty(itemall.useParam2.ToString()))
            {
                isLightID = itemall.useParam2;
            }
            List<MAPNode> petList = Singleton<MAndPManager>.Instance.MAPetList;
            for (int i = 0; i < petList.Count; i++)
            {
                Cfgpet nPet = Cfgpet.Get(petList[i].ID);
                if (nPet == null)
                    continue;
                if (nPet.need_fragment == null)
                    continue;
                // Returns true on the first pet using that fragment that is already lit; a
                // matching but unlit pet does not stop the search, so a later lit pet with the
                // same fragment still counts.
                if (isLightID == nPet.need_fragment[0])
                {
                    if (petList[i].IsLight)
                    {
                        re = true;
                        break;
                    }
                    continue;
                }
                else continue;

            }
            return re;
        }


        /// <summary>
        /// Same lazy caching as LevelInfos, over the time column of the same table.
        /// </summary>
        public List<int> TimeInfos
        {
            get
            {
                if (timeInfos.Count <= 0)
                {
                    Cfgpet_territory_time[] CfgpetTerritoryTime = Cfgpet_territory_time.GetAll();
                    for (int i = 0; i < CfgpetTerritoryTime.Length; i++)
                    {
                        if (!timeInfos.Contains(CfgpetTerritoryTime[i].time))
                        {
                            timeInfos.Add(CfgpetTerritoryTime[i].time);
                        }
                    }
                }
                return timeInfos;
            }
        }

        /// <summary>
        /// Scans the whole table without stopping, so when several rows share this time and level
        /// the last one wins; null when none match.
        /// </summary>
        public Cfgpet_territory_time GetTimeAndLevel(int time, int level)
        {
            Cfgpet_territory_time cfgpetTerritoryTime = null;
            Cfgpet_territory_time[] Time = Cfgpet_territory_time.GetAll();
            for (int i = 0; i < Time.Length; i++)
            {
                if (Time[i].time == time && Time[i].level == level)
                {
                    cfgpetTerritoryTime = Time[i];
                }
            }
            return cfgpetTerritoryTime;
        }

        /// <summary>
        /// Returns the last row with this level regardless of its time, or null.
        /// </summary>
        public Cfgpet_territory_time GetLevel(int level)
        {
            Cfgpet_territory_time cfgpetTerritoryTime = null;
            Cfgpet_territory_time[] Time = Cfgpet_territory_time.GetAll();
            for (int i = 0; i < Time.Length; i++)
            {
                if (Time[i].level == level)
                {
                    cfgpetTerritoryTime = Time[i];
                }
            }
            return cfgpetTerritoryTime;
        }

        /// <summary>
        /// Subscribes to attribute changes and registers every server message this manager handles,
        /// then builds the pet list. Uninitialize removes the same subscription and disposes the
        /// registration, so the two calls must stay paired.
        /// </summary>
        public override void Initialize()
        {
            Game.Sig.property.slot_AttributeChange_int += OnLevelChange;
            m_msgReg = new NetMessageReg(
                    NetMessageReg.Bind<GS2U_PetInfoList>(OnNetMessage),
                    NetMessageReg.Bind<GS2U_PetBaseInfo>(OnNetMessage),
                    NetMessageReg.Bind<GS2U_DeletePet>(OnNetMessage),
                    NetMessageReg.Bind<GS2U_BattlePropList>(OnNetMessage),
                    NetMessageReg.Bind<GS2U_UpStartPetResult>(OnNetMessage),
                    NetMessageReg.Bind<GS2U_RawPetResult>(OnNetMessage),
                    NetMessageReg.Bind<GS2U_PetSkillCastResult>(OnNetMessage),
                    NetMessageReg.Bind<PetSkillReplace>(OnNetMessage),
                    NetMessageReg.Bind<GS2U_PetEquipInfoList>(OnNetMessage),
                    NetMessageReg.Bind<PetReName>(OnNetMessage),
                    NetMessageReg.Bind<GS2U_PetStrAck>(OnNetMessage),
                    NetMessageReg.Bind<GS2U_UpdatePetStatus>(OnNetMessage),
                    NetMessageReg.Bind<GS2U_PetAddAttaRes>(OnNetMessage),
                    NetMessageReg.Bind<GS2U_PetAttaSaveRes>(OnNetMessage),
                    NetMessageReg.Bind<GS2U_PetFairyInfo>(OnNetMessage),
                    NetMessageReg.Bind<GS2U_UsePetSkillBook>(OnNetMessage),
                    NetMessageReg.Bind<GS2U_QueryTerritoryInfo_Ack>(OnNetMessage),
                    NetMessageReg.Bind<GS2U_QueryTerritoryHistory_Ack>(OnNetMessage),
                    NetMessageReg.Bind<GS2U_TerritoryExploit_Ack>(OnNetMessage),
                    NetMessageReg.Bind<GS2U_FindTerritory_Ack>(OnNetMessage),
                    NetMessageReg.Bind<GS2U_TerritoryPlunder_Ack>(OnNetMessage),
                    NetMessageReg.Bind<GS2U_TerritoryVigor_Ack>(OnNetMessage),
                    NetMessageReg.Bind<GS2U_TerritoryExploitEnd_Sync>(OnNetMessage),
                    NetMessageReg.Bind<GS2U_FindTerritoryFailed_Ack>(OnNetMessage),
                    NetMessageReg.Bind<GS2U_TerritoryBattle_Tick_Sync>(OnNetMessage),
                    NetMessageReg.Bind<GS2U_PetAssistInit>(OnNetMessage),
                    NetMessageReg.Bind<GS2U_PetAssistUpdateSlot>(OnNetMessage),
                    NetMessageReg.Bind<GS2U_UpdatePetSkill>(OnNetMessage),
                    NetMessageReg.Bind<GS2U_ResetPetAck>(OnNetMessage),
                    NetMessageReg.Bind<GS2U_PetLevelUp>(OnNetMessage),
                    NetMessageReg.Bind<GS2U_AddTempPet>(OnNetMessage),
                    NetMessageReg.Bind<GS2U_PetLvlChange>(OnNetMessage));
            // Init fills m_mapetList with one node per displayable pet; the pet handlers below
            // update those nodes by ID and skip IDs with no node.
            Init();
        }

        private void OnNetMessage(GS2U_PetAssistInit msg)
        {
            // Rebuilds the slot-to-pet map from scratch; with a null list the map stays empty. A
            // slot repeated in the list keeps its first pet ID.
            petAssistInfoMap.Clear();
            if (msg.m_infoList == null) { return; }
            for (int i = 0; i < msg.m_infoList.Count; i++)
            {
                if (!petAssistInfoMap.ContainsKey(msg.m_infoList[i].m_slot))
                {
                    petAssistInfoMap.Add(msg.m_infoList[i].m_slot, msg.m_infoList[i].m_petID);
                }
            }
        }

        /// <summary>
        /// Inserts or overwrites one slot; a pet ID of 0 in a slot is what GetIdleSlot treats as
        /// free.
        /// </summary>
        private void OnNetMessage(GS2U_PetAssistUpdateSlot msg)
        {
            if (petAssistInfoMap.ContainsKey(msg.m_slot))
            {
                petAssistInfoMap[msg.m_slot] = msg.m_petID;
            }
            else
            {
                petAssistInfoMap.Add(msg.m_slot, msg.m_petID);
            }
            // The assist list is redrawn only when the pet panel and its assist sub-panel are both
            // open.
            RidePetPanel pe = UIManager.Instance.FindUISceneByType<RidePetPanel>();

            if (pe != null && pe.ridePetAssistPanel != null)
                pe.ridePetAssistPanel.UpdateAssistPetList();
        }

        /// <summary>
        /// Replaces the matching skill entry with the server's object, keeping its position in the
        /// list; the pet is found with GetInfoByID and is expected to be in the list.
        /// </summary>
        private void OnNetMessage(GS2U_UpdatePetSkill msg)
        {
            if (msg == null) { return; }
            MAPNode nd = GetInfoByID(msg.m_petID);
            for (int i = 0; i < nd.SkillList.Count; i++)
            {
                if (nd.SkillList[i].m_petSkillId == msg.m_skillInfo.m_petSkillId)
                {
                    nd.SkillList[i] = msg.m_skillInfo;
                    break;
                }
            }
            if (OnUpdatePetSkill != null)
            {
                OnUpdatePetSkill.Invoke(nd);
            }
        }

        /// <summary>
        /// Changes no stored data; it only prompts and redraws the info panel when that panel is
        /// open, using the name its recycle sub-panel shows.
        /// </summary>
        private void OnNetMessage(GS2U_ResetPetAck msg)
        {
            if (msg == null) { return; }
            RidePetInfoPanel pd = UIManager.Instance.FindUISceneByType<RidePetInfoPanel>();
            if (pd)
            {
                string content = string.Format(TextManager.GetText_S(TextDef.pet_recycle_14), pd.m_infoPanel.recyclePanel.PetName);
                Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, content, null, null, 0, MsgPriority.Low, true);
                //刷新界面
                pd.m_infoPanel.UpdataUI(GetInfoByID(msg.m_petID));
                //刷新属性
                pd.m_infoPanel.ReShowAttri();
            }
        }

        /// <summary>
        /// The level-up effect is decided before the stored level is overwritten: a server level of
        /// 12 against a stored 11 plays it, while an equal or lower level does not.
        /// </summary>
        private void OnNetMessage(GS2U_PetLevelUp msg)
        {
            if (msg == null) { return; }

            MAPNode temp = GetInfoByID(msg.m_petID);
            RidePetInfoPanel rPet = UIManager.Instance.FindUISceneByType<RidePetInfoPanel>();
            if (rPet != null && rPet.m_infoPanel != null && msg.m_petLevel > temp.level)
            {
                rPet.m_infoPanel.ShowLevelUpVfx();
            }
            temp.level = msg.m_petLevel;
            temp.exp = msg.m_petExp;
            if (OnUpdatePetSkill != null)
            {
                OnUpdatePetSkill.Invoke(temp);
            }

        }


        /// <summary>
        /// Updates the pet entity in the active scene, found by its entity code, rather than the
        /// node in the pet list.
        /// </summary>
        private void OnNetMessage(GS2U_PetLvlChange msg)
        {
            if (msg == null) { return; }
            var scene = WorldState.activeScene;
            if (scene != null)
            {
                Pet pet = scene.Find<Pet>(msg.m_code);
                if (pet != null)
                {
                    pet.props.SetBaseProp(RolebaseAttribute.Level, (int)msg.m_level);
                }
            }
        }

        /// <summary>
        /// 领取临时宠物结果
        /// </summary>
        private void OnNetMessage(GS2U_AddTempPet msg)
        {
            // The setting is a jagged array that needs at least three rows, with row 0 holding at
            // least three entries: row 0 gives the first ID of the pair and, at index 2, the pet
            // ID compared below, and row 2 gives the second ID of the pair.
            int[][] taskIDArry = Cfgglobalsetup.GetIntArray_2d("temporary_pet_taskid");
            int[] idArry = new int[2];
            idArry[0] = taskIDArry[0][0];
            idArry[1] = taskIDArry[2][0];

            // Only the pet ID named by the setting opens the panel and puts the local system pet
            // into active attack state; any other pet ID leaves everything unchanged.
            if (msg.m_petID == taskIDArry[0][2])
            {//提示领取宠物成功
                ShowPetPanel.Open(taskIDArry[0][2], idArry);
                LocalPlayer lp = GameUtil.GetLocalPlayer();
                if (lp != null)
                {
                    Pet sPet = lp.FindSystemPet();
                    if (sPet != null)
                    {
                        sPet.props.petAttackState = PetState.Active;
                    }
                }
            }
        }

        /// <summary>
        /// 发送宠物技能
        /// </summary>
        public void RequestPetSkill(ushort opType, ushort petID, ushort skillID)
        {
            // Sends the operation only; this manager changes no state until a reply arrives
            // through its handlers.
            U2GS_PetSkillOperate msg = new U2GS_PetSkillOperate();
            msg.m_operationType = opType;
            msg.m_petID = petID;
            msg.m_petSkillId = skillID;
            Networker.Instance.SendMessage(msg);
        }
        /// <summary>
        /// 获取宠物的状态
        /// </summary>
        /// <returns>按键高亮底图</returns>
        public string GetBtnStateIconByStatus(TState state)
        {
            // BattleIn and BattleOut share the fight icon, and any state not listed falls back to
            // the same icon.
            switch (state)
            {
                case TState.Rest: return "PetSign_rest_btn";
                case TState.BattleOut: return "PetSign_fight_btn";
                case TState.BattleIn: return "PetSign_fight_btn";
                case TState.Assist: return "PetSign_help_btn";
            }
            return "PetSign_fight_btn";
        }

        /// <summary>
        /// 协助上阵宠物brief信息
        /// </summary>
        public Dictionary<int, int> petAssistInfoMap = new Dictionary<int, int>();//slotID->petID

        /// <summary>
        /// 通过传参的宠物类型在宠物信息表中找到slot
        /// </summary>
        public int GetSlotByPetID(int id)
        {
            // Returns the first slot holding this pet ID in dictionary enumeration order, or 0
            // when none does; 0 is outside the range 1 to 5 that GetIdleSlot scans.
            int slot = 0;
            foreach (KeyValuePair<int, int> petInfo in petAssistInfoMap)
            {
                if (petInfo.Value == id)
                {
                    slot = petInfo.Key;
                    break;
                }
            }
            return slot;
        }
        /// <summary>
        /// 第一个空闲宠物栏
        /// </summary>
        public int GetIdleSlot()
        {
            // Checks slots 1 through 5 in order; a slot is idle only when the server has reported
            // it and it holds pet ID 0. Example: map {1:7, 2:0, 3:0} returns 2, while an empty map
            // or five occupied slots return -1.
            int count = -1;
            for (int i = 1; i <= 5; i++)
            {
                if (!petAssistInfoMap.ContainsKey(i)) { continue; }
                if (petAssistInfoMap[i] == 0)
                {
                    count = i;
                    break;
                }
            }
            return count;
        }
        /// <summary>
        /// 重新登录
        /// </summary>
        public void EnterToLoginInitData()
        {
            // Rebuilding through Init resets every pet node to config defaults and clears the
            // current battle pet and cast result; server messages after login fill them again.
            Init();
        }

        /// <summary>
        /// 清空骑宠相关数据
        /// </summary>
        public void ClearData()
        {
            // Drops territory, equipment and pending-switch state and empties the pet list, which
            // stays empty until Init runs again. EquipList rebuilds a default equipment list on
            // its next read. petAssistInfoMap is left as it is until the next GS2U_PetAssistInit
            // clears it.
            petTerritoryList = null;
            territoryDataList = null;
            petTerritoryComplete = false;
            m_curBattleInfo = null;
            m_castResult = null;
            m_mapetList.Clear();
            m_equipList = null;
            m_tempSwitch = null;
        }

        public override void Uninitialize()
        {
            // Removes the handler that Initialize added, so attribute changes stop reaching this
            // manager.
            Game.Sig.property.slot_AttributeChange_int -= OnLevelChange;
            if (m_msgReg != null)
            {
                m_msgReg.Dispose();
                m_msgReg = null;
            }
            m_castResult = null;
            m_curBattleInfo = null;
            m_mapetList.Clear();
        }

        /// <summary>
        /// 查询单个坐骑信息
        /// </summary>
        /// <param name="id">坐骑forte编号</param>
        /// <returns>返回坐骑信息</returns>
        public MAPNode GetInfoByID(ushort id)
        {
            // Linear search; null when the ID is not in the list, which includes configured pets
            // whose petpanelDisplay is 0.
            for (int i = 0; i < m_mapetList.Count; i++)
            {
                MAPNode info = m_mapetList[i];
                if (info.ID == id) { return info; }
            }
            return null;
        }

        /// <summary>
        /// Returns null if the pet is unknown, has no skill list yet, or lacks that skill ID.
        /// </summary>
        public PetSkillBaseInfo GetPetSkillInfo(ushort petId, uint skillId)
        {
            PetSkillBaseInfo info = null;
            MAPNode petInfo = GetInfoByID(petId);
            if (petInfo != null && petInfo.SkillList != null)
            {
                for (int i = 0; i < petInfo.SkillList.Count; i++)
                {
                    if (petInfo.SkillList[i].m_petSkillId == skillId)
                    {
                        info = petInfo.SkillList[i];
                        break;
                    }
                }
            }
            return info;
        }

        /// <summary>
        /// 获取宠物的血量最大值
        /// </summary>
        public float GetMaxHpByID(ushort petID)
        {
            // 0 is returned both for an unknown pet and for one whose attribute list has no Maxhp
            // entry.
            float value = 0;
            for (int i = 0; i < m_mapetList.Count; i++)
            {
                var item = m_mapetList[i];
                if (item.ID == petID)
                {
                    // An empty attribute list is filled on demand, so the first read for a pet
                    // computes its stats from config.
                    if (item.AttributeList.Count == 0)
                    {
                        CalcBaseProps(item.AttributeList, item.ID, item.Quality, item.Star, item.reBorn);
                    }

                    for (int j = 0; j < item.AttributeList.Count; j++)
                    {
                        if (item.AttributeList[j].key == (int)AllBattleProp.Maxhp)
                        {
                            value = item.AttributeList[j].value;
                            break;
                        }
                    }
                    break;
                }
            }
            return value;
        }
        /// <summary>
        /// 宠物是否处于沉睡状态
        /// </summary>
        public bool IsBattlePetSleep(out Pet sysPet)
        {
            // sysPet stays null unless the active scene, its local player and that player's system
            // pet all exist, and only then can the result be true.
            sysPet = null;
            Scene scene = WorldState.activeScene;
            if (scene != null)
            {
                LocalPlayer lp = scene.GetLocalPlayer();
                if (lp != null)
                {
                    Pet pet = lp.FindSystemPet();
                    if (pet != null)
                    {
                        sysPet = pet;
                        return pet.isSleep;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// A sleeping battle pet blocks the switch with a prompt, and no request is sent.
        /// </summary>
        public void SwitchPet(ushort toID)
        {
            Pet pet;
            if (IsBattlePetSleep(out pet))
            {
                string tip = TextManager.GetText_S(TextDef.pet_sleep_can_not_switch);
                Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, tip);
                return;
            }
            PetSwitch msg = new PetSwitch();
            msg.m_petId = toID;
            Networker.Instance.SendMessage(msg);
            LocalPlayer lp = GameUtil.GetLocalPlayer();
            if (lp != null)
            {
                // Writes 1 under a key built from the role ID, so each role on the device keeps
                // its own value.
                PlayerPrefs.SetInt("PetState" + lp.GetProp_RoleID(), 1);
            }
        }

        /// <summary>
        /// Counts lit pets; a special pet counts only while its remaining time keeps it lit.
        /// </summary>
        public int GetActivityCount()
        {
            int count = 0;
            for (int i = 0; i < m_mapetList.Count; i++)
            {
                if (m_mapetList[i].IsLight) { count += 1; }
            }
            return count;
        }

        private void Init()
        {
            // Six rank labels read from localized text each time Init runs.
            MAPTypeName = new string[] { TextManager.GetText_S(TextDef.common_MAndPManager_PetRank1), TextManager.GetText_S(TextDef.common_MAndPManager_PetRank2), TextManager.GetText_S(TextDef.common_MAndPManager_PetRank3), 
                                         TextManager.GetText_S(TextDef.common_MAndPManager_PetRank4), TextManager.GetText_S(TextDef.common_MAndPManager_PetRank5), TextManager.GetText_S(TextDef.common_MAndPManager_PetRank6)};
            m_castResult = null;
            m_curBattleInfo = null;
            m_mapetList.Clear();
            // Pets with petpanelDisplay 0 get no node, so any lookup by their ID finds nothing.
            Cfgpet[] allinfo = Cfgpet.GetAll();
            foreach (var item in allinfo)
            {
                if (item.petpanelDisplay == 0)
                    continue;
                var temp = new MAPNode();
                temp.ID = (ushort)item.PetID;
                temp.Name = item.PetName;
                temp.Icon = item.PetHeadIco;
                temp.UIModelPath = item.PetModelID;
                temp.UIModelScale = item.UIModelScale;
                temp.Quality = (byte)item.Petquality;
                temp.Descrip = item.PetInfo;
                temp.GetDes = item.PutoutInfo;
                temp.Speed = item.MountSpeed;
                // Every node starts unlit, at level 1 with zero exp and zero time; owned pets are
                // lit later by the pet list or base-info messages.
                temp.IsLight = false;
                temp.StrongRate = item.strongervalue;
                temp.Time = 0;
                // A positive config time marks the pet as special: its lit state then follows its
                // remaining time, not just ownership.
                temp.IsSpecial = item.time > 0;
                temp.ConvertRate = item.PetToMaster;
                // temp is added to m_mapetList only further down, and GetCalcPetBattle reads the
                // node from that list by ID, so this value depends on what that lookup finds at
                // this point.
                temp.BattleValue = GetCalcPetBattle((ushort)item.PetID, (byte)item.Petquality, temp.Star, temp.reBorn);
                temp.level = 1;
                temp.exp = 0;

                // One training entry per stronger ID that exists in Cfgpet_stronger. The ID
                // doubles as the attribute key that GetAddProps matches, so it is cast to byte and
                // has to fit in one.
                var stronger = item.stronger;
                if (stronger != null)
                {
                    for (int i = 0; i < stronger.Length; i++)
                    {
                        int strongerID = stronger[i];
                        Cfgpet_stronger strongerInfo = Cfgpet_stronger.Get(strongerID);
                        if (strongerInfo != null)
                        {
                            UpPropsNode upProp = new UpPropsNode();
                            upProp.Key = (byte)strongerID;
                            upProp.MaxValue = (float)strongerInfo.maxvalue;
                            upProp.MaxBattleValue = strongerInfo.battlepower;
                            temp.UpPropsList.Add(upProp);
                        }
                    }
                }

                m_mapetList.Add(temp);
            }
            // 排序
            m_mapetList.Sort((x, y) =>
            {
                // Ascending quality, then ascending ID. Example: (quality 2, ID 30), (quality 1,
                // ID 50) and (quality 2, ID 10) end up in the order ID 50, 10, 30.
                if (x.Quality != y.Quality)
                {
                    return x.Quality - y.Quality;
                }
                return x.ID - y.ID;
            });


            // Config values replace the field defaults of 10 and are truncated to a byte.
            MaxRebornLevel = (byte)Cfgglobalsetup.GetInt("maxreborn");
            MaxStarLevel = (byte)Cfgglobalsetup.GetInt("maxenchance");
        }

        /// <summary>
        /// Called with the frame time; it only watches for the first exploring territory whose end
        /// time has passed.
        /// </summary>
        public void Update(float deltaTime)
        {
            if (territoryDataList != null)
            {
                for (int i = 0; i < territoryDataList.Count; i++)
                {
                    if (territoryDataList[i].isExploit)
                    {
                        // The end time minus the current time is computed in unsigned arithmetic
                        // and then read as an int, so a past end time gives a negative number
                        // instead of a huge positive one. Example: end 1000 and now 1005 wrap to
                        // 4294967291, which reads as -5 and counts as finished.
                        if ((int)(territoryDataList[i].info.m_timeEnd - (uint)GameTime.GetCurTime) <= 0)
                        {
                            // Only the first expiry is recorded and flagged for the red point; the
                            // return ends the scan, and while an ID is recorded later expiries are
                            // passed over.
                            if (ExploitPetlandId == 0)
                            {
                                ExploitPetlandId = (int)territoryDataList[i].info.m_territoryID;
                                Singleton<RedPointManager>.Instance.MarkRedPointChange(RedPointType.PetLand);
                                return;
                            }
                        }
                    }
                }
            }
            else ExploitPetlandId = 0;
        }

        /// <summary>
        /// True while Update has recorded a finished exploration.
        /// </summary>
        public bool CheckViold()
        {
            if (ExploitPetlandId > 0)
            {
                return true;
            }
            else return false;

        }

        /// <summary>
        /// Records for each new skill the time its cooldown notionally started: now minus the part
        /// already elapsed. Example: now 50000, cooldown 10000 and 4000 remaining give 50000 - 6000
        /// = 44000, so now minus start reads 6000 elapsed and 4000 left. Skill IDs already stored
        /// keep their value, and skills with no prototype get no entry.
        /// </summary>
        private void InitSkillCd(PetBaseInfo info, MAPNode temp)
        {
            if (info != null && temp != null && info.m_skillList != null)
            {
                if (temp.skillCD == null)
                {
                    temp.skillCD = new Dictionary<uint, double>();
                }
                double sysTime = GameTime.GetNowTimeMillisecond();
                for (int i = 0; i < info.m_skillList.Count; i++)
                {
                    var skill = info.m_skillList[i];
                    if (!temp.skillCD.ContainsKey((uint)skill.m_petSkillId))
                    {
                        var pro = Singleton<SkillManager>.Instance.GetSkillProto(skill.m_petSkillId);
                        if (pro != null)
                        {
                            temp.skillCD.Add((uint)skill.m_petSkillId, sysTime - (pro.m_cd - skill.m_petSkillCd));
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Applies the owned-pet list from the server onto the config-built nodes; server entries
        /// whose ID has no node are skipped. Attribute lists are not recomputed here.
        /// </summary>
        private void OnNetMessage(GS2U_PetInfoList msg)
        {
            if (msg.m_petInfoList == null) { return; }
            for (int i = 0; i < msg.m_petInfoList.Count; i++)
            {
                var info = msg.m_petInfoList[i];
                var cfg = Cfgpet.Get(info.m_petID);

                info.m_petName = info.m_petName == cfg.PetName ? cfg.PetName : info.m_petName;

                for (int j = 0; j < m_mapetList.Count; j++)
                {
                    var temp = m_mapetList[j];
                    if (info.m_petID == temp.ID)
                    {
                        temp.updatePropCount = info.m_upCount;
                        temp.reBorn = info.m_petRaw;
                        // The compound assignment adds one to the message's own star field and
                        // stores that result, so the node's Star is the server value plus one and
                        // the message is changed as well.
                        temp.Star = info.m_petStar += 1;
                        temp.Name = info.m_petName;
                        temp.IsLight = true;
                        temp.Status = (TState)info.m_status;
                        temp.SkillList = info.m_skillList;
                        temp.Time = info.m_petTime;
                        temp.BattleValue = (int)info.m_petForce;
                        temp.level = info.m_petLevel;
                        temp.exp = info.m_petExp;
                        // A special pet is lit only while the server reports a nonzero time.
                        if (temp.IsSpecial)
                        {
                            temp.IsLight = temp.Time != 0;
                        }

                        temp.SetUpProps(info.m_petProps);
                        InitSkillCd(info, temp);
                        // Any status at or above BattleIn makes this the current battle pet; with
                        // several such entries the last one processed wins.
                        if (temp.Status >= TState.BattleIn)
                        {
                            m_curBattleInfo = temp;
                            Game.Sig.MountAndPet.emit_ChangePet(temp);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Single-pet update that also spots a newly obtained pet: if the node was unlit before
        /// this message, isNewGetPet is set and the rebirth red point is flagged. It stops at the
        /// first matching node.
        /// </summary>
        private void OnNetMessage(GS2U_PetBaseInfo msg)
        {
            for (int i = 0; i < m_mapetList.Count; i++)
            {
                var temp = m_mapetList[i];
                if (temp.ID == msg.m_info.m_petID)
                {
                    temp.updatePropCount = msg.m_info.m_upCount;
                    temp.reBorn = msg.m_info.m_petRaw;
                    temp.Star = msg.m_info.m_petStar += 1;
                    var cfg = Cfgpet.Get(msg.m_info.m_petID);

                    temp.Name = temp.Name == cfg.PetName ? cfg.PetName : temp.Name;
                    temp.isNewGetPet = !temp.IsLight;
                    if (temp.isNewGetPet)
                    {
                        Singleton<RedPointManager>.Instance.MarkRedPointChange(RedPointType.PetRebron);
                    }
                    temp.IsLight = true;
                    temp.Status = (TState)msg.m_info.m_status;
                    temp.SkillList = msg.m_info.m_skillList;
                    temp.Time = msg.m_info.m_petTime;
                    temp.BattleValue = (int)msg.m_info.m_petForce;
                    temp.level = msg.m_info.m_petLevel;
                    temp.exp = msg.m_info.m_petExp;
                    if (temp.IsSpecial)
                    {
                        temp.IsLight = temp.Time != 0;
                    }

                    temp.SetUpProps(msg.m_info.m_petProps);
                    // Recomputes unless this pet is the current one and is in battle, whose stats
                    // come from the server list.
                    if (CurBattleInfo == null || CurBattleInfo.ID != temp.ID || CurBattleInfo.Status != TState.BattleIn)
                    {
                        temp.AttributeList.Clear();
                        CalcBaseProps(temp.AttributeList, temp.ID, temp.Quality, temp.Star, temp.reBorn);
                    }

                    // Listeners receive the node after its stats are refreshed.
                    Game.Sig.MountAndPet.emit_OnUpdateOne(temp);

                    return;
                }
            }
        }


        /// <summary>
        /// Acts only when the main panel's other-head frame shows a pet whose host is the local
        /// player. If that pet's ID differs from the given one, the frame switches to the scene pet
        /// with the given ID when one exists; if it matches, the frame is cleared.
        /// </summary>
        private void UpdateOtherHeadPanel(int id)
        {
            MainPanel mainPanel = UIManager.Instance.FindUISceneByType<MainPanel>();
            if (mainPanel != null && mainPanel.M_OtherHead != null && mainPanel.M_OtherHead.M_Character != null && mainPanel.M_OtherHead.M_Character is Pet)
            {
                Pet madeViewCharacter = mainPanel.M_OtherHead.M_Character as Pet;
                if (madeViewCharacter == null)
                {
                    return;
                }
                if (madeViewCharacter.hostCode != LPersistentData.props.GetBaseProp<ulong>(RolebaseAttribute.Code))
                {
                    return;
                }
                if (madeViewCharacter.id != id)
                {
                    var list = WorldState.activeScene.entities.listPet;
                    if (list != null)
                    {
                        for (int i = 0; i < list.Count; i++)
                        {
                            if (list[i].id == id)
                            {
                                mainPanel.M_OtherHead.SetRole(list[i]);
                                break;
                            }
                        }
                    }
                }
                else
                {
                    mainPanel.M_OtherHead.SetRole(null);
                }
            }
        }

        /// <summary>
        /// Removes the pet's entity from the active scene first, then resets its node to config
        /// values, unlit and resting, so it stays in the list as an unowned pet.
        /// </summary>
        private void OnNetMessage(GS2U_DeletePet msg)
        {
            if (WorldState.activeScene != null)
            {
                var list = WorldState.activeScene.entities.listPet;
                if (list != null)
                {
                    for (int i = 0; i < list.Count; i++)
                    {
                        if (list[i].id == msg.m_petID)
                        {
                            WorldState.activeScene.entities.Remove(list[i].code);
                            break;
                        }
                    }
                }
            }
            for (int i = 0; i < m_mapetList.Count; i++)
            {
                var temp = m_mapetList[i];
                if (temp.ID == msg.m_petID)
                {
                    // Star and reBorn keep their current values here, and the battle value below
                    // is computed with them.
                    Cfgpet info = Cfgpet.Get(temp.ID);
                    temp.ID = (ushort)info.PetID;
                    temp.Name = info.PetName;
                    temp.Icon = info.PetHeadIco;
                    temp.UIModelPath = info.PetModelID;
                    temp.UIModelScale = info.UIModelScale;
                    temp.Quality = (byte)info.Petquality;
                    temp.Descrip = info.PetInfo;
                    temp.GetDes = info.PutoutInfo;
                    temp.Speed = info.MountSpeed;
                    temp.Status = TState.Rest;
                    temp.IsLight = false;
                    temp.StrongRate = info.strongervalue;
                    temp.Time = 0;
                    temp.IsSpecial = info.time > 0;
                    temp.ConvertRate = info.PetToMaster;
                    temp.BattleValue = GetCalcPetBattle((ushort)info.PetID, (byte)info.Petquality, temp.Star, temp.reBorn);
                    temp.level = 1;
                    temp.exp = 0;
                    var stronger = info.stronger;
                    if (stronger != null)
                    {
                        for (int ii = 0; ii < stronger.Length; ii++)
                        {
                            int strongerID = stronger[ii];
                            Cfgpet_stronger strongerInfo = Cfgpet_stronger.Get(strongerID);
                            if (strongerInfo != null)
                            {
                                UpPropsNode upProp = new UpPropsNode();
                                upProp.Key = (byte)strongerID;
                                upProp.MaxValue = (float)strongerInfo.maxvalue;
                                upProp.MaxBattleValue = strongerInfo.battlepower;
                                temp.UpPropsList.Add(upProp);
                            }
                        }
                    }

                    // 触发宠物发生改变的通知函数
                    Game.Sig.MountAndPet.emit_OnUpdateOne(temp);
                    break;
                }
            }
        }

        /// <summary>
        /// Only the stored name changes; the signal lets open panels redraw.
        /// </summary>
        private void OnNetMessage(PetReName msg)
        {
            for (int i = 0; i < m_mapetList.Count; i++)
            {
                var temp = m_mapetList[i];
                if (temp.ID == msg.m_petID)
                {
                    temp.Name = msg.m_name;
                    // 触发宠物发生改变的通知函数
                    Game.Sig.MountAndPet.emit_OnUpdateOne(temp);
                    break;
                }
            }
        }

        /// <summary>
        /// Writes each node's position in the given list into its Index, so after GetSortPet the
        /// Index matches display order.
        /// </summary>
        public void ResetPetIndex(List<MAPNode> list)
        {
            for (int i = 0; i < list.Count; i++)
            {
                list[i].Index = i;
            }
        }

        /// <summary>
        /// Splits pets into four groups, tested in this order: unlit pets with enough fragments to
        /// unlock and a count above zero, pets at BattleOut or above, other lit pets, and the rest.
        /// The result is the groups joined in that order, reusing the first list.
        /// </summary>
        public List<MAPNode> GetSortPet()
        {
            List<MAPNode> lighList = new List<MAPNode>();
            List<MAPNode> unLighList = new List<MAPNode>();
            List<MAPNode> unLockList = new List<MAPNode>();
            List<MAPNode> stateList = new List<MAPNode>();
            foreach (var item in MAPetList)
            {
                var nPet = Cfgpet.Get(item.ID);
                int PetID = nPet.need_fragment[0];
                int Num = nPet.need_fragment[1];

                // Example: a locked pet needing 50 fragments with 60 in the bag goes into the
                // first group, ahead of the battle pet; with 40 it falls to the last group.
                if (BackpackInfoManager.GetItemNum(0, PetID) >= Num
                    && Num > 0 && !item.IsLight)
                {
                    lighList.Add(item);
                }
                else if (item.Status >= TState.BattleOut)
                {
                    stateList.Add(item);
                }
                else if (item.IsLight)
                {
                    unLighList.Add(item);
                }
                else
                {
                    unLockList.Add(item);
                }
            }
            // The battle group is ordered by status only, highest first; the other groups use
            // SortPet.
            stateList.Sort((m1, m2) => m2.Status.CompareTo(m1.Status));
            lighList.Sort(SortPet);
            unLighList.Sort(SortPet);
            unLockList.Sort(SortPet);

            for (int i = 0; i < stateList.Count; i++)
            {
                lighList.Add(stateList[i]);
            }
            for (int i = 0; i < unLighList.Count; i++)
            {
                lighList.Add(unLighList[i]);
            }
            for (int i = 0; i < unLockList.Count; i++)
            {
                lighList.Add(unLockList[i]);
            }

            return lighList;
        }
        /// <summary>
        /// Descending status, then descending quality, then descending ID, the reverse of Init's
        /// ascending quality and ID order.
        /// </summary>
        public int SortPet(MAPNode m1, MAPNode m2)
        {
            int tempCompare = (m2.Status).CompareTo(m1.Status);
            if (tempCompare == 0)
            {
                tempCompare = m2.Quality.CompareTo(m1.Quality);
                if (tempCompare == 0)
                {
                    tempCompare = m2.ID.CompareTo(m1.ID);
                }
            }
            return tempCompare;
        }
        private void OnNetMessage(GS2U_UpdatePetStatus msg)
        {
            for (int i = 0; i < m_mapetList.Count; i++)
            {
                var temp = m_mapetList[i];
                if (temp.ID == msg.m_petID)
                {
                    // Leaving BattleIn means the list sent by GS2U_BattlePropList no longer
                    // describes the pet, so local stats are recomputed; a special pet's lit state
                    // is checked against the server time at that moment.
                    if (temp.Status == TState.BattleIn && msg.m_status != (byte)TState.BattleIn)
                    {//骑上宠物
                        temp.AttributeList.Clear();
                        CalcBaseProps(temp.AttributeList, temp.ID, temp.Quality, temp.Star, temp.reBorn);
                        if (temp.IsSpecial)
                        {
                            temp.IsLight = GameTime.GetCurServeTime <= temp.Time;
                        }

                    }
                    temp.Status = (TState)msg.m_status;
                    // Entering BattleIn or above makes the pet current, re-sorts display indexes
                    // and sets the local system pet's HP from the Maxhp attribute, using 100 when
                    // none is found.
                    if (msg.m_status >= (byte)TState.BattleIn)
                    {
                        m_curBattleInfo = temp;
                        // 触发宠物状态改变的通知函数
                        Game.Sig.MountAndPet.emit_ChangePet(temp);
                        ResetPetIndex(GetSortPet());
                        //设置血量为总血量， 
                        var bb = GameUtil.GetLocalPlayer().FindSystemPet();
                        if (bb != null && bb.props != null)
                        {
                            int val = 0;
                            for (int j = 0, len = temp.AttributeList.Count; j < len; j++)
                            {
                                if (temp.AttributeList[j].key == (int)AllBattleProp.Maxhp)
                                {
                                    val = (int)temp.AttributeList[j].value;
                                    break;
                                }
                            }
                            bb.props.SetBaseProp(RolebaseAttribute.Hp,val == 0 ? 100 : val);
                            bb.props.EmitHpMesg();
                            bb.props.SetBaseProp(RolebaseAttribute.HpPerecnt, val == 0 ? 100 : val);//属性这里进行默认修正
                            bb.props.EmitHpPerMesg();
                        }
                    }

                    Game.Sig.MountAndPet.emit_OnUpdateOne(temp);
                    // The head-frame update runs for each status change, after listeners are
                    // notified.
                    UpdateOtherHeadPanel(temp.ID);
                    return;
                }
            }
        }

        /// <summary>
        /// Server-computed attributes replace the node's list wholesale, unlike the local
        /// CalcBaseProps path; mount speed is then set from config, and the list is sorted by key,
        /// the same order CalcBaseProps leaves.
        /// </summary>
        private void OnNetMessage(GS2U_BattlePropList msg)
        {
            if (msg == null || msg.m_battleProp == null)
            {
                return;
            }
            MAPNode info = null;
            for (int i = 0; i < m_mapetList.Count; i++)
            {
                var temp = m_mapetList[i];
                if (temp.ID == msg.m_id)
                {
                    info = temp;
                    break;
                }
            }
            if (info == null)
            {
                return;
            }
            info.AttributeList.Clear();
            for (int i = 0; i < msg.m_battleProp.Count; i++)
            {
                BattleProp prop = msg.m_battleProp[i];
                PropsDefine pro = new PropsDefine();
                pro.key = prop.m_index;
                pro.value = (float)prop.m_value;
                pro.calcType = false;
                info.AttributeList.Add(pro);
            }

            var cfg = Cfgpet.Get(info.ID);
            if (cfg == null)
            {
                return;
            }

            // AddPros overwrites a Mountspeed entry the server sent or appends one.
            AddPros(info.AttributeList, (int)AllBattleProp.Mountspeed, cfg.MountSpeed);
            info.AttributeList.Sort((x, y) =>
            {
                return x.key - y.key;
            });
            Game.Sig.MountAndPet.emit_UpdateBattlePetProp(info);
        }



        private void OnNetMessage(GS2U_UpStartPetResult msg)
        {
            for (int i = 0; i < m_mapetList.Count; i++)
            {
                var temp = m_mapetList[i];
                if (temp.ID == msg.m_petID)
                {
                    // After this line msg.m_curStar holds the received value plus one, which is
                    // why the reborn lookup below subtracts one. Example: a server star of 3
                    // stores Star 4 and looks up the reborn row for level 3.
                    temp.Star = msg.m_curStar += 1;

                    // A nonzero skill ID is a skill unlocked by this star: it is flagged unlocked,
                    // announced, and removed from LockPetSkill.
                    if (msg.m_petSkillID != 0)
                    {
                        for (int j = 0; temp.SkillList != null && j < temp.SkillList.Count; j++)
                        {
                            if (msg.m_petSkillID == temp.SkillList[j].m_petSkillId)
                            {
                                temp.SkillList[j].m_petSkillIsUnlock = 1;
                                Game.Sig.MountAndPet.emit_OnUpdateSkill(msg.m_petID, msg.m_petSkillID, true);
                                break;
                            }
                        }
                        temp.LockPetSkill.Remove(msg.m_petSkillID);
                    }
                    // Star feeds the star multiplier and the star row, so stats are recomputed
                    // here under the same guard as the base-info handler.
                    if (CurBattleInfo == null || CurBattleInfo.ID != temp.ID || CurBattleInfo.Status != TState.BattleIn)
                    {
                        temp.AttributeList.Clear();
                        CalcBaseProps(temp.AttributeList, temp.ID, temp.Quality, temp.Star, temp.reBorn);
                    }

                    RidePetInfoPanel rPet = UIManager.Instance.FindUISceneByType<RidePetInfoPanel>();
                    if (rPet != null && rPet.M_InfoPanel != null)
                    {
                        rPet.M_InfoPanel.IsShowStarAnima = true;
                    }

                    Game.Sig.MountAndPet.emit_OnUpdateOne(temp);

                    var info_1 = Cfgpet.Get(msg.m_petID);
                    Cfgpetreborn cfg = Singleton<MAndPManager>.Instance.GetCfgPetReborn(info_1.EnhCost, msg.m_curStar - 1);
                    // The star-up panel opens only when the reborn row for this group and level
                    // has star_up set to 1.
                    if (cfg != null && cfg.star_up == 1)
                    {
                        MAndPUpStarPanel.Open(temp, msg.m_petSkillID);
                    }
                }
            }
        }

        /// <summary>
        /// An open reborn panel is reused to continue rather than opening a second one; the effect
        /// plays on whichever panel results.
        /// </summary>
        private void OnNetMessage(GS2U_RawPetResult msg)
        {
            for (int i = 0; i < m_mapetList.Count; i++)
            {
                var temp = m_mapetList[i];
                if (temp.ID == msg.m_petID)
                {
                    temp.reBorn = msg.m_curRaw;

                    // The rebirth level feeds the rebirth row and multiplier, so stats are
                    // recomputed under the same guard.
                    if (CurBattleInfo == null || CurBattleInfo.ID != temp.ID || CurBattleInfo.Status != TState.BattleIn)
                    {
                        temp.AttributeList.Clear();
                        CalcBaseProps(temp.AttributeList, temp.ID, temp.Quality, temp.Star, temp.reBorn);
                    }

                    Game.Sig.MountAndPet.emit_OnUpdateOne(temp);
                    Game.Sig.MountAndPet.emit_PetReborn(temp);
                    MAndPRebornPanel tempPanel = UIManager.Instance.FindUISceneByType<MAndPRebornPanel>();
                    if (tempPanel == null)
                    {
                        tempPanel = MAndPRebornPanel.Open(temp);
                    }
                    else
                    {
                        tempPanel.ContinuReborn(temp);
                    }
                    tempPanel.PlayRawPetVfx();
                }
            }
        }
        /// <summary>
        /// Last skill cast result from the server, kept so that a following PetSkillReplace can
        /// apply its old-to-new skill pairs; Init, ClearData and Uninitialize drop it.
        /// </summary>
        private GS2U_PetSkillCastResult m_castResult;
        public GS2U_PetSkillCastResult PetSkillCastResult { get { return m_castResult; } }

        /// <summary>
        /// Last fairy info message, replaced whole on each update.
        /// </summary>
        public Network.Messages.GS2U_PetFairyInfo PetSpiriteInfo;
        private void OnNetMessage(GS2U_PetSkillCastResult msg)
        {
            m_castResult = msg;
            Game.Sig.MountAndPet.emit_RecvPetSkillCast(m_castResult);
        }
        /// <summary>
        /// Applies the cached cast result only when it exists, has a skill list and targets the
        /// same pet as this message; otherwise nothing changes.
        /// </summary>
        private void OnNetMessage(PetSkillReplace msg)
        {
            if (m_castResult == null || m_castResult.m_skillList == null || m_castResult.m_petID != msg.m_petID)
            {
                return;
            }
            MAPNode pet = null;
            for (int i = 0; i < m_mapetList.Count; i++)
            {
                var temp = m_mapetList[i];
                if (temp.ID == msg.m_petID)
                {
                    pet = temp;
                    break;
                }
            }
            if (pet == null)
            {
                return;
            }
            List<ushort> addSkillIdList = new List<ushort>();
            List<ushort> updateSkillIdList = new List<ushort>();
            List<ushort> oldSkillIDList = new List<ushort>();//防止表技能表给的标识值表里有相同问题
            // The ID snapshot is taken before any entry is rewritten, so the test below compares
            // against the skills the pet had when the message arrived.
            for (int i = 0; i < pet.SkillList.Count; i++)
            {
                oldSkillIDList.Add(pet.SkillList[i].m_petSkillId);
            }
            // Example: skills {5, 7} and the pair 5 to 9. Since 9 is not an old ID it is announced
            // as added; since 5 is no pair's new ID it is announced with false; the entry for 5
            // becomes 9 with the new level.
            foreach (var cast in m_castResult.m_skillList)
            {
                var info = pet.SkillList.Find((o) =>
                {
                    return o.m_petSkillId == cast.m_oldSkillID;
                });
                if (info != null)
                {
                    if (!oldSkillIDList.Exists((skillId) => { return skillId == cast.m_newSkillID; }))
                    {
                        addSkillIdList.Add(cast.m_newSkillID);
                    }
                    if (!m_castResult.m_skillList.Exists((castInfo) => { return castInfo.m_newSkillID == info.m_petSkillId; }))
                    {
                        updateSkillIdList.Add(info.m_petSkillId);
                    }
                    info.m_petSkillId = cast.m_newSkillID;
                    info.m_petSkillLv = (byte)cast.m_newSkillLevel;
                }
            }

            // The pair list is emptied before the final signal, so RecvPetSkillCast listeners see
            // the cached result with no pending pairs.
            m_castResult.m_skillList.Clear();
            for (int i = 0; i < updateSkillIdList.Count; i++)
            {
                Game.Sig.MountAndPet.emit_OnUpdateSkill(msg.m_petID, updateSkillIdList[i], false);
            }
            for (int i = 0; i < addSkillIdList.Count; i++)
            {
                Game.Sig.MountAndPet.emit_OnUpdateSkill(msg.m_petID, addSkillIdList[i], true);
            }

            Game.Sig.MountAndPet.emit_OnUpdateOne(pet);
            Game.Sig.MountAndPet.emit_RecvPetSkillReplace(msg);
            Game.Sig.MountAndPet.emit_RecvPetSkillCast(m_castResult);
        }

        /// <summary>
        /// Equipment list from the server; while it is null, EquipList builds a default list from
        /// config.
        /// </summary>
        private List<PetEquipInfo> m_equipList;

        /// <summary>
        /// Replaces the list reference with the message's own list.
        /// </summary>
        private void OnNetMessage(GS2U_PetEquipInfoList msg)
        {
            m_equipList = msg.m_petEquipInfoList;
        }

        /// <summary>
        /// Finds the slot whose current equipment has the same Parts as the upgraded equipment and
        /// writes the new ID and level there, so an upgrade can change the equipment ID within a
        /// part.
        /// </summary>
        private void OnNetMessage(GS2U_PetStrAck msg)
        {
            if (m_equipList == null || msg.m_petEquipInfo == null)
            {
                return;
            }
            CfgpetEquipment info = CfgpetEquipment.Get(msg.m_petEquipInfo.m_equipID);
            if (info == null)
            {
                return;
            }
            for (int i = 0; i < m_equipList.Count; i++)
            {
                var temp = m_equipList[i];
                CfgpetEquipment tempInfo = CfgpetEquipment.Get(temp.m_equipID);
                if (tempInfo != null && tempInfo.Parts == info.Parts)
                {
                    temp.m_equipID = msg.m_petEquipInfo.m_equipID;
                    temp.m_equipLv = msg.m_petEquipInfo.m_equipLv;
                    Game.Sig.MountAndPet.emit_PetStrAck(i);
                    break;
                }
            }
            RidePetPanel ridePet = UIManager.Instance.FindUISceneByType<RidePetPanel>();
            if (ridePet != null && ridePet.m_RidePetEquipPanel != null && ridePet.m_RidePetEquipPanel.IsOnekeyUpdate)
            {
                // One-key upgrade walks the slots by index: it continues with false while the
                // panel's index is before the last slot and with true at the last. Example: with 4
                // slots, index 2 continues with false and index 3 with true.
                if (ridePet.m_RidePetEquipPanel.GetIndex < (int)(m_equipList.Count - 1))
                {
                    ridePet.m_RidePetEquipPanel.ContinuOnekeyUpdate(false);
                }
                else
                {
                    ridePet.m_RidePetEquipPanel.ContinuOnekeyUpdate(true);
                }
            }
        }

        /// <summary>
        /// Training results wait in UpTempList until saved or replaced; the values in UpPropsList
        /// change only in the save reply.
        /// </summary>
        private void OnNetMessage(GS2U_PetAddAttaRes msg)
        {
            MAPNode pet = GetInfoByID(msg.m_petID);
            if (pet != null)
            {
                pet.UpTempList = msg.m_propList;
                Game.Sig.MountAndPet.emit_NoticeUpProps(pet);

            }
        }

        /// <summary>
        /// Copies each saved value onto the training entry with the same key, ignoring keys the pet
        /// has no entry for, then drops the pending list and recomputes stats.
        /// </summary>
        private void OnNetMessage(GS2U_PetAttaSaveRes msg)
        {
            MAPNode pet = GetInfoByID(msg.m_petID);
            if (pet != null && msg.m_propList != null)
            {
                for (int i = 0; i < msg.m_propList.Count; i++)
                {
                    var temp = msg.m_propList[i];
                    for (int j = 0; j < pet.UpPropsList.Count; j++)
                    {
                        UpPropsNode up = pet.UpPropsList[j];
                        if (up.Key == temp.m_prop)
                        {
                            up.Value = (float)temp.m_value;
                            break;
                        }
                    }
                }

                pet.UpTempList = null;

                // Saved training values reach CalcBaseProps through GetAddProps, hence the
                // recompute.
                if (CurBattleInfo == null || CurBattleInfo.ID != pet.ID || CurBattleInfo.Status != TState.BattleIn)
                {
                    pet.AttributeList.Clear();
                    CalcBaseProps(pet.AttributeList, pet.ID, pet.Quality, pet.Star, pet.reBorn);
                }

                Game.Sig.MountAndPet.emit_OnUpdateOne(pet);
            }
        }
        /// <summary>
        /// 角色等级提升需要重新设置的数据
        /// </summary>
        private void OnLevelChange(Character character, RolebaseAttribute type, int value, bool relativeValue)
        {
            // A level change of the local player recomputes and re-announces every lit pet,
            // leaving the current BattleIn pet's server-sent stats in place; a reborn change on a
            // pet entity redraws its ring.
            if (character.code == LPersistentData.playerCode && type == RolebaseAttribute.Level)
            {
                for (int i = 0; i < m_mapetList.Count; i++)
                {
                    var temp = m_mapetList[i];
                    if (temp.IsLight)
                    {
                        if (CurBattleInfo == null || CurBattleInfo.ID != temp.ID || CurBattleInfo.Status != TState.BattleIn)
                        {
                            temp.AttributeList.Clear();
                            CalcBaseProps(temp.AttributeList, temp.ID, temp.Quality, temp.Star, temp.reBorn);
                        }
                        Game.Sig.MountAndPet.emit_OnUpdateOne(temp);
                    }
                }
            }
            else if (character is Pet && type == RolebaseAttribute.PetReborn)
            {
                (character as Pet).DisplayRebornRing();
            }
        }

        /// <summary>
        /// Caches the message for readers of PetSpiriteInfo and signals the change.
        /// </summary>
        private void OnNetMessage(GS2U_PetFairyInfo msg)
        {
            PetSpiriteInfo = msg;
            Game.Sig.MountAndPet.emit_PetSpirite();
        }

        /// <summary>
        /// 消耗技能书开始回应
        /// </summary>
        private void OnNetMessage(GS2U_UsePetSkillBook msg)
        {
            // Rewrites the matching skill entry in place to the new ID and level and removes the
            // old ID from LockPetSkill.
            for (int i = 0; i < m_mapetList.Count; i++)
            {
                var temp = m_mapetList[i];
                if (temp.ID == msg.m_petID)
                {
                    for (int j = 0; temp.SkillList != null && j < temp.SkillList.Count; j++)
                    {
                        PetSkillBaseInfo skill = temp.SkillList[j];
                        if (msg.m_oldSkillId == skill.m_petSkillId)
                        {
                            skill.m_petSkillId = msg.m_newSkillId;
                            skill.m_petSkillLv = (byte)msg.m_newSkillLevel;
                            temp.LockPetSkill.Remove(msg.m_oldSkillId);
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 请求宠物领地数据
        /// </summary>
        /// <param name="msg"></param>
        private void OnNetMessage(GS2U_QueryTerritoryInfo_Ack msg)
        {
            // A null territory list from the server is treated as empty, so every slot becomes a
            // placeholder.
            if (msg == null)
                return;
            List<TerritoryInfo> dataList = msg.m_listTerritory;
            if (dataList == null)
                dataList = new List<TerritoryInfo>();

            // The slot count comes from config and VIP level; server territories with an ID above
            // it are not kept.
            int territoryCount = GetTerritoryCount();
            if (territoryDataList == null)
                territoryDataList = new List<PetTerritoryData>();
            else
                territoryDataList.Clear();

            PetTerritoryData tempData = null;
            bool isExploit = false;

            // Builds slots with IDs 1..N in order, each filled from the server entry with that ID
            // or with an empty placeholder. Example: N 3 and a server territory 2 give [1 empty, 2
            // exploring, 3 empty].
            for (int i = 0; i < territoryCount; i++)
            {
                tempData = new PetTerritoryData();
                for (int j = 0; j < dataList.Count; j++)
                {
                    if (dataList[j].m_territoryID == i + 1)
                    {
                        tempData.isExploit = true;
                        tempData.info = dataList[j];
                        territoryDataList.Add(tempData);
                        isExploit = true;
                        break;
                    }
                }
                if (!isExploit)
                {
                    tempData.isExploit = false;
                    tempData.info = new TerritoryInfo();
                    tempData.info.m_territoryID = (uint)i + 1;
                    territoryDataList.Add(tempData);
                }
                // Reset so the next slot starts unmatched.
                isExploit = false;
            }

            petTerritoryList = msg.m_listPet;
            if (petTerritoryList != null)
            {
                petTerritoryList.Sort(SortPetTerritoryList);
            }
            //刷新UI信息
            PetTerritoryPanel panel = UIManager.Instance.FindUISceneByType<PetTerritoryPanel>();
            // A closed panel opens only when the request asked for it; an open panel is refreshed
            // either way.
            if (panel == null)
            {
                if (msg.m_isOpenPanel)
                {
                    PetTerritoryPanel.Open();
                }
            }
            else
            {
                panel.UpdateMain();
            }
        }
        /// <summary>
        /// 请求宠物领地记录
        /// </summary>
        /// <param name="msg"></param>
        private void OnNetMessage(GS2U_QueryTerritoryHistory_Ack msg)
        {
            if (msg == null)
                return;
            PetTerritoryRecordPanel panel = UIManager.Instance.FindUISceneByType<PetTerritoryRecordPanel>();
            if (panel == null)
            {
                PetTerritoryRecordPanel.Open(msg);
            }
            else
            {
                panel.UpdatePanel(msg);
            }
        }
        /// <summary>
        /// 宠物探索领地
        /// </summary>
        /// <param name="msg"></param>
        private void OnNetMessage(GS2U_TerritoryExploit_Ack msg)
        {
            if (msg == null)
                return;
            // territoryDataList must already have been built by a territory query reply, because
            // UpdateTerritoryDataList iterates it.
            PetTerritoryData territoryData = new PetTerritoryData();
            territoryData.isExploit = true;
            territoryData.info = msg.m_info;
            UpdateTerritoryDataList(territoryData);
            UpdateTerritoryPetDataList(msg.m_listInfo);
            PetTerritoryPanel panel = UIManager.Instance.FindUISceneByType<PetTerritoryPanel>();
            if (panel)
            {
                panel.UpdateOneTerritory(msg.m_info);
            }
        }
        /// <summary>
        /// 查找玩家
        /// </summary>
        /// <param name="msg"></param>
        private void OnNetMessage(GS2U_FindTerritory_Ack msg)
        {
            if (msg == null)
                return;
            PetTerritoryPanel panel = UIManager.Instance.FindUISceneByType<PetTerritoryPanel>();
            if (panel)
            {
                panel.TerritorySearchPanel.UpdateSerchPanel(msg);
            }
        }

        /// <summary>
        /// 掠夺领地
        /// </summary>
        /// <param name="msg"></param>
        private void OnNetMessage(GS2U_TerritoryPlunder_Ack msg)
        {
            // Reads the active scene's map, so a scene must be active. The result is shown on a
            // pet territory map, or when the map has no setting row.
            var mapSetting = Cfgmapsetting.Get(WorldState.activeScene.mapId);
            if (mapSetting != null && !Singleton<DailyManager>.Instance.IsPetTerritoryMap(mapSetting))
            {
                return;
            }
            if (msg == null)
                return;
            PetTerritoryResultPanel.Open(msg);
            PetTerritoryBattlePanel panel = UIManager.Instance.FindUISceneByType<PetTerritoryBattlePanel>();
            if (panel)
            {
                panel.Close();
            }
        }
        /// <summary>
        /// 领取精力值
        /// </summary>
        /// <param name="msg"></param>
        private void OnNetMessage(GS2U_TerritoryVigor_Ack msg)
        {
            if (msg == null)
                return;
            // The same vigor value is pushed to the main territory panel and to its rob and search
            // sub-panels when they exist.
            PetTerritoryPanel panel = UIManager.Instance.FindUISceneByType<PetTerritoryPanel>();
            if (panel)
            {
                panel.UpdateEnergy(msg.m_vigor);
                if (panel.TerritoryRobPanel)
                {
                    panel.TerritoryRobPanel.UpdateEnergy(msg.m_vigor);
                }
                if (panel.TerritorySearchPanel)
                {
                    panel.TerritorySearchPanel.UpdateEnergy(msg.m_vigor);
                }
            }
        }
        /// <summary>
        /// 宠物领地探险已完成
        /// </summary>
        /// <param name="msg"></param>
        private void OnNetMessage(GS2U_TerritoryExploitEnd_Sync msg)
        {
            // Only raises the completion flag for the daily tasks and marks their red point;
            // territory data is not changed.
            petTerritoryComplete = true;
            Singleton<RedPointManager>.Instance.MarkRedPointChange(RedPointType.Daily);
        }

        /// <summary>
        /// 查找玩家请求失败
        /// </summary>
        /// <param name="msg"></param>
        private void OnNetMessage(GS2U_FindTerritoryFailed_Ack msg)
        {
            int errorResult;
            // The error code is turned into display text shown as a system prompt.
            string partialText = GameLogic.PartialErrorDesc.GetErrorFullDesc((int)msg.m_errorCode, null, out errorResult);
            Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, partialText);
            PetTerritoryPanel panel = UIManager.Instance.FindUISceneByType<PetTerritoryPanel>();
            // Backs out of the search view only when the panel exists and that view is showing.
            if (panel != null && panel.TerritorySearchPanel != null && panel.TerritotySearch.activeSelf)
            {
                panel.TerritorySearchPanel.Back();
            }
        }
        
        /// <summary>
        /// 宠物领地伤害倒计时
        /// </summary>
        /// <param name="msg"></param>
        private void OnNetMessage(GS2U_TerritoryBattle_Tick_Sync msg)
        {
            // Same map gate as the plunder reply; the battle panel opens on the first tick and
            // later ticks update its countdown.
            var mapSetting = Cfgmapsetting.Get(WorldState.activeScene.mapId);
            if (mapSetting != null && !Singleton<DailyManager>.Instance.IsPetTerritoryMap(mapSetting))
            {
                return;
            }
            PetTerritoryBattlePanel panel = UIManager.Instance.FindUISceneByType<PetTerritoryBattlePanel>();
            if (panel == null)
            {
                PetTerritoryBattlePanel.Open(msg);
            }
            else
            {
                panel.UpdateCountDown(msg);
            }
        }


        /// <summary>
        /// Descending force, so the strongest pet comes first.
        /// </summary>
        private int SortPetTerritoryList(Network.Messages.PetTerritoryInfo p1, Network.Messages.PetTerritoryInfo p2)
        {
            return p2.m_petForce.CompareTo(p1.m_petForce);
        }

        public int GetTerritoryCount()
        {
            // Starts from the first configured value and replaces it with param1 of each
            // territory-count VIP row at the player's exact VIP level, the last such row winning.
            // Example: config 2 and a VIP-3 row with param1 4 give 4 for a VIP-3 player and 2 for
            // VIP 2 when no VIP-2 row exists.
            int[] nloc = Cfgglobalsetup.GetIntArray("petTerritory_count");
            int territoryCount = nloc[0];
            Cfgvip_power[] cfgvip_power = Cfgvip_power.GetAll();
            for (int i = 0; i < cfgvip_power.Length; i++)
            {
                if (cfgvip_power[i].powerid == (int)VipPower.PetTerritoryCount && cfgvip_power[i].level == LPersistentData.props.GetBaseProp<int>(RolebaseAttribute.Vip))
                {
                    territoryCount = (int)cfgvip_power[i].param1;
                }
            }
            return territoryCount;
        }
        /// <summary>
        /// 根据玩家等级获取领地奖励 
        /// </summary>
        /// <returns>0：物品类型 1：物品id 2：数量</returns>
        public int[][] GetTerritotyRewardByLevel()
        {
            // Rows are read as ascending level thresholds in id, and the tier is the last row
            // whose id is at or below the role level. Example: ids 1, 30 and 60 give level 45 the
            // row-30 reward, level 70 the last row's, and level 0 null.
            int roleLevel = LPersistentData.props.GetBaseProp<int>(RolebaseAttribute.Level);
            Cfgpet_territory_reward[] cfgReward = Cfgpet_territory_reward.GetAll();
            int[][] rewardInfo = null;//奖励信息
            for (int i = 0; i < cfgReward.Length; i++)
            {
                if (i == cfgReward.Length - 1)
                {
                    //最后一个等级阶段
                    if (roleLevel >= cfgReward[i].id)
                    {
                        rewardInfo = cfgReward[i].reward;
                    }
                }
                if (roleLevel >= cfgReward[i].id && i + 1 < cfgReward.Length)
                {
                    if (roleLevel < cfgReward[i + 1].id)
                    {
                        rewardInfo = cfgReward[i].reward;
                        break;
                    }
                }

            }
            return rewardInfo;
        }
        /// <summary>
        /// 更新单个领地信息
        /// </summary>
        /// <param name="data"></param>
        public void UpdateTerritoryDataList(PetTerritoryData data)
        {
            // Replaces the slot with the same territory ID; a territory ID with no slot is
            // dropped.
            for (int i = 0; i < territoryDataList.Count; i++)
            {
                if (territoryDataList[i].info.m_territoryID == data.info.m_territoryID)
                {
                    territoryDataList[i] = data;
                    break;
                }
            }
        }
        /// <summary>
        /// 更新宠物领地宠物 信息
        /// </summary>
        /// <param name="petList"></param>
        public void UpdateTerritoryPetDataList(List<PetTerritoryInfo> petList)
        {
            // Replaces entries by pet ID; pets not already in petTerritoryList are not added, and
            // the list is not re-sorted by force.
            if (petList == null)
                return;

            if (petTerritoryList == null)
            {
                return;
            }
            for (int i = 0; i < petList.Count; i++)
            {
                for (int j = 0; j < petTerritoryList.Count; j++)
                {
                    if (petTerritoryList[j].m_petID == petList[i].m_petID)
                    {
                        petTerritoryList[j] = petList[i];
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// 执行宠物状态检查
        /// </summary>
        /// <param name="code"></param>
        /// <param name="isDead"></param>
        public void PetBattleCheck(ulong code, bool isDead)
        {
            // Forwards a pet's death state to the territory battle panel, only on a pet territory
            // map and only while that panel is open.
            if (WorldState.activeScene == null)
                return;
            var mapSetting = Cfgmapsetting.Get(WorldState.activeScene.mapId);
            PetTerritoryBattlePanel panel = UIManager.Instance.FindUISceneByType<PetTerritoryBattlePanel>();
            if (mapSetting != null)
            {
                if (Singleton<DailyManager>.Instance.IsPetTerritoryMap(mapSetting))
                {
                    if (panel != null)
                    {
                        panel.UpdatePet(code, isDead);
                    }
                }
            }
        }

        /// <summary>
        /// 请求宠物领地信息
        /// </summary>
        public void RequestQueryTerritoryInfo(bool isOpen = true)
        {
            // isOpen travels with the request and comes back in the reply, where it decides
            // whether a closed territory panel opens.
            U2GS_QueryTerritoryInfo_Request msg = new U2GS_QueryTerritoryInfo_Request();
            msg.m_isOpenPanel = isOpen;
            Networker.Instance.SendMessage(msg);
        }

        /// <summary>
        /// isRob is sent as m_attackOrDefense to choose which side of the history is requested.
        /// </summary>
        public void RequestQueryTerritoryHistoryRecord(bool isRob)
        {
            U2GS_QueryTerritoryHistory_Request msg = new U2GS_QueryTerritoryHistory_Request();
            msg.m_attackOrDefense = isRob;
            Networker.Instance.SendMessage(msg);
        }

        /// <summary>
        /// Sends the territory, the chosen pets and the picked time and level values, which
        /// GetTimeAndLevel can map to a config row.
        /// </summary>
        public void RequestTerritoryExploit(uint m_territoryID, List<uint> m_listPetID, uint m_cfgTime, uint m_cfgLevel)
        {
            U2GS_TerritoryExploit_Request msg = new U2GS_TerritoryExploit_Request();
            msg.m_territoryID = m_territoryID;
            msg.m_listPetID = m_listPetID;
            msg.m_cfgTime = m_cfgTime;
            msg.m_cfgLevel = m_cfgLevel;
            Networker.Instance.SendMessage(msg);
        }

        public void RequestFindTerritory(ulong m_roleID)
        {
            U2GS_FindTerritory_Request msg = new U2GS_FindTerritory_Request();
            msg.m_roleID = m_roleID;
            Networker.Instance.SendMessage(msg);
        }

        public void RequestTerritoryPlunder(ulong m_roleID, uint m_territoryID, List<uint> m_listPetID)
        {
            U2GS_TerritoryPlunder_Request msg = new U2GS_TerritoryPlunder_Request();
            msg.m_roleID = m_roleID;
            msg.m_territoryID = m_territoryID;
            msg.m_listPetID = m_listPetID;
            Networker.Instance.SendMessage(msg);
        }

        public void RequestTerritoryVigor()
        {
            U2GS_TerritoryVigor_Request msg = new U2GS_TerritoryVigor_Request();
            Networker.Instance.SendMessage(msg);
        }

        /// <summary>
        /// Orders skills by slot index, then by skill ID, both ascending.
        /// </summary>
        private class SkillComparer : IComparer<PetSkillBaseInfo>
        {
            public int Compare(PetSkillBaseInfo arg0, PetSkillBaseInfo arg1)
            {
                if (arg0.m_petSkillIndex != arg1.m_petSkillIndex)
                {
                    return arg0.m_petSkillIndex - arg1.m_petSkillIndex;
                }
                return arg0.m_petSkillId - arg1.m_petSkillId;
            }
        }
        /// <summary>
        /// Single comparer instance reused by CalcBaseSkill.
        /// </summary>
        private SkillComparer m_com = new SkillComparer();
        /// <summary>
        /// 计算基本技能，这里会改变 info.SkillList
        /// </summary>
        private void CalcBaseSkill(MAPNode info)
        {
            // For each configured base skill ID above 0, removes entries with that ID and appends
            // a fresh unlocked level-1 entry in the base slot, then sorts; when at most one entry
            // per ID existed, the result holds exactly one per ID.
            if (info.SkillList == null)
            {
                info.SkillList = new List<PetSkillBaseInfo>();
            }
            Cfgpet cfg = Cfgpet.Get(info.ID);
            if (cfg != null && cfg.BaseSkill != null)
            {
                for (int i = 0; i < cfg.BaseSkill.Length; ++i)
                {
                    ushort id = (ushort)cfg.BaseSkill[i];
                    if (id > 0)
                    {
                        // 先清除之前的技能信息
                        for (int j = 0; j < info.SkillList.Count; j++)
                        {
                            if (info.SkillList[j].m_petSkillId == id)
                            {
                                info.SkillList.RemoveAt(j);
                            }
                        }

                        var skill = new PetSkillBaseInfo();
                        skill.m_petSkillId = id;
                        skill.m_petSkillIndex = (byte)SkillIndex.Base;
                        skill.m_petSkillLv = 1;
                        skill.m_petSkillIsUnlock = 1;
                        info.SkillList.Add(skill);
                    }
                }
            }
            info.SkillList.Sort(m_com);
        }

        /// <summary>
        /// 计算天赋技能
        /// </summary>
        private void CalcTalentSkill(MAPNode info)
        {
            // Handles the single talent skill: removes its first existing entry and appends an
            // unlocked entry in the talent slot; unlike CalcBaseSkill it does not sort.
            if (info.SkillList == null)
            {
                info.SkillList = new List<PetSkillBaseInfo>();
            }
            Cfgpet cfg = Cfgpet.Get(info.ID);
            if (cfg != null && cfg.TalentSkill > 0)
            {
                // 先清除之前的技能信息
                for (int j = 0; j < info.SkillList.Count; j++)
                {
                    if (info.SkillList[j].m_petSkillId == cfg.TalentSkill)
                    {
                        info.SkillList.RemoveAt(j);
                        break;
                    }
                }
                var skill = new PetSkillBaseInfo();
                skill.m_petSkillId = (ushort)cfg.TalentSkill;
                skill.m_petSkillIndex = (byte)SkillIndex.Talent;
                skill.m_petSkillLv = 1;
                skill.m_petSkillIsUnlock = 1;
                info.SkillList.Add(skill);
            }
        }
        /// <summary>
        /// Same pattern over TalentSkill2, but these entries go into the base slot index.
        /// </summary>
        private void CalcTalentSkill1(MAPNode info)
        {
            if (info.SkillList == null)
            {
                info.SkillList = new List<PetSkillBaseInfo>();
            }
            Cfgpet cfg = Cfgpet.Get(info.ID);
            if (cfg != null && cfg.TalentSkill2 != null)
            {
                for (int i = 0, len = cfg.TalentSkill2.Length; i < len; ++i)
                {
                    ushort id = (ushort)cfg.TalentSkill2[i];
                    if (id > 0)
                    {
                        // 先清除之前的技能信息
                        for (int j = 0; j < info.SkillList.Count; j++)
                        {
                            if (info.SkillList[j].m_petSkillId == id)
                            {
                                info.SkillList.RemoveAt(j);
                            }
                        }

                        var skill = new PetSkillBaseInfo();
                        skill.m_petSkillId = id;
                        skill.m_petSkillIndex = (byte)SkillIndex.Base;
                        skill.m_petSkillLv = 1;
                        skill.m_petSkillIsUnlock = 1;
                        info.SkillList.Add(skill);
                    }
                }
            }
        }
        /// <summary>
        /// 计算随机技能
        /// </summary>
        public void CalcRandomSkill(MAPNode info)
        {
            // Adds the random-pool skills as locked entries with m_petSkillIsUnlock 0;
            // info.SkillList has to exist already because this method does not create it.
            Cfgpet cfg = Cfgpet.Get(info.ID);
            if (cfg != null && cfg.RandomSkill != null)
            {
                // 先清除之前的技能信息
                for (int i = 0; i < cfg.RandomSkill.Length; ++i)
                {
                    ushort id = (ushort)cfg.RandomSkill[i];
                    if (id > 0)
                    {
                        for (int j = 0; j < info.SkillList.Count; j++)
                        {
                            if (info.SkillList[j].m_petSkillId == id)
                            {
                                info.SkillList.RemoveAt(j);
                            }
                        }

                        var skill = new PetSkillBaseInfo();
                        skill.m_petSkillId = id;
                        skill.m_petSkillIndex = (byte)SkillIndex.Base;
                        skill.m_petSkillLv = 1;
                        skill.m_petSkillIsUnlock = 0;
                        info.SkillList.Add(skill);
                    }
                }
            }
        }
        public List<PropsDefine> GetTalentPro(TTalentTarget target)
        {
            // Returns an empty list when no talent data has arrived.
            List<PropsDefine> ary = new List<PropsDefine>();
            GS2U_TalentInitAck talentInfo = LPersistentData.m_talentValue;
            if (talentInfo == null) { return ary; }
            // typeLevel maps a talent row's Id to the player's level in that talent: Id 0 maps to
            // 0 and Ids 1 to 5 to the first five talent entries, so the message needs at least
            // five entries and row Ids must stay within 0..5.
            int[] typeLevel = new int[6];
            typeLevel[0] = 0;
            typeLevel[1] = talentInfo.m_talentInfos[0].m_level;
            typeLevel[2] = talentInfo.m_talentInfos[1].m_level;
            typeLevel[3] = talentInfo.m_talentInfos[2].m_level;
            typeLevel[4] = talentInfo.m_talentInfos[3].m_level;
            typeLevel[5] = talentInfo.m_talentInfos[4].m_level;
            var scene = WorldState.activeScene;
            var lp = scene == null ? null : scene.GetLocalPlayer();
            // With no scene or local player the career is 0, which matches no case below, so no
            // properties are produced.
            int career = lp == null ? 0 : lp.props.GetBaseProp<int>(RolebaseAttribute.Career);
            //获取符合本角色的模板数据
            foreach (var temp in CfgtalentProp.GetAll())
            {
                if (temp == null) { continue; }
                if (temp.Target == (int)target || target == TTalentTarget.All)
                {
                    CfgtalentProp.Prop[] prop = null;
                    switch ((Career)career)
                    {
                        case Career.Warrior: prop = temp.prop_paladin; break;
                        case Career.Magician: prop = temp.prop_wizard; break;
                        case Career.Bravo: prop = temp.prop_assassin; break;
                        case Career.SoulReaper: prop = temp.prop_soulReaper; break;
                        case Career.Mechanic: prop = temp.prop_mechanic; break;
                    }
                    if (prop != null)
                    {
                        for (int j = 0, len = prop.Length; j < len; j++)
                        {
                            PropsDefine pro = new PropsDefine();
                            pro.key = prop[j].m_battlePropID;
                            // Value scales linearly with talent level. Example: m_val 3 with that
                            // talent at level 4 gives 12, and a row with Id 0 gives 0.
                            pro.value = prop[j].m_val * typeLevel[temp.Id];
                            pro.calcType = prop[j].m_opt != 0;
                            ary.Add(pro);
                        }
                    }
                }
            }
            return ary;
        }

        /// <summary>
        /// Reads the player's pet force property, but only while a current battle pet is set;
        /// otherwise 0.
        /// </summary>
        public long GetCurBattleValue()
        {
            RolePropertyComponent tProps = LPersistentData.props;
            if (m_curBattleInfo != null && tProps != null)
            {
                return (long)tProps.GetBaseProp<ulong>(RolebaseAttribute.PriProp_PetForce);
            }
            return 0;
        }

        /// <summary>
        /// Overwrites every node's BattleValue with the PVE figure; unlit pets get 0.
        /// </summary>
        public void FlushAllPVEPetBattle()
        {
            for (int i = 0; i < m_mapetList.Count; i++)
            {
                MAPNode item = m_mapetList[i];
                item.BattleValue = CalcPVEPetBattle(item);
            }
        }

        /// <summary>
        /// PVE 用的战力计算
        /// </summary>
        public int CalcPVEPetBattle(MAPNode info)
        {
            // Unlit pets, missing player properties or a missing battle power row for the player's
            // level give 0.
            int result = 0;
            if (info == null || !info.IsLight)
            {
                return result;
            }
            RolePropertyComponent tProps = LPersistentData.props;
            if (tProps == null)
            {
                return result;
            }
            Cfgbattlepower tPower = Cfgbattlepower.Get(tProps.GetBaseProp<int>(RolebaseAttribute.Level));
            if (tPower == null)
            {
                return result;
            }
            float tolValue = 1f, mulSar = 1f, mulRaw = 1f;
            // 乘星级
            Cfgpetreborn tReborn = Cfgpetreborn.Get(info.Quality);
            Cfgpet tPet = Cfgpet.Get(info.ID);
            tReborn = GetCfgPetReborn(tPet.EnhCost, info.Star);
            if (tReborn != null)
            {
                mulSar = tReborn.star;
            }
            //乘进阶值
            tReborn = GetCfgPetReborn(tPet.EnhCost, info.reBorn);
            if (tReborn != null)
            {
                mulRaw = tReborn.reborn;
            }
            // Example: petlvpower 1000 with a star multiplier of 1.2 and a reborn multiplier of
            // 1.5 gives 1800; the cast truncates toward zero, and missing reborn rows leave a
            // multiplier at 1.
            result = (int)(tPower.petlvpower * tolValue * mulSar * mulRaw);

            // 计算培养加成的战力值
            for (int i = 0; i < info.UpPropsList.Count; i++)
            {
                UpPropsNode up = info.UpPropsList[i];
                if (up.MaxValue > 0)
                {
                    // Each training entry adds its share of MaxBattleValue by fill ratio. Example:
                    // value 50 of max 100 with a battle value of 200 adds 100; entries with
                    // MaxValue 0 add nothing, which also keeps the division away from zero.
                    result += (int)((float)up.Value / up.MaxValue * up.MaxBattleValue);
                }
            }

            return result;
        }

        /// <summary>
        /// 获取宠物战力
        /// </summary>
        public int GetCalcPetBattle(ushort petID, byte quality, byte star, byte reborn)
        {
            // Works from the node found by ID rather than the quality, star and reborn arguments,
            // and refreshes that node's attribute list through CalcBaseProps before summing.
            if (LPersistentData.props == null)
            {
                return 0;
            }
            Cfgpet petInfo = Cfgpet.Get(petID);
            if (petInfo == null)
            {
                return 0;
            }
            // Weights come from the fight-force row picked by the pet's prosType.
            CfgpetfightForce info = CfgpetfightForce.Get(petInfo.prosType);
            float result = 0;
            MAPNode item = GetInfoByID(petID);
            if (item == null)
            {
                return 0;
            }
            CalcBaseProps(item.AttributeList, item.ID, item.Quality, item.Star, item.reBorn);
            for (int i = 0; i < item.AttributeList.Count; i++)
            {
                PropsDefine pairs = item.AttributeList[i];
                if (pairs.key == (int)AllBattleProp.Maxhp ||
                    pairs.key == (int)AllBattleProp.Physicaldamage ||
                    pairs.key == (int)AllBattleProp.Physicaldefence ||
                    pairs.key == (int)AllBattleProp.Magicdamage ||
                    pairs.key == (int)AllBattleProp.Magicdefence)
                {
                    CfgbattlePropInfo temp = CfgbattlePropInfo.Get(pairs.key);
                    if (temp != null)
                    {
                        // Rune bonuses are added, then the value goes through the attribute
                        // display formatter and is parsed back, so it is weighted as the formatter
                        // renders it.
                        float pValue = pairs.value + Singleton<RuneManager>.Instance.GetPetRuneAtt(item.ID, pairs.key);
                        pValue = float.Parse(UIData.GetAttributrInfo(temp.display, pValue, false));
                        switch ((AllBattleProp)pairs.key)
                        {
                            case AllBattleProp.Maxhp:
                                {
                                    // Example: a formatted Maxhp of 1000 with an hp weight of 0.5
                                    // adds 500; only these five attributes contribute.
                                    result += pValue * info.hp;
                                    break;
                                }
                            case AllBattleProp.Physicaldamage:
                                {
                                    result += pValue * info.prop_physicaldamage;
                                    break;
                                }
                            case AllBattleProp.Physicaldefence:
                                {
                                    result += pValue * info.prop_physicaldefence;
                                    break;
                                }
                            case AllBattleProp.Magicdamage:
                                {
                                    result += pValue * info.prop_MagicAttack;
                                    break;

                                }
                            case AllBattleProp.Magicdefence:
                                {
                                    result += pValue * info.prop_MagicDefence;
                                    break;
                                }
                        }
                    }
                }
            }
            return (int)result;
        }


        /// <summary>
        /// 计算宠物属性
        /// </summary>
        public void CalcBaseProps(List<PropsDefine> ary, ushort petID, byte quality, byte star, byte reborn)
        {
            // Needs player properties, a Cfgpet row and a node in m_mapetList with training data;
            // if any is missing the list is left untouched. The level used is the pet's own level.
            if (LPersistentData.props == null)
            {
                return;
            }
            Cfgpet info = Cfgpet.Get(petID);
            if (info == null)
            {
                return;
            }
            MAPNode pet = GetInfoByID(petID);
            int roleLv = pet == null ? 0 : (int)pet.level;
            if (pet == null || pet.UpPropsList == null)
            {
                return;
            }
            // calcPetBaseProp always sets all eight keys read below when it returns normally, so
            // the Count check passes and the dictionary lookups find their keys.
            Dictionary<int, float> BattleProp = new Dictionary<int, float>();
            //根据星级与进阶计算基础属性
            calcPetBaseProp(pet, petID, roleLv, star, reborn, BattleProp);

            //加成宠物属性
            if (BattleProp.Count > 0)
            {
                // Mount speed is Cfgpet.MountSpeed plus training, not the RunSpeed value
                // calcPetBaseProp stores. Each other entry is the computed base plus the matching
                // training value. Example: base Maxhp 480 and training Maxhp 20 write 500.
                AddPros(ary, (int)AllBattleProp.Mountspeed, info.MountSpeed + GetAddProps(pet.UpPropsList, (byte)AllBattleProp.Mountspeed));

                AddPros(ary, (int)AllBattleProp.Maxhp, (BattleProp[(int)AllBattleProp.Maxhp]) + GetAddProps(pet.UpPropsList, (byte)AllBattleProp.Maxhp));
                AddPros(ary, (int)AllBattleProp.Physicaldamage, (BattleProp[(int)AllBattleProp.Physicaldamage]) + GetAddProps(pet.UpPropsList, (byte)AllBattleProp.Physicaldamage));
                AddPros(ary, (int)AllBattleProp.Magicdamage, (BattleProp[(int)AllBattleProp.Magicdamage]) + GetAddProps(pet.UpPropsList, (byte)AllBattleProp.Magicdamage));
                AddPros(ary, (int)AllBattleProp.Physicaldefence, (BattleProp[(int)AllBattleProp.Physicaldefence]) + GetAddProps(pet.UpPropsList, (byte)AllBattleProp.Physicaldefence));
                AddPros(ary, (int)AllBattleProp.Magicdefence, (BattleProp[(int)AllBattleProp.Magicdefence]) + GetAddProps(pet.UpPropsList, (byte)AllBattleProp.Magicdefence));
                AddPros(ary, (int)AllBattleProp.Critical, (BattleProp[(int)AllBattleProp.Critical]) + GetAddProps(pet.UpPropsList, (byte)AllBattleProp.Critical));
                AddPros(ary, (int)AllBattleProp.Hit, (BattleProp[(int)AllBattleProp.Hit]) + GetAddProps(pet.UpPropsList, (byte)AllBattleProp.Hit));
            }
            // Sorted by key, the same order the server-sent path in GS2U_BattlePropList produces.
            ary.Sort((x, y) =>
            {
                return x.key - y.key;
            });
        }

        /// <summary>
        /// Value of the first training entry with that key, or 0 when there is none or the list is
        /// null.
        /// </summary>
        private float GetAddProps(List<UpPropsNode> ups, byte type)
        {
            float value = 0;
            if (ups != null)
            {
                for (int i = 0; i < ups.Count; i++)
                {
                    if (ups[i].Key == type)
                    {
                        value = ups[i].Value;
                        break;
                    }
                }
            }
            return value;
        }
        //根据星级获取属性倍数
        public float getPetStarArg(int groupID, int Star)
        {
            // A missing reborn row gives a neutral multiplier of 1.
            Cfgpetreborn cfg = Singleton<MAndPManager>.Instance.GetCfgPetReborn(groupID, Star);
            if (cfg != null)
            {
                return cfg.star;
            }
            return 1;
        }

        /// <summary>
        /// 根据进阶获取进阶
        /// </summary>
        public float getPetQualityArg(int Quality)
        {
            // Reads a global setting whose name ends in the quality number; quality 3 reads
            // petQuality3.
            return Cfgglobalsetup.GetFloat("petQuality" + Quality);
        }

        public float getPetTrunRaw(int groupID, int Raw)
        {
            Cfgpetreborn cfg = Singleton<MAndPManager>.Instance.GetCfgPetReborn(groupID, Raw);
            if (cfg != null)
            {
                return cfg.reborn;
            }
            return 1;
        }

        /// <summary>
        /// Fills BattleProp with eight base attributes from the level property rows 1 and 2, the
        /// pet's multipliers, the rebirth and star rows for its quality, and equipment when it is
        /// fighting.
        /// </summary>
        public void calcPetBaseProp(MAPNode m, int petID, int level, int star, int raw, Dictionary<int, float> BattleProp)
        {
            Cfgpet info = Cfgpet.Get(petID);
            float starArg = getPetStarArg(info.EnhCost, star);
            float rawArg = getPetTrunRaw(info.EnhCost, raw);

            CfgpetLevelProperty basePetProperty = CfgpetLevelProperty.Get(1);
            CfgpetLevelProperty basePetQualityProperty = CfgpetLevelProperty.Get(2);

            float quanityArg = getPetQualityArg(info.Petquality);
            //多加一个幅度叠加
            Cfgpet_rebirth cfgRebirth = Cfgpet_rebirth.GetRebirthByRebirthAndQuality(raw, info.Petquality);
            Cfgpet_star cfgStart = Cfgpet_star.GetStarByStarAndQuality(star, info.Petquality);

            float tempArar = 0;
            float preValue = 0;

            List<PropsDefine> rebornProperty = new List<PropsDefine>();
            // Equipment counts only for a pet in BattleIn or BattleOut; each piece's attributes
            // are summed per key across EquipList.
            Dictionary<int, float> equipProp = new Dictionary<int, float>();
            //计算装备能够提升的属性
            if (m.Status == TState.BattleIn || m.Status == TState.BattleOut)
            {
                for (int i = 0; i < EquipList.Count; i++)
                {
                    // rebornProperty is a reused scratch list; clearing it each time keeps one
                    // piece's values out of the next.
                    rebornProperty.Clear();
                    CalcEquipPros(rebornProperty, EquipList[i].m_equipID, EquipList[i].m_equipLv);
                    for (int j = 0; j < rebornProperty.Count; j++)
                    {
                        if (equipProp.ContainsKey(rebornProperty[j].key))
                        {
                            equipProp[rebornProperty[j].key] += rebornProperty[j].value;
                        }
                        else
                        {
                            equipProp.Add(rebornProperty[j].key, rebornProperty[j].value);
                        }
                    }
                }
            }

            // Each of these attributes follows one formula: (base row value × base_Multi + quality
            // row value × quality_Multi × (1 + rebirth multiplier) × (level - 1)) × the pet's
            // attribute multiplier, plus the flat rebirth and star bonuses and the equipment
            // total. Missing rebirth or star rows count as 0.
            preValue = equipProp.Count == 0 || !equipProp.ContainsKey(138) ? 0 : equipProp[138];
            // Example: base 10, base_Multi 2, quality row 3, quality_Multi 1, rebirth multiplier
            // 0.5, level 5, attribute multiplier 1, rebirth flat 4, star flat 6 and no equipment
            // give (20 + 3 × 1 × 1.5 × 4) × 1 + 4 + 6 = 48. At level 1 the quality term drops out.
            tempArar = (basePetProperty.PhysicalDefence * info.base_Multi + basePetQualityProperty.PhysicalDefence * info.quality_Multi * (1 + (cfgRebirth == null ? 0 : cfgRebirth.PhysicalDefenceMultiply)) * (level - 1)) * info.PhysicalDefence_Multi + (cfgRebirth == null ? 0 : cfgRebirth.PhysicalDefence) + (cfgStart == null ? 0 : cfgStart.PhysicalDefence) + preValue;
            setBaseBattleProp((int)AllBattleProp.Physicaldefence, tempArar, BattleProp);
            preValue = (equipProp.Count == 0 || !equipProp.ContainsKey(139) ? 0 : equipProp[139]);
            tempArar = (basePetProperty.MagicDefence * info.base_Multi + (basePetQualityProperty.MagicDefence * info.quality_Multi * (1 + (cfgRebirth == null ? 0 : cfgRebirth.MagicDefenceMultiply)) * (level - 1))) * info.MagicDefence_Multi + (cfgRebirth == null ? 0 : cfgRebirth.MagicDefence) + (cfgStart == null ? 0 : cfgStart.MagicDefence) + preValue;
            setBaseBattleProp((int)AllBattleProp.Magicdefence, tempArar, BattleProp);


            preValue = equipProp.Count == 0 || !equipProp.ContainsKey((int)AllBattleProp.Physicaldamage) ? 0 : equipProp[(int)AllBattleProp.Physicaldamage];
            tempArar = (basePetProperty.PhysicalAttack * info.base_Multi + basePetQualityProperty.PhysicalAttack * info.quality_Multi * (1 + (cfgRebirth == null ? 0 : cfgRebirth.PhysicalAttackMultiply)) * (level - 1)) * info.PhysicalAttack_Multi + (cfgRebirth == null ? 0 : cfgRebirth.PhysicalAttack) + (cfgStart == null ? 0 : cfgStart.PhysicalAttack) + preValue;
            setBaseBattleProp((int)AllBattleProp.Physicaldamage, tempArar, BattleProp);

            preValue = equipProp.Count == 0 || !equipProp.ContainsKey((int)AllBattleProp.Magicdamage) ? 0 : equipProp[(int)AllBattleProp.Magicdamage];
            tempArar = (basePetProperty.MagicAttack * info.base_Multi + basePetQualityProperty.MagicAttack * info.quality_Multi * (1 + (cfgRebirth == null ? 0 : cfgRebirth.MagicAttackMultiply)) * (level - 1)) * info.MagicAttack_Multi + (cfgRebirth == null ? 0 : cfgRebirth.MagicAttack) + (cfgStart == null ? 0 : cfgStart.MagicAttack) + preValue;
            setBaseBattleProp((int)AllBattleProp.Magicdamage, tempArar, BattleProp);

            preValue = equipProp.Count == 0 || !equipProp.ContainsKey((int)AllBattleProp.Maxhp) ? 0 : equipProp[(int)AllBattleProp.Maxhp];
            tempArar = (basePetProperty.MaxHP2 * info.base_Multi + basePetQualityProperty.MaxHP2 * info.quality_Multi * (1 + (cfgRebirth == null ? 0 : cfgRebirth.MaxHP2Multiply)) * (level - 1)) * info.MaxHP_Multi + (cfgRebirth == null ? 0 : cfgRebirth.MaxHP2) + (cfgStart == null ? 0 : cfgStart.MaxHP2) + preValue;
            setBaseBattleProp((int)AllBattleProp.Maxhp, tempArar, BattleProp);

            setBaseBattleProp((int)AllBattleProp.Mountspeed, info.RunSpeed, BattleProp);

            // Critical and hit take no rebirth, star or equipment terms.
            tempArar = (basePetProperty.CriticalLevel * info.base_Multi + basePetQualityProperty.CriticalLevel * info.quality_Multi * 1 * (level - 1)) * info.CriticalLevel_Multi;
            setBaseBattleProp((int)AllBattleProp.Critical, tempArar, BattleProp);

            tempArar = (basePetProperty.HitLevel * info.base_Multi + basePetQualityProperty.HitLevel * info.quality_Multi * 1 * (level - 1)) * info.HitLevel_Multi;
            setBaseBattleProp((int)AllBattleProp.Hit, tempArar, BattleProp);
        }

		/// <summary>
		/// Stores the value under the key, replacing any earlier one.
		/// </summary>
		public void setBaseBattleProp(int Index, float Value, Dictionary<int,float> BattleProp)
        {
            BattleProp[Index] = Value;
            if (!BattleProp.TryGetValue(Index, out Value))
            {
                BattleProp.Add(Index, Value);
            }
        }

        /// <summary>
        /// Overwrites the value of the first entry with that key, keeping its calcType, or appends
        /// a new entry with calcType false.
        /// </summary>
        private static void AddPros(List<PropsDefine> ary, int key, float value)
        {
            int i = 0;
            for (; i < ary.Count; i++)
            {
                var temp = ary[i];
                if (temp.key == key)
                {
                    temp.value = value;
                    break;
                }
            }
            if (i >= ary.Count)
            {
                PropsDefine pro = new PropsDefine();
                pro.key = key;
                pro.value = value;
                pro.calcType = false;
                ary.Add(pro);
            }
        }

        public void CalcEquipPros(List<PropsDefine> ary, int id, int level)
        {
            CfgpetEquipment info = CfgpetEquipment.Get(id);
            if (info == null || info.BaseProperty == null)
            {
                return;
            }
            for (int i = 0, len = info.BaseProperty.Length; i < len; i++)
            {
                // 格式 {属性Keys类型,调配系数A, 调配系数B}
                float[] basePro = info.BaseProperty[i];
                if (basePro == null || basePro.Length != 3)
                {
                    continue;
                }
                // The rates live in instance fields and are overwritten for each property row.
                m_equipProsRateA = basePro[1];
                m_equipProsRateB = basePro[2];
                bool calcType = false;//true表示增加，反之减少
                int key = (int)basePro[0];
                // Example: a table value of 20, rate A 1.5, rate B 2 and level 10 give 20 × 1.5 +
                // 10 × 2 = 50. With no matching level row the table value stays 0 and only the
                // level term remains.
                float value = 0;
                // The level row's PropertyIndex entries are {key, value, flag}; the first with
                // this key supplies the table value and the calcType flag.
                CfgpetEquipmentLevel eInfo = CfgpetEquipmentLevel.Get(level);
                if (eInfo != null && eInfo.PropertyIndex != null)
                {
                    for (int j = 0; j < eInfo.PropertyIndex.Length; j++)
                    {
                        int[] pArr = eInfo.PropertyIndex[j];
                        if (pArr != null && pArr.Length == 3)
                        {
                            if (pArr[0] == key)
                            {
                                calcType = pArr[2] != 0;
                                value = pArr[1];
                                break;
                            }
                        }
                    }
                }
                // 调配公式 = 表格中的“属性A”*调配系数A+Level*调配系数B
                value = (value * m_equipProsRateA + level * m_equipProsRateB);
                int index = 0;
                for (; index < ary.Count; index++)
                {
                    PropsDefine temp = ary[index];
                    if (temp != null && temp.key == key)
                    {
                        // An existing entry with this key accumulates the value and keeps its
                        // calcType; only new entries take the flag from the level table.
                        temp.value += value;
                        break;
                    }
                }
                // 没有找到这个属性，则添加一条属性
                if (index >= ary.Count)
                {
                    PropsDefine pro = new PropsDefine();
                    pro.key = key;
                    pro.value = value;
                    pro.calcType = calcType;
                    ary.Add(pro);
                }
            }
        }

        /// <summary>
        /// 计算战力属性（主要是对战装上阵的宠物）
        /// </summary>
        public void GetAssistPros(int id, Dictionary<int, PropsDefine> outArry)
        {
            // Adds this pet's holy damage, attack, defence, Maxhp and physical damage, scaled by
            // the petAssist goods value (1 when absent), into outArry, accumulating onto entries
            // already there.
            if (outArry == null)
            {
                outArry = new Dictionary<int, PropsDefine>();
            }
            MAPNode info = GetInfoByID((ushort)id);
            if (info != null)
            {
                List<PropsDefine> props = new List<PropsDefine>();
                CalcBaseProps(props, info.ID, info.Quality, info.Star, info.reBorn);
                // Example: Maxhp 2000 at rate 0.1 adds 200.
                float rate = Goods.GoodsValue.GetFloat("petAssist", 1);
                for (int i = 0; i < props.Count; i++)
                {
                    PropsDefine item = props[i];
                    var isAssistProp = (((AllBattleProp)item.key) == AllBattleProp.Holydamage ||
                        ((AllBattleProp)item.key) == AllBattleProp.Attack ||
                        ((AllBattleProp)item.key) == AllBattleProp.Defence ||
                        ((AllBattleProp)item.key) == AllBattleProp.Maxhp ||
                        ((AllBattleProp)item.key) == AllBattleProp.Physicaldamage);
                    if (isAssistProp)
                    {
                        PropsDefine r = null;
                        if (!outArry.TryGetValue(item.key, out r))
                        {
                            r = new PropsDefine();
                            r.key = item.key;
                            r.value = 0;
                            r.calcType = false;
                            outArry.Add(r.key, r);
                        }
                        r.value += item.value * rate;
                    }
                }
            }
        }

        /// <summary>
        /// Sums the five assist attributes, truncating each to int before adding. Example: 200.7
        /// and 35.9 give 235.
        /// </summary>
        public int GetAssist(int id)
        {
            int value = 0;
            Dictionary<int, PropsDefine> ary = new Dictionary<int, PropsDefine>();
            GetAssistPros(id, ary);
            foreach (var item in ary)
            {
                var isAssistProp = (((AllBattleProp)item.Key) == AllBattleProp.Holydamage ||
                        ((AllBattleProp)item.Key) == AllBattleProp.Attack ||
                        ((AllBattleProp)item.Key) == AllBattleProp.Defence ||
                        ((AllBattleProp)item.Key) == AllBattleProp.Maxhp ||
                        ((AllBattleProp)item.Key) == AllBattleProp.Physicaldamage);
                if (isAssistProp)
                {
                    value += (int)item.Value.value;
                }
            }
            return value;
        }

        /// <summary>
        /// 计算战力属性（主要是对战装上阵的宠物）
        /// </summary>
        public void GetAllAssistPros(Dictionary<int, PropsDefine> outArry)
        {
            // Accumulates every pet in Assist status into one dictionary, so the same key from
            // several pets is summed.
            if (m_mapetList != null)
            {
                for (int i = 0; i < m_mapetList.Count; i++)
                {
                    if (m_mapetList[i].Status == TState.Assist)
                    {
                        GetAssistPros(m_mapetList[i].ID, outArry);
                    }
                }
            }
        }

        /// <summary>
        /// Appends to the caller's list without clearing it first.
        /// </summary>
        public void GetAllAssistPros(List<PropsDefine> outArry)
        {
            if (outArry == null)
            {
                outArry = new List<PropsDefine>();
            }
            var temp = new Dictionary<int, PropsDefine>();
            GetAllAssistPros(temp);
            foreach (var item in temp)
            {
                outArry.Add(item.Value);
            }
        }

        /// <summary>
        /// Stores the target pet before showing the dialog; the confirm button reads it back
        /// through ConfirmSwitch, so a second dialog replaces the pending target.
        /// </summary>
        private void SwitchPetMessage(MAPNode info)
        {
            ButtonInformation affirm = new ButtonInformation();
            affirm.buttonName = Singleton<TextManager>.Instance.GetTextConfirm();
            affirm.buttonFunc = ConfirmSwitch;

            ButtonInformation cancel = new ButtonInformation();
            cancel.buttonName = Singleton<TextManager>.Instance.GetTextCancel();
            cancel.buttonFunc = null;

            m_tempSwitch = info;

            string showContent = string.Format(TextManager.GetText_S(TextDef.pet_switchTip), info.Name);

            Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemMsg, showContent, affirm, cancel);
        }

        /// <summary>
        /// Does nothing once ClearData has dropped the pending pet.
        /// </summary>
        private void ConfirmSwitch()
        {
            if (m_tempSwitch != null)
            {
                SwitchPet(m_tempSwitch.ID);
            }
        }

        private MAPNode m_tempSwitch;

        /// <summary>
        /// The pet last reported at BattleIn or above; several stat guards compare against it.
        /// </summary>
        public MAPNode CurBattleInfo
        {
            get { return m_curBattleInfo; }
        }

        public List<MAPNode> MAPetList
        {
            get { return m_mapetList; }
        }

        /// <summary>
        /// Set by the pet list and status handlers; reset by Init, ClearData and Uninitialize.
        /// </summary>
        private MAPNode m_curBattleInfo;
        /// <summary>
        /// One node per displayable config pet, in Init's sort order; nodes are updated in place
        /// and never removed singly, only by clearing the whole list.
        /// </summary>
        private List<MAPNode> m_mapetList = new List<MAPNode>();

        /// <summary>
        /// Handler registration from Initialize, disposed in Uninitialize.
        /// </summary>
        private NetMessageReg m_msgReg;

        /// <summary>
        /// Falls back to a default list of config IDs at level 1 when no server list has arrived;
        /// that default stays until a server list replaces it or ClearData drops it. IDs are
        /// truncated to byte.
        /// </summary>
        public List<PetEquipInfo> EquipList
        {
            get
            {
                if (m_equipList == null)
                {
                    m_equipList = new List<PetEquipInfo>();
                    var ids = Cfgglobalsetup.GetIntArray("pet_equipment");
                    if (ids != null)
                    {
                        if (ids != null)
                        {
                            for (int i = 0; i < ids.Length; i++)
                            {
                                var id = ids[i];
                                PetEquipInfo temp = new PetEquipInfo();
                                temp.m_equipID = (byte)id;
                                temp.m_equipLv = 1;
                                m_equipList.Add(temp);
                            }
                        }
                    }
                }
                return m_equipList;
            }
        }

        /// <summary>
        /// Scratch rates written by CalcEquipPros for each property row.
        /// </summary>
        private float m_equipProsRateA = 1.0f;
        private float m_equipProsRateB = 1.0f;

        /// <summary>
        /// Caches behind LevelInfos and TimeInfos, filled on first read.
        /// </summary>
        private List<int> levelInfos = new List<int>();
        private List<int> timeInfos = new List<int>();
        /// <summary>
        /// Sprite names indexed by quality 0 to 5; indexes 0 and 1 share one sprite.
        /// </summary>
        public string[] QualityName = { "GemGrid_3", "GemGrid_3", "GemGrid_4", "GemGrid_7", "GemGrid_6", "GemGrid_8" };

        /// <summary>
        /// Rank labels filled by Init, six entries.
        /// </summary>
        public String[] MAPTypeName;

        public const Single MAPModelRotationY = -140.0f;
        public byte MaxRebornLevel = 10;
        public byte MaxStarLevel = 10;//升星最大限制

        /// <summary>
        /// Red-point check: true as soon as any pet below the maximum reborn level is newly
        /// obtained, or is lit and meets the level and material needs of its next rebirth, or is
        /// unlit with enough fragments to unlock.
        /// </summary>
        public bool HasPetCanRebron()
        {
            bool isHavePreconditions = MainMenuPanel.IsMenuActive(TMenuType.Mount);//如果前置条件满足才显示红点
            if (!isHavePreconditions)
                return false;

            MAPNode pet = null;
            Cfgpet m_PetInfo = null;
            Cfgpetreborn m_data = null;
            for (int i = 0; i < m_mapetList.Count; i++)
            {
                pet = m_mapetList[i];
                //宠物未达到满进阶
                if (pet!=null && pet.reBorn < MaxRebornLevel)
                {
                    #region 检查宠物是否为可重生
                    if (pet.isNewGetPet)
                        return true;
                    #endregion

                    #region 检查宠物是否达到进阶
                    m_PetInfo = Cfgpet.Get(pet.ID);
                    int costNum = 0;
                    int ownNum = 0;
                    int needID = 0;
                    if (pet.IsLight)
                    {
                        if (m_PetInfo != null && m_PetInfo.avatar != null)
                        {
                            // The next rebirth row, reBorn + 1, sets the pet level needed.
                            // Example: reBorn 2 checks the row for level 3, and a pet at level 40
                            // passes when that row's limit_reborn is 40 or less.
                            m_data = Singleton<MAndPManager>.Instance.GetCfgPetReborn(m_PetInfo.EnhCost, pet.reBorn + 1);
                            bool LimitLevel = m_data != null && pet.level >= m_data.limit_reborn;
                            MAndPAttributePanel.GetStuffIDAndNumber(0, m_PetInfo.avatar, pet.reBorn, ref costNum, ref needID);
                            ownNum = Singleton<BackpackInfoManager>.Instance.GetItemCountInBag(needID);
                            // Both counts must be nonzero, so a cost of 0 or an empty bag never
                            // raises the red point.
                            if (LimitLevel && ownNum >= costNum && costNum != 0 && ownNum != 0)
                            {
                                return true;
                            }
                        }
                    }
                    else
                    {
                        ownNum = Singleton<BackpackInfoManager>.Instance.GetItemCountInBag(m_PetInfo.need_fragment[0]);
                        costNum = m_PetInfo.need_fragment[1];
                        if ( ownNum >= costNum && costNum != 0 && ownNum != 0)
                        {
                            return true;
                        }
                    }
                    #endregion
                }
            }
            return false;
        }

        /// <summary>
        /// Red-point check over the server equipment list only; with no list yet it gives false.
        /// </summary>
        public bool HasPetCanWeaponUp()
        {
            bool isHavePreconditions = MainMenuPanel.IsMenuActive(TMenuType.Mount);//如果前置条件满足才显示红点
            if (!isHavePreconditions)
                return false;

            if (m_equipList == null)
                return false;

            int roleLv = LPersistentData.props.GetBaseProp<int>(RolebaseAttribute.Level);
            int ownMoney = 0;
            int needMoney = 0;
            int ownNum = 0;
            // A piece qualifies when its level is below the role level and the own count from
            // CalNeedAndOwnStuff reaches the need value it returns.
            for (int i = 0; i < m_equipList.Count; i++)
            {
                //计算进阶Stuff和金币数量
               RidePetEquipPanel.CalNeedAndOwnStuff(m_equipList[i], out needMoney, out ownNum, out ownMoney);
                //根据宠物的升级条件判断是否能升级  可操作：  金币足够且等级没达到上限
                if (m_equipList[i].m_equipLv < roleLv && ownNum >= needMoney)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Linear scan of the whole table on each call; returns the first row with this group and
        /// level, or null.
        /// </summary>
        public Cfgpetreborn GetCfgPetReborn(int groupID, int level)
        {
            Cfgpetreborn[] CfgBornTable = Cfgpetreborn.GetAll();
            for (int i = 0; i < CfgBornTable.Length; i++)
            {
                if (CfgBornTable[i].groupid == groupID && CfgBornTable[i].lv == level)
                {
                    return CfgBornTable[i];
                }
            }
            return null;
        }
       


        /// <summary>
        /// 是否替换这个道具
        /// </summary>
        /// <param name="pet"></param>
        /// <param name="itemID"></param>
        /// <returns></returns>
        public bool IsReplaceItem(MAPNode pet, int itemID)
        {
            // Reads the avatar row for the pet's current reborn level; true only when that row has
            // at least three entries and entry 1 equals the item ID. A reborn level past the last
            // row gives false.
            var info = Cfgpet.Get(pet.ID);
            if (info != null)
            {
                if (pet.reBorn >= info.avatar.Length) { return false; }
                int[] nloc = info.avatar[pet.reBorn];
                if (nloc.Length >= 3)
                {
                    if (nloc[1] == itemID) { return true; }
                }
            }
            return false;
        }


        /// <summary>
        /// 设置骑宠重生光效大小
        /// </summary>
        /// <param name="id">宠物或怪物id</param>
        /// <param name="reborn"></param>
        /// <param name="skin"></param>
        public void SetPetRebornEffectScale(int id, int reborn, EntitySkin skin)
        {
            // Accepts either a pet ID or a monster ID that maps to a pet. Reborn 0 gives scale 0;
            // otherwise reborn_scale[reborn - 1] × reborn_effect_scale. Example: reborn 2 with
            // reborn_scale {0.5, 0.8} and an effect scale of 2 gives 1.6.
            var info = Cfgpet.Get(id);
            if (info == null)
            {
                info = Cfgpet.GetPetByMonsterID(id);
            }
            if (info == null) { return; }
            float cur = reborn == 0 ? 0 : info.reborn_scale[reborn - 1];
            if (info != null)
            {
                skin.SetSkinScale(SkinComponentsType.VFXPetRebornHit, cur * info.reborn_effect_scale);
            }
        }
        /// <summary>
        /// 检测背包中道具是否为骑宠碎片道具
        /// </summary>
        /// <param name="m_items"></param>
        public void CheckIsPetPiece(List<NormalItemInfo> m_items)
        {
            // Refreshes the pet panel once per fragment item in the list, so several fragments
            // refresh it several times; Cfgitem.Get is expected to find every item ID.
            if (m_items == null)
                return;
            for (int i = 0; i < m_items.Count; i++)
            {
                if(Cfgitem.Get((int)m_items[i].m_itemID).itemType == (int)SystemUnlockItemType.PetPiece)
                {//该道具为骑宠碎片道具
                    RidePetPanel panel = UIManager.Instance.FindUISceneByType<RidePetPanel>();
                    if ( panel != null)
                    {
                        //刷新骑宠界面 骑宠碎片红点提示
                        panel.OnUpdateListAll();
                    }
                }
            }
        }
    }
}
