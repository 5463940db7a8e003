/*
 * Routes server messages to the scene and applies them to the entities it holds.
 * RegisterNetMessageHandler builds one registration table that pairs each message type with the
 * OnNetMessage overload whose parameter has that type, then lets the UI panel manager register its
 * own handlers. Most handlers here look an entity up by the message's code and do nothing when it
 * is absent or has no props. Otherwise they write the new value into that entity's props, which
 * also emit change messages for HP and HP percent. Duel messages feed the shared
 * CountDownPanelLogic singleton, and a logout removes the entity and raises the scene's disappear
 * signal.
 */
using System;
using System.Collections.Generic;
using Common;
using Network;
using Network.Messages;
using PelroTo;
using UnityEngine;
using String = System.String;
using Object = UnityEngine.Object;

namespace PelnoTra
{
    public partial class Scene : BaseScene
    {
        /// <summary>
        /// The bindings made here are how incoming server messages reach the OnNetMessage overloads
        /// below, so this has to run before the scene can react to server traffic.
        /// </summary>
        private void RegisterNetMessageHandler()
        {
            // m_defferRemoveCache gets its m_scene back-reference to this scene before any handler
            // is bound, so it already points at the scene when the first message arrives.
            m_defferRemoveCache.m_scene = this;
            
            // Each Bind is typed by the message class, and passing the overloaded OnNetMessage
            // lets C# pick the overload whose parameter matches that type. A new message type
            // therefore needs both a Bind line here and an OnNetMessage overload taking it. The
            // whole table is kept in m_msgReg.
            m_msgReg = new NetMessageReg(
            NetMessageReg.Bind<GS2U_PlayerBaseInfo>(OnNetMessage),
            NetMessageReg.Bind<GS2U_LookInfoPlayer>(OnNetMessage),
            NetMessageReg.Bind<GS2U_MonsterList>(OnNetMessage),
            NetMessageReg.Bind<GS2U_PetList>(OnNetMessage),            
            NetMessageReg.Bind<GS2U_PropSync>(OnNetMessage),
            NetMessageReg.Bind<GS2U_MissionObjectList>(OnNetMessage),
            NetMessageReg.Bind<GS2U_TaskUseItemList>(OnNetMessage),
            NetMessageReg.Bind<GS2U_NpcList>(OnNetMessage),
            NetMessageReg.Bind<GS2U_NpcTitleChange>(OnNetMessage),       
            NetMessageReg.Bind<GS2U_ChangeCamp>(OnNetMessage),
            NetMessageReg.Bind<GS2U_PetSleep>(OnNetMessage),
            NetMessageReg.Bind<GS2U_PetReName>(OnNetMessage),
            NetMessageReg.Bind<GS2U_BattleLearnRequest>(OnNetMessage),
            NetMessageReg.Bind<GS2U_BattleLearnResult>(OnNetMessage),
            NetMessageReg.Bind<GS2U_IsTriggerCountDown>(OnNetMessage),
            NetMessageReg.Bind<GS2U_BroadcastVisibleEquipOn>(OnNetMessage),
            NetMessageReg.Bind<GS2U_BroadcastVisibleEquipOff>(OnNetMessage),
            NetMessageReg.Bind<Any_PlayerLogout>(OnNetMessage),
            NetMessageReg.Bind<GS2U_MoveInfo>(OnNetMessage),
            NetMessageReg.Bind<GS2U_PlayerHp>(OnNetMessage),
            NetMessageReg.Bind<GS2U_PlayerSp>(OnNetMessage),
            NetMessageReg.Bind<GS2U_PlayerCour>(OnNetMessage),
            NetMessageReg.Bind<GS2U_BroadcastPlayerHpPC>(OnNetMessage),
            NetMessageReg.Bind<GS2U_StopMove>(OnNetMessage),
            NetMessageReg.Bind<GS2U_KillPlayerResponse>(OnNetMessage),
            NetMessageReg.Bind<GS2U_ClearFightObject>(OnNetMessage),
            NetMessageReg.Bind<GS2U_AttackResult>(OnNetMessage),
            NetMessageReg.Bind<GS2U_TriggerSkill>(OnNetMessage),
            NetMessageReg.Bind<GS2U_AttackOffsetEffect>(OnNetMessage),
            NetMessageReg.Bind<GS2U_UseSkillToObject>(OnNetMessage),
            NetMessageReg.Bind<GS2U_CarrierUseSkillToObject>(OnNetMessage),
            NetMessageReg.Bind<GS2U_UseSkillToPos>(OnNetMessage),
            NetMessageReg.Bind<GS2U_BreakSkill>(OnNetMessage),
            NetMessageReg.Bind<GS2U_AllBattleProp>(OnNetMessage),
            NetMessageReg.Bind<GS2U_PlayerAddExp>(OnNetMessage),
            NetMessageReg.Bind<GS2U_PlayerLevelUp>(OnNetMessage),
            NetMessageReg.Bind<GS2U_PlayerChangedWealth>(OnNetMessage),
            NetMessageReg.Bind<GS2U_MoneyChanges>(OnNetMessage),
            NetMessageReg.Bind<GS2U_PlayerBlood>(OnNetMessage),
            NetMessageReg.Bind<GS2U_SkillInfo>(OnNetMessage),
            NetMessageReg.Bind<GS2U_CallSkill>(OnNetMessage),
            NetMessageReg.Bind<GS2U_ReduceCD>(OnNetMessage),
            NetMessageReg.Bind<GS2U_UpgradeSkill_Result>(OnNetMessage),
            NetMessageReg.Bind<GS2U_OpenSkill>(OnNetMessage),
            NetMessageReg.Bind<GS2U_OpenSlot>(OnNetMessage),
            NetMessageReg.Bind<GS2U_OpenSlotList>(OnNetMessage),
            NetMessageReg.Bind<GS2U_PassiveSkillSlotInfoList>(OnNetMessage),
            NetMessageReg.Bind<GS2U_InitiativeSkillSlotInfoList>(OnNetMessage),
            NetMessageReg.Bind<GS2U_TransformSkillSlotInfoList>(OnNetMessage),
            NetMessageReg.Bind<GS2U_ChangeSkillSlotResult>(OnNetMessage),
            NetMessageReg.Bind<GS2U_BattlePropList>(OnNetMessage),
            NetMessageReg.Bind<GS2U_BuffInfo>(OnNetMessage),
            NetMessageReg.Bind<GS2U_BuffHurt>(OnNetMessage),
            NetMessageReg.Bind<GS2U_Dead>(OnNetMessage),
            NetMessageReg.Bind<GS2U_ForceDeadNow>(OnNetMessage),
            NetMessageReg.Bind<GS2U_AttackSpeed>(OnNetMessage),
            NetMessageReg.Bind<GS2U_BroadcastPlayerRevive>(OnNetMessage),
            NetMessageReg.Bind<GS2U_PlayerRevive>(OnNetMessage),
            NetMessageReg.Bind<GS2U_ShiftTo>(OnNetMessage),
            NetMessageReg.Bind<Any_ChangeMap>(OnNetMessage),
            NetMessageReg.Bind<GS2U_InvateEnterCopyMap>(OnNetMessage),
            NetMessageReg.Bind<GS2U_AddArenaTeamMemberRequest>(OnNetMessage),
            NetMessageReg.Bind<GS2U_ResetCopyMap>(OnNetMessage),
            NetMessageReg.Bind<GS2U_MonsterSpeed>(OnNetMessage),
            NetMessageReg.Bind<GS2U_HateInfo>(OnNetMessage),
            NetMessageReg.Bind<GS2U_InitEquip>(OnNetMessage),
            NetMessageReg.Bind<GS2U_OnMountPetAck>(OnNetMessage),
            NetMessageReg.Bind<GS2U_PetRawLvlChange>(OnNetMessage),
            NetMessageReg.Bind<GS2U_OffMountPetAck>(OnNetMessage),
            NetMessageReg.Bind<GS2U_ResponseChangePKMode>(OnNetMessage),
            NetMessageReg.Bind<GS2U_TransferNewPos>(OnNetMessage),
            NetMessageReg.Bind<GS2U_BroadcastDisapear>(OnNetMessage),
            NetMessageReg.Bind<GS2U_BroadcastDisapearFast>(OnNetMessage),
            NetMessageReg.Bind<GS2U_CopyMapProcess>(OnNetMessage),
            NetMessageReg.Bind<GS2U_UseItemResult>(OnNetMessage),
            NetMessageReg.Bind<GS2U_LookMountInfo>(OnNetMessage),
            NetMessageReg.Bind<GS2U_MountShapeList>(OnNetMessage),
            NetMessageReg.Bind<GS2U_NewMountShape>(OnNetMessage),
            NetMessageReg.Bind<MountShapeShift>(OnNetMessage),
            NetMessageReg.Bind<GS2U_DashTo>(OnNetMessage),
            NetMessageReg.Bind<GS2U_DeadToTeam>(OnNetMessage),
            NetMessageReg.Bind<GS2U_BroadcastTeamRevive>(OnNetMessage),
            NetMessageReg.Bind<GS2U_TeamInfo>(OnNetMessage),
            NetMessageReg.Bind<GS2U_CopyMapResult>(OnNetMessage),
            NetMessageReg.Bind<GS2U_RequestAutoDealAck>(OnNetMessage),
            NetMessageReg.Bind<GS2U_CopyMapStatHurtList>(OnNetMessage),
            NetMessageReg.Bind<GS2U_BlockStatusChange>(OnNetMessage),
            NetMessageReg.Bind<GS2U_NpcMomentMove>(OnNetMessage),
            NetMessageReg.Bind<GS2U_RequestTargetCopyMapScore>(OnNetMessage),
            NetMessageReg.Bind<GS2U_SendRank>(OnNetMessage),
            NetMessageReg.Bind<GS2U_SendPropList>(OnNetMessage),
            NetMessageReg.Bind<GS2U_RefreshRank>(OnNetMessage),
            NetMessageReg.Bind<GS2U_PlayerPhys>(OnNetMessage),
            NetMessageReg.Bind<GS2U_RequestRechargeAck>(OnNetMessage),
            NetMessageReg.Bind<GS2U_OwnTitleList>(OnNetMessage),
            NetMessageReg.Bind<GS2U_AddTitle>(OnNetMessage),
            NetMessageReg.Bind<GS2U_DelTitle>(OnNetMessage),
            NetMessageReg.Bind<GS2U_UseItemExpInDanResult>(OnNetMessage),
            NetMessageReg.Bind<GS2U_returnFriendPos>(OnNetMessage),
            NetMessageReg.Bind<GS2U_MonthCardEndTips>(OnNetMessage),
            NetMessageReg.Bind<GS2U_TalentInitAck>(OnNetMessage),
            NetMessageReg.Bind<GS2U_RequestRechargeHasGiftIDListAck>(OnNetMessage),
            NetMessageReg.Bind<GS2U_PrepareSec>(OnNetMessage),
            NetMessageReg.Bind<GS2U_PlayerInitEnd>(OnNetMessage),
            
            NetMessageReg.Bind<GS2U_GetRewardUpdateResource>(OnNetMessage),
            NetMessageReg.Bind<GS2U_GuildList>(OnNetMessage),
            NetMessageReg.Bind<GS2U_BattleStartSec>(OnNetMessage),
            NetMessageReg.Bind<GS2U_TrunBattleInitList>(OnNetMessage),
            NetMessageReg.Bind<GS2U_TrunBattleResultList>(OnNetMessage),
            NetMessageReg.Bind<GS2U_ResponseBattleAck>(OnNetMessage),
            NetMessageReg.Bind<GS2U_Ladder1v1BattleEnd>(OnNetMessage),
            NetMessageReg.Bind<GS2U_TipsString>(OnNetMessage),
            
            NetMessageReg.Bind<GS2U_RequestChargeOrUseListAck>(OnNetMessage),
            NetMessageReg.Bind<GS2U_GetChargeOrUseGiftAck>(OnNetMessage),
            NetMessageReg.Bind<GS2U_IconLight>(OnNetMessage),
            NetMessageReg.Bind<GS2U_PlayerDead>(OnNetMessage),
            NetMessageReg.Bind<GS2U_PushInfo>(OnNetMessage),
            NetMessageReg.Bind<GS2U_CrossStep>(OnNetMessage),
            NetMessageReg.Bind<GS2U_BuyLimitedResult>(OnNetMessage),
            NetMessageReg.Bind<GS2U_RequestForeverLimitIDAck>(OnNetMessage),
            NetMessageReg.Bind<GS2U_action_point_info>(OnNetMessage),
            NetMessageReg.Bind<GS2U_copy_map_destory_time>(OnNetMessage),
            NetMessageReg.Bind<GS2U_DoublePetMountInvite>(OnNetMessage),
            NetMessageReg.Bind<GS2U_GridPlayerRotw>(OnNetMessage),
            NetMessageReg.Bind<GS2U_CopyMapSchedulePlayCharacter>(OnNetMessage),
            NetMessageReg.Bind<U2GS2U_CopyMapScheduleShow2>(OnNetMessage),
            NetMessageReg.Bind<GS2U_CopyMapProcessCurrentScheduleStatus>(OnNetMessage),
            NetMessageReg.Bind<GS2U_monsterChange>(OnNetMessage),
            NetMessageReg.Bind<GS2U_SendGiftNotice>(OnNetMessage),
            NetMessageReg.Bind<GS2U_CopymapFailed>(OnNetMessage),
            NetMessageReg.Bind<GS2U_MapLineList>(OnNetMessage),
            NetMessageReg.Bind<GS2U_CollectObj_Failed>(OnNetMessage),
            NetMessageReg.Bind<GS2U_XmlNoticeResponse>(OnNetMessage)
            );

        	// Panel logic registers its own message handlers only after the scene's table has been
        	// built.
        	Singleton<PanelLogicManager>.Instance.RegisterUINetMsg();

        } 
        
