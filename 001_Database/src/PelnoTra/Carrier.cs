/*
 * Carriers are characters spawned for a host character, with a skin built from a visual effect
 * body. Initialization reads the carrier's Cfgmonster entry by id and links the carrier to its
 * host. It also restarts the carrier's Xffect and particle components and raises a static tally
 * shared by all carriers, which Uninitialize lowers again. That tally, together with the squared
 * distance to the local player, decides whether GetCarrierVFXLOD hides the effects. Skill and
 * death messages push work into the skill cache and the state machine built in SetupFSM.
 */
using System;
using System.Collections.Generic;
using Common;
using UnityEngine;
using PelroTo;
using static PelnoTra.RoleLoader;
using Xft;
using Network.Messages;
using Database;

namespace PelnoTra
{
    public class Carrier : Character
    {
        /// <summary>
		/// shader相关的配置在这里
		/// 现在支持alpha属性的设置
		/// </summary>
		private const string ShaderPropName_Alpha = "_Alpha";
        public const float BaseMoveSpeed = 2f;
        public const float DefaultAttackDelay = 1.5f;
        public const int DefaultMaxCount = 15;
        /// <summary>
        /// Shared across all carriers. Uninitialize decrements it, so every removed carrier lowers
        /// the count by one; InitializeCustom increments it for every initialized carrier.
        /// </summary>
        protected static int m_activeCount = 0;
        /// <summary>
        /// Capacity that limitReached compares with m_activeCount; writes go through maxCount so it
        /// stays positive.
        /// </summary>
        protected static int m_maxCount = DefaultMaxCount;
        /// <summary>
        /// Squared radius, 324 for 18 units, so OutOfViewRange can compare squared distances
        /// without a square root.
        /// </summary>
        public const float MaxRenderingRangeSq = 18 * 18;

        /// <summary>
        /// Character that owns this carrier, found through the init info's user code; hostCode
        /// reports 0 while it is null.
        /// </summary>
        private Character m_hostEntity;
        private bool m_local = false;
        public ulong hostCode
        {
            get { return m_hostEntity != null ? m_hostEntity.code : 0; }
        }

        protected XffectComponent[] m_xffects = null;
        protected List<List<UnityEngine.MeshRenderer>> m_rendererLists = null;
        protected UnityEngine.ParticleSystem[] m_effectSystems = null;
        /// <summary>
        /// Built lazily on first read from each Xffect's MeshList, skipping null lists. It stays
        /// null when there are no Xffects. ResetResource and Uninitialize set it back to null so
        /// the next read rebuilds it.
        /// </summary>
        public List<List<UnityEngine.MeshRenderer>> rendererLists
        {
            get
            {
                if(m_rendererLists == null && m_xffects != null && m_xffects.Length > 0)
                {
                    m_rendererLists = new List<List<MeshRenderer>>();
                    for(int i=0; i<m_xffects.Length; ++i)
                    {
                        List<UnityEngine.MeshRenderer> meshList = m_xffects[i].MeshList;
                        if(meshList != null)
                        {
                            m_rendererLists.Add(meshList);
                        }
                    }
                }
                return m_rendererLists;
            }
        }

        public static int activeCount
        {
            get { return m_activeCount; }
        }

        public static int maxCount
        {
            get { return m_maxCount; }
            // Non-positive values fall back to DefaultMaxCount, so setting 0 or -3 stores 15.
            set
            {
                m_maxCount = value;
                if (m_maxCount <= 0)
                    m_maxCount = DefaultMaxCount;
            }
        }

        /// <summary>
        /// With the default maximum, 15 active carriers make this true, and GetCarrierVFXLOD then
        /// hides carriers whose host is not the player itself.
        /// </summary>
        public static bool limitReached
        {
            get { return m_activeCount >= m_maxCount; }
        }

        /// <summary>
        /// Resets the model's transform and sets it up on the unselectable layer; a null model is
        /// ignored.
        /// </summary>
        static void PostLoadModelInit(UnityEngine.Transform model)
        {
            if (model != null)
            {
                UnityUtils.Reset(model);
                GameAssetsLoader.InitCommonWithLayer(model, LayerUtils.UnselectableObj, ModelComponent.Script);
            }
        }

