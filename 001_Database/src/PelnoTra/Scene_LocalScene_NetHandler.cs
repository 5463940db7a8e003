/*
 * Handles the server-to-client messages for the local scene, with one OnNetMessage overload per
 * message type. Most handlers find the target entity by its code with Find<T> or entities.Find and
 * do nothing if it is absent; otherwise they update that entity's props, buff cache, mount link or
 * position. The other handlers pass the message on to managers, static panels or data holders, or
 * open and close UI panels. Handling of the disappear broadcast is split in two. The instance
 * handler runs the per-entity checks and queues the message in m_defferRemoveCache. The static
 * PostHandle_GS2U_BroadcastDisapear removes the remote entities and emits the Disapear signal when
 * it is called with the scene and message.
 */
using UnityEngine;
using PelroTo;
using Common;
using Common.CommonHelper;
using Database;
using System;
using System.Collections.Generic;
using Guild;
using Daily;
using Locale;
using Network;
using Network.Messages;

namespace PelnoTra
{
    public partial class Scene : PelroTo.BaseScene
    {
        #region network message handles
        /// <summary>
        /// Applies a buff change from the server to the character whose code is msg.m_code. A
        /// message for an unknown code is dropped, and its listeners are not notified.
        /// </summary>
        void OnNetMessage( GS2U_BuffInfo msg )
        {
            Character entity = Find<Character>( msg.m_code );

            if ( entity != null )
            {
                if ( msg.m_flag == 0 )//0：获取 1：移除 2：刷新
                {
                    // A new BuffInfo is built from the message fields and cached on the entity.
                    // m_remainTime takes the server end time as it is sent, not a remaining
                    // duration.
                    BuffInfo info = new BuffInfo();
                    info.m_uid = msg.m_buffUID;
                    info.m_id = (int)msg.m_buffID;
                    info.m_skillID = msg.m_skillID;
                    info.m_level = msg.m_level;
                    info.m_serial = msg.m_serial;
                    info.m_remainTime = msg.m_endTime;//服务器为基于开服时间的秒数
                    entity.buffCache.EnCache( info );

                    // Only newly added buffs go through BattleRoyaleManager's debuff check;
                    // removals and refreshes skip it.
                    BattleRoyaleManager.Instance.CheckDeBuff( msg );
                }
                else if ( msg.m_flag == 1 )
                {
                    entity.buffCache.DeCache( msg );
                }
                else if ( msg.m_flag == 2 )
                {
                    entity.buffCache.UpdateBuff( msg );
                }
                // The static delegate fires for every flag, including values other than 0, 1 and
                // 2, which leave the cache untouched. It runs after the cache update, so listeners
                // see the new cache state.
                BuffCache.delegate_BuffInfo( msg );
            }
        }

        /// <summary>
        /// Applies a buff's damage or healing tick to a character and passes a BuffHurtData
        /// describing it to the entity.
        /// </summary>
        void OnNetMessage( GS2U_BuffHurt msg )
        {
            Character entity = Find<Character>( msg.m_code );

            if ( entity != null )
            {
                BuffHurtData info = new BuffHurtData();
                info.m_buffUID = msg.m_buffUID;
                info.m_buffID = msg.m_buffID;
                info.m_value = msg.m_damageHp;
                info.m_hpPerent = msg.m_hp_per;

                int hpBefore;
                int hpCur;
                // ReCorrectHpChange turns the damage amount into two HP values. The one returned
                // as hpCur is kept only for display in m_hpPerformance. The one returned as
                // hpBefore is written back as the base Hp prop.
                entity.props.ReCorrectHpChange( msg.m_damageHp, out hpCur, out hpBefore );
                info.m_hpPerformance = hpCur;
                entity.props.SetBaseProp( RolebaseAttribute.Hp, hpBefore );

                // The percentage delta must be read before HpPerecnt is overwritten below. For
                // example, a stored 80 and an m_hp_per of 65 give m_disHpPer = 65 - 80 = -15.
                int curHpPercent = entity.props.GetBaseProp<int>( RolebaseAttribute.HpPerecnt );
                info.m_disHpPer = msg.m_hp_per - curHpPercent;

                entity.props.SetBaseProp( RolebaseAttribute.HpPerecnt, (int)msg.m_hp_per );
                // The entity is notified last, so it sees the updated Hp and HpPerecnt props.
                entity.OnHandleBuffResult( info );
            }
        }

        /// <summary>
        /// Only a Pet with this code is moved. Any other entity kind with the code is ignored.
        /// After the shift, the HP messages are re-emitted with the literal values int.MaxValue and
        /// 200.
        /// </summary>
        void OnNetMessage( GS2U_ShiftTo msg )
        {
            Pet entity = Find<Pet>( msg.m_code );

            if ( entity != null )
            {
                entity.SetShiftPos( msg.m_posX, msg.m_posY );
                entity.props.EmitHpMesg( int.MaxValue );
                entity.props.EmitHpPerMesg( 200 );
            }
        }

        /// <summary>
        /// A Monster is tried first. A Pet is looked up only when no monster matches, and it takes
        /// only the speed; m_moveStatus is dropped for pets.
        /// </summary>
        void OnNetMessage( GS2U_MonsterSpeed msg )
        {
            Monster entity = Find<Monster>( msg.m_code );

            if ( entity != null )
            {
                entity.SyncMoveSpeedStatus( msg.m_moveStatus, msg.m_speed );
            }
            else
            {
                Pet pet = Find<Pet>( msg.m_code );
                if ( pet != null )
                {
                    pet.ChangeMoveSpeed( msg.m_speed );
                }
            }
        }

