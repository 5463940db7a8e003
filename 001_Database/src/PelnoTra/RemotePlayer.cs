/*
 * Represents another player in the scene, created from network init data. It loads a hidden
 * PlayerSkin on the remote player layer and sets up effect level of detail and a command
 * controller. It then copies the init data into properties, equipment visuals, buffs, death state,
 * start pose and pets. Selecting it shows a ring effect and sets the target head; deselecting
 * removes them only if this player is still the local selection.
 */
using Res;
using Common;
using UnityEngine;
using PelroTo;
using PelnoTra;
using Database;

namespace PelnoTra
{
    public class RemotePlayer : Player
    {
        /// <summary>
        /// Resets the model's local transform before common initialization on the remote player
        /// layer with material checking.
        /// </summary>
        private static void PostLoadModelInit(Transform model)
        {
            if (model != null)
            {
                UnityUtils.Reset(model);
                GameAssetsLoader.InitCommonWithLayer(model, LayerUtils.RemotePlayer, ModelComponent.CheckMateriel);
            }
        }

        /// <summary>
        /// Only PlayerInitInfo creates a skin. The skin starts with hideTransform set, so Assemble
        /// returns early until that flag is cleared.
        /// </summary>
        protected override EntitySkin LoadSkin(EntityInitInfo baseInfo)
        {
            PlayerSkin skin = null;
            if (baseInfo is RoleLoader.PlayerInitInfo)
            {                
                skin = EntitySkinManager.Instance.NewEntitySkin<PlayerSkin>(entityId,
                                                                            LayerUtils.RemotePlayer);
                skin.SetChangeCallback(OnSkinChange);
            }
            skin.hideTransform = true;
            return skin;
        }

        /// <summary>
        /// After a skin load or assemble while the player is Idle, the main animation uses
        /// renderer-based culling. With that setting, Unity stops animating it when no renderer is
        /// visible.
        /// </summary>
        protected override void OnSkinChange(int type, object parm)
        {
            base.OnSkinChange(type, parm);
            if (type == (int)SkinChangeType.SkinLoadComplete ||
                type == (int)SkinChangeType.AssembleComplete)
            {
                EntityFState state = fsm == null ? null : fsm.GetCurrentState();
                if (state != null &&
                    state.GetId() == (int)PelroTo.EntityState.Idle)
                {
                    if (skin.mainAnimationPlayer != null)
                    {
                        skin.mainAnimationPlayer.cullingType = AnimationCullingType.BasedOnRenderers;
                    }
                }
            }
        }
        protected void InitCommon()
        {
            m_vfxLODLevel = VFXLODLevel.ShowIfYouCan;

            m_controller = new QActionCmdController(this);
            m_controller.SetActionCmdTranslator(this);
        }
        /// <summary>
        /// InitCommon runs before the base initialization, so the command controller already exists
        /// during it. The inited signal fires only after SyncInfo has applied the init data.
        /// </summary>
        protected override bool InitializeCustom(EntityInitInfo baseInfo)
        {
            InitCommon();
            base.InitializeCustom(baseInfo);

            if (baseInfo != null)
            {
                RoleLoader.PlayerInitInfo initInfo = baseInfo as RoleLoader.PlayerInitInfo;
                SyncInfo(initInfo);
            }
            Game.Sig.player.emit_PlayerEntityInited(this);
            return true;
        }

