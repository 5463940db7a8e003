/*
 * Handles the client side of a battle-royale style mode. It binds server acknowledgements and
 * syncs to handlers, and keeps the sign-up reply, the rank-sorted participant list and the local
 * player's mode equipment. Changes are passed on to whichever panels are open. Map states 1, 2 and
 * 3 drive the preparation, combat and finish screens. ClearData2 drops per-session panel and
 * player state, while ClearData also forgets the recorded pre-battle equipment. UpdateEquip
 * records a role's real equipment the first time it sees that role, then dresses the character in
 * mode equipment, falling back to the recorded piece; ResetEquip restores the recorded pieces.
 */
using Database;
using PelnoTra;
using Locale;
using Network;
using Network.Messages;
using System;
using System.Collections.Generic;
using UnityEngine;
using Common;

/// <summary>
/// State fields such as allPlayers, aliveApply, m_listVE, preEquipDic and the two panel references
/// are public, so code outside this class can read or replace them between messages.
/// </summary>
public class BattleRoyaleManager : Singleton<BattleRoyaleManager>
{
    /// <summary>
    /// Values are slot indexes into m_listVE and into the four-entry lists in preEquipDic: weapon
    /// 0, hemlet 1, body 2, boots 3. count is the number of slots, not a slot.
    /// </summary>
    public enum BattleRoyaleEquip : int   //生死战场按类型装备
    {
        weapon = 0,
        hemlet = 1,
        body = 2,
        boots = 3,
        count = 4
    }
    //武器、头盔、护甲、靴下

    public string GetEquipBackSprite(BattleRoyaleManager.BattleRoyaleEquip part)
    {
        // Any value outside the four slots, including count, falls through the switch and yields
        // an empty string.
        string equipIcon = "";
        switch (part)
        {
            case BattleRoyaleManager.BattleRoyaleEquip.weapon:
                equipIcon = "equipback_0";
                break;
            case BattleRoyaleManager.BattleRoyaleEquip.hemlet:
                equipIcon = "equipback_1";
                break;
            case BattleRoyaleManager.BattleRoyaleEquip.body:
                // The suffixes 0, 1, 3 and 7 are the same Cfgequipment.Type values that
                // UpdateEquip maps to slots 0 to 3.
                equipIcon = "equipback_3";
                break;
            case BattleRoyaleManager.BattleRoyaleEquip.boots:
                equipIcon = "equipback_7";
                break;
        }
        return equipIcon;
    }

    /// <summary>
    /// Keeps the binding object created in RegistMsg so that UnRegistMsg can dispose it.
    /// </summary>
    private NetMessageReg m_msgReg = null;
    /// <summary>
    /// Guards Initialize and Uninitialize so repeated calls neither register twice nor dispose
    /// twice.
    /// </summary>
    private bool m_isInit = false;
    #region 生命周期

    public override void Initialize()
    {
        if (!m_isInit)
        {
            RegistMsg();
            m_isInit = true;
        }
    }

    public override void Uninitialize()
    {
        if (m_isInit)
        {
            UnRegistMsg();
            m_isInit = false;
        }
    }

    /// <summary>
    /// Also forgets preEquipDic, so later ResetEquip or GetRealEquip calls find nothing until
    /// UpdateEquip records again.
    /// </summary>
    public void ClearData()  //完全清除数据
    {
        ClearData2();
        preEquipDic = null;
    }

    /// <summary>
    /// Leaves preEquipDic intact, so the recorded pre-battle equipment survives leaving the panels;
    /// m_listVE is cleared in place rather than replaced.
    /// </summary>
    public void ClearData2()  //退出界面的时候清除数据
    {
        // Resetting debuffID to 0 makes CheckDeBuff read the id from config again on its next
        // match.
        debuffID = 0;
        this.BattleRoyalePanel = null;
        this.BattleRoyaleEquipPanel = null;
        this.allPlayers = null;
        this.aliveApply = null;
        this.m_listVE.Clear();
    }

    #endregion

    #region 注册网络消息