        void OnNetMessage( Network.Messages.Any_ChangeMap msg )
        {
            // 行会创建的坐骑放置数据
            GuildManager.Instance.RideSetDown();
            // The guild ride data is put down and cleared even when the map lookups below fail and
            // the handler returns early.
            GuildManager.Instance.rideSetInfo.Clear();

            // The world line is recorded before the config check, so it holds the message's line
            // even if the rest of the handler is skipped.
            WorldMap.m_worldLine = msg.m_lineID;

            Cfgmapsetting cur_map_set = Cfgmapsetting.Get( mapId );
            Cfgmapsetting next_map_set = Cfgmapsetting.Get( ( int )msg.m_mapId );
            // When either the current mapId or the target map has no config row, the handler stops
            // here. No change-map logic, signal or panel update runs.
            if ( cur_map_set == null ||
                 next_map_set == null )
            {
                return;
            }

            // The daily temporary panel is given both configs before the move itself is handled.
            DailyManager.Instance.OpenOrCloseTemporaryPanel( cur_map_set, next_map_set );

            if ( next_map_set != null )
            {
                // 下一张图和当前地图都不是位面
                if ( next_map_set.GetMapType() != Database.TMapType.Planes &&
                     cur_map_set.GetMapType() != Database.TMapType.Planes )
                {
                    OnChangeMap( cur_map_set, next_map_set, msg.m_x, msg.m_y );
                }
                else if ( !OnEnterOrExitPlanes( next_map_set, cur_map_set, msg.m_x, msg.m_y ) )
                {
                    // This line is reached only when one of the two maps is a plane and
                    // OnEnterOrExitPlanes returned false. When it returns true, the plane path has
                    // handled the move and OnChangeMap is skipped.
                    OnChangeMap( cur_map_set, next_map_set, msg.m_x, msg.m_y );
                }

                // The change-map signal is emitted after OnChangeMap or the plane handler has run.
                Game.Sig.scene.emit_ChangeMap( next_map_set );

                if ( msg != null )
                {
                    // The first-visit flag goes to whichever loading state class the current scene
                    // is in: SameResSceneLoadingState when that is the active state, otherwise
                    // SceneLoadingState.
                    if ( GameSceneManager.curScene.GetCurrentState() is SameResSceneLoadingState )
                    {
                        SameResSceneLoadingState.SetfirstTimeToMap( this, (int)msg.m_mapId );
                    }
                    else
                    {
                        SceneLoadingState.SetfirstTimeToMap( this, (int)msg.m_mapId );
                    }
                }

                CinemaManager.Instance.IsFirstEnterMap = false;

                // A Copy or PlayMap target with guidmonsterAndgroundPosition equal to 1 opens the
                // hint panel and returns. Every other target closes any open CopyHintPanel, so a
                // panel from the previous map does not carry over.
                if ( next_map_set.GetMapType() == Database.TMapType.Copy || next_map_set.GetMapType() == Database.TMapType.PlayMap )
                {
                    if (next_map_set.guidmonsterAndgroundPosition == 1)
                    {
                        CopyHintPanel.Open();
                        return;
                    }
                }

                CopyHintPanel config = Common.UIManager.Instance.FindUISceneByType<CopyHintPanel>(false);
                if (config)
                {
                    Common.UIManager.Instance.CloseScene(config);
                }
            }
        }

        void OnNetMessage( Network.Messages.GS2U_InvateEnterCopyMap msg )
        {
            EnterCopyMapPrompt( msg.m_copyMapID );
        }

        /// <summary>
        /// Shows a two-button invite prompt for joining an arena team. Confirm sends an ack with
        /// m_result 1 and cancel sends one with m_result 0. Both lambdas capture msg, so the ack
        /// carries the inviter's m_roleID.
        /// </summary>
        void OnNetMessage( Network.Messages.GS2U_AddArenaTeamMemberRequest msg )
        {
            if ( msg != null )
            {
                ButtonInformation btn1 = new ButtonInformation();
                ButtonInformation btn2 = new ButtonInformation();
                btn1.buttonName = TextManager.Instance.GetTextConfirm();
                btn1.buttonDelegate = ( go ) =>
                    {
                        Network.Messages.U2GS_AddArenaTeamMemberAck protocol = new Network.Messages.U2GS_AddArenaTeamMemberAck();
                        protocol.m_roleID = msg.m_roleID;
                        protocol.m_result = 1;
                        Network.Networker.Instance.SendMessage( protocol );
                    };
                btn2.buttonName = TextManager.Instance.GetTextCancel();
                btn2.buttonDelegate = ( go ) =>
                {
                    Network.Messages.U2GS_AddArenaTeamMemberAck protocol = new Network.Messages.U2GS_AddArenaTeamMemberAck();
                    protocol.m_roleID = msg.m_roleID;
                    protocol.m_result = 0;
                    Network.Networker.Instance.SendMessage( protocol );
                };

                // The inviter's name fills the placeholder of the localized invite text.
                string txt = string.Format( TextManager.GetText_S( TextDef.crossServer_Arena_invited ), msg.m_name );

                SinglePanelMgr.Instance.MessagePanel( MsgType.TeamInvite, txt, btn1, btn2 );
            }
        }