        void OnNetMessage(GS2U_InitEquip msg)
        {
          
        }        

        /// <summary>
        /// Acts only when the entity set exists and the code resolves to a Pet; the pet itself
        /// reads the sleep message and decides what to do with it.
        /// </summary>
        void OnNetMessage(GS2U_PetSleep msg)
        {
            if (entities != null)
            {
                Pet pet = this.Find<Pet>(msg.m_code);
                if (pet != null)
                {
                    pet.OnHandleSleepMessage(msg);
                }
            }
        }
        

        
        /// <summary>
        /// A code that does not resolve to a Pet is ignored; otherwise the pet takes its new name
        /// straight from m_name.
        /// </summary>
        void OnNetMessage(GS2U_PetReName msg)
        {
            Pet p = this.Find<Pet>(msg.m_code);
            if (p != null)
            {
                p.ReName(msg.m_name);
            }
        }
        
        /// <summary>
        /// The camp value is stored as its int value in the Camp base property. Unknown codes and
        /// characters without props are skipped.
        /// </summary>
        void OnNetMessage(GS2U_ChangeCamp msg)
        {
            Character ch = this.Find<Character>(msg.m_code);
            if (ch != null)
            {
                if (ch.props != null)
                {
                    ch.props.SetBaseProp(RolebaseAttribute.Camp, (int)msg.m_camp);                 
                }
            }

        }
        