    private void RegistMsg()
    {
        // The generic argument of each Bind selects which OnNetMessage overload is bound to that
        // message type.
        m_msgReg = new NetMessageReg(
            NetMessageReg.Bind<GS2U_AliveCancel_Ack>(OnNetMessage),
            NetMessageReg.Bind<GS2U_AliveMapState_Sync>(OnNetMessage),
            NetMessageReg.Bind<GS2U_AliveApply_Ack>(OnNetMessage),
            NetMessageReg.Bind<GS2U_AliveRole_Sync>(OnNetMessage),

            NetMessageReg.Bind<GS2U_HisoryForce_Ack>(OnNetMessage),
            NetMessageReg.Bind<GS2U_AliveRolePos_Sync>(OnNetMessage),
            NetMessageReg.Bind<GS2U_AliveCarrier_Sync>(OnNetMessage),
            NetMessageReg.Bind<GS2U_AliveEnterSafeArea_Ack>(OnNetMessage)
        );
    }

    private void UnRegistMsg()
    {
        // When nothing was registered, only the null assignment below runs.
        if (m_msgReg != null)
        {
            m_msgReg.Dispose();
        }

        m_msgReg = null;
    }

    #endregion


    #region 报名

    public void AliveApply_Request()  //报名请求
    {
        // Sent without setting any fields; the reply is handled by the GS2U_AliveApply_Ack
        // overload.
        U2GS_AliveApply_Request codeRetMsg = new U2GS_AliveApply_Request();
        Networker.Instance.SendMessage(codeRetMsg);
    }

    private void OnNetMessage(GS2U_AliveApply_Ack msg)
    {            //返回  报名成功，显示报名成功
        // The whole reply is kept; its m_members list is trimmed later when other members cancel.
        this.aliveApply = msg;
        BattleRoyaleEnterPanel.Close();
        Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, TextManager.GetText_S(TextDef.alive_signupok), null, null, 0, MsgPriority.Low, true, true);