        /// <summary>
        /// Nothing is shown when the copy map has no config row. A null show_name is formatted as
        /// an empty string.
        /// </summary>
        void OnNetMessage( GS2U_ResetCopyMap msg )
        {
            Cfgmapsetting mapsetting = Cfgmapsetting.Get( (int)msg.m_copyMapID );
            if ( mapsetting != null )
            {
                string txt = TextManager.Instance.GetText( TextDef.map_reset );
                txt = string.Format( txt, mapsetting.show_name ?? string.Empty );
                SinglePanelMgr.Instance.MessagePanel( MsgType.SystemPrompt, txt );
            }
        }

        /// <summary>
        /// The hate code and operation code are passed unchanged to the character's props. The
        /// handler does nothing when the entity container or the character's props are missing.
        /// </summary>
        void OnNetMessage(GS2U_HateInfo msg)
        {
            if ( msg != null && entities != null )
            {
                var role = Find<Character>( msg.m_code );
                if ( role != null  && role.props != null )
                {
                    role.props.OperatorHatredList( msg.m_hateCode, msg.m_opreate );
                }
            }
        }

        /// <summary>
        /// Handles a mount-up in which a guest player rides an owner's mount pet. Each of the three
        /// entities is optional and handled on its own. The guest is processed before the owner.
        /// </summary>
        void OnNetMessage( GS2U_OnMountPetAck msg )
        {
            if ( entities != null )
            {
                Player mountOwner = Find<Player>( msg.m_ownerCode );
                Player guestPlayer = Find<Player>( msg.m_guestCode );
                Pet mountPet = Find<Pet>( msg.m_petCode );

                //客人
                if ( guestPlayer != null )
                {
                    // A guest on auto-attack has both auto-attack and its selected object erased,
                    // so it stops fighting before boarding.
                    PlayerController playerController = guestPlayer.actionCmdController as PlayerController;
                    if ( playerController != null && playerController.blackboard != null && playerController.blackboard.autoAttack ) //取消自动战斗
                    {
                        playerController.blackboard.Erase_AutoAttack();
						playerController.blackboard.Erase_ObjectSelected();
                    }

                    // A guest currently driving its own mount is dismounted at its current 2D
                    // position before it is attached as a passenger.
                    if ( guestPlayer.mountedAsDriver )
                    {
                        guestPlayer.MountDown( guestPlayer.position2d.x, guestPlayer.position2d.y );
                    }
                    guestPlayer.HandleForMount( mountOwner );
                    // Each player stores the other's code in OtherMountCode, which links the pair.
                    // The dismount handler below resets this to 0.
                    guestPlayer.props.SetBaseProp( RolebaseAttribute.OtherMountCode, msg.m_ownerCode );
                }

                //坐骑主人
                if ( mountOwner != null )
                {
                    PlayerController playerController = mountOwner.actionCmdController as PlayerController;

                    // An owner on auto-attack gets a system prompt built from two concatenated
                    // texts, and its auto-attack is erased. Unlike the guest, its selected object
                    // is kept.
                    if ( playerController != null && playerController.blackboard != null && playerController.blackboard.autoAttack )
                    {
                        SinglePanelMgr.Instance.MessagePanel( MsgType.SystemPrompt, Locale.TextManager.GetText_S( Locale.TextDef.D_4 ) + Locale.TextManager.GetText_S( Locale.TextDef.skill_hang ) );
                        playerController.blackboard.Erase_AutoAttack();
                    }

                    // MountUp receives guestPlayer, which is null when the guest is not in this
                    // scene.
                    mountOwner.MountUp( msg.m_petId, guestPlayer );
                    mountOwner.props.SetBaseProp( RolebaseAttribute.OtherMountCode, msg.m_guestCode );
                }

                if ( mountPet != null )
                {
                    mountPet.HandleForMountUp();
                }
            }
        }

        void OnNetMessage( GS2U_PetRawLvlChange msg )
        {
            Pet mountPet = Find<Pet>( msg.m_code );
            if ( mountPet != null )
            {
                // The raw level is stored as the pet's PetReborn prop, cast to int.
                mountPet.props.SetBaseProp( RolebaseAttribute.PetReborn, (int)msg.m_rawLvl );
            }
        }

        void OnNetMessage( GS2U_OffMountPetAck msg )
        {
            if ( entities != null )
            {
                // Entities that are not Players are ignored by the cast. The player is dismounted
                // at the server's coordinates and unlinked by setting OtherMountCode to 0.
                Player player = entities.Find( msg.m_code ) as Player;
                if ( player != null && player.props != null )
                {
                    player.MountDown( msg.m_x, msg.m_y );
                    player.props.SetBaseProp( RolebaseAttribute.OtherMountCode, 0 );
                }
            }
        }

        void OnNetMessage( GS2U_LookMountInfo msg )
        {
            // All four mount messages are forwarded to the matching OnRecvMessage overloads on
            // MountDatas.datas.
            MountDatas.datas.OnRecvMessage( msg );
        }

        void OnNetMessage( GS2U_MountShapeList msg )
        {
            MountDatas.datas.OnRecvMessage( msg );
        }

