/*
 * Builds a turn-based monster from a MonsterInitInfo. LoadSkin picks the body model path from the
 * init info. InitializeCustom runs base setup, creates the action-command controller, applies
 * config scale, radius, terrain position and move speed through SyncInfo, and then swaps the
 * renderer materials. SetupFSM registers the on-ground physics state and the simple behaviour
 * states. SyncInfo and SyncMoveSpeedStatus are public, so they can be applied again after
 * initialization.
 */
using System.Collections.Generic;
using UnityEngine;

using PelroTo;
using Quaternion = UnityEngine.Quaternion;
using Network.Messages;
using Database;
using PelnoTra;
using Common;

namespace PelnoTra
{
    namespace TurnBasedActor
    {
        public class MonsterActor : Character
        {
            protected override EntitySkin LoadSkin(EntityInitInfo baseInfo)
            {
                EntitySkin skin = null;
                // Any other init info type leaves skin null, so the caller gets no skin.
                if (baseInfo is RoleLoader.MonsterInitInfo)
                {
                    RoleLoader.MonsterInitInfo info = baseInfo as RoleLoader.MonsterInitInfo;
                    skin = EntitySkinManager.Instance.NewEntitySkin<EntitySkin>(entityId, LayerUtils.Role, false);
                    skin.SetSkinPath(SkinComponentsType.Body, info.GetResourcePath());
                }

                return skin;
            }

            void ResetMaterials()
            {
				// Only the main renderers under the skin root are touched. A null list, renderer,
				// material or texture skips that entry.
				List<Renderer> renderers = PelnoTra.RoleLoader.GetMainRenderers(m_skin.root);
				if (renderers != null)
				{
					for (int i = 0; i < renderers.Count; ++i)
					{
						Renderer renderer = renderers[i];
						if (renderer != null)
						{
							// Reading Renderer.material gives this renderer its own material
							// instance, and the next steps replace it outright.
							UnityEngine.Material _old = renderer.material;

							if (_old != null)
							{
								Texture _tex = _old.mainTexture;
								if (_tex != null)
								{
									string suffix = PelnoTra.RoleLoader.GetSuffixByOriginMaterial(_old);
									// The replacement is built from the old material's main
									// texture plus a suffix read from the old material.
									renderer.material = PelnoTra.RoleLoader.LoadMaterial_Normal(_tex, suffix);
								}
							}
						}
					}
				}
            }

            protected override bool InitializeCustom(EntityInitInfo baseInfo)
            {
                // For other init types the as cast yields null. SyncInfo below reads
                // initInfo.m_id, so a MonsterInitInfo is required here.
                PelnoTra.RoleLoader.MonsterInitInfo _initInfo = baseInfo as PelnoTra.RoleLoader.MonsterInitInfo;

                base.InitializeCustom(baseInfo);
                m_controller = new QActionCmdController(this);
                m_controller.SetActionCmdTranslator(this);
                m_vfxLODLevel = VFXLODLevel.Default;
                // ResetMaterials reads m_skin.root, so it runs only after base initialization and
                // this sync.
                SyncInfo(_initInfo);

                ResetMaterials();

                return true;
            }

            public void SyncMoveSpeedStatus(byte flag, float speed)
            {
                // Flag 0 enters ForceMove, flag 1 enters StrandedMove, and any other value keeps
                // the current physics state. In every case the move-speed battle prop is set to
                // speed.
                if(flag == 0)
                {
                    pfsm.TryTransTo((uint)PhysicsState.ForceMove, speed);
                }else if(flag == 1)
                {
                    pfsm.TryTransTo((uint)PhysicsState.StrandedMove, speed);
                }

                props.SetBattleProp(AllBattleProp.PriProp_MoveSpeed, speed);
            }

            public void SyncInfo(RoleLoader.MonsterInitInfo initInfo)
            {
                // When the monster id has no config row, bodyScale and m_logicBodyRadius keep
                // their previous values.
                Database.Cfgmonster _dbMonster = Database.Cfgmonster.GetFromDict((int)initInfo.m_id);
                if (_dbMonster != null)
                {
                    this.bodyScale = ((float)_dbMonster.ModelScal) ;
                    this.m_logicBodyRadius = _dbMonster.Radius;
                }
                // Only x and z come from the init info; the height is taken from the terrain at
                // that point.
                this.transform.position = BaseScene.GetTerrainPosition(initInfo.m_x, initInfo.m_z);
                SyncMoveSpeedStatus(initInfo.m_moveStatus, initInfo.m_speed);
            }

            protected override bool SetupFSM()
            {
                // Clears the controller; InitializeCustom assigns a fresh QActionCmdController.
                m_controller = null;

                //人物物理状态
                m_physicsState.AddState(new PhxState_OnGround(this));
                m_physicsState.SetDefaultStateId(PhysicsState.OnGround);
                m_physicsState.Init(null);
                ResetDirection(0);


                //人物行为状态
                m_fsm = new EntityFSM(this);

                m_fsm.AddState(new Idle());
                m_fsm.AddState(new SimpleDead());
                m_fsm.AddState(new Wait());
                m_fsm.AddState(new SimpleMove());
                m_fsm.AddState(new AnimPlayWithEffect());
                m_fsm.AddState(new SimpleBeAttacked());
                m_fsm.SetDefaultStateId(EntityState._Begin);
                m_fsm.Init(this);

                return true;
            }


            /// <summary>
            /// The selection hooks are empty, so selecting or deselecting a monster triggers
            /// nothing extra.
            /// </summary>
            protected override void OnSelect()
            {
            }
            protected override void OnDeselect()
            {
            }

        }
    }

}