        /// <summary>
        /// Starts at Hide, which is also the result when the scene or the config entry for id is
        /// missing. userCode identifies the host entity. A non-zero forceshow returns Default at
        /// once. A host related to the player takes its own LOD. A host other than the player
        /// itself is still hidden when the limit is reached or pos lies beyond the view range.
        /// </summary>
        public static PelroTo.ModelLODLevel GetCarrierVFXLOD(Int32 id, Scene scene, ulong userCode, Vector2 pos)
        {
            PelroTo.ModelLODLevel lodLevel = PelroTo.ModelLODLevel.Hide;
            if (scene != null)
            {
                PelroTo.Entity entity = scene.entities.Find(userCode);
                Cfgmonster setting = Cfgmonster.GetFromDict(id);
                if (setting != null)
                {
                    if (setting.forceshow != 0)
                    {
                        // ===如果表格配置为强制显示，不计是否在场内，是否超出视野范围，场上数量等等，忽略一切逻辑，就是最高精度
                        return PelroTo.ModelLODLevel.Default;
                    }
                    if (entity != null && scene.IsRelateToPlayer(entity.code))
                    {
                        lodLevel = PelroTo.VFX.VFXHelper.GetSelfLOD(entity);
                        if (scene.entities.playerCode != entity.code)
                        {
                            if (limitReached || OutOfViewRange(scene, ref pos))
                            {
                                lodLevel = PelroTo.ModelLODLevel.Hide;
                            }
                        }
                    }
                }
            }
            return lodLevel;
        }

        /// <summary>
        /// Returns null when baseInfo is not carrier init info; otherwise creates a skin on the
        /// Role layer whose VFX body comes from the init info's resource path.
        /// </summary>
        protected override EntitySkin LoadSkin(EntityInitInfo baseInfo)
        {
            EntitySkin skin = null;
            CarrierInitInfo initInfo = baseInfo as CarrierInitInfo;
            if (initInfo != null)
            {
                GetCarrierVFXLOD((int)baseInfo.m_id, scene, initInfo.m_usercode, new Vector2(initInfo.m_x, initInfo.m_z));
                skin = PelroTo.EntitySkinManager.Instance.NewEntitySkin<EntitySkin>(entityId, LayerUtils.Role);
                skin.SetSkinPath(SkinComponentsType.VFXBody, initInfo.GetResourcePath());
            }
            return skin;
        }
        
        /// <summary>
        /// Runs base setup, then creates the action controller and sets the LOD before SyncInfo
        /// applies config, speed and start pose. The tally is raised only after the effects are
        /// restarted.
        /// </summary>
        protected override bool InitializeCustom(EntityInitInfo baseInfo)
        {
            CarrierInitInfo info = baseInfo as CarrierInitInfo;
            base.InitializeCustom(baseInfo);

            m_controller = new QActionCmdController(this);
            m_controller.SetActionCmdTranslator(this);
            m_vfxLODLevel = VFXLODLevel.Default;

            SyncInfo(info);

            Cfgmapsetting mapsetting = Cfgmapsetting.Get(m_scene.mapId);
            // Yaw matches the map's cam_yaw setting, or 0 when the map has no setting.
            m_skin.root.eulerAngles = new Vector3(0, mapsetting == null ? 0 : mapsetting.cam_yaw, 0);

            // The link goes both ways: the carrier keeps the host and the host records the
            // carrier, and Uninitialize undoes both.
            var sourceEntity = scene.FindEntity(info.m_usercode) as Character;
            if (null != sourceEntity)
            {
                m_hostEntity = sourceEntity;
                m_hostEntity.InsertOwnCarrier(this);
            }

            // Moves the whole hierarchy onto the unselectable layer.
            UnityUtils.SetLayerRecursively(transform, LayerUtils.UnselectableObj);

            ResetResource();
            ++m_activeCount;
            return true;
        }

        /// <summary>
        /// Attaches the property component with a logic scale of 1 and makes this carrier the owner
        /// of the skill and buff caches.
        /// </summary>
        protected override bool InitializeComponent()
        {
            m_props = UnityUtils.RequireComponent<RolePropertyComponent>(gameObject);
            m_props.SetOwner(this);
            props.SetBaseProp(RolebaseAttribute.LogicScale, 1f);
            m_skillCache.SetOwner(this);
            buffCache.Owner = this;

            return true;
        }
        
        public override bool IsLocal()
        {
            return m_local;
        }

        /// <summary>
        /// Unlinks from the host before base cleanup and drops the renderer cache, so the next read
        /// of rendererLists rebuilds it.
        /// </summary>
        public override void Uninitialize()
        {
            --m_activeCount;
            m_local = false;
            if (null != m_hostEntity)
            {
                m_hostEntity.RemoveOwnCarrier(this);
            }
            m_hostEntity = null;
            m_rendererLists = null;
            base.Uninitialize();
        }

        public void ResetMaterials()
        {
            SetXffectAlpha(1f);
            SetParticleAlpha(1f);
        }