        void OnNetMessage( GS2U_NewMountShape msg )
        {
            MountDatas.datas.OnRecvMessage( msg );
        }

        void OnNetMessage( MountShapeShift msg )
        {
            MountDatas.datas.OnRecvMessage( msg );
        }

        /// <summary>
        /// First half of the disappear broadcast. For each listed code it checks wild boss
        /// ownership, the gathering target and skill targeting. Entity removal is not done here;
        /// the message is queued at the end.
        /// </summary>
        void OnNetMessage( GS2U_BroadcastDisapear msg )
        {
            if ( msg.m_code == null ||
                 entities == null )
            {
                return;
            }
            LocalPlayer local_player = GetLocalPlayer();
            if ( local_player == null )
            {
                return;
            }

            PlayerController controller = local_player.actionCmdController as PlayerController;
            // The selected target is read once before the loop, so every listed code is compared
            // against the same target.
            PelroTo.Entity curSelectedTarget = controller.blackboard.owner.GetCurSelectedTarget();
            for ( int i = 0; i < msg.m_code.Count; i++ )
            {
                PelroTo.Entity curDisapperEntity = entities.Find( msg.m_code[i] );
                if ( curDisapperEntity != null )
                {
                    Daily.DailyManager.Instance.IsWildBossBelongto( curDisapperEntity.entityId );
                }

                // Only acts while the blackboard is handling a miss object, the vanished entity's
                // entityId is 11003, and it is the current selected target. The flag is then
                // cleared and a prompt is shown.
                if ( controller.blackboard.IsHandlingMissObj && curDisapperEntity != null && curDisapperEntity.entityId == 11003 )
                {
                    if ( curSelectedTarget != null && curDisapperEntity.entityId == curSelectedTarget.entityId )
                    {
                        controller.blackboard.IsHandlingMissObj = false;
                        SinglePanelMgr.Instance.MessagePanel( MsgType.SystemPrompt, Locale.TextManager.GetText_S( Locale.TextDef.guild_battle_yicaiji1 ) );
                    }
                }

                // Remote entities only: local entities are never reported to the skill system as
                // disappeared.
                if ( curDisapperEntity != null &&
                    !curDisapperEntity.IsLocal() &&
                     local_player != null &&
                     local_player.skills != null )
                {
                    local_player.skills.TargetDisapper( msg.m_code[i] );
                }
            }

            // The whole message is queued, and the entities stay in the container until the
            // deferred step removes them.
            m_defferRemoveCache.EnCache( msg );
        }

        /// <summary>
        /// Fast variant: each code is removed at once, with no skill notification, no signal and no
        /// deferral. A null code list or missing container skips the message.
        /// </summary>
        void OnNetMessage( GS2U_BroadcastDisapearFast msg )
        {
            if ( msg.m_code == null ||
                 entities == null )
            {
                return;
            }

            foreach ( var code in msg.m_code )
                entities.Remove( code );
        }

        /// <summary>
        /// Deferred half of the disappear broadcast. It takes the scene explicitly because it is
        /// static. Codes that no longer resolve, and local entities, are skipped, so no signal is
        /// emitted for them.
        /// </summary>
        static void PostHandle_GS2U_BroadcastDisapear( Scene scene, GS2U_BroadcastDisapear msg )
        {
            if ( scene == null ||
                 msg == null ||
                 msg.m_code == null ||
                 scene.entities == null )
                return;

            LocalPlayer local_player = scene.GetLocalPlayer();
            PelroTo.EntityContainer ents = scene.entities;
            for ( int i = 0; i < msg.m_code.Count; i++ )
            {
                PelroTo.Entity e = ents.Find( msg.m_code[i] );
                if ( e != null && !e.IsLocal() )
                {
                    if ( local_player != null &&
                         local_player.skills != null )
                    {
                        local_player.skills.TargetDisapper( msg.m_code[i] );
                    }
                    RemotePlayer rp = e as RemotePlayer;
                    // BuffInvisible.isRemove is set when a disappearing remote player's state
                    // machine holds state 26.
                    if ( rp != null && rp.pfsm.IsExistState( 26 ) == true )
                    {
                        BuffInvisible.isRemove = true;
                    }
                    scene.entities.Remove( msg.m_code[i] );

                    // The Disapear signal is emitted after the entity has been removed from the
                    // container.
                    Game.Sig.scene.emit_Disapear( msg.m_code[i] );
                }
            }
        }