        // The sign-up effect is shown only if the main panel currently exists; otherwise this step
        // is skipped.
        MainPanel mainPanel = Common.UIManager.Instance.FindUISceneByType<MainPanel>();
        if (mainPanel)
        {
            mainPanel.ShowBattleSignUpVfx(true);
        }
    }

    public void CancelApply()     //取消报名
    {
        U2GS_AliveCancel_Request codeRetMsg = new U2GS_AliveCancel_Request();
        Networker.Instance.SendMessage(codeRetMsg);
    }

    private void OnNetMessage(GS2U_AliveCancel_Ack msg)
    {    //返回 如果是自己取消，显示取消报名成功      如果是别人取消,删除存在的
        if (msg == null || msg.m_role == null)
        {
            return;
        }
        // Comparing the cancelling role with the local RoleID decides between clearing the own
        // sign-up and removing another member from the stored list.
        if (msg.m_role.m_id == LPersistentData.props.GetBaseProp<ulong>(RolebaseAttribute.RoleID))
        {
            aliveApply = null;
            Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, TextManager.GetText_S(TextDef.alive_signupcancel), null, null, 0, MsgPriority.Low, true, true);

            MainPanel mainPanel = Common.UIManager.Instance.FindUISceneByType<MainPanel>();
            if (mainPanel)
            {
                mainPanel.ShowBattleSignUpVfx(false);
            }
        }
        else
        {
            if (aliveApply != null && aliveApply.m_members != null)
            {
                // Removes only the first member with a matching id, then stops; with no stored
                // reply or no match nothing changes.
                for (int i = 0; i < aliveApply.m_members.Count; i++)
                {
                    if (aliveApply.m_members[i].m_id == msg.m_role.m_id)
                    {
                        aliveApply.m_members.RemoveAt(i);
                        break;
                    }
                }
            }

        }
    }

    /// <summary>
    /// Holds the local player's mode equipment object ids, indexed by BattleRoyaleEquip; a 0 in a
    /// slot means nothing is worn there, as CheckCanGetEquip treats it.
    /// </summary>
    public List<ushort> m_listVE = new List<ushort>();  //用于比较装备
    #endregion

    #region 战场状态同步
    /// <summary>
    /// Replaced wholesale by each map state sync and sorted there; single-role syncs swap entries
    /// in place.
    /// </summary>
    public List<AliveRole> allPlayers = null;
    public GS2U_AliveApply_Ack aliveApply = null;
    /// <summary>
    /// Keys are role ids; each value holds four equipment ids in weapon, helmet, body, boots order,
    /// with 0 where the slot was empty.
    /// </summary>
    public Dictionary<ulong, List<int>> preEquipDic;    //保存准备阶段的装备    

    private void OnNetMessage(GS2U_AliveMapState_Sync msg)
    {      //根据state状态显示不同界面
        if (msg == null)
        {
            return;
        }
        // The list reference from the message is used directly, so the sort below reorders the
        // message's own list.
        allPlayers = msg.m_listRole;
        Cfgmapsetting cfgMS = Cfgmapsetting.Get(WorldState.activeScene.mapId);
        //排序
        if (allPlayers != null)
        {
            // Sorting happens before any panel is updated, so the UpdatePlayer calls below receive
            // players in rank order.
            allPlayers.Sort(new Comparison<AliveRole>(SortPlayers));
        }

        if (msg.m_state == 1)
        {     //状态1，是准备阶段
            // The panels open once per session; later state 1 syncs only refresh the countdown
            // until ClearData2 sets these references back to null.
            if (this.BattleRoyaleEquipPanel == null)
            {
                this.BattleRoyaleEquipPanel = BattleRoyaleEquipPanel.Open();
            }

            if (this.BattleRoyalePanel == null)
            {
                this.BattleRoyalePanel = OpenBattleRoyalePanel();
            }
            else
            {
                this.BattleRoyalePanel.UpdateCountDownPanel(msg.m_sec);
            }

            // The panel's enterBattle flag is cleared first, so the full refresh below runs once
            // for each time the flag is set.
            if (BattleRoyaleEquipPanel.enterBattle)
            {
                BattleRoyaleEquipPanel.enterBattle = false;
                // For the local player, m_listVE takes that role's list before InitEquip is
                // called; every player, the local one included, is then passed to UpdatePlayer.
                for (int i = 0; i < allPlayers.Count; i++)
                {
                    if (allPlayers[i].m_roleID == LPersistentData.props.GetBaseProp<ulong>(RolebaseAttribute.RoleID))
                    {
                        m_listVE = allPlayers[i].m_listVE;
                        this.BattleRoyaleEquipPanel.InitEquip();
                    }
                    this.BattleRoyaleEquipPanel.UpdatePlayer(allPlayers[i]);
                }
            }
        }
        else if (msg.m_state == 2)
        {  //状态2是战斗阶段
            // The combat and finish states only update an already open panel; if state 1 never
            // opened it, these syncs are ignored.
            if (this.BattleRoyalePanel != null)
            {
                this.BattleRoyalePanel.UpdateTime(msg.m_sec);
                this.BattleRoyalePanel.UpdateInfoPanel();
                this.BattleRoyalePanel.ShowGo();
            }
        }
        else if (msg.m_state == 3)
        {     //状态3是结束阶段
            if (this.BattleRoyalePanel != null)
            {
                this.BattleRoyalePanel.UpdateFinishTime(msg.m_sec);
                this.BattleRoyalePanel.ShowResultPanel();
            }
        }
    }

    #region//门口的BattleRoyalePanel
    public BattleRoyalePanel BattleRoyalePanel = null;   //门口的BattleRoyalePanel
    public BattleRoyaleEquipPanel BattleRoyaleEquipPanel = null;     //装备    

    #endregion

    /// <summary>
    /// Matches on the nested m_role.m_id, while UpdateEquip matches on m_roleID; a role not already
    /// in allPlayers is ignored.
    /// </summary>
    private void OnNetMessage(GS2U_AliveRole_Sync msg)
    {  //单个玩家信息变化时同步
        if (msg == null || msg.m_role == null)
        {
            return;
        }
        if (allPlayers == null)
        {
            return;
        }
        for (int i = 0; i < allPlayers.Count; i++)
        {
            if (msg.m_role.m_role.m_id == allPlayers[i].m_role.m_id)
            {
                // Replacing the entry at its index keeps the length and order of allPlayers
                // unchanged.
                allPlayers[i] = msg.m_role;
                //显示装备
                if (msg.m_role.m_role.m_id == LPersistentData.props.GetBaseProp<ulong>(RolebaseAttribute.RoleID))
                {
                    // The local equipment list is refreshed before the panel's UpdateEquip is
                    // called.
                    this.m_listVE = msg.m_role.m_listVE;
                    if (this.BattleRoyaleEquipPanel != null)
                    {
                        this.BattleRoyaleEquipPanel.UpdateEquip();
                    }
                }
                if (this.BattleRoyaleEquipPanel != null)
                {
                    this.BattleRoyaleEquipPanel.UpdatePlayer(msg.m_role);
                }
                break;
            }
        }
    }
    #endregion

    #region 显示进战场获得的最大战力
    public void RequestMaxForce()
    {
        U2GS_HisoryForce_Request msg = new U2GS_HisoryForce_Request();
        Networker.Instance.SendMessage(msg);
    }

    private void OnNetMessage(GS2U_HisoryForce_Ack msg)
    {
        if (msg == null)
        {
            return;
        }
        // The maximum force is shown only on an open enter panel; with no such panel the reply is
        // dropped.
        BattleRoyaleEnterPanel panel = Common.UIManager.Instance.FindUISceneByType<BattleRoyaleEnterPanel>();
        if (panel)
        {
            panel.SetMaxForce(msg.m_maxNotPet);
        }
    }

    #endregion

    #region 同步玩家头像位置

    private void OnNetMessage(GS2U_AliveRolePos_Sync msg)
    {
        if (msg == null)
        {
            return;
        }
        if (msg.m_listPos == null)
        {
            return;
        }
        // The first position sync opens the head panel with the positions; later syncs update the
        // panel that is already open.
        ShowHeadPanel panel = Common.UIManager.Instance.FindUISceneByType<ShowHeadPanel>();
        if (panel == null)
        {
            ShowHeadPanel.Open(msg.m_listPos);
        }
        else
        {
            panel.UpdatePos(msg.m_listPos);
        }
    }



    #endregion

    #region 战场debuff

    private void OnNetMessage(GS2U_AliveCarrier_Sync msg)
    {
        if (msg == null)
        {
            return;
        }
        // The carrier sync is passed to the panel unchanged; without a panel it is dropped.
        if (this.BattleRoyalePanel != null)
        {
            this.BattleRoyalePanel.UpdateDebuffPos(msg);
        }
    }

    private void OnNetMessage(GS2U_AliveEnterSafeArea_Ack msg)
    {
        if (msg == null)
        {
            return;
        }
        if (this.BattleRoyalePanel != null)
        {
            // Entering the safe area hides the debuff effect, the same result as a buff with flag
            // 1 in CheckDeBuff.
            this.BattleRoyalePanel.ShowDeBuffEffect(false);
        }
    }

    public void RequestRvDeBuff()
    {
        // The reply arrives as GS2U_AliveEnterSafeArea_Ack and is handled above.
        U2GS_AliveEnterSafeArea_Request msg = new U2GS_AliveEnterSafeArea_Request();
        Networker.Instance.SendMessage(msg);
    }

    /// <summary>
    /// Cached id of the mode debuff; 0 means it has not been read from config yet.
    /// </summary>
    private int debuffID = 0;
    public void CheckDeBuff(GS2U_BuffInfo buff)
    {
        if (buff == null)
        {
            return;
        }
        RolePropertyComponent rolePC = PelnoTra.LPersistentData.props;
        if (rolePC == null)
        {
            return;
        }
        // Only buffs on the local player's own Code are considered; all others return here.
        if (buff.m_code != rolePC.GetBaseProp<ulong>(RolebaseAttribute.Code))
        {
            return;
        }
        if (debuffID == 0)
        {
            // The first entry of the alive_debuff config array is taken as the debuff id.
            debuffID = Cfgglobalsetup.GetIntArray("alive_debuff")[0];
        }
        // m_buffID is widened to long for the comparison with the int id.
        if ((long)(ulong)buff.m_buffID == debuffID)
        {
            if (this.BattleRoyalePanel == null)
            {
                return;
            }
            // Flag 1 hides the effect and flag 0 shows it; any other flag leaves it as it is.
            if (buff.m_flag == 1)
            {
                this.BattleRoyalePanel.ShowDeBuffEffect(false);
            }
            else if (buff.m_flag == 0)
            {
                this.BattleRoyalePanel.ShowDeBuffEffect(true);
            }
        }
    }

    #endregion

    public void ShowOutTip()
    {
        // The button stored in cancel, labelled with the map_leave_copy text, is the one wired to
        // LeaveMap; the ok button is given no delegate here.
        ButtonInformation cancel = new ButtonInformation();
        cancel.buttonName = TextManager.GetText_S(TextDef.map_leave_copy);

        ButtonInformation ok = new ButtonInformation();
        ok.buttonName = TextManager.GetText_S(TextDef.D_4);

        cancel.buttonDelegate = (go) =>
        {
            LeaveMap();
        };
        Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemMsg, TextManager.GetText_S(TextDef.alive_wanttoquit), cancel, ok, 0, MsgPriority.Low, true, true);
    }

    public void LeaveMap()
    {
        // Sent without setting any fields; no reply to it is handled in this class.
        U2GS_LeaveCopyMap msg = new U2GS_LeaveCopyMap();
        Networker.Instance.SendMessage(msg);
    }

    public BattleRoyalePanel OpenBattleRoyalePanel()
    {
        // Opens the activity process panel and loads the BattleRoyalePanel prefab into it at the
        // given position.
        return ActivityProcessPanel.Open().InitProcessPanel<BattleRoyalePanel>("UI/Panel/BattleRoyalePanel/BattleRoyalePanel", new Vector3(188.3f, 4.7f, 0.0f));
    }

    private int SortPlayers(AliveRole r1, AliveRole r2)
    {
        // Returning 0 for two unranked players treats them as equal; List.Sort is not stable, so
        // their relative order may change.
        if (r1.m_rankID == 0)
        {
            return r2.m_rankID == 0 ? 0 : 1;
        }
        if (r2.m_rankID == 0)
        {
            return -1;
        }
        // Ranked players sort ascending by m_rankID; an unranked player (rank 0) always sorts
        // after a ranked one. Example: ranks 3 and 1 give 3-1=2, so rank 1 comes first.
        return r1.m_rankID - r2.m_rankID;
    }

    #region//获得装备
    //返回可替换的装备，需要和原来的装备类型，子类，品质比较
    public bool CheckCanGetEquip(Cfgalive alive)
    {
        // Maps the item's type to a slot. The item can be taken when that slot is empty, or when
        // the worn item's quality is not above the new one's.
        int index = GetEquipIndexByType(alive.type);
        if (m_listVE[index] == 0)
        {     //不替换
            return true;
        }
        // The slot holds an object id, which is resolved back to its Cfgalive row; if the row is
        // missing, the item is refused.
        Cfgalive job = Cfgalive.GetCfgaliveByObjectID(m_listVE[index]); //已经拥有的装备
        if (job == null)
        {
            return false;
        }
        // Both items are resolved through GetEquipIDCareer before their qualities are compared.
        // Example: worn quality 2 against new 3 gives true; worn 4 against new 3 gives false. If
        // either lookup returns null, the answer is false.
        Cfgequipment tmpEquipment = Cfgequipment.Get(GetEquipIDCareer(job));
        Cfgequipment curEquipment = Cfgequipment.Get(GetEquipIDCareer(alive));
        if (tmpEquipment == null || curEquipment == null)
        {
            return false;
        }
        if (tmpEquipment.QualityType <= curEquipment.QualityType)
        {  //已有装备品质不高于要穿的
            return true;
        }
        return false;
    }

    public int GetEquipIndexByType(int type)
    {
        // Example: type 3 gives index 2 (body), while type 0 and negative types both give 0.
        if (type > 0)
        {
            return type - 1;
        }
        return 0;
    }

    public void ResetEquip(Character localPlayer)
    {
        // With no record for this role, nothing changes; after a restore the whole dictionary is
        // dropped, so records for other roles go too and a second call does nothing.
        if (preEquipDic == null)
        {
            return;
        }
        ulong roleID = localPlayer.props.GetBaseProp<ulong>(RolebaseAttribute.RoleID);
        if (!preEquipDic.ContainsKey(roleID))
        {
            return;
        }
        List<int> tmp = this.preEquipDic[roleID];
        if (tmp != null)
        {
            // The index order 0 to 3 matches how UpdateEquip filled the list.
            localPlayer.Equip(EquipmentDefine.EquipmentType.Weapon, tmp[0]);
            localPlayer.Equip(EquipmentDefine.EquipmentType.Helmet, tmp[1]);
            localPlayer.Equip(EquipmentDefine.EquipmentType.Breastplate, tmp[2]);
            localPlayer.Equip(EquipmentDefine.EquipmentType.Boot, tmp[3]);
            preEquipDic = null;
        }
    }

    //每个职业的装备，子类肯定不同
    public int GetEquipIDCareer(Cfgalive cfgAlive)
    {
        // Walks equipID in order and returns the first match; 0 means no match. A weapon entry
        // (Type 0) matches when its SubType equals that of the weapon in the backpack manager. Any
        // other entry matches when its SubType is 0.
        if (cfgAlive == null)
        {
            return 0;
        }
        Cfgequipment tmpEquipment = null;
        for (int i = 0; i < cfgAlive.equipID.Length; i++)
        {
            tmpEquipment = Cfgequipment.Get(cfgAlive.equipID[i]);
            if (tmpEquipment != null)
            {
                if (tmpEquipment.Type == 0)
                {
                    // A missing backpack weapon or weapon config ends the whole search with 0 at
                    // the first weapon entry, even if later entries are not weapons.
                    int weaponID = Singleton<Goods.BackpackInfoManager>.Instance.GetEquipIDByType(EquipmentDefine.EquipmentType.Weapon);
                    if (weaponID == 0)
                    {
                        return 0;
                    }
                    Cfgequipment characterWeapon = Cfgequipment.Get(weaponID);
                    if (characterWeapon == null)
                    {
                        return 0;
                    }
                    if (tmpEquipment.SubType == characterWeapon.SubType)
                    {
                        return cfgAlive.equipID[i];
                    }
                }
                else
                {
                    if (tmpEquipment.SubType == 0)
                    {
                        return cfgAlive.equipID[i];
                    }
                }
            }
        }
        return 0;
    }

    /// <summary>
    /// 获得玩家真实装备
    /// </summary>
    /// <param name="index">装备序列号</param>
    /// <returns></returns>
    public int GetRealEquip(ulong roleID, int index)
    {
        // Returns 0 when nothing was recorded for the role; index must be 0 to 3, because
        // UpdateEquip stores exactly four entries per role.
        if (preEquipDic == null)
        {
            return 0;
        }
        if (!preEquipDic.ContainsKey(roleID))
        {
            return 0;
        }
        List<int> realEquips = preEquipDic[roleID];
        if (realEquips == null)
        {
            return 0;
        }
        return realEquips[index];
    }

    public void UpdateEquip(PelnoTra.Character character, List<visibleEquip> realEquips)
    {
        // The first call for a role records its real equipment; later calls skip that step, so the
        // record keeps the first set seen.
        ulong roleID = character.props.GetBaseProp<ulong>(RolebaseAttribute.RoleID);
        if (preEquipDic == null)
        {
            preEquipDic = new Dictionary<ulong, List<int>>();
        }
        if (!preEquipDic.ContainsKey(roleID))
        {                                              //没加过就加进去
            List<int> equips = new List<int>();
            Cfgequipment tmpEquipment = null;
            Dictionary<int, int> tmpDic = new Dictionary<int, int>();
            // Every slot starts at 0, so a missing piece is recorded as empty.
            for (int i = 0; i < 4; i++)
            {
                tmpDic.Add(i, 0);
            }
            if (realEquips != null)
            {
                for (int i = 0; i < realEquips.Count; i++)
                {
                    // Types 0, 1, 3 and 7 go to slots 0 to 3 and other types are ignored; a later
                    // item of the same type overwrites an earlier one. Example: items of Type 7
                    // and Type 0 fill slots 3 and 0, leaving slots 1 and 2 at 0.
                    tmpEquipment = Cfgequipment.GetFromDict((int)realEquips[i].m_equipID);
                    if (tmpEquipment != null)
                    {

                        if (tmpEquipment.Type == 0)
                        {
                            tmpDic[0] = tmpEquipment.ID;
                        }
                        else if (tmpEquipment.Type == 1)
                        {
                            tmpDic[1] = tmpEquipment.ID;
                        }
                        else if (tmpEquipment.Type == 3)
                        {
                            tmpDic[2] = tmpEquipment.ID;
                        }
                        else if (tmpEquipment.Type == 7)
                        {
                            tmpDic[3] = tmpEquipment.ID;
                        }
                    }
                }
            }
            for (int i = 0; i < 4; i++)
            {
                equips.Add(tmpDic[i]);
            }
            preEquipDic.Add(roleID, equips);
        }

        // Each slot is dressed with the career equipment id of the role's mode item if it
        // resolves, otherwise with the recorded real item, which may itself be 0; a role missing
        // from allPlayers is not re-dressed.
        if (allPlayers != null)
        {
            for (int i = 0; i < allPlayers.Count; i++)
            {
                if (roleID == allPlayers[i].m_roleID)
                {
                    AliveRole player = allPlayers[i];

                    // Body is set first, then weapon, helmet and boots; the role's m_listVE must
                    // hold at least four entries.
                    Cfgalive alive = Cfgalive.GetCfgaliveByObjectID(player.m_listVE[2]);
                    int realEquipID = 0;
                    realEquipID = alive != null ? GetEquipIDCareer(alive) : 0;
                    if (realEquipID == 0)
                    {
                        realEquipID = GetRealEquip(roleID, 2);
                    }
                    character.Equip(EquipmentDefine.EquipmentType.Breastplate, realEquipID);

                    alive = Cfgalive.GetCfgaliveByObjectID(player.m_listVE[0]);
                    // Inside GetEquipIDCareer, the weapon subtype is matched against the local
                    // backpack's weapon, whichever character is being dressed.
                    realEquipID = alive != null ? Singleton<BattleRoyaleManager>.Instance.GetEquipIDCareer(alive) : 0;
                    if (realEquipID == 0)
                    {
                        realEquipID = GetRealEquip(roleID, 0);
                    }
                    character.Equip(EquipmentDefine.EquipmentType.Weapon, realEquipID);

                    alive = Cfgalive.GetCfgaliveByObjectID(player.m_listVE[1]);
                    realEquipID = alive != null ? GetEquipIDCareer(alive) : 0;
                    if (realEquipID == 0)
                    {
                        realEquipID = GetRealEquip(roleID, 1);
                    }
                    character.Equip(EquipmentDefine.EquipmentType.Helmet, realEquipID);

                    alive = Cfgalive.GetCfgaliveByObjectID(player.m_listVE[3]);
                    realEquipID = alive != null ? GetEquipIDCareer(alive) : 0;
                    if (realEquipID == 0)
                    {
                        realEquipID = GetRealEquip(roleID, 3);
                    }
                    character.Equip(EquipmentDefine.EquipmentType.Boot, realEquipID);

                    break;
                }
            }
        }
    }

    #endregion

}
