/*
 * Builds a pet actor from a PetInitInfo. It takes its id, name and speed from the init info, and
 * its logic radius from an attached CharacterController rather than a config table.
 * InitializeCustom sets up the controller before base initialization, then SyncInfo places the pet
 * and fills its props. SetupFSM registers an on-ground physics state and the simple behaviour
 * states.
 */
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
        public class PetActor : Character
        {
            public int id;

            /// <summary>
            /// Static helper that resets the model transform and initializes the model on the Role
            /// layer with animation, collider and VFX player components. A null model is ignored.
            /// </summary>
            static void PostLoadModelInit(Transform model)
            {
                if (model != null)
                {
                    UnityUtils.Reset(model);

                    GameAssetsLoader.InitCommonWithLayer(
                        model,
                        LayerUtils.Role,
                        ModelComponent.Animation
                        | ModelComponent.Collider
                        | ModelComponent.VFXPlayer);
                }
            }

            protected override EntitySkin LoadSkin(EntityInitInfo baseInfo)
            {
                EntitySkin skin = null;
                // Returns null for any init info that isn't a PetInitInfo.
                if (baseInfo is RoleLoader.PetInitInfo)
                {
                    RoleLoader.PetInitInfo info = baseInfo as RoleLoader.PetInitInfo;

                    skin = EntitySkinManager.Instance.NewEntitySkin<EntitySkin>(entityId, LayerUtils.Role, false);
                    skin.SetSkinPath(SkinComponentsType.Body, info.GetResourcePath());
                }

                return skin;
            }

            protected void InitCommon()
            {
                m_vfxLODLevel = VFXLODLevel.Default;
                m_controller = new QActionCmdController(this);
                m_controller.SetActionCmdTranslator(this);
            }
            protected override bool InitializeCustom(EntityInitInfo baseInfo)
            {
                // Reads baseInfo before the later null check, so baseInfo must be non-null on
                // entry.
                id = (int)baseInfo.m_id;
                
                // The controller and VFX LOD level are set before base.InitializeCustom runs, the
                // reverse of the order the monster actor uses.
                InitCommon();

                base.InitializeCustom(baseInfo);

                if (baseInfo != null)
                {
                    // SyncInfo reads initInfo fields directly, so baseInfo must be a PetInitInfo.
                    RoleLoader.PetInitInfo _initInfo = baseInfo as RoleLoader.PetInitInfo;
                    SyncInfo(_initInfo);
                }

                return true;
            }


            public void SyncInfo(RoleLoader.PetInitInfo initInfo)
            {
                // The height is fixed at 0 instead of being sampled from the terrain.
                this.transform.position = new Vector3(initInfo.m_x, 0, initInfo.m_z);

                // When props is absent, speed and name are skipped, but position and radius still
                // update.
                if (props != null)
                {
                    props.SetBattleProp(AllBattleProp.PriProp_MoveSpeed, initInfo.m_speed);

                    //设置名字
                    props.SetBaseProp(RolebaseAttribute.Name, initInfo.m_name);
                }

                // Without a CharacterController, m_logicBodyRadius keeps its previous value.
                CharacterController controller = this.transform.GetComponent<CharacterController>();
                if (controller != null)
                {
                    m_logicBodyRadius = controller.radius;
                }
            }

            protected override bool SetupFSM()
            {
                // Clears the controller; InitCommon, called from InitializeCustom, creates a new
                // one.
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
            /// The selection hooks are empty, so selection changes do nothing for pets.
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