        /// <summary>
        /// The duel request goes straight to CombatUtil; no entity lookup or scene state is
        /// involved here.
        /// </summary>
        void OnNetMessage(GS2U_BattleLearnRequest msg)
        {

            CombatUtil.ReceiveDuelRequest(msg);
            
            
        }
        
        /// <summary>
        /// m_code and m_targetCode name the two sides of a duel, and only the local player's side
        /// matters. Nothing happens unless the entity set, the local player and its props all
        /// exist.
        /// </summary>
        void OnNetMessage(GS2U_BattleLearnResult msg)
        {
            if (msg != null)
            {
                if (entities != null)
                {
                    LocalPlayer LP = entities.localPlayer as LocalPlayer;
                    if (LP != null)
                    {
                        if (LP.props != null)
                        {
                            // Records the opponent: if LP.code equals m_code the duel code becomes
                            // m_targetCode, and in the reverse case it becomes m_code. A local
                            // player on neither side records nothing.
                            if (LP.code == msg.m_code)
                            {
                                LP.props.SetDuelCode(msg.m_targetCode);
                            }
                            else if (LP.code == msg.m_targetCode)
                            {
                                LP.props.SetDuelCode(msg.m_code);
                            }

                            // Picks DuelResultShow from the local player's side. With local code
                            // 7, m_code 7 and m_targetCode 9, result 0 sets 0, result 1 sets 1 and
                            // result 2 sets 2. If the local player were 9 instead, results 0 and 1
                            // would give 1 and 0. Any other result value, or a local player on
                            // neither side, leaves the panel value unchanged.
                            if (msg.m_result == 0)
                            {
                                if (msg.m_targetCode == LP.code)
                                {
                                    Singleton<CountDownPanelLogic>.Instance.DuelResultShow = 1;
                                }
                                else if (msg.m_code == LP.code)
                                {
                                    Singleton<CountDownPanelLogic>.Instance.DuelResultShow = 0;
                                }
                            }
                            else if (msg.m_result == 1)
                            {
                                if (msg.m_targetCode == LP.code)
                                {
                                    Singleton<CountDownPanelLogic>.Instance.DuelResultShow = 0;
                                }
                                else if (msg.m_code == LP.code)
                                {
                                    Singleton<CountDownPanelLogic>.Instance.DuelResultShow = 1;
                                }
                            }
                            else if (msg.m_result == 2)
                            {
                                if (msg.m_targetCode == LP.code || msg.m_code == LP.code)
                                {
                                    Singleton<CountDownPanelLogic>.Instance.DuelResultShow = 2;
                                }
                            }
                        }
                    }


                }
            }
        }