        /// <summary>
        /// Ignored entirely while a transfer trigger jump is in progress.
        /// </summary>
        void OnNetMessage( GS2U_TransferNewPos msg )
        {
            if ( MapElement.TransferTrigger.isInJump )
                return;

            PelroTo.Entity src = entities == null ? null : entities.Find( msg.m_code );

            if ( src != null )
            {
                // The entity is placed on the ground at the server's X/Y, which are used as the
                // XOZ plane coordinates.
                src.RayCastToGroundXOZ( new Vector2( msg.m_pos.m_x, msg.m_pos.m_y ) );

                if ( src == GetLocalPlayer() )
                {
                    LocalPlayer local = src as LocalPlayer;
                    if ( local != null )
                    {
                        Vector3 pos = local.position;
                        // pos is passed by ref, so the look target is built from whatever value
                        // GetNearestWayPoint leaves in it.
                        MapElement.WayPointNode pt = GetNearestWayPoint( ref pos );
                        if ( pt != null )
                        {
                            // For example, pos (10,0,5) with a waypoint forward of (0,0,1) makes
                            // the player look at (10,0,6). A zero forward falls back to facing the
                            // camera.
                            if ( pt.forward != Vector3.zero )
                            {
                                // to show an effect of role back into the plane, 
                                // the back is indicated the transport pos's forward
                                Vector3 b = pos + pt.forward;
                                Vector3 lookTarget = b;
                                local.LookAtPosition( lookTarget );
                            }
                            else
                            {
                                local.LookAtPosition( camera.transform.position );
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Applies a PK mode response. For the local player, -1 shows a prompt and resets the PK
        /// mode UI to the mode already stored, leaving the prop unchanged. Pets take any value,
        /// including -1. Remote players ignore -1. Other character kinds are ignored.
        /// </summary>
        void OnNetMessage( GS2U_ResponseChangePKMode msg )
        {
            if ( msg != null )
            {
                Character ch = Find<Character>( msg.m_code );
                if ( ch != null && ch.props != null )
                {
                    if ( ch.IsLocalPlayer() )
                    {
                        if ( msg.m_pkMode == -1 )
                        {
                            string text = Locale.TextManager.GetText_S( Locale.TextDef.A_13 );
                            SinglePanelMgr.Instance.MessagePanel( MsgType.SystemPrompt, text );
                            MainPanel mp = Common.UIManager.Instance.FindUISceneByType<MainPanel>( false );
                            if ( mp != null && mp.m_roleAttribute != null )
                            {
                                mp.m_roleAttribute.AdjustPKModeUIByFlag( EntityHelps.GetLocalPlayerPKMode() );
                            }
                        }
                        else
                        {
                            ch.props.SetBaseProp( RolebaseAttribute.PKMode, msg.m_pkMode );
                        }
                    }
                    else if ( ch is Pet )
                    {
                        ch.props.SetBaseProp( RolebaseAttribute.PKMode, msg.m_pkMode );
                    }
                    else if ( ch is RemotePlayer )
                    {
                        if ( msg.m_pkMode != -1 )
                        {
                            ch.props.SetBaseProp( RolebaseAttribute.PKMode, msg.m_pkMode );
                        }
                    }
                }
            }
        }

        void OnNetMessage( GS2U_CopyMapProcess msg )
        {
            if ( msg.m_curSchedule > msg.m_allSchedule && Cfgmapsetting.Get( mapId ).subtype == 5 )
            {
                // Plays the effect on the UI camera when m_curSchedule exceeds m_allSchedule on a
                // map whose subtype is 5. The offset is 15% of the screen height, for example y =
                // 162 on a 1080-pixel screen.
                PelroTo.VFX.BindVFXContainer abortEffect = new PelroTo.VFX.BindVFXContainer();
                abortEffect.Bind( UIManager.Instance.camera.transform );
                abortEffect.Play( "ui/g_15", true, null, null, LayerMask.NameToLayer( "BrameroUI" ), 1, 1, new Vector3( 0, ScreenTool.height * 0.15f, -20 ), true );//界面摄像机距离表现
            }

            // The schedule is recorded in CopyHintPanel whether or not a scene is active.
            CopyHintPanel.SetCurSchedule( msg.m_curSchedule );

            if ( WorldState.activeScene != null )
            {
                Cfgmapsetting config = Cfgmapsetting.Get( WorldState.activeScene.mapId );

                // checkpoint_information == 1 gates only CopyProcessPanel. The two show panels
                // open in either case.
                if ( config != null && config.checkpoint_information == 1 )
                {
                    CopyProcessPanel.ProcessChanged( msg );
                }
                CopyShowOnePanel.Instance.Open( msg.m_curSchedule );
                CopyShowTwoPanel.Instance.Open( msg );
            }
            else
            {
                // With no active scene yet, the same panel updates are handed to TimerUtil with a
                // predicate that checks for an active scene. The captured msg is applied once that
                // predicate holds.
                TimerUtil.AddSpecialAction( () =>
                {
                    Cfgmapsetting config = Cfgmapsetting.Get( WorldState.activeScene.mapId );

                    if ( config != null && config.checkpoint_information == 1 )
                    {
                        CopyProcessPanel.ProcessChanged( msg );
                    }
                    CopyShowOnePanel.Instance.Open( msg.m_curSchedule );
                    CopyShowTwoPanel.Instance.Open( msg );
                }, () =>
                {
                    return WorldState.activeScene != null;
                } );
            }



        }

        void OnNetMessage( GS2U_CopyMapSchedulePlayCharacter msg )
        {
            CopyProcessPanel.Character( msg );
        }

        void OnNetMessage( GS2U_CopymapFailed msg )
        {
            GoddessCopyResultPanel.Open();
        }

        /// <summary>
        /// Refreshes the world map's line display if that panel is open. The activity panel is then
        /// switched to each line whose m_inStates is 1. When several lines are flagged, they are
        /// applied in list order, and the last one is left in effect.
        /// </summary>
        void OnNetMessage( GS2U_MapLineList msg )
        {
            if ( msg != null )
            {
                WorldMap worldmap = Common.UIManager.Instance.FindUISceneByType<WorldMap>(false);
                if (worldmap != null)
                {
                    worldmap.ShowCurrentMapLine( msg );
                }

                if ( msg.m_lineList != null && msg.m_lineList.Count > 0 )
                {
                    for ( int i = 0; i < msg.m_lineList.Count; i++ )
                    {
                        if ( msg.m_lineList[i].m_inStates == 1 )
                        {
                            MainPanel mainPanel = Common.UIManager.Instance.FindUISceneByType<MainPanel>( false );
                            if ( mainPanel != null && mainPanel.activityPanel != null )
                            {
                                mainPanel.activityPanel.ChangeMapLine( msg.m_lineList[i].m_lineID );
                            }
                        }
                    }
                }


            }
        }

        /// <summary>
        /// Resets the ColliderCollect found among the collection object's children, so the object
        /// can be collected again. Unknown codes or missing triggers are ignored.
        /// </summary>
        void OnNetMessage( GS2U_CollectObj_Failed msg )
        {
            if ( msg == null )
            {
                return;
            }

            Collection collection = Find<Collection>( msg.m_code );
            if ( collection != null )
            {
                ColliderCollect trigger = collection.gameObject.GetComponentInChildren<ColliderCollect>();
                if ( trigger != null )
                {
                    trigger.Reset();
                }
            }

        }

        /// <summary>
        /// Shows the result of using an item, keyed by the item config's useType. Any exception
        /// thrown while handling is caught and discarded, and the message then produces no prompt.
        /// </summary>
        void OnNetMessage( GS2U_UseItemResult msg )
        {
            try
            {
                if ( null != msg )
                {
                    Cfgitem itemConfig = Cfgitem.GetFromDict( msg.m_itemID );

                    if ( itemConfig != null )
                    {
                        string txt = itemConfig.txt;
                        ItemUseType type = ( ItemUseType )itemConfig.useType;
                        switch ( type )
                        {
                            case ItemUseType.ItemUse_HPMP:
                                List<int> val = new List<int>();
                                val.Add( msg.m_result );

                                // HP/MP items show a combat HUD message on the local player with
                                // the type list {16} and the server result as its value.
                                HUDSys.HUDManager.GetInstance.CombatMsg( null, GetLocalPlayer(), new List<uint>() { 16 }, val );
                                break;
                            case ItemUseType.ItemUse_ReduceKillValue:
                                // The kill-value text is formatted with useParam1 times the item
                                // count. For example, useParam1 10 and 3 items give 30.
                                txt = string.Format( txt, itemConfig.useParam1 * msg.m_itemNum );
                                break;
                            case ItemUseType.ItemUse_ModifyRoleName:
                                {
                                    // A rename item logs the player out to the start screen and
                                    // returns, so no prompt is shown.
                                    MainMenuPanel.QuitToStartGame( Locale.TextManager.GetText_S( TextDef.login_gameLogoutModifyName ) );
                                    return;
                                }
                        }


                        // Any other use type shows the item's own text unchanged, provided it is
                        // not empty.
                        if ( !string.IsNullOrEmpty( txt ) )
                        {
                            SinglePanelMgr.Instance.MessagePanel( MsgType.SystemPrompt, txt );
                        }
                    }

                }
            }
            catch ( System.Exception )
            {

            }
        }

        void OnNetMessage( GS2U_DashTo msg )
        {
            if ( msg != null )
            {
                Character character = Find<Character>( msg.m_code );
                // Only non-local characters replay the dash; the local character is left alone.
                if ( character != null && !character.IsLocal() )
                {
                    character.Action_Dash( new Vector2( msg.m_posX, msg.m_posY ) );
                }
            }
        }

        void OnNetMessage( GS2U_DeadToTeam msg )
        {
            // The killer name is first localized through Cfgserverstrings. A nonzero m_monsterID
            // with a config row replaces it with the monster's ShowName. Otherwise, a nonzero
            // m_serverstringsID with a config row replaces it with the text for the TextDef member
            // named "A_4".
            msg.m_killerName = Cfgserverstrings.Localize( msg.m_killerName );
            if ( msg.m_monsterID != 0 )
            {
                Cfgmonster mon = Cfgmonster.Get( msg.m_monsterID );
                if ( mon != null )
                {
                    msg.m_killerName = mon.ShowName;
                }
            }
            else if ( msg.m_serverstringsID != 0)
            {
                if (Cfgserverstrings.Get((int)msg.m_serverstringsID) != null)
                {
                    msg.m_killerName = TextManager.Instance.GetText((int)Enum.Parse(typeof(TextDef), "A_4"));
                }
            }

            // The message is changed in place before it is emitted, so listeners receive the
            // resolved killer name.
            Game.Sig.player.emit_PlayerDead_NoEntity( msg );
        }

        void OnNetMessage( GS2U_BroadcastTeamRevive msg )
        {
            Game.Sig.player.emit_PlayerRevived_NoEntity( msg );
        }


        void OnNetMessage( GS2U_TeamInfo msg )
        {
            TeamManager.Instance.OnRecv_TeamMemberInfo( msg );
        }

        void OnNetMessage( GS2U_CopyMapResult msg )
        {
            HintFunctionPanel.Close();
            // Copy.SetInMap(0) runs only when the result panel is found. HintFunctionPanel and
            // SpecificEventPanel are closed either way.
            CopyResultPanel panel = Game.GlobalUI.sharedInstance.Get<CopyResultPanel>( Game.GlobalUI.GroupId.Default, 0 );
            if ( panel != null )
            {
                panel.SetCopyResult( msg );
                Copy.SetInMap( 0 );
            }
            SpecificEventPanel.Close();
        }

        void OnNetMessage( GS2U_RequestAutoDealAck msg )
        {
            // TryGet is used here and below, so these results are dropped when the panel does not
            // exist.
            CopyClearPanel panel = Game.GlobalUI.sharedInstance.TryGet<CopyClearPanel>( Game.GlobalUI.GroupId.Default, 0 );
            if ( panel != null )
            {
                panel.SetSweepResult( msg );
            }
        }

        void OnNetMessage( GS2U_CopyMapStatHurtList msg )
        {
            CopyResultPanel panel = Game.GlobalUI.sharedInstance.TryGet<CopyResultPanel>( Game.GlobalUI.GroupId.Default, 0 );
            if ( panel != null )
            {
                panel.SetPlayerHurt( msg );
            }
        }

        void OnNetMessage( GS2U_BlockStatusChange msg )
        {
            if ( msg != null && msg.m_changes != null )
            {
                for ( int i = 0; i < msg.m_changes.Count; i++ )
                {
                    // Each block change in the list is applied in order through the helper below.
                    GS2UBlockStatusChange( msg.m_changes[i] );
                }
            }
        }

        /// <summary>
        /// Status 0 closes the named dynamic blocker and 1 opens it. Other statuses and unknown
        /// blocker names are ignored.
        /// </summary>
        void GS2UBlockStatusChange( BlockStatusChange msg )
        {
            MapElement.DynamicBlocker blocker = FindDynamicBlockerByName( msg.m_blockName );

            if ( blocker != null )
            {
                if ( msg.m_blockStatus == 0 )
                {
                    blocker.Close();
                }
                else if ( msg.m_blockStatus == 1 )
                {
                    blocker.Open();
                }
            }
        }

        void OnNetMessage( Network.Messages.GS2U_RequestTargetCopyMapScore msg )
        {
            // The high score is stored with the current Time.time and then signalled to listeners.
            Database.Copy.SetCopyHightScore( (int)msg.m_targetCopyMapID, ( int )msg.m_highestScore, UnityEngine.Time.time);

            Game.Sig.Copy.emit_HightestScoreChanged((int)msg.m_targetCopyMapID, (int)msg.m_highestScore);
        }

        void OnNetMessage( GS2U_copy_map_destory_time msg )
        {
            Copy.SetInMap((int)msg.m_copyMapID, msg.m_waitTime, msg.m_destoryTime );
        }

        /// <summary>
        /// Stores the action point value both in Database.Copy and as the ActivePoint prop. It then
        /// refreshes the copy and team panels that are open and patches the cached team info.
        /// </summary>
        void OnNetMessage( GS2U_action_point_info msg )
        {
            Database.Copy.actionPoint = (int)msg.m_value;
            LPersistentData.props.SetBaseProp( RolebaseAttribute.ActivePoint, (int)msg.m_value );

            CopyPanel cp = Common.UIManager.Instance.FindUISceneByType<CopyPanel>(false);
            if (cp != null)
            {
                cp.UpdateActionPoint();
            }
            NewTeamPanel teamPanel = Common.UIManager.Instance.FindUISceneByType<NewTeamPanel>( false );
            if ( teamPanel )
            {
                teamPanel.UpdateActionPoint();
            }

            GS2U_MyTeamInfo msgData = NewTeamManager.Instance.myTeamInfo;
            ulong roleID = LPersistentData.props.GetBaseProp<ulong>( RolebaseAttribute.RoleID );
            if ( msgData != null )
            {
                // Every entry in the cached team info whose m_playerID equals the local RoleID
                // gets the new action point value.
                for ( int i = 0; i < msgData.m_infos.Count; i++ )
                {
                    if ( roleID == msgData.m_infos[i].m_playerID )
                    {
                        msgData.m_infos[i].m_actionPoint = msg.m_value;
                    }
                }
            }

            // 活动点
            AddPointCountDownPanel addPointPanel = Common.UIManager.Instance.FindUISceneByType<AddPointCountDownPanel>(false);
            if (addPointPanel != null)
            {
                // The countdown panel restarts from the new value and the server's last update
                // time.
                addPointPanel.m_cutpoint = (int)msg.m_value;
                addPointPanel.m_lastaddutc = msg.m_lastUpdateUtcTime;
                addPointPanel.BegainCountDown();
            }
        }

        void OnNetMessage( GS2U_SendRank msg )
        {
            RankPanel.SetRankInfo( msg );
        }

        void OnNetMessage( GS2U_SendPropList msg )
        {
            // The prop list is given to both the rank panel and the partner equip logic.
            RankPanel.SetRankProp( msg );
            PartnerPanelLogic.Instance.OnRecv_PartnerEquip( msg );
        }

        void OnNetMessage( GS2U_RefreshRank msg )
        {
            RankPanel.Refresh( msg.m_type );
        }

        void OnNetMessage( GS2U_PlayerPhys msg )
        {
            LocalPlayer player = GetLocalPlayer();
            if ( player != null && player.props != null )
            {
                // The server's physical strength value is stored as the local player's CurEnergy
                // prop, cast to int.
                player.props.SetBaseProp( RolebaseAttribute.CurEnergy, ( int )msg.m_phys );
            }
        }

        void OnNetMessage( Network.Messages.GS2U_returnFriendPos msg )
        {
            Transfer2Pos( msg.m_mapID, msg.m_x, msg.m_y );
        }

        void OnNetMessage( Network.Messages.GS2U_RequestRechargeAck msg )
        {
            RechargeData.OnResponseRechargeAck( msg );
        }
        void OnNetMessage( Network.Messages.GS2U_RequestRechargeHasGiftIDListAck msg )
        {
            RechargeData.OnRespRechargeHasGiftIDList( msg );
        }

        void OnNetMessage( Network.Messages.GS2U_OwnTitleList msg )
        {
            TitleSystemPanel.OnRecvTitleInfoList( msg );
        }
        void OnNetMessage( Network.Messages.GS2U_AddTitle msg )
        {
            TitleSystemPanel.OnRecvAddTitleInfo( msg );
        }
        void OnNetMessage( Network.Messages.GS2U_DelTitle msg )
        {
            TitleSystemPanel.OnRecvDelTitleInfo( msg );
        }

        void OnNetMessage( Network.Messages.GS2U_UseItemExpInDanResult iMsg )
        {
            // The exp buff end time and factor are applied only when MainPanel and its role
            // attribute exist; otherwise the message is dropped.
            MainPanel panel = Common.UIManager.Instance.FindUISceneByType<MainPanel>( false );
            if ( panel != null && panel.m_roleAttribute != null )
            {
                panel.m_roleAttribute.expBuffEndTime = iMsg.m_remainTime;
                panel.m_roleAttribute.expFactor = ( float )iMsg.m_expInDanType;
                panel.m_roleAttribute.ChangeExpIcon();
            }
        }

        void OnNetMessage( Network.Messages.GS2U_MonthCardEndTips msg )
        {
            RechargeMonthCard.TipsEndTime( msg.m_remainDays );
        }

        void OnNetMessage(Network.Messages.GS2U_TalentInitAck iMsg )
        {
            LPersistentData.m_talentValue = iMsg;
        }

        void OnNetMessage(Network.Messages.GS2U_PrepareSec msg )
        {
            if ( msg != null )
            {
                ArenaChallengingPanel.SetArenaChallengingPanelCountDown( msg.m_second );
            }
        }

        void OnNetMessage( Network.Messages.GS2U_BattleStartSec msg )
        {
            if ( msg != null )
            {
                ArenaChallengingPanel.ForceToStartBattle( msg.m_second );
            }
        }

        /// <summary>
        /// Runs when the server finishes initializing the player. ForceChangePanel is marked
        /// initialized first. Role data is then reported to the platform plugin and the login
        /// module if the local player and its props exist.
        /// </summary>
        void OnNetMessage( Network.Messages.GS2U_PlayerInitEnd msg )
        {
			ForceChangePanel.m_init = true;

            LocalPlayer localPlayer = GetLocalPlayer();
            if ( localPlayer != null && localPlayer.props != null )
            {
                GameSettingData.SubmitExtendData( localPlayer );
                // PriProp_PlayerForce is read as a ulong and cast to int for the plugin call.
                PlatformHelper.MacInfoPlugin.OnEnterGame(LoginLogic.Instance.loginInfo.selectedLSInfo.serverid, LoginLogic.Instance.loginInfo.selectedLSInfo.name,
                    localPlayer.GetProp_RoleID(), localPlayer.GetProp_Name(), localPlayer.GetProp_Career().ToString(), localPlayer.GetProp_Level(), 
                    localPlayer.props.GetBaseProp<int>( RolebaseAttribute.Diamond ), (int)localPlayer.props.GetBaseProp<ulong>(RolebaseAttribute.PriProp_PlayerForce));
                LoginModuleEx.OnEnterGameWithRole( localPlayer.props.GetBaseProp<ulong>( RolebaseAttribute.RoleID ), localPlayer.GetProp_Level(), ( int )localPlayer.GetProp_Race(), ( int )localPlayer.GetProp_Sex(), ( int )localPlayer.GetProp_Career(), localPlayer.GetProp_BaseHead() );

            }

	    	// Push pay data is queried unless the game logic is CrossToLogin, and this check does
	    	// not depend on whether a local player was found.
	    	if ( Client.gameLogicEnum != Client.GameLogicEnum.CrossToLogin )
	        {
		        PreferentialPushPanel.QueryPushPayData();
	        }
        }

        void OnNetMessage(Network.Messages.GS2U_GetRewardUpdateResource msg)
        {
            ResUpdateReward.OnRecvInfo( msg );
        }

        void OnNetMessage( Network.Messages.GS2U_GuildList msg )
        {
        }

        void OnNetMessage( Network.Messages.GS2U_RequestChargeOrUseListAck msg )
        {
            // The three recharge activity messages are forwarded to their matching
            // RechargeActivityPanel.OnRecv overloads.
            RechargeActivityPanel.OnRecv( msg );
        }
        void OnNetMessage( Network.Messages.GS2U_GetChargeOrUseGiftAck msg )
        {
            RechargeActivityPanel.OnRecv( msg );
        }
        void OnNetMessage( Network.Messages.GS2U_IconLight msg )
        {
            RechargeActivityPanel.OnRecv( msg );
        }
        #endregion
    }
}