        /// <summary>
        /// Property writes are skipped when props is null, but buffs, death, pose and pets are
        /// still applied.
        /// </summary>
        public void SyncInfo(RoleLoader.PlayerInitInfo initInfo)
        {
            if (props != null)
            {

                props.id = initInfo.m_roleID;

                props.SetBattleProp(AllBattleProp.PriProp_MoveSpeed, initInfo.m_speed);
                props.SetBaseProp(RolebaseAttribute.Name, initInfo.m_name);
                props.SetBaseProp(RolebaseAttribute.Career, (int)initInfo.m_career);
                props.SetBaseProp(RolebaseAttribute.Race, (int)initInfo.m_race);
                props.SetBaseProp(RolebaseAttribute.Sex, (int)initInfo.m_sex);
                props.SetBaseProp(RolebaseAttribute.RoleID, initInfo.m_roleID);
                props.SetBaseProp(RolebaseAttribute.Level, (int)initInfo.m_level);
                props.SetBaseProp(RolebaseAttribute.HpPerecnt, (int)initInfo.m_hpPer);
                props.SetBaseProp(RolebaseAttribute.PKMode, (int)initInfo.m_pkMode);
                props.SetBaseProp(RolebaseAttribute.Camp, initInfo.m_camp);
                props.SetBaseProp(RolebaseAttribute.BaseHeadID, initInfo.m_head);
                props.SetBaseProp(RolebaseAttribute.ServerName, initInfo.m_serverName);
                props.SetBaseProp(RolebaseAttribute.MyServerName, initInfo.m_myServerName);
                props.SetBaseProp(RolebaseAttribute.CrossFlaging, initInfo.m_crossFlag);
                props.SetBaseProp(RolebaseAttribute.MountModelID, initInfo.m_mountModelID);

                props.EmitHpPerMesg(200);

                Cfgplayer_desc playerCFG = Cfgplayer_desc.Get((int)initInfo.m_career);
                if (playerCFG != null)
                {
                    props.SetBaseProp(RolebaseAttribute.BaseMoveSpeed, playerCFG.MoveSpeed);
                }

                // 统一刷新强化等级
                if (initInfo.m_refine_levels != null)
                {
                    for( int i = 0; i < initInfo.m_refine_levels.Count; i++)
                    {
                        // Each refine entry maps to an enum value counted from
                        // __EquipRefiningBegin. Example: m_type 3 writes the attribute three
                        // places after that marker.
                        RolebaseAttribute enumType = (RolebaseAttribute)((int)RolebaseAttribute.__EquipRefiningBegin + initInfo.m_refine_levels[i].m_type);
                        props.SetBaseProp(enumType, (int)initInfo.m_refine_levels[i].m_level);
                    }
                }
                SyncVisualEquips(initInfo);
            }

            buffCache.InitCharacteBuffs(initInfo.m_buffs);

            // A player synced with zero or negative HP goes straight into Dead with a command
            // carrying true. DeadAtEnd is then called.
            if (initInfo.m_hpPer <= 0)
            {
                CtrCmd cmd = SimplePool<CtrCmd>.sharedInstance.Allocate();
                using (DataWriter sw = cmd.CreateWriter())
                {
                    sw.Write(true);
                }
                m_fsm.TryTransTo(EntityState.Dead, cmd);

                Dead.DeadAtEnd();
            }

            // A passenger's position comes from the mount, so the start pose and path are only
            // applied to players who are not riding as passengers.
            if (!mountedAsPassenger)
            {
                NetCmd.InitStartPose(this, initInfo.m_x, initInfo.m_z, ref initInfo.m_pathList);
            }

            InitPetList(initInfo);
        }

        /// <summary>
        /// A passenger dismounts before base teardown.
        /// </summary>
        public override void Uninitialize()
        {
            if (mountedAsPassenger)
            {
                MountDownSelf();
            }
            base.Uninitialize();
        }

        protected override void OnSelect()
        {
            // The ring is scaled by the body radius times the root's x world scale, with a radius
            // of 1 when no body exists. Example: radius 0.5 and scale 2 give a size of 1.
            float radius = m_skin.body == null ? 1.0f : m_skin.body.radius;
            float lossyScale = m_skin.root.lossyScale.x;
            PlayerController.selectedVfxId = vfxPlayer.Play("other/vfx_26_3",
                                                            true, 
                                                            layer: LayerUtils.SceneObject,
                                                            scaleSize: radius * lossyScale);
            MainPanel.SetTargetHead(this);
            Game.Sig.player.emit_PlayerTargetChanged((ulong)this.code);
        }

        /// <summary>
        /// The target head and signal are cleared only if the local controller still selects this
        /// player, so a newer selection is not wiped.
        /// </summary>
        protected override void OnDeselect()
        {
            vfxPlayer.Stop(PlayerController.selectedVfxId);

            PlayerController pc = scene.GetLocalPlayerController() as PlayerController;
            if (pc != null &&
                pc.blackboard.selectCode == code)
            {
                MainPanel.SetTargetHead(null);
                Game.Sig.player.emit_PlayerTargetChanged(0);
            }
        }

        public override bool SelfLODUpdateEnabled()
        {
            return true;
        }

    }
}