        /// <summary>
        /// m_isTrigger values 0 and 1 map to false and true, and any other value is ignored. m_flag
        /// is cast directly to DuelCountDownState, so its number must match that enum. Both
        /// branches pass the same fixed 5 as the third argument.
        /// </summary>
        void OnNetMessage(GS2U_IsTriggerCountDown msg)
        {
            if (msg != null)
            {
                if (msg.m_isTrigger == 0)
                {
                    Singleton<CountDownPanelLogic>.Instance.SetCountDown(false, (DuelCountDownState)msg.m_flag, 5);
                }
                else if (msg.m_isTrigger == 1)
                {
                    Singleton<CountDownPanelLogic>.Instance.SetCountDown(true, (DuelCountDownState)msg.m_flag, 5);
                }
            }
        }
        
        /// <summary>
        /// Only remote players are looked up, so a code belonging to the local player changes
        /// nothing here. The equip ID is narrowed from the message field to int before Equip.
        /// </summary>
        void OnNetMessage(GS2U_BroadcastVisibleEquipOn msg)
        {
            RemotePlayer RP = this.Find<RemotePlayer>(msg.m_code);
            if (RP != null)
            {
                RP.Equip((int)msg.m_equip.m_equipID);
            }
        }
        
        /// <summary>
        /// m_type is cast to int and then to EquipmentType, so its numeric value must line up with
        /// that enum's values.
        /// </summary>
        void OnNetMessage(GS2U_BroadcastVisibleEquipOff msg)
        {
           
            RemotePlayer RP = this.Find<RemotePlayer>(msg.m_code);
            if (RP != null)
            {
               RP.UnEquip((EquipmentDefine.EquipmentType)(int)msg.m_type);
            }
        }

