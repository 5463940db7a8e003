/*
 * Applies server messages about characters and the local player to the scene. It covers combat and
 * base properties, experience and levels, wealth, skills and skill slots, death and revival, and
 * map changes. Most handlers follow one path: look up the target by its code, either with Find or
 * through entities.localPlayer, and return quietly if the entity table or the target is missing.
 * They then write into the entity's props or skills and raise UI prompts or Game.Sig signals. The
 * scene-level state they share includes entities, expLastTime/expLastNum, deadCaches and
 * m_defferRemoveCache. A map change starts in NetChangeMap, and OnEnterOrExitPlanes strips
 * non-local entities as part of the reload.
 */
using System;
using System.Collections.Generic;
using Common;
using Network;
using Locale;
using System.Collections;
using UnityEngine.Rendering;
using Network.Messages;
using Goods;
using UI;
using TaskSys;
using UnityEngine;
using PelroTo;
using UnityEngine.Rendering;
using JsonFx.Json;
using Database;
using UI;

namespace PelnoTra
{
    public partial class Scene : PelroTo.BaseScene
    {
        #region system
        /// <summary>
        /// Coroutine that resyncs the local player after a position update. It sends
        /// U2GS_PlotDialogueEnd, moves the player to the given x/z only when the cached position
        /// has drifted, and then re-aims the camera at the local player.
        /// </summary>
        private System.Collections.IEnumerator SyncMonsterInPlanes(float x, float z)
        {
            // Yields once, so the message send and repositioning do not run when the coroutine is
            // first stepped; they run on the next step.
            yield return null;

            U2GS_PlotDialogueEnd info = new U2GS_PlotDialogueEnd();
            Networker.Instance.SendMessage(info);

            LocalPlayer localPlayer = GetLocalPlayer();
            if (localPlayer != null && localPlayer.transform != null)
            {
                // x and z form the horizontal plane here, so z goes into Vector2.y to match
                // position2d.
                Vector2 newPos = new Vector2(x, z);
                //判断缓存下来的当前玩家的位置。如果差距比较大的话，则直接拉到服务器当前的位置给
                if ((localPlayer.position2d - newPos).sqrMagnitude > 16f)
                {
                    // The squared-distance test of 16 means a gap of more than 4 units. For
                    // example, a player cached at (0,0) with a server position of (3,3) gives 18
                    // and is moved, while (2,2) gives 8 and is left alone.
                    localPlayer.RayCastToGroundXOZ(new Vector2(x, z));
                }


                // Re-fetches the local player rather than reusing localPlayer; both calls go
                // through GetLocalPlayer.
                SetCameraTarget(GetLocalPlayer());
            }
        }


        /// <summary>
        /// Writes a batch of battle properties to any character, not only the local player. Each
        /// entry's m_index is cast straight to AllBattleProp and its value stored. An update for a
        /// code that Find cannot resolve is dropped.
        /// </summary>
        private void OnNetMessage(Network.Messages.GS2U_BattlePropList msg)
        {
            if (msg == null || msg.m_battleProp == null)    return;
            if (entities == null) return;
            Character character = Find<Character>(msg.m_code);
            if (character != null && character.props != null) {
                for (int i = 0; i < msg.m_battleProp.Count; i++) {
                    // Entries are applied in list order, so if the same index appears twice, the
                    // later value is the one that stays.
                    character.props.SetBattleProp((AllBattleProp)(msg.m_battleProp[i].m_index), msg.m_battleProp[i].m_value);
                }
            }
        }

