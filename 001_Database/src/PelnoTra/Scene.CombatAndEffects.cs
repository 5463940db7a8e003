/*
 * Handles server messages for one scene and keeps the scene's level-of-detail, effects, music,
 * camera shake and per-scene Lua script settings. Most combat and movement messages are resolved
 * to a Character by code and queued into that character's netMsgCache with its current lifeIndex,
 * so they are played later rather than applied at once. ProcessAttackResult first writes the new
 * HP and HP-percentage values into the attacker and target props and wraps the message with life
 * indexes and HP deltas. ReflushSelfLODLevel runs at most every two seconds unless forced, ages a
 * sorted cooldown list, and counts weighted remote and non-remote entities. The Get*InitLOD
 * methods compare those counts against caps.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

using Common;
using Database;
using MessageId = PelroTo.MessageId;
using UniLua;
using UniLuax;
using Network;
using Network.Messages;
using PelnoTra.TurnBasedActor;

namespace PelnoTra
{
    public partial class Scene : PelroTo.BaseScene
    {
        /// <summary>
        /// Rebuilds the turn-based battle only when the list is non-empty and the controller
        /// exists. Entries of type 1 become PetActor, type 2 become MonsterActor; every other type,
        /// 0 included, yields no actor and is left out of the emitted sequence.
        /// </summary>
        public void OnNetMessage(GS2U_TrunBattleInitList msg)
        {
            if(msg.m_il!=null&&msg.m_il.Count>0&&m_turnbasedmultiplayerController!=null)
            {
                if (m_turnbasedmultiplayerController!=null)
                {
                    // The old battle state is torn down before Initialize, so the controller is
                    // always set up again for this scene with the value 2.
                    m_turnbasedmultiplayerController.Uninitialize();
                }
                m_turnbasedmultiplayerController.Initialize(this, 2);
                List<RoundBattleSequence> battlesequence = new List<RoundBattleSequence>();
                for(int i =0;i<msg.m_il.Count;i++)
                {
                    TurnBattleInit data = msg.m_il[i];
                    Character actor = null;
                    if(data.m_type != 0)
                    {
                        if(data.m_type == 1)
                        {
                            // The actor code is the server id cast to uint, and the actor's name
                            // is that id's decimal string.
                            actor = m_turnbasedmultiplayerController.CreateActor<PetActor>(data.m_camp, data.m_pos, (uint)data.m_id, data.m_id.ToString());
                        }else if(data.m_type == 2)
                        {
                            actor = m_turnbasedmultiplayerController.CreateActor<MonsterActor>(data.m_camp, data.m_pos, (uint)data.m_id, data.m_id.ToString());
                        }
                    }
                    if(actor != null)
                    {
                        RolePropertyComponent prop = actor.props;
                        if(prop!=null)
                        {
                            // HP is written twice, as a float battle property and as an int base
                            // property, and EmitHpMesg then announces the new value.
                            prop.SetBattleProp(AllBattleProp.PriProp_HP, (float)data.m_hp);
                            prop.SetBaseProp(RolebaseAttribute.Hp, (int)data.m_hp);
                            prop.EmitHpMesg();
                        }
                        // Each sequence entry pairs the created actor's code with its raw init
                        // data; order follows the message list, with skipped entries missing.
                        RoundBattleSequence roundBattle = new RoundBattleSequence();
                        roundBattle.code = actor.code;
                        roundBattle.initData = data;
                        battlesequence.Add(roundBattle);
                    }
                }
                // Emitted once per init list, even when no entry produced an actor.
                Game.Sig.PetRoundBattle.emit_PetBattleSequence(battlesequence);
            }
        }

        /// <summary>
        /// Results are queued only after the controller is initialized; a result list that arrives
        /// before the init list is dropped.
        /// </summary>
        public void OnNetMessage(GS2U_TrunBattleResultList msg)
        {
            if(m_turnbasedmultiplayerController!=null&&m_turnbasedmultiplayerController.initialized)
            {
                m_turnbasedmultiplayerController.AddBattleMsg(msg.m_rl);
            }
        }

        public void OnNetMessage(GS2U_ResponseBattleAck msg)
        {
            // The turn-over flag is set only while the controller is initialized.
            if(m_turnbasedmultiplayerController.initialized)
            {
                m_turnbasedmultiplayerController.thisTurnOver = true;
            }
        }

        /// <summary>
        /// Shows the battle-end sub-panel when the arena panel is open; otherwise resets the
        /// panel's delegates and asks the server to leave the copy map.
        /// </summary>
        public void OnNetMessage(GS2U_Ladder1v1BattleEnd msg)
        {
            if (msg == null)
                return;
            ArenaChallengingPanel challeningPanel = Common.UIManager.Instance.FindUISceneByType<ArenaChallengingPanel>();
            if(challeningPanel!=null)
            {
                challeningPanel.SetSubPanelBattleEndPanelShow(true, msg);
                return;
            }
            else
            {
                ArenaChallengingPanel.InitDelegate();
                U2GS_LeaveCopyMap leavMsg = new U2GS_LeaveCopyMap();
                Networker.Instance.SendMessage(leavMsg);
                return;
            }

        }
        

        /// <summary>
        /// Routes tip text by m_type: 0 and 4 go to message panels, 1 to the system chat, 2 to the
        /// marquee and 3 to the LABA chat channel. Any other type is ignored.
        /// </summary>
        void OnNetMessage(GS2U_TipsString msg)
        {
            if (msg == null)
                return;

            switch (msg.m_type)
            {
                case 0: Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, msg.m_tips); break;
                case 1: Singleton<ChatManager>.Instance.SystemMsg(msg.m_tips); break;
                case 2: Singleton<SinglePanelMgr>.Instance.MarqueeShow(msg.m_tips); break;
                case 3: Singleton<ChatManager>.Instance.Message(ChatChannel.LABA, msg.m_tips); break;
                case 4: Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemMsg, msg.m_tips); break;
            }
        }

        /// <summary>
        /// Only the local player's death is handled: revive data is stored from the message and the
        /// goddess shape is removed.
        /// </summary>
        void OnNetMessage(GS2U_PlayerDead msg)
        {
            var lp = GetLocalPlayer();
            if (lp != null && lp.code == msg.m_code)
            {
                Singleton<GameSettingData>.Instance.playerReviveData = new GameSettingData.PlayerDeadAndReviveData(msg);
                lp.UninstallGoddessShape();
            }
        }

        void OnNetMessage(GS2U_PushInfo msg)
        {
        }

        /**
         * @brief 开始或结束跨服
         */
        void OnNetMessage(GS2U_CrossStep msg)
        {
            // The team-panel flag is cleared before the null check, so it is reset even for a null
            // message.
            Singleton<NewTeamManager>.Instance.needOpenTeamPanel = false;
            if(msg != null)
            {
                // Index 1 switches the logic mode to LocalToCross; index 2 switches to
                // CrossToLogin and uninitializes the active scene's entities. Other indices change
                // nothing except the team flag above.
                switch(msg.m_index)
                {
                    case 1:
                        Client.gameLogicEnum = Client.GameLogicEnum.LocalToCross;
                        break;
                    case 2://跨服切登录服前端要做的操作
                        Client.gameLogicEnum = Client.GameLogicEnum.CrossToLogin;
                        if (WorldState.activeScene != null && WorldState.activeScene.entities != null)
                        {
                            WorldState.activeScene.entities.Uninitialize();
                        }
                        break;
                }
            }
        }

        /**
        * @brief 购买结果
        */
        void OnNetMessage(GS2U_BuyLimitedResult msg)
        {
        }

        void OnNetMessage(GS2U_RequestForeverLimitIDAck msg)
        {
            PreferentialPushPanel.OnRecvPushPayData(msg);
        }

        /**
        * @brief 双人坐骑邀请消息
        */
        void OnNetMessage(GS2U_DoublePetMountInvite msg)
        {
            CombatUtil.ReceiveMount(msg);
        }

        /// <summary>
        /// Every listed character that is found gets its skin root turned to a yaw of m_rotw
        /// degrees, with pitch and roll set to zero. Codes with no entity are skipped.
        /// </summary>
        void OnNetMessage(GS2U_GridPlayerRotw msg)
        {
            if (msg != null && msg.m_codes != null && msg.m_codes.Count > 0)
            {
                for (int i = 0; i < msg.m_codes.Count; i++)
                {
                    Character character = this.Find<Character>(msg.m_codes[i]);
                    if (character != null)
                    {
                        character.skin.root.eulerAngles = new Vector3(0f, (float)msg.m_rotw, 0f);
                    }
                }
            }
        }

        void OnNetMessage(U2GS2U_CopyMapScheduleShow2 msg)
        {
            NpcDialoguePanel.ForceClose();
        }

        void OnNetMessage(GS2U_CopyMapProcessCurrentScheduleStatus msg)
        {
        }


        void OnNetMessage(GS2U_monsterChange msg)
        {
        }

        void OnNetMessage(GS2U_SendGiftNotice msg)
        {
        }

        void OnNetMessage(GS2U_XmlNoticeResponse msg)
        {
            NoticePanel panel = Common.UIManager.Instance.FindUISceneByType<NoticePanel>();
            if (panel != null)
            {
                panel.OnXmlNoticeResponse(msg);
            }
        }

        /// <summary>
        /// Returns true only when markToHackLocalPlayerMove is set and the code is the local
        /// player's. The message itself does not affect the result.
        /// </summary>
        bool SkipLocalPlayerMsg(ulong code, BaseMessage msg)
        {
            if (markToHackLocalPlayerMove && code == GetLocalPlayerCode())
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// If no entity of type T has the code, the message is dropped. Otherwise it is queued with
        /// the entity's current lifeIndex.
        /// </summary>
        void CacheMessage_PreFrame<T>(ulong code, BaseMessage msg) where T : Character
        {
            var remote = this.Find<T>(code);
            if (remote != null)
            {
                remote.netMsgCache.PreFrameCache(msg, remote.lifeIndex);
            }
        }

        /// <summary>
        /// Same as the generic overload but for a character already found; a null user drops the
        /// message.
        /// </summary>
        void CacheMessage_PreFrame(Character user, BaseMessage msg)
        {
            if (user != null)
            {
                user.netMsgCache.PreFrameCache(msg, user.lifeIndex);
            }
        }

        /**
         * @brief 角色被杀死响应
         */
        void OnNetMessage(GS2U_KillPlayerResponse msg)
        {
            // The message code is handed to the local player's counter-attack handling; nothing
            // happens when there is no local player.
            var localPlayer = this.entities.localPlayer as LocalPlayer;
            if (localPlayer != null)
            {
                localPlayer.props.HandleAddCounterAttack(msg.m_code);
            }
        }

        /**
         * @brief 要移除战斗对象
         */
        void OnNetMessage(GS2U_ClearFightObject msg)
        {
            // Removes the listed objects from the local player's counter-attack list; a null list
            // or missing entities leave it untouched.
            if (this.entities != null && msg.m_objs != null)
            {
                var localPlayer = this.entities.localPlayer as LocalPlayer;
                if (localPlayer != null)
                {
                    localPlayer.props.RemoveCounterAttackList(msg.m_objs);
                }
            }
        }

        /// <summary>
        /// With an unknown user, ProcessAttackResult does nothing, but the pet battle check on the
        /// target still runs.
        /// </summary>
        void OnNetMessage(GS2U_AttackResult msg)
        {
            var user = this.Find<Character>(msg.m_userCode);
            ProcessAttackResult(user, msg);
            //宠物被攻击或者攻击到需要修改攻击，死亡状态
            Singleton<MountAndPet.MAndPManager>.Instance.PetBattleCheck(msg.m_targetCode, false);
        }

        /// <summary>
        /// Does nothing without a user. Otherwise it wraps the message with life indexes, stores
        /// new HP percentages and their deltas, applies the attacker's HP change from m_arList and,
        /// for damaging skills, updates the target HP and the per-hit list. The wrapped message is
        /// then queued on the user.
        /// </summary>
        void ProcessAttackResult(Character user, GS2U_AttackResult msg)
        {
            if (user != null)
            {
                var target = user.scene.Find<Character>(msg.m_targetCode);

                // AttackResult使用的是userLife和targetLife，这里重新包装一个msg传出去
                var handledMsg = new GS2U_AttackResultHandled(user.lifeIndex, -1, msg);

                // 对于玩家和宠物的攻击来说，有时目标实体还未加载，而服务器会偶发性地产生目标死亡的攻击结果
                // 如果只有一条攻击消息，就完全无法正常循环播放动画，所以，必须忽略掉目标死亡的消息
                if (target != null)
                {
                    // Replaces the -1 placeholder target life index; when the target is not loaded
                    // it stays -1.
                    handledMsg.m_targetLifeIndex = target.lifeIndex;
                    // The delta is new minus old percentage: an old value of 80 and m_bhp_per of
                    // 65 give m_bhp_disPer -15.
                    int bhpper_old = target.props.GetBaseProp<int>(RolebaseAttribute.HpPerecnt);
					target.props.SetBaseProp(RolebaseAttribute.HpPerecnt, (int)msg.m_bhp_per);
					handledMsg.m_bhp_disPer = msg.m_bhp_per - bhpper_old;

                    // For a self-hit the old value just read from the target is the user's own,
                    // and the user branch below is skipped. The stored percentage therefore stays
                    // m_bhp_per.
                    if (msg.m_targetCode == msg.m_userCode)
                    {
                        handledMsg.m_ahp_disPer = msg.m_ahp_per - bhpper_old;
                    }
                }
  
                if (msg.m_targetCode != msg.m_userCode)
                {
                    // Same read-set-delta step for the attacker, e.g. an old 50 and m_ahp_per 70
                    // give +20.
                    int ahpper_old = user.props.GetBaseProp<int>(RolebaseAttribute.HpPerecnt);
					user.props.SetBaseProp(RolebaseAttribute.HpPerecnt, (int)msg.m_ahp_per);
					handledMsg.m_ahp_disPer = msg.m_ahp_per - ahpper_old;
                }
                

                // In m_arList, type 2 sets atkPtr and type 1 sets defPtr; a later entry of the
                // same type overwrites an earlier one, and other types are ignored.
                var arList = msg.m_arList;
                int atkPtr = 0, defPtr = 0;
                if (arList != null)
                {
                    for (int i = 0; i < arList.Count; i++)
                    {
                        var arlist = arList[i];
                        if (arlist != null)
                        {
                            switch (arlist.m_type)
                            {
                                case 2:
                                    atkPtr = (int)arlist.m_value;
                                    break;
                                case 1:
                                    defPtr = (int)arlist.m_value;
                                    break;
                            }
                        }
                    }

                    if (user.props != null)
                    {
                        int realCurHp, hpchange;
                        // The requested change is defPtr minus atkPtr, e.g. def 30 and atk 10 ask
                        // for +20. ReCorrectHpChange returns the corrected change and the real
                        // current HP, which is then stored. With no m_arList, none of this runs
                        // and m_attackHpChange is not set.
                        user.props.ReCorrectHpChange(defPtr - atkPtr, out hpchange, out realCurHp);
                        handledMsg.m_attackHpChange = hpchange;
                        user.props.SetBaseProp(RolebaseAttribute.Hp, realCurHp);
                    }
                    
                }
                   
                var skillProto = Singleton<SkillManager>.Instance.GetSkillProto((uint)msg.m_skillId);
                // An unknown skill id yields no proto, so target HP is not updated at all; cure
                // and revive skills are skipped too.
                if (skillProto != null && skillProto.m_damageType != DamageType.Cure && skillProto.m_damageType != DamageType.Revive)
                {
                    if (target != null)
                    {
                        // finalHp is current HP plus every damage entry, e.g. HP 100 with hits -30
                        // and -50 gives 20. Because that is not negative, the message's own list
                        // is used as the real damage list.
                        int finalHp = target.props.GetBaseProp<int>(RolebaseAttribute.Hp);
                        if (msg.m_damageHp != null)
                        {
                            for (int i = 0; i < msg.m_damageHp.Count; i++)
                            {
                                finalHp += msg.m_damageHp[i];
                            }
                        }
                        if (finalHp >= 0)
                        {
                            handledMsg.m_realDamageHp = msg.m_damageHp;
                        }
                        else if(msg.m_damageHp!=null&&msg.m_damageHp.Count>0)
                        {
                            //对方血量为负值则模拟血量伤害
                            int HP = target.props.GetBaseProp<int>(RolebaseAttribute.Hp);
                            // When the sum goes below zero, current HP is split evenly across the
                            // hits and the last hit takes the remainder. HP 10 over 3 hits gives
                            // -3, -3, then 6 - 10 = -4, summing exactly to -10.
                            int perHitDamage = HP / msg.m_damageHp.Count;
                            for (int i = 0; i < msg.m_damageHp.Count - 1; i++)
                            {
                                handledMsg.m_realDamageHp.Add(-perHitDamage);
                            }
                            handledMsg.m_realDamageHp.Add(perHitDamage * (msg.m_damageHp.Count-1) - HP);
                        }
                       
                        // The stored HP is finalHp unclamped, so it can be negative here.
                        target.props.SetBaseProp(RolebaseAttribute.Hp, finalHp);
                    }
                }

                // Queued whether or not the target was found.
                CacheMessage_PreFrame(user, handledMsg);

			}
		}

        void OnNetMessage(GS2U_TriggerSkill msg)
        {
            if (msg != null)
            {
                var character = this.Find<Character>(msg.m_userCode);
                if (character != null)
                {
                    // Trigger skills are passed straight to CombatUtil for the found user; unknown
                    // users drop the message.
                    CombatUtil.SendTriggerSkill(character, msg.m_skillId, msg.m_targetCode);
                }
            }
        }

         /**
         * @brief 攻击偏移
         */
        void OnNetMessage(GS2U_AttackOffsetEffect msg)
        {
            CacheMessage_PreFrame<Character>(msg.m_code, msg);
        }

        void OnNetMessage(GS2U_CarrierUseSkillToObject msg)
        {
            // Only a carrier that exists and is not dead uses the skill.
            var user = this.Find<Carrier>(msg.m_userCode);
            if(user != null && !user.IsDead()) {
                user.UseSkillToObject(msg);
            }
        }

        /// <summary>
        /// For an unknown user, the server is asked about that object and this skill message is not
        /// kept. With an unknown skill id, nothing happens.
        /// </summary>
        void OnNetMessage(GS2U_UseSkillToObject msg)
        {
            var user = this.Find<Character>(msg.m_userCode);
            
            if (user != null)
            {
                var skill = Singleton<SkillManager>.Instance.GetSkillProto((uint)msg.m_skillId);
                if(skill != null)
                {
                    //未知错误导致的角色进入其他角色的攻击逻辑引起安全检测死亡消息的处理
                    if(!user.IsLocal())
                    {
                        // For a non-local user, trigger skills and TriggerToCallSkill are handled
                        // at once by CombatUtil. They skip the skill status update and are not
                        // queued.
                        if (Singleton<SkillManager>.Instance.IsTriggerSkill(skill) || skill.m_skillType == SkillType.TriggerToCallSkill)
                        {
                            CombatUtil.HandleTriggerAndCallSkillNotLocal(msg,user);
                            return;
                        }
                    }
                    // Skill status is updated when the message arrives, before its queued
                    // playback.
                    user.UpdateSkillStatus((uint)msg.m_skillId);
                    CacheMessage_PreFrame<Character>(msg.m_userCode, msg);
                }
            }
            else {
                // 新加入的玩家，需要发包查询
                var query = new U2GS_QueryTargetObject();
                query.m_targetCode = msg.m_userCode;
                Networker.Instance.SendMessage(query);
            }
        }

        void OnNetMessage(GS2U_UseSkillToPos msg)
        {
            CacheMessage_PreFrame<Character>(msg.m_userCode, msg);
        }

        void OnNetMessage(GS2U_MoveInfo msg)
        {
            // Local-player moves are dropped while the local move flag is set; everything else is
            // queued.
            if (SkipLocalPlayerMsg(msg.m_code, msg))
                return;
            CacheMessage_PreFrame<Character>(msg.m_code, msg);
        }

        void OnNetMessage(GS2U_StopMove msg)
        {
            // 逻辑层角色正在传送 忽略角色停止移动信息
            if(MapElement.TransferTrigger.isInJump)
            {
                // The whole message is ignored while a transfer jump is in progress, including the
                // position update below.
                return;
            }
            if (SkipLocalPlayerMsg(msg.m_code, msg))
                return;
            var remote = this.Find<Character>(msg.m_code);
            if (remote != null)
            {
                // The server stand position is recorded at arrival, before the stop itself is
                // queued.
                remote.UpdateLatestServerStandPosition(new Vector2(msg.m_posX,msg.m_posY));
                CacheMessage_PreFrame(remote, msg);
            }
        }

        void OnNetMessage(GS2U_BreakSkill msg)
        {
            CacheMessage_PreFrame<Character>(msg.m_userCode, msg);
        }

        void OnNetMessage(GS2U_NpcMomentMove msg)
        {
            var npc = Find<Npc>(msg.m_npcCode);
            if (npc != null)
            {
                // NPC instant moves are applied right away by ground raycast at the target X/Z
                // instead of being queued.
                npc.RayCastToGroundXOZ(new Vector2(msg.m_tX, msg.m_tY));
            }
        }

        /// <summary>
        /// Caps the count that GetNRPRoleInitLOD checks; values are clamped to 0–100, so 150 is
        /// stored as 100.
        /// </summary>
        static public int maxNoneRemotePlayerNum
        {
            get { return _maxNoneRemotePlayerNum; }
            set { _maxNoneRemotePlayerNum = Mathf.Clamp(value, 0, 100); }
        }

        /// <summary>
        /// 设置场景LOD, 会在场景加载完成后自动应用此设置
        /// </summary>
        /// <param name="lod"> 1 ~ 3 </param>
        /// <remarks>
        /// 1 : high, all VFXs
        /// 2 : medium, only important VFXs
        /// 3 : low, None VFX
        /// </remarks>
        static public bool SetCurrentSceneVFXLOD(int lod)
        {
            // With an active scene, the scene applies the level. Without one, the clamped value is
            // only stored for later and false is returned.
            var curScene = WorldState.activeScene;
            if (curScene != null)
                return curScene.SetSceneVFXLOD(lod);
            else
            {
                sceneVFXLOD = lod;
                return false;
            }
        }
        /// <summary>
        /// Shared by all scenes and clamped to 1–3, so 0 becomes 1 and 5 becomes 3.
        /// </summary>
        static int sceneVFXLOD
        {
            get { return _sceneVFXLOD; }
            set { _sceneVFXLOD = Mathf.Clamp(value, 1, 3); }
        }

        #region music & ambients

        /// <summary>
        /// Does nothing when the music switch is off or the map has no config. With force false, an
        /// empty music or ambient name leaves that channel alone; with force true the name is
        /// passed on as it is.
        /// </summary>
        public void LoadMusicAndAmbient(bool force = true)
        {
            if (!Singleton<GameSettingData>.Instance.GetMusicSwitchData())
                return;

            var mapInfo = Database.Cfgmapsetting.Get((int)this.mapId);
            if (mapInfo != null)
            {
                var ss = SoundSystem.Instance;
                if (force || !string.IsNullOrEmpty(mapInfo.music))
                    ss.PlayBGMusic(mapInfo.music);
                if (force || !string.IsNullOrEmpty(mapInfo.ambient))
                    ss.PlayAmbient(mapInfo.ambient);
            }
        }
        #endregion

        #region CameraControl

        public static CameraControl GetCameraControl()
        {
            return CameraControl.Instance;
        }

        /// <summary>
        /// Creates the cutscene root under m_root only once and always returns false.
        /// </summary>
        bool LoadCutscene()
        {
            if (m_curSceneRoot == null)
            {
                var go = new GameObject(CutsceneRootName);
                m_curSceneRoot = go.transform;
                m_curSceneRoot.parent = m_root;
            }

            return false;
        }

        /// <summary>
        /// This is where the turn-based controller is created; the init-list handler ignores
        /// messages while it is null. Returns false in every case.
        /// </summary>
        bool LoadTurnBasedMultiplayer()
        {
            if (m_turnbasedmultiSceneRoot == null)
            {
                var go = new GameObject(TurnbasedMultisRootName);
                m_turnbasedmultiSceneRoot = go.transform;


                m_turnbasedmultiplayerController = UnityUtils.RequireComponent<TurnBasedMultiplayerController>(go);
                m_turnbasedmultiSceneRoot.parent = m_root;
            }
            return false;
        }

        #endregion

        #region load scene vfx
        /// <summary>
        /// Change detection uses the clamped value. With 3 stored, a call with 5 clamps to 3, so
        /// nothing is applied and false is returned. True needs both a change and an existing VFX
        /// root.
        /// </summary>
        public bool SetSceneVFXLOD(int lod)
        {
            var last = sceneVFXLOD;
            sceneVFXLOD = lod;
            if (last != sceneVFXLOD && m_sceneVFXRoot != null)
            {
                m_sceneVFXRoot.SetLOD(lod);
                return true;
            }
            return false;
        }

        public bool SetSceneVFXDensity(float density)
        {
            // The density is stored globally even when this scene has no VFX root, in which case
            // false is returned.
            PelroTo.ModelInfoCache.particleDensity = density;

            if (m_sceneVFXRoot != null)
            {
                m_sceneVFXRoot.particleDensity = density;
                return true;
            }
            return false;
        }

        public float GetSceneVFXDensity()
        {
            if (m_sceneVFXRoot != null)
            {
                return m_sceneVFXRoot.particleDensity;
            }
            // Returns 0 when the scene has no VFX root.
            return 0f;
        }
        #endregion

        #region Debug & Test

        public void EnableCamera(bool enable)
        {
            if (camera != null)
            {
                // Enabling renders every layer except UI and UIRole; disabling culls everything.
                if (enable)
                    camera.cullingMask = ~(PelroTo.LayerUtils.LayerToMask(PelroTo.LayerUtils.UI) |
                        PelroTo.LayerUtils.LayerToMask(PelroTo.LayerUtils.UIRole));
                else
                    camera.cullingMask = 0;
            }
        }
        public void ShowLocalPlayer(bool show)
        {
            LocalPlayerRoot.root.gameObject.SetActive(show);
        }

        public void ShowEntities(bool show)
        {
            entities.root.gameObject.SetActive(show);
        }

        public void CreatePuppet()
        {
            uint code;
            do
            {
                // Picks random codes until one is not already an entity.
                code = (uint)UnityEngine.Random.Range(1, int.MaxValue);
            } while (this.entities.Contains(code));

            var pos = UnityEngine.Vector3.zero;
            do
            {
                // Positions are retried until the navigator reports them unblocked; IsBlocked
                // takes the position by reference. Only x and z are passed on.
                pos = entities.localPlayer.position + MathLib.RandomVector3() * UnityEngine.Random.Range(1, 4);
            } while (navigator.IsBlocked(ref pos));

            var puppetInfo = new RoleLoader.PlayerInitInfo();
            puppetInfo.m_code = code;
            puppetInfo.m_roleID = 0;
            puppetInfo.m_name = string.Format("[Puppet_{0}]", code);
            puppetInfo.m_x = pos.x;
            puppetInfo.m_z = pos.z;
            // The integer Random.Range excludes its upper bound, so the career is 1, 2 or 3.
            puppetInfo.m_career = (uint)UnityEngine.Random.Range(1, 4);
            puppetInfo.m_speed = 5.0f;

            LoadRemotePlayer(puppetInfo);
        }

        public void PlayObjectAnimation(string objectPath, string name)
        {
            Trigger_PlayAnimation(objectPath, name);
        }

        /// <summary>
        /// An Animation component is preferred, and it returns false when it lacks the clip even if
        /// an Animator exists. Without an Animation, Animator.Play is called and true is returned
        /// without checking the state name.
        /// </summary>
        protected bool Trigger_PlayAnimation(string objectPath, string name)
        {
            var go = GameObject.Find(objectPath);
            if (go != null)
            {
                var anim = go.GetComponentInChildren<Animation>();
                if (anim == null)
                {
                    var animator = go.GetComponentInChildren<Animator>();
                    if (animator != null)
                    {
                        animator.Play(name);
                        return true;
                    }
                }
                else
                {
                    var clip = anim.GetClip(name);
                    if (clip != null)
                    {
                        return anim.Play(name);
                    }
                }
            }
            return false;
        }
        #endregion

        public void PostRunScript(string fileName)
        {
            // Nothing is sent when PostMessage returns null.
            var msg = msger.PostMessage(MessageId.LaunchScript);
            if (msg != null)
            {
                msg.Write(fileName);
            }
        }
        protected void TryRunPerSceneScript()
        {
            PostRunPerSceneScript();
        }

        /// <summary>
        /// Runs the map-specific script, then the shared one under "Scene/". With no map config the
        /// first path starts with "/". The return values are not used.
        /// </summary>
        protected void PostRunPerSceneScript()
        {
            var builder = StringUtils.newStringBuilder;
            var mapInfo = Database.Cfgmapsetting.Get((int)this.mapId);
            builder.Append(mapInfo == null ? "" : mapInfo.name);
            builder.Append('/');
            builder.Append(SceneScriptFileName);
            this.RunScript(builder.ToString());

            builder.Length = 0;
            builder.Append("Scene/");
            builder.Append(SceneScriptFileName);
            this.RunScript(builder.ToString());
        }

        /// <summary>
        /// Same two runs as PostRunPerSceneScript; returns true if either produced a nonzero id.
        /// </summary>
        protected bool RunPerSceneScript()
        {
            var builder = StringUtils.newStringBuilder;
            var mapInfo = Database.Cfgmapsetting.Get((int)this.mapId);
            builder.Append(mapInfo == null ? "" : mapInfo.name);
            builder.Append('/');
            builder.Append(SceneScriptFileName);
            int rcType1 = this.RunScript(builder.ToString());

            builder.Length = 0;
            builder.Append("Scene/");
            builder.Append(SceneScriptFileName);
            int rcType2 = this.RunScript(builder.ToString());
            return (rcType1 != 0 || rcType2 != 0);
        }

        /// <summary>
        /// Returns the run id from LuaTasker on OK and 0 otherwise, including for an empty path or
        /// an empty fixed path.
        /// </summary>
        public int RunScript(string filePath)
        {
            if (string.IsNullOrEmpty(filePath))
                return 0;

            int RId = 0;
            bool fixedFlag = false;
            var fixPath = UniLuax.LuaTinker.FixSourceFileName(filePath, out fixedFlag, null);
            if (!string.IsNullOrEmpty(fixPath) && (
                LuaTasker.RunFile(
                    fixPath, ref RId, bank: m_scriptBank, envType: EnvType.GameObject)) == LuaTasker.ResultCode.OK)
            {
                return RId;
            }
            return 0;
        }

        #region shake
        public int DoCameraShake(int id)
        {
            var data = Database.Cfgcamera_shake.Get(id);
            return DoCameraShake(data);
        }
        /// <summary>
        /// Takes the instance id that DoCameraShake returned; false without a shaker.
        /// </summary>
        public bool FinishShake(int instId)
        {
            if (m_cameraShaker != null)
                return m_cameraShaker.Finish(instId);
            return false;
        }

        /// <summary>
        /// Builds a shake task from the config's wave curve, time and type, with power scaled by
        /// the global factor (power 2 at scale 0.5 gives 1). Returns the AddTask id, or 0 without a
        /// shaker or curve.
        /// </summary>
        public int DoCameraShake(Database.Cfgcamera_shake shakeParam)
        {
            if (m_cameraShaker != null)
            {
                var curve = UniSingleton<UGameConfig>.Instance.GetCurve(shakeParam.use_wave);
                if (curve != null)
                {
                    var task = new PelroTo.VFX.VFXCameraShaker.ShakeTask(m_cameraShaker);
                    task.curve = curve;
                    task.curveTime = UniSingleton<UGameConfig>.Instance.GetCurveTime(shakeParam.use_wave);
                    task.totalTime = shakeParam.shake_time;
                    task.type = (PelroTo.VFX.VFXCameraShaker.Type)shakeParam.shake_type;
                    task.time = 0f;
                    task.power = shakeParam.shake_power * cameraShakeGlobalPowerScale;
                    return m_cameraShaker.AddTask(task);
                }
            }
            return 0;
        }
        #endregion

        /// 与自身相关的对象，类如自身、仇敌、自己和队友的宠物
        public bool IsRelateToPlayer(ulong code)
        {
            // Returns false whenever the local player, its props, hate list or transform is
            // missing, even for the player's own code.
            LocalPlayer player = this.GetLocalPlayer();
            if (player != null && player.props != null && player.props.hatelistProp != null && player.transform != null)
            {
                if (code == player.code)
                    return true;
                if (Singleton<TeamManager>.Instance.IsTeamMate(code))
                    return true;
                if (player.props.hatelistProp.Contains(code))
                    return true;
                if (player.IsMyPet(code))
                    return true;
            }
            return false;
        }

        /// 非远程主角LOD初始化
        public PelroTo.ModelLODLevel GetNRPRoleInitLOD(ulong code, Vector2 pos)
        {
            // The result depends only on the non-remote count from the last LOD pass; once it
            // reaches the cap, new roles start hidden.
            if (m_curNRPRoleCount >= _maxNoneRemotePlayerNum)
                return PelroTo.ModelLODLevel.Hide;

            return PelroTo.ModelLODLevel.Default;
        }
        /// 远程主角LOD初始化
        public PelroTo.ModelLODLevel GetRPRoleInitLOD(ulong code, Vector2 pos)
        {
            // Teammates always get Default when a local player exists. Other remote players are
            // hidden once the remote count reaches its cap.
            var localplayer = this.GetLocalPlayer();
            if (localplayer != null && Singleton<TeamManager>.Instance.IsTeamMate(code))
                return PelroTo.ModelLODLevel.Default;

            if (m_curRPRoleCount >= _maxRemotePlayerNum)
                return PelroTo.ModelLODLevel.Hide;
            return PelroTo.ModelLODLevel.Default;
        }

        /// <summary>
        /// Pets of the local player or a teammate get Default; other pets share the remote players'
        /// cap.
        /// </summary>
        public PelroTo.ModelLODLevel GetPetInitLOD(ulong code, ulong ownerCode, Vector2 pos)
        {
            var localplayer = this.GetLocalPlayer();
            if (localplayer != null)
            {
                var teamManager = Singleton<TeamManager>.Instance;
                if (localplayer.code == ownerCode || teamManager.IsTeamMate(ownerCode))
                    return PelroTo.ModelLODLevel.Default;
            }
            if (m_curRPRoleCount >= _maxRemotePlayerNum)
                return PelroTo.ModelLODLevel.Hide;
            return PelroTo.ModelLODLevel.Default;
        }

        /// <summary>
        /// Relies on the list being sorted for BinarySearch. A found entry is replaced by a new
        /// one, resetting its time; otherwise ~index gives the insert point that keeps the order.
        /// </summary>
        public void SetEntityLODColddown(ulong code)
        {
            _EnsureEntityLODColddownSorted();

            var new_entry = new LODUpdateColddownInfo(code);
            var index = m_roleLODUpdateColddownInfo.BinarySearch(new_entry);
            if (index < 0)
                m_roleLODUpdateColddownInfo.Insert(~index, new_entry);
            else
                m_roleLODUpdateColddownInfo[index] = new_entry;
        }

        /// <summary>
        /// Sorting happens only after a removal has set the dirty flag.
        /// </summary>
        private void _EnsureEntityLODColddownSorted()
        {
            if (m_roleLODUpdateColddownInfoDirty)
            {
                m_roleLODUpdateColddownInfoDirty = false;
                m_roleLODUpdateColddownInfo.Sort();
            }
        }

        /// <summary>
        /// Entries with time at or below zero are swapped with the last entry still in range, and
        /// the range shrinks. Others lose dt, so an entry with time 1.5 and dt 2 keeps -0.5 and is
        /// removed on the next pass. The cut-off tail is then removed, and the list is marked dirty
        /// because swaps break the order.
        /// </summary>
        public void UpdateEntityLODColddown(float dt)
        {
            // 将冷却时间为0的数据清理
            if (m_roleLODUpdateColddownInfo != null && m_roleLODUpdateColddownInfo.Count > 0)
            {
                int ptr = m_roleLODUpdateColddownInfo.Count;
                for (int i = 0; i < ptr; ++i)
                {
                    var ei = m_roleLODUpdateColddownInfo[i];
                    if (ei.time <= 0f)
                    {
                        int swap = ptr - 1;
                        if (i != swap)
                            m_roleLODUpdateColddownInfo[i] = m_roleLODUpdateColddownInfo[swap];
                        --ptr;
                    }
                    else
                    {
                        m_roleLODUpdateColddownInfo[i] = new LODUpdateColddownInfo(ei.code, ei.time - dt);
                    }
                }

                int removeCount = m_roleLODUpdateColddownInfo.Count - ptr;
                if (removeCount > 0)
                {
                    m_roleLODUpdateColddownInfo.RemoveRange(ptr, removeCount);
                    m_roleLODUpdateColddownInfoDirty = true;
                }
            }

            _EnsureEntityLODColddownSorted();
        }

        /// <summary>
        /// An entry whose time has reached zero still counts here until the next update removes it.
        /// </summary>
        public bool IsEntityLODColddowning(ulong code)
        {
            _EnsureEntityLODColddownSorted();

            var new_entry = new LODUpdateColddownInfo(code);
            if (m_roleLODUpdateColddownInfo.BinarySearch(new_entry) >= 0)
                return true;
            return false;
        }

        static bool _RefreshBuffVFX(PelroTo.Entity e)
        {
            if (e.skin != null)
            {
            }
            return false;
        }

        /// <summary>
        /// Skips calls less than two seconds apart unless forced. The full elapsed time ages the
        /// cooldowns, then entity weights are built and the remote and non-remote counts that the
        /// Get*InitLOD methods read are stored.
        /// </summary>
        public void ReflushSelfLODLevel(bool force = false)
        {
            var time = Time.time;
            var time_delta = time - _lastCheckTime;
            if (!force && time_delta < 2.0f)
                return;
            _lastCheckTime = time;

            this.UpdateEntityLODColddown(time_delta);

            var lp = GetLocalPlayer();
            if (lp != null && lp.props != null && lp.props.hatelistProp != null && lp.transform != null)
            {
                var sortList = lp.props.hatelistProp;
                // BinarySearch below needs the hate list sorted, so the player's list is reordered
                // in place.
                sortList.Sort();

                var lpPos = lp.position2d;
                TeamManager team = Singleton<TeamManager>.Instance;
                try
                {
                    this.entities.ForEach((code, e) =>
                    {
                        // Local entities and those with self LOD update off keep their previous
                        // lodWeight and are not counted.
                        if (e.IsLocal() || (!e.SelfLODUpdateEnabled()))
                            return;
                        UInt32 nWT = 0;
                        {
                            // 仇恨列表
                            if (sortList.BinarySearch(e.code) >= 0)
                                nWT |= (0x1 << 24);

                            var pet = e as Pet;
                            // 队友？队友的宠物? 带队者的宠物？
                            if (pet != null)
                            {
                                if (team.IsTeamMate(pet.hostCode))  //宠物是队友的宠物
                                    nWT |= (0x2 << 24);
                            }
                            else if (team.IsTeamMate(e.code))
                                nWT |= (0x2 << 24);
                        }

                        UInt32 nSQD = 0;
                        {
                            float fDistanceSq = e.GetSqrDistance2d(ref lpPos);
                            if (fDistanceSq < _lodRangeSq)
                            {
                                // Inside the range, the score is 16 minus twice the FastSqrt2
                                // distance, clamped to 0–16: distance 3 gives 10 and distance 9
                                // gives 0.
                                int nTemp = 16 - (int)(MathLib.FastSqrt2(fDistanceSq) * 2.0f);
                                nSQD += (UInt32)Mathf.Clamp(nTemp, 0, 16);
                            }
                        }

                        e.lodWeight = nWT | ((UInt32)(nSQD));
                        if (e.lodWeight > 0)
                        {
                            // Pets count together with remote players toward the remote cap;
                            // everything else counts as non-remote.
                            if (e is Pet || e is RemotePlayer)
                                _sortingBuffer_rp.Add(e);
                            else
                                _sortingBuffer_nrp.Add(e);
                        }
                    });

                    _sortingBuffer_rp.Sort((left, right) =>
                    {
                        return right.lodWeight.CompareTo(left.lodWeight);
                    });
                    m_curRPRoleCount = _sortingBuffer_rp.Count;

                    _sortingBuffer_nrp.Sort((left, right) =>
                    {
                        return right.lodWeight.CompareTo(left.lodWeight);
                    });
                    m_curNRPRoleCount = _sortingBuffer_nrp.Count;
                }
                finally
                {
                    // The buffers are cleared in finally, even if a callback throws, so each pass
                    // starts empty.
                    _sortingBuffer_rp.Clear();
                    _sortingBuffer_nrp.Clear();
                }
            }
        }
    }

}