        public void SetAlpha(float alpha)
        {
            SetXffectAlpha(alpha);
            SetParticleAlpha(alpha);
        }

        /// <summary>
        /// Component arrays are looked up only while null, so later calls reuse the first lookup.
        /// Each Xffect is re-enabled and reset, and each particle system is played. Alpha then
        /// returns to 1.
        /// </summary>
        public void ResetResource()
        {
            m_rendererLists = null;
            if(m_xffects == null)
                m_xffects = gameObject.GetComponentsInChildren<XffectComponent>();
            if(m_effectSystems == null)
                m_effectSystems = gameObject.GetComponentsInChildren<UnityEngine.ParticleSystem>();

            if (m_xffects != null)
            {
                for (int i = 0; i < m_xffects.Length; ++i)
                {
                    var xffect = m_xffects[i];
                    if (xffect != null)
                    {
                        xffect.enabled = true;
                        xffect.Reset();
                    }
                }
            }

            if (m_effectSystems != null)
            {
                for(int i=0; i<m_effectSystems.Length; ++i)
                {
                    m_effectSystems[i].Play();
                }
            }
            ResetMaterials();
        }

        /// <summary>
        /// The first code in the target list picks the bound target, which stays null for an empty
        /// or missing list. The skill is bound, created and sent only when EnCache accepts it with
        /// a non-zero result.
        /// </summary>
        public void UseSkillToObject(Network.Messages.GS2U_CarrierUseSkillToObject msg)
        {
            if (null != msg)
            {
                Character target = null;
                if (null != msg.m_targetCodeList && msg.m_targetCodeList.Count > 0)
                {
                    target = scene.Find<Character>(msg.m_targetCodeList[0]);
                }

                Skill skill = SkillFactory.Create(msg.m_skillId, msg.m_serial);
                if (null != skill && 0 != skillCache.EnCache(skill, msg.m_targetCodeList, msg.m_time))
                {
                    skill.BindObject(this, target);

                    skill.OnCreate();
                    skill.SendRequest();
                }
            }
        }

        public void SyncMoveSpeedStatus(byte flag, float speed)
        {
            // The speed value becomes the move speed battle property.
            props.SetBattleProp(AllBattleProp.PriProp_MoveSpeed, speed);
        }

        /// <summary>
        /// Config id from the last SyncInfo, used as the Cfgmonster key.
        /// </summary>
        protected int m_id = 0;
        public int id
        {
            get { return m_id; }
        }

        /// <summary>
        /// Reads the Cfgmonster entry for the id. When it is missing, scale, radius and LOD stay as
        /// they were, but speed and start pose are still applied.
        /// </summary>
        public void SyncInfo(CarrierInitInfo initInfo)
        {
            m_id = (int)initInfo.m_id;
            Database.Cfgmonster cfgmonster = Database.Cfgmonster.GetFromDict(m_id);
            if (null != cfgmonster)
            {
                //   Export FBX with ScaleFactor = 1 without ApplyPlaneScale
                //   MoreMountain reference to size of objects, such as the scale = 100 when position = 0.16
                //   So No Need To Change the scale for Carrier. 
                bodyScale = (float)cfgmonster.ModelScal;
                // Any configured scale is overridden: a ModelScal of 2.5 still leaves bodyScale at
                // 1.
                if (bodyScale != 1.0f)
                {
                    bodyScale = 1.0f;
                }
                m_logicBodyRadius = cfgmonster.Radius;
                // Bosses and forced-show entries keep the default LOD and mark it immutable.
                if (cfgmonster.IsBoss() || cfgmonster.forceshow != 0)
                {
                    m_vfxLODLevel = VFXLODLevel.Default;
                    lodImmutable = true;
                }
            }

            SyncMoveSpeedStatus(initInfo.m_moveStatus, initInfo.m_speed);
            // Places the carrier at (m_x, m_z) with (m_targetx, m_targetz) as its start target.
            NetCmd.InitStartPose(this, initInfo.m_x, initInfo.m_z, initInfo.m_targetx, initInfo.m_targetz);
        }

        public override void OnHandleDeadMessage(GS2U_Dead msg)
        {
            // Only a death message naming this carrier's own code triggers the response.
            if (msg.m_deadActorCode == code)
            {
                OnDeadResponse();
            }
        }