        /// <summary>
        /// Stores the local player's current experience and shows a throttled experience prompt.
        /// The Exp write happens on every message that reaches a player with props, even when the
        /// prompt is suppressed.
        /// </summary>
        private void OnNetMessage(Network.Messages.GS2U_PlayerAddExp msg)
        {
            if (msg == null) return;
            if (entities == null)    return;
            LocalPlayer player = GetLocalPlayer();
            if (player != null && player.props != null) {
                player.props.SetBaseProp(RolebaseAttribute.Exp, (int)msg.m_curExp);
                // Because && binds tighter than ||, the prompt shows whenever the chat prompt
                // cache holds fewer than 10 items. Otherwise it needs a positive gain that either
                // comes after the one-second window or differs from the last amount. With the
                // cache full, +50 followed by +50 within a second shows once, while +50 then +60
                // shows both.
                if (SimpleChatPanel.GetPromptCacheNum < 10 || msg.m_addExp > 0 && (expLastTime < Time.time || expLastNum != msg.m_addExp))
                {
                    // Records the window deadline one second ahead, plus the amount, so that the
                    // next message can be compared against both.
                    expLastTime = Time.time + 1;
                    expLastNum = msg.m_addExp;
                    SimpleChatPanel.GoodsPrompt(ResourceType.Public, "ExpIcon", string.Empty, 0, msg.m_addExp, (int)msg.m_addPercent);
                }
            }
        }
        /// <summary>
        /// Handles a level change for any player. The local player gets a one-time rating prompt, a
        /// full HP refill, experience values, prompts, a chat line and an analytics event. Other
        /// players only have their HP percent reset. Every found player with props gets the new
        /// Level, and local-player bookkeeping runs at the end.
        /// </summary>
        private void OnNetMessage(Network.Messages.GS2U_PlayerLevelUp msg)
        {
            if (msg == null)  return;
            if (entities == null) return;
            Player chr = Find<Player>(msg.m_code);
            if (chr != null && chr.props != null) {
                if (chr.IsLocal()) {
                    // The role name doubles as the PlayerPrefs key, so the "already prompted" mark
                    // is kept per character name on this device.
                    string tempStr = chr.props.GetBaseProp<string>(RolebaseAttribute.Name);
                    int lv = 10;
                    lv = Cfgglobalsetup.GetInt("awardGiveMarkLevel");
                    // The rating prompt also requires this server-provided flag to be true.
                    bool hasTimerAwardEvaluation =
                    Singleton<GameSettingData>.Instance.TryGetEnumIndexedServerDataFromDict_Bool((uint)ServerDict.eEnumIndexType.TimedAwardDailyEvaluation);

                    uint functionTagMask = 0;
                    Singleton<GameSettingData>.Instance.TryGetServerDataFromDict((ushort)ServerDict.eNumIndexType.TreasureBagProbability, out functionTagMask);
                    // Only the lowest bit is tested. A value of 3 raises the threshold to 100,
                    // while 2 keeps the level read from awardGiveMarkLevel.
                    if ((functionTagMask & 1) > 0)
                    {
                        lv = 100;
                    }
                    // Three conditions must all hold: not prompted before for this name, the new
                    // level at or above the threshold, and the server flag set. With a threshold
                    // of 30, reaching level 30 qualifies; the key is then set to 1 so that later
                    // level-ups skip the prompt.
                    if (PlayerPrefs.GetInt(tempStr, 0) == 0 && msg.m_level >= lv && hasTimerAwardEvaluation)
                    {
                        PlayerPrefs.SetInt(tempStr, 1);
                        ButtonInformation btnLeft = new ButtonInformation();
                        btnLeft.buttonName = TextManager.GetText_S(TextDef.C_4);
                        btnLeft.buttonFunc = null;
                        // The left button's delegate sends the reward request with fixed type and
                        // grade values and logs it. btnRight gets only a caption and no func or
                        // delegate here.
                        btnLeft.buttonDelegate = delegate(UnityEngine.GameObject _go)
                        {
                            U2GS_RechargeGettingEvent nMsg = new U2GS_RechargeGettingEvent();
                            nMsg.m_type = 100;
                            nMsg.m_grade = 0;
                            Networker.Instance.SendMessage(nMsg);
                            ULogFile.sharedInstance.Log("SendMessage U2GS_RechargeGettingEvent 100 评价奖励");
                        };
                        ButtonInformation btnRight = new ButtonInformation();
                        btnRight.buttonName = TextManager.GetText_S(TextDef.D_4);
                        Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemMsg, TextManager.GetText_S(TextDef.goRatingTips), btnLeft, btnRight);
                    }
                    EventSound.play(EventSound.TEvent.LevelUp);
                    // Refills current HP by copying the max-HP battle property into the Hp base
                    // property. The HP message is then emitted so that listeners pick up the new
                    // value.
                    float oldMaxHp = chr.props.GetBattleProp(AllBattleProp.PriProp_HP);
                    chr.props.SetBaseProp(RolebaseAttribute.Hp, (int)oldMaxHp);
                    chr.props.EmitHpMesg(int.MaxValue);
                    chr.props.SetBaseProp(RolebaseAttribute.Exp, (int)msg.m_curExp);
                    chr.props.SetBaseProp(RolebaseAttribute.MaxExp, (int)msg.m_maxExp);
                    // Unlike the exp handler, this prompt is not throttled and shows on every
                    // local level-up.
                    SimpleChatPanel.GoodsPrompt(ResourceType.Public, "ExpIcon", string.Empty, 0, (int)msg.m_addExp, (int)msg.m_addPercent);
                    string text = string.Format(TextManager.GetText_S(TextDef.H_4), msg.m_level);
                    Singleton<ChatManager>.Instance.SystemMsg(text);

                    // for analysis
                    RolePropertyComponent inst = chr.props;
                    // Gathers the fields for the platform level-up report. Each props-based field
                    // falls back to "0" or an empty string when props is null, cash is always "0",
                    // and consumeDay is the current game time as text.
                    string zoneID = PlayerSetting.GetPlayerSettings_str(GamePlayerSettings.Player_string_LastLoginLSID);
                    string roleID = inst == null ? "0" : inst.GetBaseProp<ulong>(RolebaseAttribute.RoleID).ToString();
                    string roleName = inst == null ? "" : inst.GetBaseProp<string>(RolebaseAttribute.Name);
                    string serverId = Singleton<LoginLogic>.Instance.loginInfo.selectedLSInfo.name;
                    string little = inst == null ? "0" : inst.GetBaseProp<int>(RolebaseAttribute.Gold).ToString(); //角色金钱
                    string guildName = inst == null ? "" : inst.GetBaseProp<string>(RolebaseAttribute.GuildName);
                    string vipL = inst == null ? "0" : inst.GetBaseProp<int>(RolebaseAttribute.Vip).ToString();

                    string cash = "0";
                    string consumeDay = GameTime.GetCurTime.ToString();
                    string diamond = inst == null ? "0" : inst.GetBaseProp<int>(RolebaseAttribute.Diamond).ToString(); //代币
                    PlatformInterface.RoleLevelUpEvent((int)msg.m_level, zoneID, roleID, roleName, serverId, little, guildName, vipL, cash, consumeDay, diamond);
                }
                else {
                    // Other players only get their HP percent set to 100 and the percent message
                    // emitted; their absolute HP is not written here.
                    chr.props.SetBaseProp(RolebaseAttribute.HpPerecnt, 100);
                    chr.props.EmitHpPerMesg(200);
                }
                // Level is written for local and remote players alike, after the branch-specific
                // updates.
                chr.props.SetBaseProp(RolebaseAttribute.Level, (int)msg.m_level);
            }

            // This sits outside the props check, so it runs for the local player even when props
            // is null, as long as the player was found.
            if (chr != null && chr.IsLocalPlayer())
            {
                GameSettingData.SubmitExtendData_Level(chr);

                Singleton<BackpackInfoManager>.Instance.CheckCanDressEquip(msg.m_level);
            }
        }

        private void OnNetMessage(Network.Messages.GS2U_PlayerBlood msg)
        {

        }