        /// <summary>
        /// The whole update goes to the character's props through PropSync, which receives the raw
        /// message. Unknown codes and characters without props are skipped.
        /// </summary>
        void OnNetMessage(GS2U_PropSync msg)
        {
            Character ch = this.Find<Character>(msg.m_code);
            if (ch != null)
            {
                if (ch.props != null)
                {
                    ch.props.PropSync(msg);
                }
            }
        }                        

        /// <summary>
        /// A logout carrying the player's own code is ignored, so the local player is never removed
        /// through this path.
        /// </summary>
        void OnNetMessage(Any_PlayerLogout msg)
        {
            if (entities != null)
            {
                if (entities.playerCode == msg.m_code)                
                    return;

                // A pet has CancelLocal called while it is still in the entity set, before the
                // removal below.
                Entity toremove = entities.Find(msg.m_code);
                if (toremove != null)
                {
                    if ((toremove) as Pet != null)
                    {
                        ((toremove) as Pet).CancelLocal();
                    }
                }
                
                // Removal and the emit_Disapear signal both happen even when Find returned nothing
                // for the code, so listeners hear about every logout of another code.
                entities.Remove(msg.m_code);
                
                Game.Sig.scene.emit_Disapear.Invoke(msg.m_code);
            }
        }
        
        /// <summary>
        /// Uses the local player directly rather than looking up a code. A negative value such as
        /// -3 is logged as an error and stored as 0, so Sp never drops below zero through this
        /// handler.
        /// </summary>
        void OnNetMessage(GS2U_PlayerSp msg)
        {
            if (msg != null)
            {
                LocalPlayer lp = GetLocalPlayer();
                if (lp != null)
                {
                    if (lp.props != null)
                    {
                        int sp = (int)msg.m_sp;
                        if (sp < 0)
                        {
                            ULogFile.sharedInstance.LogError("error : lp sp < 0 !!!!");
                            sp = 0;
                        }
                        lp.props.SetBaseProp(RolebaseAttribute.Sp, sp);
                    }
                }
            }
        }