        /// <summary>
        /// Returns false when already dead, or when neither transition to Dead succeeds.
        /// </summary>
        public override bool OnDeadResponse()
        {
            if (fsm.GetCurrentState().GetId() == (uint)EntityState.Dead)
                return false;

            // The controller and the queued network messages are cleared, and the particle systems
            // stopped, before the state machine goes through Undefined to Dead.
            PlayerController controller = actionCmdController as PlayerController;
            if (controller != null)
            {
                controller.StopAction();
                controller.Clear();
            }
            netMsgCache.ClearAll();
            fsm.TransTo((uint)EntityState.Undefined);

            if (m_effectSystems != null)
            {
                for (int i = 0; i < m_effectSystems.Length; ++i)
                {
                    m_effectSystems[i].Stop();
                }
            }

            if (!fsm.TryTransTo(EntityState.Dead))
            {
                // TransTo is the fallback when TryTransTo refuses the move to Dead.
                if (!fsm.TransTo((uint)EntityState.Dead))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Clears the controller, which InitializeCustom sets to a QActionCmdController. Builds a
        /// physics machine with only the on-ground state. The entity machine holds the carrier
        /// idle, move and dead states plus UseSkill, Prepare and ComboCheck, and starts from
        /// _Begin.
        /// </summary>
        protected override bool SetupFSM()
        {
            m_controller = null;
            m_physicsState.AddState(new PhxState_OnGround(this));
            m_physicsState.SetDefaultStateId(PhysicsState.OnGround);
            m_physicsState.Init();
            ResetDirection(0f);
            m_fsm = new EntityFSM(this);
            m_fsm.AddState(new CarrierFSM.Idle());
            m_fsm.AddState(new CarrierFSM.Move());
            m_fsm.AddState(new UseSkill());
            m_fsm.AddState(new CarrierFSM.Dead());
            m_fsm.AddState(new Prepare());
            m_fsm.AddState(new ComboCheck());
            
            m_fsm.SetDefaultStateId(EntityState._Begin);
            m_fsm.Init(this);

            return true;
        }

        /// <summary>
        /// Divides the global cooldown by one plus attack speed. A cooldown of 1.5 with attack
        /// speed 0.5 gives 1.0, and with attack speed -0.5 gives 3.0. Attack speed below -1 counts
        /// as 0, and a non-positive cooldown gives 0.
        /// </summary>
        public override float GetMinAttackIntervalTime(float skillGlobalCD)
        {
            float attackSpeed = props.GetBattleProp(AllBattleProp.Attackspeed);
            if (attackSpeed < -1f)
                attackSpeed = 0f;

            float cd = 0f;
            if (skillGlobalCD > 0f)
            {
                cd = skillGlobalCD;
            }
            else
            {
                cd = 0f;
            }
            return cd / (1 + attackSpeed);
        }

        /// <summary>
        /// 判断是否超出游戏视野范围
        /// </summary>
        /// <param name="scene"></param>
        /// <param name="pos"></param>
        public static bool OutOfViewRange(Scene scene, ref Vector2 pos)
        {
            // Without a local player or its transform, the position counts as out of range.
            // Otherwise a point 20 units away gives a squared distance of 400, above 324, so it is
            // out of range.
            Vector2 pos2;
            var player = scene.entities.localPlayer;
            if (player != null && player.transform != null)
            {
                pos2 = scene.entities.localPlayer.position2d;
                return Common.MathLib.GetDistanceSq(ref pos2, ref pos) > MaxRenderingRangeSq;
            }
            return true;
        }

        private void SetXffectAlpha(float alphaVal)
        {
            // Reads through rendererLists, so the first call builds the cache. Renderer.material
            // gives each renderer its own material instance, and only shaders with _Alpha are
            // changed.
            if (rendererLists!=null)
                rendererLists.ForEach((rendererList) =>
                {
                    if (rendererList != null) rendererList.ForEach((_meshRender) =>
                    {
                        if (_meshRender != null)
                        {
                            var mat = _meshRender.material;
                            if (mat != null && mat.shader != null && mat.HasProperty(ShaderPropName_Alpha))
                                mat.SetFloat(ShaderPropName_Alpha, alphaVal);
                        }
                    });
                });
        }

        private void SetParticleAlpha(float alphaVal)
        {
            // Applies the same alpha rule to the renderer on each particle system's object;
            // systems without a Renderer are skipped.
            if (m_effectSystems != null)
            {
                for (int i = 0; i < m_effectSystems.Length; ++i)
                {
                    var particleSys = m_effectSystems[i];
                    if (particleSys != null && particleSys.GetComponent<UnityEngine.Renderer>() != null)
                    {
                        var mat = particleSys.GetComponent<UnityEngine.Renderer>().material;
                        if (mat != null && mat.shader != null && mat.HasProperty(ShaderPropName_Alpha))
                            mat.SetFloat(ShaderPropName_Alpha, alphaVal);
                    }
                }
            }
        }
    }
}