        /// <summary>
        /// Updates one wealth value of the local player from an absolute amount. The switch picks
        /// the base attribute, plus an optional prompt name (strChgName) and an optional statistics
        /// name (strGasName, set only for Gold and Diamond). For a type not in the switch, atrName
        /// stays RolebaseAttribute.Count and both names stay null, so no prompt or statistics
        /// follow the write.
        /// </summary>
        private void OnNetMessage(Network.Messages.GS2U_PlayerChangedWealth msg)
        {
            if (msg == null)    return;
            if (entities == null)   return;
            LocalPlayer localPlayer = GetLocalPlayer();
            if (localPlayer != null && localPlayer.props != null) {
                RolebaseAttribute atrName = RolebaseAttribute.Count;
                string strChgName = null;
                string strGasName = null;
                uint curWealth;
                WealthType type = (WealthType)msg.m_type;
                switch (type) {
                    case WealthType.Gold: {
                            atrName = RolebaseAttribute.Gold;
                            strChgName = TextManager.GetText_S(TextDef.role_gold);
                            strGasName = TextManager.GetText_S(TextDef.role_gold);
                        } break;
                    case WealthType.BindGold: {
                            atrName = RolebaseAttribute.BindGold;
                            strChgName = TextManager.GetText_S(TextDef.role_BindGold);
                        } break;
                    case WealthType.Diamond: {
                            atrName = RolebaseAttribute.Diamond;
                            strChgName = TextManager.GetText_S(TextDef.role_diamond);
                            strGasName = TextManager.GetText_S(TextDef.role_diamond);
                        } break;
                    case WealthType.Prestige: {
                            atrName = RolebaseAttribute.Prestige;
                        } break;
                    case WealthType.Honor:    {
                            atrName = RolebaseAttribute.Honor;
                        } break;
                    case WealthType.BindDiamond: {
                            atrName = RolebaseAttribute.BindDiamond;
                            strChgName = TextManager.GetText_S(TextDef.consumetype_103);
                        } break;
                    case WealthType.PurpleEssence: {
                            atrName = RolebaseAttribute.PurpleEssence;
                        } break;
                    case WealthType.GoldenEssence: {
                            atrName = RolebaseAttribute.GoldenEssence;
                        } break;
                    case WealthType.Exploit: {
                            atrName = RolebaseAttribute.PripProp_PlayerExploit;
                        } break;
                    case WealthType.Integral: {
                            atrName = RolebaseAttribute.Integral;
                            strChgName = TextManager.GetText_S(TextDef.prompt_getIntegral);
                        }
                        break;
                    case WealthType.MagicCrystal: {
                            atrName = RolebaseAttribute.MagicCrystal;
                            // MagicCrystal and GuildContribution compute their own gain inside the
                            // case. This works because the attribute still holds the old value
                            // until the write after the switch. Their strChgName stays null, so
                            // the generic prompt below does not show a second time.
                            Database.Cfgitem itemDB = Database.Cfgitem.GetFromDict(ItemSet.GetWealthyItemId(WealthType.MagicCrystal));
                            //get from monster killed
                            int deltaWealth = (int)msg.m_wealth - localPlayer.props.GetBaseProp<int>(atrName);
                            if (deltaWealth > 0) {
                                SimpleChatPanel.GoodsPrompt(itemDB, deltaWealth);
                            }
                        }
                        break;
                    case WealthType.GuildContribution: {
                            atrName = RolebaseAttribute.GuildContribute;
                            int oldContri = localPlayer.props.GetBaseProp<int>(RolebaseAttribute.GuildContribute);
                            // For example, a contribution rising from 40 to 55 prompts +15. A drop
                            // shows nothing, but it is still stored below and copied into
                            // GuildManager.selfContribute.
                            if (msg.m_wealth > oldContri) {
                                SimpleChatPanel.GoodsPrompt(ResourceType.Public, "ArmySign_contribute", RoleDefine.GetNameOfWealthyType((int)WealthType.GuildContribution), 0, (int)(msg.m_wealth - oldContri), 0);
                            }
                            Guild.GuildManager.Instance.selfContribute = msg.m_wealth;
                        }
                        break;
                    case WealthType.GroupBuyFreezeDiamond: {
                        atrName = RolebaseAttribute.GroupBuyFreezeDiamond;
                    }
                    break;

                }
                // The old value is read before it is overwritten; the change amounts below are the
                // new value minus this one.
                curWealth = (uint)localPlayer.props.GetBaseProp<int>(atrName);
                localPlayer.props.SetBaseProp(atrName, (int)msg.m_wealth);

                if (strChgName != null) {
                    // The chat prompt only appears for increases. For example, Gold going from 100
                    // to 150 prompts 50, and going from 150 to 100 prompts nothing.
                    if (msg.m_wealth > curWealth) {
                        SimpleChatPanel.GoodsPrompt(strChgName, (int)(msg.m_wealth - curWealth));
                    }

                    // Emit player money change event
                    if (atrName == RolebaseAttribute.Diamond)
                    {
                        // The diamond analytics signal fires on every diamond message that reaches
                        // here, including decreases and unchanged values, together with the
                        // server's reason code.
                        Game.Sig.GameAnalysis.emit_DiamondChanged.Invoke(localPlayer, RolebaseAttribute.Diamond, (int)(msg.m_wealth - curWealth), msg.m_reason);
                    }

                    //new add currency to statistics
                    if (atrName == RolebaseAttribute.Gold || atrName == RolebaseAttribute.Diamond)
                    {
                        if (msg.m_wealth > curWealth)
                        {
                            // Builds a name such as the localized gold text, an underscore, and
                            // the localized increase or decrease word. An unchanged amount falls
                            // into the decrease branch because the test is strictly greater-than.
                            strGasName = strGasName + "_" + TextManager.GetText_S(TextDef.equip_refining_increase);
                        }
                        else
                        {
                            strGasName = strGasName + "_" + TextManager.GetText_S(TextDef.common_decrease);
                        }

                        Dictionary<string, object> info = new Dictionary<string, object>();
                        // The payload is a single-entry JSON object keyed by the reason code's
                        // text, with the change as its value; for example, reason 12 and a gain of
                        // 50 serialize as {"12":50}.
                        info.Add(msg.m_reason.ToString(), (int)(msg.m_wealth - curWealth));
                        string strInfo = JsonFx.Json.JsonWriter.Serialize(info);

                        Game.Sig.CustomEvent.emit_Currency_Statistics.Invoke(strGasName, strInfo);
                    }
                }
            }
        }