        /// <summary>
        /// Courage is set on the local player only. Unlike Sp, the value is stored without any
        /// lower bound.
        /// </summary>
        void OnNetMessage(GS2U_PlayerCour msg)
        {
            if (msg != null)
            {
                LocalPlayer lp = GetLocalPlayer();
                if (lp != null)
                {
                    if (lp.props != null)
                    {
                        lp.props.SetBaseProp(RolebaseAttribute.CurCourage, (int)msg.m_cour);
                    }
                }
            }
        }
        
        /// <summary>
        /// Only characters that are local get updated. The delta is taken against the stored Hp
        /// before the new value overwrites it, so the order of these reads and writes matters.
        /// </summary>
        void OnNetMessage(GS2U_PlayerHp msg)
        {
            Character ch = this.Find<Character>(msg.m_code);
            if (ch != null)
            {
                if (ch.props != null && ch.IsLocal())
                {
                    int Hp = ch.props.GetBaseProp<int>(RolebaseAttribute.Hp);
                    int HpDelta = (int)msg.m_hp - Hp;
                    // When the stored Hp is above the PriProp_HP battle property, the new Hp is
                    // stored and Int32.MaxValue is emitted in place of the delta, and HpPerecnt is
                    // not recomputed. Otherwise the real delta is emitted and HpPerecnt becomes
                    // the new Hp over PriProp_HP times 100, truncated toward zero. For example,
                    // with PriProp_HP 1000, stored 400 and message 700, the delta is 300 and the
                    // percent is 70, followed by EmitHpPerMesg(200).
                    if (Hp > ch.props.GetBattleProp(AllBattleProp.PriProp_HP))
                    {
                        ch.props.SetBaseProp(RolebaseAttribute.Hp, (int)msg.m_hp);
                        ch.props.EmitHpMesg(Int32.MaxValue);
                    }
                    else
                    {
                        ch.props.SetBaseProp(RolebaseAttribute.Hp, (int)msg.m_hp);
                        ch.props.EmitHpMesg(HpDelta);
                        ch.props.SetBaseProp(RolebaseAttribute.HpPerecnt,
                            (int)((float)msg.m_hp / (float)ch.props.GetBattleProp(AllBattleProp.PriProp_HP) * 100));
                        ch.props.EmitHpPerMesg(200);
                    }
                    
                    // Only gains produce a HUD combat number, and this runs after either branch.
                    // In the example above, one value of 300 is sent with the single color entry
                    // 16 and null as the first argument. A loss or an unchanged value shows
                    // nothing.
                    if (HpDelta > 0)
                    {
                        List<int> valuelist = new List<int>();
                        valuelist.Add(HpDelta);
                        List<uint> colorlist = new List<uint>();
                        colorlist.Add(16u);
                        HUDSys.HUDManager.GetInstance.CombatMsg(null, ch, colorlist, valuelist, 0, 0);
                    }
                }
            }
        }
        
        /// <summary>
        /// Applies to any character found, not only local ones. The percent change is emitted
        /// before the new percent is stored, because the delta is computed from the stored value.
        /// For example, stored 80 and message 55 give EmitHpPerMesg(-25), and then 55 is stored.
        /// </summary>
        void OnNetMessage(GS2U_BroadcastPlayerHpPC msg)
        {
            if (msg != null)
            {
                if (entities != null)
                {
                    Character ch = this.Find<Character>(msg.m_code);
                    if (ch != null)
                    {
                        if (ch.props != null)
                        {
                            ch.props.EmitHpPerMesg((int)msg.m_hpPC - ch.props.GetBaseProp<int>(RolebaseAttribute.HpPerecnt));
                            ch.props.SetBaseProp(RolebaseAttribute.HpPerecnt, (int)msg.m_hpPC);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Replaces the character's full battle-property set with m_battlePropInfo. A message
        /// without that info, an unknown code or a character without props is skipped.
        /// </summary>
        void OnNetMessage(GS2U_AllBattleProp msg)
        {
            if (msg != null)
            {
                if (msg.m_battlePropInfo != null)
                {
                    if (entities != null)
                    {
                        Character ch = this.Find<Character>(msg.m_code);
                        if (ch != null)
                        {
                            if (ch.props != null)
                            {
                                ch.props.SetAllBattleProp(msg.m_battlePropInfo);
                            }
                        }
                    }
                }
            }
        }

    }
}