        /// <summary>
        /// Applies absolute money values for any number of players in one message. Each wealth type
        /// is mapped to a base attribute by RoleDefine and written directly, with no prompts or
        /// statistics, unlike GS2U_PlayerChangedWealth. Entries whose player code is not found, or
        /// whose money list is empty, are skipped.
        /// </summary>
        private void OnNetMessage(Network.Messages.GS2U_MoneyChanges msg)
        {
            if(null != msg.m_changes)
            {
                for(int i = 0; i < msg.m_changes.Count; i++)
                {
                    Network.Messages.MoneyChanges changes = msg.m_changes[i];
                    if(null != changes.m_moneys && changes.m_moneys.Count > 0)
                    {
                        Player pPlayer = Find<Player>(changes.m_code);
                        if(pPlayer != null)
                        {
                            for(int j = 0; j < changes.m_moneys.Count; j++)
                            {
                                Network.Messages.MoneyInit init = changes.m_moneys[j];
                                RolebaseAttribute atrName = RoleDefine.GetRoleBaseAtrByWealthy((WealthType)init.m_moneyType);
                                pPlayer.props.SetBaseProp(atrName, (int)init.m_value);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Stores the new level on the shared skill prototype held by SkillManager. An unknown
        /// skill id is ignored.
        /// </summary>
        private void OnNetMessage(Network.Messages.GS2U_SkillInfo msg)
        {
            if (msg == null) return;
            SkillProtoClient skillPro = SkillManager.Instance.GetSkillProto(msg.m_id);
            if (skillPro != null) {
                skillPro.m_level = msg.m_level;
            }

        }

        /// <summary>
        /// Fires the named skill on whichever character the message names, through
        /// CombatUtil.SendTriggerSkill.
        /// </summary>
        private void OnNetMessage(Network.Messages.GS2U_CallSkill msg)
        {
            if (msg == null)
                return;

            Character enti = Find<Character>(msg.m_userCode);
            if (enti != null && msg != null)
            {
                CombatUtil.SendTriggerSkill(enti, msg.m_skillId);
            }
        }

        /// <summary>
        /// The local player is taken from entities.localPlayer; the cast yields null if that entity
        /// is not a LocalPlayer, and then the message is ignored.
        /// </summary>
        private void OnNetMessage(Network.Messages.GS2U_ReduceCD msg)
        {
            if (entities == null) return;
            LocalPlayer localPlayer = (entities.localPlayer as LocalPlayer);
            if (localPlayer != null)
            {
                // Overwrites the skill's current cooldown with the server's value.
                localPlayer.skills.SetSkillNowCD(msg.m_skillId, msg.m_cd);
            }
        }

        private void OnNetMessage(Network.Messages.GS2U_UpgradeSkill_Result msg)
        {
        }
        private void OnNetMessage(Network.Messages.GS2U_OpenSkill msg)
        {
            if (entities == null) return;
            LocalPlayer localPlayer = (entities.localPlayer as LocalPlayer);
            if (localPlayer != null)
            {
                // Marks the skill as open at the given level on the local player's skill data.
                localPlayer.skills.SetSkillInfo(msg.m_skillId, true, msg.m_level);
            }
        }

        private void OnNetMessage(Network.Messages.GS2U_OpenSlot msg)
        {
            if (entities == null) return;
            LocalPlayer localPlayer = (entities.localPlayer as LocalPlayer);
            if (localPlayer != null)
            {
                // Each slot type goes to its own list (active, passive or transform); any other
                // type is ignored.
                if (msg.m_openSlot.m_type == SkillSlotType.SkillSlot_Init)
                {
                    localPlayer.skills.AddActiveOpenSlot(msg.m_openSlot.m_slot);
                }
                else if (msg.m_openSlot.m_type == SkillSlotType.SkillSlot_Passive)
                {
                    localPlayer.skills.AddPassiveOpenSlot(msg.m_openSlot.m_slot);
                }
                else if (msg.m_openSlot.m_type == SkillSlotType.SkillSlot_Tansform)
                {
                    localPlayer.skills.AddTransformOpenSlot(msg.m_openSlot.m_slot);
                }
            }
        }

        /// <summary>
        /// Batch form of GS2U_OpenSlot. Each entry is sorted by type in list order, and a null slot
        /// list does nothing.
        /// </summary>
        private void OnNetMessage(Network.Messages.GS2U_OpenSlotList msg)
        {
            if (entities == null) return;
            LocalPlayer localPlayer = (entities.localPlayer as LocalPlayer);
            if (localPlayer != null)
            {
                if (msg.m_slotList != null)
                {
                    for (int i = 0; i < msg.m_slotList.Count; ++i)
                    {
                        if (msg.m_slotList[i].m_type == SkillSlotType.SkillSlot_Init)
                        {
                            localPlayer.skills.AddActiveOpenSlot(msg.m_slotList[i].m_slot);
                        }
                        else if (msg.m_slotList[i].m_type == SkillSlotType.SkillSlot_Passive)
                        {
                            localPlayer.skills.AddPassiveOpenSlot(msg.m_slotList[i].m_slot);
                        }
                        else if (msg.m_slotList[i].m_type == SkillSlotType.SkillSlot_Tansform)
                        {
                            localPlayer.skills.AddTransformOpenSlot(msg.m_slotList[i].m_slot);
                        }
                    }
                }
            }
        }

        private void OnNetMessage(Network.Messages.GS2U_PassiveSkillSlotInfoList msg)
        {
            if(entities == null)    return;
            if(msg == null) return;
            LocalPlayer localPlayer = (entities.localPlayer as LocalPlayer);
            if(localPlayer != null && localPlayer.skills != null)
            {
                // Hands the whole passive slot list to the skill component to replace its slot
                // info.
                localPlayer.skills.SetPassiveInfos(msg.m_skillSlotList);
            }
        }

        private void OnNetMessage(Network.Messages.GS2U_InitiativeSkillSlotInfoList msg)
        {
            if (entities == null) return;
            if (msg == null) return;
            LocalPlayer localPlayer = (entities.localPlayer as LocalPlayer);
            if (localPlayer != null && localPlayer.skills != null)
            {
                // Same as the passive handler, but for the initiative (active) skill slots.
                localPlayer.skills.SetInitiativeInfos(msg.m_skillSlotList);
            }
        }

        private void OnNetMessage(Network.Messages.GS2U_TransformSkillSlotInfoList msg)
        {
            if (entities == null) return;
            LocalPlayer localPlayer = (entities.localPlayer as LocalPlayer);
            if (localPlayer != null && localPlayer.skills != null)
            {
                // Same as the other slot list handlers, for transform slots; unlike them, there is
                // no null check on the message.
                localPlayer.skills.SetTransformSkillInfo(msg.m_skillSlotList);
            }
        }

        private void OnNetMessage(Network.Messages.GS2U_ChangeSkillSlotResult msg)
        {
            // Only change types 0 and 1 are applied; any other value is dropped without touching
            // the slots.
            if (msg != null && msg.m_changeType < 2)
            {
                if (entities == null) return;
                LocalPlayer localPlayer = (entities.localPlayer as LocalPlayer);
                if (localPlayer != null && localPlayer.skills != null)
                {
                    localPlayer.skills.SetSkillSlot(msg.m_changeType, msg.m_newSkillInfo, msg.m_oldIndex,msg.m_skillType);
                }
            }
        }

        /// <summary>
        /// Reacts to the server reporting an entity code as invalid. Carriers are told they are
        /// dead. A monster or pet gets a fake death message queued in deadCaches, unless one is
        /// already cached for that code, so repeated reports queue it once. Any other entity type
        /// is left as is.
        /// </summary>
        public void OnNetMessage_ErrorCode_InvalidCode(ulong code)
        {
            PelroTo.Entity enti = entities.Find(code);
            if (enti == null)
            {
                return;
            }


            // IsInstanceOfType also matches subclasses. Carrier is tested first, so an entity
            // matching both checks takes this branch.
            if (typeof(Carrier).IsInstanceOfType(enti))
            {
                Carrier carrier = enti as Carrier;
                if (carrier != null)
                {
                    carrier.OnDeadResponse();
                }
            }
            else if (typeof(Monster).IsInstanceOfType(enti)
                || typeof(Pet).IsInstanceOfType(enti))
            {


                if (null == GetCacheDeadMsg(code))
                {
                    CacheDeadMsg msg = new CacheDeadMsg();
                    // The cached message is marked fake and has no killer: the name is empty and
                    // the killer code is 0.
                    msg.MarkFake();
                    Character ctarget = enti as Character;
                    msg.m_msg = new GS2U_Dead();
                    msg.m_msg.m_killerName = string.Empty;
                    msg.m_msg.m_killerCode = 0;
                    msg.m_msg.m_deadActorCode = code;
                    msg.m_timestamp = Time.time;
                    // Stores the character's current lifeIndex, the same counter the revive
                    // handlers advance with IncreaseLifeIndex, together with the arrival time.
                    msg.m_lifeIndex = ctarget.lifeIndex;

                    deadCaches.AddLast(msg);
                }


            }
        }

        /// <summary>
        /// Handles a forced death. The killer name is resolved first, then the target is routed:
        /// pets and monsters without a death action go to OnHandleSleep, everything else to
        /// OnHandleForceDead.
        /// </summary>
        private void OnNetMessage(Network.Messages.GS2U_ForceDeadNow msg)
        {
            // Resolves the killer name in three steps. It is first localized as a server string. A
            // non-zero monster id then replaces it with that monster's ShowName; otherwise a valid
            // server-strings id replaces it with the TextDef entry named A_4, which is looked up
            // by name at run time.
            msg.m_killerName = Cfgserverstrings.Localize(msg.m_killerName);

            if (msg.m_monsterID != 0)
            {
                Database.Cfgmonster monster = Database.Cfgmonster.Get(msg.m_monsterID);
                if (monster != null)
                {
                    msg.m_killerName = monster.ShowName;
                }
            }
            else if (msg.m_serverstringsID != 0)
            {
                if (Cfgserverstrings.Get((int)msg.m_serverstringsID) != null)
                {
                    msg.m_killerName = TextManager.Instance.GetText((int)System.Enum.Parse(typeof(TextDef), "A_4"));
                }
            }

            Character target = Find<Character>(msg.m_deadActorCode);
            if (target != null)
            {
                Pet pet = target as Pet;
                Monster monster = target as Monster;
                if (pet != null)
                {
                    // System pets pass true as OnHandleSleep's second argument; other pets pass
                    // false.
                    pet.OnHandleSleep(msg, pet.petType == PetType.SystemPet);
                    return;
                }
                // A monster that plays a death action falls through to OnHandleForceDead like any
                // other character.
                if (monster != null && !monster.m_playDeadAction)
                {
                    monster.OnHandleSleep(msg, true);
                    return;
                }

                target.OnHandleForceDead(msg);
            }
        }

        private void OnNetMessage(Network.Messages.GS2U_AttackSpeed msg)
        {
            Character cha = Find<Character>(msg.m_code);
            if (cha != null && cha.props != null)
            {
                cha.props.SetBattleProp(AllBattleProp.Attackspeed, msg.m_speed);
            }

        }

        /// <summary>
        /// Handles a normal death with the same killer-name resolution as GS2U_ForceDeadNow. The
        /// target receives the death message and then loses its goddess shape if it has props.
        /// </summary>
        private void OnNetMessage(Network.Messages.GS2U_Dead msg)
        {
            msg.m_killerName = Cfgserverstrings.Localize(msg.m_killerName);

            if (msg.m_monsterID != 0)
            {
                Database.Cfgmonster monster = Database.Cfgmonster.Get(msg.m_monsterID);
                if (monster != null)
                {
                    msg.m_killerName = monster.ShowName;
                }
            }
            else if (msg.m_serverstringsID != 0)
            {
                if (Cfgserverstrings.Get((int)msg.m_serverstringsID) != null)
                {
                    msg.m_killerName = TextManager.Instance.GetText((int)System.Enum.Parse(typeof(TextDef), "A_4"));
                }
            }
            

            Character target = Find<Character>(msg.m_deadActorCode);
            if (target != null)
            {
                target.OnHandleDeadMessage(msg);
                if(target.props != null) target.UninstallGoddessShape();
            }

            // These two checks use the dead actor's code, so they run even when the character is
            // not present in the scene.
            Singleton<MountAndPet.MAndPManager>.Instance.PetBattleCheck(msg.m_deadActorCode, true);
            Singleton<Daily.DailyManager>.Instance.CheckIsWildBossBelongTo(msg.m_deadActorCode);
        }

        /// <summary>
        /// Revives any player that the server broadcasts. It bumps the life counter, forces Idle,
        /// restores the HP percent and the goddess shape, and places the player on the ground at
        /// the given position.
        /// </summary>
        private void OnNetMessage(Network.Messages.GS2U_BroadcastPlayerRevive msg)
        {
            if (msg != null)
            {
                if (entities == null) return;

                Player target = Find<Player>(msg.m_code);
                if (target != null)
                {
                    target.IncreaseLifeIndex();
                    if (target.fsm != null)
                    {
                        target.fsm.TransTo(PelroTo.ActorId.Idle);
                        // Update(0) runs the state machine once with no elapsed time, so the Idle
                        // transition takes effect immediately rather than on the next frame.
                        target.fsm.Update(0);
                    }

                    if (target.props != null)
                    {
                        target.props.SetBaseProp(RolebaseAttribute.HpPerecnt, (int)msg.m_hpPC);
                        target.props.EmitHpPerMesg(200);
                        target.ReinstallGoddessShpae();
                    }
                    if (target.transform != null)
                    {
                        // m_x and m_y are the horizontal coordinates and are passed through
                        // RayCastToGroundXOZ.
                        target.RayCastToGroundXOZ(new Vector2(msg.m_x, msg.m_y));
                    }

                    Game.Sig.player.emit_PlayerRevived(target);
                }
            }
        }


        /// <summary>
        /// Revives the local player. It removes the gray screen, drops every pending command and
        /// blackboard entry from before the death, restores HP and power from the message, moves
        /// the player, and closes the death box.
        /// </summary>
        private void OnNetMessage(Network.Messages.GS2U_PlayerRevive msg)
        {
            LocalPlayer localPlayer = GetLocalPlayer();
            if (localPlayer != null)
            {
                localPlayer.IncreaseLifeIndex();
                gfxController.EnableGrayScreen(false);
                PlayerController controller = localPlayer.actionCmdController as PlayerController;
                if (controller != null)
                {
                    controller.StopAction();
                    // The controller is stopped, cleared and its blackboard erased, so no action
                    // or target queued before death continues after revival.
                    controller.Clear();
                    controller.blackboard.EraseAll();
                }
                if (localPlayer.fsm != null)
                {
                    localPlayer.fsm.TransTo(PelroTo.ActorId.Idle);
                    localPlayer.fsm.Update(0);
                }

                if (localPlayer.props != null)
                {
                    // Max HP is set before current HP so the HP message reflects both. The percent
                    // uses float division; for example, 300 of 1200 gives 25, whereas integer
                    // division would give 0 for any current HP below the maximum.
                    localPlayer.props.SetBattleProp(AllBattleProp.PriProp_HP, msg.m_maxHp);
                    localPlayer.props.SetBaseProp(RolebaseAttribute.Hp, (int)msg.m_curHp);
                    localPlayer.props.EmitHpMesg(int.MaxValue);
                    localPlayer.props.SetBaseProp(RolebaseAttribute.HpPerecnt, (int)((float)msg.m_curHp / msg.m_maxHp * 100));
                    localPlayer.props.EmitHpPerMesg(200);

                    localPlayer.props.SetBaseProp(RolebaseAttribute.Sp, (int)msg.m_curPower);
                    // Clears the top hatred object held in props and reinstalls the goddess shape
                    // removed on death.
                    localPlayer.props.ClearTopHatredObject();
                    localPlayer.ReinstallGoddessShpae();
                }
                if (localPlayer.transform != null)
                {
                    localPlayer.RayCastToGroundXOZ(new Vector2(msg.m_x, msg.m_y));
                }

                Game.Sig.player.emit_PlayerRevived(localPlayer);

                MessageBoxManager.Instance.CloseDeadBox();

                // On world-guard maps, reviving also opens the buff purchase panel.
                if(Database.MapUtil.MapIsWorldGuard(WorldState.activeScene.mapId))
                {
                   BuyBuffPanel.Open();
                }
            }
        }

        /// <summary>
        /// Used as Reload's action argument when the target map is a Planes map. Every non-local
        /// entity is dropped: Carriers through OnDeadResponse and everything else by removing its
        /// code from the entity table.
        /// </summary>
        private void HackEntitesBeforeEnterPlanes(Cfgmapsetting newMapInfo)
        {
            List<PelroTo.Entity> entlist = entities.GetAll(true);
            if (entlist.Count > 0)
            {
                for (int i = 0; i < entlist.Count; ++i)
                {
                    PelroTo.Entity ent = entlist[i];
                    if (!ent.IsLocal())
                    {
                        if (typeof(Carrier).IsInstanceOfType(ent))
                        {
                            Character carrier = ent as Character;
                            if (carrier != null)
                            {
                                carrier.OnDeadResponse();
                            }
                        }
                        else
                        {
                            entities.Remove(ent.code);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Used as Reload's action argument when leaving for a non-Planes map. It treats entities
        /// the same way as HackEntitesBeforeEnterPlanes, casting Carriers to Character directly.
        /// </summary>
        private void HackEntitesBeforeExitPlanes(Cfgmapsetting newMapInfo)
        {
            List<PelroTo.Entity> entlist = entities.GetAll(true);
            if (entlist.Count > 0)
            {
                for (int i = 0; i < entlist.Count; ++i)
                {
                    PelroTo.Entity ent = entlist[i];
                    if (!ent.IsLocal())
                    {
                        if (typeof(Carrier).IsInstanceOfType(ent))
                        {
                            (ent as Character).OnDeadResponse();
                        }
                        else
                        {
                            entities.Remove(ent.code);
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Reloads the scene for a map change that enters or leaves a Planes map, as decided by the
        /// target map's type. mapInfo is the target and thisMapInfo the current map. Each branch
        /// sets up its panels and position-lock state and picks the entity-stripping action for
        /// Reload. After a successful reload, it adds the matching ripple effect and finishes with
        /// a few extra steps. It returns whether Reload succeeded.
        /// </summary>
        private bool OnEnterOrExitPlanes(Cfgmapsetting mapInfo, Cfgmapsetting thisMapInfo, float x, float z)
        {
            bool reload = false;

            bool isPlanes = mapInfo.GetMapType() == TMapType.Planes;
            System.Action postAction = null;
            if (isPlanes)
            {
                postAction = delegate { HackEntitesBeforeEnterPlanes(mapInfo); };

                Game.Sig.mission.emit_EnterPlanesInstance();

                if(LPersistentData.localPlayer != null)
                {
                    LocalPlayer localPlayer = LPersistentData.localPlayer;
                    // Entering a Planes map ends the locked position; leaving writes the lock flag
                    // back from the game settings.
                    LPersistentData.backboard.TerminateLockedPos();
                    if(localPlayer != null && localPlayer.props != null && localPlayer.props.GetBaseProp<int>(RolebaseAttribute.Level) <= 15)
                    {
                        // For players at level 15 or below, the mark is the target map id plus
                        // 100000 (map 5 gives 100005). The exit branch uses the departing map's id
                        // plus 200000 instead.
                        PlatformInterface.LogMark(mapInfo.id + 100000);
                    }
                }

                if(mapInfo.guidmonsterAndgroundPosition == 1)
                {
                    CopyHintPanel.Open();
                }
            }
            else
            {
                SpecificEventPanel.Close();
                // The task tips root and the team panel are shown only on a starting-point map; on
                // any other non-Planes map they are opened but hidden.
                if (mapInfo.type == (int)TMapType.StartingPoint)//出生安全区打开任务tip
                {
                    TaskTipsPanel taskPanel = TaskTipsPanel.Open();
                    taskPanel.mRootTP.gameObject.SetActive(true);
                    TeamFasterPanel panel = TeamFasterPanel.Open();
                    if (panel != null)
                    {
                        panel.IsShow(true);
                    }
                }
                else
                {
                    TaskTipsPanel taskPanel = TaskTipsPanel.Open();
                    taskPanel.mRootTP.gameObject.SetActive(false);
                    TeamFasterPanel panel = TeamFasterPanel.Open();
                    if (panel != null)
                    {
						panel.IsShow(false);
                    }
                }
                postAction = delegate { HackEntitesBeforeExitPlanes(mapInfo); };

                if (LPersistentData.localPlayer != null)
                {
                    LocalPlayer localPlayer = LPersistentData.localPlayer;
                    LPersistentData.backboard.Write_LockedPositionFlag(GameSettingData.Instance.GetLockPositionFlag());
                    if(localPlayer != null && localPlayer.props != null && localPlayer.props.GetBaseProp<int>(RolebaseAttribute.Level) <= 15)
                    {
                        PlatformInterface.LogMark(thisMapInfo.id + 200000);
                    }
                }

                CopyHintPanel copyHintPanel = UIManager.Instance.FindUISceneByType<CopyHintPanel>(false);
                if (copyHintPanel)
                {
                    UIManager.Instance.CloseScene(copyHintPanel);
                }
            }

            // Pending deferred removals are flushed through PostHandle_GS2U_BroadcastDisapear
            // before Reload, so none stay queued across the map swap.
            m_defferRemoveCache.ClearAll(PostHandle_GS2U_BroadcastDisapear);
            reload = Reload(mapInfo.id, mapInfo.name, mapInfo.GetLevelName(),
                            postAction, mapInfo.GetPathGridSuffix(), mapInfo.GetMapInfoSuffix()
                    );
            if (reload)
            {
                
                // After entering a Planes map, U2GS_PlotDialogueEnd is sent, as
                // SyncMonsterInPlanes also does.
                if (isPlanes)
                {
                    Scene tScene = WorldState.activeScene;
                    if (tScene != null)
                        tScene.AddRippleEffect(true);
                    U2GS_PlotDialogueEnd endMsg = new U2GS_PlotDialogueEnd();
                    Networker.Instance.SendMessage(endMsg);
                }
                else
                {
                    Scene tScene = WorldState.activeScene;
                    if (tScene != null)
                        tScene.AddRippleEffect(false);
                    CopyProcessPanel.Close();
                    (GetLocalPlayerController() as PlayerController).blackboard.EraseAll();
                    return reload;
                }
            }
            return reload;
        }

        /// <summary>
        /// Starts a regular map change. It drops the local player's combat state, commands and
        /// skill caches, then switches the tick scene into a loading state with the target map and
        /// position. The same-resource loading state is chosen when the current and target maps
        /// share res1; otherwise, including when thisMapInfo is null, the full SceneLoading state
        /// is used.
        /// </summary>
        private void OnChangeMap(Cfgmapsetting thisMapInfo, Cfgmapsetting mapInfo, float x, float z)
        {
            LocalPlayer localPlayer = GetLocalPlayer();
            if (localPlayer != null)
            {
                PlayerController controller = localPlayer.actionCmdController as PlayerController;
                if (controller != null)
                {
                    if (controller.blackboard != null)
                    {
                        // Only the combat part of the blackboard is erased here, unlike the revive
                        // and freeze paths, which call EraseAll.
                        controller.blackboard.EraseCombat();
                    }
                    controller.Clear();
                }

                if (localPlayer.skillCache != null)
                {
                    // The skill cache is only marked for clearing here, while the pet skill cache
                    // is cleared directly.
                    localPlayer.skillCache.MarkToClear();
                    localPlayer.ClearPetSkillCache();
                }
            }

            Common.Global.OffLineMode = false;

            LoadingArgs newArgs = new LoadingArgs();
            newArgs.mapSetting = mapInfo;
            newArgs.x = x;
            newArgs.z = z;



            // Entering a Copy map closes the copy panel; any other target closes the copy process
            // panel.
            if (mapInfo.GetMapType() == TMapType.Copy)
            {
                CopyPanel.Close();
            }
            else
            {
                CopyProcessPanel.Close();
            }
            bool isSceneSameRes = false;
            if (thisMapInfo != null && thisMapInfo.res1 == mapInfo.res1)
            {
                isSceneSameRes = true;
            }

            bool bChange = false;
            if (isSceneSameRes)
                bChange = GameSceneManager.sharedInstance.GetCurrentTickScene().ChangeToState<GameStateId>(GameStateId.SameResSceneLoading, newArgs, Common.GameManager.ReservedAction.NoNeed);
            else
                bChange = GameSceneManager.sharedInstance.GetCurrentTickScene().ChangeToState<GameStateId>(GameStateId.SceneLoading, newArgs, Common.GameManager.ReservedAction.NoNeed);

            NewNpcDialoguePanel dpNewNPC = Singleton<SinglePanelMgr>.Instance.GetNewNpcDialoguePanel();
            if (null != dpNewNPC)
                dpNewNPC.OnClosePanel();
        }


        /// <summary>
        /// Puts the local player into a clean idle state and blocks input for the given period
        /// (default 3). It clears the selection, the blackboard, cached network messages and
        /// pending commands, and then forces Idle.
        /// </summary>
        public void FreezeLocalPlayer(float period = 3f)
        {
            LocalPlayer localPlayer = GetLocalPlayer();
            if (localPlayer != null)
            {
                localPlayer.ClearCurrentSelection();

            }

            PlayerController controller = GetLocalPlayerController() as PlayerController;
            if (controller != null)
            {
                controller.blackboard.EraseAll();
                controller.host.netMsgCache.ClearAll();
                // The Idle transition is followed by host.Update(0) at the end, so the state
                // applies within this call instead of waiting for the next frame.
                controller.host.fsm.TransTo(PelroTo.ActorId.Idle);
                controller.Clear();
                controller.GetCmd().Reset();

                controller.FreezeInput(period);

                controller.host.Update(0);
            }


        }

        /// <summary>
        /// Does the same reset for a pet as FreezeLocalPlayer does for the player, without an input
        /// freeze. It only acts on a local pet that has a blackboard with a controller.
        /// </summary>
        public void FreezeLocalPet(Pet pet)
        {

            if (null != pet && pet.IsLocal() && null != pet.blackboard)
            {
                PelroTo.ActionCmdController controller = pet.blackboard.controller;
                if (controller != null)
                {
                    pet.blackboard.EraseAll();
                    pet.netMsgCache.ClearAll();
                    pet.fsm.TransTo(PelroTo.ActorId.Idle);
                    controller.Clear();
                    controller.GetCmd().Reset();
                    pet.Update(0);
                }
            }
        }

        /// <summary>
        /// Requests a map change from the server and freezes the local player in the meantime. The
        /// request carries the map id and waypoint name; it is sent and flushed, and the scene
        /// signal is raised with the map name.
        /// </summary>
        private void NetChangeMap(Cfgmapsetting mapInfo,string wayPointName)
        {
            Common.ULogFile.sharedInstance.Log(string.Format("Request C2S_ChangeMap => map:{0}, id:{1}", mapInfo.name, mapInfo.id));

            Network.Messages.C2S_ChangeMap changeMsg = new Network.Messages.C2S_ChangeMap();
            changeMsg.m_mapId = (uint)mapInfo.id;
            changeMsg.m_waypointName = wayPointName;
            Networker.Instance.SendMessage(changeMsg);

            Networker.Instance.Reflush();
            Game.Sig.scene.emit_RequestChangeMap(mapInfo.name);

            // Freezing comes after the request is sent, with float.MaxValue as the period rather
            // than the default 3.
            FreezeLocalPlayer(float.MaxValue);
        }
        #endregion
    }
}
